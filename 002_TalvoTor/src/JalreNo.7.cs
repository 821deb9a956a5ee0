/*
 * Part of the JalreNo instrument class. It talks to the instrument through short text commands and
 * caches the last value read or written in private fields. Many getters just return those fields,
 * and the Read methods refresh them. Writable settings send a "BS"-prefixed command and then call
 * the matching Read method, so the cache holds what the instrument reports rather than what was
 * requested; several of these setters first check a user-rights method and silently ignore the
 * write when it fails. File-log and simulation modes short-circuit many calls with fixed or
 * caller-supplied values instead of sending commands. The monitor-status property starts a
 * background status thread once and, when switched off, waits briefly for that thread to report
 * itself inactive.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Utilities;
using LoggerExtension;

namespace TalvoTor
{
    public sealed partial class JalreNo : InstrumentControl
    {
        /// <summary>
        /// Turning this on starts MonitorControllerStatus on a new thread, but only if no thread
        /// object exists yet. Turning it off only clears the flag and waits; it never stops or
        /// joins the thread itself.
        /// </summary>
        public override bool MonitorInstrumentStatus
        {
            get
            {
                return this._useMonitorThread;
            }
            set
            {
                this._useMonitorThread = value;
                if (this._useMonitorThread)
                {
                    // This setter never resets _monitorThread to null, so setting the property to
                    // true again never creates a second thread.
                    if (this._monitorThread == null)
                    {
                        // This thread runs for the life of the program.
                        this._monitorThread = new Thread(this.MonitorControllerStatus);
                        this._monitorThread.Start();
                    }
                }
                else
                {
                    // Polls _monitorThreadActive every 10 ms, up to 100 times, so the setter
                    // blocks for at most about one second. It returns early as soon as the flag
                    // clears, and simply gives up when the count runs out.
                    int eventLoopCount = 100;
                    while (this._monitorThreadActive &&
                           eventLoopCount > 0)
                    {
                        eventLoopCount--;
                        Thread.Sleep(10);
                    }
                }
            }
        }

        #region Communications Support Functions
        /// <summary>
        /// A read-only wrapper around SendDoubleValue. The ref value is the seed: it is returned
        /// unchanged when the reply carries no echo of cmd, when conversion fails, or in simulation
        /// or file-log mode.
        /// </summary>
        public double ReadDoubleValue(string cmd, ref double value)
        {
            return this.SendDoubleValue(cmd, ref value, false);
        }
        
        /// <summary>
        /// A read-only wrapper around SendStringValue. As with the double version, the caller's
        /// value is the fallback result whenever no usable reply is parsed.
        /// </summary>
        public string ReadStringValue(string cmd, ref string value)
        {
            return this.SendStringValue(cmd, ref value, false);
        }

        /// <summary>
        /// Writes a boolean setting by sending the command code with an 'n' or 'f' suffix, then
        /// parses the instrument's echoed state back.
        /// </summary>
        public bool WriteBoolValue(string cmd, ref bool value)
        {
            return SendBoolValue(cmd, ref value, true);
        }
        
        /// <summary>
        /// Sends "BS" plus cmd (and, when doWrite is set, the encoded value), then finds cmd in the
        /// reply and converts the text after it. Example: cmd "cc", value true, doWrite true sends
        /// "BSccn"; a reply "ccn" gives true, while a reply "ccf" gives false.
        /// </summary>
        public bool SendBoolValue(string cmd, ref bool value, bool doWrite)
        {
            string retStr;
            string localData;
            int idx;
            object value_type;
            bool retval = value;

            // In simulation and file-log modes no command is sent, and the caller's value comes
            // straight back.
            if ((InstrumentMode == InstrumentModeOption.SimulationMode) || (InstrumentMode == InstrumentModeOption.FileLogMode))
            {
                return value;
            }

            localData = cmd;

            value_type = value;
            if (doWrite == true)
            {
                if (Type.GetTypeCode(value_type.GetType()) == TypeCode.Boolean)
                {
                    // Booleans are encoded as a single trailing letter with no separator: 'n' for
                    // true and 'f' for false.
                    if (value == true)
                        localData += 'n';
                    else
                        localData += 'f';
                }
                else
                {
                    localData += " " + Convert.ToString(value);
                }
            }

            retStr = SendCommand("BS" + localData);

            // The reply is expected to echo the command code. Everything before the first
            // occurrence is ignored, and the parse starts right after it.
            idx = retStr.IndexOf(cmd);
            // retval is reset to the caller's value before parsing, so a missing echo or any
            // conversion exception returns the input unchanged.
            retval = value;
            try
            {
                Type t = value_type.GetType();
                bool? tempBool;
                if (idx >= 0)
                {
                    idx += cmd.Length;
                    if (idx <= retStr.Length)
                    {
                        retStr = retStr.Substring(idx);
                    }
                    if (Type.GetTypeCode(value_type.GetType()) == TypeCode.Boolean)
                    {
                        // Only the first character after the echo matters: 'n' means true and any
                        // other character means false. If the reply ends right after the echo,
                        // ToCharArray throws, and the catch block logs the error and keeps the
                        // caller's value.
                        char[] temp = retStr.ToCharArray(0, 1);
                        tempBool = temp[0] == 'n' ? true : false;
                        retval = (bool)Convert.ChangeType(tempBool, t);
                    }
                    else
                    {
                        retStr = retStr.Substring(1);
                        retval = (bool)Convert.ChangeType(retStr, t);
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion failures are logged with the command, the target type and the raw
                // reply. They are not rethrown, so callers cannot tell a failed parse from a reply
                // that matched their input.
                _logger.LogError("Error converting reply to " + cmd + " to type " + Convert.ToString(value_type.GetType()));
                _logger.LogError("Response was " + retStr);
                _logger.LogError("Error was " + ex.Message);
            }
            return retval;
        }

        /// <summary>
        /// Same exchange as SendBoolValue, for doubles. Example: cmd "vq", doWrite false sends
        /// "BSvq"; a reply "vq 40.5" leaves " 40.5" after the echo, dropping its first character
        /// gives "40.5", and ChangeType returns 40.5.
        /// </summary>
        public double SendDoubleValue(string cmd, ref double value, bool doWrite)
        {
            string retStr;
            string localData;
            int idx;
            object value_type;
            double retval = value;
            if ((InstrumentMode == InstrumentModeOption.SimulationMode) || (InstrumentMode == InstrumentModeOption.FileLogMode))
            {
                return value;
            }

            localData = cmd;

            value_type = value;
            if (doWrite == true)
            {
                if (Type.GetTypeCode(value_type.GetType()) == TypeCode.Boolean)
                {
                    if (value != 0)
                        localData += 'n';
                    else
                        localData += 'f';
                }
                else
                {
                    // Numbers go after a single space, for example "BSsit 50". Convert.ToString
                    // and Convert.ChangeType both use the current culture, so the decimal
                    // separator written and expected follows the machine's regional settings.
                    localData += " " + Convert.ToString(value);
                }
            }

            retStr = SendCommand("BS" + localData);

            idx = retStr.IndexOf(cmd);
            retval = value;
            try
            {
                Type t = value_type.GetType();
                bool? tempBool;
                if (idx >= 0)
                {
                    idx += cmd.Length;
                    if (idx <= retStr.Length)
                    {
                        retStr = retStr.Substring(idx);
                    }
                    if (Type.GetTypeCode(value_type.GetType()) == TypeCode.Boolean)
                    {
                        char[] temp = retStr.ToCharArray(0, 1);
                        tempBool = temp[0] == 'n' ? true : false;
                        retval = (double)Convert.ChangeType(tempBool, t);
                    }
                    else
                    {
                        // Drops exactly one character after the echo, the separator, before
                        // converting. A reply with extra spaces or text after the number makes
                        // ChangeType throw, and that is handled by the catch below.
                        retStr = retStr.Substring(1);
                        retval = (double)Convert.ChangeType(retStr, t);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error converting reply to " + cmd + " to type " + Convert.ToString(value_type.GetType()));
                _logger.LogError("Response was " + retStr);
                _logger.LogError("Error was " + ex.Message);
            }
            return retval;
        }

        /// <summary>
        /// String version of the same exchange. Example: cmd "ss" sends "BSss", and a reply "ss
        /// 12345" yields "12345" once the single separator character is dropped. value is also used
        /// to find the target type, so it is passed in as a non-null seed.
        /// </summary>
        public string SendStringValue(string cmd, ref string value, bool doWrite)
        {
            string retStr;
            string localData;
            int idx;
            object value_type;
            string retval = value;
            if ((InstrumentMode == InstrumentModeOption.SimulationMode) || (InstrumentMode == InstrumentModeOption.FileLogMode))
            {
                return value;
            }

            localData = cmd;

            value_type = value;
            if (doWrite == true)
            {
                if (Type.GetTypeCode(value_type.GetType()) == TypeCode.Boolean)
                {
                    if (value != null)
                        localData += 'n';
                    else
                        localData += 'f';
                }
                else
                {
                    localData += " " + Convert.ToString(value);
                }
            }

            retStr = SendCommand("BS" + localData);

            idx = retStr.IndexOf(cmd);
            retval = value;
            try
            {
                Type t = value_type.GetType();
                bool? tempBool;
                if (idx >= 0)
                {
                    idx += cmd.Length;
                    if (idx <= retStr.Length)
                    {
                        retStr = retStr.Substring(idx);
                    }
                    if (Type.GetTypeCode(value_type.GetType()) == TypeCode.Boolean)
                    {
                        char[] temp = retStr.ToCharArray(0, 1);
                        tempBool = temp[0] == 'n' ? true : false;
                        // ChangeType to string returns the remaining reply text, everything after
                        // the dropped character.
                        retval = (string)Convert.ChangeType(tempBool, t);
                    }
                    else
                    {
                        retStr = retStr.Substring(1);
                        retval = (string)Convert.ChangeType(retStr, t);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Error converting reply to " + cmd + " to type " + Convert.ToString(value_type.GetType()));
                _logger.LogError("Response was " + retStr);
                _logger.LogError("Error was " + ex.Message);
            }
            return retval;
        }

        /// <summary>
        /// Sends "BSccn" when fatal is true and "BSccf" otherwise. The parsed reply returned by
        /// WriteBoolValue is discarded here.
        /// </summary>
        public void SetFanFailIsFatalFlag(bool fatal)
        {
            WriteBoolValue("cc", ref fatal);
        }
        #endregion

        // Defined in Shared control base class with virtual set
        public override string DegasPumpSerialNumber
        {
            get
            {
                return _degasPumpSerialNumber;
            }
            set
            {
                // Without field-service rights the write is silently ignored and the cached serial
                // number is left as it was.
                if (UserHasFieldServiceRights())
                {
                    // The degas pump serial number is written through WriteCmdAndIgnoreHandling
                    // with "SVD", not through a "BS" command like the transducer fields below.
                    this.WriteCmdAndIgnoreHandling("SVD", value);

                    // Read back in case write failed
                    _degasPumpSerialNumber = ReadDegasPumpSerialNumber();
                }
            }
        }

        public override string TransducerModel
        {
            get
            {
                return _transducerModel;
            }
            set
            {
                if (UserHasFieldServiceRights())
                {
                    // The model text is appended directly after "BSsm" with no separator.
                    SendCommand("BSsm" + value);

                    // Read back in case write failed
                    _transducerModel = ReadTransducerModel();
                }
            }
        }

        public override string TransducerSerialNumber
        {
            get
            {
                return _transducerSerialNumber;
            }
            set
            {
                if (UserHasFieldServiceRights())
                {
                    SendCommand("BSst" + value);

                    // Read back in case write failed
                    _transducerSerialNumber = ReadTransducerSerialNumber();
                }
            }
        }

        public override double TransducerFrequency
        {
            get
            {
                return _transducerFrequency;
            }
            set
            {
                if (UserHasFieldServiceRights())
                {
                    // Numeric transducer settings are sent with a space before the value, matching
                    // the layout SendDoubleValue expects when it reads them back.
                    SendCommand("BSvq " + value);

                    // Read back in case write failed
                    _transducerFrequency = ReadTransducerFrequency();
                }
            }
        }

        public override double TransducerImpedance
        {
            get
            {
                return _transducerImpedance;
            }
            set
            {
                if (UserHasFieldServiceRights())
                {
                    SendCommand("BSsit " + value);

                    // Read back in case write failed
                    _transducerImpedance = ReadTransducerImpedance();
                }
            }
        }

        public override double CalibrationImpedance
        {
            get
            {
                return _calibrationImpedance;
            }
            set
            {
                // Unlike the other transducer settings, this one needs factory-service rights
                // rather than field-service rights.
                if (UserHasFactoryServiceRights())
                {
                    SendCommand("BSsic " + value);

                    // Read back in case write failed
                    _calibrationImpedance = ReadCalibrationImpedance();
                }
            }
        }

        public override double AcousticEfficiency
        {
            get
            {
                return _acousticEfficiency;
            }
            set
            {
                // File-log mode skips the write entirely, so the cache keeps its previous value.
                if (InstrumentMode == InstrumentModeOption.FileLogMode)
                    return;

                // First send write command in case instrument is in RT mode
                string answer = SendCommand("BSae " + value);
                // The reply itself is taken as the new value. Only a reply that parses whole as a
                // double updates the cache; an empty or non-numeric reply leaves
                // _acousticEfficiency unchanged.
                if (!string.IsNullOrEmpty(answer))
                {
                    // Read back from instrument in case write failed
                    double result = 1.0;
                    if (Double.TryParse(answer, out result))
                    {
                        _acousticEfficiency = result;
                    }
                }
            }
        }

        /// <summary>
        /// In file-log mode the value is fixed at 1.0. Otherwise it reads "ae" with a seed of 1.0,
        /// which is also what comes back when the instrument does not echo the command.
        /// </summary>
        public override sealed double ReadAcousticEfficiency()
        {
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _acousticEfficiency = 1.0;
            }
            else
            {
                double val = 1.0;
                _acousticEfficiency = this.ReadDoubleValue("ae", ref val);
                // Rounds to two decimals, so 0.8567 becomes 0.86. Math.Round defaults to
                // round-half-to-even.
                _acousticEfficiency = Math.Round(_acousticEfficiency, 2);
            }

            return _acousticEfficiency;
        }

        /// <summary>
        /// Queries the instrument on every get, except in design mode, where it returns 0 so
        /// designers never issue commands.
        /// </summary>
        public override int RfBoardErrorNumber
        {
            get
            {
                UInt32 p;
                int val;

                if (this.DesignMode || Utilities.HelpUtility.DesignMode)
                {
                    val = 0;
                }
                else
                {
                    p = 0;
                    try
                    {
                        // Reads "GR" first and falls back to "CN" only when GR reports 0. If GR
                        // throws, p is still 0, the exception is logged, and 0 is returned.
                        p = this.ReadCmdAndIgnoreHandling("GR", ref p);
                        if (p == 0)
                        {
                            p = this.ReadCmdAndIgnoreHandling("CN", ref p);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _logger.LogError("Exception: " + ex.Message + "RfBoardErrorNumber get()");
                    }

                    // The unsigned code is cast to int in the default unchecked context, so codes
                    // above int.MaxValue come back negative.
                    val = (int)p;
                }
                return val;
            }
        }

        public override bool InstrumentLight
        {
            get
            {
                return _instrumentLightOn;
            }
            set
            {
                // Issue #1925: The ST command that sets this seems to be flaky.  Workaround is teo either set it multiple times until it 'takes'
                // or don't set it if we don't have to.
                int set_count = 10;
                // Writes are skipped when the cached state already matches. Otherwise the loop
                // retries up to ten times, 20 ms apart, and stops once the state returned by the
                // write equals the requested value.
                while (this._instrumentLightOn != value)
                {
                    // Prevent loop forever.
                    if (set_count-- <= 0)
                        break;

                    // The cache is taken from the write call's result rather than set to value, so
                    // a write that did not take leaves the loop running.
                    this._instrumentLightOn = this.WriteCmdAndIgnoreHandling("ST", value);
                    System.Threading.Thread.Sleep(20);
                }
            }
        }

        public override bool DoorLight
        {
            get
            {
                return _doorLightOn;
            }
            set
            {
                // The loop ends only when _doorLightOn matches value, so it relies on
                // WriteDoorLightOn updating that field; the counter caps it at ten writes about 20
                // ms apart.
                int set_count = 10;
                while (_doorLightOn != value)
                {
                    // Prevent loop forever.
                    if (set_count-- <= 0)
                        break;

                    WriteDoorLightOn(value);
                    System.Threading.Thread.Sleep(20);
                }
            }
        }

        public override frequencySweepMode FrequencySweepMode
        {
            set
            {
                if (UserHasDevelopmentRights())
                {
                    // Only stores the mode, and sends nothing to the instrument here. Values
                    // outside the Fixed to PsuedoRandom range, or callers without development
                    // rights, are ignored silently.
                    if ((value >= frequencySweepMode.Fixed) && (value <= frequencySweepMode.PsuedoRandom))
                    {
                        _frequencySweepMode = value;
                    }
                }
            }
        }

        public override double FrequencySweepPeriod
        {
            get
            {
                return _frequencySweepPeriod;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    // Sends the new period with a space separator, then replaces the cache with
                    // the value read back from the instrument.
                    this.SendCommand("BSvp " + value);
                    _frequencySweepPeriod = ReadFrequencySweepPeriod();
                }
            }
        }

        public override double FrequencySweepExcursion
        {
            get
            {
                return _frequencySweepExcursion;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    // Same write-then-read-back pattern as the sweep period, using the "vs" code.
                    this.SendCommand("BSvs " + value);
                    _frequencySweepExcursion = ReadFrequencySweepExcursion();
                }
            }
        }

        // Defined in Shared Base Class
        public override double get_PowerBoardGain(PowerBoardAnalogPort port)
        {
            if ((InstrumentMode == InstrumentModeOption.FileLogMode))
            {
                return 0;
            }

            double val = 0.0;
            // Casting the port enum to char turns its underlying number into the channel character
            // appended to the code; an underlying value of 65 would give 'A' and the code "sgA".
            char chan = (char)port;
            string portCode = "sg" + chan;
            // A seed of 0.0 is returned when the reply lacks the echoed code, and also in
            // simulation mode.
            double retval = this.ReadDoubleValue(portCode, ref val);
            return retval;
        }

        public override void set_PowerBoardGain(PowerBoardAnalogPort port, double val)
        {
            if ((InstrumentMode == InstrumentModeOption.FileLogMode))
            {
                return;
            }

            char chan = (char)port;
            // No rights check and no read-back: the gain is sent as "BSsg" plus the channel, a
            // space and the value, and the reply is ignored.
            SendCommand("BSsg" + chan + " " + val);
        }

        public override double this[PowerBoardAnalogPort port]
        {
            get
            {
                if ((InstrumentMode == InstrumentModeOption.FileLogMode))
                {
                    return 0;
                }

                double val = 0.0;
                char chan = (char)port;
                // The indexer uses the "sf" code family, while get_PowerBoardGain uses "sg", with
                // the same channel-character mapping.
                string portCode = "sf" + chan;
                double retval = this.ReadDoubleValue(portCode, ref val);
                return retval;
            }
            set
            {
                if ((InstrumentMode == InstrumentModeOption.FileLogMode))
                {
                    return;
                }

                char chan = (char)port;
                // The indexer setter, like set_PowerBoardGain, writes without a read-back, so a
                // failed write goes unnoticed here.
                this.SendCommand("BSsf" + chan + " " + value);
            }
        }

        public override double DegasPumpMinOnTime
        {
            get
            {
                return _degasMinOnTime;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    // The degas timing limits are cached values only; this file sends no command
                    // when they change.
                    _degasMinOnTime = value;
                }
            }
        }

        public override double DegasPumpMaxOffTime
        {
            get
            {
                return _degasMaxOffTime;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    _degasMaxOffTime = value;
                }
            }
        }

        public override double DegasPumpElapsedTime
        {
            get
            {
                return _degasOnTimeDuration;
            }
        }

        public override bool FirmwareOutOfDate
        {
            get
            {
                return this._firmwareOutOfDate;
            }
        }

        public override string PowerBoardVersion
        {
            get
            {
                return _powerBoardVersion;
            }
            set
            {
                // Unlike ControllerBoardVersion, the power board version may also be set when
                // SimulateInstrument is on. ReadPowerBoardFirmwareRevision overwrites this field
                // whenever it parses a numeric revision.
                if (UserHasDevelopmentRights() || SimulateInstrument)
                {
                    _powerBoardVersion = value;
                }
            }
        }

        public override int PowerBoardVersionNo
        {
            get
            {
                int newVal = 0;
                // Non-numeric or empty version text gives 0 through the failed TryParse. For
                // example, "42" yields 42 and "42a" yields 0.
                Int32.TryParse(_powerBoardVersion, out newVal);
                return newVal;
            }
            set
            {
                if (UserHasDevelopmentRights() || SimulateInstrument)
                {
                    _powerBoardVersion = value.ToString();
                }
            }
        }

        public override string ControllerBoardVersion
        {
            get
            {
                return _controllerBoardVersion;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    // ReadControllerFirmwareRevision also writes _controllerBoardVersion, so a
                    // value set here lasts only until the next successful firmware read.
                    _controllerBoardVersion = value;
                }
            }
        }

        public override int ControllerBoardVersionNo
        {
            get
            {
                int newVal = 0;
                Int32.TryParse(_controllerBoardVersion, out newVal);
                return newVal;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    _controllerBoardVersion = value.ToString();
                }
            }
        }

        public override bool IsLowerPowerInstrument
        {
            get
            {
                // True when the upper-cased model has no "X" and the model as stored has no "LE",
                // or when the model is exactly "Simulation". "ABX" gives false and "ale" gives
                // true, because the "LE" check is case-sensitive.
                return (!_instrumentModel.ToUpper().Contains("X") && !_instrumentModel.Contains("LE")) || _instrumentModel.Equals("Simulation");
            }
            // Writes are accepted and ignored, so the value always comes from _instrumentModel.
            set
            {
                // dummy set() on hardware instruments
            }
        }

        public override double MaxAverageIncidentPower
        {
            get
            {
                return this._averageIncidentPowerMaxValue;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    // Each power and duty limit is stored exactly as given when the user has
                    // development rights; nothing here checks that a minimum stays below its
                    // maximum.
                    this._averageIncidentPowerMaxValue = value;
                }
            }
        }

        public override double MaxPeakIncidentPower
        {
            get
            {
                return this._peakIncidentPowerMaxValue;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    this._peakIncidentPowerMaxValue = value;
                }
            }
        }

        public override double MinPeakIncidentPower
        {
            get
            {
                return this._peakIncidentPowerMinValue;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    this._peakIncidentPowerMinValue = value;
                }
            }
        }

        public override double MinAverageIncidentPower
        {
            get
            {
                return this._averageIncidentPowerMinValue;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    this._averageIncidentPowerMinValue = value;
                }
            }
        }

        public override double MaxDutyFactor
        {
            get
            {
                return this._dutyFactorMaxValue;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    this._dutyFactorMaxValue = value;
                }
            }
        }

        public override double MinDutyFactor
        {
            get
            {
                return this._dutyFactorMinValue;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    this._dutyFactorMinValue = value;
                }
            }
        }

        public override List<CalibStruct> CalibData
        {
            get
            {
                // Created lazily on first access. The same list instance is then returned every
                // time, so changes callers make to it change the cached calibration data.
                if (_calibData == null)
                {
                    _calibData = new List<CalibStruct>();
                }
                return _calibData;
            }
        }

        public override List<string> PortList
        {
            get
            {
                return _portList;
            }
        }

        public override bool RequireDegasPumpOnToRun
        {
            get
            {
                return this._requireDegasPumpOnToRun;
            }
            set
            {
                if (UserHasDevelopmentRights())
                {
                    this._requireDegasPumpOnToRun = value;
                }
            }
        }

        // Methods
        public sealed override double ReadPower()
        {
            // Passes the cached field as the ref argument and stores the result back into it, so
            // the field and the return value always agree after the call.
            _power = this.ReadCommand("RW", ref this._power);
            return _power;
        }

        public sealed override double ReadBathTemperature()
        {
            _bathTemperature = this.ReadCommand("RB", ref this._bathTemperature);
            return _bathTemperature;
        }

        public sealed override double ReadDegasPumpSpeed()
        {
            _degasPumpSpeedFeedback = this.ReadCommand("GD", ref this._degasPumpSpeedFeedback);
            return _degasPumpSpeedFeedback;
        }

        public sealed override double ReadFountainPumpSpeed()
        {
            _fountainPumpSpeedFeedback = this.ReadCommand("GF", ref this._fountainPumpSpeedFeedback);
            return _fountainPumpSpeedFeedback;
        }

        public sealed override string ReadInstrumentSerialNumber()
        {
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _instrumentSerialNumber = "";
            }
            else
            {
                // The serial number is read with _simulation passed as the ref argument. File-log
                // mode blanks it instead of querying.
                _instrumentSerialNumber = this.ReadCmdAndIgnoreHandling("SN", ref _simulation);
            }

            return _instrumentSerialNumber;
        }

        public sealed override string ReadControllerFirmwareRevision()
        {
            // GET_SVN_VERSION extracts the revision text from the "ID" reply. Only a numeric
            // result updates the cached revision number and text.
            string temp = Convert.ToString(this.SendCommand("ID", "$Revision: 5917 $ $Date: 2013-01-25 15:23:23 -0500 (Fri, 25 Jan 2013) $"));
            string versionStr = this.GET_SVN_VERSION(temp);
            string nativeStr = "2017";
            int newVal = 0;

            if (Int32.TryParse(versionStr, out newVal) == true)
            {
                _controllerFirmwareRevNumber = (uint)newVal;
                _controllerFirmwareRevision = versionStr;

                // Firmware version is equal to Controller Board Version.
                _controllerBoardVersion = versionStr;
            }
            else
            {
                // When the extracted text is not an integer, the revision string falls back to the
                // fixed nativeStr value, and _controllerFirmwareRevNumber keeps its old value.
                _controllerFirmwareRevision = nativeStr;
            }

            return _controllerFirmwareRevision;
        }

        public sealed override string ReadControllerBoardSerialNumber()
        {
            if (this.InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _controllerBoardSerialNumber = "";
            }
            else
            {
                _controllerBoardSerialNumber = this.ReadCmdAndIgnoreHandling("SVB", ref _simulation);
            }

            return _controllerBoardSerialNumber;
        }

        public sealed override string ReadPowerBoardFirmwareRevision()
        {
            // Unlike the controller read, the "IR" command includes a trailing newline, and a
            // non-numeric result leaves the previous revision untouched instead of substituting a
            // constant.
            string temp = Convert.ToString(this.SendCommand("IR\n", "$Revision: 5917 $ $Date: 2013-01-25 15:23:23 -0500 (Fri, 25 Jan 2013) $"));
            string versionStr = this.GET_SVN_VERSION(temp);
            int newVal = 0;

            if (Int32.TryParse(versionStr, out newVal) == true)
            {
                _powerBoardFirmwareRevNumber = (uint)newVal;
                _powerBoardFirmwareRevision = versionStr;

                // Firmware version is equal to Power Board Version.
                _powerBoardVersion = versionStr;
            }

            // The command is sent even in file-log mode; only afterwards is the revision blanked,
            // which hides whatever was parsed.
            if (this.InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _powerBoardFirmwareRevision = "";
            }
            return _powerBoardFirmwareRevision;
        }

        public sealed override string ReadPowerBoardSerialNumber()
        {
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _powerBoardSerialNumber = "";
            }
            else
            {
                _powerBoardSerialNumber = this.ReadStringValue("ss", ref _simulation);
            }

            return _powerBoardSerialNumber;
        }

        public sealed override double ReadDuration()
        {
            _duration = this.ReadCommand("SWT", ref this._duration);
            return _duration;
        }

        public sealed override double ReadIntensity()
        {
            _intensity = this.ReadCmdAndIgnoreHandling("SWI", ref this._intensity);
            // Reading the intensity also refreshes the peak incident power as intensity times 50;
            // an intensity of 2.5 gives 125. ReadPeakIncidentPower performs the same pair of
            // updates and returns the other value.
            _peakIncidentPower = _intensity * 50;
            return _intensity;
        }

        public sealed override double ReadPeakIncidentPower()
        {
            _intensity = this.ReadCmdAndIgnoreHandling("SWI", ref this._intensity);
            _peakIncidentPower = _intensity * 50;
            return _peakIncidentPower;
        }

        public sealed override double ReadCyclesPerBurst()
        {
            _cyclesPerBurst = this.ReadCmdAndIgnoreHandling("SWC", ref this._cyclesPerBurst);
            return _cyclesPerBurst;
        }

        public sealed override double ReadDutyFactor()
        {
            _dutyFactor = this.ReadCmdAndIgnoreHandling("SWD", ref this._dutyFactor);
            return _dutyFactor;
        }

        public sealed override bool ReadMotorsEnabled()
        {
            _motorsEnabled = this.ReadCmdAndIgnoreHandling("SM", ref this._motorsEnabled);
            return _motorsEnabled;
        }

        public sealed override double ReadDegasPumpSpeedSetpoint()
        {
            _degasPumpSpeedSetpoint = this.ReadCommand("SD", ref this._degasPumpSpeedSetpoint);
            return _degasPumpSpeedSetpoint;
        }

        public sealed override double ReadFountainPumpSpeedSetpoint()
        {
            _fountainPumpSpeedSetpoint = this.ReadCommand("SF", ref this._fountainPumpSpeedSetpoint);
            return _fountainPumpSpeedSetpoint;
        }

        public sealed override double ReadPumpOnTime()
        {
            // Simulation and file-log modes report zero pump time without contacting the
            // instrument.
            if (InstrumentMode == InstrumentModeOption.SimulationMode ||
                InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _pumpOnTime = 0;
                return _pumpOnTime;
            }
            else if (Convert.ToInt32(ControllerFirmwareRevision) < 2016)
            {
                // For controller revisions below 2016 this only issues the RT command and returns
                // whatever _pumpOnTime holds afterwards; no value is parsed here.
                IssueRTCommand();
                return _pumpOnTime;
            }
            else
            {
                double retval = 0.0;
                try
                {
                    double value = 0.0;

                    retval = this.ReadCommand("GP", ref value);
                    // The "GP" reading is divided by 3600; a reading of 5400 becomes 1.5. On an
                    // exception the cache is set to whatever retval held, 0 if ReadCommand itself
                    // threw.
                    retval = retval / 3600;
                    this._pumpOnTime = retval;
                }
                catch (Exception ex)
                {
                    _pumpOnTime = retval;
                    _logger.LogError("Error Converting Degas Pump on Time to double " + ex.Message);
                }

                return _pumpOnTime;
            }
        }

        public sealed override double ReadTransducerOnTime()
        {
            if (InstrumentMode == InstrumentModeOption.SimulationMode ||
                InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _transducerOnTime = 0.0;
                return _transducerOnTime;
            }
            else
            {
                double timeInHrs = 0.0;
                int controller_firmware_version = 0;
                string firmware_version = ControllerFirmwareRevision;

                try
                {
                    // If the revision text is not an integer, the error is logged and the version
                    // stays 0, which sends the read down the older "RO" path below.
                    controller_firmware_version = Convert.ToInt32(firmware_version);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Error " + ex.Message);
                    _logger.LogError("Error Converting Controller Firmware Version to an integer. " + firmware_version);
                }

                if (controller_firmware_version < 2016)
                {
                    try
                    {
                        string resp = SendInstrumentCommand("RO", "OT\0\0\0");
                        // The first two characters of the reply are skipped. At least three more
                        // are needed; otherwise the cached on-time is left unchanged.
                        if (resp.Length > 2)
                        {
                            char[] vals = resp.Substring(2).ToCharArray();
                            if (vals.Length > 2)
                            {
                                // The three characters form a 24-bit number, with vals[0] as the
                                // high byte and vals[2] as the low byte, each masked to 8 bits;
                                // the total is then divided by 60. Characters 0x00, 0x01, 0x2C
                                // give 0*65536 + 256 + 44 = 300, and 300 / 60 = 5.
                                timeInHrs = Convert.ToDouble(Convert.ToInt16(vals[2]) & 0xff);
                                timeInHrs = timeInHrs + (Convert.ToDouble(Convert.ToInt16(vals[1]) & 0xff) * 0x100);
                                timeInHrs = timeInHrs + (Convert.ToDouble(Convert.ToInt16(vals[0]) & 0xff) * 0x10000);
                                timeInHrs = timeInHrs / 60;
                                _transducerOnTime = timeInHrs;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _transducerOnTime = timeInHrs;
                        _logger.LogError("Error Converting Transducer on Time to double " + ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        double value = 0.0;

                        timeInHrs = this.ReadCommand("GT", ref value);
                        // Newer firmware reports a value divided by 3600 instead; 7200 becomes
                        // 2.0.
                        timeInHrs = timeInHrs / 3600;
                        this._transducerOnTime = timeInHrs;
                    }
                    catch (Exception ex)
                    {
                        _transducerOnTime = timeInHrs;
                        _logger.LogError("Error Converting Transducer on Time to double " + ex.Message);
                    }
                }

                return _transducerOnTime;
            }
        }

        public sealed override bool ReadTreatmentIsDone()
        {
            uint value = 0;
            int treatDone;

            value = this.ReadCmdAndIgnoreHandling("GA", ref value);

            // Only bit 0x04 of the "GA" status decides the result: 0x06 gives true and 0x03 gives
            // false. The other bits are ignored.
            if ((value & 0x04) == 0x04)
            {
                treatDone = 1;
            }
            else
            {
                treatDone = 0;
            }
            _treatmentIsDone = (treatDone == 0) ? false : true;
            return _treatmentIsDone;
        }

        public sealed override string ReadDegasPumpSerialNumber()
        {
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _degasPumpSerialNumber = "";
            }
            else
            {
                // This is the read-back used by the DegasPumpSerialNumber setter, with the same
                // "SVD" code that setter writes.
                _degasPumpSerialNumber = this.ReadCmdAndIgnoreHandling("SVD", ref _simulation);
            }

            return _degasPumpSerialNumber;
        }

        public sealed override string ReadTransducerModel()
        {
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _transducerModel = "";
            }
            else
            {
                // The transducer model and serial number are read through ReadStringValue, so in
                // simulation mode they come back as the current _simulation value passed in as the
                // seed.
                _transducerModel = this.ReadStringValue("sm", ref _simulation);
            }
            return _transducerModel;
        }

        public sealed override string ReadTransducerSerialNumber()
        {
            if (this.InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                this._transducerSerialNumber = "";
            }
            else
            {
                this._transducerSerialNumber = this.ReadStringValue("st", ref _simulation);
            }
            return _transducerSerialNumber;
        }

        public sealed override double ReadTransducerFrequency()
        {
            double retval = 0.0;
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _transducerFrequency = retval;
            }
            else
            {
                // The transducer frequency, impedance and calibration impedance reads all seed
                // with 0.0, so file-log mode, simulation mode and a reply without the echoed code
                // all cache 0.
                _transducerFrequency = this.ReadDoubleValue("vq", ref retval);
            }

            return _transducerFrequency;
        }

        public sealed override double ReadTransducerImpedance()
        {
            double retval = 0.0;
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _transducerImpedance = retval;
            }
            else
            {
                _transducerImpedance = this.ReadDoubleValue("sit", ref retval);
            }

            return _transducerImpedance;
        }

        public sealed override double ReadCalibrationImpedance()
        {
            double retval = 0.0;
            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _calibrationImpedance = retval;
            }
            else
            {
                _calibrationImpedance = this.ReadDoubleValue("sic", ref retval);
            }

            return _calibrationImpedance;
        }

        public sealed override bool ReadInstrumentLightOn()
        {
            // The light state is refreshed from "ST", the same code the InstrumentLight setter
            // writes with.
            this._instrumentLightOn = this.ReadCmdAndIgnoreHandling("ST", ref this._instrumentLightOn);
            return _instrumentLightOn;
        }

        public sealed override bool ReadDoorLightOn()
        {
            if (!_simulateInstrument)
            {
                // The "LD" reply is inverted: a false reply means the door light is on. When
                // _simulateInstrument is set, the cached state is returned without a query.
                _doorLightOn = (this.ReadCmdAndIgnoreHandling("LD", ref _doorLightOn) == false ? true : false);
            }
            return _doorLightOn;
        }

        public sealed override double ReadFrequencySweepPeriod()
        {
            // The seed 0.500 is the period reported in file-log mode, and also whenever the "vp"
            // reply cannot be parsed.
            double retval = 0.500;

            if (InstrumentMode == InstrumentModeOption.FileLogMode)
            {
                _frequencySweepPeriod = retval;
            }
            else
            {
                _frequencySweepPeriod = this.ReadDoubleValue("vp", ref retval);
            }

            return _frequencySweepPeriod;
        }
    }
}
