/*
 * Defines the shared enums and the update delegate used by the motion classes: motor and motion
 * types, status flags, error codes, execution modes and position units.
 */
using System;
using System.Text;
using Utilities;

namespace WelriNia
{
    //Mutually exclusive operations, it is assumed that 0 or unknown is an error
    //and the user must explicitly assign a mode.
    public enum MotorTypeEnum
	{
		UNKNOWN,
		SERVO = 1,
		STEPPER = 2
	}

    //Mutually exclusive operations, it is assumed that 0 or unknown is an error
    //and the user must explicitly assign a type
    public enum MotionType
	{
		UNKNOWN,
		Relative = 1,
		Absolute = 2,
		Jog = 3,
		STATIC = Absolute,
	}

    /// <summary>
    /// The status object tells the user if the controller is busy or
    /// performing a motion command.  Status Codes other than Idle, Moving,
    /// and Disconnected, indicate that something is wrong.
    /// </summary>
    public enum MotionStatus : int
    {
        /// <summary>
        /// Status values are bit flags combined with | and tested with &amp;; Idle is 0, so Status
        /// == Idle means no flag is set, which is what MoveComplete checks.
        /// </summary>
        Idle = 0x0000,
        Done = Idle,
        Normal = Idle,
        Moving = 0x0001,
        InMotion = Moving,
        Homing = 0x0002,
        Synchronous = 0x0004,

        Error = 0x0008,

        ForwardLimit = 0x0010,
        ReverseLimit = 0x0020,
        PauseNotSafe = 0x0040,
        RotatedPlateWalkaway = 0x0080,

        SafetyViolation = 0x0100,
        Interlock = SafetyViolation,

        Aborted = 0x0200,
        Resume = 0x0400,
        Paused = 0x0800,
        MovePaused = Paused,
        GlobalPause = Paused,
        
        NotHomed = 0x1000,
        Disconnected = 0x2000,
        Off = Disconnected,
        Uninitialized = 0x4000,
        Dithering = 0x8000,
        
        /// <summary>
        /// Unknown sets all sixteen bits, so when s is Unknown, a flag test such as (s &amp;
        /// Moving) == Moving is true for every flag of those bits.
        /// </summary>
        Unknown = 0xFFFF,
        MotorNotEnabled = 0x10000
    }

    //Possible error or status conditions of the system
    public enum MotionError : int
    {
        /// <summary>
        /// Codes are bit values; Simulator returns one at a time and tests results with != NoError.
        /// </summary>
        NoError = 0x0000,
        None = NoError,
        InvalidAxis =  0x0001,
        InvalidCommand = 0x0002,
        InvalidMotionType = 0x0004,
        HomingFailed = 0x0008,
        HomingError = HomingFailed,
        FailToStartMove = 0x0010,
        FailToStopMove = 0x1000,
        ErrorSettingDestination = 0x0020,
        DestinationUnknown = 0x0040,
        AxisNotHomed = 0x0080,
        NotHomed = AxisNotHomed,
        ForwardLimit = 0x0100,
        ReverseLimit = 0x0200,    
        MoveAborted = 0x0400,
        UserAbort = MoveAborted,
        MovePaused = 0x0800,
        WorkspaceNotSafe = 0x2000,
        SafetyFault = WorkspaceNotSafe,
        InstrumentFault = WorkspaceNotSafe,
        NoMotionController = 0x4000,
        MotionNotAllowed = NoMotionController,
        Unknown = 0x8000,
        ShuttleError = 0x10000,
        IllegalMoveDuringCommOutage = 0x20000
    }

    /// <summary>
    /// This delegate passes an EventArg type similar in format to the MouseArg class.
    /// The argument class will be of type MotionEventArgs.
    /// </summary>
    /// <param name="sender">Object initiating delegate.</param>
    /// <param name="coords">The stored information to be passed.</param>
	public delegate void PositionUpdateDelegate(object sender, MotionEventArgs coords);

    /// <summary>
    /// Executes a forground or background job based on the selection.
    /// </summary>
    public enum ExecutionMode
    {
        /// <summary>
        /// Blocking makes Move wait until the move ends, while NonBlocking returns NoError as soon
        /// as the move thread starts.
        /// </summary>
        Blocking = 0,
        NonBlocking = 1,
        modeSynchronous = Blocking,
        Asynchronous = NonBlocking,
        Resume = 2
    }

    /// <summary>
    /// Selects the scale UnitScaleFactor applies; Simulator reads encoder values with Encoder and
    /// positions and velocities with FeedbackMode.
    /// </summary>
    public enum PositionFeedbackUnits
    {
        StepCount = 0,
        Encoder = 1,
        Units_mm = 2,
        Units_inch = 3,
        MILLIMETERS = Units_mm,
        Cycles = Units_mm
    }

    /// <summary>
    /// Controller program threads the dither programs run on.
    /// </summary>
    public enum ProgramSelect
    {
        PROC = 1,
        RDITHER = 2,
        ZDITHER = 3
    }
}
