/*
 * Shows text on a bevelled panel: a Label with a dark-blue background and white text that draws
 * its own frame. OnPaintBackground first paints the parent's background and content beneath the
 * control, so the corners outside the frame match what is behind it. It then draws a dark top-left
 * edge, a light bottom-right edge and two rings lightened from BackColor through
 * ColorSpaceConversion, and fills the middle with BackColor. DefaultPadding keeps the text inside
 * that three-pixel frame.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Utilities.CustomerControls
{
    public class CustomMultilineLcd : Label
    {
        public CustomMultilineLcd() 
        {
            BackColor = CustomColor.LcdBlue; 
            ForeColor = Color.White;
        }

        /// <summary>
        /// The designer writes BackColor to code only when it differs from this value, and Reset
        /// returns the property to it.
        /// </summary>
        [DefaultValue(typeof(Color), "2, 75, 126")]
        public override Color BackColor
        {
            get	{ return base.BackColor;}
            set	{ base.BackColor = value; }
        }

        [DefaultValue(typeof(Color), "White")]
        public override Color ForeColor
        {
            get	{return base.ForeColor;}
            set	{ base.ForeColor = value; }
        }

        /// <summary>
        /// The property is hidden from the property grid. Assignments are discarded, and debug
        /// builds stop at the assertion.
        /// </summary>
        [Browsable(false)]
        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { System.Diagnostics.Debug.Assert(false); }
        }

    
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // get graphics 
            PaintEventArgs pe = new PaintEventArgs(pevent.Graphics, this.ClientRectangle);
            
            // translate transformation matrix 
            pevent.Graphics.TranslateTransform(-this.Location.X, -this.Location.Y);

            // get background by invoking paint event of this control's background 
            this.InvokePaintBackground(this.Parent, pe);

            // The graphics are shifted by minus this control's location, so the parent paints in
            // its own coordinates and only the part behind this control falls inside the clip. pe
            // shares pevent.Graphics, so the shift applies to both parent calls.
            this.InvokePaint(this.Parent, pe);

            // translate transformation matrix for drawing label
            pevent.Graphics.TranslateTransform(this.Location.X, this.Location.Y);

            // This draws a dark line up the left edge and along the top, with two-pixel cut
            // corners, giving a sunken look.
            using (Pen pen = new Pen(Color.FromArgb(25, 32, 38)))
                pevent.Graphics.DrawLines(pen, new Point[] { new Point(0, Height - 3), new Point(0, 2),
                new Point(2, 0),new Point(ClientRectangle.Width - 3, 0), new Point(ClientRectangle.Width - 1,2) });

            // This draws a light line down the right edge and along the bottom, which completes
            // the bevel.
            using (Pen pen = new Pen(Color.FromArgb(235, 236, 241)))
                pevent.Graphics.DrawLines(pen, new Point[] { new Point(ClientRectangle.Width - 1,2), 
                                 new Point(ClientRectangle.Width - 1,ClientRectangle.Height - 3), new Point(ClientRectangle.Width - 3,ClientRectangle.Height - 1),
                                 new Point(2, ClientRectangle.Height - 1), new Point(1,ClientRectangle.Height - 2)});
           
            // The inner ring sits one pixel in, at 1.2 times BackColor's luminance. Luminance is
            // clamped at 1, so a very light background gives a white ring.
            Color borderColor = ColorSpaceConversion.ModifyLuminance(BackColor, 1.2);
            using (Pen pen = new Pen(borderColor))
                pevent.Graphics.DrawLines(pen, new Point[] { new Point(1, Height - 3), new Point(1, 2), new Point(2, 1),
                                            new Point(Width - 3, 1),new Point(Width - 2, 2),new Point(Width - 2, Height - 3),
                                            new Point(Width - 3, Height - 2), new Point(2, Height - 2)});

            // The second ring uses 1.1 times the luminance and sits two pixels in. For Width 100
            // it spans x 2 to 97.
            borderColor = ColorSpaceConversion.ModifyLuminance(BackColor, 1.1);
            using (Pen pen = new Pen(borderColor))
                pevent.Graphics.DrawRectangle(pen, 2, 2,  Width - 5, Height - 5);

            // The fill starts at (3, 3) and is 6 pixels smaller, so for Width 100 it covers x 3 to
            // 96, just inside the second ring.
            using (Brush brush = new SolidBrush(BackColor))
                pevent.Graphics.FillRectangle(brush, 3, 3, Width - 6, Height - 6);
        }

        /// <summary>
        /// This matches the three-pixel frame, so the text is laid out inside it.
        /// </summary>
        protected override Padding DefaultPadding
        {
            get { return new Padding(3, 3, 3, 3); }
        }
    }
}
