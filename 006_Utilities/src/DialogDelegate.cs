using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Delegate that takes a text and returns a dialog result through an out parameter.
    /// </summary>
    public delegate void DialogDelegate(string text, out DialogResult value);
}
