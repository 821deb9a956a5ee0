/*
 * The E220 layout's members of StatusPanel: the degas pump and light picture switches it shows
 * state on, a status pass for a given error code, and a pass on demand.
 */
using System.Windows.Forms;

namespace TalvoTor
{
    public partial class StatusPanel
    {
        public PictureBox LightSwitch { get; set; }
        public PictureBox DegasPumpSwitch { get; set; }

        /// <summary>
        /// One status pass on the given error code instead of the instrument's last one.
        /// </summary>
        public void DisplayStatus(InstrumentErrorNumber errorNum)
        {
            if (_instrument == null)
                return;
            _errorNum = errorNum;
            _errors.Clear();
            SetDegasStatus();
            SetInstrumentLightStatus();
            if (LightSwitch != null)
                LightSwitch.BackgroundImage = _instrument.InstrumentLight ? Properties.Resources.push_button_light_on : Properties.Resources.push_button_light_off;
            SetWaterTemperatureStatus();
            SetTemperatureControlStatus();
            SetWaterLevelLowStatus();
            SetDoorOpenFaultStatus();
            SetWaterTank1FaultStatus();
            SetWaterTank2FaultStatus();
            SetMotorsDisabledStatus();
            SetStopSwitchPressedStatus();
            SetSideDoorOpenedStatus();
            DisplayErrors();
            RaiseReadyToRunEvent(_errorNum);
        }

        public void UpdateStatus()
        {
            DisplayStatus();
        }
    }
}
