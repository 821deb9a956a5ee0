/*
 * Draws the string in NewText, rotated by RotateAngle degrees and centred in the label, then lets
 * the base Label paint as usual.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;

namespace TalvoTor
{
  /// <summary>
  /// A Vertical Label
  /// </summary>
  public class VerticalLabel : Label
  {
    #region add'l member fields section

    /// <summary>
    /// angle of rotation
    /// </summary>
    private int _rotateAngle = 0;
    /// <summary>
    /// The new text to be displayed.
    /// </summary>
    private string _newText;

    #endregion

    #region add'l properties section

    /// <summary>
    /// Property to obtain the angle to rotate the text.
    /// </summary>
    public int RotateAngle
    {
      get { return _rotateAngle; }
      set { _rotateAngle = value; }
    }

    /// <summary>
    /// Property to set the new text of the label.
    /// </summary>
    public string NewText
    {
      get { return _newText; }
      set { _newText = value; }
    }

    #endregion

    #region add'l method section

    /// <summary>
    /// Paint it
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      System.Drawing.SizeF textSize = e.Graphics.MeasureString(NewText, this.Font);

      Brush mybrush = new SolidBrush(ForeColor);

      // The origin moves to the bottom-left corner before rotating, so with a turn of -90 degrees
      // the text's x axis runs up the left edge.
      e.Graphics.TranslateTransform(0, this.Height);
      e.Graphics.RotateTransform(RotateAngle);

      // Height and width are swapped because along the rotated axis the text's length runs over
      // the label's height. For Height 100 and a text width of 60, x_ord is 20; for Width 30 and a
      // text height of 12, y_ord is 9.
      float x_ord = (this.Height - textSize.Width) / 2;
      float y_ord = (this.Width - textSize.Height) / 2;

      e.Graphics.DrawString(NewText, this.Font, mybrush, x_ord, y_ord);

      base.OnPaint(e);
    }


    #endregion

  }
}
