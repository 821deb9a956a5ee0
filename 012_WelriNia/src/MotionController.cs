#region File Description

//-----------------------------------------------------------------------------
//    MotionController.cs
//        Abstract base class for Motion Control classes
//
#endregion

using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Threading;
using System.ComponentModel;
using System.IO;

using BitFactory.Logging;

using Utilities;
using LoggerExtension;

namespace WelriNia
{
    #region Abstract class Motion Control

    /// <summary>
    /// Abstract base for motion controllers. It keeps per-axis settings in ArrayIndexer fields, a
    /// table of named MotionPoint positions, a status bit set shared by every instance, and a
    /// background monitor thread that turns those bits into events. Subclasses supply the hardware
    /// calls (Home, Stop, Move, MoveComplete). Settings and points are persisted with
    /// BinaryFormatter through GetObjectData and the matching SerializationInfo constructor.
    /// </summary>
    [Serializable]
    public abstract class MotionController : FactoryClass, ISerializable
    {
        /// <summary>
        /// Axis argument of Stop for a running controller program: 0 stops every axis.
        /// </summary>
        public enum ProfileSelect { Program = 0 }

        #region Static data members

        // Current system status
        static protected MotionStatus    _status = MotionStatus.Uninitialized;
        /// <summary>
        /// Static, so one run flag serves every controller instance; StopMonitorThread and
        /// Disconnect clear it, and MoveMonitorThread then leaves its loop at the end of the
        /// current pass.
        /// </summary>
        static protected bool            _runMonitorThread   = false;
        /// <summary>
        /// Set true by MoveMonitorThread itself when it starts and false when it leaves, so it
        /// shows whether the loop is actually running rather than whether a start was requested;
        /// StartMonitorThread will not start another thread while it is true.
        /// </summary>
        static protected bool            _threadRunning      = false;
        /// <summary>
        /// Starts true so no completion event is raised before anything has moved; the monitor
        /// clears it while a move or home is unfinished or on error or abort, and sets it again
        /// when it raises the single completion event.
        /// </summary>
        static protected bool            _moveCompleteEventFired = true;

        #endregion

        #region Public methods and data

        // Axes and per-axis parameters
        public Axis[] Axes;
        public ArrayIndexer<bool> MotorEnabled;
        public ArrayIndexer<MotorTypeEnum> MotorType;
        public ArrayIndexer<double> PositionFeedback;
        public ArrayIndexer<double> Position;
        public ArrayIndexer<double> PositionCommand;
        public ArrayIndexer<double> Velocity;
        public ArrayIndexer<double> VelocityCommand;
        public ArrayIndexer<double> Acceleration;
        public ArrayIndexer<double> Deceleration;
        public ArrayIndexer<double> TorqueLimit;
        public ArrayIndexer<double> CurrentLimit;
        public ArrayIndexer<double> ForwardSoftLimit;
        public ArrayIndexer<double> ReverseSoftLimit;
        public ArrayIndexer<bool> InMotion;
        public ArrayIndexer<bool> Homed;
        public ArrayIndexer<bool> ForwardLimitSwitch;
        public ArrayIndexer<bool> ReverseLimitSwitch;
        public ArrayIndexer<double> StepsPerMM;
        public ArrayIndexer<double> MMPerRev;
        public ArrayIndexer<double> EncoderCountsPerMM;
        public ArrayIndexer<double> MicroStepsPerStep;
        public ArrayIndexer<double> StepsPerRev;
        public ArrayIndexer<double> EncoderCountsPerRev;

        protected bool[] _motorEnabled;

        // Named positions
        public BinarySerializableDictionary<string, MotionPoint> PointList;

        /// <summary>
        /// Created in Initialize, or on first use by the Logger property; every log call in this
        /// class goes through it.
        /// </summary>
        protected threadedCompositeLogger _logger = null;

        /// <summary>
        /// Default file name used by the argument-less Save and Load; Initialize overwrites it with
        /// its DataFile argument.
        /// </summary>
        protected string        _dataFileName       = "MotionData";

        // Object Versioning
        private int             _objectVersion      = 0;

        // Communication
        protected bool          _isConnected        = false;
        /// <summary>
        /// Records the name passed to Connect; the base class opens nothing with it.
        /// </summary>
        protected string        _connectionPort     = null;

        // Status tracking
        protected bool          _configurationFileLoaded    = false;
        /// <summary>
        /// Read through the Error property; the monitor treats any value other than NoError as a
        /// safety violation and pauses an active move.
        /// </summary>
        protected MotionError   _motionError                = MotionError.NoError;

        // Status tracking
        protected MotionPoint   _currentGoal                = null;
        /// <summary>
        /// Filled by Pause and consumed by the monitor's resume branch, which moves to it without
        /// blocking.
        /// </summary>
        protected MotionPoint   _resumeGoal                 = null;
        /// <summary>
        /// While true, the monitor keeps the Moving or Homing bit set after a step finishes and
        /// withholds the completion event, so a chain of moves reports completion once.
        /// </summary>
        protected bool          _inCompoundMove             = false;
        protected bool			_ignoreMotionCompleteEvent	= false;

        // Configuration persistence
        public string ConfigFileName = string.Empty;

        // Movement
        public PositionFeedbackUnits FeedbackMode = PositionFeedbackUnits.Units_mm;

        // Physical Devices
        protected Thread         _theMoveThread      = null;
        /// <summary>
        /// Starts as Unknown so the monitor's first pass raises MotionStatusChangeEvent whenever
        /// the current status differs from it.
        /// </summary>
        protected MotionStatus   _previousMotionStatus = MotionStatus.Unknown;
        protected ShuttleControl _theShuttle         = null;




        /// <summary>
        /// Every constructor funnels into Initialize; this one builds a single-axis controller
        /// named "MotionController" with data file "MotionConfig".
        /// </summary>
        public MotionController() { Initialize("MotionController", 1, "MotionConfig"); }
        public MotionController(string name, int numAxes)
        {
            Initialize( name, numAxes, "MotionConfig" );
        }
        public MotionController(string name, int numAxes, string DataFileName)
        {
            Initialize(name, numAxes, DataFileName);
        }

        /// <summary>
        /// Deserialization constructor used by BinaryFormatter; it must read the same keys that
        /// GetObjectData writes. It runs Initialize first, which also opens a new log file, and
        /// then replaces the freshly built indexers and point list with the stored ones.
        /// </summary>
        public MotionController(SerializationInfo info, StreamingContext ctxt)
        {
            // A stream without a "Version" entry makes GetValue throw; that case is read as
            // version 0.
            try
            {
                _objectVersion = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                _objectVersion = 0;
            }

            ConfigFileName = (string)info.GetValue("Name", typeof(string));
            int numAxes = (int)info.GetValue("NumAxes",typeof(int));
            _dataFileName = (string)info.GetValue("DataFileName", typeof(string));

            // Initialize takes the stored name as ConfigFileName and sizes Axes from NumAxes
            // before the per-axis values are restored.
            Initialize(ConfigFileName, numAxes, _dataFileName);

            MMPerRev = (ArrayIndexer<double>)info.GetValue("MMperRev", typeof(ArrayIndexer<double>));
            EncoderCountsPerRev = (ArrayIndexer<double>)info.GetValue("EncPerRev", typeof(ArrayIndexer<double>));
            StepsPerMM = (ArrayIndexer<double>)info.GetValue("StepsPerMM", typeof(ArrayIndexer<double>));
            EncoderCountsPerMM = (ArrayIndexer<double>)info.GetValue("EncPerMM", typeof(ArrayIndexer<double>));
            MicroStepsPerStep = (ArrayIndexer<double>)info.GetValue("MicroStepsPerStep", typeof(ArrayIndexer<double>));
            StepsPerRev = (ArrayIndexer<double>)info.GetValue("StepsPerRev", typeof(ArrayIndexer<double>));
            // The stored "Velocity" entry holds VelocityCommand, not Velocity, matching what
            // GetObjectData writes.
            VelocityCommand = (ArrayIndexer<double>)info.GetValue("Velocity", typeof(ArrayIndexer<double>));
            Acceleration = (ArrayIndexer<double>)info.GetValue("Acceleration", typeof(ArrayIndexer<double>));
            TorqueLimit = (ArrayIndexer<double>)info.GetValue("TorqueLimit", typeof(ArrayIndexer<double>));
            CurrentLimit = (ArrayIndexer<double>)info.GetValue("CurrentLimit", typeof(ArrayIndexer<double>));
            ForwardLimitSwitch = (ArrayIndexer<bool>)info.GetValue("ForwardLimitSwitch", typeof(ArrayIndexer<bool>));
            ReverseLimitSwitch = (ArrayIndexer<bool>)info.GetValue("ReverseLimitSwitch", typeof(ArrayIndexer<bool>));
            ForwardSoftLimit = (ArrayIndexer<double>)info.GetValue("ForwardSoftLimit", typeof(ArrayIndexer<double>));
            ReverseSoftLimit = (ArrayIndexer<double>)info.GetValue("ReverseSoftLimit", typeof(ArrayIndexer<double>));
            // The saved point list replaces the default points that Initialize has just added.
            PointList = (BinarySerializableDictionary<string, MotionPoint>)info.GetValue("PointList", typeof(BinarySerializableDictionary<string, MotionPoint>));
        }
        
        // Object Serialization
        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Only version 0 is written, and the constructor reads that value back.
            _objectVersion = 0;
            info.AddValue("Version", _objectVersion);

            info.AddValue("Name", ConfigFileName);
            // The axis count comes from Axes.Length so that the constructor can size its arrays
            // before restoring values.
            info.AddValue("NumAxes", Axes.Length);
            info.AddValue("DataFileName", _dataFileName);
            info.AddValue("MMperRev", MMPerRev);
            info.AddValue("EncPerRev", EncoderCountsPerRev);
            info.AddValue("StepsPerMM", StepsPerMM);
            info.AddValue("EncPerMM", EncoderCountsPerMM);
            info.AddValue("MicroStepsPerStep", MicroStepsPerStep);
            info.AddValue("StepsPerRev", StepsPerRev);
            info.AddValue("Velocity", VelocityCommand);
            info.AddValue("Acceleration", Acceleration);
            info.AddValue("TorqueLimit", TorqueLimit);
            info.AddValue("CurrentLimit", CurrentLimit);
            info.AddValue("ForwardLimitSwitch", ForwardLimitSwitch);
            info.AddValue("ReverseLimitSwitch", ReverseLimitSwitch);
            info.AddValue("ForwardSoftLimit", ForwardSoftLimit);
            info.AddValue("ReverseSoftLimit", ReverseSoftLimit);
            info.AddValue("PointList", PointList);
        }



        /// <summary>
        /// Shared setup for every constructor: it sizes Axes and the flag arrays to numAxes, wires
        /// the step-conversion indexers, opens a time-stamped log and seeds the default point list.
        /// It returns true once the Uninitialized bit has been cleared.
        /// </summary>
        private bool Initialize(string name, int numAxes, string DataFile)
        {
            // When HelpUtility.DesignMode is set nothing is built, so Axes, PointList and the
            // indexers stay null and the Logger property creates its logger on first use.
            if ( HelpUtility.DesignMode ) return false;

            Axes = new Axis[numAxes];
            ConfigFileName = name;
            _dataFileName = DataFile;
            _configurationFileLoaded = false;

            _motorEnabled = new bool[numAxes];

            double[] initArray = new double[numAxes];
            bool[] initBoolArray = new bool[numAxes];
            
            // Fill the initialization arrays; just using 1 until something better is determined
            for (int j = 0; j < numAxes; j++)
            {
                // Every factor starts at 1.0, so before configuration UpdateStepsPerMM gives 1 * 1
                // / 1 = 1 and mm-mode conversions leave values unchanged.
                initArray[j] = 1.0;
                initBoolArray[j] = false;
            }

            // Initialize the motion limit variables containing min and max values
            // Don't want to breakout the serial port just to read these values
            MotorType               = null;
            Position                = null;
            Velocity                = null;
            Acceleration            = null;
            Deceleration            = null;
            TorqueLimit             = null;
            CurrentLimit            = null;

            // Initialize the motion control variables
            StepsPerMM              = new ArrayIndexer<double>(initArray, new ArrayIndexer<double>.GetMethod(UpdateStepsPerMM), null);
            EncoderCountsPerMM      = new ArrayIndexer<double>(initArray);
            // MMPerRev, MicroStepsPerStep and StepsPerRev get the two-argument UpdateStepsPerMM as
            // their set delegate, and StepsPerMM gets the one-argument form as its get delegate,
            // which derives it as StepsPerRev * MicroStepsPerStep / MMPerRev.
            MMPerRev                = new ArrayIndexer<double>(initArray,null, new ArrayIndexer<double>.SetMethod(UpdateStepsPerMM));
            MicroStepsPerStep       = new ArrayIndexer<double>(initArray,null, new ArrayIndexer<double>.SetMethod(UpdateStepsPerMM));
            StepsPerRev             = new ArrayIndexer<double>(initArray,null, new ArrayIndexer<double>.SetMethod(UpdateStepsPerMM));
            EncoderCountsPerRev     = new ArrayIndexer<double>(initArray);
            PositionCommand         = null;
            VelocityCommand         = null;
            ForwardLimitSwitch      = null;
            ReverseLimitSwitch      = null;
            // Homed and InMotion start false for every axis, so IsHomed stays false until homing
            // sets them.
            Homed                   = new ArrayIndexer<bool>(initBoolArray);
            InMotion                = new ArrayIndexer<bool>(initBoolArray);
            MotorEnabled            = null;

            // Logging
            string logfileName = String.Format("MotionLog{0}.log", HelpUtility.TimeFormat(DateTime.Now));

            // The log goes into SystemSettings.Only.LogFilesFolder under a name built from the
            // current time, so each Initialize call opens a separate file.
            FileLogger logFile = new FileLogger(string.Format("{0}\\{1}", SystemSettings.Only.LogFilesFolder, logfileName));
            _logger = new threadedCompositeLogger();
            _logger.AddLogger("MotionLog", logFile);

            // define a list of the process parameters
            PointList = new BinarySerializableDictionary<string,MotionPoint>();
            // The default positions each hold four values, one per axis; they are added with four
            // values whatever numAxes is.
            PointList.Add("Home", new MotionPoint("Home",new double[] {0,0,0,0}));
            PointList.Add("Manual Load Position", new MotionPoint("Manual Load Position", new double[] { 98, 0.5, -38, 2 }));
            PointList.Add("Center Position", new MotionPoint("Center Position", new double[] { 50, 63.8, -72.6, 4.2 }));
            PointList.Add("Drip Position", new MotionPoint("Drip Position", new double[] { 50, 63.8, -1.2, 4.2 }));
            PointList.Add("Service Position", new MotionPoint("Service Position", new double[] { 1.2, 1.2, -1.2, 110 }));
            PointList.Add("Autoload Position", new MotionPoint("Autoload Position", new double[] { 65, 0.5, -3, 2 }));

            // Both shuttle entries store the same MotionPoint object as "Autoload Position", so
            // editing any one of the three entries changes all of them.
            PointList.Add("Close Shuttle", PointList["Autoload Position"]);
            PointList.Add("Open Shuttle", PointList["Autoload Position"]);



            // _status is static, so this clears Uninitialized for every controller instance.
            _status &= ~MotionStatus.Uninitialized;


            return true;
        }

        #endregion
    
        /// <summary>
        /// Controllers are built from a config file name only; no initializer creates one.
        /// </summary>
        public override FactoryClass Create(TaldarixInitializer Initializer)
        {
            return null;
        }

        #region Properties

        /// <summary>
        /// Returns the composite logger, building it with a new time-stamped file when Initialize
        /// did not, as in design mode.
        /// </summary>
        public Logger Logger
        {
            get
            {
                if (_logger == null)
                {
                    string logfileName = String.Format("MotionLog{0}.log", HelpUtility.TimeFormat(DateTime.Now));

                    FileLogger logFile = new FileLogger(string.Format("{0}\\{1}",SystemSettings.Only.LogFilesFolder,logfileName));
                    _logger = new threadedCompositeLogger();
                    _logger.AddLogger("MotionLog", logFile);
                }
                return _logger;
            }
        }

        #endregion

        #region Configuration and Status miscellaneous

        /// <summary>
        /// Copies calibration and limits from another controller into this one, field by field, so
        /// the indexers this instance already holds are kept and filled. Returns false only for a
        /// null source.
        /// </summary>
        public virtual bool CopyConfiguration(MotionController source)
        {
            if (source == null) return false;


            // Copy the instrument variables
            this.MMPerRev.Copy(source.MMPerRev);
            this.EncoderCountsPerRev.Copy(source.EncoderCountsPerRev);
            this.StepsPerMM.Copy(source.StepsPerMM);
            this.EncoderCountsPerMM.Copy(source.EncoderCountsPerMM);
            this.MicroStepsPerStep.Copy(source.MicroStepsPerStep);
            this.StepsPerRev.Copy(source.StepsPerRev);
            this.VelocityCommand.Copy(source.VelocityCommand);
            this.Acceleration.Copy(source.Acceleration);
            // TorqueLimit and CurrentLimit are copied only when this instance has them, since
            // Initialize leaves both null.
            if (this.TorqueLimit != null) this.TorqueLimit.Copy(source.TorqueLimit);
            if (this.CurrentLimit != null) this.CurrentLimit.Copy(source.CurrentLimit);
            this.ForwardLimitSwitch.Copy(source.ForwardLimitSwitch);
            this.ReverseLimitSwitch.Copy(source.ReverseLimitSwitch);
            this.ForwardSoftLimit.Copy(source.ForwardSoftLimit);
            this.ReverseSoftLimit.Copy(source.ReverseSoftLimit);
            // Copy the point list
            this.PointList = source.PointList;

            return true;
        }

        /// <summary>
        /// True only when every bit in mask is set: with mask Moving | Paused both bits must be
        /// present. A mask of zero always gives true.
        /// </summary>
        public bool IsStatusSet( MotionStatus mask )
        {
            return ( ( _status & mask ) == mask );
        }


        /// <summary>
        /// Check for instruments that have critical errors
        /// </summary>
        /// <returns></returns>
        protected virtual MotionError InstrumentStatusCheck()
        {
            // The base version reports NoError; subclasses override it to check attached
            // instruments. The monitor calls it on every 10 ms pass and then reads the Error
            // property.
            return MotionError.NoError;
        }
        #endregion

        #region PositionUpdateEvent
        // Event/Delegate Publish/Subscribe mechanism

        public event PositionUpdateDelegate PositionUpdateEvent;

        /// <summary>
        /// In this class it is raised only from MoveMonitorThread, so handlers run on that thread
        /// and must marshal to the UI thread before touching WinForms controls.
        /// </summary>
        protected virtual void FirePositionUpdate(Object sender,MotionEventArgs e)
        {
            if( PositionUpdateEvent != null )
            {
                PositionUpdateEvent(sender, e);
            }
        }
        #endregion

        #region MotionErrorEvent
        
        public event PositionUpdateDelegate MotionErrorEvent;

        /// <summary>
        /// Despite its name, this event also carries plain status notices: Connect, Disconnect and
        /// the EnableMotors setter raise it with NoError.
        /// </summary>
        protected virtual void FireMotionError(Object sender, MotionEventArgs e)
        {
            if (MotionErrorEvent != null)
            {
                MotionErrorEvent(sender, e);
            }
        }
        #endregion

        #region MotionStatusChangeEvent
        // Event/Delegate Publish/Subscribe mechanism

        public event PositionUpdateDelegate MotionStatusChangeEvent;

        /// <summary>
        /// Raised by Connect, and by the monitor whenever the status bits change or a pause or
        /// abort is first seen.
        /// </summary>
        protected virtual void FireMotionStatusChange(Object sender, MotionEventArgs e)
        {
            if (MotionStatusChangeEvent != null)
            {
                MotionStatusChangeEvent(sender, e);
            }
        }
        #endregion

        #region Abstract Methods
        // Device specific details are abstracted in the following Properties and Methods

        ///	<summary>
        /// Returns the model of the connected motion controller
        /// </summary>
        public abstract string ControllerModel { get; }

        ///	<summary>
        /// Returns the Serial number of the connected motion controller
        /// </summary>
        public abstract string ControllerSerialNumber { get; }

        ///	<summary>
        ///	Returns the version of the connected motion controller
        /// </summary>
        public abstract string ControllerVersion { get; }

        

        ///	<summary>
        /// Homes the motion controller and associated actuators
        /// </summary>
        public abstract MotionError Home( ExecutionMode mode );

        /// <summary>
        /// Performs a controlled stop of the actuator
        /// </summary>
        public abstract MotionError Stop(int axis);

        /// <summary>
        /// Move to goal in engineering units
        /// </summary>
        /// <param name="goal"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public abstract MotionError Move(MotionPoint goal, ExecutionMode mode);


        ///	<summary>
        /// Returns whether a motion generated by a call to Move() has completed
        ///	</summary>
        public abstract bool MoveComplete { get; }

        /// <summary>
        /// Returns the last error message from the motion controller
        /// </summary>
        public abstract string LastError { get; }



        public bool IgnoreMotionCompleteEvent { get { return _ignoreMotionCompleteEvent; } set { _ignoreMotionCompleteEvent = value; } }





        #endregion


        // Status Property
        public virtual MotionStatus Status
        {
            // Reads and writes the static _status, so a change made through any instance is seen
            // by all of them and by the monitor thread.
            get { return _status; }
            set { _status = value; }
        }

        // Error Property
        public virtual MotionError Error
        {
            get { return _motionError; }
        }

        // Compond motion flag
        public virtual bool CompoundMove
        {
            get { return _inCompoundMove; }
            set { _inCompoundMove = value; }
        }

        /// <summary>
        /// This methods begins a thread that monitors the motion controller.
        /// </summary>
        public void StartMonitorThread()
        {
            // The guard tests the static flag that the thread body sets, so a monitor still
            // running for any instance prevents a new one.
            if (!_threadRunning)
            {
                _theMoveThread = new Thread(new ThreadStart(MoveMonitorThread));
                // The run flag is set before Start so that the loop condition is already true when
                // the thread first checks it.
                _runMonitorThread = true;
                _theMoveThread.Name = "MotionMonitor";
                _theMoveThread.Start();
            }

        }
        /// <summary>
        /// This method stops the thread monitoring the motion controller.
        /// </summary>
        public void StopMonitorThread()
        {
            // Only requests an exit; the thread finishes its current pass, then clears
            // _threadRunning and _theMoveThread itself.
            if (_threadRunning) _runMonitorThread = false;
        }

        #region Communication and connectivity

        ///	<summary>
        ///	Connect to motion controller
        /// </summary>
        public virtual bool Connect(string name)
        {
            // Base Connect makes no hardware contact. It marks the controller connected, flags it
            // as not homed, clears the motor-disabled and error bits, announces the new status and
            // starts the monitor. It always returns true; exceptions are logged, not rethrown.
            try
            {
                _isConnected = true;
                _connectionPort = name;
                _status |= MotionStatus.NotHomed;
                _status &= ~MotionStatus.MotorNotEnabled;
                _status &= ~MotionStatus.Error;

                FireMotionError(this, new MotionEventArgs(_status, MotionError.NoError));
                FireMotionStatusChange(this, new MotionEventArgs(_status, MotionError.NoError));


                // The monitor is started last, so its first pass sees the status already set for a
                // connected, unhomed controller.
                StartMonitorThread();
            }
            catch (Exception ex)
            {
                _logger.LogError("Exception in Motion Connect: " + ex.Message);
            }
            return true;
        }

        ///	<summary>
        ///	Disconnect from motion controller
        /// </summary>
        public virtual bool Disconnect()
        {
            // Clearing the flag first lets the loop end on its own; the wait below gives it time
            // to do so.
            _runMonitorThread = false;
            if (_theMoveThread != null)
            {
                // Polls up to 500 times at 10 ms each, about five seconds, and calls
                // Application.DoEvents so the UI keeps processing messages while waiting.
                int waitTime = 500;
                while (_threadRunning && (waitTime-- > 0))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // After a timeout the post-decrement leaves waitTime at -1, so this branch aborts
                // the thread and clears the flags the thread would have cleared itself.
                if ((waitTime <= 0) && _theMoveThread != null)
                {
                    try
                    {
                        _threadRunning = false;
                        if (_theMoveThread != null) _theMoveThread.Abort();
                        _theMoveThread = null;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("Error " + ex.Message + " while trying to stop the motion thread");
                    }
                }
            }
            _isConnected = false;
            // Status is replaced, not combined, so every other bit, including NotHomed and Error,
            // is dropped.
            Status = MotionStatus.Disconnected;
            FireMotionError(this, new MotionEventArgs(_status, MotionError.NoError));
            return true;
        }


        ///	<summary>
        ///	True if connected to the motion controller
        /// </summary>
        public virtual bool Connected { get { return _isConnected; } }

        ///	<summary>
        ///	Returns the name of the port which the motion controller is connected to
        /// </summary>
        public virtual string ConnectionPort { get { return _connectionPort; } }

        /// <summary>
        /// True only when every axis reports enabled, and true for zero axes. The setter writes the
        /// same value to every axis and then raises MotionErrorEvent with NoError so that listeners
        /// refresh.
        /// </summary>
        public bool EnableMotors
        {
            get
            {
                for (int i = 0; i < Axes.Length; i++)
                {
                    if (!MotorEnabled[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            set
            {
                for (int i = 0; i < Axes.Length; i++) MotorEnabled[i] = value;
                FireMotionError(this, new MotionEventArgs(_status, MotionError.NoError));
            }
        }

        ///	<summary>
        /// Indicates whether all axes have been homed or not
        /// </summary>
        public bool IsHomed
        {
            // Same all-axes rule as EnableMotors, applied to Homed; the setter marks every axis
            // homed or unhomed at once without moving anything. The monitor uses this together
            // with the NotHomed bit to decide on the completion event.
            get
            {
                for (int i = 0; i < Axes.Length; i++)
                {
                    if (!Homed[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            set
            {
                for (int i = 0; i < Axes.Length; i++)
                {
                    Homed[i] = value;
                }

            }
        }

        /// <summary>
        /// The base answer is always true; subclasses can override it.
        /// </summary>
        public virtual bool IsSafeToMove
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Home methods

        /// <summary>
        /// The parameterless overload homes all axes and blocks.
        /// </summary>
        public MotionError Home()
        {
            return Home(ExecutionMode.Blocking);
        }

        // Home Specific Axis
        public MotionError Home(int axis, ExecutionMode mode)
        {
            // Axis numbers are 1-based here: on a four-axis controller, axis 1 maps to Axes[0] and
            // axis 4 to Axes[3]. Axis 0 homes everything through the abstract Home(mode), and any
            // other value, such as 5 or -1, raises HomingFailed.
            if (axis > 0 && axis <= Axes.Length)
            {
                // All movements are now done using array indexers
                return Axes[axis-1].Home(mode);
            }
            else if (axis == 0)
            {
                return Home(mode);
            }
            else
            {
                FireMotionError(this, new MotionEventArgs(_status, MotionError.HomingFailed));
                return MotionError.HomingFailed;
            }
        }

        // Home Specific Axis
        public MotionError Home(int axis)
        {
            return Home(axis, ExecutionMode.Blocking);
        }

        // Allows specific equipment to define specifics of Home Complete
        protected virtual bool HomingComplete()
        {
            // The base completion test is simply that the Homing bit has been cleared; override it
            // when the hardware reports completion differently.
            return ((Status & MotionStatus.Homing) != MotionStatus.Homing);
        }

        #endregion

        #region Move methods and Properties
        /// <summary>
        /// Move to goal in units of mm, degrees
        /// </summary>
        public virtual MotionError Move(double[] goal)
        {
            // The short overloads default to an absolute, blocking move of all axes.
            return Move(goal, MotionType.Absolute, ExecutionMode.Blocking);
        }

        /// <summary>
        /// Move to goal in units of mm, degrees
        /// </summary>
        public virtual MotionError Move(double[] goal, MotionType type)
        {
            return Move(goal, type, ExecutionMode.Blocking);
        }

        /// <summary>
        /// Move to goal in units of mm, degrees
        /// </summary>
        public virtual MotionError Move(double[] goal, ExecutionMode mode)
        {
            return Move(goal, MotionType.Absolute, mode);
        }

        /// <summary>
        /// Move to goal in mm, deg
        /// </summary>
        public virtual MotionError Move(double[] goal, MotionType type, ExecutionMode mode)
        {
            // The raw array is wrapped in a point named "Temp" tagged with the current
            // FeedbackMode, so the values are read in whatever units FeedbackMode selects at call
            // time.
            MotionPoint mp = new MotionPoint("Temp", goal, FeedbackMode, type);

            return Move(mp, mode);
        }

        /// <summary>
        /// Initiate move to goal in units of mm, degrees
        /// </summary>
        /// <param name="goal"></param>
        /// <returns></returns>
        public virtual MotionError Move(MotionPoint goal)
        {
            return Move(goal, ExecutionMode.Blocking);
        }


        public virtual MotionError Move(string name, ExecutionMode mode)
        {
            // An unknown name raises MotionErrorEvent and returns DestinationUnknown without
            // touching status or motion.
            if (!PointList.ContainsKey(name))
            {
                FireMotionError(this, new MotionEventArgs(_status, MotionError.DestinationUnknown));
                return MotionError.DestinationUnknown;
            }
            MotionPoint loc;
            loc = PointList[name];
            return Move(loc, mode);
        }

        // Move Specific Axis
        // Move to goal in mm
        public MotionError Move(int axis, double[] goal, MotionType type, ExecutionMode mode)
        {
            // For a single axis only goal[0] is used, and the axis number is 1-based, as in
            // Home(int, ExecutionMode).
            if (axis > 0 && axis <= Axes.Length)
            {
                return Axes[axis-1].Move(goal[0], type, mode);
            }
            else if (axis == 0)
            {
                // Axis 0 moves every axis to the whole goal array as an absolute, blocking move.
                return Move(goal, MotionType.Absolute, ExecutionMode.Blocking);
            }
            else
            {
                // A negative axis, or one beyond Axes.Length, raises FailToStartMove.
                FireMotionError(this, new MotionEventArgs(_status, MotionError.FailToStartMove));
                return MotionError.FailToStartMove;
            }
        }

        // Move Specific Axis
        // Move to goal in mm
        public MotionError Move(int axis, double[] goal, MotionType type)
        {
            return Move(axis, goal, type, ExecutionMode.Blocking);
        }

        // Move Specific Axis
        // Move to goal in mm
        public MotionError Move(int axis, double[] goal)
        {
            return Move(axis, goal, MotionType.Absolute, ExecutionMode.Blocking);
        }


        /// <summary>
        /// Pause movement
        /// </summary>
        /// <returns></returns>
        public virtual MotionError Pause()
        {
            // Pause only sets the Paused bit and records where to resume; the monitor thread
            // issues the actual Stop(0) when it next sees the bit.
            MotionError error = MotionError.NoError;

            Status |= MotionStatus.Paused;
            if (_currentGoal != null) _resumeGoal = new MotionPoint(_currentGoal);
            else
            {
                _logger.LogStatus("MotionController.Pause: Paused without resume location");
                // Without a current goal, the resume target is the position read at the moment of
                // pausing.
                double[] gotoValue =  (double[]) Position;
                _resumeGoal = new MotionPoint(gotoValue);
            }

            _logger.LogStatus("MotionController.Pause: Motion is Paused");
            return error;
        }

        // Begin a move that has been paused by calling Pause()
        // Note: some device may loose the goal because of controller power cycle
        public virtual MotionError Resume(ExecutionMode mode)
        {
            MotionError error = MotionError.NoError;

            // Outside a pause, Resume does nothing and returns NoError.
            if ((Status & MotionStatus.Paused) == MotionStatus.Paused)
            {
                // A missing goal is accepted while homing, because the monitor resumes a home by
                // calling Home rather than by moving to a goal.
                if((_resumeGoal == null) && ((Status & MotionStatus.Homing) != MotionStatus.Homing))
                {
                    Status |= MotionStatus.Error;
                    _logger.LogError("MotionController.Resume: Attempt to resume with no goal specified");
                    return MotionError.DestinationUnknown;
                }

                // Setting Resume while dropping Paused and Aborted hands the work to the monitor,
                // whose first branch re-homes or moves to _resumeGoal without blocking; this call
                // does not wait for that.
                Status = MotionStatus.Resume | (Status & ~( MotionStatus.Paused |
                                                            MotionStatus.Aborted));
                _logger.LogStatus("MotionController.Resume: Motion Resume is Requested");
            }

            return error;
        }

        // Resume paused motion
        public MotionError Resume()
        {
            return Resume(ExecutionMode.Blocking);
        }

        // Abort - abort provides a controlled stop - motion is stopped
        // at the maximum available deceleration
        public MotionError Abort()
        {
            // Aborted is set before all axes are stopped (axis 0); the monitor later sees the bit,
            // stops once more, reports the change and clears the bit. Moving is cleared whatever
            // Stop returns.
            Status |= MotionStatus.Aborted;
            MotionError error = Stop(0);
            Status &= ~MotionStatus.Moving;

            return error;
        }



        #endregion

        #region Monitoring thread

        /// <summary>
        /// The same static flag that StartMonitorThread and StopMonitorThread use; setting it false
        /// ends the monitor loop.
        /// </summary>
        public bool RunMonitorThread
        {
            get { return _runMonitorThread; }
            set { _runMonitorThread = value; }
        }

        // This function wakes up periodically to check the status
        // of the motion controller
        protected void MoveMonitorThread()
        {
            // Body of the monitor thread. Each pass runs at most one branch of the status chain
            // below, then the pause and safety loop, then raises the completion and status-change
            // events, and repeats until _runMonitorThread is cleared.
            MotionEventArgs mea = new MotionEventArgs();
            // Latches the first sight of Paused or Aborted so that Stop(0) and its status event
            // happen once per pause rather than on every 10 ms sleep; it is reset after the pause
            // loop ends.
            bool pauseAbortOccured = false;

            _threadRunning = true;
            while (_runMonitorThread)
            {
                try
                {
                    // Check for resume - must be first
                    if (IsStatusSet(MotionStatus.Resume))
                    {
                        try
                        {
                            // A paused home is resumed by calling Home again; any other paused
                            // operation moves to the saved goal.
                            if(IsStatusSet(MotionStatus.Homing))
                                Home(ExecutionMode.NonBlocking);
                            else
                                Move(_resumeGoal, ExecutionMode.NonBlocking);
                        }
                        catch (Exception e)
                        {
                            _logger.LogError("Exception " + e.Message + " Resuming move");
                        }
                        _status &= ~MotionStatus.Paused;
                    }

                    // Check motion state
                    else if (IsStatusSet(MotionStatus.Moving))
                    {
                        // Completion clears Moving together with any leftover Paused or Aborted
                        // bit. While a compound move is open the bit stays set and the completion
                        // flag is reset, so the event fires when the sequence ends.
                        if (MoveComplete && !_inCompoundMove) Status &= ~(MotionStatus.Moving | MotionStatus.Paused | MotionStatus.Aborted);
                        else _moveCompleteEventFired = false;
                        // A position update carrying status Moving is raised on every pass while
                        // moving, at least 10 ms apart because of the sleep below.
                        MotionPoint cp = new MotionPoint("Current", (double[])Position);
                        FirePositionUpdate(this, new MotionEventArgs(cp, MotionStatus.Moving, MotionError.NoError));
                    }
                    // Check status of home
                    else if (IsStatusSet(MotionStatus.Homing))
                    {
                        // Homing is handled like Moving, with HomingComplete in place of
                        // MoveComplete.
                        if (HomingComplete() && !_inCompoundMove) Status &= ~(MotionStatus.Homing | MotionStatus.Paused | MotionStatus.Aborted);
                        else _moveCompleteEventFired = false;
                    }
                    // Check status of error and clear the error status
                    else if (IsStatusSet(MotionStatus.Error))
                    {
                        // An error bit is cleared by replacing the whole status with Idle, which
                        // also drops Paused, Aborted and NotHomed; resetting the flag lets the
                        // completion event announce the idle state.
                        Status = MotionStatus.Idle;
                        _moveCompleteEventFired = false;
                        _inCompoundMove = false;
                    }
                    else if (IsStatusSet(MotionStatus.Aborted))
                    {
                        // An abort keeps the other bits but ends any compound sequence and re-arms
                        // the completion event.
                        _moveCompleteEventFired = false;
                        _inCompoundMove = false;
                    }

                    // Check pause state
                    do
                    {
                        // Every pass sleeps at least once, pacing the monitor at about 10 ms per
                        // pass; while Paused it stays in this loop until Resume clears the bit or
                        // the thread is told to stop.
                        Thread.Sleep(10);
                        if(!pauseAbortOccured && (IsStatusSet(MotionStatus.Paused) || IsStatusSet(MotionStatus.Aborted)))
                        {
                            // Stop(0) halts every axis.
                            Stop(0);
                            pauseAbortOccured = true;
                            FireMotionStatusChange(this, new MotionEventArgs((MotionPoint)Position, _status, _motionError));

                        }

                        // Check Instruments
                        InstrumentStatusCheck();
                        // Any error other than NoError marks a safety violation and pauses a move
                        // in progress, which keeps this loop spinning until a resume; the bit
                        // clears again once Error returns to NoError.
                        if (Error != MotionError.NoError)
                        {
                            if (!IsStatusSet(MotionStatus.SafetyViolation))
                                Status |= MotionStatus.SafetyViolation;
                            if (IsStatusSet(MotionStatus.Moving) && !IsStatusSet(MotionStatus.Paused))
                                Pause();
                        }
                        else
                        {
                            if (IsStatusSet(MotionStatus.SafetyViolation))
                                Status &= ~MotionStatus.SafetyViolation;
                        }

                        // Check for error
                        if (IsStatusSet(MotionStatus.Error) && Error == MotionError.NoError)
                            Status &= ~MotionStatus.Error;

                        // Clear resume status
                        if (IsStatusSet(MotionStatus.Resume) || IsStatusSet(MotionStatus.Aborted))
                            Status &= ~(MotionStatus.Resume | MotionStatus.Aborted);

                    } while ((IsStatusSet(MotionStatus.Paused)) && (_runMonitorThread));

                    if (pauseAbortOccured)
                        pauseAbortOccured = false;

                    // Check event state
                    if ( ((IsStatusSet(MotionStatus.Idle)) || 
                          (!IsHomed && IsStatusSet(MotionStatus.NotHomed))  ) &&
                         !_inCompoundMove && !_moveCompleteEventFired)
                    {
                        // Set before raising so the event goes out once. It is raised when
                        // IsStatusSet(Idle) holds, or when the controller reports NotHomed while
                        // not all axes are homed, and never during a compound move.
                        _moveCompleteEventFired = true;
                        FirePositionUpdate(this, new MotionEventArgs((MotionPoint)Position, _status, _motionError));
                    }

                    // Check for a change in status
                    if ( _status != _previousMotionStatus )
                    {
                        // The previous value is updated before the event, so a handler that
                        // changes the status triggers another event on the next pass.
                        _previousMotionStatus = _status;
                        FireMotionStatusChange(this, new MotionEventArgs((MotionPoint)Position, _status, _motionError));
                    }
                            
                }
                catch (Exception e)
                {
                    // Any exception in a pass, including one from a subclass query, is logged as a
                    // warning, and the loop continues with the next pass.
                    _logger.LogWarning("MoveMonitorThread() Exception: " + e.Message);
                }
                
            }

            // Cleared on exit so that StartMonitorThread can create a new thread and Disconnect's
            // wait loop ends.
            _threadRunning = false;
            _theMoveThread = null;
        }

        #endregion


        #region Digital input and output

        // All Motion Control must have a digital input port
        public virtual int ReadInputPort(int which)
        {
            // The base digital I/O methods throw; a controller that does not override one makes
            // callers receive this exception.
            throw new Exception("ReadInputPort not implemented");
        }

        // All Motion Control must have a digital output port
        public virtual int ReadOutputPort(int which)
        {
            throw new Exception("ReadOutputPort not implemented");
        }

        // All Motion Control must have a digital output port
        public virtual int WriteOutputPort(int which, int value)
        {
            throw new Exception("WriteOutputPort not implemented");
        }

        public virtual bool ReadDigitalInput(int which)
        {
            throw new Exception("ReadDigitalInput not implemented");
        }
        public virtual bool ReadDigitalOutput(int which)
        {
            throw new Exception("ReadDigitalOutput not implemented");
        }
        public virtual int WriteDigitalOutput(int which, bool value)
        {
            throw new Exception("WriteDigitalOutput not implemented");
        }
 
        #endregion

        #region Program methods

        // All Motion Control must implement ability to run programs
        public virtual bool ExecuteProgram(string program, int thread)
        {
            // Program-execution members throw in the base class just like the I/O methods, so
            // callers can use them only on subclasses that override them.
            throw new Exception("ExecuteProgram not implemented");
        }

        public virtual bool ExecutingProgram()
        {
            throw new Exception("ExecutingProgram not implemented");
        }

        // All Motion Control must implement the ability to halt program execution
        public virtual bool HaltProgramExecution(int thread)
        {
            throw new Exception("HaltProgramExecution not implemented");
        }

        // All Motion Control must implement the ability to Set program variables
        public virtual bool SetVariable(string variable, object value)
        {
            throw new Exception("SetVariable not implemented");
        }

        // All Motion Control must implement the ability to Get program variables
        // Returns True if the value was retrieved
        // Returns False and value = NULL if the value can't be retrieved
        public virtual bool GetVariable(string variable, out object value)
        {
            throw new Exception("GetVariable not implemented");
        }

        // This function is useful to check if a program has been loaded and load it if needed
        public virtual void CheckProgramVersion()
        {
            // Motion Control does nothing here
        }
        #endregion

        #region Serialization of motion controller and point list

        /// <summary>
        /// Point-list persistence is delegated to the dictionary's own Save and Load.
        /// </summary>
        public bool SavePointList(string filename)
        {
            return PointList.Save(filename);
        }

        public bool SavePointList()
        {
            return PointList.Save();
        }
        public bool LoadPointList(string filename)
        {
            // Load is called on the current list and returns a new dictionary or null; on null the
            // current points stay in place and false is returned.
            BinarySerializableDictionary<string, MotionPoint> tempData = PointList.Load(filename);
            if (tempData != null) 
            {
                PointList = tempData;
            }
            return (tempData != null);
        }

        public bool LoadPointList()
        {
            BinarySerializableDictionary<string, MotionPoint> tempData = PointList.Load();
            if (tempData != null) 
            {
                PointList = tempData;
            }

            return (tempData != null);
        }
        #endregion

        ///	<summary>
        /// Updates the steps per MM value of mutex parameters is updated
        ///	</summary>
        public double UpdateStepsPerMM(int axis)
        {
            // Derives steps per mm from the three inputs. Example: 200 steps per rev, 16
            // microsteps per step and 5 mm per rev give 200 * 16 / 5 = 640 steps per mm. An
            // MMPerRev of 0 yields infinity, or NaN when the numerator is also 0, under double
            // division rather than an exception.
            return StepsPerRev[axis] * MicroStepsPerStep[axis] / MMPerRev[axis];
        }

        ///	<summary>
        /// Updates the steps per MM value of mutex parameters is updated
        ///	</summary>
        public void UpdateStepsPerMM(int axis, double value)
        {
            // The set-delegate form wired to MMPerRev, MicroStepsPerStep and StepsPerRev in
            // Initialize: the incoming value is not used, and StepsPerMM for the axis is
            // recomputed from the three inputs.
            StepsPerMM[axis] = StepsPerRev[axis] * MicroStepsPerStep[axis] / MMPerRev[axis];
        }

        #region Units conversions

        /// <summary>
        /// Returns steps per one unit of mode. With StepsPerMM at 640: Units_mm gives 640,
        /// Units_inch gives 640 * 25.4 = 16256, Encoder with 1000 counts per mm gives 0.64 steps
        /// per count, and StepCount or any other value gives 1.
        /// </summary>
        public double UnitScaleFactor(int axis,PositionFeedbackUnits mode)
        {
            double mappingFactor;

            switch(mode)
            {
                case PositionFeedbackUnits.Encoder:
                    mappingFactor = (StepsPerMM[axis] / EncoderCountsPerMM[axis]);
                    break;
                case PositionFeedbackUnits.StepCount:
                    mappingFactor = 1;
                    break;
                case  PositionFeedbackUnits.Units_mm:
                    mappingFactor = StepsPerMM[axis];
                    break;
                case PositionFeedbackUnits.Units_inch:
                    mappingFactor = StepsPerMM[axis] * 25.4;
                    break;
                default:
                    mappingFactor = 1;
                    break;
            }
            return mappingFactor;
        }

        public double UnitScaleFactor(int axis)
        {
            return UnitScaleFactor(axis, FeedbackMode);
        }

        public double UnitsToSteps(int axis, double goal, PositionFeedbackUnits mode)
        {
            // Rounds to whole steps using Math.Round's default round-half-to-even rule: 2.5 mm at
            // 640 steps/mm is 1600 steps, while a product of exactly 2.5 steps rounds to 2.
            return Math.Round(goal * UnitScaleFactor(axis, mode));
        }

        public MotionError UnitsToSteps(ref double[] goal, PositionFeedbackUnits mode)
        {
            // Converts in place, using each array index as the 0-based axis index, so goal[0] is
            // scaled by axis 0's factor.
            for (int count = 0; count < goal.Length; count++)
            {
                goal[count] = Math.Round(goal[count] * UnitScaleFactor(count, mode));
            }
            return MotionError.NoError;
        }
        
        public MotionError UnitsToSteps(ref double[] goal)
        {
            return UnitsToSteps(ref goal, FeedbackMode);
        }

        public MotionError UnitsToSteps(ref MotionPoint goal)
        {
            // Unlike the array forms, this does not round, and each point uses its own Units
            // rather than FeedbackMode.
            for (int count = 0; count < goal.Length; count++)
            {
                goal[count] = goal[count] * UnitScaleFactor(count, goal.Units);
            }
            // Marking the point as StepCount makes a second call scale by 1, so converting the
            // same point twice leaves it unchanged.
            goal.Units = PositionFeedbackUnits.StepCount;
            return MotionError.NoError;
        }

        public double StepsToUnits(int axis, double goal, PositionFeedbackUnits mode)
        {
            // Inverse of UnitsToSteps, without rounding: 1600 steps at 640 steps/mm gives 2.5 mm.
            // A factor of 0 gives infinity or NaN rather than an exception.
            return (goal / UnitScaleFactor(axis, mode));
        }

        public MotionError StepsToUnits(ref double[] goal, PositionFeedbackUnits mode)
        {
            for (int count = 0; count < goal.Length; count++)
            {
                goal[count] = goal[count] / UnitScaleFactor(count, mode);
            }
            return MotionError.NoError;
        }

        public MotionError StepsToUnits(ref double[] goal)
        {
            return StepsToUnits(ref goal, FeedbackMode);
        }

        #endregion

        #region Utility functions

        protected double[] ObjectArrayToDoubleArray(object[] inArray)
        {
            double[] outArray = new double[inArray.Length];

            try
            {
                for (int index = 0; index < inArray.Length; index++)
                {
                    outArray[index] = Convert.ToDouble(inArray[index]);
                }
            }
            catch (Exception ex)
            {
                Exception e = new Exception("Error Converting " + inArray[0] + " To Double", ex);
                throw e;
            }

            return outArray;
        }
        #endregion

        #region Save and load

        public virtual bool Save(string filename)
        {
            try
            {
                // Serializes the whole controller through GetObjectData, so only the fields
                // written there reach the file.
                BinaryFormatter formatter = new BinaryFormatter();

                // Builds the full path for the settings file
                string fullPath = Path.Combine(SystemSettings.GetApplicationDataPath(), filename);
                // FileMode.Create overwrites an existing file of the same name.
                Stream storeStream = File.Open(fullPath, FileMode.Create);
                formatter.Serialize(storeStream, this);
                storeStream.Close();
            }
            catch (Exception e)
            {
                // Any failure is rethrown wrapped, so the method never returns false.
                throw new System.Exception("Unable to save MotionController to " + filename + ".", e);
            }

            return true;
        }

        public virtual bool Save()
        {
            return Save(_dataFileName);
        }

        /// <summary>
        /// Reads a saved controller and copies its settings into this instance; it returns the
        /// deserialized object, or null when no file was found. Deserializing runs the
        /// SerializationInfo constructor, which calls Initialize and so opens another log file.
        /// </summary>
        public virtual MotionController Load(string filename)
        {
            MotionController doc = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();

                // Builds the full path for the settings file
                string fullPath = Path.Combine(SystemSettings.GetApplicationDataPath(), filename);
                // A file not saved by the user yet is read from the one shipped beside the program.
                if (!File.Exists(fullPath)) fullPath = Path.Combine(SystemSettings.GetApplicationInstallPath(), filename);

                Stream storeStream = File.Open(fullPath, FileMode.Open);
                doc = (MotionController)formatter.Deserialize(storeStream);
                storeStream.Close();

                // Settings reach this instance through CopyConfiguration, which also makes this
                // controller share the loaded point list.
                CopyConfiguration(doc);
                _configurationFileLoaded = true;
            }
            catch (Exception e)
            {
                // Missing-file errors are recognized by their message text and swallowed, leaving
                // _configurationFileLoaded unchanged and returning null; any other failure is
                // rethrown wrapped.
                if (!e.Message.Contains("Could not find file"))
                {
                    throw new System.Exception("Unable to Load MotionController from " + filename + ".", e);
                }
            }

            return doc;
        }

        public virtual MotionController Load()
        {
            return Load(_dataFileName);
        }

        #endregion

        #region Platform specific methods

        /// <summary>
        /// The base class ignores the instrument; platform-specific subclasses override this.
        /// </summary>
        public virtual void SetInstrument(object theInstrument)
        {
        }

        public virtual ShuttleControl Shuttle
        {
            // Stays null unless a subclass assigns _theShuttle.
            get { return _theShuttle; }
        }

        #endregion
    }
    #endregion
}
