using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BitFactory.Logging;
using LoggerExtension;
using Utilities;
using ScriptEngine;

namespace TalvoTor
{
    /// <summary>
    /// Summary description for JalreNo.
    /// </summary>
    public sealed partial class JalreNo : TalvoTor.InstrumentControl
    {
        private System.ComponentModel.Container components;
		private System.Windows.Forms.Label InstControlLabel;
        #region construction / destruction
        /// <summary>
        /// Constructor for JalreNo
        /// </summary>
        /// <param name="autoConnect"> a bool indicating if control should auto connect</param>
        /// <rslt>The constructed control</rslt>
		public JalreNo(bool autoConnect)
		{
            bool initializationComplete = false;
            // Required for Windows.Forms Class Composition Designer support
            try
            {
                InitializeComponent();

                //Skip Initialization steps if Control is running in the designer
                if (this.DesignMode || HelpUtility.DesignMode)
                {
                    initializationComplete = true;
                    return;
                }
                InitializeMemberVariables();
                _autoConnect = autoConnect;
                Initialize();
                initializationComplete = true;
			}
			finally
			{
				if (!initializationComplete)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Constructor for JalreNo
		/// </summary>
		/// <rslt>The constructed control</rslt>
		public JalreNo()
		{
            bool initializationComplete = false;
            // Required for Windows.Forms Class Composition Designer support
            try
            {
                InitializeComponent();

                //Skip Initialization steps if Control is running in the designer
                if (this.DesignMode || HelpUtility.DesignMode)
                {
                    initializationComplete = true;
                    return;
                }
                InitializeMemberVariables();
                Initialize();
                initializationComplete = true;
			}
			finally
			{
				if (!initializationComplete)
				{
					base.Dispose(true);
				}
			}
		}
        /// <summary>
        /// Returns an instance of the control used as user control able to connect to a variety of instruments
        /// </summary>
        /// <rslt>The newly constructed control</rslt>
		public static JalreNo Create()
		{
			// Create and return an instance of the control
			JalreNo Control = new JalreNo(false);
			return (Control);
		}
		
		/// <summary>
		/// Releases the instrument and the components of the control
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                try
                {
                    _isDisposing = true;
                    this.Cleanup();
                }
                catch (System.Exception le)
                {
                    System.Windows.Forms.MessageBox.Show("Exception in Instrument Control Destructor " + le.Message);
                }
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
		}
		#endregion Constructs

		#region class methods
    
        /// <summary>
        /// initializes the control instance.
        /// </summary>
		private void InitializeComponent()
		{
			// JalreNo
            this.SuspendLayout();
            this.Name = "JalreNo";
			this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
		}
		#endregion CONSTRUCT
        #region Instrument Control Functions
        /// <summary>
        ///    Initializes the instrument control. Gets a list of ports on the PC,
        ///    reads the configuration file, builds the instrument list and
        ///    connects to the instrument if requested.
        /// </summary>
        protected sealed override void Initialize()
        {
            //Avoid initializing if we are in the Designer
            if (this.DesignMode || HelpUtility.DesignMode)
            {
                return;
            }
            try
            {
                Logger.LogInfo("Initialize TalvoTor Control");
                if (_initialized == false)
                {
                    base.Initialize();
                }
                LoginEnabled = SystemSettings.Only.IsAuthenticationEnabled;
                _initialized = false;

                if (_currentMethod == null)
                {
                    CreateDefaultMethod();
                }
                List<string> Ports = HelpUtility.GetAndSortPortList(true);
                if (Ports != null && Ports.Count > 0)
                {
                    _portList = Ports;
                }
                ReadConfigurationFile();
                FileLogger.SeverityThreshold = _instrumentLogLevel;
                Logger.LogStatus("Set Instrument Log Severity to " + Convert.ToString(FileLogger.SeverityThreshold));
                Logger.LogStatus("");

                BuildInstrumentList();

                _pnpManager = PlugAndPlayManager.Only(_guid, _deviceID, true);

                SubscribeForDeviceEvents();
                Global.Instrument = this;
                Logger.LogInfo("JalreNo Initialized");
                _initialized = true;
                if (_autoConnect)
                {
                    Connect();
                }

                SaveConfiguration();
            }
            catch (Exception error)
            {
                _initialized = false;
                Logger.LogInfo("JalreNo Initialized with errors: " +
                    error.Message + "\r\n" + error.StackTrace, "JalreNo");
                return;
            }
            finally
            {
                Logger.LogInfo("Initialize() Exit");
            }
        }
        /// <summary>
        /// Shut it all down
        /// </summary>
        protected void Cleanup()
        {
            bool replyStatus = true;
            if (!this.DesignMode && !HelpUtility.DesignMode)
            {
                try
                {
                    Logger.LogInfo("Enter JalreNo Destructor");
                    if (_theMotionController != null)
                    {
                        MotionCleanup();
                    }

                    if (_useMonitorThread && _monitorThreadActive)
                    {
                        //Tell the thread to stop
                        _useMonitorThread = false;
                        //Wait for up to a second for it to stop, but don't sit around for ever.
                        int i = 100;
                        while (_monitorThread != null && i-- > 0)
                            System.Threading.Thread.Sleep(10);
                        //Abort the thread if it is still alive and we could not stop it.
                        if (_monitorThread != null)
                            _monitorThread.Abort();
                    }

                    _instrumentControlActive = false;
                    if (_instrumentPort != null && _instrumentPort.IsOpen)
                    {
                        if (DegasPump == replyStatus)
                            DegasPump = false;
                        InstrumentLight = false;
                        Disconnect();
                    }
                    _appSettings.Settings["InstrumentModel"].Value = _lastConnectedModel;
                    SaveConfiguration();
                    base.Cleanup();
                }
                catch (Exception error1)
                {
                    Logger.LogInfo("JalreNo disposed with errors: " + error1.Message + "\r\n" + error1.StackTrace);
                    return;
                }
                finally
                {
                    Logger.LogInfo("JalreNo disposed.");
                    if (_logger != null)
                    {
                        if (_logger.Loggers != null)
                        {
                            _logger.Loggers.Clear();
                        }
                        _logger = null;
                    }
                }
            }
        }
        /// <summary>
        /// Performs the initialization of the control instance
        /// </summary>
        protected sealed override void InitializeMemberVariables()
        {
            _terminatedMessage = uint.MaxValue;
            _simulateInstrument = false;
            _monitorThreadActive = false;
            _primePump = false;

            // strings
            _instrumentModel = "";                // Instrument Model            
            _transducerModel = "";               // Transducer Model            
            _instrumentSerialNumber = "";         // Instrument Serial Number            
            _controllerBoardSerialNumber = "";   // Controller Board Serial Number            
            _transducerSerialNumber = "";        // Transducer Serial Number            
            _powerBoardSerialNumber = "";        // Power Board Serial Number            
            _controllerFirmwareRevision = "";    // Controller Board Firmware revision number            
            _controllerFirmwareRevNumber = 0;    // numeric firmware version for revisions < 4.0
            _controllerBoardVersion = "";        // Controller Board Hardware version id and revision            
            _powerBoardFirmwareRevision = "";    // Power Board Firmware revision number            
            _powerBoardVersion = "";             // Power Board Hardware version id and revision
            _comPort = "";                  // com port
            _lastConnectedPort = "";        // Name of last connected port

            // parameters
            _durationMinValue = 1;             // minimum duration
            _durationMaxValue = 3600;          // maximum duration
            _peakIncidentPowerMinValue = 2.5;   // minimum peak incident power
            _peakIncidentPowerMaxValue = 500;   // maximum peak incident power
            _dutyFactorMinValue = 0.1;         // minimum duty factor
            _dutyFactorMaxValue = 50;           // maximum duty factor
            _cyclesPerBurstMinValue = 50;       // minimum cycles per burst
            _cyclesPerBurstMaxValue = 1000;     // maximum cycles per burst
            _averageIncidentPowerMinValue = 0.0025; // mimimum average incident power
            _averageIncidentPowerMaxValue = 100;    // maximum average incident power
            _intensityMinValue = 0.05;          // minimum intensity
            _intensityMaxValue = 10;            // maximum intensity
            _degasPumpOn = false;               // degas pump status (on/off)
            _fountainPumpOn = false;                // instrument light status (on/off)
            _acousticsOn = false;               // RF status (on/off)
            _duration = _durationMinValue;                        // duration value
            _intensity = _intensityMinValue;                            // intensity value
            _peakIncidentPower = _peakIncidentPowerMinValue;            // peak incident power value
            _dutyFactor = 1;                    // duty factor value
            _cyclesPerBurst = _cyclesPerBurstMinValue;                  // cycles per burst value
            _power = 0;                         // power value
            _bathTemperature = 20;              // bath temperature value
            _pumpOnTime = 0;                    // pump on time
            _degasOnTime = null;             // pump on time after process has requested current on time
            _degasOffTime = null;            // pump off time
            _temperatureControlSetpoint = 20;   // temperature control setpoint
            _degasPumpSpeedSetpoint = 0;            // degas pump speed setpoint
            _fountainPumpSpeedSetpoint = 0;         // instrument light speed setpoint
            _degasPumpSpeedFeedback = 0;            // degas pump speed feedback
            _fountainPumpSpeedFeedback = 0;         // instrument light speed feedback
            _status = 0;                        // Instument status

            // error status variables
            _rfError = false;                   // RF error status (True, not True)
            _checkMinTemperature = true;        // WaterProtection
            _checkMaxTemperature = true;        // WaterOverheat
            _checkDegasTimer = true;            // DegasPumpError
            _degasMinOnTime = 30;               // DegasPump min ontime
            _degasMaxOffTime = 0;               // maximum off time
            _degasOnTimeDuration = 0;           // how long has been pumping since error which contains min ontime
            _consecutiveMinTempErrors = 0;      // number of consecutive low temp errors
            _consecutiveMaxTempErrors = 0;     // number of consecutive high temp errors;
            _degasOnTime = null;            // pump on time from instrument during pause with error
            _watchdogError = 0;                 // watchdog error

            _lastInstrumentErrorEnum = InstrumentErrorNumber.notInitialized;
            _lastInstrumentErrorNumber = (uint)_lastInstrumentErrorEnum;
            _lastInstrumentError = new genericStepError("JalreNo", 65535, "Composite Error");
            _lastMotionErrorNumber = 0;
            _latchedInstrumentError = 0;
            _requireDegasPumpOnToRun = true;    // method run without degas pump on flag
            _requireWaterLevelToRun = true;     // method run without water level flag
            _fanFailIsFatal = true;             // fan failure flag
            _originalTargetReplySetting = "";

            _portEnum = new List<PowerBoardAnalogPort>();

            _portEnum.Add(PowerBoardAnalogPort.RfPowerPort);
            _portEnum.Add(PowerBoardAnalogPort.BathTempPort);
            _portEnum.Add(PowerBoardAnalogPort.FlowRatePort);
            _portEnum.Add(PowerBoardAnalogPort.WaterLevelPort);

            _calibDataTitle = new List<string>();
            _calibDataTitle.Add(_voltageDacScaling);
            _calibDataTitle.Add(_voltageAdcScaling);
            _calibDataTitle.Add(_rfPowerAdcScaling);
            _calibDataTitle.Add(_intensityScaling);

            _calibData = new List<CalibStruct>();
            _portList = new List<string>();
            _powerBoardVersion = "";
            _controllerBoardVersion = "";
            _rand = new Random();
            _lastInstrumentErrorNumber = (uint)InstrumentErrorNumber.none;
            _lastInstrumentErrorEnum = InstrumentErrorNumber.none;
            _sendInProgress = new object();
            _monitorThreadBusy = new object();
            _instrumentControlActive = true;
            _monitorThreadActive = false;
            _pauseMonitorThread = false;
            _monitorThreadPaused = false;
            _controllerFirmwareRevNumber = 0;
            _motionInstalled = false;
        }
        /// <summary>
        /// Creates the default method and sets up the script engine
        /// </summary>
        protected sealed override void CreateDefaultMethod()
        {
            if (this.DesignMode || HelpUtility.DesignMode)
            {
                return;
            }
            if (_logger == null)
            {
                _logger = CreateLogger();
                Global.Logger = _logger;
            }
            _currentMethod = new TalvoTor.Method("DefaultMethod");
            _currentMethod.Instrument = this;
            TalvoTor.Method.SetInstrumentControl(this);

            Treatment treatment = new Treatment();
            Treatment.SetInstrumentControl(this);

            //Setup the script
            if (_theScriptEngine == null)
            {
                _theScriptEngine = new ScriptEngineControl();
                _theScriptEngine.AddLogger(_logger);
            }
            _theScriptEngine.AddStep(_currentMethod);
            _theScriptEngine.AddStep(treatment);
            _theScriptEngine.CurrentScript = _currentMethod;
        }
        /// <summary>
        /// create a log file appender and an error log file appender
        /// </summary>
        /// <rslt>a compositelogger to use</rslt>
        protected sealed override LoggerExtension.threadedCompositeLogger CreateLogger()
        {
            LoggerExtension.threadedCompositeLogger retVal = null;
            try
            {
                string logFileFolder = Utilities.SystemSettings.Only.LogFilesFolder;
                string nowStr = String.Format("Log{0}_{1:d2}_{2:d2}_{3:d2}_{4:d2}_{5:d2}", System.DateTime.Now.Year, System.DateTime.Now.Month,
                    System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                BitFactory.Logging.FileLogger fileLogger = new BitFactory.Logging.FileLogger(logFileFolder + "\\TalvoTor" + nowStr + 
                    ".log");
                BitFactory.Logging.FileLogger errorLogger = new BitFactory.Logging.FileLogger(logFileFolder + "\\CI_Error_" + nowStr +
                    ".log");
                retVal = new threadedCompositeLogger();
                retVal.AddLogger("fileLog", fileLogger);
                retVal.AddLogger("errorLog", errorLogger);
                fileLogger.SeverityThreshold = LogSeverity.Warning;
                errorLogger.SeverityThreshold = LogSeverity.Error;
                retVal.LogInfo("Create Log files in " + logFileFolder);
            }
            catch (Exception)
            {
                // return whatever logger could be created
            }
            return retVal;
        }
        /// <summary>
        /// Creates a run step of the given type
        /// </summary>
        public static RunStep CreateRunStep(string type)
        {
            if (String.IsNullOrEmpty(type))
            {
                return null;
            }
            RunStep newStep = InstrumentControl.CreateRunStep(type);
            if (newStep == null)
            {
                if (type == "Treatment")
                {
                    newStep = new TreatmentRunStep();
                }
                else if (type == "SampleProcessingStep")
                {
                    newStep = new ProcessRunStep();
                }
            }
            return (newStep);
        }

        #endregion object methods

        public override LoggerExtension.threadedCompositeLogger Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = CreateLogger();
                }
                if (_logger == null)
                {
                    _logger = Global.Logger;
                }
                return _logger;
            }
        }
    }
}
