/*
 * Centres the panel's visible child controls along a row or column, with a fixed gap between
 * neighbours. The property setters and the Layout, Resize and SizeChanged handlers all call
 * RepositionControls. That method sums the visible controls' sizes to find where to start, then
 * walks the controls in order. It centres each control on the cross axis by its own size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TalvoTor
{
  public class CenteredPanel : System.Windows.Forms.Panel
  {
    private int _gap = 0;
    private Orientation _direction = Orientation.Horizontal;

    public int Gap
    {
      get
      {
        return _gap;
      }
      set
      {
        _gap = value;
        RepositionControls();
      }
    }



    public Orientation Orientation
    {
      get
      {
        return _direction;
      }
      set
      {
        _direction = value;
        RepositionControls();
      }
    }

    public CenteredPanel()
    {
      // A single resize can raise several of these events, so repositioning may run more than once
      // per change.
      this.Layout += CenteredPanel_Layout;
      this.Resize += CenteredPanel_Resize;
      this.SizeChanged += CenteredPanel_SizeChanged;
      this.ResizeRedraw = true;
      this.DoubleBuffered = true;
    }

    private void CenteredPanel_SizeChanged(object sender, EventArgs e)
    {
      RepositionControls();
    }

    private void CenteredPanel_Resize(object sender, EventArgs e)
    {
      RepositionControls();
    }

    public void RepositionControls()
    {
      int cnt = Controls.Count;
      if (cnt == 0)
        return;
      // First count sizes
      Rectangle clientRect = ClientRectangle;
      int totalWidth = 0;
      int totalHeight = 0;
      List<Control> availableControls = new List<Control>();
      for (int i = 0; i < cnt; i++)
      {
        Control ctrl = Controls[i];
        // Hidden controls take no space and get no gap, and they are not moved.
        if (!ctrl.Visible)
          continue;
        totalWidth += ctrl.Width;
        totalHeight += ctrl.Height;
        availableControls.Add(ctrl);
      }
      cnt = availableControls.Count;
      // There is one gap fewer than there are visible controls; with none visible the placement
      // loop below does nothing.
      totalWidth += (Gap * (cnt - 1));
      totalHeight += (Gap * (cnt - 1));
      // For example, a 300-wide client holding controls 50 and 70 wide with a gap of 10 gives a
      // total of 130 and left = 85. The second control then starts at 145. If the content is wider
      // than the panel, left goes negative and the overflow is split evenly on both sides.
      int left = (clientRect.Width - totalWidth) / 2;
      int top = (clientRect.Height - totalHeight) / 2;
      Point ptTop = new Point(left, top);
      for (int i = 0; i < cnt; i++)
      {
        Control ctrl = availableControls[i];
        ctrl.Visible = false;
        if (Orientation == Orientation.Horizontal)
        {
          ptTop.Y = (clientRect.Height - ctrl.Height) / 2;
          ctrl.Location = ptTop;
          ptTop.X += Gap;
          ptTop.X += ctrl.Width;
        }
        else
        {
          ptTop.X = (clientRect.Width - ctrl.Width) / 2;
          ctrl.Location = ptTop;
          ptTop.Y += Gap;
          ptTop.Y += ctrl.Height;
        }
        ctrl.Visible = true;
        ctrl.Invalidate(true);
      }
      Invalidate(true);
    }

    private void CenteredPanel_Layout(object sender, LayoutEventArgs e)
    {
      RepositionControls();
    }
  }
}
