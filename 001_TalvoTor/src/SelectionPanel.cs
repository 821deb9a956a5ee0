/*
 * User control with no content of its own that paints itself, double-buffered, and allows
 * transparent back colors.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TalvoTor
{
    internal partial class SelectionPanel : UserControl
    {
        public SelectionPanel()
        {
            InitializeComponent();

            this.DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
