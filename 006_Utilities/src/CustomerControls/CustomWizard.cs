/*
 * Hosts a stack of page panels in a wizard frame with a title label, an info text area and
 * Back/Next buttons, all painted over a beveled gradient background. As an extender provider it
 * gives each panel directly inside the stacked container PageNext and PagePrevious properties,
 * kept in mappings_ as a two-way chain of Info records. Selecting a page or changing a link reruns
 * SetButtons: at run time the buttons follow the links, while in design mode they step through the
 * container's controls by index. Removing a panel joins its neighbours together and drops its
 * record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Utilities.CustomerControls
{
    [Designer(typeof(CustomWizardDesigner))]
    [ProvideProperty("PageNext", typeof(Panel))]
    [ProvideProperty("PagePrevious", typeof(Panel))]
    public partial class CustomWizard : UserControl, IExtenderProvider
    {
        /// <summary>
        /// Holds the bezel, specular and colour settings; OnPaint supplies its geometry on every
        /// paint.
        /// </summary>
        private WizardPanelBackground background_ = new WizardPanelBackground();
        /// <summary>
        /// Filled lazily by InfoOf, so a panel has a record once any link query or update has
        /// touched it.
        /// </summary>
        private Dictionary<Panel, Info> mappings_ = new Dictionary<Panel, Info>();

        public CustomWizard()
        {
            // With Opaque and AllPaintingInWmPaint the background is not erased first, so OnPaint
            // must cover the whole client area, which it does by drawing over ClientRectangle;
            // ResizeRedraw repaints on resize so the bezel follows the new size.
            SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);

            UpdateStyles();

            InitializeComponent();
            // Runs after InitializeComponent so the child controls exist before any paint can
            // reach OnPaint, which reads txtInfo_.
            InitializeBackground();            

            // Wizard returns wizard_, so both handlers watch the same container and keep the
            // buttons and the link table in step with it.
            Wizard.SelectedControlChanged += OnWizardSelectedPageChanged;
            wizard_.ControlRemoved += OnWizardControlRemoved;
        }

        /// <summary>
        /// Designer-related implementation
        /// </summary>
        /// <param name="container"></param>
		public CustomWizard(IContainer container)
            : this()
		{
        	// Registers the control with the designer's container so it is tracked and disposed
        	// with the other components.
        	if (container != null) container.Add(this);
		}

        #region Background drawing
        private void InitializeBackground()
        {
            background_.SpecularAngle = 55;
            background_.BezelDepth = 5;
            SetSurfaceColor(BackColor);
        }

        /// <summary>
        /// Derives four gradient colours from one base colour: the surface fades from a
        /// ModifyHsl-adjusted base (factors 1.0, 1.25, 1.25) to the base itself, and the bezel runs
        /// from factors 1.0, 1.5, 1.5 to 1.0, 1.0, 0.4.
        /// </summary>
        private void SetSurfaceColor(Color color)
        {
            background_.SurfaceStartColor = ColorSpaceConversion.ModifyHsl(color, 1.0, 1.25, 1.25);
            background_.SurfaceEndColor = color;
            background_.BezelStartColor = ColorSpaceConversion.ModifyHsl(color, 1.0, 1.50, 1.50);
            background_.BezelEndColor = ColorSpaceConversion.ModifyHsl(color, 1.0, 1.0, 0.4f);
        }

        /// <summary>
        /// Always reports CustomColor.BackgroundColor and ignores assignments, so the surface
        /// colour cannot be changed per instance and is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(Color), "150, 153, 155")]
        public override Color BackColor
        {
            get
            {
                return CustomColor.BackgroundColor;
            }
            set
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Zero padding lets the painted background and children reach the control's edges.
        /// </summary>
        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding(0);
            }
        }

        /// <summary>
        /// Gets or sets size of bezel in pixels.
        /// The bezel surrounds the visible surface and gives it a
        /// beveled 3-D appearance.  Bezel sizes are specified in
        /// pixels.
        /// </summary>
        [DefaultValue(5F)]
        [Category("Custom")]
        [Description("Sets the bezel size in pixels.")]
        public float BezelDepth
        {
            get
            {
                return background_.BezelDepth;
            }
            set
            {
                background_.BezelDepth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets location n degrees CCW to vertical of specular spot (center of highlight).
        /// By default, the specular spot is located near top left.
        /// </summary>
        [DefaultValue(55F)]
        [Category("Custom")]
        [Description(" Determines the location of the specular spot in degrees CCW to vertical.")]
        public float SpecularAngle
        {
            get
            {
                return background_.SpecularAngle;
            }
            set
            {
                background_.SpecularAngle = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The cutout point sits at the right edge of txtInfo_ and one bezel depth above its
            // top; e.g. txtInfo_ at (10, 200), width 300, bezel 5 gives (310, 195).
            background_.Cutout = new PointF(txtInfo_.Location.X + txtInfo_.Width, txtInfo_.Location.Y - background_.BezelDepth);
            background_.DrawingRect = ClientRectangle;
            background_.Draw(e.Graphics, e.ClipRectangle);
        }
        #endregion

        /// <summary>
        /// Called on page change and after each link edit so the buttons always match the selected
        /// page.
        /// </summary>
        private void SetButtons()
        {
            Panel panel = Wizard.SelectedControl as Panel;
            if (HelpUtility.DesignMode)
            {
                // By index: with no panel selected IndexOf gives -1, so Back is disabled and Next
                // is enabled whenever the container holds at least one control.
                cmdBack_.Enabled = Wizard.Controls.IndexOf(panel) > 0;
                cmdNext_.Enabled = Wizard.Controls.IndexOf(panel) < Wizard.Controls.Count - 1;
            }
            else
            {
                // At run time a button shows only where a link exists; InfoOf adds an empty record
                // for the selected panel if it had none.
                cmdBack_.Visible = panel != null && InfoOf(panel).pagePrevious != null;
                cmdNext_.Visible = panel != null && InfoOf(panel).pageNext != null;
            }
        }

        private void OnWizardSelectedPageChanged(object sender, EventArgs e)
        {
            SetButtons();
        }

        [DefaultValue(true)]
        public bool ButtonsEnabled
        {
            get
            {
                // Reads only the Back button, relying on the setter keeping both buttons equal.
                return cmdBack_.Enabled;
            }
            set
            {
                cmdBack_.Enabled = cmdNext_.Enabled = value;
            }
        }

        [DefaultValue("")]
        public string Title
        {
            get { return lblTitle_.Text; }
            set {lblTitle_.Text = value;}
        }

        [DefaultValue("")]
        public string InfoText
        {
            get { return txtInfo_.Text; }
            set { txtInfo_.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StackedControlContainer Wizard
        {
            get
            {
                return wizard_;
            }
        }

        /// <summary>
        /// Design mode steps to the neighbouring control by index; at run time it follows the
        /// PagePrevious link of the current page.
        /// </summary>
        private void OnBackClick(object sender, EventArgs e)
        {
            if (HelpUtility.DesignMode)
                Wizard.SelectedControl = Wizard.Controls[Wizard.Controls.IndexOf((Panel)Wizard.SelectedControl) - 1];
            else
                Wizard.SelectedControl = InfoOf(Wizard.SelectedControl as Panel).pagePrevious;
        }

        private void OnForwardClick(object sender, EventArgs e)
        {
            if (HelpUtility.DesignMode)
                Wizard.SelectedControl = Wizard.Controls[Wizard.Controls.IndexOf((Panel)Wizard.SelectedControl) + 1];
            else 
                Wizard.SelectedControl = mappings_[Wizard.SelectedControl as Panel].pageNext;
        }

        /// <summary>
        /// Never returns null: a panel without a record gets a fresh empty Info stored for it.
        /// </summary>
        private Info InfoOf(Panel panel)
        {
            Info result;
            mappings_.TryGetValue(panel, out result);
            if (result == null)
            {
                result = new Info();
                mappings_[panel] = result;
            }
            return result;
        }

        /// <summary>
        /// Keeps links two-way: with A→B, SetPageNext(A, C) clears B's back link, points A at C and
        /// sets C's back link to A.
        /// </summary>
        public void SetPageNext(Panel panel, Panel next)
        {
            Info info = InfoOf(panel);
            if (info.pageNext != null)
                InfoOf(info.pageNext).pagePrevious = null;
            info.pageNext = next;
            if (next != null)
                InfoOf(next).pagePrevious = panel;
            SetButtons();
        }
        public Panel GetPageNext(Panel panel)
        {
            return InfoOf(panel).pageNext;
        }

        /// <summary>
        /// Mirror of SetPageNext: the old previous page loses its forward link and the new previous
        /// page gets a forward link to this panel.
        /// </summary>
        public void SetPagePrevious(Panel panel, Panel previous)
        {
            Info info = InfoOf(panel);
            if (info.pagePrevious != null)
                InfoOf(info.pagePrevious).pageNext = null;
            info.pagePrevious = previous;
            if (previous != null)
                InfoOf(previous).pageNext = panel;
            SetButtons();
        }

        public Panel GetPagePrevious(Panel panel)
        {
            return InfoOf(panel).pagePrevious;
        }

        /// <summary>
        /// Extends only controls whose direct parent is the page container, so the two link
        /// properties appear only on wizard pages.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            Control c = extendee as Control;
            return c != null && c.Parent == wizard_;
        }

        /// <summary>
        /// Joins the removed page's neighbours: for A⇄B⇄C, removing B leaves A.next = C and C.prev
        /// = A; a page with no record is ignored.
        /// </summary>
        private void OnWizardControlRemoved(object sender, ControlEventArgs e)
        {
            Info info;
            mappings_.TryGetValue(e.Control as Panel, out info);
            if (info == null)
                return;

            if (info.pagePrevious != null)
            {
                Info prev;
                mappings_.TryGetValue(info.pagePrevious, out prev);
                if (prev != null)
                    prev.pageNext = info.pageNext;
            }

            if (info.pageNext != null)
            {
                Info next;
                mappings_.TryGetValue(info.pageNext, out next);
                if (next != null)
                    next.pagePrevious = info.pagePrevious;
            }

            mappings_.Remove(e.Control as Panel);
        }
	}
}
