/*
 * Connects this control to the instrument over a serial port, tears that link down again, and
 * exposes the instrument's settings, pump, error and temperature state as properties hidden from
 * the designer. Setting ComPort drives the whole connect sequence: it closes any open port and
 * opens the new one with up to three tries at 9600 baud. It then sends the start-up commands,
 * reads the instrument info, saves the port name to the application settings, applies default
 * temperature limits, and starts status monitoring. DisconnectFromComPort reverses this, and both
 * paths finish by raising a connected or disconnected event. WaterIsDegassed is worked out from
 * the degas on/off timestamps, the pump flag and the DEGAS_IS_OFF error bit, and the temperature
 * limits come either from fixed defaults or from a loaded method.
 */
namespace TalvoTor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.IO.Ports;

    using SerialCommHandler;
    using ScriptEngine;
    
    using BitFactory.Logging;
	using LoggerExtension;
    using WelriNia;

    //===================================================================================================
    // Control
    //===================================================================================================

    public partial class InstrumentControl : UserControl
    {

        #region ===== Member Variables =======

        #region ----- [ ===== Member Variables / Properties =====

        /// <summary>
        /// Reports whether the water counts as degassed. The value is recomputed from the clock on
        /// every read and never cached, so two reads a minute apart can differ.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool WaterIsDegassed
        {
            get
            {
                // A disconnected instrument, or a degas pump that has no recorded on time, always
                // reads as not degassed. This check also guards the cast of _degasOnTime to
                // DateTime a few lines below.
                if (InstrumentMode == InstrumentModeOption.Disconnect ||
                    _degasOnTime == null)
                {
                    return false;
                }

                // True when IsSet reports that the DEGAS_IS_OFF error is not set, that is, when
                // the instrument is not flagging the degas as off.
                bool degasIsOnFault = !IsSet(InstrumentErrorNumber.DEGAS_IS_OFF);
                DateTime now = DateTime.Now;
                double minutesElapsedSinceDegasOn = now.Subtract((DateTime)_degasOnTime).TotalMinutes;

                // With no recorded off time, the minutes since off fall back to _degasMinOnTime.
                // degasOffTooLong then becomes a plain comparison of _degasMinOnTime against
                // _degasMaxOffTime.
                double minutesElapsedSinceDegasOff = _degasOffTime != null 
                    ? now.Subtract((DateTime)_degasOffTime).TotalMinutes 
                    : _degasMinOnTime;

                // Strictly greater than the minimum. For example, with a minimum of 10 minutes the
                // pump must have been on for more than 10.0 minutes.
                bool degasOnLongEnough = minutesElapsedSinceDegasOn > _degasMinOnTime;
                // True while the pump has been off for less than _degasMaxOffTime minutes. With a
                // limit of 5, an off time 3 minutes ago gives true and one 6 minutes ago gives
                // false.
                bool degasOffTooLong = minutesElapsedSinceDegasOff < _degasMaxOffTime;

                // Pump on: DEGAS_IS_OFF must be clear, and either the pump has run long enough or
                // it was off only briefly. So a pump on for 12 minutes with a 10-minute minimum
                // gives true. Pump off: only the off-time window counts.
                return _degasPumpOn 
                    ? degasIsOnFault && (degasOnLongEnough || degasOffTooLong) 
                    : degasOffTooLong;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool CommPortIsOpen
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Real-instrument path: clear the monitoring flag, send the stop-heartbeat and echo
        /// commands while the port is still usable, then close and dispose the port and the comm
        /// handler. In simulation only the port name is cleared and the disconnected event is
        /// raised.
        /// </summary>
        private void DisconnectFromComPort()
        {
            // stop the monitor instrument thread
            MonitorInstrumentStatus = false;
            // Replies from the commands below are stored but never checked, so a failed command
            // does not stop the teardown.
            string resultString = string.Empty;

            // Are we simulating a real instrument
            if (!SimulateInstrument)
            {
                // Kill Heartbeat
                resultString = SendCommand72("SVR1");  // Tell Instrument to Stop sending Heartbeat

                resultString = SendCommand72("SE0");  // Suppress echo

                // kill my port that I am currently using
                if (_instrumentComm != null)
                {
                    // Unsubscribes before teardown so InstrumentControl_OnPortClosed stops
                    // receiving PortClosedEvent from a handler that is about to be disposed.
                    // ComPort's setter adds this subscription on every successful connect, so the
                    // two must stay paired.
                    _instrumentComm.PortClosedEvent -= new PortClosedHandler(InstrumentControl_OnPortClosed);
                    if (_instrumentComm != null)
                    {
                        if (_instrumentPort != null)
                        {
                            if (_instrumentPort.IsOpen)
                            {
                                // Pending bytes in both directions are dropped before closing.
                                // This runs only while the port is open, because SerialPort's
                                // Discard methods throw InvalidOperationException on a closed
                                // port.
                                _instrumentPort.DiscardInBuffer();
                                _instrumentPort.DiscardOutBuffer();
                                _instrumentPort.BaseStream.Close();
                                _instrumentPort.Close();
                            }
                            // Disposed and set to null even when it was already closed. ComPort's
                            // alreadyOpen test then sees null and skips another disconnect.
                            _instrumentPort.Dispose();
                            _instrumentPort = null;
                        }

                        // The port-closed event fires after the port is gone but before the comm
                        // handler is disconnected and disposed.
                        FirePortClosedEvent();
                        _instrumentComm.Disconnect();
                        _instrumentComm.Dispose();

                        _instrumentComm = null;
                        GC.Collect();
                    }
                }

                // Motion cleanup runs only on the real-instrument path and only when a motion
                // controller exists.
                if (_theMotionController != null)
                    MotionCleanup();
            }

            // Cleared on both the simulated and the real path, so ComPort reads empty after any
            // disconnect.
            _comPort = string.Empty;
            FireDeviceDisconnectedEvent();
        }
        
        /// <summary>
        /// Reuses an existing comm handler, but builds a fresh SerialPort for every attempt.
        /// Returns true on the first attempt that OpenPort accepts. After three failures it returns
        /// false with _instrumentPort left null.
        /// </summary>
        private bool ConnectToComPort(string port)
        {
            if (_instrumentComm == null)
                _instrumentComm = new SCommHdlr(_logger);

            // The baud rate is always forced to 9600 here, whatever value it held before.
            _baudRate = 9600;

            // Make connection to port selected
            // Connect to the instrument
            bool connected = false;
            int tryCount = 3;
            while  (tryCount > 0) 
            {
                _instrumentPort = new System.IO.Ports.SerialPort(port, (int)_baudRate) ;
                // Reads that get no data within 2000 ms throw TimeoutException, the usual
                // SerialPort behaviour.
                _instrumentPort.ReadTimeout = 2000;
                
                // Each failed attempt disposes its own SerialPort before looping. tryCount steps
                // 3, 2, 1, 0, so there are at most three OpenPort calls.
                if ((connected = _instrumentComm.OpenPort(_instrumentPort)) == false)
                {
                    _instrumentPort.Dispose();
                    _instrumentPort = null;
                    tryCount--;
                }
                else
                {
                    // DTR is switched off only after the port has opened successfully.
                    _instrumentPort.DtrEnable = false;
                    break;
                }
            }

            return connected;
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string ComPort
        {
            get
            {
                return _comPort;
            }
            // A null value is treated as an empty string, which only disconnects.
            set
            {
                if (value == null)
                    value = String.Empty;

                // In simulation the setter does nothing at all, and _comPort keeps its old value.
                if (SimulateInstrument)
                    return;

                // Only an open port counts as connected. The same name while open is a no-op; any
                // other name, empty included, disconnects first. If the port exists but is closed,
                // no disconnect is done before the new connect.
                bool alreadyOpen = (_instrumentPort != null && _instrumentPort.IsOpen);

                // Already connected
                if (alreadyOpen && _comPort.CompareTo(value) == 0)
                    return;

                // Disconnect from previously connected port if valid
                if (alreadyOpen)
                    DisconnectFromComPort();

                // If requested to connect to no port then return
                String port = value;
                // An empty name stops here, leaving the control disconnected with only the events
                // DisconnectFromComPort already raised.
                if (String.IsNullOrEmpty(port))
                    return;

                // Attempt to connect to new port
                if (ConnectToComPort(port))
                {
                    // Start-up order: enable echo, clear the warning list and then the error list
                    // three times each, and finally request the heartbeat. Replies are ignored, so
                    // a failed command does not abort the connect.
                    string resultString = string.Empty;

                    resultString = SendCommand72("SE1"); // Enable echo
                    resultString = SendCommand72("CW");  // Clear warning list
                    resultString = SendCommand72("CW");  // Clear warning list - do one more time
                    resultString = SendCommand72("CW");  // Clear warning list - do one more time
                    resultString = SendCommand72("CL");  // Clear Error list
                    resultString = SendCommand72("CL");  // Clear Error list - do one more time
                    resultString = SendCommand72("CL");  // Clear Error list - do one more time
                    resultString = SendCommand72("SVR5");  // Tell Instrument to start sending Heartbeat

                    // The protocol is set only after the start-up commands, so those commands went
                    // out before SetProtocol was applied.
                    _rtProtocol = eProtocol.SerialIoProtocol;
                    _useProtocol = true;

                    _instrumentComm.SetProtocol(_rtProtocol);

                    // Paired with the removal in DisconnectFromComPort. Connecting twice without a
                    // disconnect in between would add the handler twice.
                    _instrumentComm.PortClosedEvent += new PortClosedHandler(InstrumentControl_OnPortClosed);
                    
                    // Identify instrument
                    ReadInstrumentInfo();
                    
                    // update memory of last port connected to
                    if (port.CompareTo(_lastConnectedPort) != 0)
                        _lastConnectedPort = port;

                    // remember current port as open
                    _comPort = port;

                    // Save new com port attribute to application settings file
                    if (_appSettings.Settings["ComPort"].Value != _comPort)
                    {
                        // Written only when the stored value differs, so reconnecting to the same
                        // port does not set _configChanged.
                        _appSettings.Settings["ComPort"].Value = _comPort;
                        _configChanged = true;
                    }

                    // Temperature Control defaults
                    SetDefaultTemperatureControlValues();
                    // Runs after the default temperature values have been assigned just above.
                    IssueRTCommand();

                    // clear all errors on instrument connect
                    getInstrumentError();

                    // The degas pump is switched on automatically only when the instrument
                    // requires it, SafeToTurnDegasOn allows it, and the instrument has no motion
                    // capability.
                    if (_requireDegasPumpOnToRun && SafeToTurnDegasOn && !Capabilities.HasMotion)
                        DegasPump = true;
                    
                    // Monitoring starts and the connected event fires last, after identification,
                    // settings, temperature and error setup are all done.
                    MonitorInstrumentStatus = true;
                    FireDeviceConnectedEvent();
                }
                else
                {
                    // On a failed connect no connected event is raised. The model text is copied
                    // into Capabilities.Model so both show the same disconnected state.
                    _instrumentModel = "Disconnected";
                    Capabilities.Model = _instrumentModel;
                }
            }
        }


        /// <summary>
        /// Get or Set a bool flag used to determine 
        /// if a connected instrument requires the Degas
        /// pump to be turned on for running
        /// </summary>
        public virtual bool RequireDegasPumpOnToRun
        {
            get
            {
                return _requireDegasPumpOnToRun;
            }
            set
            {
                // ComPort's setter reads this flag only at connect time, so changing it later does
                // not switch the pump on or off.
                _requireDegasPumpOnToRun = value;
            }
        }


        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool Connected
        {
            get
            {
                return false;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual ConnectionModeOption ConnectionMode
        {
            get
            {
                return ConnectionModeOption.NormalMode;
            }
            set
            {
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string ControllerBoardSerialNumber { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string ControllerBoardVersion { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual int ControllerBoardVersionNo { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string ControllerFirmwareRevision
        {
            get
            {
                return _controllerFirmwareRevision;

            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double CyclesPerBurst { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double CyclesPerBurstMaxValue { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double CyclesPerBurstMinValue { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool DegasPump { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double DegasPumpElapsedTime
        {
            get
            {
                // Returns the stored duration value; reading it does not touch the instrument.
                return _degasOnTimeDuration;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double DegasPumpMaxOffTime { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double DegasPumpMinOnTime { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string DegasPumpSerialNumber { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double DegasPumpSpeedFeedback
        {
            get
            {
                // Queries the instrument through ReadDegasPumpSpeed on every read; nothing is
                // cached.
                return ReadDegasPumpSpeed();
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double DegasPumpSpeedSetpoint { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool DoorLight { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double Duration { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double DurationMaxValue { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double DurationMinValue { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double DutyFactor { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double DutyFactorMaxValue { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double DutyFactorMinValue { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool FirmwareOutOfDate
        {
            get
            {
                return _firmwareOutOfDate;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool FountainPump { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double FountainPumpSpeedFeedback
        {
            get
            {
                // Queries the instrument through ReadFountainPumpSpeed on every read; nothing is
                // cached.
                return ReadFountainPumpSpeed();
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double FountainPumpSpeedSetpoint { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double FrequencySweepExcursion { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual frequencySweepMode FrequencySweepMode { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double FrequencySweepPeriod { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual genericStepError InstrumentError
        {
            get
            {
                // Returns the same field as LastInstrumentError, so both properties always agree.
                return _lastInstrumentError;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual genericStepError LastInstrumentError
        {
            get
            {
                return _lastInstrumentError;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual InstrumentErrorNumber InstrumentErrorCode
        {
            get
            {
                // Returns the same field as LastInstrumentErrorCode and LastErrorCode.
                return _lastInstrumentErrorEnum;
            }
        }
            
        [Browsable(false)]
        [ReadOnly(true)]
        public virtual InstrumentErrorNumber LastInstrumentErrorCode
        {
            get
            {
                return _lastInstrumentErrorEnum;
            }
        }            
    
        [ReadOnly(true)]
        [Browsable(false)]
        public virtual uint InstrumentErrorCodeNumber
        {
            get
            {
                // Returns the same field as LastErrorCodeNumber and Status.
                return _lastInstrumentErrorNumber;
            }
        }

        public InstrumentErrorNumber LastErrorCode
        {
            get
            {
                return _lastInstrumentErrorEnum;
            }
        }

        public uint LastErrorCodeNumber
        {
            get
            {
                return _lastInstrumentErrorNumber;
            }
        }

        public uint FirmwareErrorNumber
        {
            get
            {
                return _firmwareErrorNumber;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool InstrumentLight { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual InstrumentModeOption InstrumentMode { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string InstrumentModel
        {
            get
            {
                return _instrumentModel;
            }
            set
            {
                _instrumentModel = value;
            }
        }

        public virtual RunningMode RunningMode
        {
            get
            {
                // Stored in Global rather than in this control, so every reader of
                // Global.RunningMode sees the same value.
                return Global.RunningMode;
            }
            set
            {
                // The event fires on every assignment, even when the value does not change. This
                // differs from the temperature-check setters further down.
                Global.RunningMode = value;
                FireRunningModeChangedEvent(value);
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string InstrumentSerialNumber { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double Intensity { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double IntensityMaxValue { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double IntensityMinValue { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool IsLowerPowerInstrument
        {
            get
            {
                return _isLowerPowerInstrument;
            }
            set { _isLowerPowerInstrument = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double MaxAverageIncidentPower { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual int MaxConsecutiveHeartbeatErrors
        {
            get
            {
                return _maxConsecutiveHeartbeatErrors;
            }
            set { _maxConsecutiveHeartbeatErrors = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual int MaxConsecutiveRFCommErrors
        {
            get
            {
                return _maxConsecutiveRFCommErrors;
            }
            set { _maxConsecutiveRFCommErrors = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual int MaxConsecutiveWatchdogErrors
        {
            get
            {
                return _maxConsecutiveWatchdogErrors;
            }
            set { _maxConsecutiveWatchdogErrors = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double MaxDutyFactor { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double MaxPeakIncidentPower { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string Method
        {
            get
            {
                // With no method loaded this returns an empty string, never null.
                if (_currentMethod != null)
                    return _currentMethod.Name;
                else
                    return string.Empty;
            }
            set { if (_currentMethod != null) _currentMethod.Name = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool MethodRunning
        {
            get
            {
                // False when no method is loaded, so the IsRunning call is never made on null.
                return _currentMethod != null && _currentMethod.IsRunning();
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double MinAverageIncidentPower { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double MinDutyFactor { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double MinPeakIncidentPower { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool MonitorInstrumentStatus { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool PauseMonitorThread
        {
            get
            {
                return _pauseMonitorThread;
            }
            set
            {
                // Only stores the requested pause. MonitorThreadPaused reads a separate field.
                _pauseMonitorThread = value;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool MonitorThreadPaused
        {
            get
            {
                return _monitorThreadPaused;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool SendInstrumentUpdates
        {
            get
            {
                return _sendInstrumentUpdates;
            }
            set
            {
                _sendInstrumentUpdates = value;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool SendInstrumentStateChange
        {
            get
            {
                return _sendInstrumentStateChange;
            }
            set
            {
                _sendInstrumentStateChange = value;
            }
        }
        
        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool MotorEnable { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double PeakIncidentPower { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual double PeakIncidentPowerMaxValue
        {
            get
            {
                return 0;
            }
            set
            {
                _peakIncidentPowerMaxValue = value;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double PeakIncidentPowerMinValue { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual UserLoginManager LoginManager
        {
            get
            {
                // Created on the first read and the same instance returned afterwards.
                if (_loginManager == null)
                    _loginManager = new UserLoginManager();
                return _loginManager;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual List<string> PortList
        {
            get
            {
                return _portList;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double Power { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string PowerBoardFirmwareRevision
        {
            get
            {
                return _powerBoardFirmwareRevision;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string PowerBoardSerialNumber
        {
            get
            {
                return _powerBoardSerialNumber;
            }
            set
            {
                _powerBoardSerialNumber = value;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string PowerBoardVersion { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual int PowerBoardVersionNo { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double PumpOnTime
        {
            get
            {
                return 0;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual int RfBoardErrorNumber
        {
            get
            {
                // The stored board error value is cast to int for callers.
                return (int)_rfBoardError;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool SafeToTurnDegasOn
        {
            get
            {
                return _safeToTurnDegasOn;
            }
            set { _safeToTurnDegasOn = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool SimulateInstrument
        {
            get
            {
                return _simulateInstrument;
            }
            set
            {
                _simulateInstrument = value;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual uint Status
        {
            get
            {
                // Returns the last error number, the same value as InstrumentErrorCodeNumber.
                return _lastInstrumentErrorNumber;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double TransducerFrequency { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double TransducerImpedance { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string TransducerModel { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double AcousticEfficiency 
        {
            get
            {
                return _acousticEfficiency;
            }
            set
            {
                _acousticEfficiency = value;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual double TransducerOnTime
        {
            get
            {
                return _transducerOnTime;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual string TransducerSerialNumber { get; set; }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool TreatmentIsDone
        {
            get
            {
                return false;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool SafeToRun
        {
            get
            {
                // Worked out from the last recorded error enum on every read, so it follows
                // whatever the latest error check stored.
                return IsSafeToRun(_lastInstrumentErrorEnum);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool SafeToEnableRun
        {
            get
            {
                // Uses the same last error enum as SafeToRun but goes through IsSafeToEnableRun,
                // so the two can disagree for a given error.
                return IsSafeToEnableRun(_lastInstrumentErrorEnum);
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public virtual bool CheckMinTemperature
        {
            get
            {
                return _checkMinTemperature;
            }
            set
            {
                // The old value is kept so the event fires only on a real change. Setting true
                // twice raises it once.
                bool oldvalue = _checkMinTemperature;
                _checkMinTemperature = value;

                if (oldvalue != value)
                    FireCheckMinTempEvent(value);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool CheckMaxTemperature
        {
            get
            {
                return _checkMaxTemperature;
            }
            set
            {
                // Same change-only rule as CheckMinTemperature: the event fires only when the
                // value actually flips.
                bool oldvalue = _checkMaxTemperature;
                _checkMaxTemperature = value;

                if (oldvalue != value)
                    FireCheckMaxTempEvent(value);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public virtual bool CheckDegasStatus
        {
            get
            {
                return _checkDegasTimer;
            }
            set
            {
                // The field is updated and the event fired only on a change. This property is
                // backed by _checkDegasTimer.
                if (_checkDegasTimer != value)
                {
                    _checkDegasTimer = value;
                    FireCheckDegasStatusEvent(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// The setpoint is always 20.0. Instruments that require temperature control get a narrow
        /// 18 to 22 band, the rest a wide 5 to 25 band. In both cases each resume value sits 0.5
        /// inside its limit, for example 21.5 against 22.0.
        /// </summary>
        public void SetDefaultTemperatureControlValues()
        {
            if (Capabilities.RequiresTemperatureControl)
            {
                TemperatureSetpoint = 20.0;
                TemperatureControlMaxTemperature = 22.0;
                TemperatureControlMinTemperature = 18.0;
                TemperatureControlResumeMaxTemperature = 21.5;
                TemperatureControlResumeMinTemperature = 18.5;
            }
            else
            {
                TemperatureSetpoint = 20.0;
                TemperatureControlMaxTemperature = 25.0;
                TemperatureControlMinTemperature = 5.0;
                TemperatureControlResumeMaxTemperature = 24.5;
                TemperatureControlResumeMinTemperature = 5.5;
            }
        }

        public void SetTemperatureFromMethod(ref XmlMethod method)
        {
            try
            {
                if (method == null)
                {
                    if (Capabilities.RequiresTemperatureControl)
                    {
                        TemperatureSetpoint = 20.0;
                        TemperatureControlMaxTemperature = 22.0;
                        TemperatureControlMinTemperature = 18.0;
                        TemperatureControlResumeMaxTemperature = 21.5;
                        TemperatureControlResumeMinTemperature = 18.5;
                    }
                    else
                    {
                        TemperatureSetpoint = 20.0;
                        TemperatureControlMaxTemperature = 25.0;
                        TemperatureControlMinTemperature = 5.0;
                        TemperatureControlResumeMaxTemperature = 24.5;
                        TemperatureControlResumeMinTemperature = 5.5;
                    }
                }
                else
                {
                    // Assigned one after another, so if a later conversion throws, the values
                    // already set stay in place and the rest keep their previous values.
                    TemperatureSetpoint = Convert.ToDouble(method.TemperatureSetpoint);
                    TemperatureControlMaxTemperature = Convert.ToDouble(method.MaxTemperature);
                    TemperatureControlMinTemperature = Convert.ToDouble(method.MinTemperature);
                    TemperatureControlResumeMaxTemperature = Convert.ToDouble(method.MaxTemperatureResumeValue);
                    TemperatureControlResumeMinTemperature = Convert.ToDouble(method.MinTemperatureResumeValue);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is not rethrown, so the caller gets
                // no sign that the limits were not fully applied.
                Logger.LogError("SetTemperatureFromMethod()", ex.Message);
            }
        }
        #endregion
    }
}
