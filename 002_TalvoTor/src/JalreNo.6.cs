/*
 * Controls one instrument and reads data back from it. Properties and commands switch the
 * acoustics, the degas pump, the fountain pump and the motors, set pump speeds and
 * temperature-control parameters, and read power, bath temperature, pump feedback and status over
 * a COM port link. Many calls go through SendInstrumentCommand, which gets the expected reply
 * length for each two-letter code from the table built by BuildLegacyCommandTable, then either
 * returns simulated text or sends a binary command. Many members check InstrumentMode first and
 * return early, or make up data, when there is no instrument or it is simulated. Cached fields
 * such as _acousticsOn, _degasPumpOn, _power and _bathTemperature are shared state: setters update
 * them from replies, and IssueRTCommand refreshes them before raising update events.
 */
using System;
using System.Threading;
using LoggerExtension;
using System.Windows.Forms;
using BitFactory.Logging;
using System.ComponentModel;

using ScriptEngine;

namespace TalvoTor
{
    public sealed partial class JalreNo : InstrumentControl
    {
        #region helper functions

        //--------------------------------------------------------------------------------
        public override ScriptEngine.genericStepError InstrumentError
        {
            get
            {
                // Each read goes back to getInstrumentError, so the value reflects the current
                // error state rather than a cached one.
                return getInstrumentError();
            }
        }

        //--------------------------------------------------------------------------------
        public sealed override uint ReadState()
        {
            uint ret = 0;

            // With no instrument, or a simulated one, the status is reported as 0 and no command
            // is sent.
            if ((InstrumentMode == InstrumentModeOption.NoInstrument) || 
                (InstrumentMode == InstrumentModeOption.Simulated))
            {
                return 0;
            }

            string aSRstr = new string(' ', 0);
            ret = 0;

            // "RS" is sent through SendInstrumentCommand, so GetReplySize decides how many bytes
            // are read. The table sets that to 4 or 3 depending on the instrument type.
            aSRstr = SendInstrumentCommand("RS");
            // A valid reply echoes "SR" at position 0 and carries the status byte in the third
            // character. For example, the reply "SR" followed by the char with code 5 gives 5. The
            // "No Reply" text returned on failure does not start with "SR", so that case yields 0.
            if (aSRstr.IndexOf("SR") == 0 && aSRstr.Length > 2)
            {
                char[] temp = aSRstr.ToCharArray();
                // The character is narrowed to sbyte before being widened to uint, so only its low
                // 8 bits are used.
                ret = (uint)(sbyte)temp[2];
            }

            return (uint)ret;
        }//readState

        //--------------------------------------------------------------------------------
        public sealed override ScriptEngine.genericStepError IssueRTCommand()
        {
            double power = 0;
            double bathTemp = 20;
            double degasPumpFeedback = 0;
            double fountainPumpFeedback = 0;

            // Neither branch below changes this, so the method always returns NoError. Faults are
            // only logged.
            ScriptEngine.genericStepError errorCode = ScriptEngine.StepError.NoError;

            // The simulated path builds its own values. The real path reads them from the
            // instrument. In both paths the cached fields are refreshed, and an update event is
            // raised only when _sendInstrumentUpdates is set.
            if (SimulateInstrument || (InstrumentMode == InstrumentModeOption.Simulated))
            {
                if (SimulateRunTimeData == true)
                {
                    // When run-time data is simulated, ReadRunTimeData supplies the values and the
                    // synthetic model below is skipped.
                    ReadRunTimeData();
                }
                else
                {
                    double target = 20.0;
                    double power_factor = 5.0;
                    // With temperature control, the model starts from the cached bath temperature
                    // and moves it 0.01 toward the controller setpoint on each call. For example,
                    // 19.50 becomes 19.51 when the target is 20. While acoustics are on, this
                    // value is overwritten below.
                    if (_caps.RequiresTemperatureControl)
                    {
                        target = TemperatureControlSetpoint;
                        bathTemp = _bathTemperature;
                        power_factor = 2.0;
                        if (bathTemp < target)
                        {
                            bathTemp = bathTemp + 0.01;
                        }
                        else if (bathTemp > target)
                        {
                            bathTemp = bathTemp - 0.01;
                        }
                    }
                    if (_acousticsOn)
                    {
                        // Power is 50 × intensity × duty factor / 100, with up to ±5 % noise. For
                        // example, intensity 2 and duty 50 give 50 × 2 × 50 / 100 = 50, so the
                        // result falls in [47.5, 52.5).
                        power = 50.0 * _intensity * _dutyFactor / 100.0 * (1.0 + 0.1 * (_rand.NextDouble() - 0.5));
                    }
                    else
                    {
                        power = 0.0;
                    }
                    _power = power;

                    if (_acousticsOn)
                    {
                        // While acoustics run, the bath temperature jitters around the target by
                        // ±power_factor/2. That is ±2.5 around 20.0 without temperature control,
                        // and ±1.0 around the setpoint with it.
                        bathTemp = target + power_factor * (_rand.NextDouble() - 0.5);
                    }
                    _bathTemperature = bathTemp;

                    if (_degasPumpOn)
                    {
                        // A running pump reports 50 ± 2.5. A stopped pump reports exactly 50.
                        degasPumpFeedback = 50.0 + 5.0 * (_rand.NextDouble() - 0.5);
                    }
                    else
                    {
                        degasPumpFeedback = 50.0;
                    }
                    _degasPumpSpeedFeedback = degasPumpFeedback;

                    if (_fountainPumpOn)
                    {
                        fountainPumpFeedback = 50.0 + 5.0 * (_rand.NextDouble() - 0.5);
                    }
                    else
                    {
                        fountainPumpFeedback = 50.0;
                    }
                    _fountainPumpSpeedFeedback = fountainPumpFeedback;
                   
                    // The timestamp marks when this run-time sample was taken, for listeners of
                    // the update event.
                    _rtEventTime = DateTime.Now;

                    if(_sendInstrumentUpdates == true)
			            RaiseInstrumentUpdateEvent();
                }
            }
            else if( !(SimulateInstrument || (InstrumentMode == InstrumentModeOption.Simulated)))
            {
                // "RW" reads power and "RB" reads bath temperature. The locals are passed by
                // reference, and the returned doubles are what get checked.
                double power_reply = ReadCommand("RW",ref power);
                double temp_reply = ReadCommand("RB",ref bathTemp);

                _rtEventTime = DateTime.Now;

                //Watch for spurious values
                if (Convert.ToDouble(power_reply) < 0 || Convert.ToDouble(power_reply) > 500)
                {

                    Logger.LogWarning("IssueRTCommand(): power = " + power_reply);
                    // A power outside 0 to 500 is logged and replaced with the previous cached
                    // _power, so one bad reply never reaches listeners. For example, a reply of
                    // 612 keeps the last good value.
                    power_reply = _power;
                }
                if (Convert.ToDouble(temp_reply) < -300 || Convert.ToDouble(temp_reply) > 200)
                {

                    Logger.LogWarning("IssueRTCommand(): bath temperature = " + temp_reply);
                    // The same applies to bath temperature: anything below -300 or above 200 keeps
                    // the last cached _bathTemperature.
                    temp_reply = _bathTemperature;
                }

                //Save the data for event notification
                _power = power_reply;
                _bathTemperature = temp_reply;

                // The pump speed feedback codes "GD" and "GF" are read straight into the cached
                // fields. Those fields are also passed by reference.
                _degasPumpSpeedFeedback = ReadCommand("GD", ref _degasPumpSpeedFeedback);
                _fountainPumpSpeedFeedback = ReadCommand("GF", ref _fountainPumpSpeedFeedback);

                if (SimulateRunTimeData == true)
                {
                    ReadRunTimeData();
                }

                Logger.LogInfo("Power " + _power + " Bath Temp " + _bathTemperature + "\r\n");

                if (_sendInstrumentUpdates == true)
                    RaiseInstrumentUpdateEvent();
            }

            return errorCode;
        }//issueRTCommand

        #endregion helper functions

        #region set properties

        //--------------------------------------------------------------------------------
        [Browsable(false)]
        public override bool AcousticsOn
        {
            get
            {
                return _acousticsOn;
            }
            set
            {
                String temp_str;
                // "BT" starts the acoustics and "EA" ends them. Both have a 2-byte reply in the
                // legacy table.
                if (value == true)
                {
                    temp_str = "BT";
                }
                else
                {
                    temp_str = "EA";
                }
                // The requested state and zero power are cached before any command is sent. In
                // NoInstrument and Simulated modes nothing else happens, so the cached state is
                // simply the request.
                _acousticsOn = value;
                _power = 0.0;

                string ret_str;
				string logString;
                string cmd = temp_str;
                bool watchdog_error;
                bool rf_error;
                bool interlock_error;
                byte tmpByte;
                if (value == true)
                {
                    logString = "On";
                }
                else
                {
                    logString = "Off";
                }
                Logger.LogInfo("Turn Acoustics " + logString);

                if (InstrumentMode == InstrumentModeOption.Instrument)
                {
                    // SendCommand is used here, not SendInstrumentCommand, so DTR is not toggled
                    // automatically. The success branch below sets it to match the requested
                    // state.
                    ret_str = this.SendCommand(cmd);
                    watchdog_error = ret_str.Contains("WF");
                    interlock_error = ret_str.Contains("IF");
                    rf_error = ret_str.Contains("CF");
                    // The reply is checked in a fixed order: a communication error first, then the
                    // "CF" command fault, then "WF", then "IF". Only the first match is handled,
                    // and every fault leaves _acousticsOn false.
                    if (ret_str.Contains("ERROR")) //Communications error
                    {
                        _acousticsOn = false;
                        Logger.LogError("Error sending " + cmd + " command");
                    }
                    else if (rf_error == true)
                    {
                        _acousticsOn = false;
                        Logger.LogError("Received a command fault");
                        tmpByte = 0;
                        // The third reply character holds a fault code. A reply of two characters
                        // or fewer gets 63, which never equals the 128 that triggers ClearError.
                        if (ret_str.Length > 2)
                        {
                            tmpByte = (byte)ret_str.ToCharArray()[2];
                        }
                        else
                        {
                            tmpByte = 63;
                        }
                        // A fault code of 128 is cleared through ClearError, which sends "CW". The
                        // acoustics stay off until they are requested again.
                        if (tmpByte == 128)
                        {
                            Logger.LogInfo("AcousticsOn.set(): Clearing watchdog error.");
                            ClearError();
                        }
                    }
                    else if (watchdog_error == true)
                    {
                        _acousticsOn = false;
                        Logger.LogError("Received a Water Level Fault");
                    }
                    else if (interlock_error == true)
                    {
                        _acousticsOn = false;
                        Logger.LogError("Received an Interlock Fault");
                    }
                    else
                    {
                        Logger.LogInfo(cmd + " Command Received Reply " + ret_str);
                        _instrumentComm.SetDtrEnable(value);
                        if (value)
                        {
                            logString = "On";
                        }
                        else
                        {
                            logString = "Off";
                        }
                        Logger.LogInfo("Turn Acoustics " + logString);
                    }
                    // This check runs after every command in Instrument mode, including an "off"
                    // request. If bit 0x80 of the error code is set, the acoustics are forced off
                    // again by sending "EA".
                    if (((int)InstrumentErrorCode & 0x80) == 0x80)
                    {

                        Logger.LogError("RF error present after starting treatment. Ending treatment.");
                        _acousticsOn = false;
                        SendInstrumentCommand("EA");
                    }
                }
            }
        }//acousticsOn.set

        //--------------------------------------------------------------------------------

        public override ConnectionModeOption ConnectionMode
        {
            get { return _connectionMode; }
            set
            {
                // The mode is cached first, so it is kept even in NoInstrument and Simulated
                // modes, where no command is sent.
                _connectionMode = value;
                if (InstrumentMode == InstrumentModeOption.NoInstrument ||
                    InstrumentMode == InstrumentModeOption.Simulated)
                {
                    return;
                }
                string connectionModeCommand = "SVR";
                switch (_connectionMode)
                {
                    case ConnectionModeOption.E:
                        // Mode E produces "SVR13". Every other mode, including values not listed,
                        // produces "SVR5". "SV" is not in the legacy table, so the reply is read
                        // as a terminated message.
                        connectionModeCommand = connectionModeCommand + "1" + "3"; //E - Instrument
                        break;
                    case ConnectionModeOption.LS:
                    case ConnectionModeOption.LRS:
                    case ConnectionModeOption.S:
                    default:
                        connectionModeCommand = connectionModeCommand + "5"; //S - Instrument
                        break;
                }
                SendInstrumentCommand(connectionModeCommand);
            }
        }

        //--------------------------------------------------------------------------------
        public override bool MotorEnable
        {
            get
            {
                return _motorsEnabled;
            }
            set
            {
                // Users without integration rights are ignored without any message. Otherwise "SM"
                // is written, then read back, and the cached flag takes the value the instrument
                // reports.
                if (this.UserHasIntegrationRights()) // Users can move system
                {
                    WriteCmdAndIgnoreHandling("SM", value);
                    _motorsEnabled = ReadCmdAndIgnoreHandling("SM", ref value);
                }
            }
        }//motorEnable.set

        //-----------------------------------------------------------------------------------
        public override bool DegasPump
        {
            get
            {
                return _degasPumpOn;
            }
            set
            {
                // This is computed before any field changes. It decides whether the on or off
                // timestamp is updated, so repeated "on" requests keep the original start time.
                bool state_changed = (_degasPumpOn != value);

                // Turning the pump on outside a priming run, while SafeToTurnDegasOn is false on a
                // real instrument, runs PrimePump instead. PrimePump sets _primePump before
                // setting this property, so its nested call gets past this guard.
                if (value == true && _primePump == false &&
                    (SafeToTurnDegasOn == false) &&
                    (SimulateInstrument == false))
                {
                    Logger.LogInfo("DegasPump: Cannot turn on. Prime Instead.");
                    string flagState = "_primePump flag is ";
                    if (_primePump)
                    {
                        flagState += "true";
                    }
                    else
                    {
                        flagState += "false";
                    }

                    Logger.LogInfo(flagState);
                    string safeFlagState = "SafeToTurnDegasOn is ";
                    if (SafeToTurnDegasOn)
                    {
                        safeFlagState += "true";
                    }
                    else
                    {
                        safeFlagState += "false";
                    }
                    Logger.LogInfo(safeFlagState);

                    // Bit 0x02 of the instrument error code blocks priming. The code's own comment
                    // ties it to the water tank. In that case the request is dropped without
                    // sending anything.
                    if (((int)this.InstrumentErrorCode & 0x02) == 0x02) //Cannot prime without the tank
                    {
                        Logger.LogWarning("Cannot Prime Degas Pump. Water tank missing");
                        return;
                    }
                    this.PrimePump();
                    return;
                }

                string logString;
                if (value == true)
                {
                    logString = "On";
                }
                else
                {
                    logString = "Off";
                }
                Logger.LogInfo("Turn Degas Pump " + logString);

                string cmd;
                if (value == true)
                {
                    cmd = "RP";
                }
                else
                {
                    cmd = "HP";
                }
                // The requested state is cached for the timestamp logic, but it is overwritten at
                // the end from the instrument error state.
                _degasPumpOn = value;

                if (_degasPumpOn == true)
                {
                    if (state_changed == true)
                    {
                        _degasOnTime = DateTime.Now;
                    }
                }
                else
                {
                    // Turning off always clears the on-time, which WaterIsDegassed reads. The
                    // off-time is only refreshed on a real on-to-off change.
                    _degasOnTime = null;
                    if (state_changed == true)
                    {
                        _degasOffTime = DateTime.Now;
                    }
                }
                // "RP" or "HP" is sent only when Connected. The readback of the error state below
                // happens either way.
                if (Connected == true)
                {
                    SendInstrumentCommand(cmd);
                }
                genericStepError degasError = getInstrumentError();
                // The final cached state is whatever the instrument reports: the pump counts as on
                // unless the DegasIsOff bit is set in the current error number. A command the
                // instrument rejected therefore does not leave _degasPumpOn reporting the request.
                _degasPumpOn = (degasError.ErrorNumber & InstrumentErrorClass.DegasIsOff.ErrorNumber) != InstrumentErrorClass.DegasIsOff.ErrorNumber;
            }
        }//degasPump.set

       public bool EnableHeartbeat
        {
            get
            {
                // Every read queries "SH" from the instrument, with the cached field passed by
                // reference. The cached field is not assigned from the returned value here.
                bool enable = ReadCmdAndIgnoreHandling("SH", ref _enableHeartbeat);
                return enable;
            }
            set
            {
                // The value is cached before "SH" is written, so the getter has the requested
                // state available for its by-reference argument.
                _enableHeartbeat = value;
                WriteCmdAndIgnoreHandling("SH", _enableHeartbeat);
            }            
        }

        //--------------------------------------------------------------------------------
        public override bool FountainPump
        {
            get
            {
                return _fountainPumpOn;
            }
            set
            {
                // The request is cached first. In Simulated mode it goes no further, and the
                // simulated model in IssueRTCommand uses this flag for pump feedback.
                _fountainPumpOn = value;
                if (InstrumentMode == InstrumentModeOption.Simulated)
                {
                    return;
                }

                if (value == true)
                {   
                    // On a real instrument that is not yet safe to run, bit 0x02 of the error code
                    // stops the pump from starting, and no "RF" is sent.
                    if (SafeToTurnDegasOn == false && SimulateInstrument == false)
                    {
                        if (((int)this.InstrumentErrorCode & 0x02) == 0x02) //Cannot prime without the tank
                        {
                            Logger.LogWarning("Cannot Prime Fountain Pump. Water tank missing");
                            return;
                        }
                    }
                }
                string logString;
                if (value == true)
                {
                    logString = "On";
                }
                else
                {
                    logString = "Off";
                }
                Logger.LogInfo("Turn Fountain Pump " + logString);

                string cmd;
                if (value == true)
                {
                    cmd = "RF"; //Fountain pump run
                }
                else
                {
                    cmd = "HF"; //Fountain pump halt
                }
                _fountainPumpOn = value;
                // "RF" and "HF" are sent only while the COM port is open. Otherwise just the
                // cached state changes.
                if (this.CommPortIsOpen == true)
                {
                    SendInstrumentCommand(cmd);
                }
                
            }
        }//fountainPump.set

        //--------------------------------------------------------------------------------
        public override double DegasPumpSpeedSetpoint
        {
            get
            {
                return _degasPumpSpeedSetpoint;
            }
            set
            {
                // Only users with development rights can change the setpoint. "SD" is written,
                // then read back, so the cached setpoint is the instrument's value, not the
                // requested one.
                if (this.UserHasDevelopmentRights()) // Only power users can change the command.
                {
                    WriteCmdAndIgnoreHandling("SD", value);
                    _degasPumpSpeedSetpoint = ReadCommand("SD", ref value);
                }
            }
        }//degasPumpSpeedSetpoint.set
       
        //--------------------------------------------------------------------------------
        public override double FountainPumpSpeedSetpoint
        {
            get
            {
                return _fountainPumpSpeedSetpoint;
            }
            set
            {
                // This mirrors the degas setpoint, using "SF" for the fountain pump.
                if (this.UserHasDevelopmentRights()) // Only power users can change the command.
                {
                    WriteCmdAndIgnoreHandling("SF", value);
                    _fountainPumpSpeedSetpoint = ReadCommand("SF", ref value);
                }
            }
        }//fountainPumpSpeedSetpoint.set

        //--------------------------------------------------------------------------------
        public override double DegasPumpSpeedFeedback
        {
            get
            {
                return _degasPumpSpeedFeedback;
            }
        }//degasPumpSpeedFeedback

        //--------------------------------------------------------------------------------
        public override double FountainPumpSpeedFeedback
        {
            get
            {
                return _fountainPumpSpeedFeedback;
            }
        }//fountainPumpSpeedFeedback

        //-----------------------------------------------------------------------------------
        public override double PumpOnTime
        {
            get
            {
                return _pumpOnTime;
            }
        }//pumpOnTime

        //--------------------------------------------------------------------------------
        public override double TransducerOnTime
        {
            get
            {
                return _transducerOnTime;
            }
        }//transducerOnTime

        //--------------------------------------------------------------------------------
        public override string Method
        {
            // Without a script engine the method name is the empty string.
            get { return _theScriptEngine != null ? _theScriptEngine.CurrentScriptName : ""; }
            set
            {
                // Null or empty names are ignored, so neither the script engine nor _currentMethod
                // is ever cleared through this setter.
                if (string.IsNullOrEmpty(value)) return;
                if (_theScriptEngine != null)
                    _theScriptEngine.CurrentScriptName = value;
                if (_currentMethod != null)
                    _currentMethod.Name = value;
            }
        }//method.set

        //-------------------------------------------------------------------------------
        public override bool TreatmentIsDone
        {
            get
            {
                return ReadTreatmentIsDone();
            }
        }//TreatmentIsDone

        //-------------------------------------------------------------------------------
        public override int MaxConsecutiveWatchdogErrors
        {
            get
            {
                return _maxConsecutiveWatchdogErrors;
            }
            set
            {
                // Without development rights the assignment is skipped and no error is reported.
                // The same applies to the two limits below.
                if (this.UserHasDevelopmentRights()) // Only power users can change the command.
                {
                    _maxConsecutiveWatchdogErrors = value;
                }
            }
        }
        //-------------------------------------------------------------------------------
        public override int MaxConsecutiveHeartbeatErrors
        {
            get
            {
                return _maxConsecutiveHeartbeatErrors;
            }
            set
            {
                if (this.UserHasDevelopmentRights()) // Only power users can change the command.
                {
                    _maxConsecutiveHeartbeatErrors = value;
                }
            }
        }
        //-------------------------------------------------------------------------------
        public override int MaxConsecutiveRFCommErrors
        {
            get
            {
                return _maxConsecutiveRFCommErrors;
            }
            set
            {
                if (this.UserHasDevelopmentRights()) // Only power users can change the command.
                {
                    _maxConsecutiveRFCommErrors = value;
                }
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlSetpoint
        {
            get
            {
                // Each temperature-control getter seeds a local with the matching _tempController
                // value and passes it by reference to ReadCommand with its three-letter code. The
                // result of ReadCommand is what is returned.
                double val = _tempController.SetPoint;
                val = ReadCommand("TCS", ref val);
                return val;
            }
            set
            {
                // Each temperature-control setter updates the local _tempController first and then
                // writes the same value to the instrument under the matching code. The value is
                // not read back afterwards.
                _tempController.SetPoint = value;
                WriteCmdAndIgnoreHandling("TCS", value);
            }
        }
       //-------------------------------------------------------------------------------
        public override double TemperatureControlMinTemperature
        {
            get
            {
                double val = _tempController.MinimumTemperature;
                val = ReadCommand("TCN", ref val);
                return val;
            }
            set
            {
                _tempController.MinimumTemperature = value;
                WriteCmdAndIgnoreHandling("TCN", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlMaxTemperature
        {
            get
            {
                double val = _tempController.MaximumTemperature;
                val = ReadCommand("TCH", ref val);
                return val;
            }
            set
            {
                _tempController.MaximumTemperature = value;
                WriteCmdAndIgnoreHandling("TCH", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlResumeMinTemperature
        {
            get
            {
                double val = _tempController.ResumeMinimumTemperature;
                val = ReadCommand("TCU", ref val);
                return val;
            }
            set
            {
                _tempController.ResumeMinimumTemperature = value;
                WriteCmdAndIgnoreHandling("TCU", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlResumeMaxTemperature
        {
            get
            {
                double val = _tempController.ResumeMaximumTemperature;
                val = ReadCommand("TCV", ref val);
                return val;
            }
            set
            {
                _tempController.ResumeMaximumTemperature = value;
                WriteCmdAndIgnoreHandling("TCV", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlFaultMinTemperature
        {
            get
            {
                double val = _tempController.FaultMinimumTemperature;
                val = ReadCommand("TCF", ref val);
                return val;
            }
            set
            {
                _tempController.FaultMinimumTemperature = value;
                WriteCmdAndIgnoreHandling("TCF", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlFaultMaxTemperature
        {
            get
            {
                double val = _tempController.FaultMaximumTemperature;
                val = ReadCommand("TCX", ref val);
                return val;
            }
            set
            {
                _tempController.FaultMaximumTemperature = value;
                WriteCmdAndIgnoreHandling("TCX", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlProportionalGain
        {
            get
            {
                double val = _tempController.Kp;
                val = ReadCommand("TCP", ref val);
                return val;
            }
            set
            {
                _tempController.Kp = value;
                WriteCmdAndIgnoreHandling("TCP", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlIntegralGain
        {
            get
            {
                double val = _tempController.Ki;
                val = ReadCommand("TCI", ref val);
                return val;
            }
            set
            {
                _tempController.Ki = value;
                WriteCmdAndIgnoreHandling("TCI", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlDerivativeGain
        {
            get
            {
                double val = _tempController.Kd;
                val = ReadCommand("TCD", ref val);
                return val;
            }
            set
            {
                _tempController.Kd = value;
                WriteCmdAndIgnoreHandling("TCD", value);
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlBathTemperature
        {
            get
            {
                // This and the getters below are read-only. They query live controller values
                // (temperature, error, rate, command, integrator, derivative, treatment power)
                // under their own codes.
                double val = _tempController.Temperature;
                val = ReadCommand("TCB", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlError
        {
            get
            {
                double val = _tempController.Error;
                val = ReadCommand("TCE", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlUpdateRate
        {
            get
            {
                double val = _tempController.UpdateRate;
                val = ReadCommand("TCT", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlCommand
        {
            get
            {
                double val = _tempController.Command;
                val = ReadCommand("TCC", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlIntegratorSum
        {
            get
            {
                double val = _tempController.IntegratorSum;
                val = ReadCommand("TCM", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlDerivative
        {
            get
            {
                double val = _tempController.Derivative;
                val = ReadCommand("TCR", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override double TemperatureControlTreatmentPower
        {
            get
            {
                double val = _tempController.TreatmentPower;
                val = ReadCommand("TCW", ref val);
                return val;
            }
        }
        //-------------------------------------------------------------------------------
        public override bool TemperatureControlRegulated
        {
            get
            {
                // This is the boolean counterpart of the getters above and uses
                // ReadCmdAndIgnoreHandling with "TCA".
                bool val = _tempController.Regulated;
                val = ReadCmdAndIgnoreHandling("TCA", ref val);
                return val;
            }
        }
        //--------------------------------------------------------------------------------

        #endregion set properties

        #region set commands
        //--------------------------------------------------------------------------------
        public sealed override genericStepError SetMethod(string methodName)
        {
            genericStepError aError = ScriptEngine.StepError.NoError;
            try
            {
                // Any exception thrown while setting Method is turned into ScriptLoadError and
                // logged. Otherwise the result is NoError.
                this.Method = methodName;

            }
            catch (Exception ex)
            {
                aError = ScriptEngine.StepError.ScriptLoadError;
                Logger.LogError("Error " + ex.Message + " Loading Script " + methodName);
            }
            return aError;
        }

        //--------------------------------------------------------------------------------
        public sealed override bool ClearLatchedInputs()
        {
            // In NoInstrument and Simulated modes this reports success without sending anything.
            if ((InstrumentMode == InstrumentModeOption.NoInstrument) ||
                (InstrumentMode == InstrumentModeOption.Simulated))
            {
                return true;
            }

            String ret_str;
            bool ret_val = false;

            // "CL" is sent with a 2-byte reply. Success means the echo contains "CL".
            ret_str = SendBinaryCommand("CL", 2);
            if (ret_str.Contains("CL"))
            {
                ret_val = true;
            }

            return (ret_val);
        }//clearClatchedInputs

        //--------------------------------------------------------------------------------
        public sealed override bool ClearError()
        {
            if ((InstrumentMode == InstrumentModeOption.NoInstrument) || (InstrumentMode == InstrumentModeOption.Simulated))
            {
                return true;
            } 

            String ret_str;
            bool ret_val = false;

            // This works like ClearLatchedInputs but with "CW". AcousticsOn calls it to clear a
            // command fault code of 128.
            ret_str = SendBinaryCommand("CW", 2);
            if (ret_str.Contains("CW"))
            {
                ret_val = true;
            }

            return (ret_val);
        }//clearWatchdogTimer

        //--------------------------------------------------------------------------------
        public override bool CommPortIsOpen
        {
            get
            {
                bool comm_opened = false;
                // With no comm object, the port counts as closed rather than throwing.
                if (_instrumentComm != null)
                {
                    comm_opened = _instrumentComm.IsCommPortOpen();
                }
                return comm_opened;
            }
        }
        //--------------------------------------------------------------------------------
        protected sealed override void BuildLegacyCommandTable(string InstrumentType)
        {
            Logger.LogInfo("Building Legacy Command Table for " +InstrumentType + "-Instrument");
            // The table is emptied first, so calling this again for another instrument type
            // rebuilds it from scratch.
            _LegacyCommandTable.Clear();

            //List of all commands
            _LegacyCommandTable.Add("CO", 0);
            _LegacyCommandTable.Add("CP", 0);
            _LegacyCommandTable.Add("PW", 0);
            _LegacyCommandTable.Add("RP", 0);
            _LegacyCommandTable.Add("RO", 5);
            _LegacyCommandTable.Add("WE", 0);
            _LegacyCommandTable.Add("SP", 0);
            _LegacyCommandTable.Add("HP", 0);
            _LegacyCommandTable.Add("ET", 0);
            _LegacyCommandTable.Add("EA", 2);
            _LegacyCommandTable.Add("EF", 0);
            _LegacyCommandTable.Add("BT", 2);
            _LegacyCommandTable.Add("DL", 3);
            _LegacyCommandTable.Add("WN", 0);
            _LegacyCommandTable.Add("WF", 0);

            // Only "E", "S" and "L" add the type-specific sizes for "RT", "RS" and "RE". For any
            // other type these codes are missing, so they are read as terminated messages.
            if (InstrumentType == "E")
            {
                _LegacyCommandTable.Add("RT", 15);
                _LegacyCommandTable.Add("RS", 4);
                _LegacyCommandTable.Add("RE", 20);
            }
            else if (InstrumentType == "S")
            {
                _LegacyCommandTable.Add("RT", 13);
                _LegacyCommandTable.Add("RS", 3);
                _LegacyCommandTable.Add("RE", 18);
            }
            else if (InstrumentType == "L")
            {
                _LegacyCommandTable.Add("RT", 14);
                _LegacyCommandTable.Add("RS", 3);
                _LegacyCommandTable.Add("RE", 19);
            }
            Logger.LogInfo("Done Building Legacy Command Table");
        }
        //--------------------------------------------------------------------------------
        protected sealed override uint GetReplySize(string cmd)
        {
            uint size = 0;

            // The size is looked up from the first two characters only. "SVR5" is looked up as
            // "SV", and "TCS" as "TC". A command shorter than two characters makes Substring
            // throw.
            string cmd_code = cmd.Substring(0,2);
            if (_LegacyCommandTable.Contains(cmd_code))
            {
                // For example, on an "E" instrument "RS" gives 4. An unlisted code such as "GD"
                // gives _terminatedMessage.
                size = Convert.ToUInt32(_LegacyCommandTable[cmd_code]);
            }
            else
            {
                size = _terminatedMessage;
            }
            return size;
        }//getReplySize

        //-----------------------------------------------------------------------------
        public sealed override byte[] SendInstrumentCommand(byte[] cCommand, byte[] simReply)
        {
            String aStr;
            String replyStr;
            byte[] status;

            // The bytes are converted to a string, sent through the string overload, and the reply
            // is converted back to bytes. The two-argument form also passes a simulated reply
            // through.
            String cmdStr = StringMethods.StrMethods.charArrayToString(cCommand);
            replyStr = StringMethods.StrMethods.charArrayToString(simReply);
            aStr = SendInstrumentCommand(cmdStr, replyStr);
            status = StringMethods.StrMethods.StringTocharArray(aStr);

            return (status);
        }//send_instrumentCommand

        //-----------------------------------------------------------------------------
        public sealed override byte[] SendInstrumentCommand(byte[] cCommand)
        {
            String aStr;
            byte[] status;
		    String cmdStr = StringMethods.StrMethods.charArrayToString(cCommand);
		    aStr = SendInstrumentCommand(cmdStr, "");
		    status = StringMethods.StrMethods.StringTocharArray(aStr);

            return (status);
        }//send_instrumentCommand

        public sealed override string SendInstrumentCommand(string cmd)
        {
            // An empty simulated reply is passed, so with SimulateInstrument set this returns "".
            String ret_str = SendInstrumentCommand(cmd,"");
            return ret_str;
        }//send_instrumentCommand

        //-----------------------------------------------------------------------------
        public sealed override string SendInstrumentCommand(string cmd, string simRetVal)
        {
            String returnData;
            // The reply length is worked out before any branch, so GetReplySize runs even in
            // simulated modes.
            int count = (int)GetReplySize(cmd);

            // "No Reply" is what callers get in Simulated mode and after a send that throws.
            // Parsers such as ReadState must reject it.
            returnData = "No Reply";
            // Return faux data when appopriate
            if (SimulateInstrument)
            {
                returnData = simRetVal;
            }
            else if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                returnData = returnData;
            }
            else
            {
                try
                {
                    // Get data from instrument
                    if (cmd == "ET" || cmd == "EA")
                    {
                        // DTR is lowered before "ET" and "EA" are sent. For "IE" the error state
                        // is refreshed first.
                        _instrumentComm.SetDtrEnable(false);
                    }
                    else if (cmd == "IE")
                    {
                        this.getInstrumentError();
                    }

                    returnData = SendBinaryCommand(cmd, (uint)count);

                    // DTR is raised only after "BT" has been sent, so the line goes high once the
                    // start command has gone out.
                    if (cmd == "BT")
                    {
                        _instrumentComm.SetDtrEnable(true);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and not rethrown. The caller then gets "No Reply", or
                    // a reply if the exception happened after SendBinaryCommand returned.
                    Logger.LogError("Send_instrumentCommand: Error " + ex.Message + " Sending " + cmd + " to Instrument");
                }

            }//else
            return returnData;
        }//send_instrumentCommand

        //-----------------------------------------------------------------------------------
        public sealed override bool PrimePump()
        {
            if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                return false;
            }

            // _primePump lets the nested DegasPump set get past the priming guard in that setter.
            // It is reset once the pump is stopped.
            _primePump = true;
            this.DegasPump = true;
            // This runs the degas pump for 40 × 250 ms = 10 seconds. Application.DoEvents keeps
            // window messages flowing while this thread sleeps.
            for (int i = 0; i < 40; i++)
            {
                System.Threading.Thread.Sleep(250);
                Application.DoEvents();
            }
            this.DegasPump = false;
            _primePump = false;
            // Success means the pump reads as off afterwards. After the setter runs, that value
            // comes from the instrument's DegasIsOff bit.
            return !this.DegasPump;
        }
        //-----------------------------------------------------------------------------
        public sealed override bool ResetPumpOnTime()
        {
            if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                Logger.LogInfo("COM port is closed. Unable to reset Pump On Time.");
                return false;
            }

            // "CP" clears the pump counter. The counter is then read back and rounded to one
            // decimal, and success means it now reads exactly 0.0.
            SendInstrumentCommand("CP");
            _pumpOnTime = Math.Round(ReadPumpOnTime(), 1);
            return (PumpOnTime == 0.0);

        }//set resetPumpTimer
        //-----------------------------------------------------
        public sealed override bool ResetTransducerOnTime()
        {
            if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                Logger.LogInfo("COM port is closed. Unable to reset Transducer On Time.");
                return false;
            }

            // Resetting transducer time also requires field-service rights. Without them nothing
            // is sent and false is returned.
            if (this.UserHasFieldServiceRights() == false) // Field Service and Manufacturing only
            {
                Logger.LogInfo("User doesn't have sufficient rights to reset transducer ON time");
                return false;
            }
            // "CO" is sent, and the counter is read back the same way as in ResetPumpOnTime.
            SendInstrumentCommand("CO");
            _transducerOnTime = Math.Round(ReadTransducerOnTime(), 1);
            return (TransducerOnTime == 0.0);
        }//ResetTransducerTimer
        //------------------------------------------------------
        public sealed override bool WriteControllerBoardFlash()
        {
            if (InstrumentMode == InstrumentModeOption.Simulated) 
            {
                Logger.LogInfo("COM port is closed. Unable to write controller board flash.");
                return false;
            }

            string ret_str;
            string ret_str2;
            bool ret_val;
            // The commands "SVR", "SVR1" and "WC" are sent in that order. The result depends only
            // on the reply to "WC" containing "WC".
            ret_str = SendCommand("SVR");
            ret_str2 = SendCommand("SVR1");
            ret_str2 = SendCommand("WC");
            if (ret_str.Contains("SVR"))
            {
                // If the first reply echoes "SVR", the whole reply text is sent back as a command.
                SendCommand(ret_str);
            }
            ret_val = ret_str2.Contains("WC");

            return (ret_val);
        }//writeControllerBoardFlash

        //------------------------------------------------------
        public sealed override bool WritePowerBoardFlash()
        {
            if (InstrumentMode == InstrumentModeOption.Simulated)
            {
                Logger.LogInfo("COM port is closed. Unable to write power board flash.");
                return false;
            }

            // With _simulateInstrument set, the flash write reports success without sending
            // anything.
            if (_simulateInstrument == true)
            {
                return true;
            }

            String ret_str;
            bool ret_val = false;
            // "BSWF" is sent, and success means the reply contains "WF".
            ret_str = SendCommand("BSWF");
            ret_val = ret_str.Contains("WF");
            return (ret_val);
        }//writePowerBoardFlash
        //------------------------------------------------------
        #endregion set commands

        #region other read commands
        public override bool WaterIsDegassed
        {
            get
            {               
                if (InstrumentMode == InstrumentModeOption.Simulated)
                {
                    return false;
                }

                // While the pump runs, the water counts as degassed only if bit 8 is clear in the
                // last error number, and either the pump has run longer than _degasMinOnTime
                // minutes or it was switched off less than _degasMaxOffTime minutes before this
                // run. For example, with a minimum of 30, a run of 10 minutes that follows a
                // 5-minute stop with a maximum of 15 counts as degassed.
                if (_degasPumpOn == true)
                {
                    // The && stops evaluation when bit 8 is set, so the timestamps are not read in
                    // that case.
                    if (((_lastInstrumentErrorNumber & 8u) != 8u) &&
                        ((DateTime.Now.Subtract((DateTime)_degasOnTime)).TotalMinutes > _degasMinOnTime ||
                         ((_degasOffTime != null) && ((DateTime.Now.Subtract((DateTime)_degasOffTime)).TotalMinutes < _degasMaxOffTime))))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // When the pump is off, the water stays degassed only while the time since it
                    // stopped is under a positive _degasMaxOffTime. A maximum of 0 makes a stopped
                    // pump always report false.
                    if (_degasMaxOffTime > 0.0 && _degasOffTime != null && (DateTime.Now.Subtract((DateTime)_degasOffTime)).TotalMinutes < _degasMaxOffTime)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }//get
        }//water is degassed
        #endregion
    }
}
