// Stand-in for the simple Telerik WinForms controls (Telerik.WinControls.UI, not served by any
// registry): each is the nearest Windows Forms control with the members this tree and its designer
// files use (elements, ThemeName, ISupportInitialize, toggle states, decimal spin values).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);
    public delegate void StateChangingEventHandler(object sender, StateChangingEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ToggleState toggleState) { ToggleState = toggleState; }
        public ToggleState ToggleState { get; }
    }

    public class StateChangingEventArgs : EventArgs
    {
        public bool Canceled { get; set; }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public RadButton() { ButtonElement = new RadElement(this); RootElement = new RadElement(this); }
        public RadElement ButtonElement { get; }
        public RadElement RootElement { get; }
        /// <summary>
        /// ThemeName is only stored in this stub; in Telerik, setting it applies the named theme to
        /// the control.
        /// </summary>
        public string ThemeName { get; set; }
        public ContentAlignment ImageAlignment { get { return ImageAlign; } set { ImageAlign = value; } }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        /// <summary>
        /// Both init calls do nothing in this stub, while Telerik controls use them to hold back
        /// layout until initialization ends.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public class RadLabelRootElement : RadElement { }

        public RadLabel() { AutoSize = true; RootElement = new RadLabelRootElement { owner = this }; }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public ContentAlignment ImageAlignment { get { return ImageAlign; } set { ImageAlign = value; } }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadPanel : Panel, ISupportInitialize
    {
        public RadPanel()
        {
            PanelElement = new RadElement(this);
            PanelElement.Children.Add(new FillPrimitive());
            PanelElement.Children.Add(new BorderPrimitive());
            RootElement = new RadElement(this);
        }
        public RadElement PanelElement { get; }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        public RadTextBox() { TextBoxElement = new RadElement(this); RootElement = new RadElement(this); }
        public RadElement TextBoxElement { get; }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Clicks and Checked go through ToggleState, whose ToggleStateChanging can cancel the change.</summary>
    public class RadCheckBox : CheckBox, ISupportInitialize, IToggle
    {
        public RadCheckBox() { AutoCheck = false; RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public event StateChangingEventHandler ToggleStateChanging;
        public event StateChangedEventHandler ToggleStateChanged;

        public ToggleState ToggleState
        {
            // Only On and Off exist here: setting Indeterminate unchecks the box and it reads back
            // as Off, whereas a Telerik check box can hold the indeterminate state.
            get { return base.Checked ? ToggleState.On : ToggleState.Off; }
            set
            {
                if (value == ToggleState) return;
                StateChangingEventArgs args = new StateChangingEventArgs();
                if (ToggleStateChanging != null) ToggleStateChanging(this, args);
                if (args.Canceled) return;
                base.Checked = value == ToggleState.On;
                if (ToggleStateChanged != null) ToggleStateChanged(this, new StateChangedEventArgs(value));
            }
        }

        public new bool Checked { get { return base.Checked; } set { ToggleState = value ? ToggleState.On : ToggleState.Off; } }

        protected override void OnClick(EventArgs e) { Checked = !Checked; base.OnClick(e); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadRadioButton : RadioButton, ISupportInitialize, IToggle
    {
        public RadRadioButton() { ButtonElement = new RadElement(this); RootElement = new RadElement(this); }
        public RadElement ButtonElement { get; }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public event StateChangedEventHandler ToggleStateChanged;
        public ToggleState ToggleState { get { return Checked ? ToggleState.On : ToggleState.Off; } set { Checked = value == ToggleState.On; } }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (ToggleStateChanged != null) ToggleStateChanged(this, new StateChangedEventArgs(ToggleState));
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>NumericUpDown: a Value outside Minimum..Maximum throws ArgumentOutOfRangeException.</summary>
    public class RadSpinEditor : NumericUpDown
    {
        public RadSpinEditor() { RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public decimal Step { get { return Increment; } set { Increment = value; } }
    }

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        public RadGroupBox() { RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public string HeaderText { get { return Text; } set { Text = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadProgressBar : ProgressBar, ISupportInitialize
    {
        public RadProgressBar() { RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public int Value1 { get { return Value; } set { Value = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Items holds RadComboBoxItem objects, shown by their Text.</summary>
    public class RadComboBox : ComboBox, ISupportInitialize
    {
        public RadComboBox() { RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public new RadDropDownStyle DropDownStyle { get { return (RadDropDownStyle)base.DropDownStyle; } set { base.DropDownStyle = (ComboBoxStyle)value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadComboBoxItem : RadItem
    {
        public RadComboBoxItem() { }
        public RadComboBoxItem(string text) { Text = text; }
    }
}
