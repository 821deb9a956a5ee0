/*
 * Defines the codes the instrument software passes around. These cover host and RF modes, firmware
 * and board error codes, instrument status and state bits, unit model codes, and pump, run and
 * sample states, along with the delegate signatures used to raise interface and runtime events.
 * Most enums are bit flags, so one integer word carries several conditions at once; members are
 * combined with | and tested with &. Several pairs of enums repeat the same bit layout under
 * different type names, so a value cast from one to the other keeps its number. Nothing here holds
 * state or needs calls in a set order; the only value type is a small internal struct.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Windows.Forms;

using BitFactory.Logging;
using Utilities;
using WelriNia;
using ScriptEngine;
using TaskSchedulerUtil;
using SerialCommHandler;
using Telerik.WinControls.UI;

namespace TalvoTor
{
    /// <summary>
    /// Apart from LEGACY_MODE at 0, the values are single bits and can be OR'd into one word:
    /// TERMINAL_MODE | VSSP_COMMAND is 6, and a test with &amp; VSSP_COMMAND finds bit 4 set.
    /// Because LEGACY_MODE is 0, it sets no bit, so it can only be detected by equality, never with
    /// &amp;.
    /// </summary>
    public enum hostMode
    {
        LEGACY_MODE = 0,               //	0x00	//single char commands & responses. Requires 1 second for response
        HOST_REQUIRES_REPLY = 1,       //	0x01	//atomic command sequence with acknowledgements, any terminal mode string ignored
        TERMINAL_MODE = 2,             //	0x02	//single char commands, echoes response, & reply not required
        VSSP_COMMAND = 4,              //	0x04	//overrides TERMINAL - mode next string is a VSSP command
        NO_POWER_BOARD = 8             //	0x08	//For Solaris products no power supply attached, for L series no UI RF board
    }
    public enum frequencySweepMode
    {
        FREQUENCY_CONTROL_OFF = 0,
        LEGACY_FREQUENCY_SWEEPING = 1,
        FAST_FREQUENCY_SWEEPING = 2,
        Fixed = FREQUENCY_CONTROL_OFF,
        PsuedoRandom = FAST_FREQUENCY_SWEEPING,
    };
    /// <summary>
    /// Bit flags laid out like hostMode. STANDARD_OP_MODE is the all-clear value 0, and
    /// CHECK_RF_PARAMETERS | FAN_FAIL_IS_FATAL gives 17.
    /// </summary>
    public enum rfOpMode
    {
        STANDARD_OP_MODE = 0,          //	0x00	//turn on in two seconds
        CHECK_RF_PARAMETERS = 1,       //	0x01	//turn on and check RF parameters
        SUPPLY_OFF_BETWEEN_TREATMENTS = 2, //	0x02	//only relevant thru E block, too fat to handle but leaves for those reading the code
        ALLOW_BOARD_TEST_FUNCTIONS = 4,//	0x04	//leave off for production instruments
        CHECK_VOLTAGE_BEFORE_TREATMENT = 8,//  0x08
        FAN_FAIL_IS_FATAL = 16         //  0x10  //Only implemented on systems with voltage control 
    }

    /// <summary>
    /// One bit per error across bits 0 to 15, so one word can report several errors at once. For
    /// example, an invalid frequency plus a heartbeat timeout is 1 | 8192 = 8193, while ERROR_NONE
    /// means no bit is set.
    /// </summary>
    public enum ERROR_STATE
    {
        ERROR_NONE = 0,
        ERROR_INVALID_FREQUENCY = (1 << 0),
        ERROR_INVALID_CYCLES_PER_BURST = (1 << 1),
        ERROR_INVALID_DUTY_FACTOR = (1 << 2),
        ERROR_INVALID_INTENSITY = (1 << 3),
        ERROR_WRONG_RESP = (1 << 4),
        ERROR_BAD_VA_RESP = (1 << 5),
        ERROR_BAD_Z_RESP = (1 << 6),
        ERROR_BAD_VP_RESP = (1 << 7),
        ERROR_BAD_VS_RESP = (1 << 8),
        ERROR_RF_BOARD_ISR = (1 << 9),
        ERROR_RF_WATCHDOG = (1 << 10),
        ERROR_RF_OVER_TEMPERATURE = (1 << 11),
        ERROR_NULL_STRING = (1 << 12),
        ERROR_HEARTBEAT_TIMEOUT = (1 << 13),
        ERROR_RF_COMMUNICATIONS = (1 << 14),
        ERROR_RF_BOARD = (1 << 15),
    }
    public enum TransducerTypeEnum
    {
        Flat = 0,
        Spherical = 1,
        Line = 2,
        cup_horn = Flat,
        Prime = Spherical,
        LINEAR_XY = Line,
        line_transducer = Line
    };
    public enum DacId
    {
        FINE_RF_ADJUST = 0,
        COARSE_RF_ADJUST = 1,
        RF_POWER_ZERO_ADJUST = 2,
        RF_I_SQUARED_ZERO_ADJUST = 3,
        INPUT_POWER_ZERO_ADJUST = 4,
        V_ADJUST_CONTROL = 5,
        /// <summary>
        /// MAX_NUM_DACS follows the last id, so it equals the count of DAC ids (6) and can size an
        /// array indexed by ids 0 to 5. A new DAC must be added before it to keep that true.
        /// </summary>
        MAX_NUM_DACS = 6
    } ;

    /// <summary>
    /// Members carry explicit, non-contiguous port numbers, so they cannot serve as array indexes
    /// or be iterated as a range. Reordering the members leaves their values unchanged.
    /// </summary>
    public enum PowerBoardAnalogPort
    {
        AdjustableVoltageDac = 100,  // should be the voltage delivered to the transducer
        CurrentSquaredAdc = 105,           // ADC for squared current sensing - should be "drive level" metric
        RfPowerAdc = 114,            //  forward power
        Intensity=116,    // intensity setting 
        VoltageAdc=118,                    // voltage, like 100, maybe corrected for PCA voltage
        InputPowerAdc=119,                  // ADC for input power - should be power delivered from supply
        RfPowerPort = RfPowerAdc,
        BathTempPort = 98,
        FlowRatePort = 102,
        WaterLevelPort = 108,
    }; 

    /// <summary>
    /// Its three members sit on the same bits as ERROR_RF_WATCHDOG, ERROR_HEARTBEAT_TIMEOUT and
    /// ERROR_RF_COMMUNICATIONS in ERROR_STATE (1024, 8192 and 16384). A value cast between the two
    /// enums therefore keeps its meaning for these errors.
    /// </summary>
    public enum RfErrorNumber
    {
        // This stuff is from the old EPCA telemetry error thing.
        WATCHDOG_ERROR=(1<<10),       //DIN System,(1<<(10-4))
        HEARTBEAT_ERROR=(1<<13),      //DTR System
        RF_COMMUNICATIONS_ERROR=(1<<14),  //DTR System
    };

    /// <summary>
    /// One bit per board fault in the low 16 bits, so faults can be reported together.
    /// MAX_RF_ERRORS is all 16 bits set, 0xFFFF.
    /// </summary>
    public enum RfBoardErrorNumber
    {
        NO_RF_ERROR = 0x0000,       // Error flag has cleared and fault is gone
        OVER_TEMPERATURE = 0x0001,  // RF Amplifier heat sink temp is > 50 C 
        /// <summary>
        /// FAN_FAIL has the same value, 0x0001, as OVER_TEMPERATURE. The two therefore cannot both
        /// appear as case labels in one switch, and ToString on a value of 1 may return either
        /// name.
        /// </summary>
        FAN_FAIL = OVER_TEMPERATURE,      // For S-Class instruments (little metal tower) same as OVER_TEMPERATURE
        WATCHDOG_ERROR = 0x0002,    // DSP firmware timed out w/o servicing external watchdog timer
        UNKNOWN_PCA_STATE = 0x0004, // event signaled on transition to forbidden state
        INVALID_BURST_PARAM = 0x0008, // The Cycles/Burst and/or Duty Factor were written to the BAV HW registers while the RF was on.
        BAD_VA_COMMAND = 0x0010,  /* The RF Firmware has detected a problem with a VA# command.  The current one is not valid */

        /* The following definitions are expected responses to illegal user commands.  These should not normally happen.
        */
        INVALID_VCO_FREQUENCY = 0x0020,
        INVALID_CYCLES_PER_BURST = 0x0040,
        INVALID_DUTY_FACTOR = 0x0080,
        FREQUENCY_TOO_LOW = 0x0100,
        FREQUENCY_TOO_HIGH = 0x0200,
        DUTY_FACTOR_TOO_LOW = 0x0400,
        DUTY_FACTOR_TOO_HIGH = 0x0800,
        CYCLES_PER_BURST_TOO_LOW = 0x1000,
        CYCLES_PER_BURST_TOO_HIGH = 0x2000,
        RF_SHUTDOWN_ERROR = 0x4000, /* Same as BAV_SHUTDOWN_FAULT but device in unit is now PA not AID */
        ERROR_IN_VOLTAGE = 0x8000,
        MAX_RF_ERRORS = 0xFFFF,        // 16 binary bits
        // the power amplifier shuts down when the reflected power trips
        ReflectedPowerTrip = RF_SHUTDOWN_ERROR,
        ReflectObjDoorOpen = RF_SHUTDOWN_ERROR
    };

    /// <summary>
    /// Instrument system faults by their bits in the instrument error word (InstrumentErrorNumber).
    /// </summary>
    public enum InstSysErrors
    {
        deBubblerOrVacuumFault = InstrumentErrorNumber.WATER_NOT_DEGASSED,
        mcTemperatureControlCommunicationsFault = InstrumentErrorNumber.TEMP_CONTROL_FAULT,
        ppTemperatureLow = InstrumentErrorNumber.WATER_TEMP_TOO_LOW,
        ppTemperatureHigh = InstrumentErrorNumber.WATER_TEMP_TOO_HIGH,
        ppTemperatureOutOfRange = InstrumentErrorNumber.TEMP_UNREGULATED
    }

    /*
     * Command Error codes
     */
    public enum CMD_FAULT
    {
        /// <summary>
        /// These are single codes rather than bit flags, so they must be compared by equality to be
        /// told apart. For example, CMD_ILLEGAL_INTENSITY (19 = 16 + 2 + 1) shares bits with
        /// CMD_WRONG_INTEGRITY (2) and CMD_TOO_SHORT (3).
        /// </summary>
        CMD_UNKNOWN = 1,
        CMD_WRONG_INTEGRITY = 2,
        CMD_TOO_SHORT = 3,
        CMD_ILLEGAL_FREQ = 4,
        CMD_CANNOT_RUN = 5,
        CMD_RF_COMM_ERROR = 6,
        CMD_ILLEGAL_CYCLES_PER_BURST = 7,
        CMD_ILLEGAL_DUTY_FACTOR = 8,
        CMD_ILLEGAL_INTENSITY = 19,
        CMD_RF_ERROR = 128,
        CMD_TOTAL_UNKNOWN = 255
    }
    /// <summary>
    /// PUMP_IDLE is 0 and every other member is a single bit, so the layout allows combinations
    /// such as PUMP_ON | PUMP_CONTROL = 6. PUMP_IDLE sets no bit and can only be detected by
    /// equality.
    /// </summary>
    public enum PUMP_MODE
    {
        PUMP_IDLE = 0,
        PUMP_OFF = 1,
        PUMP_ON = 2,
        PUMP_CONTROL = 4,
        PUMP_CONSTANT = 8
    }
    
    /// <summary>
    /// Instrument Status Flags
    /// </summary>
    public enum INSTRUMENT_ERROR
    {
        /// <summary>
        /// Same bit layout as InstrumentErrorNumber member for member, so a status word cast
        /// between the two keeps its meaning. SAFE_TO_RUN (0) is the value with no fault bit set.
        /// </summary>
        SAFE_TO_RUN = 0,
        DOOR_OPEN_FAULT = (1 << 0),//1
        WATER_TANK1_FAULT = (1 << 1),//2
        WATER_TANK2_FAULT = (1 << 2),//4
        DEGAS_IS_OFF = (1 << 3),
        LOW_WATER_LEVEL = (1 << 4),
        STOP_SWITCH_PRESSED = (1 << 5),
        MOTORS_DISABLED = (1 << 6),
        RF_ERROR = (1 << 7),
        WATER_TEMP_TOO_LOW = (1 << 8),
        WATER_TEMP_TOO_HIGH = (1 << 9),
        WATER_NOT_DEGASSED = (1 << 10),
        RF_DISABLED_BY_DTR = (1 << 12),
        INTERLOCK_FAULT = (1 << 13),
        COMM_ERROR = (1 << 15),
        TEMP_UNREGULATED = (1 << 16),
        TEMP_CONTROL_FAULT = (1 << 17),
        TEMP_DEFAULT_SETPOINT = (1 << 18),
        MOTION_ERROR = (1 << 19),   // gantry is out of position.
        SIDE_DOOR_OPENED = (1 << 20),
    };

    /// <summary>
    /// Each fault is a single bit, and the masks at the end are complements: ANDing a status word
    /// with a mask clears the bits it names and keeps every other bit. The result is therefore zero
    /// only when none of the kept faults is set. OK_TO_RUN_MASK clears MOTORS_DISABLED,
    /// RF_DISABLED_BY_DTR and SIDE_DOOR_OPENED, so a status of 65 (door open plus motors disabled)
    /// gives 1, while 64 alone gives 0.
    /// </summary>
    public enum InstrumentErrorNumber
    {
        SAFE_TO_RUN = 0,
        DOOR_OPEN_FAULT = (1<<0),//1
        WATER_TANK1_FAULT = (1<<1),//2
        WATER_TANK2_FAULT = (1<<2),//4
        DEGAS_IS_OFF = (1<<3),
        LOW_WATER_LEVEL = (1<<4),
        STOP_SWITCH_PRESSED = (1<<5),
        MOTORS_DISABLED = (1<<6),
        RF_ERROR = (1<<7),
        WATER_TEMP_TOO_LOW = (1<<8),
        WATER_TEMP_TOO_HIGH = (1<<9),
        WATER_NOT_DEGASSED = (1<<10),
        RF_DISABLED_BY_DTR = (1<<12),
        INTERLOCK_FAULT = (1<<13),
        COMM_ERROR = (1<<15),
        TEMP_UNREGULATED = (1<<16),
        TEMP_CONTROL_FAULT = (1<<17),
        TEMP_DEFAULT_SETPOINT = (1<<18),
        MOTION_ERROR = (1<<19),   // gantry is out of position.
        SIDE_DOOR_OPENED = (1 << 20),
        NoError = SAFE_TO_RUN, None = SAFE_TO_RUN, none = SAFE_TO_RUN,
        notInitialized = -1,
        DoorOpenFault = DOOR_OPEN_FAULT, Door1Fault = DOOR_OPEN_FAULT,
        WaterTank1Fault = WATER_TANK1_FAULT, WaterTank2Fault = WATER_TANK2_FAULT,
        DegasOff = DEGAS_IS_OFF, DECGAS_ERROR = DEGAS_IS_OFF,
        BelowMinWaterLevel = LOW_WATER_LEVEL,
        StopSwitch = STOP_SWITCH_PRESSED,
        MotorsDisabled = MOTORS_DISABLED,
        RfError = RF_ERROR,
        MinTempNotReached = WATER_TEMP_TOO_LOW,
        MaxTempExceeded = WATER_TEMP_TOO_HIGH, PUMP_TEMP_ABOVE_MAX_ERROR = WATER_TEMP_TOO_HIGH,
        WaterNotDegassed = WATER_NOT_DEGASSED,
        InterlockFault = INTERLOCK_FAULT, OPERATING_INTERLOCK_ERROR = INTERLOCK_FAULT,
        CommError = COMM_ERROR, ERR_SupervisorTimeout = COMM_ERROR,
        TempNotRegulated = TEMP_UNREGULATED,
        TempControllerFault = TEMP_CONTROL_FAULT, ERR_PRESSOR = TEMP_CONTROL_FAULT,
        MotionError = MOTION_ERROR,
        SideDoorError = SIDE_DOOR_OPENED, SideDoorInterlockFault = SIDE_DOOR_OPENED,
        WATER_NOT_DEGASSED_FAULT = DEGAS_IS_OFF, CHILLER_LOW_WATER_LEVEL_FAULT = LOW_WATER_LEVEL, LowWaterLevel = LOW_WATER_LEVEL,
        AUTO_RUN_DISABLED = MOTORS_DISABLED, RF_NOT_READY = RF_ERROR, RF_DISABLED_BY_TOOL_CHANGER_FAULT = RF_DISABLED_BY_DTR,
        StopSwitchPressed = STOP_SWITCH_PRESSED, WaterTempTooLow = WATER_TEMP_TOO_LOW, WaterTempTooHigh = WATER_TEMP_TOO_HIGH,
        TemperatureFault = TEMP_CONTROL_FAULT, WaterNotAtTemp = TEMP_UNREGULATED,
        // RF board error bits (RfErrorNumber, ERROR_STATE) as read from RfBoardErrorNumber
        ERR_WD = RfErrorNumber.WATCHDOG_ERROR, ERR_HTBT = RfErrorNumber.HEARTBEAT_ERROR,
        ERR_COMM = RfErrorNumber.RF_COMMUNICATIONS_ERROR, ERR_RFOVF = ERROR_STATE.ERROR_RF_OVER_TEMPERATURE,
        // masks 
        OK_TO_RUN_MASK =         ~(MOTORS_DISABLED | RF_DISABLED_BY_DTR | SIDE_DOOR_OPENED),
        /// <summary>
        /// Clears more bits than OK_TO_RUN_MASK, adding WATER_NOT_DEGASSED, TEMP_UNREGULATED and
        /// MOTION_ERROR. A status of 1024 (not degassed) therefore gives 0 here but stays 1024
        /// under OK_TO_RUN_MASK.
        /// </summary>
        OK_TO_ENABLE_MASK =      ~(MOTORS_DISABLED | WATER_NOT_DEGASSED | RF_DISABLED_BY_DTR | TEMP_UNREGULATED | MOTION_ERROR | SIDE_DOOR_OPENED),
        /// <summary>
        /// Clears most fault bits and keeps WATER_TANK1_FAULT, LOW_WATER_LEVEL,
        /// STOP_SWITCH_PRESSED, INTERLOCK_FAULT, COMM_ERROR, TEMP_CONTROL_FAULT and
        /// TEMP_DEFAULT_SETPOINT. A status of 16 (low water) stays 16, while DOOR_OPEN_FAULT (1)
        /// gives 0.
        /// </summary>
        OK_TO_TURN_DEGAS_ON =    ~(DOOR_OPEN_FAULT | WATER_TANK2_FAULT | DEGAS_IS_OFF | MOTORS_DISABLED | RF_ERROR | WATER_TEMP_TOO_LOW | WATER_TEMP_TOO_HIGH |
                                    WATER_NOT_DEGASSED | RF_DISABLED_BY_DTR | TEMP_UNREGULATED | MOTION_ERROR | SIDE_DOOR_OPENED),
        /// <summary>
        /// Same as OK_TO_ENABLE_MASK except that TEMP_UNREGULATED is kept. A status of 65536 gives
        /// 65536 here but 0 under OK_TO_ENABLE_MASK.
        /// </summary>
        OK_TO_ENABLE_MASK2 =     ~(MOTORS_DISABLED | WATER_NOT_DEGASSED | RF_DISABLED_BY_DTR | MOTION_ERROR | SIDE_DOOR_OPENED),
        // faults that do not stop a run, with and without temperature control
        Run_Not_Allowed_If_Temp_Control = ~OK_TO_ENABLE_MASK,
        Safe_To_Run_Missing_Temp_Control = ~OK_TO_ENABLE_MASK2
    };
    public enum InstrumentModeOption
    {
        /// <summary>
        /// Null is 0, the default of the type, so an unset field of this type reads as Null. The
        /// other members take 1, 2 and 3 in order.
        /// </summary>
        Null = 0,
        Simulation,
        Disconnect,
        Connect,
        InstrumentModeDryRun,
        FileLogMode,
        Bootloader,
        Simulator = Simulation, InstrumentModeSimulation = Simulation, Simulated = Simulation, SimulationMode = Simulation,
        Disconnected = Disconnect, DisConnected = Disconnect, NoInstrument = Disconnect, Offline = Disconnect,
        Instrument = Connect, Ready = Connect
    }
    public enum ConnectionModeOption
    {
         /// <summary>
         /// There are no explicit values, so NormalMode is 0 and the default of the type. Inserting
         /// a member shifts the numbers of every member after it.
         /// </summary>
         NormalMode,
        NoPowerBoard,
        UnProgrammed,
        Unprogrammed = UnProgrammed,
        E = NoPowerBoard,
        S = NormalMode,
        LS = UnProgrammed + 1,
        LRS = UnProgrammed + 2
    }
    public enum InstrumentStatus
    {
        DEGAS_PUMP_ON = (1 << 0),     // 1
        INTERLOCK_BREACH = (1 << 1),// 2
        MONITOR_INTERLOCK = (1 << 2),	// 4
        RF_DISABLED = (1 << 3),	// 8
        WATER_SENSOR_WET = (1 << 4),	// 16
        CHECK_WATER_SENSOR = (1 << 5),  // 32  would disable operation but we don't have this sensor
        X_POWER_OPTION = (1 << 6),	// 64
        L_SERIES_UNIT = (1 << 7),	// 128
        /// <summary>
        /// E_OR_S_SERIES_UNIT is 192, which is both the X_POWER_OPTION and L_SERIES_UNIT bits. A
        /// test of (status &amp; L_SERIES_UNIT) != 0 is therefore also true for 192, while (status
        /// &amp; 192) == 192 holds only when both bits are set.
        /// </summary>
        E_OR_S_SERIES_UNIT = ((1 << 7) + (1 << 6))	//192
    };

    /// <summary>
    /// Logical state flags
    /// </summary>
    public enum STATE_FLAGS
    {
        ACOUSTICS_ON = (1 << 0),          //1
        DOOR_OPEN = (1 << 1),                   //2
        WATER_TANK_1_FAULT = (1 << 2),         //4
        WATER_TANK_2_FAULT = (1 << 3),         //8
        DEGAS_SWITCH_ON = (1 << 4),             //16
        MOTOR_CHAIN_ENABLED = (1 << 5),      //32
        STOP_SWITCH_ON = (1 << 6),             //64
        RF_ERROR = (1 << 7)                            //128        
    };

    /// <summary>
    /// A one-byte bitfield returned in the status checksum frame
    /// </summary>
    public enum E_STATE_FLAGS
    {
        /// <summary>
        /// These bits do not match STATE_FLAGS: 0x01 is the stop switch here but ACOUSTICS_ON
        /// there, and 0x40 is acoustics here but STOP_SWITCH_ON there. The frame byte must be read
        /// with this enum and not cast to STATE_FLAGS.
        /// </summary>
        E_STOP_SWITCH_ON = 0x01,
        E_ACOUSTICS_ON = 0x40,          // RF panel is on - client doesn't differentiate RF_on from MOTORS_ON like before.
    };

    /// <summary>
    /// Feature bits sit in the low byte, and the named models below OR them together so one value
    /// answers several feature tests. For example, UNIT_E220XR is 0x10 | 0x02 | 0x40 | 0x80 = 0xD2,
    /// and (unit &amp; UNIT_IS_X) != 0 is true for it.
    /// </summary>
    public enum unitTypeDescriptor
    {
        UNIT_UNKNOWN=0,
        UNIT_LEGACY_INSTRUMENT = 0x01,

        UNIT_220_FAMILY = 0x0002,
        UNIT_S_CHASSIS = 0x0004,
        UNIT_L_CHASSIS = 0x0008,
        UNIT_E_CHASSIS = 0x0010,

        // N.B.:  L-Chassis does not have any motion at all, not even to support e.g. "St. Robert", our 6-plate holder.
        UNIT_HAS_MOTION = 0x0018,
        UNIT_HAS_LINE_XDUCER = 0x0020,  // Covers all systems that use or support line transducers, enables special features and options.

        UNIT_IS_ROBOTIC = 0x0040,
        // The bit choices make it easier to decide if a unit should have something, but harder to read, so
        // we define specific bits sets that we care about
        UNIT_IS_X = 0x0080,
        /// <summary>
        /// Model values contain each other's bits; UNIT_E220R (0x52), for instance, includes all of
        /// UNIT_E220 (0x12). A model is therefore identified by equality, while &amp; suits
        /// single-feature tests.
        /// </summary>
        UNIT_S2 = UNIT_S_CHASSIS | UNIT_LEGACY_INSTRUMENT,
        UNIT_S2X = UNIT_IS_X | UNIT_S2,
        UNIT_S220 = UNIT_220_FAMILY | UNIT_S_CHASSIS,
        UNIT_S220X = UNIT_S220 | UNIT_IS_X,
        UNIT_E210 = UNIT_E_CHASSIS | UNIT_LEGACY_INSTRUMENT,
        UNIT_E210X = UNIT_E210 | UNIT_IS_X,
        UNIT_E210R = UNIT_E210 | UNIT_IS_ROBOTIC,  // note, won't show up in data registers
        UNIT_E210XR = UNIT_E210R| UNIT_IS_X,  // won't show up in data registers
        UNIT_E220 = UNIT_E_CHASSIS | UNIT_220_FAMILY,
        UNIT_E220X = UNIT_E220 | UNIT_IS_X,
        UNIT_E220R = UNIT_E220 | UNIT_IS_ROBOTIC,
        UNIT_E220XR = UNIT_E220R | UNIT_IS_X,
        /// <summary>
        /// UNIT_LE220 sets the X bit itself, 0x10 | 0x02 | 0x20 | 0x80 = 0xB2, so every LE220 value
        /// also tests as X.
        /// </summary>
        UNIT_LE220 = UNIT_E_CHASSIS | UNIT_220_FAMILY | UNIT_HAS_LINE_XDUCER | UNIT_IS_X,
        UNIT_LE220R = UNIT_LE220 | UNIT_IS_ROBOTIC,
        /// <summary>
        /// UNIT_L8 is 0x08 | 0x20 | 0x01 = 0x29 and carries neither the UNIT_IS_ROBOTIC nor the
        /// UNIT_IS_X bit.
        /// </summary>
        UNIT_L8 = UNIT_L_CHASSIS | UNIT_HAS_LINE_XDUCER | UNIT_LEGACY_INSTRUMENT   // L chassis doesn't support any motion, but does have line transducers
    }

    /// <summary>
    /// Status flags reported by the instrument
    /// </summary>
    public enum STATUS_FLAGS
    {
        /// <summary>
        /// Same values as InstrumentStatus member for member, so a raw status word can be cast to
        /// either enum.
        /// </summary>
        DEGAS_PUMP_ON = (1 << 0),     // 1
        INTERLOCK_BREACH = (1 << 1),// 2
        MONITOR_INTERLOCK = (1 << 2),	// 4
        RF_DISABLED = (1 << 3),	// 8
        WATER_SENSOR_WET = (1 << 4),	// 16
        CHECK_WATER_SENSOR = (1 << 5),  // 32
        X_POWER_OPTION = (1 << 6),	// 64
        L_SERIES_UNIT = (1 << 7),	// 128
        E_OR_S_SERIES_UNIT = ((1 << 7) + (1 << 6))	//192
    };

    public enum InstrumentState
    {
        /// <summary>
        /// Same values as STATE_FLAGS member for member, so a state byte can be cast to either
        /// enum.
        /// </summary>
        ACOUSTICS_ON = (1 << 0),          //1
        DOOR_OPEN = (1 << 1),                   //2
        WATER_TANK_1_FAULT = (1 << 2),         //4
        WATER_TANK_2_FAULT = (1 << 3),         //8
        DEGAS_SWITCH_ON = (1 << 4),             //16
        MOTOR_CHAIN_ENABLED = (1 << 5),      //32
        STOP_SWITCH_ON = (1 << 6),             //64
        RF_ERROR = (1 << 7)                            //128        
    };

    public enum PanelType
    {
        StepPanel = 0,
        BeginGroupPanel = 1,
        EndGroupPanel = 2
    }

    public enum ResponseAction
    {
        Pause = 0,
        Abort = 1,
        CompletePause = 2,
        CompleteAbort = 3,
        Ignore = 4
    }

    public enum RunningMode
    {
        Idle = 0,
        Run = 1,
        Pause = 2,
        Abort = 3,
        Update = 4,
        Resume = 5,
        InMotion = 6,
        Stopped = Idle,
        Aborting = Abort
    }

    public enum SampleSelectionStatus
    {
        None = 0,
        Selected = 1,
        Inserted = 2,
        Unknown = 3
    }

    public enum SampleTreatmentStatus
    {
        None = 0,
        Treated = 1,
        Active = 2,
        Paused = 4,
        Aborted = 8,
        Completed = 16,
        /// <summary>
        /// Unknown is 17, which equals Treated (1) | Completed (16). A flag test such as
        /// HasFlag(Treated) is therefore true for Unknown, so Unknown is told apart only by
        /// equality.
        /// </summary>
        Unknown = 17
    }

    public enum UpdateHistoryOption
    {
        Initial = 0,
        RunTime = 1,
        End = 2
    }

    /// <summary>
    /// A value type, so assignment copies both fields, and a default instance has offset and size
    /// 0.
    /// </summary>
    internal struct TreatmentInfo
    {
        public int offset;
        public int size;
    }

    public delegate void AfterSelectDelegate(object sender, TreeViewEventArgs e);
    public delegate void AuthenticationStateChanged();
    public delegate void ButtonClicked();
    public delegate void ClickDelegate(object sender, EventArgs e);
    public delegate void CommPortSelectionChanged();
    public delegate void Connecting();
    public delegate void DeviceArrivedEventHandler(string devName);
    public delegate void DeviceRemovedEventHandler(string devName);
    public delegate void Disconnecting();
    public delegate void FeedbackEventHandler(object sender, object feedback);
    public delegate void FirmwareUpdated(bool readyToConnect);
    public delegate void HomeButtonClickedEventHandler();
    public delegate void InstrumentInfoChanged();
    /// <summary>
    /// KeyPressDelegate and KeyPressedDelegate share a signature but are distinct delegate types.
    /// An instance of one cannot be assigned to a variable of the other without wrapping it.
    /// </summary>
    public delegate void KeyPressDelegate(object sender, KeyPressEventArgs e);
    public delegate void KeyPressedDelegate(object sender, KeyPressEventArgs e);
    public delegate void ListChangedHander();
    public delegate void LoadButtonClickedEventHandler();
    public delegate void MethodChangedEventHandler();
    public delegate void MouseDoubleClickDelegate(object sender, MouseEventArgs e);
    public delegate void MouseDownDelegate(object sender, MouseEventArgs e);
    public delegate void MouseMoveDelegate(object sender, MouseEventArgs e);
    public delegate void MoveButtonClickedEventHandler();
    public delegate void RunningModeDelegate(RunningMode runningMode);
    public delegate void ScrollDelegate(object sender, EventArgs e);
    public delegate void SearchDelegate(int index);
    public delegate void SelectedIndexChangedDDLDelegate(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e);
    public delegate void SelectedIndexChangedDelegate(object sender, EventArgs e);
    public delegate void SelectedItemChangedDelegate(object sender, Telerik.WinControls.UI.UIElements.ListBox.RadListBoxSelectionChangeEventArgs e);
    public delegate void SelectionChangedDelegate(object sender, EventArgs e);
    public delegate void SplitterMovedDelegate(object sender, SplitterEventArgs e);
    /// <summary>
    /// Returns a genericStepError, so when several handlers are attached to one multicast instance,
    /// only the last handler's return value reaches the caller.
    /// </summary>
    public delegate ScriptEngine.genericStepError StateChangeHandler(ScriptEngine.genericStepError stateChange);
    public delegate void StatusChanged(string status);
    public delegate void TabSelectedDelegate(object sender, TabEventArgs args);
    public delegate void TabSelectingDelegate(object sender, TabCancelEventArgs args);
    public delegate void TextChangedDelegate(object sender, EventArgs e);
    public delegate void TimerHandler(object sender);
    public delegate void ToggleStateChangedDelegate(object sender, StateChangedEventArgs args);
    /// <summary>
    /// As with StateChangeHandler, invoking a multicast instance returns only the last subscriber's
    /// genericStepError.
    /// </summary>
    public delegate ScriptEngine.genericStepError TreatmentRuntimeHandler(TreatmentFeedback treatFeedback);
    public delegate void UpdateHistoryDelegate(string filePath);
    public delegate void ValueChangedDelegate(object sender, EventArgs e);
}
