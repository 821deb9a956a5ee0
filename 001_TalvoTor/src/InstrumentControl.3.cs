/*
 * Drives the instrument from a Windows Forms control. It loads a method, pushes its temperature
 * limits into a temperature controller, and derives power, duty and timing limits from the
 * capability record of the current instrument model. The capability record is cached per model
 * string. AnalyzeInstrumentCapabilities copies its values into InstrumentMethod statics and
 * private min/max fields, and may also push model temperature limits. Serial traffic goes through
 * SendCommand72, which sends one text line and strips the echoed command from the reply; the typed
 * Read/Write wrappers parse the reply or fall back to a default. Fault flags are bits of the last
 * stored error number, and motion and shuttle support can be installed and removed through
 * MotionFactory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using LoggerExtension;
using BitFactory.Logging;
using ScriptEngine;
using Utilities;
using WelriNia;

namespace TalvoTor {
    public partial class InstrumentControl : UserControl {

        #region methods
        /// <summary>
        /// Writes five temperature values into the temperature controller through the
        /// TemperatureControl* properties. With no method, defaults depend on the model: a model
        /// that requires temperature control gets a band of 18 to 22 with resume points of 18.5 and
        /// 21.5, each 0.5 inside its limit; any other model gets 5 to 25 with resume points of 5.5
        /// and 24.5. Both cases use a setpoint of 20. Exceptions are logged and not rethrown.
        /// </summary>
        protected void SetTemperatureFromMethod(ref InstrumentMethod method) {
            try {
                if (method == null) {
                    // Reading Capabilities here can rebuild the cached capability record if the
                    // model string has changed.
                    if (Capabilities.RequiresTemperatureControl) {
                        TemperatureSetpoint = 20.0;
                        TemperatureControlMaxTemperature = 22.0;
                        TemperatureControlMinTemperature = 18.0;
                        TemperatureControlResumeMaxTemperature = 21.5;
                        TemperatureControlResumeMinTemperature = 18.5;
                    }
                    else {
                        TemperatureSetpoint = 20.0;
                        TemperatureControlMaxTemperature = 25.0;
                        TemperatureControlMinTemperature = 5.0;
                        TemperatureControlResumeMaxTemperature = 24.5;
                        TemperatureControlResumeMinTemperature = 5.5;
                    }
                }
                else {
                    // Method values are copied as they are, with no check against the model's
                    // limits.
                    TemperatureSetpoint = method.TemperatureSetpoint;
                    TemperatureControlMaxTemperature = method.MaxTemperature;
                    TemperatureControlMinTemperature = method.MinTemperature;
                    TemperatureControlResumeMaxTemperature = method.MaxTemperatureResumeValue;
                    TemperatureControlResumeMinTemperature = method.MinTemperatureResumeValue;
                }
            }
            catch (Exception ex) {
                // The exception message is logged under this method's name, and the caller is
                // never told that the update failed.
                Logger.LogError("SetTemperatureFromMethod()", ex.Message);
            }
        }

        #endregion

        #region properties
        /// <summary>
        /// Setting null clears the existing _currentMethod in place instead of replacing it, and
        /// drops the XmlMethod snapshot, so MethodLoaded becomes false. Setting a method stores it,
        /// links it back to this control and the script engine, builds the snapshot, applies its
        /// temperatures, and only then fires the loaded event, so listeners see a fully configured
        /// method.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual InstrumentMethod CurrentMethod {
            get { return _currentMethod; }
            set {
                if (value == null) {
                    // Clear is called on the previous instance, so the null path needs an existing
                    // _currentMethod to clear.
                    _currentMethod.Clear();
                    _loadedMethod = null;
                }
                else {
                    _currentMethod = value;
                    _currentMethod.Instrument = this;
                    if (_theScriptEngine != null) _theScriptEngine.CurrentScript = _currentMethod;
                    // The snapshot built here is what LoadedMethod, CurrentRunStep and
                    // MethodLoaded read.
                    _loadedMethod = new XmlMethod(_currentMethod);
                    // The field is passed by ref, so SetTemperatureFromMethod reads the method
                    // that was just stored.
                    SetTemperatureFromMethod(ref _currentMethod);
                    FireMethodLoadedEvent();
                }
            }
        }

        /// <summary>
        /// This runs the other way from CurrentMethod: the XmlMethod is the source, and
        /// _currentMethod is always cleared and then filled from it by CopyFrom. Assigning null
        /// leaves the current method cleared and fires no event.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual XmlMethod LoadedMethod {
            get { return _loadedMethod; }
            set {
                _currentMethod.Clear();
                _loadedMethod = value;
                if (value != null) {
                    _currentMethod.CopyFrom(_loadedMethod);
                    SetTemperatureFromMethod(ref _currentMethod);
                    FireMethodLoadedEvent();
                }

            }
        }

        /// <summary>
        /// Reads RunningStep from ScriptContainer and only checks that a current method exists. It
        /// is not tied to the RunningStep property below, which returns a separately stored field.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual ScriptStep CurrentStep {
            get {
                if (_currentMethod != null) return ScriptContainer.RunningStep;
                return null;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual ScriptStep RunningStep {
            get { return _runningStep; }
            set { _runningStep = value; }
        }

        /// <summary>
        /// Taken from the XmlMethod snapshot; null when no method is loaded.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual RunStep CurrentRunStep {
            get {
                if (_loadedMethod != null) return _loadedMethod.CurrentStep;
                return null;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual ScriptContainer CurrentSampleProcessingStep {
            get { return _sampleProcessingStep; }
            set { _sampleProcessingStep = value; }
        }

        /// <summary>
        /// Created lazily: CreateLogger is tried first and Global.Logger is the fallback. The
        /// result is cached, so later reads reuse it, and the getter returns null only if both
        /// sources give null.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual threadedCompositeLogger Logger {
            get {
                if (_logger == null) _logger = CreateLogger();
                if (_logger == null) _logger = Global.Logger;
                return _logger;
            }
        }

        /// <summary>
        /// Gets the child logger stored under "fileLog" in Logger.Loggers. Any exception during
        /// lookup or cast makes the getter return null. The setter removes any existing entry
        /// before adding, so the key holds at most one logger, and assigning null only removes it.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual FileLogger FileLogger {
            get {
                try {
                    if (Logger.Loggers.Contains("fileLog"))
                        return (FileLogger)Logger.Loggers["fileLog"];
                }
                catch (Exception) { }
                return null;
            }
            set {
                if (Logger.Loggers.Contains("fileLog")) Logger.Loggers.Remove("fileLog");
                if (value != null) Logger.Loggers.Add("fileLog", value);
            }
        }

        /// <summary>
        /// Same scheme as FileLogger, under the "errorLog" key.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual FileLogger ErrorFileLogger {
            get {
                try {
                    if (Logger.Loggers.Contains("errorLog"))
                        return (FileLogger)Logger.Loggers["errorLog"];
                }
                catch (Exception) { }
                return null;
            }
            set {
                if (Logger.Loggers.Contains("errorLog")) Logger.Loggers.Remove("errorLog");
                if (value != null) Logger.Loggers.Add("errorLog", value);
            }
        }

        /// <summary>
        /// Each fault flag tests one bit of _lastInstrumentErrorNumber through IsSet, so the flags
        /// show the last stored error word and do not query the instrument.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public bool WaterLevelLow => IsSet(InstrumentErrorNumber.LOW_WATER_LEVEL);

        [Browsable(false), ReadOnly(true)]
        public bool DoorOpenFault => IsSet(InstrumentErrorNumber.DOOR_OPEN_FAULT);

        [Browsable(false), ReadOnly(true)]
        public bool TempControlFault => IsSet(InstrumentErrorNumber.TEMP_CONTROL_FAULT);

        [Browsable(false), ReadOnly(true)]
        public bool TempUnregulated => IsSet(InstrumentErrorNumber.TEMP_UNREGULATED);

        [Browsable(false), ReadOnly(true)]
        public bool WaterTank1Fault => IsSet(InstrumentErrorNumber.WATER_TANK1_FAULT);

        [Browsable(false), ReadOnly(true)]
        public bool WaterTank2Fault => IsSet(InstrumentErrorNumber.WATER_TANK2_FAULT);

        [Browsable(false), ReadOnly(true)]
        public bool CommError => IsSet(InstrumentErrorNumber.COMM_ERROR);

        [Browsable(false), ReadOnly(true)]
        public bool InterlockFault => IsSet(InstrumentErrorNumber.INTERLOCK_FAULT);

        [Browsable(false), ReadOnly(true)]
        public bool WaterTempTooHigh => IsSet(InstrumentErrorNumber.WATER_TEMP_TOO_HIGH);

        [Browsable(false), ReadOnly(true)]
        public bool WaterTempTooLow => IsSet(InstrumentErrorNumber.WATER_TEMP_TOO_LOW);

        [Browsable(false), ReadOnly(true)]
        public bool StopSwitchPressed => IsSet(InstrumentErrorNumber.STOP_SWITCH_PRESSED);

        [Browsable(false), ReadOnly(true)]
        public bool MotorsDisabled => IsSet(InstrumentErrorNumber.MOTORS_DISABLED);

        [Browsable(false), ReadOnly(true)]
        public MethodHistory OperationHistory {
            get {
                return _operationHistory;
            }
        }

        /// <summary>
        /// Completed method time plus the running step's time, for example 120 + 15.5 = 135.5
        /// seconds.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TotalMethodElapsedTime => _totalMethodElapsedSeconds + _elapsedTimeForEachStep;

        /// <summary>
        /// The running step's time is truncated to whole units before adding, for example 300 +
        /// (int)15.9 = 315.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual int TotalTreatmentTime {
            get => _totalTreatmentTime + (int)_elapsedTimeForEachStep;
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double ElapsedTimeForEachStep {
            get {
                return _elapsedTimeForEachStep;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public bool RunWhenDegassed {
            get {
                return _runWhenDegassed;
            }
            set {
                _runWhenDegassed = value;
            }
        }

        /// <summary>
        /// Alias for TemperatureControlSetpoint. Both are virtual, so an override of either one
        /// changes where the setpoint goes.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public virtual double TemperatureSetpoint {
            get {
                return TemperatureControlSetpoint;
            }
            set {
                TemperatureControlSetpoint = value;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public string RunTimeDataFile {
            get => _runTimeDataFile;
            set => _runTimeDataFile = value;
        }

        /// <summary>
        /// Stored as is; nothing in this class changes it when a method loads.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public StepState MethodState {
            get { return _methodState; }
            set { _methodState = value; }
        }

        /// <summary>
        /// Created on first read, and that same read sets _useMethodsCollection to true, so just
        /// reading the property turns the flag on.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public MethodFileCollection MethodCollection {
            get {
                if (_methodsCollection == null) {
                    _methodsCollection = new MethodFileCollection();
                    _useMethodsCollection = true;
                }
                return _methodsCollection;
            }
        }

        /// <summary>
        /// Same lazy pattern: the first read creates the collection and sets _useHistoryCollection.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public MethodHistoryCollection HistoryCollection {
            get {
                if (_historyCollection == null) {
                    _historyCollection = new MethodHistoryCollection();
                    _useHistoryCollection = true;
                }
                return _historyCollection;
            }
        }

        /// <summary>
        /// The TemperatureControl* properties pass straight through to _tempController, and the
        /// setpoint always accepts writes.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlSetpoint {
            get => _tempController.SetPoint;
            set => _tempController.SetPoint = value;
        }

        /// <summary>
        /// The proportional, integral and derivative gains are always writable and go directly into
        /// the controller.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlProportionalGain {
            get {
                return _tempController.Kp;
            }
            set {
                _tempController.Kp = value;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlIntegralGain {
            get {
                return _tempController.Ki;
            }
            set {
                _tempController.Ki = value;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlDerivativeGain {
            get {
                return _tempController.Kd;
            }
            set {
                _tempController.Kd = value;
            }
        }

        /// <summary>
        /// Measured and computed controller values such as this one can be written only when
        /// SimulateInstrument is true. Otherwise the write is silently ignored and the value keeps
        /// coming from the controller.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlBathTemperature {
            get { return _tempController.Temperature; }
            set { if (SimulateInstrument) _tempController.Temperature = value; }
        }

        /// <summary>
        /// Always writable. Together with the two Max properties, these bounds are overwritten by
        /// SetTemperatureFromMethod on every method load and, when connected or simulating, by
        /// AnalyzeInstrumentCapabilities.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlMinTemperature {
            get {
                return _tempController.MinimumTemperature;
            }
            set {
                _tempController.MinimumTemperature = value;
            }
        }

        /// <summary>
        /// The resume points are set only through SetTemperatureFromMethod in this class.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlResumeMinTemperature {
            get {
                return _tempController.ResumeMinimumTemperature;
            }
            set {
                _tempController.ResumeMinimumTemperature = value;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlMaxTemperature {
            get {
                return _tempController.MaximumTemperature;
            }
            set {
                _tempController.MaximumTemperature = value;
            }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlResumeMaxTemperature {
            get {
                return _tempController.ResumeMaximumTemperature;
            }
            set {
                _tempController.ResumeMaximumTemperature = value;
            }
        }

        /// <summary>
        /// Neither SetTemperatureFromMethod nor AnalyzeInstrumentCapabilities sets this bound.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlFaultMaxTemperature {
            get {
                return _tempController.FaultMaximumTemperature;
            }
            set {
                _tempController.FaultMaximumTemperature = value;
            }
        }

        /// <summary>
        /// From here through TemperatureControlRegulated, each setter writes only while simulating.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlError {
            get { return _tempController.Error; }
            set { if (SimulateInstrument) _tempController.Error = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlUpdateRate {
            get { return _tempController.UpdateRate; }
            set { if (SimulateInstrument) _tempController.UpdateRate = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlCommand {
            get { return _tempController.Command; }
            set { if (SimulateInstrument) _tempController.Command = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlIntegratorSum {
            get { return _tempController.IntegratorSum; }
            set { if (SimulateInstrument) _tempController.IntegratorSum = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlDerivative {
            get { return _tempController.Derivative; }
            set { if (SimulateInstrument) _tempController.Derivative = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual double TemperatureControlTreatmentPower {
            get { return _tempController.TreatmentPower; }
            set { if (SimulateInstrument) _tempController.TreatmentPower = value; }
        }

        [Browsable(false), ReadOnly(true)]
        public virtual bool TemperatureControlRegulated {
            get { return _tempController.Regulated; }
            set { if (SimulateInstrument) _tempController.Regulated = value; }
        }

        /// <summary>
        /// Returns null in design mode. Otherwise the cached record is rebuilt when it is missing
        /// or its Model differs from _instrumentModel, so changing the model string is enough to
        /// get new limits on the next read. An unknown model falls back to the "Unknown" entry.
        /// Each rebuild wraps the entry in a new Capabilities object and calls
        /// AnalyzeInstrumentCapabilities.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public Capabilities Capabilities {
            get {
                if (DesignMode || Utilities.HelpUtility.DesignMode)
                    return null;
                if (_caps == null || _caps.Model != _instrumentModel) {
                    try {
                        if (InstrumentCapabilities == null) BuildInstrumentList();
                        if (InstrumentCapabilities.ContainsKey(_instrumentModel))
                            _caps = new Capabilities(InstrumentCapabilities[_instrumentModel]);
                        else
                            _caps = new Capabilities(DefaultCapability);
                        AnalyzeInstrumentCapabilities();
                    }
                    catch (Exception ex) {
                        // Failures are logged and the previous _caps, which may be null, is
                        // returned.
                        _logger.LogError("Error accessing Instrument Capabilities " + ex.Message);
                    }
                }
                return _caps;
            }
        }

        /// <summary>
        /// Forces the same lookup the Capabilities getter does, but only when simulating; for a
        /// real instrument the call does nothing.
        /// </summary>
        public void ResetInstrumentCapabilities() {
            if (_simulateInstrument == false) {
            }
            else {
                try {
                    if (InstrumentCapabilities == null) BuildInstrumentList();
                    if (InstrumentCapabilities.ContainsKey(_instrumentModel))
                        _caps = new Capabilities(InstrumentCapabilities[_instrumentModel]);
                    else
                        _caps = new Capabilities(DefaultCapability);
                    AnalyzeInstrumentCapabilities();
                }
                catch (Exception ex) {
                    _logger.LogError("Error resetting Instrument Capabilities " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Refills the model table with one entry per name in Capabilities.UnitTypes, reusing the
        /// dictionary when it exists. Dictionary.Add throws if UnitTypes contains the same name
        /// twice.
        /// </summary>
        protected void BuildInstrumentList() {
            if (InstrumentCapabilities != null) InstrumentCapabilities.Clear();
            else InstrumentCapabilities = new Dictionary<string, Capabilities>();

            foreach (string key in Capabilities.UnitTypes)
                InstrumentCapabilities.Add(key, new Capabilities(key));
        }

        /// <summary>
        /// Needs "Unknown" to be one of the UnitTypes names, or the lookup throws
        /// KeyNotFoundException. The result is cached, so a later BuildInstrumentList does not
        /// replace it.
        /// </summary>
        protected Capabilities DefaultCapability {
            get {
                if (_defaultCap == null) {
                    if (InstrumentCapabilities == null) BuildInstrumentList();
                    _defaultCap = InstrumentCapabilities["Unknown"];
                }
                return _defaultCap;
            }
        }

        #endregion

        #region methods
        /// <summary>
        /// The virtual members from here to WritePowerBoardFlash have fixed base results: no
        /// action, true, false, 0, null or an empty string. Code in this class that calls them gets
        /// those results unless they are overridden. For example, IsSafeToRun and IsSafeToEnableRun
        /// report false for every error number.
        /// </summary>
        protected virtual void BuildLegacyCommandTable(string InstrumentType) {
        }

        public bool ReadInstrumentInfoOnConnect {
            get => _readInstrumentInfoOnConnect;
            set => _readInstrumentInfoOnConnect = value;
        }

        public virtual bool ClearError() {
            return true;
        }

        public virtual bool ClearLatchedInputs() {
            return true;
        }

        public virtual double get_PowerBoardGain(PowerBoardAnalogPort port) {
            return 0;
        }

        public virtual double get_PowerBoardOffset(PowerBoardAnalogPort port) {
            return 0;
        }

        protected virtual genericStepError getInstrumentError() {
            return null;
        }

        protected virtual uint GetReplySize(string cmd) {
            return 0;
        }

        public virtual bool IsSafeToRun(InstrumentErrorNumber errorNum) {
            return false;
        }

        public virtual bool IsSafeToEnableRun(InstrumentErrorNumber errorNum) {
            return false;
        }

        public virtual genericStepError IssueRTCommand() {
            return null;
        }

        protected virtual void MonitorControllerStatus() {
        }

        public virtual bool PrimePump() {
            return false;
        }

        public virtual uint ReadState() {
            return 0;
        }

        protected virtual string RecvPowerBoardRaw() {
            return "";
        }

        public virtual bool ResetPumpOnTime() {
            return false;
        }

        public virtual bool ResetTransducerOnTime() {
            return false;
        }

        protected virtual string SendBinaryCommand(string cmd, uint replySize) {
            return "";
        }

        /// <summary>
        /// Sends one text line and collects the reply. It returns an empty string for an empty
        /// command or a closed or missing port. Both buffers are cleared first so stale bytes are
        /// not read as the reply. After writing, it waits 250 ms and then reads whole lines only
        /// while bytes are waiting, so a reply that arrives later is not collected.
        /// </summary>
        protected virtual string SendCommand72(string cmd) {
            if (string.IsNullOrEmpty(cmd) || _instrumentPort == null || !_instrumentPort.IsOpen)
                return string.Empty;

            string reply = string.Empty;
            try {
                // Clearing the input buffer here is what keeps an earlier late reply from being
                // taken as this command's answer.
                _instrumentPort.DiscardOutBuffer();
                _instrumentPort.DiscardInBuffer();
                _instrumentPort.WriteTimeout = 2000;
                _instrumentPort.WriteLine(cmd);
                Thread.Sleep(250);

                var response = new StringBuilder();
                _instrumentPort.ReadTimeout = 2000;
                while (_instrumentPort.BytesToRead > 0) {
                    reply = _instrumentPort.ReadLine();
                    // ReadLine drops the line ending, so a reply of several lines is joined
                    // without any separator.
                    response.Append(reply);
                }
                reply = response.ToString();

                // the reply echoes the command; keep only what follows the first space
                if (!string.IsNullOrEmpty(reply)) {
                    // Example: the reply "X 21.5" becomes "21.5". A reply with no space is
                    // returned whole.
                    int space = reply.IndexOf(' ');
                    if (space >= 0) reply = reply.Substring(space + 1).Trim();
                }
            }
            catch (Exception ex) {
                // On an exception, reply is returned as it stood, which may be empty or only part
                // of the reply.
                Global.Logger.LogError("SendCommand72(): " + cmd + ": " + ex.Message);
            }
            return reply;
        }

        /// <summary>
        /// Sends "cmd value". An empty reply returns the value that was sent, so the caller always
        /// gets a non-empty string when value is non-empty.
        /// </summary>
        protected virtual string SendCommand72(string cmd, string value) {
            string reply = SendCommand72(cmd + " " + value);
            return string.IsNullOrEmpty(reply) ? value : reply;
        }

        /// <summary>
        /// The typed overloads format the value with ToString in the current culture and parse the
        /// reply the same way. An empty or unparsable reply returns the value sent. Example:
        /// sending 5 with reply "7" gives 7, and with reply "abc" gives 5.
        /// </summary>
        protected virtual int SendCommand72(string cmd, int value) {
            string reply = SendCommand72(cmd, value.ToString());
            if (!string.IsNullOrEmpty(reply) && int.TryParse(reply, out int parsed)) return parsed;
            return value;
        }

        protected virtual uint SendCommand72(string cmd, uint value) {
            string reply = SendCommand72(cmd, value.ToString());
            if (!string.IsNullOrEmpty(reply) && uint.TryParse(reply, out uint parsed)) return parsed;
            return value;
        }

        protected virtual double SendCommand72(string cmd, double value) {
            string reply = SendCommand72(cmd, value.ToString());
            if (!string.IsNullOrEmpty(reply) && double.TryParse(reply, out double parsed)) return parsed;
            return value;
        }

        /// <summary>
        /// A bool is sent as "True" or "False", and bool.TryParse accepts either case.
        /// </summary>
        protected virtual bool SendCommand72(string cmd, bool value) {
            string reply = SendCommand72(cmd, value.ToString());
            if (!string.IsNullOrEmpty(reply) && bool.TryParse(reply, out bool parsed)) return parsed;
            return value;
        }

        /// <summary>
        /// Read overloads send the command alone. The typed ones return defValue when the reply is
        /// empty or does not parse; the string-only one returns the raw reply, which may be empty.
        /// </summary>
        protected virtual string ReadCommand72(string cmd) {
            return SendCommand72(cmd);
        }

        protected virtual int ReadCommand72(string cmd, int defValue) {
            string reply = SendCommand72(cmd);
            if (!string.IsNullOrEmpty(reply) && int.TryParse(reply, out int parsed)) return parsed;
            return defValue;
        }

        protected virtual uint ReadCommand72(string cmd, uint defValue) {
            string reply = SendCommand72(cmd);
            if (!string.IsNullOrEmpty(reply) && uint.TryParse(reply, out uint parsed)) return parsed;
            return defValue;
        }

        protected virtual double ReadCommand72(string cmd, double defValue) {
            string reply = SendCommand72(cmd);
            if (!string.IsNullOrEmpty(reply) && double.TryParse(reply, out double parsed)) return parsed;
            return defValue;
        }

        protected virtual bool ReadCommand72(string cmd, bool defValue) {
            string reply = SendCommand72(cmd);
            if (!string.IsNullOrEmpty(reply) && bool.TryParse(reply, out bool parsed)) return parsed;
            return defValue;
        }

        protected virtual string ReadCommand72(string cmd, string defValue) {
            string reply = SendCommand72(cmd);
            return string.IsNullOrEmpty(reply) ? defValue : reply;
        }

        /// <summary>
        /// Trimming keeps an empty value from leaving a trailing space: cmd "X" with value "" sends
        /// "X". Unlike SendCommand72(cmd, value), this returns an empty string when the instrument
        /// is silent.
        /// </summary>
        protected virtual string WriteCommand72(string cmd, string value) {
            string command = cmd + " " + value;
            return SendCommand72(command.Trim());
        }

        /// <summary>
        /// Typed writes use the typed SendCommand72 overloads, so they fall back to the value sent.
        /// </summary>
        protected virtual int WriteCommand72(string cmd, int value) {
            return SendCommand72(cmd, value);
        }

        protected virtual uint WriteCommand72(string cmd, uint value) {
            return SendCommand72(cmd, value);
        }

        protected virtual double WriteCommand72(string cmd, double value) {
            return SendCommand72(cmd, value);
        }

        protected virtual bool WriteCommand72(string cmd, bool value) {
            return SendCommand72(cmd, value);
        }

        public virtual byte[] SendInstrumentCommand(byte[] cCommand) {
            return null;
        }

        public virtual string SendInstrumentCommand(string cmd) {
            return "";
        }

        public virtual string SendInstrumentCommand(string cmd, string simRetVal) {
            return "";
        }

        /// <summary>
        /// Returns a zero-filled array as long as simReply, so simReply must not be null.
        /// </summary>
        public virtual byte[] SendInstrumentCommand(byte[] sendCmd, byte[] simReply) {
            return new byte[simReply.Length];
        }

        protected virtual bool SendPowerBoardRaw(string value) {
            return false;
        }

        public virtual void set_PowerBoardGain(PowerBoardAnalogPort port, double val) {
        }

        public virtual void set_PowerBoardOffset(PowerBoardAnalogPort port, double val) {
        }

        public virtual void ReadCalibrationData() {
        }

        public virtual genericStepError SetMethod(string methodName) {
            return null;
        }

        public virtual void SetWatchdogHaltThreshold(int threshold) {
        }

        public virtual bool WriteControllerBoardFlash() {
            return false;
        }

        protected virtual void WriteDoorLightOn(bool onOff) {
        }

        public virtual bool WritePowerBoardFlash() {
            return false;
        }

        /// <summary>
        /// Acts only when the motion controller is connected and its shuttle exists and is idle;
        /// otherwise it does nothing and bb is not called. It moves to "Autoload Position" before
        /// opening, then calls bb, if set, with StepError.NoError.
        /// </summary>
        public virtual void OpenShuttle() {
            if (MotionController != null && MotionController.Connected && MotionController.Shuttle != null && MotionController.Shuttle.Idle) {
                Move("Autoload Position", true);
                MotionController.Shuttle.Command(ShuttleControl.shuttleCmd.Open);
                if (_motionCompleteEvent != null) _motionCompleteEvent(StepError.NoError);
            }
        }

        /// <summary>
        /// Same guard as OpenShuttle, but it closes without moving first.
        /// </summary>
        public virtual void CloseShuttle() {
            if (MotionController != null && MotionController.Connected && MotionController.Shuttle != null && MotionController.Shuttle.Idle) {
                MotionController.Shuttle.Command(ShuttleControl.shuttleCmd.Close);
                if (_motionCompleteEvent != null) _motionCompleteEvent(StepError.NoError);
            }
        }

        /// <summary>
        /// Runs Initialize once, then chooses a port. Simulation assigns an empty ComPort.
        /// Otherwise the first listed port is used, unless _lastConnectedPort matches a list entry.
        /// With no ports, the model and capability record are set to "Disconnected" directly.
        /// </summary>
        public virtual void Connect() {
            if (!_initialized) Initialize();
            if (_simulateInstrument) {
                ComPort = "";
            }
            else if (_portList.Count > 0) {
                string port = _portList[0];
                if (!string.IsNullOrEmpty(_lastConnectedPort)) {
                    foreach (string candidate in _portList) {
                        // The candidate is trimmed and compared without case. Example: list entry
                        // " com5" matches "COM5", and "COM5" is then assigned.
                        if (candidate.Trim().ToUpper().CompareTo(_lastConnectedPort.ToUpper()) == 0) {
                            port = _lastConnectedPort;
                            break;
                        }
                    }
                }
                ComPort = port;
            }
            else {
                _instrumentModel = "Disconnected";
                _caps = new Capabilities("Disconnected");
            }
        }

        public virtual void Connect(string comPort) {
            // A null or empty port name is ignored instead of disconnecting; Disconnect is the way
            // to assign an empty ComPort.
            if (string.IsNullOrEmpty(comPort)) return;
            ComPort = comPort;
        }

        public virtual void Disconnect() {
            ComPort = "";
        }

        /// <summary>
        /// The error number is passed as a uint mask and tested against the last stored error word.
        /// </summary>
        public bool IsSet(InstrumentErrorNumber errorNum) {
            return Global.IsSet(_lastInstrumentErrorNumber, (uint)errorNum);
        }

        [Browsable(false), ReadOnly(true)]
        public bool MethodLoaded => _loadedMethod != null;
        #endregion

        #region methods
        /// <summary>
        /// Copies the current model's limits into InstrumentMethod's type-level members, so methods
        /// see this model's bounds, and into the private min/max fields of this control. It does
        /// nothing when _instrumentModel is empty or _caps is null.
        /// </summary>
        protected virtual void AnalyzeInstrumentCapabilities() {

            if (!string.IsNullOrEmpty(_instrumentModel)) {
                var caps = _caps;

                if (caps == null) return;

                InstrumentMethod.Model = caps.Model;
                InstrumentMethod.MaxPeakIncidentPower = caps.MaxPeakIncidentPower;
                InstrumentMethod.MaxAverageIncidentPower = caps.MaxAverageIncidentPower;
                InstrumentMethod.MaxDutyFactor = caps.MaxDutyFactor;
                InstrumentMethod.MaxCyclesPerBurst = caps.MaxCyclesPerBurst;
                InstrumentMethod.TransducerType = caps.TransducerType;
                InstrumentMethod.HasMotion = caps.HasMotion;
                InstrumentMethod.HasShuttle = caps.HasShuttle;
                InstrumentMethod.RequiresTemperatureControl = caps.RequiresTemperatureControl;

                _peakIncidentPowerMaxValue = caps.MaxPeakIncidentPower;
                _peakIncidentPowerMinValue = caps.MinPeakIncidentPower;

                _averageIncidentPowerMaxValue = caps.MaxAverageIncidentPower;
                _averageIncidentPowerMinValue = caps.MinAverageIncidentPower;

                _cyclesPerBurstMaxValue = caps.MaxCyclesPerBurst;
                _cyclesPerBurstMinValue = caps.MinCyclesPerBurst;

                _dutyFactorMaxValue = caps.MaxDutyFactor;
                _dutyFactorMinValue = caps.MinDutyFactor;

                _degasMinOnTime = caps.MinDegasTimeInMinutes;
                _transducerType = caps.TransducerType;
                _hasMotion = caps.HasMotion;
                _hasShuttle = caps.HasShuttle;
                _requireDegasPumpOnToRun = caps.RequiresDegas;

                // Model temperature limits are applied only with an open connection or in
                // simulation. A method loaded afterwards replaces them through
                // SetTemperatureFromMethod.
                if ((Connected && CommPortIsOpen) || _simulateInstrument) {
                    TemperatureControlMaxTemperature = caps.MaxTemperature;
                    TemperatureControlMinTemperature = caps.MinTemperature;
                }
            }
        }

        protected virtual void AddMotionStepSupport() {

        }

        protected virtual void RemoveMotionStepSupport() {
        }

        protected virtual void AddE220MotionSupport() {
        }

        protected virtual void AddLE220MotionSupport() {
        }

        /// <summary>
        /// _motionInstalled ensures this runs once. Factory controllers are registered before the
        /// step, E220 and LE220 hooks run.
        /// </summary>
        protected virtual void AddMotionSupport() {
            if ((HasMotion || IncludeMotionSupport) && !_motionInstalled) {
                MotionFactory.AddControllers();
                AddMotionStepSupport();
                AddE220MotionSupport();
                AddLE220MotionSupport();
                _motionInstalled = true;
            }
        }

        /// <summary>
        /// Each motion object is removed from the factory before it is disconnected and cleared.
        /// Resetting _motionInstalled at the end lets AddMotionSupport install everything again.
        /// </summary>
        protected virtual void RemoveMotionSupport() {
            if (_motionInstalled) {
                RemoveMotionStepSupport();
                if (_e220_Motion != null) {
                    MotionFactory.Factory.Remove(_e220_Motion);
                    _e220_Motion.Disconnect();
                    _e220_Motion = null;
                }
                if (_le220_Motion != null) {
                    MotionFactory.Factory.Remove(_le220_Motion);
                    _le220_Motion.Disconnect();
                    _le220_Motion = null;
                }
                MotionFactory.RemoveControllers();
                _motionInstalled = false;
            }
        }
        #endregion
    }
}
