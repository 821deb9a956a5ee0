/*
 * A TextWriter that keeps the TextBox given at construction and reports the platform default
 * encoding for its output.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;

public class FeedbackWriter : TextWriter
{
    private TextBox _textBox;

    public delegate void RemoteWrite(string toWrite);

    public FeedbackWriter(TextBox textBox)
    {
        _textBox = textBox;
    }

    public override Encoding Encoding
    {
        get { return Encoding.Default; }
    }

    public override void Write(string value)
    {
    }

    public override void WriteLine(string value)
    {
    }
}
