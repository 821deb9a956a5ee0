/*
 * Lays out a panel's visible child controls in a single left-to-right row, centred both ways
 * inside the panel's display area. The panel creates its layout engine lazily from its current
 * spacing and flow direction. The Spacing property passes later changes to that engine and
 * redraws. On each layout pass the engine first measures the row's total width to find the left
 * margin, then places each visible child in turn and resizes auto-sized ones.
 */
using Telerik.WinControls.UI;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace TalvoTor
{
    public class CenteredLayoutPanel : RadPanel
    {
        /// <summary>
        /// Created on the first read of LayoutEngine, so a Spacing set before then reaches the
        /// engine through its constructor rather than the setter.
        /// </summary>
        private CenteredLayout _layoutEngine;
        private FlowDirection _flowDirection = FlowDirection.LeftToRight;
        private int _componentSpacing = 5;

        public CenteredLayoutPanel()
        {
        }

        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (this._layoutEngine == null)
                {
                    this._layoutEngine = new CenteredLayout(this._flowDirection, this._componentSpacing);
                }
                return this._layoutEngine;
            }
        }

        public int Spacing
        {
            get
            {
                return this._componentSpacing;
            }
            set
            {
                this._componentSpacing = value;
                if (this._layoutEngine != null)
                    this._layoutEngine.Spacing = value;
                this.Refresh();
            }
        }
    }

    // Sub-class to implement custom layout.
    public class CenteredLayout : LayoutEngine
    {
        private FlowDirection _flowDirection = FlowDirection.LeftToRight;
        private int _componentSpacing = 5;

        public CenteredLayout(FlowDirection flowDirection, int componentSpacing)
        {
            this._flowDirection = flowDirection;
            this._componentSpacing = componentSpacing;
        }

        public int Spacing
        {
            get
            {
                return this._componentSpacing;
            }
            set
            {
                this._componentSpacing = value;
            }
        }

        // Process the layout in some control specific way...
        public override bool Layout(object container,
            LayoutEventArgs layoutEventArgs)
        {
            // Handle the container...
            Control ContainerControl = container as Control;

            // Positions start at the top-left corner of the display rectangle.
            Rectangle ClientRectangle = ContainerControl.DisplayRectangle;
            Point PositionCursor = ClientRectangle.Location;

            // Computed once, before any child moves, from the children's current widths.
            int initialOffset = this.GetInitialOffset(ContainerControl);
            bool isFirstControl = true;

            // For each child control...
            foreach (Control ChildControl in ContainerControl.Controls)
            {
                // Ignore invisible controls...
                if (!ChildControl.Visible)
                {
                    continue;
                }

                if (this._flowDirection == FlowDirection.LeftToRight)
                {
                    if (isFirstControl)
                        PositionCursor.X += initialOffset;
                    // Centres each child vertically in the display height. For example, a height
                    // of 40 and a 23-pixel child give Y = 8, because integer division drops the
                    // half pixel.
                    PositionCursor.Y = (ClientRectangle.Height - ChildControl.Height) / 2;
                }

                isFirstControl = false;
                ChildControl.Location = PositionCursor;

                if (ChildControl.AutoSize)
                {
                    // Auto-sized children are resized after they are placed, and the new width is
                    // what advances the cursor below.
                    ChildControl.Size = ChildControl.GetPreferredSize(ClientRectangle.Size);
                }

                if (this._flowDirection == FlowDirection.LeftToRight)
                {
                    // The cursor moves only for LeftToRight flow, and each step adds the child's
                    // width plus the gap.
                    PositionCursor.X += ChildControl.Width + this._componentSpacing;
                }
            }

            // Returning false tells the container that its parent need not run layout again.
            return false;
        }

        /// <summary>
        /// Returns the left margin that centres the row. It adds the visible children's widths plus
        /// one gap between each pair, subtracts that from the display width and halves the result.
        /// Any other flow direction gives zero.
        /// </summary>
        private int GetInitialOffset(Control parent)
        {
            int initialOffset = 0;
            if (this._flowDirection == FlowDirection.LeftToRight)
            {
                int totalWidth = 0;
                bool isFirstControl1 = true;
                foreach (Control ChildControl in parent.Controls)
                {
                    if (!ChildControl.Visible)
                    {
                        continue;
                    }
                    if (!isFirstControl1)
                        totalWidth += this._componentSpacing;
                    isFirstControl1 = false;
                    totalWidth += ChildControl.Width;
                }
                // For example, a 300-pixel display with visible children of 100 and 80 and spacing
                // 5 gives a total of 185 and an offset of 57. A row wider than the panel gives a
                // negative offset.
                initialOffset = (parent.DisplayRectangle.Width - totalWidth) / 2;
            }
            return initialOffset;
        }
    }
}
