using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Type-safe delegate for PaintEventArgs items.
    /// </summary>
    public delegate void PaintEventArgsDelegate(PaintEventArgs value);

}
