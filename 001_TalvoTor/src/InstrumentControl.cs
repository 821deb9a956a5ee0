/*
 * A Windows Forms user control that keeps the full run-time state of the instrument: connection
 * details, fault flags, treatment limits, motion hardware, method, plate and history collections,
 * plus the events a host screen subscribes to. The intended life cycle is Initialize first, which
 * builds the history and monitor queues, the temperature controller, the results form and the
 * run-time data file path, and marks the control ready through _initialized. Cleanup reverses that
 * by clearing and dropping the collections and queues and unsubscribing from device events. The
 * finalizer also calls Cleanup. Every setup and teardown step is skipped in the designer, so the
 * control can be placed on a form without touching hardware or files.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration;
using System.IO.Ports;
using System.Timers;

using BitFactory.Logging;

using Utilities;
using WelriNia;
using SerialCommHandler;
using ScriptEngine;

using Timer = System.Timers.Timer;

namespace TalvoTor
{
    [DesignerCategory("Code")]
    public partial class InstrumentControl : UserControl
    {
        #region Events

        /// <summary>
        /// These three take a boolean result, unlike the Void and String events below, so a handler
        /// can be told whether the minimum-temperature, maximum-temperature or degas check passed.
        /// </summary>
        public event BooleanDelegate OnCheckMinTemperature;
        public event BooleanDelegate OnCheckMaxTemperature;
        public event BooleanDelegate OnCheckDegasStatus;

        public event VoidDelegate OnDeviceConnected;
        public event VoidDelegate OnDeviceDisconnected;
        public event ScriptDelegate OnStepStartedWithInfo;
        public event ScriptDelegate OnStepEndedWithInfo;
        public event VoidDelegate OnStepStarted;
        public event VoidDelegate OnStepEnded;
        public event VoidDelegate OnMethodStarted;
        public event VoidDelegate OnMethodEnded;
        public event StringDelegate OnMethodError;
        public event VoidDelegate OnMethodPaused;
        public event VoidDelegate OnMethodResumed;
        public event VoidDelegate OnMethodAborted;
        public event DoubleDelegate OnMethodElapsedTime;
        public event VoidDelegate OnMethodLoaded;
        public event VoidDelegate OnUpdateHistory;
        public event StringDelegate OnDeviceRemoved;
        public event StringDelegate OnDeviceArrived;
        public event VoidDelegate OnInstrumentModelChanged;
        public event VoidDelegate OnOperationStarted;
        public event VoidDelegate OnOperationEnded;
        public event DialogResultDelegate OnShowRunNotes;
        public event RunningModeDelegate OnRunningModeChanged;

        public event VoidDelegate OnDeviceDisconnecting;
        public event VoidDelegate OnDeviceConnecting;

        public event StringDelegate OnUnsupportedModel;

        public event VoidDelegate OnPortOpen;

        /// <summary>
        /// These last three use their own handler types rather than the shared delegate family used
        /// by the events above, so a subscriber needs matching signatures for them.
        /// </summary>
        public event StateChangeHandler InstrumentStateChange;
        public event PortClosedHandler PortClosedEvent;
        public event TreatmentRuntimeHandler InstrumentUpdate;

        #endregion

        /// <summary>
        /// Created once per instance and never reassigned, so every lock taken on it within one
        /// control shares the same monitor. The same holds for _runtimeInfoLockQ.
        /// </summary>
        private object runtimeInfoLock_ = new object();
        protected bool _initialized = false;

        protected MethodHistory _operationHistory = null; // keeps track of a complete run
        protected int _totalTreatmentTime = 0;
        protected double _elapsedTimeForEachStep = 0.0;
        private double _totalMethodElapsedSeconds = 0.0;
        /// <summary>
        /// Kept apart from _totalTreatmentTime and _elapsedTimeForEachStep. This pair holds
        /// whole-method figures: seconds elapsed as a double and the full duration as whole
        /// seconds.
        /// </summary>
        private int _totalMethodDurationSeconds = 0;

        private RunStep _currentGroupStep = null;

        #region Protected Member Variables

        protected SCommHdlr _instrumentComm;
        protected bool _instrumentControlActive;
        protected LogSeverity _instrumentLogLevel;
        protected SerialPort _instrumentPort;
        protected genericStepError _lastInstrumentError;
        protected genericStepError _prevInstrumentError;
        /// <summary>
        /// Each fault is held three ways (step error object, enum, raw number), with a "last" and a
        /// "prev" copy of each. Code comparing them can therefore tell a new fault from a repeat of
        /// the one before.
        /// </summary>
        protected InstrumentErrorNumber _lastInstrumentErrorEnum;
        protected InstrumentErrorNumber _prevInstrumentErrorEnum;
        protected uint _lastInstrumentErrorNumber;
        protected uint _prevInstrumentErrorNumber;
        protected uint _firmwareErrorNumber;
        protected uint _latchedInstrumentError;
        protected Thread _monitorThread;
        protected bool _monitorThreadActive;
        protected object _monitorThreadBusy;
        protected string _originalTargetReplySetting;
        protected List<PowerBoardAnalogPort> _portEnum;
        protected List<string> _portList;
        protected double _power;
        protected bool _primePump;
        protected double _pumpOnTime;
        protected Random _rand;
        protected bool _requireDegasPumpOnToRun;
        protected bool _requireWaterLevelToRun;
        protected bool _rfError;
        protected eProtocol _rtProtocol;
        protected object _sendInProgress;
        protected uint _status;
        protected ScriptEngineControl _theScriptEngine;
        protected UserLoginManager _loginManager;
        protected bool _clearSimErrorCount;
        protected bool _isSafeToRun;
        protected bool _waterIsDegassed;
        protected bool _waterLevelLow;
        protected uint _rfBoardError;
        protected uint _watchdogError;
        protected bool _doorOpenFault;
        protected bool _waterTank1Fault;
        protected bool _waterTank2Fault;
        protected bool _interlockFault;
        protected bool _waterTempTooHigh;
        protected bool _waterTempTooLow;
        protected bool _isLowerPowerInstrument;
        protected bool _safeToTurnDegasOn;
        protected bool _treatmentIsDone;
        protected uint _terminatedMessage;
        protected uint _controllerFirmwareRevNumber;
        protected uint _powerBoardFirmwareRevNumber;
        protected bool _motionInstalled;
        protected uint _lastMotionErrorNumber;
        protected bool _enableHeartbeat;
        protected ScriptStep _motionStep;
        /// <summary>
        /// Keyed by string. Its companions _defaultCap and _caps further down both start null, so
        /// lookups into this map must allow for no capabilities having been chosen yet.
        /// </summary>
        protected Dictionary<string, Capabilities> InstrumentCapabilities;
        protected AppSettingsSection _appSettings;
        protected System.Configuration.Configuration _config;
        protected LoggerExtension.threadedCompositeLogger _logger;
        protected bool _acousticsOn;
        protected double _averageIncidentPowerMaxValue;
        protected double _averageIncidentPowerMinValue;
        protected double _bathTemperature;
        protected List<CalibStruct> _calibData;
        protected List<string> _calibDataTitle;
        protected double _calibrationImpedance;
        protected ConnectionModeOption _connectionMode;
        protected int _consecutiveMaxTempErrors;
        protected int _consecutiveMinTempErrors;
        protected InstrumentMethod _currentMethod;
        protected XmlMethod _loadedMethod;
        protected double _cyclesPerBurst;
        protected double _cyclesPerBurstMaxValue;
        protected double _cyclesPerBurstMinValue;
        protected double _degasMaxOffTime;
        protected double _degasMinOnTime;
        /// <summary>
        /// Declared as ValueType rather than double, so any number stored here is boxed and must be
        /// unboxed to the exact type it was stored as.
        /// </summary>
        protected ValueType _degasOffTime;
        protected ValueType _degasOnTime;
        protected double _degasOnTimeDuration;
        protected bool _degasPumpOn;
        protected double _degasPumpSpeedFeedback;
        protected double _degasPumpSpeedSetpoint;
        protected bool _doorLightOn;
        protected double _duration;
        protected double _durationMaxValue;
        protected double _durationMinValue;
        protected double _dutyFactor;
        protected double _dutyFactorMaxValue;
        protected double _dutyFactorMinValue;
        protected bool _fanFailIsFatal;
        protected bool _firmwareOutOfDate;
        protected bool _fountainPumpOn;
        protected double _fountainPumpSpeedFeedback;
        protected double _fountainPumpSpeedSetpoint;
        protected double _frequencySweepExcursion;
        protected frequencySweepMode _frequencySweepMode;
        protected double _frequencySweepPeriod;
        protected bool _instrumentLightOn;
        /// <summary>
        /// _saved_pauseMonitorThread sits beside the live flag so a pause request can be stored and
        /// later put back. _monitorThreadPaused is a separate flag beside the request.
        /// </summary>
        protected bool _pauseMonitorThread;
        protected bool _saved_pauseMonitorThread;
        protected bool _monitorThreadPaused;
        protected double _intensity;
        protected double _intensityMaxValue;
        protected double _intensityMinValue;
        protected double _transducerOnTime;
        protected bool _simulateInstrument;
        protected double _transducerFrequency;
        protected double _transducerImpedance;
        protected bool _motorsEnabled;
        protected double _peakIncidentPower;
        protected double _peakIncidentPowerMaxValue;
        protected double _peakIncidentPowerMinValue;
        protected int _maxConsecutiveMaxTempErrors;
        protected int _maxConsecutiveMinTempErrors;
        protected int _maxConsecutiveRFCommErrors;
        protected int _maxConsecutiveWatchdogErrors;
        protected int _maxConsecutiveHeartbeatErrors;
        protected double _monitorSampleRate;
        protected uint _baudRate;
        protected TransducerTypeEnum _transducerType;
        protected bool _hasMotion;
        protected bool _hasShuttle;
        protected double _temperatureControlSetpoint;
        protected TemperatureController _tempController;
        protected StepState _methodState;
        protected ScriptStep _runningStep;
        protected ScriptContainer _sampleProcessingStep;
        protected MethodFileCollection _methodsCollection;
        protected PlateCollection _platesCollection;
        protected MethodHistoryCollection _historyCollection;

        protected MotionController _theMotionController;
        protected ShuttleControl _theShuttle;
        protected bool _includeMotionSupport;

        protected object _runtimeInfoLockQ = new object();
        protected Queue<object> _historyEventQueue = null;
        private Thread _historyThread = null;
        /// <summary>
        /// Both queues start null and exist only between a successful Initialize and the next
        /// Cleanup. Code that enqueues outside that window meets a null queue.
        /// </summary>
        protected Queue<object> _monitorQueue = null;

        protected bool _isSaveRuntimeDataTaskRunning = false;

        protected string _lastConnectedPort = String.Empty;
        /// <summary>
        /// A fresh control starts with an empty port name and 9600 baud as its last-connection
        /// values.
        /// </summary>
        protected uint _lastBaudRate = 9600;
        protected User _loggedInUser = null;

        /// <summary>
        /// Starts at 1.0 rather than zero, unlike most numeric fields here.
        /// </summary>
        protected double _acousticEfficiency = 1.0;

        protected string _lastConnectedModel = string.Empty;

        // default options
        protected bool _useMonitorThread = true;
        protected bool _useProtocol = false;
        protected bool _saveRunTimeData = false;
        protected bool _configChanged = false;
        protected bool _createRunNotes = false;
        protected bool _runMethodWithoutStartingOperation = false;
        protected bool _asyncEvents = false;
        protected bool _allowFeedback = false;
        protected bool _saveMethodHistory = false;
        protected bool _useMethodEvents = true;
        protected bool _useMethodsCollection = true;
        protected bool _useHistoryCollection = false;
        protected bool _usePlatesCollection = false;
        protected bool _useScript = true;
        protected bool _showMethodErrors = false;

        protected bool _autoConnect = true;
        protected bool _simulateRunTimeData = false;
        protected bool _simulateRunTimeErrors = false;
        protected bool _overrideTempErrors = false;
        protected bool _showDegasBubbles = false;
        protected bool _showExtraButtons = false;
        protected bool _showDegasTimer = false;
        protected bool _showInstrument = false;
        protected bool _browseScriptFiles = false;
        protected bool _runWhenDegassed = false;
        protected bool _preloadHistoryHeadersOnly = false;

        // state variables updated via monitor queue
        protected bool _checkDegasTimer = true;
        protected bool _checkMaxTemperature = true;
        protected bool _checkMinTemperature = true;
        protected string _comPort = String.Empty;
        protected string _controllerBoardSerialNumber = String.Empty;
        protected string _controllerBoardVersion = String.Empty;
        protected string _controllerFirmwareRevision = String.Empty;
        protected string _degasPumpSerialNumber = String.Empty;
        protected string _instrumentModel = String.Empty;
        protected bool _sendInstrumentUpdates = true;
        protected bool _sendInstrumentStateChange = true;
        protected string _instrumentSerialNumber = String.Empty;
        protected string _transducerModel = String.Empty;
        protected string _transducerSerialNumber = String.Empty;
        protected string _powerBoardFirmwareRevision = String.Empty;
        protected string _powerBoardSerialNumber = String.Empty;
        protected string _powerBoardVersion = String.Empty;

        protected string _runTimeDataFile = String.Empty;

        protected bool _resumeMonitorThread = false;

        /// <summary>
        /// DateTime.MinValue gives a starting value earlier than any real event time.
        /// </summary>
        protected DateTime _rtEventTime = DateTime.MinValue;

        protected bool _subscribedForDeviceEvents = true;
        protected bool _readInstrumentInfoOnConnect = true;

        protected bool _ignoreDegasPumpState = false;

        protected string _description = String.Empty;

        protected bool _isDisposing = false;

        protected MotionController _e220_Motion = null;
        protected MotionController _le220_Motion = null;

        public bool Operating = false;

        private RunResultsForm _resultsForm = null;
        private MessageBoxForm _messageBox = null;
        private int _enqueueReguests = 0;
        protected bool _processingDeviceArrival = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// default(ExecutionMode) is the enum member whose value is zero.
        /// </summary>
        protected ExecutionMode _executionMode = default(ExecutionMode);
        protected string _currentMovePosition = String.Empty;
        protected Capabilities _defaultCap = null;
        protected Capabilities _caps = null;
        protected bool _movingArmed = false;
        protected bool _homing = false;
        protected bool _movingToPosition = false;

        #endregion

        /// <summary>
        /// InitializeComponent always runs, including in the designer. The SystemSettings access
        /// below happens only at run time.
        /// </summary>
        public InstrumentControl()
        {
            InitializeComponent();

            // Both checks are needed. Control.DesignMode can be false while a control is being
            // built inside a hosting form's designer, and HelpUtility.DesignMode catches that
            // case.
            if (!this.DesignMode && !HelpUtility.DesignMode)
            {
                SystemSettings settings = SystemSettings.Only;
            }
        }

        /// <summary>
        /// Runs Cleanup when the collector finalizes the control, so queues and collections are
        /// cleared even if the host never called Cleanup itself.
        /// </summary>
        ~InstrumentControl()
        {
            Cleanup();
        }

        /// <summary>
        /// Sets _initialized to false before any allocation and back to true only after the last
        /// one succeeds. Any failure part way through therefore leaves the control reporting not
        /// initialized. Calling it again replaces both queues with new empty ones, so anything
        /// queued earlier is dropped.
        /// </summary>
        protected virtual void Initialize()
        {
            if (!this.DesignMode && !HelpUtility.DesignMode)
            {
                try
                {
                    _initialized = false;
                    // Clearing the engine, login manager and current method means a repeated
                    // Initialize never keeps objects from an earlier session.
                    _theScriptEngine = null;
                    _loginManager = null;
                    _currentMethod = null;
                    // Binary is the starting protocol for every new session.
                    _rtProtocol = eProtocol.Binary;
                    _historyEventQueue = new Queue<object>();
                    _monitorQueue = new Queue<object>();
                    _tempController = new TemperatureController();
                    // The file name is added to the application data path by plain string joining,
                    // with no separator inserted. The path must therefore already end with a
                    // directory separator for the file to land inside that folder.
                    _runTimeDataFile = SystemSettings.GetApplicationDataPath() + "RunTimeData.txt";
                    _resultsForm = new RunResultsForm();
                    _initialized = true;
                }
                catch (Exception e)
                {
                    // _logger may still be null this early, so a failure is logged only when a
                    // logger exists. Otherwise the only sign of the failure is _initialized
                    // staying false.
                    if (_logger != null)
                        _logger.LogError("InstrumentControl.Init()", e.Message);
                    _initialized = false;
                }
            }
        }

        /// <summary>
        /// Each member is cleared and then set to null, and the null checks skip members that were
        /// never created or were already released. A second call therefore finds nothing left to
        /// clear. After Cleanup, the queues exist again only if Initialize runs again.
        /// </summary>
        protected void Cleanup()
        {
            if (!this.DesignMode && !HelpUtility.DesignMode)
            {
                if (_methodsCollection != null)
                    _methodsCollection.Clear();
                _methodsCollection = null;

                if (_historyCollection != null)
                    _historyCollection.Clear();
                _historyCollection = null;

                if (_platesCollection != null)
                    _platesCollection.Clear();
                _platesCollection = null;

                if (_historyEventQueue != null)
                    _historyEventQueue.Clear();
                _historyEventQueue = null;

                if (_monitorQueue != null)
                    _monitorQueue.Clear();
                _monitorQueue = null;

                UnsubsribeFromDeviceEvents();

                // Forces a full collection right after the references are dropped, so the emptied
                // collections and queues can be reclaimed at once rather than at the collector's
                // next natural pass.
                GC.Collect();
            }
        }

        /// <summary>
        /// Empty in this class. It is a virtual hook a derived control can override to set its own
        /// field defaults.
        /// </summary>
        protected virtual void InitializeMemberVariables()
        {
        }

        /// <summary>
        /// Returns _isDisposing, which starts false.
        /// </summary>
        public bool IsDisposing
        {
            get
            {
                return _isDisposing;
            }
        }

        #region Properties

        /// <summary>
        /// Browsable(false) hides these properties from the designer's property grid, and
        /// ReadOnly(true) marks them read-only for property-grid editing. Code can still set them.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool AcousticsOn { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double BathTemperature { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual UInt32 BaudRate
        {
            get
            {
                return _baudRate;
            }

            set
            {
                _baudRate = value;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual List<CalibStruct> CalibData { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double CalibrationImpedance { get; set; }
        #endregion
    }
}
