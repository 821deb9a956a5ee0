/*
 * Shows a Label as a round button by clipping it to an ellipse that fills its client area, rebuilt
 * whenever the control is resized. Pointer moves over the button store the last position, entering
 * shows the optional InfoWindow at that point, and leaving hides it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace TalvoTor
{
    /// <summary>
    /// Button that looks and acts like a circle.
    /// </summary>
    public class RoundButton : Label
    {
        /// <summary>
        /// <see cref="Control"/>that is shown after the user holds the mouse
        /// over the button.Useful for additional info for users
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public Control InfoWindow { get; set; }

        #region Locals
        /// <summary>
        /// Held in the button's client coordinates and read by the MouseEnter handler; it stays
        /// (0,0) until the first move.
        /// </summary>
        private System.Drawing.Point MousePoint = new System.Drawing.Point();
        System.Drawing.Drawing2D.GraphicsPath _path = new System.Drawing.Drawing2D.GraphicsPath();
        #endregion

        #region Constructor / Destructor
        /// <summary>
        /// Instantiates a new RoundButton
        /// </summary>
        public RoundButton()
        {
            InitializeComponent();
            FlatStyle = FlatStyle.System;
            // Turning off Selectable keeps the button from taking keyboard focus.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(
                ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
        }
        #endregion

        #region Initialization
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RoundButton
            // 
            this.MouseLeave += new System.EventHandler(this.RoundButton_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RoundButton_MouseMove);
            this.Resize += new System.EventHandler(this.RoundButton_Resize);
            this.MouseEnter += new System.EventHandler(this.RoundButton_MouseEnter);
            this.ResumeLayout(false);
        }
        #endregion

        #region Helper Methods
        private void ResizeButton()
        {
            // Reset clears the previous ellipse so figures do not pile up in the reused path; a 60
            // by 30 client area gives a flat ellipse, a square one gives a circle.
            _path.Reset();
            _path.AddEllipse(0, 0, this.ClientSize.Width, this.ClientSize.Height);
            // The old Region is disposed before it is replaced, so a resize does not leave the
            // previous one unreleased.
            if (this.Region != null) this.Region.Dispose();
            this.Region = new System.Drawing.Region(_path);
        }
        #endregion

        #region Event Handlers
        private void RoundButton_Resize(object sender, EventArgs e)
        {
            ResizeButton();
            Invalidate();
        }
        private void RoundButton_MouseEnter(object sender, EventArgs e)
        {
            if (InfoWindow != null && !InfoWindow.Visible)
            {
                // Uses the point from the last MouseMove unchanged as the window's Location;
                // MouseEnter comes before any move inside the button, so this is where the pointer
                // was last seen over it.
                InfoWindow.Location = MousePoint;
                InfoWindow.Show();
            }
        }
        private void RoundButton_MouseLeave(object sender, EventArgs e)
        {
            if (InfoWindow != null && InfoWindow.Visible)
            {
                InfoWindow.Hide();
            }
        }
        private void RoundButton_MouseMove(object sender, MouseEventArgs e)
        {
            MousePoint = e.Location;
        }
        #endregion
    }
}
