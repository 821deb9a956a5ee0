/*
 * A field is applied to the step(s) when all selected steps share it or the user has replaced
 * the dashes shown for differing values. The arrow images set an editor to its limits.
 */
using Telerik.WinControls.UI;

namespace TalvoTor
{
    public partial class TreatmentSettingsPanel
    {
        void UpdateApplyProperties()
        {
            ApplyPeakPower = _samePeakPower || radSpinEditorPeakPower.Text != _dashes;
            ApplyDutyFactor = _sameDutyFactor || radSpinEditorDutyFactor.Text != _dashes;
            ApplyCyclesPerBurst = _sameCyclesPerBurst || radSpinEditorCyclesPerBurst.Text != _dashes;
            ApplyDuration = _sameDuration || radSpinEditorDuration.Text != _dashes;
        }

        void SetMinValue(RadSpinEditor editor)
        {
            editor.Value = editor.Minimum;
        }

        void SetMaxValue(RadSpinEditor editor)
        {
            editor.Value = editor.Maximum;
        }
    }
}
