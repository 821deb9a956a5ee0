// Stand-in for the Telerik WinForms list, tab, split and status controls (Telerik.WinControls.UI,
// not served by any registry), on Windows Forms: their Items are RadItemCollections whose items the
// control shows (hidden ones left out) and redraws on every change.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.UIElements.ListBox;

namespace Telerik.WinControls.UI.UIElements.ListBox
{
    /// <summary>
    /// Builds list box, tab strip, split container and status strip controls on Windows Forms
    /// controls. Each list, tab or status control hands its Sync method to its RadItemCollection,
    /// and Sync rebuilds the Windows Forms items or child controls from the items whose Visibility
    /// is Visible. RadListBox raises no SelectedItemChanged while Sync runs. RadTabStrip gives the
    /// selection to the first shown tab when the selected tab is removed or hidden.
    /// RadSplitContainer divides its client area among its SplitPanels in proportion to one plus
    /// each panel's AutoSizeScale.
    /// </summary>
    public delegate void RadListBoxSelectionChangeEventHandler(object sender, RadListBoxSelectionChangeEventArgs e);

    public class RadListBoxSelectionChangeEventArgs : EventArgs
    {
        public RadListBoxSelectionChangeEventArgs(RadItem selectedItem) { SelectedItem = selectedItem; }
        public RadItem SelectedItem { get; }
    }
}

namespace Telerik.WinControls.UI
{
    public class RadListBoxItem : RadItem
    {
        public RadListBoxItem() { }
        public RadListBoxItem(string text) { Text = text; }
    }

    /// <summary>SelectedIndex counts all Items; SelectedItemChanged follows the selection.</summary>
    public class RadListBox : System.Windows.Forms.ListBox, ISupportInitialize
    {
        bool syncing;

        public RadListBox() { Items = new RadItemCollection(Sync); RootElement = new RadElement(this); }
        public new RadItemCollection Items { get; }
        public RadElement RootElement { get; }
        /// <summary>
        /// ThemeName is only stored here and changes nothing that is drawn, unlike Telerik, where
        /// setting it applies the named theme to the control.
        /// </summary>
        public string ThemeName { get; set; }
        public event RadListBoxSelectionChangeEventHandler SelectedItemChanged;

        public new RadItem SelectedItem { get { return base.SelectedItem as RadItem; } set { base.SelectedItem = value; } }
        public new int SelectedIndex { get { return Items.IndexOf(SelectedItem); } set { SelectedItem = value < 0 ? null : Items[value]; } }
        public string SelectedText { get { return SelectedItem == null ? null : SelectedItem.Text; } }

        void Sync()
        {
            syncing = true;
            object selected = base.SelectedItem;
            BeginUpdate();
            base.Items.Clear();
            foreach (RadItem item in Items)
                if (item.Visibility == ElementVisibility.Visible) base.Items.Add(item);
            if (selected != null && base.Items.Contains(selected)) base.SelectedItem = selected;
            EndUpdate();
            syncing = false;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (!syncing && SelectedItemChanged != null) SelectedItemChanged(this, new RadListBoxSelectionChangeEventArgs(SelectedItem));
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public delegate void TabEventHandler(object sender, TabEventArgs args);
    public delegate void TabCancelEventHandler(object sender, TabCancelEventArgs args);

    public class TabEventArgs : EventArgs
    {
        public TabEventArgs(TabItem tabItem) { TabItem = tabItem; }
        public TabItem TabItem { get; }
    }

    public class TabCancelEventArgs : CancelEventArgs
    {
        public TabCancelEventArgs(TabItem tabItem) { TabItem = tabItem; }
        public TabItem TabItem { get; }
    }

    /// <summary>A tab: its header button in the strip and the page (ContentPanel) shown when selected.</summary>
    public class TabItem : RadItem
    {
        internal readonly CheckBox header = new CheckBox { Appearance = Appearance.Button, AutoCheck = false, AutoSize = true };

        public TabItem()
        {
            header.Click += (s, e) => { RadTabStrip strip = header.Parent == null ? null : header.Parent.Parent as RadTabStrip; if (strip != null) strip.SelectItem(this); };
        }
        public TabItem(string text) : this() { Text = text; }
        public Panel ContentPanel { get; } = new Panel();
        public bool IsSelected { get; internal set; }
    }

    /// <summary>A row of tab headers over the selected tab's page; a click raises TabSelecting (cancelable) then TabSelected.</summary>
    public class RadTabStrip : Panel, ISupportInitialize
    {
        readonly FlowLayoutPanel headers = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        TabItem selected;

        public RadTabStrip() { Items = new RadItemCollection(Sync); RootElement = new RadElement(this); Controls.Add(headers); }
        public RadItemCollection Items { get; }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public event TabCancelEventHandler TabSelecting;
        public event TabEventHandler TabSelected;

        public RadElement SelectedTab { get { return selected; } set { SelectItem(value); } }

        public void SelectItem(RadElement item)
        {
            TabItem tab = item as TabItem;
            if (tab == null || tab == selected) return;
            TabCancelEventArgs args = new TabCancelEventArgs(tab);
            if (TabSelecting != null) TabSelecting(this, args);
            if (args.Cancel) return;
            selected = tab;
            Sync();
            if (TabSelected != null) TabSelected(this, new TabEventArgs(tab));
        }

        /// <summary>Shows a header per visible tab and the selected tab's page; a removed or hidden selection passes to the first shown tab.</summary>
        void Sync()
        {
            TabItem[] tabs = Items.OfType<TabItem>().ToArray();
            foreach (Control c in Controls.Cast<Control>().ToArray())
                if (c != headers && !tabs.Any(t => t.ContentPanel == c)) Controls.Remove(c);
            TabItem[] shown = tabs.Where(t => t.Visibility == ElementVisibility.Visible).ToArray();
            if (!shown.Select(t => t.header).SequenceEqual(headers.Controls.Cast<Control>()))
            {
                headers.Controls.Clear();
                headers.Controls.AddRange(shown.Select(t => t.header).ToArray());
            }
            if (!shown.Contains(selected)) selected = shown.FirstOrDefault();
            foreach (TabItem t in tabs)
            {
                t.header.Text = t.Text;
                t.header.Image = t.Image;
                t.header.Enabled = t.Enabled;
                t.header.Checked = t.IsSelected = t == selected;
                t.ContentPanel.Dock = DockStyle.Fill;
                t.ContentPanel.Visible = t == selected;
                if (t.ContentPanel.Parent != this) Controls.Add(t.ContentPanel);
            }
            headers.SendToBack();
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SplitPanelSizeInfo
    {
        public SizeF AutoSizeScale { get; set; }
        public Size SplitterCorrection { get; set; }
    }

    public class SplitPanel : Panel, ISupportInitialize
    {
        public SplitPanel() { RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public SplitPanelSizeInfo SizeInfo { get; } = new SplitPanelSizeInfo();
        public BorderBoxStyle BorderBoxStyle { get; set; }
        public int BorderWidth { get { return BorderStyle == BorderStyle.None ? 0 : 1; } set { BorderStyle = value > 0 ? BorderStyle.FixedSingle : BorderStyle.None; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Lays its SplitPanels side by side (Orientation.Vertical) or stacked, each sized by its SizeInfo.AutoSizeScale.</summary>
    public class RadSplitContainer : Panel, ISupportInitialize
    {
        const int Gap = 4;

        public RadSplitContainer() { RootElement = new RadElement(this); }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }
        public Size AutoScaleSize { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Vertical;
        public ControlCollection SplitPanels { get { return Controls; } }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            SplitPanel[] panels = Controls.OfType<SplitPanel>().ToArray();
            bool stacked = Orientation == Orientation.Horizontal;
            Func<SplitPanel, float> weight = p => 1 + (stacked ? p.SizeInfo.AutoSizeScale.Height : p.SizeInfo.AutoSizeScale.Width);
            float sum = panels.Sum(weight), at = 0;
            float room = (stacked ? ClientSize.Height : ClientSize.Width) - Gap * (panels.Length - 1);
            foreach (SplitPanel p in panels)
            {
                float size = room * weight(p) / sum;
                if (stacked) p.SetBounds(0, (int)at, ClientSize.Width, (int)size);
                else p.SetBounds((int)at, 0, (int)size, ClientSize.Height);
                at += size + Gap;
            }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabelElement : RadItem { }

    /// <summary>A StatusStrip showing each of its Items as a status label.</summary>
    public class RadStatusStrip : StatusStrip, ISupportInitialize
    {
        public RadStatusStrip() { Items = new RadItemCollection(Sync); StatusBarElement = new RadElement(this); RootElement = new RadElement(this); }
        public new RadItemCollection Items { get; }
        public RadElement StatusBarElement { get; }
        public RadElement RootElement { get; }
        public string ThemeName { get; set; }

        void Sync()
        {
            base.Items.Clear();
            foreach (RadItem item in Items)
                base.Items.Add(new ToolStripStatusLabel(item.Text, item.Image) { Available = item.Visibility == ElementVisibility.Visible });
        }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
