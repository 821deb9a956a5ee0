/*
 * Builds a rounded-rectangle outline for custom panel drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TalvoTor
{
    class A1PanelGraphics
    {
        public static GraphicsPath GetRoundPath(Rectangle r, int depth)
        {
            System.Drawing.Drawing2D.GraphicsPath graphPath = new System.Drawing.Drawing2D.GraphicsPath();

            // Four quarter arcs, each inside a depth-by-depth square, run clockwise from the
            // top-left corner, and GraphicsPath joins each one to the previous arc with a straight
            // edge. For r=(0,0,100,50) and depth 20, the top edge runs from (10,0) to (90,0).
            graphPath.AddArc(r.X, r.Y, depth, depth, 180, 90);
            graphPath.AddArc(r.X + r.Width - depth, r.Y, depth, depth, 270, 90);
            graphPath.AddArc(r.X + r.Width - depth, r.Y + r.Height - depth, depth, depth, 0, 90);
            graphPath.AddArc(r.X, r.Y + r.Height - depth, depth, depth, 90, 90);
            graphPath.AddLine(r.X, r.Y + r.Height - depth, r.X, r.Y + (depth / 2));

            return graphPath;
        }
    }
}
