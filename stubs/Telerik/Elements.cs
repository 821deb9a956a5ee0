// Stand-in for the element layer of the Telerik WinForms controls (Telerik.WinControls, not served by
// any registry): elements and items hold the properties this tree sets on them and pass the visible
// ones (Text, ForeColor, ToolTipText, Visibility, ToggleState) on to the control that owns them.
// Themes and shapes are plain components: nothing here draws them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum BorderBoxStyle { SingleBorder, FourBorders, OuterInnerBorders }
    public enum RadDropDownStyle { DropDown = 1, DropDownList = 2 }

    internal interface IToggle { ToggleState ToggleState { get; set; } }

    public class RadElement
    {
        static ToolTip tips;
        internal Control owner;
        internal Action changed;
        string text = "", tip;
        Color fore;
        ElementVisibility visibility;
        bool enabled = true;

        public RadElement() { }
        internal RadElement(Control owner) { this.owner = owner; }

        void Changed() { if (changed != null) changed(); }

        public string Name { get; set; }
        public string Text { get { return owner != null ? owner.Text : text; } set { text = value; if (owner != null) owner.Text = value; Changed(); } }
        public Color ForeColor { get { return owner != null ? owner.ForeColor : fore; } set { fore = value; if (owner != null) owner.ForeColor = value; Changed(); } }
        /// <summary>
        /// Hidden and Collapsed both just hide the owner here; in Telerik, Hidden keeps the
        /// element's layout space and Collapsed gives it up.
        /// </summary>
        public ElementVisibility Visibility { get { return visibility; } set { visibility = value; if (owner != null) owner.Visible = value == ElementVisibility.Visible; Changed(); } }
        /// <summary>
        /// Enabled is only stored and reported through changed; it never reaches the owner control,
        /// unlike a Telerik element, which disables itself.
        /// </summary>
        public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
        public string ToolTipText
        {
            get { return tip; }
            set { tip = value; if (owner != null) (tips ?? (tips = new ToolTip())).SetToolTip(owner, value); }
        }
        public ToggleState ToggleState { get { return ((IToggle)owner).ToggleState; } set { ((IToggle)owner).ToggleState = value; } }
        public double Opacity { get; set; } = 1;
        public ElementShape Shape { get; set; }
        public Size MaxSize { get; set; }
        public Size MinSize { get; set; }
        public int BorderWidth { get; set; }
        public List<RadElement> Children { get; } = new List<RadElement>();
        public void Invalidate() { Changed(); if (owner != null) owner.Invalidate(); }
    }

    public class RadItem : RadElement
    {
        Image image;
        public Image Image { get { return image; } set { image = value; Invalidate(); } }
        public override string ToString() { return Text; }
    }

    /// <summary>Items of a list, combo, tab strip or status strip; every change redraws the owner.</summary>
    public class RadItemCollection : Collection<RadItem>
    {
        readonly Action changed;
        internal RadItemCollection(Action changed) { this.changed = changed; }

        public RadItem this[string name] { get { return this.FirstOrDefault(i => i.Name == name); } }
        public void AddRange(params RadItem[] items) { foreach (RadItem i in items) Add(i); }

        protected override void InsertItem(int index, RadItem item) { base.InsertItem(index, item); item.changed = changed; changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); changed(); }
        protected override void ClearItems() { base.ClearItems(); changed(); }
    }

    public class ElementShape : Component { }
    public class CustomShape : ElementShape { }
    public class RoundRectShape : ElementShape { }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On, Indeterminate }
}

namespace Telerik.WinControls.Primitives
{
    /// <summary>The two children of a panel's element (PanelElement.Children).</summary>
    public class FillPrimitive : RadElement { }
    public class BorderPrimitive : RadElement { }
}

namespace Telerik.WinControls.OldShapeEditor
{
    public class CustomShape : ElementShape { }
}

namespace Telerik.WinControls.Tests
{
    public class MediaShape : ElementShape { }
}

namespace Telerik.WinControls.Themes
{
    public class Office2007SilverTheme : Component { }
    public class MiscellaneousTheme : Component { }
    public class VistaTheme : Component { }
    public class Windows7Theme : Component { }
    public class BreezeTheme : Component { }
    public class BreezeExtendedTheme : Component { }
}

namespace Telerik.WinControls.UI.Docking
{
    // Only named in usings (MethodHistory.cs, SetupPanel.cs); nothing from it is called.
    internal static class Docking { }
}

namespace Telerik.WinControls.UI.Data
{
    public class PositionChangedEventArgs : EventArgs { }
}
