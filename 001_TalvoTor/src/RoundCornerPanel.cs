/*
 * Panel with a transparent background that paints a rounded rectangle outline. Radius, pen width
 * and colours are held in fields, and each setter invalidates the control and its children so that
 * OnPaint redraws with the new values. Every paint creates its own pen and brushes, traces the
 * outline at the control's full size, then disposes them.
 */
using System.Drawing;
using System.Windows.Forms;


namespace TalvoTor
{
    public class RoundCornerPanel : Panel
    {
        private uint _radius = 5;
        private uint _penWidth = 2;
        private Color _colorFill = Color.Transparent;
        private Color _colorBorder = Color.Black;

        public RoundCornerPanel()
            : base()
        {
            // The real Control background stays transparent; the BackColor declared below hides
            // the base one and only stores _colorFill.
            base.BackColor = Color.Transparent;
            
        }

        public uint Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                // Invalidate(true) also repaints child controls.
                Invalidate(true);
            }
        }

        public uint PenWidth
        {
            get
            {
                return _penWidth;
            }
            set
            {
                _penWidth = value;
                Invalidate(true);
            }
        }

        public new Color BackColor
        {
            get
            {
                return _colorFill;
            }
            set
            {
                _colorFill = value;
                Invalidate(true);
            }
        }

        public Color BorderColor
        {
            get
            {
                return _colorBorder;
            }
            set
            {
                _colorBorder = value;
                Invalidate(true);
            }
        }

        /// <summary>
        /// The pen is built from the border brush at _penWidth, and the outline covers the whole
        /// client area from (0, 0).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Brush borderBrush = new SolidBrush(_colorBorder);
            Brush fillBrush = new SolidBrush(_colorFill);

            Pen pen = new Pen(borderBrush, _penWidth);

            DrawRoundRect(e.Graphics, pen, fillBrush, 0, 0, Width, Height, _radius);
            pen.Dispose();

            borderBrush.Dispose();
            fillBrush.Dispose();
        }


        public void DrawRoundRect(Graphics g, Pen p, Brush f, float X, float Y, float width, float height, float radius)
        {
            // uint division rounds down: pen width 2 or 3 gives a margin of 1, and pen width 1
            // gives 0.
            var margin = _penWidth / 2;
            var rc = margin * 2;
            
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.StartFigure();
            // Corners run clockwise from the top-right arc, which starts at 270 degrees. With
            // width 100, radius 5 and margin 1 its box starts at x = 0 - 1 + 100 - 10 - 1 = 88 and
            // ends at 98, and the -1 keeps the right edge inside the last pixel column.
            gp.AddArc(X - 1 + width - radius * 2 - margin, Y + margin, radius * 2, radius * 2, 270, 90);
            gp.AddArc(X - 1 + width - radius * 2 - margin, Y - 1 - margin + height - radius * 2, radius * 2, radius * 2, 0, 90);
            gp.AddArc(X + margin, Y - 1 - margin + height - radius * 2, radius * 2, radius * 2, 90, 90);
            gp.AddArc(X + margin, Y + margin, radius * 2, radius * 2, 180, 90);
            // Closing the figure joins the four arcs with straight edges into one outline, and
            // only that outline is drawn with the pen.
            gp.CloseFigure();
            g.DrawPath(p, gp);
            gp.Dispose();
        }
    }
}
