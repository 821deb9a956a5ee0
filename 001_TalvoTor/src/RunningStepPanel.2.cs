/*
 * Row backgrounds of a step panel: default, selected and highlighted (drag target).
 */
using System.Drawing;

namespace TalvoTor
{
    public partial class RunningStepPanel
    {
        void SetDefaultBackground()
        {
            radPanel1.BackColor = SystemColors.Control;
        }

        void SetSelectedBackground()
        {
            radPanel1.BackColor = Color.LightSteelBlue;
        }

        void SetHighlightedBackground()
        {
            radPanel1.BackColor = Color.LightYellow;
        }
    }
}
