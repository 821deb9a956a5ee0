namespace TalvoTor
{
	using System.Windows.Forms;
	using Telerik.WinControls.UI;
	using Telerik.WinControls;
	using System.Security.Principal;
	using Utilities;
	using ScriptEngine;

    /// <summary>
    /// Contains all instrument control errors.
    /// </summary>
    public class InstrumentErrorClass
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentErrorClass"/> class.
        /// </summary>
        public InstrumentErrorClass() { }

        /// <summary>
        /// Contains the error for when the instrument is safe to run.
        /// </summary>
        public static genericStepError SafeToRun = new genericStepError("JalreNo", 0, "No Errors");
        /// <summary>
        /// Contains the error for when the door is open.
        /// </summary>
        public static genericStepError DoorOpenFault = new genericStepError("JalreNo", 0x00000001, "The Door is open");
        /// <summary>
        /// Contains the error for when the water tank is not in place.
        /// </summary>
        public static genericStepError WaterTank1Fault = new genericStepError("JalreNo", 0x00000002, "The Water Tank is not in place");
        /// <summary>
        /// Contains the error for when the water tank 2 is not in place.
        /// </summary>
        public static genericStepError WaterTank2Fault = new genericStepError("JalreNo", 0x00000004, "The Water Tank is not in place or Safety Lid is up");
        /// <summary>
        /// Contains the error for when the interlock state is not as expected.
        /// </summary>
        public static genericStepError InterlockFault = new genericStepError("JalreNo", 0x00002000, "Door open close transition not seen");
        /// <summary>
        /// Contains the error for when the degas pump is off.
        /// </summary>
        public static genericStepError DegasIsOff = new genericStepError("JalreNo", 0x00000008, "Degas Pump is not on");
        /// <summary>
        /// Contains the error for when the water level is too low.
        /// </summary>
        public static genericStepError LowWaterLevel = new genericStepError("JalreNo", 0x00000010, "Water Level Too Low");
        /// <summary>
        /// Contains the error for when the stop switch is pressed.
        /// </summary>
        public static genericStepError StopSwitchPressed = new genericStepError("JalreNo", 0x00000020, "Stop Switch Is Pressed");
        /// <summary>
        /// Contains the error for when the water temp is too low.
        /// </summary>
        public static genericStepError WaterTempTooLow = new genericStepError("JalreNo", 0x00000100, "Water Temperature Too Low");
        /// <summary>
        /// Contains the error for when the water temp is too high.
        /// </summary>
        public static genericStepError WaterTempTooHigh = new genericStepError("JalreNo", 0x00000200, "Water Temperature Too High");
        /// <summary>
        /// Contains the error for when the water is not degassed.
        /// </summary>
        public static genericStepError WaterNotDegassed = new genericStepError("JalreNo", 0x00000400, "Water has not been degassed");
        /// <summary>
        /// Contains the error for when the RF has an error.
        /// </summary>
        public static genericStepError RfError = new genericStepError("JalreNo", 0x00000080, "RF Error is Present");
        /// <summary>
        /// Contains the error for when the motors are disabled.
        /// </summary>
        public static genericStepError MotorsDisabled = new genericStepError("JalreNo", 0x00000040, "Motors are not enabled");
        /// <summary>
        /// Contains the error for when the RF is disabled.
        /// </summary>
        public static genericStepError RfIsDisabled = new genericStepError("JalreNo", 0x00001000, "No DTR Signal. RF is Disabled");
        /// <summary>
        /// Contains the error for when the comms have errors.
        /// </summary>
        public static genericStepError CommError = new genericStepError("JalreNo", 0x00008000, "A Communications Error has occurred");
        /// <summary>
        /// Contains the error for when the RF watchdog is expired.
        /// </summary>
        public static genericStepError WatchDogError = new genericStepError("JalreNo", 0x00000400, "An RF watchdog Error has occurred");
        /// <summary>
        /// Contains the error for when the heart beat from the instrument is lost.
        /// </summary>
        public static genericStepError HeartBeatError = new genericStepError("JalreNo", 0x00002000, "The Instrument Heartbeat timer has expired");
        /// <summary>
        /// Contains the error for when the water temp is unregulated.
        /// </summary>
        public static genericStepError TempUnregulated = new genericStepError("JalreNo", 0x00010000, "Water temperature is not at setpoint");
        /// <summary>
        /// Contains the error for when the water temp control is faulted.
        /// </summary>
        public static genericStepError TempControlFault = new genericStepError("JalreNo", 0x00020000, "The Temperature controller has failed");
        /// <summary>
        /// Contains the error for when the temp setpoint is not as expected.
        /// </summary>
        public static genericStepError TempSetpointNotSet = new genericStepError("JalreNo", 0x00040000, "The Temperature controller is at the default setpoint");
        /// <summary>
        /// Contains the error for when the motion controller experiences an error.
        /// </summary>
        public static genericStepError MotionError = new genericStepError("JalreNo", 0x00080000, "The Motion Controller Reported an Error");
        /// <summary>
        /// Contains the error for when the side door is opened.
        /// </summary>
        public static genericStepError SideDoorError = new genericStepError("JalreNo", 0x00100000, "The Instrument Side Door is opened");
		//Comms
        /// <summary>
        /// Contains the error for when an unexpected command is received.
        /// </summary>
        public static genericStepError UnexpectedError = new genericStepError("JalreNo", 0x00008000, "Unexpected Command Received");
    }
}
