/*
 * Drives a four-axis E220 motion controller with an optional robotic shuttle, and checks
 * instrument interlocks before each move. Connect applies default axis settings when no
 * configuration file was loaded, creates the eShuttleControl and seeds the shuttle-related points,
 * then reads stored Center and Autoload positions from instrument flash. Move and Home wrap the
 * base motion with shuttle handling: a goal whose name does not contain "Shuttle" first closes an
 * open shuttle, while a goal whose name does contain it moves the axes and then issues an open or
 * close command. The _shuttleMove flag, shared by Move, Home, MoveComplete and HomingComplete,
 * keeps completion false while a shuttle command runs. InstrumentStatusCheck polls faults, pauses
 * motion and refreshes the side-door flag that the shuttle reads.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using TalvoTor;
using BitFactory.Logging;
using ScriptEngine;
using Utilities; 

namespace WelriNia {
    /// <summary>
    /// Realization of the Motion Controller class for a Galil DMC 2143
    /// </summary>
    /// 

    [Serializable]
    public class E220_Motion : Galil_DMC_2143 {

        #region Private Members

        /// <summary>
        /// Per-axis offsets, in the same units as the point coordinates, added to each flash byte
        /// after it is divided by ten; a stored byte of 50 on axis 0 reads back as 5.0 + 39.9 =
        /// 44.9.
        /// </summary>
        protected static readonly double[] CenterOffsets = new double[] {39.9,55.9, -85.1, -10.1};
        /// <summary>
        /// Same encoding for the Autoload Position: a byte of 20 on axis 2 reads back as 2.0 - 20.1
        /// = -18.1.
        /// </summary>
        protected static readonly double[] AutoloadOffsets = new double[] { 59.9, -0.1, -20.1, -5.1};
       
        protected InstrumentControl _theInstrument = null;
        /// <summary>
        /// Set once the Center Position has been loaded from flash; after that GetE220FlashValues
        /// returns at once, so flash is read at most once per object.
        /// </summary>
        protected bool _gotCenterPos = false;
        protected bool _moveCompleteInstalled = false;

        /// <summary>
        /// True while a shuttle command is being issued; MoveComplete and HomingComplete report not
        /// finished while it is set.
        /// </summary>
        protected bool _shuttleMove = false;
        /// <summary>
        /// Cached side-door state, refreshed only by getSideDoorOpened during InstrumentStatusCheck
        /// and read by eShuttleControl through SideDoorOpened.
        /// </summary>
        protected bool _sideDoorOpened = false;

        /// <summary>
        /// Latched when the fourth axis position exceeds 15, so the degas pump is switched off when
        /// that limit is crossed.
        /// </summary>
        protected bool _zPrimeTooHighForDegas = false;
        protected bool _prevzPrimeTooHighForDegas = false;

        protected MotionStatus _previousStatus = MotionStatus.Normal;

        protected bool _doorLocked = false;
        #endregion

        public E220_Motion() : base("E220_Motion",false) {
            ObjectType = "E220_Motion";
        }

        public E220_Motion(string configFile, bool autoLoad) : base(configFile, autoLoad) {
            ObjectType = "E220_Motion";
        }
        public E220_Motion(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) {
            ObjectType = "E220_Motion";
        }

        ~E220_Motion() {
            if (HelpUtility.DesignMode) return;
            if (_moveCompleteInstalled) {
                _moveCompleteInstalled = false;
            }
        }

        #region Public Members

        public override Utilities.FactoryClass Create(string Name) {
            return new E220_Motion(Name,false);
        }

        /// <summary>
        /// Applies built-in defaults for the four axes only when connected and no configuration
        /// file supplied them, so values from a loaded file are kept. It also registers the step
        /// error used for the second water-tank fault. Returns false in design mode without
        /// touching anything, and true otherwise.
        /// </summary>
        protected virtual Boolean InitializeE220Series() {
            if (HelpUtility.DesignMode) return false; 
            
            InstrumentErrorClass.WaterTank2Fault = new genericStepError("JalreNo", 4u, "Instrument is not Docked");
            if (!_configurationFileLoaded && _isConnected) {
                StepsPerRev.Copy(new double[] { 200, 200, 200, 200 });
                MicroStepsPerStep.Copy(new double[] { 64, 64, 64, 64 });
                EncoderCountsPerMM.Copy(new double[] { 39.37, 39.37, 39.37, 39.37 });
                EncoderCountsPerRev.Copy(new double[] { 1, 1, 1, 1 });
                MMPerRev.Copy(new double[] { 5.08, 5.08, 5.08, 5.08 });

                ForwardSoftLimit.Copy(new double[] { 100, 100.0, 0.5, 116 });
                ReverseSoftLimit.Copy(new double[] { -0.5, -0.5, -95, 1.5 });
                TorqueLimit.Copy(new double[] { 7.5, 7.5, 7.5, 7.5 });
                VelocityCommand.Copy(new double[] { 15, 15, 11, 11 });
                Acceleration.Copy(new double[] { 75.0, 75.0, 75.0, 75.0 });
                Deceleration.Copy(new double[] { 650.0, 75.0, 75.0, 75.0 });

            }
            if (!_moveCompleteInstalled) {
                _moveCompleteInstalled = true;
            }
            return true;
        }
        /// <summary>
        /// Adds an Autoload Position with default coordinates when a shuttle is present, and sets
        /// Open Shuttle and Close Shuttle to that same entry, so shuttle goals move the axes to the
        /// autoload location before the shuttle acts. Existing entries are left as they are.
        /// </summary>
        public virtual void InitializeRoboticE() {
            if (_theShuttle != null && _theShuttle.HasShuttle && PointList != null) {
                if (!PointList.ContainsKey("Autoload Position")) PointList.Add("Autoload Position", new MotionPoint("Autoload Position", new double[4] { 65, 0.5, -3, 2 }));
                if (!PointList.ContainsKey("Close Shuttle")) PointList.Add("Close Shuttle", PointList["Autoload Position"]);
                if (!PointList.ContainsKey("Open Shuttle")) PointList.Add("Open Shuttle", PointList["Autoload Position"]);
            }
        }

        /// <summary>
        /// Order matters: defaults are applied before the shuttle is created, the shuttle must
        /// exist before InitializeRoboticE checks HasShuttle, and the points must exist before
        /// flash values overwrite them. The shuttle gets whatever instrument is set at this point;
        /// SetInstrument forwards one attached later.
        /// </summary>
        public override bool Connect(string portName) {
            bool rc;
            rc = base.Connect(portName);
            if (!rc) return rc;
            InitializeE220Series();
            if (Connected) {
                 _theShuttle = new eShuttleControl(this, _theInstrument);

                InitializeRoboticE();

                GetE220FlashValues(null);
            }
            return rc;
        }
        protected void OnMotionEvent(Object sender, MotionEventArgs coords) {
            if (((uint)coords.Status & (uint)MotionStatus.InMotion) != (uint)MotionStatus.InMotion) {
                if (_theInstrument != null && !_theInstrument.DoorLight) {
                }
            }
        }

        /// <summary>
        /// Adds three instrument interlocks to the base check, read as bit flags from the last
        /// instrument error code. Each set bit logs its own reason, so one query can log several
        /// messages. With no instrument attached, only the base result counts.
        /// </summary>
        public override bool IsSafeToMove {
            get {
                bool rc = base.IsSafeToMove;
                if (_theInstrument == null) return rc;
                InstrumentErrorNumber iCode = _theInstrument.LastInstrumentErrorCode;
                if (((uint)iCode & (uint)InstrumentErrorNumber.DoorOpenFault) == (uint)InstrumentErrorNumber.DoorOpenFault) {
                    _logger.LogError("Cannot Move: Door Open Fault");
                    rc = false;
                }

                if (((uint)iCode & (uint)InstrumentErrorNumber.WaterTank1Fault) == (uint)InstrumentErrorNumber.WaterTank1Fault) {
                    _logger.LogError("Cannot Move: Water tank is not in place");
                    rc = false;
                }

                if (((uint)iCode & (uint)InstrumentErrorNumber.SideDoorInterlockFault) == (uint)InstrumentErrorNumber.SideDoorInterlockFault) {
                    _logger.LogError("Cannot Move: Side Door Not Closed and not docked");
                    rc = false;
                }

                return rc;
            }
        }

        /// <summary>
        /// Goal names containing "Shuttle" take the shuttle path. Any other goal first closes an
        /// open shuttle, polling every 50 ms up to 600 times (about 30 s) before giving up with
        /// ShuttleError.
        /// </summary>
        public override MotionError Move(string name, ExecutionMode mode) {
            MotionError rc = MotionError.None;
            if (!IsSafeToMove) {
                Status |= MotionStatus.Error;
                return MotionError.SafetyFault;
            }
            _logger.LogStatus("Call Move with Goal " + name);
            bool shuttleMove = name.Contains("Shuttle");
            int count = 0;
            
            if (!shuttleMove && _theShuttle != null && _theShuttle.HasShuttle && _theShuttle.IsOpened) {
                CompoundMove = true;
                _shuttleMove = true;
                _theShuttle.Command(ShuttleControl.shuttleCmd.CLOSE);
                
                count = 600;
                while (_theShuttle.IsOpened && count-- > 0) Thread.Sleep(50);
                _shuttleMove = false;
                // count ends at -1 only when the loop used up its budget with the shuttle still
                // open.
                if (count < 0) {
                    Status |= MotionStatus.Error;
                    return MotionError.ShuttleError;
                }
            }
            else if (shuttleMove) {
                // The axes move to the shuttle point first; the motion-complete event is ignored
                // so that the compound move is not reported as finished before the shuttle acts.
                _ignoreMotionCompleteEvent = true;
                CompoundMove = true;
                
            }
            rc = base.Move(name, mode);
            if (rc != MotionError.None) {
                Status |= MotionStatus.Error;
                return rc;
            }
            if (shuttleMove) {
                if (!_theShuttle.HasShuttle) {
                    Status |= MotionStatus.Error;
                    return rc;
                }

                // Can't use blocking call because we want to return and wait for the motion complete.
                while (!MoveComplete) {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                _ignoreMotionCompleteEvent = false;
                // Raising _shuttleMove makes MoveComplete false for the length of the open or
                // close command. Only the exact names "Open Shuttle" and "Close Shuttle" send a
                // command; other shuttle-named goals just move the axes.
                _shuttleMove = true;
                Status |= MotionStatus.InMotion;
                if (name == "Open Shuttle")
                    _theShuttle.Command(ShuttleControl.shuttleCmd.OPEN);
                else if (name == "Close Shuttle")
                    _theShuttle.Command(ShuttleControl.shuttleCmd.CLOSE);
                _shuttleMove = false;
                CompoundMove = false;
                if (_theShuttle.Error) {
                    Status &= ~MotionStatus.InMotion;
                    Status |= MotionStatus.Error;
                    _shuttleMove = false;
                    return MotionError.ShuttleError;
                }

                
                // A blocking call then waits up to 200 × 50 ms, about 10 s, for completion; on
                // timeout it still returns the base result.
                if (mode == ExecutionMode.Blocking) {
                    count = 200;
                    while (!MoveComplete && count-- > 0) {
                        Thread.Sleep(50);
                        Application.DoEvents();
                    }
                }
                Status &= ~MotionStatus.InMotion;
                _shuttleMove = false;

            }


            return rc;
        }
   

        /// <summary>
        /// Shuttle-named goals are routed to the name-based Move. For any other goal an open
        /// shuttle is closed first, without waiting for it to finish, and CompoundMove is cleared
        /// after the base move returns.
        /// </summary>
        public override MotionError Move(MotionPoint theGoal, ExecutionMode mode) {
            MotionError rc = MotionError.None;
            _logger.LogDebug ("call Move with Goal " + theGoal);
            if (!IsSafeToMove) {
                return MotionError.SafetyFault;
            }
            if (!string.IsNullOrEmpty(theGoal.Name) && theGoal.Name.Contains("Shuttle")) {
                return Move(theGoal.Name, mode);
            }
            bool shuttleMove = theGoal.Name.Contains("Shuttle");

            if (!shuttleMove && _theShuttle != null && _theShuttle.HasShuttle && _theShuttle.IsOpened) {
                CompoundMove = true;
                _shuttleMove = true;
                _theShuttle.Command(ShuttleControl.shuttleCmd.CLOSE);
                _shuttleMove = false;
            }

            rc = base.Move(theGoal, mode);
            // Compound move = Want to wait until all cmd's are processed
            CompoundMove = false;
            return rc;

                

        }
        /// <summary>
        /// Homes the shuttle before the axes. If the shuttle reports an error, it is stopped, the
        /// homing flag and compound state are cleared, and the axes are not homed.
        /// </summary>
        public override MotionError Home(ExecutionMode mode) {
            MotionError rc = MotionError.None;
            if (!IsSafeToMove) return MotionError.SafetyFault;
            
            _moveCompleteEventFired = false;
            if (_theShuttle != null && _theShuttle.HasShuttle) {
                _shuttleMove = true;
                Status |= MotionStatus.Homing;
                _inCompoundMove = true;
                _theShuttle.Command(ShuttleControl.shuttleCmd.HOME);
                _shuttleMove = false;
                if (_theShuttle.Error) {
                    _theShuttle.Command(ShuttleControl.shuttleCmd.STOP);
                    _status &= ~(MotionStatus.Homing);
                    _inCompoundMove = false;
                    _logger.LogError("Home(): can't home the shuttle.");
                    return MotionError.HomingError;
                }
            }
            rc = base.Home(mode);
            return rc;
        }

        /// <summary>
        /// Homing stays incomplete while a shuttle command is pending or the shuttle reports
        /// motion; once the base reports completion, the compound-move state is released.
        /// </summary>
        protected override Boolean HomingComplete() {
            bool rc = false;
            if (_shuttleMove || _theShuttle.ShuttleMoving) return rc;
            rc = base.HomingComplete();
            if (rc)
                _inCompoundMove = false;

            return rc;
        }

        /// <summary>
        /// Completion needs both the base axes to be done and, on shuttle-equipped units, no
        /// shuttle command in progress.
        /// </summary>
        public override bool MoveComplete {
            get {
                bool rc = true;
                if (_theShuttle != null && _theShuttle.HasShuttle && _shuttleMove)
                    rc = false;
                rc &= base.MoveComplete;
                return rc;
            }
        }

        public override MotionError Pause() {
            MotionError rc = MotionError.None;
            // now pause the XYZs
            rc = base.Pause();
            return rc;
        }

        public override MotionError Resume(ExecutionMode mode) {
            MotionError rc = base.Resume(mode);
            return rc;
        }

        public override ShuttleControl Shuttle {
            get {
                return _theShuttle;
            }
        }
        /// <summary>
        /// Reading flash here covers the case where Connect ran before an instrument was attached;
        /// GetE220FlashValues does nothing without one.
        /// </summary>
        public override void SetInstrument(object theInstrument) {
            _theInstrument = (InstrumentControl)theInstrument;
            if (_theShuttle != null) {
                eShuttleControl eShuttle = (eShuttleControl)_theShuttle;
                eShuttle.SetInstrument(theInstrument);
            }
            GetE220FlashValues(null);
        }

        /// <summary>
        /// Loads the Center and Autoload positions from instrument flash. With a null argument it
        /// sends the read command and copies the reply from its third byte on, so flashValue uses
        /// the same indexes that ConvertToE220FlashValues writes; a shorter reply copies fewer
        /// bytes and leaves the rest zero. Bytes 5-8 and 9-12 each give one axis as the byte
        /// divided by ten plus the matching offset.
        /// </summary>
        public void GetE220FlashValues(byte[] flashValue) {
            
            double[] keep = new double[8];

            if (_theInstrument == null || _gotCenterPos) return;
            int i;
            
            if (flashValue == null) {
                byte[] cmd = new byte[] { Convert.ToByte('R'), Convert.ToByte('E') };
                byte[] echo = new byte[] { 0, 0, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0 };
                echo[0] = Convert.ToByte('E');
                echo[1] = Convert.ToByte('C');
                flashValue = new byte[echo.Length];

                byte[] rc = _theInstrument.SendInstrumentCommand(cmd, echo);

                int count = echo.Length - 1;
                if (rc.Length < echo.Length + 1)
                    count = rc.Length - 2;
                for (i = 0; i < count; i++) {
                    flashValue[i] = rc[i + 2];
                } 
            }

            if (PointList.Keys.Contains("Center Position")) {
                MotionPoint keep2 = PointList["Center Position"];

                for (i = 0; i < 4; i++) {

                    keep2[i] = Convert.ToDouble(flashValue[5 + i]) / 10.0 + CenterOffsets[i];
                }
                _gotCenterPos = true;
            }

            if (PointList.ContainsKey("Autoload Position")) {
                MotionPoint keep2 = PointList["Autoload Position"];
                for (i = 0; i < 4; i++) {
                    keep2[i] = Convert.ToDouble(flashValue[9 + i]) / 10.0 + AutoloadOffsets[i];
                }
            }
        }
        /// <summary>
        /// Packs instrument data into the 16-byte flash image: bytes 0-1 come from the transducer
        /// frequency in thousands, bytes 2-3 from the serial number (zero when simulating), byte 4
        /// is fixed at 100, bytes 5-8 hold the Center Position, bytes 9-12 hold the Autoload
        /// Position when present, and bytes 13-15 are set to 0xff. Returns an all-zero image when
        /// no instrument is attached.
        /// </summary>
        public byte[] ConvertToE220FlashValues() {
            byte[] flashValue = new byte[16];
            double[] keep = new double[8];
            if (_theInstrument == null) return flashValue;

            short trf = Convert.ToInt16(_theInstrument.TransducerFrequency / 1000.0);
            byte trfLsb = Convert.ToByte(trf >> 8);
            byte trfMsb = Convert.ToByte((0xf) & trf);
            flashValue[0] = trfLsb;  
            flashValue[1] = trfMsb;

            byte serNumLsb, serNumMsb;
            if (_theInstrument.SimulateInstrument) {
                serNumLsb = 0;
                serNumMsb = 0;
            }
            else {
                serNumLsb = Convert.ToByte(Convert.ToInt16(_theInstrument.InstrumentSerialNumber) >> 8);
                serNumMsb = Convert.ToByte((0xf) & Convert.ToInt16(_theInstrument.InstrumentSerialNumber));
            }
            flashValue[2] = serNumLsb;
            flashValue[3] = serNumMsb;

            flashValue[4] = 100;

            int i;
            double val;
  
            for (i = 0; i < 4; i++) {
                val = PointList["Center Position"][i] - CenterOffsets[i];
                // This is the inverse of the read: a center X of 44.9 gives (44.9 - 39.9) × 10 =
                // 50, stored as the low byte.
                flashValue[5 + i] = Convert.ToByte(255 & Convert.ToInt16(10.0 * val));
            }
            if (PointList.ContainsKey("Autoload Position")) {
                for (i = 0; i < 4; i++) {
                    val = PointList["Autoload Position"][i] - AutoloadOffsets[i];
                    flashValue[9 + i] = Convert.ToByte(255 & Convert.ToInt16(10.0 * val));
                }
            }


            
            flashValue[13] = (byte)0xff;
            flashValue[14] = (byte)0xff;
            flashValue[15] = (byte)0xff;
            return flashValue;
            
        }

        /// <summary>
        /// Places the flash image after the two-byte write command; the nineteenth byte stays zero.
        /// </summary>
        public void SetE220FlashValues() {

            byte[] cmd = new byte[19];
            int i;
            cmd[0] = Convert.ToByte('W');
            cmd[1] = Convert.ToByte('E');
            byte[] rc;

            byte[] flashValue = ConvertToE220FlashValues();

            for (i = 0; i < 16; i++) {
                cmd[i+2] = flashValue[i];
            }

            rc = _theInstrument.SendInstrumentCommand(cmd);
        }

        /// <summary>
        /// Digital input 5 reads low when the door is open, hence the inversion; the result is also
        /// cached for SideDoorOpened.
        /// </summary>
        protected bool getSideDoorOpened() {
            // Returns 0.  when the side door is opened
            _sideDoorOpened = !ReadDigitalInput(5);
            return _sideDoorOpened;
        }

        /// <summary>
        /// The InstrumentFault bit is cleared only when none of the four fault conditions holds.
        /// Door-open and water-tank faults set it again and pause motion in progress, and water
        /// tank 1 also pauses homing. On shuttle-equipped units the side-door fault, meaning the
        /// door is open together with the second water-tank fault, sets the bit and pauses only
        /// while moving or homing.
        /// </summary>
        protected override MotionError InstrumentStatusCheck() {
            if (_theInstrument == null) return MotionError.None;

            InstrumentErrorNumber iCode = _theInstrument.LastInstrumentErrorCode;


            bool stopSwitch = _theInstrument.StopSwitchPressed;
            bool doorOpenFault = _theInstrument.DoorOpenFault;
            bool waterTank1Fault = _theInstrument.WaterTank1Fault;
            bool waterTank2Fault = _theInstrument.WaterTank2Fault;

            bool sideDoorOpen = getSideDoorOpened();
            bool sideDoorOpenFault = (sideDoorOpen == true) && waterTank2Fault;
            
            if (!doorOpenFault && !waterTank1Fault && !waterTank2Fault && !sideDoorOpenFault) _motionError &= ~MotionError.InstrumentFault;


            if (doorOpenFault) {
                _motionError |= MotionError.InstrumentFault;
                if (IsStatusSet(MotionStatus.InMotion))
                    Pause();
            }
            if (waterTank1Fault) {
                _motionError |= MotionError.InstrumentFault;
                if (IsStatusSet(MotionStatus.InMotion) || IsStatusSet(MotionStatus.Homing))
                    Pause();
            }
            
            if (_theShuttle != null && _theShuttle.HasShuttle) {
                if (sideDoorOpenFault && (IsStatusSet(MotionStatus.InMotion) || IsStatusSet(MotionStatus.Homing))) {
                    _motionError |= MotionError.InstrumentFault;
                    Pause();
                }
                if (waterTank2Fault) {
                    _motionError |= MotionError.InstrumentFault;
                    if (IsStatusSet(MotionStatus.InMotion))
                        Pause();
                }
            }

            // Crossing above 15 switches the degas pump off.
            if (Position[3] > 15.0 && !_zPrimeTooHighForDegas) {
                // Position[3] is the z axes, turn off the degas pump for E-Series, too
                _zPrimeTooHighForDegas = true;
                if (_theInstrument != null) {
                    
                    _theInstrument.DegasPump = false;
                }
            }
            else
                _zPrimeTooHighForDegas = false;
         
            if (MotionController._status != _previousStatus) {
                _previousStatus = Status;
            }
           
            return _motionError;
        }
        /// <summary>
        /// Returns whether the side door is open
        /// </summary>
        public bool SideDoorOpened {
            get {
                return _sideDoorOpened;
            }
        }
        #endregion
    }
}
