using System.Windows.Forms.Design;

namespace Utilities.CustomerControls
{
    /// <summary>
    /// Lets the forms designer resize the control only in width.
    /// </summary>
    public class HorizontalResizeDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                return base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
            }
        }
    }
}
