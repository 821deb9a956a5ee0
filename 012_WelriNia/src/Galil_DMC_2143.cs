/*
 * Drives a multi-axis board by building short ASCII commands (a two-letter mnemonic followed by
 * axis letters or a comma list with one slot per axis) and sending them over a SerialPortUtil. A
 * reply that contains a colon counts as acceptance, and the text before the colon is the data.
 * Each per-axis property of the base class is an ArrayIndexer bound to a get/set transducer pair;
 * the transducers convert between user units and board counts with UnitScaleFactor. Home and Move
 * set Status flags that HomingComplete and MoveComplete later clear, and the blocking modes poll
 * those flags. Connect must succeed before anything else, because every command helper fails or
 * throws while no port is open.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Timers;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BitFactory.Logging;
using Utilities;

#pragma warning disable 1591, 0067
namespace WelriNia
{
    // based off
    // GalilDMCCE Class
    /// <summary>
    /// This class implements a motion controlle for a Galil DMC 2130 or DMC 2143 board
    /// </summary>
    [Serializable]
    public class Galil_DMC_2143 : MotionController
    {
        #region data members
        /// <summary>
        /// Serial Port Utility class, encapsulates a SerialPort
        /// </summary>
        protected SerialPortUtil _serialPort;

        /// <summary>
        /// object is serializable
        /// </summary>
        protected bool _initialized;

        /// <summary>
        /// version info
        /// </summary>
        protected int _galilObjectVersion;

        #endregion

        #region constructors
        /// <summary>
        /// default constructor.
        /// </summary>
        public Galil_DMC_2143()
            : base("Galil DMC 2143", 4, "GalilMotionConfig")
        {
           // Only the indexers are bound here; no port is opened, so the instance stays
           // disconnected until Connect is called.
           InitGalilDMC_2143();
        }


        /// <summary>
        /// constructor initializing port name
        /// </summary>
        /// <param name="portName"> Name of port to try to connect to </param>
        public Galil_DMC_2143(string portName)
            : base("Galil DMC 2143", 4, "GalilMotionConfig")
        {
            // Connect throws when the port cannot be opened or is not connected, so this
            // constructor throws in that case too.
            InitGalilDMC_2143();
            Connect(portName);
        }


        /// <summary>
        /// constructor initializing parameters
        /// </summary>
        /// <param name="configFile"> Configuration file </param>
        /// <param name="autoLoad"> True constructor should try auto connect and load configuration file </param>
        public Galil_DMC_2143(string configFile, bool autoLoad) :
            base(configFile, 4, configFile)
        {

            InitGalilDMC_2143();
            // A connection is attempted only when a port name is known after loading; an exception
            // from Connect escapes the constructor.
            if (autoLoad)
            {
                this.Load(configFile);
                if (_connectionPort != null)
                {
                    this.Connect(_connectionPort);
                }
            }

        }

        //deserialzization constructor
        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info">From the streamed area</param>
        /// <param name="ctxt">From the streamed area</param>
        public Galil_DMC_2143(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            // Only the version number and the port name are restored and no connection is made, so
            // Connect must be called with the stored port before any command works.
            _galilObjectVersion = (int)info.GetValue("GalilVersion", typeof(int));
            _connectionPort = info.GetString("ComPort");

        }

        #endregion

        #region destructor
        /// <summary>
        /// destructor, close port!
        /// </summary>
        ~Galil_DMC_2143()
        {
            // Only a connected controller is disconnected: the status and monitor flags are shared,
            // so a discarded prototype or loaded copy must leave them to the live controller.
            if (_isConnected) Disconnect();
        }
        #endregion

        #region factory methods

        public override FactoryClass Create(string Name)
        {
            // Name is used both as the configuration file to load and as the base configuration
            // name, and autoLoad is true, so the new controller loads that file and connects to
            // the port it names.
            return new Galil_DMC_2143(Name, true);
        }
        #endregion

        #region configuration methods
        /// <summary>
        /// copies existing configuration to the local class' variables
        /// </summary>
        /// <param name="source"> Existing MotionController to use as the source of the copy</param>
        /// <returns></returns>
        public override bool CopyConfiguration(MotionController source)
        {
            // The source is cast to Galil_DMC_2143, so passing any other kind of MotionController
            // throws InvalidCastException before the base copy runs.
            _galilObjectVersion = ((Galil_DMC_2143)source)._galilObjectVersion;
            _connectionPort = ((Galil_DMC_2143)source)._connectionPort;
            return base.CopyConfiguration(source);
        }


        /// <summary>
        /// Binds each per-axis property of the base class to the board transducers below; when
        /// HelpUtility.DesignMode is set, it returns at once and every indexer stays unbound.
        /// </summary>
        protected void InitGalilDMC_2143()
        {
           if (HelpUtility.DesignMode) return;

            //indexers
            MotorType = new ArrayIndexer<MotorTypeEnum>(Axes.Length, new ArrayIndexer<MotorTypeEnum>.GetMethod(motorType),
              new ArrayIndexer<MotorTypeEnum>.SetMethod(motorType), true);
            // Read-only indexers get a null set method; PositionFeedback reads TP and returns the
            // raw reply without scaling, unlike Position.
            PositionFeedback = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(encoder), null, false);
            Position = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(position), null, false);
            Velocity = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(velocity), null, false);
            Acceleration = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(acceleration),
              new ArrayIndexer<double>.SetMethod(acceleration), true);
            Deceleration = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(deceleration),
              new ArrayIndexer<double>.SetMethod(deceleration), true);
            TorqueLimit = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(torqueLimit),
              new ArrayIndexer<double>.SetMethod(torqueLimit), true);
            // This board has no current-limit transducer, so the property is left null.
            CurrentLimit = null;
            // MotorEnabled wraps the cached _motorEnabled array rather than an axis count; its
            // getter only reads the cache, and only the setter sends anything to the board.
            MotorEnabled = new ArrayIndexer<bool>(_motorEnabled, new ArrayIndexer<bool>.GetMethod(EnableMotor),
              new ArrayIndexer<bool>.SetMethod(EnableMotor), true);
            PositionCommand = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(PositionCmnd),
              new ArrayIndexer<double>.SetMethod(PositionCmnd), false);
            VelocityCommand = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(VelocityCmnd),
              new ArrayIndexer<double>.SetMethod(VelocityCmnd), true);
            ForwardLimitSwitch = new ArrayIndexer<bool>(Axes.Length, new ArrayIndexer<bool>.GetMethod(forwardLimit),
              null, false);
            ReverseLimitSwitch = new ArrayIndexer<bool>(Axes.Length, new ArrayIndexer<bool>.GetMethod(reverseLimit),
              null, false);
            ForwardSoftLimit = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(forwardSoftLimit),
              new ArrayIndexer<double>.SetMethod(forwardSoftLimit), true);
            ReverseSoftLimit = new ArrayIndexer<double>(Axes.Length, new ArrayIndexer<double>.GetMethod(reverseSoftLimit),
              new ArrayIndexer<double>.SetMethod(reverseSoftLimit), true);

            // These three indexers already exist in the base class, so only the board accessors
            // are attached to them.
            MicroStepsPerStep.AddMethods(new ArrayIndexer<double>.GetMethod(GalilMStepPerStep), new ArrayIndexer<double>.SetMethod(GalilMStepPerStep));
            StepsPerRev.AddMethods(new ArrayIndexer<double>.GetMethod(GalilStepsPerRev), new ArrayIndexer<double>.SetMethod(GalilStepsPerRev));
            EncoderCountsPerRev.AddMethods(new ArrayIndexer<double>.GetMethod(GalilEncoderCountsPerRev), new ArrayIndexer<double>.SetMethod(GalilEncoderCountsPerRev));
            // InMotion gets only a getter; each read costs one serial round trip.
            InMotion.AddGetMethod(new ArrayIndexer<bool>.GetMethod(inMotion));

            ObjectType = "GalilDMC2143";
        }

        //serialization/streaming handler
        /// <summary>
        /// serialization/streaming handler
        /// </summary>
        /// <param name="info">Object to stream out to</param>
        /// <param name="ctxt">Stream context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Version 0 is always written, whatever value was loaded, and the field itself is
            // reset to 0.
            _galilObjectVersion = 0;
            info.AddValue("GalilVersion", _galilObjectVersion);
            // The port name is taken from the open serial port, so the controller must be
            // connected when it is serialized.
            info.AddValue("ComPort", _serialPort.ComPort);
            base.GetObjectData(info, ctxt);
        }

        #endregion

        #region public methods
        /// <summary>
        /// Connect to Serial Port, Or other, and Query Board Status
        /// </summary>
        /// <param name="portName"> COM port to test</param>
        /// <returns></returns>
        public override bool Connect(string portName)
        {
            // Reconnecting to the same port only resets Status to Idle and reports success; a
            // different port closes the current one first.
            if (Connected)
            {
                if (ConnectionPort == portName)
                {
                    Status = MotionStatus.Idle;
                    return true;
                }
                Status = MotionStatus.Disconnected;
                Disconnect();
            }

            // A NoError event is raised before the new attempt so that listeners drop any earlier
            // error state.
            FireMotionError(this, new MotionEventArgs(_status, MotionError.NoError));
            // The port is opened at 9600 baud; a port object whose ComPort differs from the
            // requested name counts as a failed open.
            _serialPort = new SerialPortUtil(portName, 9600);
            if ((_serialPort == null) || (_serialPort.ComPort != portName))
            {
                throw (new Exception("Cannot open serial port " + portName));
            }

            // Port names containing Simulation skip the connected check, so a simulated port
            // passes without hardware.
            if ((!portName.Contains("Simulation")) && (!_serialPort.IsConnected))
            {
                throw new Exception("Serial Port " + portName + " is not connected");
            }

            // RTS is raised on the underlying SerialPort before the first command is sent.
            _serialPort.SerialPortObj.RtsEnable = true;

            // The connected flag and port name are stored before the model query, so a later
            // Connect to the same name takes the early return.
            _isConnected = true;
            _connectionPort = portName;

            // ControllerModel falls back to the text No Reply or a prefix of Not Connected rather
            // than null or empty, so INIT is attempted even when the board did not answer the
            // model query.
            if (ControllerModel != null && ControllerModel.Length > 0)
            {
                string x;
                // The value Connect returns is whether the board accepted XQ#INIT, not merely
                // whether the port opened.
                _initialized = GalilExecuteProgram("INIT", out x);
            }
            base.Connect(portName);
            return _initialized;
        }


        /// <summary>
        /// Disconnect from Serial Port
        /// </summary>
        /// <returns></returns>
        public override bool Disconnect()
        {
            // The base class is told first; then the port is closed and dropped, so every later
            // command logs that the port is not connected and fails.
            base.Disconnect();

            if (_serialPort != null)
            {
                _isConnected = false;
                _serialPort.ClosePort();
                _serialPort = null;
            }

            return true;
        }

        /// <summary>
        /// query board for model info
        /// </summary>
        public override string ControllerModel
        {

            get
            {
                // A raw three-byte query whose reply carries the model text in its first seven
                // characters; ControllerVersion sends the same bytes and keeps the rest.
                byte[] cmd = { 0x12, 0x16, 0x0D };
                string reply = GalilWriteCommand(cmd);
                // Replies of seven characters or fewer, and the No Reply fallback, are returned
                // unchanged; a longer reply is cut to seven characters.
                if (reply != null && reply != "No Reply" && reply.Length > 7)
                    reply = reply.Substring(0,7);

                _logger.LogInfo("Galil Controller Model is " + reply);

                return reply;
            }
        }

        /// <summary>
        /// Query board for version info
        /// </summary>
        public override string ControllerVersion
        {

            get
            {
                byte[] cmd = { 0x12, 0x16, 0x0D };
                string reply = GalilWriteCommand(cmd);
                // Everything from the eighth character on is kept, so a reply of seven characters
                // or fewer is returned whole as the version.
                if (reply != null && reply != "No Reply" && reply.Length > 7)
                    reply = reply.Substring(7);
                _logger.LogInfo("Galil Controller Version is " + reply);

                return reply;
            }
        }

        /// <summary>
        /// Query board for serial number
        /// </summary>
        public override string ControllerSerialNumber
        {

            get
            {
                // MG and _BN are joined with no separator into MG_BN; the result is the text
                // before the colon, or null when no colon came back.
                return GalilCommand("MG", "_BN");
            }
        }
        #endregion

        #region property transducers

        /// <summary>
        /// Enable specified axis
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected bool EnableMotor(int axis)
        {
            // Returns the value last set through this class, not a fresh reading from the board.
            bool val = _motorEnabled[axis];
            return val;
        }

        /// <summary>
        /// Enable specified axis
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected void EnableMotor(int axis, bool value)
        {
            bool reply = false;
            // SH enables and MO disables; axis is zero-based here, so axis+1 addresses a single
            // letter, e.g. axis 0 sends SHA.
            if (value)
            {
                reply = GalilWriteCommand(axis + 1, "SH");
            }
            else
            {
                reply = GalilWriteCommand(axis + 1, "MO");
            }
            // The cached flags change only when the board acknowledged the command; a failed write
            // leaves them as they were.
            if (reply)
            {
                int lower, upper;

                GalilAxisRange(axis, out lower, out upper);

                for (int i = lower; i < upper; i++)
                {
                    _motorEnabled[i] = value;
                }
            }
        }
        #endregion



        #region MotionController Implementation
        #region Home Commant and Complete transducers
        /// <summary>
        /// Execute Board's Home command
        /// </summary>
        /// <returns>Success Status, true if acceptable response received</returns>
        public override MotionError Home(ExecutionMode mode)
        {
            string reply = "No Reply";

            // Four homed flags are cleared, matching the axis count of 4 passed to the base
            // constructor, so the axes count as unhomed until HomingComplete succeeds.
            Homed[0] = Homed[1] = Homed[2] = Homed[3] = false;
            // The name carries ",0", so the command sent is XQ#HOME,0, the same as running HOME on
            // thread 0 with the three-argument overload.
            if (GalilExecuteProgram("HOME,0", out reply))
            {
            // Homing stays set until HomingComplete clears it.
            Status |= MotionStatus.Homing;
            if (mode == ExecutionMode.Blocking)
            {
                Status |= MotionStatus.Synchronous;

                // The blocking wait pumps the Windows message loop every 100 ms and has no
                // timeout; it returns only once both Homing and Paused are clear.
                do
                {
                    Thread.Sleep(100);
                    Application.DoEvents();

                }
                while ((Status & MotionStatus.Homing) == MotionStatus.Homing
                    || (Status & MotionStatus.Paused) == MotionStatus.Paused);
                }
                return MotionError.NoError;
            }
            // A rejected XQ#HOME sets the Error flag and raises HomingFailed, and the homed flags
            // stay false.
            Status |= MotionStatus.Error;
            FireMotionError(this, new MotionEventArgs(_status, MotionError.HomingFailed));
            return  MotionError.HomingFailed;

        }


        /// <summary>
        /// Returns false while the board reports a running program (GalilBusy) or motion is paused;
        /// aborted or errored homing counts as finished without marking any axis homed.
        /// </summary>
        protected override bool HomingComplete()
        {
            if (GalilBusy || (Status & MotionStatus.Paused) == MotionStatus.Paused)
                return false;
            if ((Status & MotionStatus.Aborted) == MotionStatus.Aborted
                || (Status & MotionStatus.Error) == MotionStatus.Error)
                return true;

            // Success marks all four axes homed, clears Homing, and zeroes the DE and DP registers
            // on every axis.
            Homed[0] = Homed[1] = Homed[2] = Homed[3] = true;
            Status &= ~MotionStatus.Homing;

            // Axis 0 with a single value fills every slot, so this sends DE0,0,0,0, as traced
            // through the comma-list builder.
            GalilCommand(0, "DE", new object[] { 0.0 });
            GalilCommand(0, "DP", new object[] { 0.0 });

            return true;
        }

        #endregion

        #region Stop
        /// <summary>
        /// Stop specified axis, 0 is all axes
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public override MotionError Stop(int axis)
        {
            string reply = string.Empty;
            bool isStartSuccess = true;
            bool waitUntilDoneHoming = false;

            // During homing, the axis argument is ignored: ST is sent for axes 0 to 3, where 0
            // expands to STABCD and 1 to 3 give STA, STB and STC, and threads 0 to 3 are halted
            // with HX0 to HX3.
            if ((Status & MotionStatus.Homing) == MotionStatus.Homing)
            {
                GalilWriteCommand(0, "ST");
                GalilWriteCommand(1, "ST");
                GalilWriteCommand(2, "ST");
                GalilWriteCommand(3, "ST");

                GalilHaltProgram(0, out reply);
                GalilHaltProgram(1, out reply);
                GalilHaltProgram(2, out reply);
                GalilHaltProgram(3, out reply);

                // The results of the homing stop and halt commands are not checked, so a homing
                // stop always reports success unless a move stop also fails.
                isStartSuccess = true;

                waitUntilDoneHoming = true;
            }

            // While moving, only the requested axis is stopped; axis is one-based here, so 0 stops
            // every axis and 1 stops A.
            if ((Status & MotionStatus.Moving) == MotionStatus.Moving)
                isStartSuccess = GalilWriteCommand(axis, "ST");

            if (waitUntilDoneHoming)
            {
                // After a homing stop, the board's WAIT3 program is started and its reply is
                // ignored.
                GalilExecuteProgram("WAIT3", out reply);
            }

            if (!isStartSuccess)
                return MotionError.FailToStopMove;
            else
                return MotionError.NoError;
        }
        #endregion

        #region Move Command and Complete transducers
        /// <summary>
        /// Replacement move method
        /// </summary>
        /// <param name="MotionPoint"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public override MotionError Move(MotionPoint theGoal, ExecutionMode mode)
        {
            string goalString = "";

            // _currentGoal keeps the goal in user units; the copy made below is converted to steps
            // for the board.
            _currentGoal = new MotionPoint(theGoal);

            // clone MotionPoint to allow for converting to steps without affecting the actual goal
            MotionPoint goal = new MotionPoint(theGoal);
            string goalTypeString;

            switch (goal.Type)
            {
                case MotionType.Absolute:
                    // Only absolute moves need a homed controller; this path sets Error and
                    // returns without raising a motion error event, unlike an invalid motion type.
                    if (!IsHomed)
                    {
                        Status |= MotionStatus.Error;
                        return MotionError.AxisNotHomed;
                    }
                    goalTypeString = "PA";
                    break;
                case MotionType.Relative:
                    goalTypeString = "PR";
                    break;
                case MotionType.Jog:
                    goalTypeString = "JG";
                    break;
                default:
                    Status |= MotionStatus.Error;
                    FireMotionError(this, new MotionEventArgs(_status, MotionError.InvalidMotionType));
                    return MotionError.InvalidMotionType;
            }

            // The copy is converted in place through ref, so theGoal and _currentGoal keep their
            // user units.
            UnitsToSteps(ref goal);

            // Every value gets a trailing comma, so a relative goal of 100, -50, 0, 0 steps
            // becomes PR 100,-50,0,0, with the comma at the end.
            for (int i = 0; i < goal.Length; i++)
            {
                goalString += goal[i].ToString() + ",";
            }

            // goalString doubles as the out reply, so after this call it holds the board's reply
            // text, not the argument list.
            if (GalilWriteCommand(goalTypeString + " " + goalString + "", out goalString))
            {
                // 00 is axis 0, so this sends BGABCD and starts motion on every axis at once.
                if (GalilWriteCommand(00, "BG"))
                {
                    Status |= MotionStatus.Moving;
                    // The completion-event flag is reset for each started move.
                    _moveCompleteEventFired = false;

                    if (mode == ExecutionMode.Blocking)
                    {
                        Status |= MotionStatus.Synchronous;
                        // The blocking wait allows at most 600 polls of 50 ms, about 30 seconds,
                        // and returns NoError even if the move is still running at that point.
                        int delayCounter = 600;
                        bool completed = false;

                        while (!completed && delayCounter-- > 0)
                        {
                            // The loop only reads Status; Moving is cleared by the MoveComplete
                            // getter, so the wait ends early only if MoveComplete is read while
                            // the loop runs.
                            bool tmpComplete = (Status & MotionStatus.Moving) == MotionStatus.Moving;
                            bool isPaused = (Status & MotionStatus.Paused) == MotionStatus.Paused;
                            completed = !tmpComplete && !isPaused;
                            if (!completed)
                            {
                                Application.DoEvents();
                                Thread.Sleep(50);
                            }
                        }
                    }
                    return MotionError.NoError;
                }
                else
                    return MotionError.FailToStartMove;
            }

            return MotionError.ErrorSettingDestination;

        }

        public override bool MoveComplete
        {
            get
            {
                bool complete = true;
                // Each InMotion read is one serial query per axis, and the loop returns false at
                // the first axis still moving.
                for (int i = 0; i < Axes.Length; i++)
                {
                    if (InMotion[i])
                    {
                        return false;
                    }
                }

                // A pending pause or resume also keeps the move incomplete.
                if ( ((Status & MotionStatus.Paused) == MotionStatus.Paused) || ((Status & MotionStatus.Resume) == MotionStatus.Resume))
                    return false;

                // A true result clears Moving as a side effect, which is what ends a blocking Move
                // wait.
                Status &= ~MotionStatus.Moving;
                return complete;
            }
        }
        #endregion
        #endregion

        #region transducers
        protected MotorTypeEnum motorType(int axis)
        {
            // Reads MT with ? in this axis's slot, e.g. axis 1 sends MT,?,,, ; the reply is parsed
            // as a double first, so a decimal reply still converts, then it is rounded to an int
            // and cast to the enum.
            return (MotorTypeEnum)Convert.ToInt32(Convert.ToDouble(GalilRead(axis + 1, "MT")));

        }

        protected void motorType(int axis, MotorTypeEnum value)
        {
            // The enum's integer value fills only this axis's slot, e.g. axis 0 with value 2 sends
            // MT2,,,, .
            GalilCommaListCommand(axis + 1, "MT", Convert.ToInt32(value));
        }

        /// <summary>
        /// Query board for specified axis encoder position
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double encoder(int axis)
        {
            // using Tell Position because it gives latched position
            return Convert.ToDouble(GalilReadAlpha(axis + 1, "TP"));

        }

        /// <summary>
        /// Query board for specified axis position
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double position(int axis)
        {
            // FeedbackMode picks TP for encoder feedback and RP for every other mode; the reply,
            // read with an axis letter such as RPB for axis 1, is divided by UnitScaleFactor to
            // give configured units.
            string param = "RP";
            switch (FeedbackMode)
            {
                case PositionFeedbackUnits.Encoder:
                    param = "TP";
                    break;
                case PositionFeedbackUnits.StepCount:
                    param = "RP";
                    break;
                case PositionFeedbackUnits.Units_mm:
                    param = "RP";
                    break;
                case PositionFeedbackUnits.Units_inch:
                    param = "RP";
                    break;
                default:
                    param = "RP";
                    break;
            }

            //using Report position because it give static position when not moving
            return Convert.ToDouble(GalilReadAlpha(axis + 1, param)) / UnitScaleFactor(axis);
        }

        /// <summary>
        /// Set the position for this axis (UNTESTED)
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="val"></param>
        protected void position(int axis, double val)
        {
        }

        /// <summary>
        /// Query board for specified axis position that has been commanded
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double PositionCmnd(int axis)
        {
            // Reads PA with ? in this axis's slot and divides by the unit factor; the setter
            // multiplies by the same factor, so a set followed by a get round-trips in user units.
            return Convert.ToDouble(GalilRead(axis + 1, "PA")) / UnitScaleFactor(axis);

        }

        /// <summary>
        /// Set the position for this axis (UNTESTED)
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="val"></param>
        protected void PositionCmnd(int axis, double val)
        {
            // Only this axis's slot is filled, e.g. axis 0, val 10 and a factor of 200 send
            // PA2000,,,, .
            GalilCommaListCommand(axis + 1, "PA", val * UnitScaleFactor(axis));
        }
            

        /// <summary>
        /// Query board for specified axis velocity
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double velocity(int axis)
        {
            // The TV reply is multiplied by the encoder-unit factor and divided by the configured
            // factor, e.g. a reply of 1000 with factors 4 and 2 gives 2000.
            return Convert.ToDouble(GalilReadAlpha(axis + 1, "TV")) * UnitScaleFactor(axis, PositionFeedbackUnits.Encoder) / UnitScaleFactor(axis);
        }

        /// <summary>
        /// Query board for specified axis velocity that has been commanded
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double VelocityCmnd(int axis)
        {
            // SP is read as a comma-list query and divided by the unit factor, in the same way as
            // PA.
            return Convert.ToDouble(GalilRead(axis + 1, "SP")) / UnitScaleFactor(axis);
        }

        /// <summary>
        /// Set specified axis velocity
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="val"> Value in Steps to set</param>
        protected void VelocityCmnd(int axis, double val)
        {
            // Multiplied by the unit factor before sending, e.g. axis 2, val 5 and a factor of 100
            // send SP,,500,, .
            GalilCommaListCommand(axis + 1, "SP", val * UnitScaleFactor(axis));
        }

        /// <summary>
        /// Query board for specified axis acceleration
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double acceleration(int axis)
        {
            // AC follows the same read pattern as SP: a ? in the axis slot, and the reply divided
            // by the unit factor.
            return Convert.ToDouble(GalilRead(axis + 1, "AC")) / UnitScaleFactor(axis);
        }

        /// <summary>
        /// Query board for specified axis acceleration
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="val"> Value in Steps to set</param>
        /// <returns></returns>
        protected void acceleration(int axis, double val)
        {
            // Scaled into board units before sending, so the acceleration getter returns the same
            // user value.
            GalilCommaListCommand(axis + 1, "AC", val * UnitScaleFactor(axis));
        }

        /// <summary>
        /// Set the position for this axis
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double deceleration(int axis)
        {
            // DC is read and scaled exactly like AC.
            return Convert.ToDouble(GalilRead(axis + 1, "DC")) / UnitScaleFactor(axis);
        }
        /// <summary>
        /// Set the position for this axis
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="val"> Value in Steps to set</param>
        protected void deceleration(int axis, double val)
        {
            // Scaled into board units before sending, as for AC.
            GalilCommaListCommand(axis + 1, "DC", val * UnitScaleFactor(axis));
        }

        /// <summary>
        /// Read Torque Limit for specified axis
        /// NOTE: unit's are unknown
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected double torqueLimit(int axis)
        {
            // TL is read without any unit scaling, so the value is passed through as the board
            // reports it.
            return Convert.ToDouble(GalilRead(axis + 1, "TL"));
        }

        /// <summary>
        /// Set Torque Limit for specified axis
        /// NOTE: unit's are unknown
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        protected void torqueLimit(int axis, double val)
        {
            // Sent unscaled, mirroring the getter.
            GalilCommaListCommand(axis + 1, "TL", val);
        }

        protected double GalilMStepPerStep(int axis)
        {
            // The axis letter is appended directly, e.g. axis 0 sends MG_YAA; the setter writes YA
            // as a comma list instead.
            return Convert.ToDouble(GalilReadAlpha(axis + 1, "MG_YA"));
        }

        protected void GalilMStepPerStep(int axis, double val)
        {
            GalilCommaListCommand(axis + 1, "YA", val);
        }

        protected double GalilStepsPerRev(int axis)
        {
            // Read with an axis letter, e.g. MG_YBB for axis 1, and not scaled.
            string reply = GalilReadAlpha(axis + 1, "MG_YB");
            return Convert.ToDouble(reply);
        }

        protected void GalilStepsPerRev(int axis, double val)
        {
            // Written unscaled into this axis's slot of the YB list.
            GalilCommaListCommand(axis + 1, "YB", val);
        }

        protected double GalilEncoderCountsPerRev(int axis)
        {
            // Read with an axis letter, e.g. MG_YCC for axis 2.
            string reply = GalilReadAlpha(axis + 1, "MG_YC");
            return Convert.ToDouble(reply);
        }

        protected void GalilEncoderCountsPerRev(int axis, double val)
        {
            // Written unscaled into this axis's slot of the YC list.
            GalilCommaListCommand(axis + 1, "YC", val);
        }

        protected bool inMotion(int axis)
        {
            // The axis counts as moving when the MG_BG reply rounds to 1; a failed parse is logged
            // and reads as not moving.
            return GalilReadBoolCmd(axis + 1, "MG_BG", 1);
        }

        protected bool forwardLimit(int axis)
        {
            // True when the MG_LF reply rounds to 0.
            return GalilReadBoolCmd(axis + 1, "MG_LF", 0);
        }

        protected bool reverseLimit(int axis)
        {
            // True when the MG_LR reply rounds to 0, the same convention as the forward switch.
            return GalilReadBoolCmd(axis + 1, "MG_LR", 0);
        }

        protected double forwardSoftLimit(int axis)
        {
            // FL is read with ? in the axis slot and divided by the unit factor.
            return Convert.ToDouble(GalilRead(axis + 1, "FL")) / UnitScaleFactor(axis);
        }

        protected void forwardSoftLimit(int axis, double val)
        {
            // The limit is converted from user units to board units before it is written into this
            // axis's slot.
            val *= UnitScaleFactor(axis);
            GalilCommaListCommand(axis + 1, "FL", val);
        }

        protected double reverseSoftLimit(int axis)
        {
            // BL is read and scaled like FL.
            return Convert.ToDouble(GalilRead(axis + 1, "BL")) / UnitScaleFactor(axis);
        }

        protected void reverseSoftLimit(int axis, double val)
        {
            // The limit is converted to board units before sending, as for FL.
            val *= UnitScaleFactor(axis);
            GalilCommaListCommand(axis + 1, "BL", val);
        }
       #endregion

        #region Controller property transducers

        /// <summary>
        /// get Last hardware error reading from controller
        /// </summary>
        public override string LastError
        {


            get
            {
                // Sends TC1 and returns the text before the colon, or null when the board did not
                // answer with a colon.
                return GalilCommand("TC", "1");
            }
        }

        #endregion
        
        #region helper methods

        /// <summary>
        /// Helper method for builing galil command/fetch for an Axis by specifying a
        /// single value to apply to all, or through a list of comma seperated values
        /// or a specified single argument for a specific axis.
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected string GalilBuildCommaArgList(int axis, object[] args)
        {
            // For axis 0, each slot takes the matching arg and the last arg repeats for the
            // remaining axes; for axis n, only slot n-1 gets args[0]. With four axes, axis 0 and
            // {1,2} give 1,2,2,2, and axis 3 and {"?"} give ,,?,, . Null args give an empty
            // string, and axis must be between 0 and Axes.Length.
            string argument = "";
            int i;
            if (args != null)
            {
                int argCount;
                string[] argStr = new string[Axes.Length];
                argCount = args.Length;

                for (i = 0; i < Axes.Length; i++)
                {
                    argStr[i] = "";
                }

                //if all axis selected, send commands to set them all
                if (axis == 0)
                {
                    for (i = 0; i < Axes.Length; i++)
                    {
                        if (i < argCount)
                            argStr[i] = Convert.ToString((args[i]));
                        else
                            argStr[i] = Convert.ToString((args[argCount - 1]));
                    }

                }
                else
                {
                    argStr[axis - 1] = Convert.ToString((args[0]));
                }

                for (i = 0; i < Axes.Length; i++)
                {
                    argument += argStr[i] + ",";
                }
            }
            return argument;
        }

        protected string GalilBuildCommaArgList(int axis, string arg)
        {
            // Wraps a single string so that axis 0 puts it in every slot.
            object[] args = { arg };
            return GalilBuildCommaArgList(axis, args);
        }

        protected string GalilCommand(string cmd, string args)
        {
            // cmd and args are joined with no separator; the result is the reply text before the
            // colon, or null on failure.
            string argument = "Error";

            if (GalilWriteCommand(cmd + args, out argument))
                return argument;
            else
                return null;
        }

        protected object[] GalilCommand(int axis, string cmd, string argList)
        {
            string argument;
            bool issuccess = false;
            object[] retrievedValues;
            char[] delimit = { ',' };
            // The reply is split on commas into strings; on failure the result is a single 0.0, so
            // callers always get at least one element.
            issuccess = GalilWriteCommand(cmd + argList, out argument);
            if (issuccess)
            {
                retrievedValues = argument.Split(delimit);
            }
            else
            {
                retrievedValues = new object[] { 0.0 };
            }
            return retrievedValues;
        }

        protected object[] GalilCommand(int axis, string cmd, object[] args)
        {
            // Formats args into a comma list with the same slot rules as GalilBuildCommaArgList,
            // then sends it appended to cmd.
            int i;
            string argument = "";
            if (args != null)
            {
                int argCount;
                string[] argStr = new string[Axes.Length];
                argCount = args.Length;

                for (i = 0; i < Axes.Length; i++)
                {
                    argStr[i] = "";
                }

                //if all axis selected, send commands to set them all
                if (axis == 0)
                {
                    for (i = 0; i < Axes.Length; i++)
                    {
                        if (i < argCount)
                            argStr[i] = Convert.ToString(args[i]);
                        else
                            argStr[i] = Convert.ToString(args[argCount - 1]);
                    }

                }
                else
                {
                    argStr[axis - 1] = Convert.ToString((args[0]));
                }

                for (i = 0; i < Axes.Length; i++)
                {
                    argument += argStr[i] + ",";
                }
            }
            return GalilCommand(axis, cmd, argument);
        }

        protected object[] GalilCommand(int axis, string cmd)
        {
            // Uses axis letters instead of a comma list, e.g. axis 0 appends ABCD.
            string axisArgs = GalilAxisArgument(axis);
            return GalilCommand(axis, cmd, axisArgs);
        }
        protected string GalilCommaListCommand(int axis, string cmd, object value)
        {
            // The value is converted to text once, and axis 0 copies it to every slot, e.g. AC
            // with 5000 sends AC5000,5000,5000,5000, .
            string argument = GalilBuildCommaArgList(axis, Convert.ToString(value));
            return GalilCommand(cmd, argument);
        }

        protected string GalilAxisArgument(int axis, bool addSpace)
        {
            string args = "";
            int i, lower, upper;
            // Axis is one-based: 0 yields every letter from A (ABCD for four axes) and n yields
            // the single nth letter, e.g. 2 gives B.
            GalilAxisRange(axis, out lower, out upper);

            for (i = lower; i < upper; i++)
            {
                args += Convert.ToString(Convert.ToChar(65 + i));
            }
            return args;
        }
        protected string GalilAxisArgument(int axis)
        {
            return GalilAxisArgument(axis, false);
        }
        protected string GalilRead(int axis, string cmd)
        {
            // Puts ? in the chosen comma slot, or in every slot for axis 0.
            string axisArgs = GalilBuildCommaArgList(axis, "?");
            return GalilCommand(cmd, axisArgs);
        }

        protected string GalilReadAlpha(int axis, string cmd)
        {
            // Appends axis letters, e.g. TP for axis 2 sends TPB.
            string axisArgs = GalilAxisArgument(axis);
            return GalilCommand(cmd, axisArgs);
        }

        protected bool GalilReadBoolCmd(int axis, string cmd)
        {
            // By default, a reply of 0 counts as true.
            return GalilReadBoolCmd(axis, cmd, 0);
        }

        protected bool GalilReadBoolCmd(int axis, string cmd, int trueVal)
        {
            // retVal starts false, so any exception from the query or the parse is logged and
            // returned as false rather than thrown.
            bool retVal = false;
            int inMotion;
            string reply = "";
            try
            {
                reply = GalilReadAlpha(axis, cmd);
                inMotion = Convert.ToInt32(Convert.ToDouble(reply));
                if (inMotion == trueVal)
                    retVal = true;
                else
                    retVal = false;
            }
            catch (Exception ex)
            {
                _logger.LogWarning("GalilReadBoolCmd: Exception " + ex.Message);
                _logger.LogWarning("Tried to convert " + reply + " to Integer");
            }
            return retVal;
        }

        protected bool GalilWriteCommand(int axis, string cmd)
        {
            String argument;
            // Axis letters are appended, e.g. ST with axis 2 sends STB; the reply is discarded and
            // only acceptance is returned.
            string args = GalilAxisArgument(axis);
            return GalilWriteCommand(cmd + args, out argument);
        }

        protected bool GalilWriteCommand(int axis, string cmd, object value)
        {
            String argument;

            // The letters and the value are joined with no separator, e.g. axis 1 with value 3
            // gives cmd followed by A3.
            string args = GalilAxisArgument(axis) + value.ToString();
            return GalilWriteCommand(cmd + args, out argument);
        }

        /// <summary>
        /// Private subroutine which sends a command to the Galil board
        /// </summary>
        /// <param name = "cmd">Command to send to the controller</param>
        /// <param name = "reply">Response from the controller</param>
        /// <returns>Success status</returns>
        private bool GalilWriteCommand(string cmd, out string reply)
        {
            int retryAttempts = 3;
            bool result = false;
            reply = "No Reply";
            _logger.LogInfo("Enter GalilWriteCommand with " + cmd);

            // A missing or closed port fails at once and leaves reply as No Reply.
            if (_serialPort == null || !_serialPort.IsConnected)
            {
                _logger.LogError("Unable to write " + cmd + ". Serial Port not connected");
                return false;
            }
            _logger.LogInfo("Command = " + cmd);
            do
            {
                // A reply still waiting from an earlier command is read first so that it is not
                // taken as the answer to this one.
                if (_serialPort.ReplyAvailable)
                {
                    reply = _serialPort.GetReply(true);
                }
                try
                {
                    // If SendCmd throws, the exception is logged and reply keeps its previous
                    // value: No Reply or the reply drained above.
                    reply = _serialPort.SendCmd(cmd, "\r", ":", 10000);
                }
                catch (Exception e)
                {
                    _logger.LogError("Exception " + e.Message + " Sending command " + cmd + " to Galil Board");
                }
                // Acceptance means a colon appears anywhere in the reply.
                result = reply.Contains(":");

                // A one-character reply is logged as carrying no data besides the acknowledgement.
                if (reply.Length == 1)
                {
                    _logger.LogWarning("Reply to " + cmd + " just contained :");
                }

                retryAttempts--;
            } while (!result && retryAttempts > 0);
            _logger.LogInfo("Reply = " + reply);

            // The reply is cut at its first colon, e.g. 12.5: becomes 12.5; a reply with no colon,
            // such as No Reply, is returned whole.
            int loc = reply.IndexOf(':');
            if (loc >= 0 && loc < reply.Length)
            {
                reply = reply.Substring(0, loc);
            }

            _logger.LogInfo("Exit GalilWriteCommand with " + cmd);
            return result;
        }

        private string GalilWriteCommand(byte[] cmd)
        {
            // Up to three sends are made, each waiting 1000 ms, until a reply containing a colon
            // arrives; unlike the string overload, this one returns the whole reply with the
            // colon, or No Reply, or Not Connected when no port is open.
            int retryAttempts = 3;
            bool result = false;
            string reply = "No Reply";

            if (_serialPort == null || !_serialPort.IsConnected)
            {
                _logger.LogError("Unable to write " + cmd + ". Serial Port not connected");
                return "Not Connected";
            }
            _logger.LogInfo("Command = " + cmd);
            do
            {
                try
                {
                    reply = _serialPort.SendCmd(cmd, 1000);
                }
                catch (Exception e)
                {
                    _logger.LogError("Exception e " + e.Message + " Sending " + cmd + " to Galil Board");
                }
                result = reply.Contains(":");
                retryAttempts--;
            } while (!result && retryAttempts > 0);
            _logger.LogInfo("Reply = " + reply);

            if (result)
                return reply;

            return "No Reply";
        }

        private bool GalilExecuteProgram(string programName, int thread, out string reply)
        {

            // Sends XQ# followed by the label and the thread, e.g. INIT on thread 1 sends
            // XQ#INIT,1.
            return GalilWriteCommand("XQ#" + programName + "," + thread, out reply);
        }

        private bool GalilHaltProgram(int thread, out string reply)
        {
            // HX followed by the thread number, e.g. HX2.
            return GalilWriteCommand("HX" + thread, out reply);
        }

        private bool GalilExecuteProgram(string programName, out string reply)
        {

            // No thread number is appended, so the board's default thread is used.
            return GalilWriteCommand("XQ#" + programName, out reply);
        }

        private bool GalilDownloadProgram(string ProgramName, string[] ProgramContent)
        {
           string cmd;
            string Reply;
            // Locked records whether any line was answered with a question mark; a single one
            // makes the whole download return false.
            bool Locked = false;

            // _serialPort must be non-null when this is called.
            if (!_serialPort.IsConnected) return false;

            // The header with the label is sent first, then each program line as its own send.
            cmd = "DL\r#" + ProgramName + "\r";
            Reply = _serialPort.SendCmd(cmd, 1000);
            foreach (string line in ProgramContent)
            {
                Reply = _serialPort.SendCmd(line, 1000);
                if (Reply.Contains("?"))
                {
                    Locked = true;
                }
            }

            // The final single character closes the download, and only the reply to it decides
            // Success; the TC1 reply that follows is ignored.
            cmd = "\u001A";
            Reply = _serialPort.SendCmd(cmd, 1000);
            bool Success = Reply.Contains(":");
            Reply = _serialPort.SendCmd("TC1\r", 1000);
            if (Locked)
                return false;
            else
                return Success;
        }

        public bool GalilDownloadProgram(string ProgramContent)
        {
            string cmd;
            string Reply;
            bool Locked = false;

           // _serialPort must be non-null when this is called, as in the other download overload.
           if (!_serialPort.IsConnected) return false;

           // The whole program goes in one DL send ending with a backslash, with up to 10 s to
           // answer; the retry and reply trimming of GalilWriteCommand are bypassed.
           cmd = "DL;" + ProgramContent + "\\";
           Reply = _serialPort.SendCmd(cmd, 10000);
           if (!Reply.Contains(":")) return false;
           // BP is sent only after the download was acknowledged; a reply without a colon at
           // either step returns false.
           Reply = _serialPort.SendCmd("BP", 12000);
           if (!Reply.Contains(":")) return false;
           return true;
        }
        protected bool GalilBusy
        {
            get
            {
                // busy starts true, so a missing reply reads as busy, and HomingComplete keeps
                // waiting instead of finishing early.
                bool busy = true;
                string reply = GalilCommand("TB", "?");
                if (reply != null)
                {
                    Int16 stat = Convert.ToInt16(reply);
                    // Bit 0x80 of the TB reply decides, e.g. 161 & 0x80 = 128 means busy and 33 &
                    // 0x80 = 0 means idle.
                    busy = ((stat & 0x80) == 0x80);
                }
                return busy;
            }

        }

        /// <summary>
        /// Determine upper and lower bounds of an axis when 0 is passed to specify all
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="strt"></param>
        /// <param name="stop"></param>
        protected void GalilAxisRange(int axis, out int strt, out int stop)
        {

            // Axis is one-based and the range is half-open: 0 gives 0 to Axes.Length, and n gives
            // n-1 to n, e.g. 2 gives 1 to 2.
            if (axis == 0)
            {
                strt = 0;
                stop = Axes.Length;
            }
            else
            {
                strt = axis - 1;
                stop = axis;
            }
            _logger.LogInfo("axis " + axis + "- strt= " + strt + " stop=" + stop);
        }

        #endregion
        #region
        public override int ReadInputPort(int which)
        {
            int val = 0;
            string reply;

            // Sends TI followed by the port number; an empty or failed reply gives 0, and a
            // non-numeric reply throws FormatException.
            if (GalilWriteCommand("TI" + which, out reply))
            {
                if (reply.Length > 0)
                {
                    val = Convert.ToInt32(reply);
                }
            }
            else
            {
                _logger.LogError("Error reading Galil Input Port " + which);

            }
            return val;
        }

        public override int WriteOutputPort(int which, int value)
        {
            int retVal = 0;
            string reply;

            string strSetting;

            // Ports come in pairs, and each pair picks one position in the OP comma list: 0-1
            // first, 2-3 second, up to 8-9 fifth. For example, which 3 and value 12 send OP,12;
            // any other number throws.
            switch (which)
            {
                case 0:
                case 1:
                    strSetting = "";
                    break;

                case 2:
                case 3:
                    strSetting = ",";
                    break;

                case 4:
                case 5:
                    strSetting = ",,";
                    break;

                case 6:
                case 7:
                    strSetting = ",,,";
                    break;

                case 8:
                case 9:
                    strSetting = ",,,,";
                    break;

                default:
                    throw new Exception("Attempt to write Unknown Port " + which);

            }

            //NOTE: you do not want too many / quick output commands
            //to the controller in short sequence so that it has time to settle before being queried again.
            if (GalilWriteCommand("OP" + strSetting + value, out reply))
            {
                // A non-empty reply is parsed as the return value; an empty one leaves 0.
                if (reply.Length > 0)
                {
                    retVal = Convert.ToInt32(reply);
                }
            }
            else
            {
                _logger.LogWarning("Error writing Galil Output Port " + which);

            }
            return retVal;
        }

        public override bool ReadDigitalInput(int which)
        {
            String reply;
            bool retVal = false;
            // Only inputs 0 to 8 are queried; any other number returns false without contacting
            // the board.
            if (which < 0 | which > 8) return false;

            String cmd = "MG@IN[" + which + "]";

            if (GalilWriteCommand(cmd, out reply))
            {
                if (reply.Length > 0)
                {
                    // Any non-zero numeric reply reads as on, e.g. 1.0000 gives true.
                    double result = Convert.ToDouble(reply);
                    retVal = (result == 0) ? false : true;
                }
            }
            else
            {
                _logger.LogWarning("Unable to read digitial input bit " + which);
            }
            return retVal;
        }

        public override int WriteDigitalOutput(int which, bool onOff)
        {
            //NOTE: you do not want too many / quick output commands
            //to the controller in short sequence so that it has time to settle before being queried again.
            string cmdOnOff = (onOff == true) ? "SB" : "CB";
            String reply;

            // SB sets and CB clears the bit, e.g. bit 5 on sends SB5; the result is 0 on
            // acceptance and -1 otherwise.
            if (GalilWriteCommand(cmdOnOff + which, out reply))
            {
                return 0;
            }

            _logger.LogWarning("Unable to " + ((onOff) ? ("set") : ("clear")) + " digitial output bit " + which);
            return -1;
        }
        #endregion

        #region Galil Program Control Functionality

        public bool GalilSetVariable(string variable, object value)
        {

            // Sends name=value, e.g. speed=2.5; a null value throws here before anything is sent.
            var cmd = variable + "=" + value.ToString();
            _logger.LogInfo("GalilSetVariable: " + variable + " to " + value.ToString());

            string reply;
            return GalilWriteCommand(cmd, out reply);

        }

        public bool GalilGetVariable(string variable, out object value)
        {
            var cmd = "MG" + variable;
            string reply;
            // Sends MG plus the name; value gets the text before the colon, or No Reply when the
            // write fails.
            bool rc = GalilWriteCommand(cmd, out reply);
            value = reply.ToString();
            _logger.LogInfo("GalilGetVariable: " + variable + " = " + value.ToString());
            return rc;
        }

        public override bool ExecuteProgram(string program, int thread)
        {
            _logger.LogInfo("GalilExecuteProgram: " + program + ", thread " + thread);
            string reply;
            // The reply is dropped, and only acceptance of the XQ# command is returned.
            return GalilExecuteProgram(program, thread, out reply);
        }

        public override bool ExecutingProgram()
        {
            // A program counts as running while GalilBusy is true, which includes the case where
            // TB gets no reply.
            return GalilBusy;
        }

        public override bool HaltProgramExecution(int thread)
        {
            _logger.LogInfo("GalilHaltProgram: " + thread);
            string reply;
            // Only acceptance of the HX command is returned.
            return GalilHaltProgram(thread, out reply);
        }

        public override bool SetVariable(string variable, object value)
        {
            return GalilSetVariable(variable, value);
        }

        public override bool GetVariable(string variable, out object value)
        {
            return GalilGetVariable(variable, out value);
        }

        #endregion

        #region Galil Program Versioning
        public string ReadGalilProgramFile()
        {
            string lstrProgram = string.Empty;
            try
            {
                // galil.txt is opened relative to the current working directory; any failure,
                // including a missing file, yields an empty string.
                using (StreamReader oStreamReader = new StreamReader("galil.txt"))
                {
                    // Read the contents of the file
                    lstrProgram = oStreamReader.ReadToEnd();
                    oStreamReader.Close();
                }
            }
            catch (Exception)
            {

            }

            return lstrProgram;
        }

        //
        // Check version of galil program and download the local program when it differs
        public override void CheckProgramVersion()
        {
            // An empty or missing galil.txt ends the check without touching the board.
            string source = ReadGalilProgramFile();
            if (string.IsNullOrEmpty(source)) return;
        
            string[] contents = source.Split(new[]{"\r\n", "\r", "\n"},StringSplitOptions.RemoveEmptyEntries);
            if (0 == contents.Length) return;

            string lstrReply = string.Empty;
            // LL lists the program stored on the board; its first non-blank line is compared with
            // the file's first non-blank line.
            GalilWriteCommand("LL", out lstrReply);

            // Blank lines are dropped, so the first element is the first line of the listing that
            // has text.
            string[] controllerContents = lstrReply.Split(new[] { "\r\n","\r\n:", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (0 == controllerContents.Length) return;

            float f1 = -1;
            float f2 = -2;

            // The version is parsed from the fifth character onward, e.g. a first line whose text
            // after four characters is 2.3 yields 2.3. A line shorter than four characters throws
            // from Substring, and a non-numeric remainder ends the check quietly.
            if (!float.TryParse(contents[0].Substring(4).Trim(), out f1) )
                return;
            if (!float.TryParse(controllerContents[0].Substring(4).Trim(), out f2))
                return;

            // Any difference between the two versions starts a download, not only a higher version
            // in the file.
            if (f1 != f2)
            {
                GalilFirmwareUpdateForm FormGalilUpdate = new GalilFirmwareUpdateForm();
                FormGalilUpdate.StartPosition = FormStartPosition.CenterScreen;
                try
                { //strip comments. Galil chokes on lines in DL with comments
                    string line = string.Empty;
                    StringBuilder prog = new StringBuilder();
                    int loc = -1;
                    // Lines starting with an apostrophe, // or REM are skipped. Trailing comments
                    // are cut at the last ' and then at the last // until none remains past the
                    // first character, e.g. SP 1000 'speed becomes SP 1000.
                    foreach (string ln in contents)
                    {
                        line = ln.Trim();
                        if (string.IsNullOrEmpty(line) || line[0] == '\'' || line.IndexOf("//") == 0 || line.IndexOf("REM") == 0)
                            continue;
                        do
                        {
                            loc = line.LastIndexOf('\'');
                            if (loc > 0)
                                line = line.Substring(0, loc);
                        } while (loc > 0);
                        line = line.Trim();

                        do
                        {
                            loc = line.LastIndexOf("//");
                            if (loc > 0)
                                line = line.Substring(0, loc);
                        } while (loc > 0);
                        line = line.Trim();
                        if (!string.IsNullOrEmpty(line))
                            prog.Append(line + "\r\n");
                    }
                    // The stripped program is joined with CRLF line ends and sent in one DL
                    // through the public overload.
                    string program = prog.ToString();
                    // The download result is not checked, so a refused download leaves the board's
                    // old program with no message.
                    GalilDownloadProgram(program);
                }
                catch (Exception ex)
                {
                    // Exceptions from stripping or downloading are shown in a message box rather
                    // than thrown to the caller.
                    MessageBox.Show(ex.Message, "Galil Program Version Check Failed");
                }

            }
        }
        #endregion
    }
}
#pragma warning restore 1591, 0067
