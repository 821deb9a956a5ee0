/*
 * Runs one treatment of a loaded method from start to finish and turns instrument error masks into
 * operator text. StartOperation checks limits and safety, builds a history record, hooks the
 * method's script events, and starts the script engine and an optional background thread that
 * flushes runtime samples. EndOperation unhooks the same handlers, records the outcome, flushes
 * the remaining samples, shows the run-notes dialog, and saves history and the method before
 * firing the ending events. Pause, resume and abort work through RunningMode and the shared
 * ScriptStep flags rather than by stopping threads. Runtime values and simulated fault flags come
 * from a text file of name=value lines, and the resulting error masks are adjusted and decoded
 * into messages.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;
using System.Xml.Serialization;

using System.Threading;

using System.Windows.Forms;

using Telerik.WinControls;
using Telerik.WinControls.UI;

using BitFactory.Logging;

using SerialCommHandler;
using ScriptEngine;
using Utilities;

using MotionControl = WelriNia;

namespace TalvoTor
{
    public partial class InstrumentControl : UserControl
    {
        #region Operation

        /// <summary>
        /// Starts the method through RunMethod and blocks the caller until it stops running. It
        /// pumps the Windows message queue every 50 ms so the UI and event handlers keep working
        /// while it waits. The final method state overrides the start result: an aborted run
        /// returns Abort and an errored run returns ApplicationError even when starting succeeded.
        /// If RunMethod fails, the wait is skipped but the state check still applies.
        /// </summary>
        public virtual genericStepError RunMethodAndWait(bool useScript)
        {
            _useScript = useScript;
            genericStepError error = RunMethod();
            if (error == StepError.NoError)
            {
                // The loop ends when _currentMethod is cleared or reports it is no longer running.
                // The extra DoEvents afterwards processes messages queued at the end of the run
                // before _methodState is read.
                while (_currentMethod != null && _currentMethod.IsRunning())
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Application.DoEvents();
            }

            if (_methodState == StepState.SS_Aborted)
                error = StepError.Abort;

            else if (_methodState == StepState.SS_Error)
                error = StepError.ApplicationError;

            return error;
        }

        /// <summary>
        /// Pausing only switches RunningMode and sets the shared ScriptStep.Pause flag; no thread
        /// is suspended here. The paused event is raised here only when method events are off. When
        /// they are on, the pauseStep handler hooked in StartOperation is subscribed instead. The
        /// result is always NoError.
        /// </summary>
        public virtual genericStepError PauseMethod()
        {
            Global.Logger.LogInfo("Pause operation");

            genericStepError error = StepError.NoError;

            this.RunningMode = RunningMode.Pause;

            ScriptStep.Pause = true;

            if (!UseMethodEvents)
                FireMethodPausedEvent(StepState.SS_Paused, "Method Paused");

            return StepError.NoError;
        }

        /// <summary>
        /// Reverses PauseMethod: RunningMode goes back to Run and ScriptStep.Pause is cleared. As
        /// with pausing, the resumed event is raised here only when method events are off. The
        /// result is always NoError.
        /// </summary>
        public virtual genericStepError ResumeMethod()
        {
            Global.Logger.LogInfo("Resume operation");

            genericStepError error = StepError.NoError;

            this.RunningMode = RunningMode.Run;

            ScriptStep.Pause = false;

            if (!UseMethodEvents)
                FireMethodResumedEvent(StepState.SS_Resumed, "Method Resumed");

            return StepError.NoError;
        }

        /// <summary>
        /// Abort is a request: it sets the shared ScriptStep.Abort flag and switches RunningMode to
        /// Abort. The run is closed later by EndOperation, which raises an aborted event of its own
        /// when the final state is SS_Aborted. Here the aborted event fires only when method events
        /// are on. The result is always NoError.
        /// </summary>
        public virtual genericStepError StopMethod()
        {
            Global.Logger.LogInfo("Abort operation");

            ScriptStep.Abort = true;

            genericStepError error = StepError.NoError;

            this.RunningMode = RunningMode.Abort;

            if (UseMethodEvents)
                FireMethodAbortedEvent(StepState.SS_Aborted, "Method Aborted");

            return StepError.NoError;
        }

        /// <summary>
        /// Delegates to StopMethod, so an override of StopMethod also changes abort behaviour
        /// unless this method is overridden as well.
        /// </summary>
        public virtual genericStepError AbortMethod()
        {
            return StopMethod();
        }

        /// <summary>
        /// Marks Operating and fires the started event before anything else, so every exit path
        /// must clear Operating and fire the ended event, as both refusal branches do. Next it
        /// checks limits and safety, resets per-run state, creates the history record, subscribes
        /// the script handlers and starts the engine. The history thread starts last. The result is
        /// the engine's Run result, or Abort when a check refuses the run.
        /// </summary>
        protected virtual genericStepError StartOperation()
        {

            Operating = true;
            FireOperationStartedEvent();

            genericStepError error = StepError.NoError;

            // A method is built from _currentMethod only when none is loaded. An existing one is
            // reused, and its LastRunOn and history are updated below.
            if (_loadedMethod == null)
                _loadedMethod = new XmlMethod(_currentMethod);
            
            // GoodToRun returns the operator text in exceededLimits by ref. That text is shown
            // only when ShowExceedPowerLimitWarning is set, so a refusal without the warning still
            // returns Abort silently.
            string exceededLimits = string.Empty;
            if (!GoodToRun(ref exceededLimits))
            {
                if (ShowExceedPowerLimitWarning)
                    MessageBox.Show(exceededLimits, "Sonolab", MessageBoxButtons.OK, MessageBoxIcon.Error);

                Operating = false;
                FireOperationEndedEvent();

                return StepError.Abort;
            }
            else
            {
                // SafeToRun is checked only after the limit check passes. Its refusal path matches
                // the one above.
                if(!SafeToRun)
                {
                    if (ShowExceedPowerLimitWarning)
                        MessageBox.Show("It is not safe to run the " + "current method", "Sonolab", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    Operating = false;
                    FireOperationEndedEvent();
                    return StepError.Abort;
                }
                  
            }

            // No group step is current at the start, and the door light is off; EndOperation turns
            // it back on.
            _currentGroupStep = null;
            DoorLight = false;

            // RunningMode becomes Run only after both checks pass, so a refused start leaves the
            // previous mode in place.
            this.RunningMode = RunningMode.Run;

            _totalMethodDurationSeconds = _loadedMethod.GetTotalDurationSeconds();
            // One timestamp feeds both LastRunOn and the history StartTime, so the two values
            // match exactly.
            DateTime dateTime = DateTime.Now;
            _loadedMethod.LastRunOn = dateTime;

            // The history record gets _loadedMethod by ref and then carries this instrument's
            // serial number, model and COM port.
            _operationHistory = new MethodHistory(ref _loadedMethod);
            _operationHistory.OperationData.StartTime = dateTime;
            _operationHistory.InstrumentDataInfo.ID = _instrumentSerialNumber;
            _operationHistory.InstrumentDataInfo.Type = _instrumentModel;
            _operationHistory.InstrumentDataInfo.CommunicationPort = _comPort;


            // With history enabled, samples left from an earlier run are dropped, the start record
            // is written, and Instrument_OnUpdate is hooked to collect runtime updates for this
            // run.
            if (_saveMethodHistory)
            {
                _historyEventQueue.Clear();
                SaveHistoryInitData();
                this.InstrumentUpdate += new TreatmentRuntimeHandler(Instrument_OnUpdate);
            }

            // The counters are reset per run, so the totals written to history cover only this
            // run.
            this._totalMethodElapsedSeconds = 0;
            _elapsedTimeForEachStep = 0;
            _totalTreatmentTime = 0;

            // Handlers are hooked and the engine started only for a simulated instrument or an
            // open port. Otherwise the run is set up but no script runs, and error stays NoError.
            if (SimulateInstrument || CommPortIsOpen)
            {
                if (CurrentMethod != null)
                {
                    // exitScript is hooked regardless of _useMethodEvents; the rest only when that
                    // flag is set. EndOperation unhooks the same set under the same flag, so
                    // switching the flag off during a run would leave those handlers attached.
                    CurrentMethod.exitScript +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_exitScript);   

                    if (_useMethodEvents)
                    {
                        CurrentMethod.enterScript +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_enterScript);
                        CurrentMethod.enterStep +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_enterStep);
                        CurrentMethod.exitStep +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_exitStep);
                        CurrentMethod.resumeStep +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_resumeStep);
                        CurrentMethod.elapsedTime +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_elapsedTime);
                        CurrentMethod.recoverableErrorInScript +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_recoverableError);
                        CurrentMethod.pauseStep +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_pauseStep);

                        CurrentMethod.enterIteration +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_enterIteration);
                        CurrentMethod.exitIteration +=
                            new ScriptEngine.ScriptHandler(this.CurrentMethod_exitIteration);
                    }

                    // With no engine set, nothing runs and NoError is returned.
                    if (_theScriptEngine != null)
                        error = _theScriptEngine.Run();//Start the method 

                }

            }

            // StartHistoryThread returns early while a previous history thread still holds its
            // reference, so only one flushing thread exists at a time.
            if (_saveMethodHistory)
                StartHistoryThread();

            Global.Logger.LogInfo("Start operation " + _loadedMethod.Name);

            return error;
        }

        /// <summary>
        /// Closes a run. It stamps the end time and totals, restores the door light and unhooks the
        /// handlers StartOperation added. It then sets the history status from _methodState,
        /// flushes queued runtime samples, optionally shows run notes, and saves history and the
        /// method. Last, it fires one ending event and returns to Idle. Any exception is logged and
        /// swallowed, and the returned error comes only from the state mapping.
        /// </summary>
        protected virtual genericStepError EndOperation()
        {
            genericStepError error = StepError.NoError;

            try
            {
                _operationHistory.OperationData.EndTime = DateTime.Now;
                // The int cast drops any fractional part of the elapsed time.
                _operationHistory.OperationData.TotalRunTime = (int)this.TotalMethodElapsedTime;
                _operationHistory.OperationData.TotalTreatmentTime = this.TotalTreatmentTime;

                DateTime methodStartDateTime = _operationHistory.OperationData.StartTime;
                TimeSpan methodRuntime = _operationHistory.OperationData.EndTime.Subtract(_operationHistory.OperationData.StartTime);

                // RunningMode stays at Update during the save steps and becomes Idle only at the
                // end; the history thread's loop exits once it sees Idle.
                this.RunningMode = RunningMode.Update;

                DoorLight = true;

                // The handler is removed through a new delegate instance. C# event removal matches
                // by target and method, so this detaches the one added in StartOperation.
                if (_saveMethodHistory)
                    this.InstrumentUpdate -= new TreatmentRuntimeHandler(Instrument_OnUpdate);

                CurrentMethod.exitScript -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_exitScript);

                if (_useMethodEvents)
                {
                    CurrentMethod.enterScript -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_enterScript);
                    CurrentMethod.enterStep -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_enterStep);
                    CurrentMethod.exitStep -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_exitStep);
                    CurrentMethod.resumeStep -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_resumeStep);
                    CurrentMethod.elapsedTime -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_elapsedTime);
                    CurrentMethod.recoverableErrorInScript -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_recoverableError);
                    CurrentMethod.pauseStep -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_pauseStep);

                    CurrentMethod.enterIteration -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_enterIteration);
                    CurrentMethod.exitIteration -=
                        new ScriptEngine.ScriptHandler(this.CurrentMethod_exitIteration);
                }

                // StatusDescription is appended to for aborted and errored runs, so those texts
                // build on whatever was stored there during the run. A successful run replaces it
                // with a full sentence.
                string statusMessage = "Script Completed";
                if (_methodState == StepState.SS_Aborted)
                {
                    // Any UserAction other than "Aborted" is recorded as an abort by the method
                    // rather than by the operator.
                    if (TreatmentStep.UserAction == "Aborted")
                        _operationHistory.OperationData.StatusDescription += " was aborted by operator";
                    else
                        _operationHistory.OperationData.StatusDescription += " was aborted by method";

                    _operationHistory.OperationData.Status = "Aborted";

                    statusMessage = "Script Aborted";
                    error = StepError.Abort;
                }
                else if (_methodState == StepState.SS_Error)
                {
                    _operationHistory.OperationData.StatusDescription += " failed with error " + _description;
                    _operationHistory.OperationData.Status = "Error";

                    statusMessage = "Script Terminated on Error";
                    error = StepError.ApplicationError;
                }
                else
                {
                    _operationHistory.OperationData.StatusDescription = "The operation for method '" + _loadedMethod.Name + "' completed successfully";
                    _operationHistory.OperationData.Status = "Success";
                }

                // Samples gathered since the history thread's last pass are written here, before
                // the end record is saved.
                if (_saveMethodHistory)
                {
                    _isSaveRuntimeDataTaskRunning = false;

                    MethodHistoryWriter.Instance.AppendRunTimeData(_historyEventQueue);
                }

                // Run notes come before SaveHistoryEndData so notes edited in the dialog are
                // copied into the history's method before the history is saved.
                if (_createRunNotes)
                    AppendRunNotes();
                
                if (_saveMethodHistory)
                    SaveHistoryEndData();

                // With a collection, the run start time is recorded as the last run and the method
                // is saved through it. Without one, the method is written directly to its own
                // file.
                if (_methodsCollection != null)
                    _methodsCollection.UpdateLastRunOn(methodStartDateTime, _loadedMethod);

                if (_methodsCollection != null)
                    _methodsCollection.Save(_loadedMethod);
                else
                    _loadedMethod.WriteToFile(_loadedMethod.FullName);

                string methodName = _loadedMethod.Name;

                Global.Logger.LogInfo("End operation" + methodName);

                // Exactly one completion event fires, chosen by the same state test as the history
                // status, and only after all saves have finished.
                if (_methodState == StepState.SS_Aborted)
                    FireMethodAbortedEvent(_methodState, _description);
                else if (_methodState == StepState.SS_Error)
                    FireMethodErrorEvent(_methodState, _description);
                else
                    FireMethodStoppedEvent(_methodState, _description);

                // These resets sit inside the try, so they run only when every save step above
                // completed without throwing.
                Operating = false;
                FireOperationEndedEvent();

                this.RunningMode = RunningMode.Idle;
            }
            catch (Exception ex)
            {
                Global.Logger.LogError("EndOperation(): " + ex.Message);
            }

            return error;
        }

        /// <summary>
        /// Starts a single background thread that writes queued runtime samples. A non-null
        /// _historyThread means one is still alive; the task clears it when it exits. Being a
        /// background thread, it does not keep the process alive at shutdown.
        /// </summary>
        private void StartHistoryThread()
        {
            if (_historyThread != null)
                return;

            _historyEventQueue.Clear();

            _saveRunTimeData = true;
            _historyThread = new Thread(new ThreadStart(SaveRunTimeDataTask));
            _historyThread.IsBackground = true;
            _historyThread.Name = "HistoryThread";
            _historyThread.Start();
        }

        /// <summary>
        /// Loops about every 100 ms while _saveRunTimeData is set, appending the queued samples to
        /// the history writer under runtimeInfoLock_. It stops by itself once RunningMode is Idle
        /// or the queue is null. TryEnter waits at most 50 ms, so a busy lock skips that pass
        /// instead of blocking. Exceptions are logged and shown, and the loop carries on.
        /// </summary>
        private void SaveRunTimeDataTask()
        {
            while (_saveRunTimeData)
            {
                try
                {

                    if (_historyEventQueue == null || this.RunningMode == RunningMode.Idle)
                    {
                        _saveRunTimeData = false;
                        break;
                    }

                    // The flag is tested again after the wait because another thread may have
                    // cleared it in the meantime.
                    if (_saveRunTimeData && Monitor.TryEnter(runtimeInfoLock_, 50))
                    {
                        if (_saveRunTimeData && MethodHistoryWriter.Instance != null)
                            MethodHistoryWriter.Instance.AppendRunTimeData(_historyEventQueue);

                        Monitor.Exit(runtimeInfoLock_);
                    }

                }
                catch (Exception ex)
                {
                    Global.Logger.LogError("SaveRunTimeDataTask() Exception: " + ex.Message);
                    MessageBox.Show("SaveRunTimeDataTask() Exception: " + ex.Message);
                }

                if (_saveRunTimeData)
                    Thread.Sleep(100);
            }

            // Clearing the reference on exit lets StartHistoryThread create a fresh thread for the
            // next run.
            _saveRunTimeData = false;
            _historyThread = null;
        }

        /// <summary>
        /// The dialog that AppendRunNotes fills and shows. It must be assigned before a run ends
        /// with run notes enabled. It is hidden from the designer property grid.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public RunResultsForm ResultsForm
        {
            get { return _resultsForm; }
            set { _resultsForm = value; }
        }

        /// <summary>
        /// Hidden from the designer like ResultsForm; this property only stores and returns the
        /// form.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public MessageBoxForm MessageBoxForm
        {
            get { return _messageBox; }
            set { _messageBox = value; }
        }

        /// <summary>
        /// Fills the results panel with the run's outcome, times and notes, lets the operator edit
        /// them, and writes the changes back. When OnShowRunNotes has a handler, its
        /// DialogResult is used and the dialog is not shown. Only OK with changed run notes saves
        /// anything: the method file is rewritten and the history's copy of the method is updated.
        /// Creation notes are saved only together with changed run notes.
        /// </summary>
        protected virtual void AppendRunNotes()
        {
            if (_operationHistory == null || _loadedMethod == null)
                return;

            // The runtime shown runs from start until now, not until the recorded EndTime, so it
            // includes the time already spent closing the run.
            TimeSpan methodRuntime = DateTime.Now.Subtract(_operationHistory.OperationData.StartTime);

            _resultsForm.ResultsPanel.OverallResults = _operationHistory.OperationData.StatusDescription;
            _resultsForm.ResultsPanel.MethodStartTime = _operationHistory.OperationData.StartTime.ToString();
            _resultsForm.ResultsPanel.MethodEndTime = _operationHistory.OperationData.EndTime.ToString();
            _resultsForm.ResultsPanel.TotalOperationTime = HelpUtility.TimeFormat(methodRuntime, true);
            _resultsForm.StartPosition = FormStartPosition.CenterParent;

            _resultsForm.ResultsPanel.MethodCreationNotes = _loadedMethod.CreationNotes;

            // The run-notes field is prefilled with the recorded error only when one exists.
            if (!string.IsNullOrEmpty(_operationHistory.OperationData.Error))
                _resultsForm.ResultsPanel.MethodRunNotes = _operationHistory.OperationData.Error;

            _resultsForm.ResultsPanel.SetupMethodNotes(_loadedMethod);

            DialogResult result = DialogResult.Cancel;

            if (OnShowRunNotes != null)
                result = OnShowRunNotes();
            else
                result = _resultsForm.ShowDialog(); //Show RunResultsForm Dialog

            if (result == DialogResult.OK)
            {
                string runNotes = _resultsForm.ResultsPanel.MethodRunNotes.Trim();
                string creationNotes = _resultsForm.ResultsPanel.MethodCreationNotes.Trim();

                // Both sides are trimmed, so whitespace-only edits count as unchanged. For
                // example, "done " and "done" compare equal and nothing is saved.
                if (runNotes != _loadedMethod.RunNotes.Trim())
                {
                    _loadedMethod.RunNotes = runNotes;
                    _loadedMethod.CreationNotes = creationNotes;
                    _loadedMethod.WriteToFile(_loadedMethod.FullName);
                    _operationHistory.Method.RunNotes = runNotes;
                    _operationHistory.Method.CreationNotes = creationNotes;
                }
            }
        }

        /// <summary>
        /// Writes the start portion of the history record. The flag check also guards calls made
        /// from outside StartOperation.
        /// </summary>
        protected virtual void SaveHistoryInitData()
        {
            if (_saveMethodHistory)
                _historyCollection.SaveInitData(_operationHistory);
        }

        /// <summary>
        /// Restamps EndTime and the totals at save time, overwriting the values EndOperation set
        /// earlier, so the saved end time comes after the run-notes dialog closes. With history
        /// enabled, the end record is written, the record joins the collection, and the method
        /// remembers the history file path.
        /// </summary>
        protected virtual void SaveHistoryEndData()
        {

            /*====================== setup history info ======================*/
            _operationHistory.OperationData.EndTime = DateTime.Now;
            _operationHistory.OperationData.TotalRunTime = (int)this.TotalMethodElapsedTime;
            _operationHistory.OperationData.TotalTreatmentTime = this.TotalTreatmentTime;

            if (_saveMethodHistory)
            {
                _historyCollection.SaveEndData(_operationHistory);

                if (_loadedMethod != null)
                    _loadedMethod.HistoryPath = _operationHistory.FullName;
            }

        }

         /// <summary>
         /// Reads simulated runtime values from _runTimeDataFile, a text file of name=value lines.
         /// For example, "BathTemperature = 25.5" sets _bathTemperature to 25.5. Blank lines, lines
         /// without exactly one '=', unparsable numbers and unknown names are skipped, and parsing
         /// follows the current culture's number format. A missing file changes nothing. When a
         /// name repeats, the last line wins. Errors are only logged.
         /// </summary>
         protected virtual void ReadRunTimeData()
        {
           
            try
            {
                FileInfo fileInfo = new FileInfo(_runTimeDataFile);

                if (!fileInfo.Exists)
                    return;

                StreamReader reader = fileInfo.OpenText();

                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    string tline = line.Trim();

                    if (tline.Length > 0)
                    {
                        // Every '=' splits the line, so "Power=1=2" gives three parts and is
                        // ignored.
                        string[] rt = tline.Split(new char[] { '=' });

                        if (rt.Length == 2)
                        {
                            string token = rt[0].Trim();
                            string result = rt[1].Trim();

                            double val = double.NaN;

                            if (!double.TryParse(result, out val))
                            {
                                continue;
                            }


                            {
                                if (token == "Power")
                                    _power = val;
                                else if (token == "BathTemperature")
                                    _bathTemperature = val;
                                else if (token == "DegasPumpSpeed")
                                    _degasPumpSpeedFeedback = val; /*================ Optional Data =================*/
                                else if (token == "FountainPumpSpeed")
                                    _fountainPumpSpeedFeedback = val; /*================ Optional Data =================*/
                            }
                        }
                    }
                }

                reader.Close();
            }
            catch (Exception e)
            {
                 Logger.LogError("ReadRunTimeData(): " + e.Message);
            }
          
        }

        /// <summary>
        /// Builds the error mask from the previous mask and the file's InstrumentError line. Only
        /// the SIDE_DOOR_OPENED bit of _lastInstrumentErrorNumber is carried over; the bits parsed
        /// from the file are then ORed in. The first InstrumentError line ends the scan. A missing
        /// file returns 0, while a file without that line returns the previous mask unchanged.
        /// </summary>
        protected uint ReadRunTimeError()
        {
            uint hardwareError = _lastInstrumentErrorNumber;

            uint lastError = 0;

            try
            {
                FileInfo fileInfo = new FileInfo(_runTimeDataFile);

                if (!fileInfo.Exists)
                    return 0;

                StreamReader reader = fileInfo.OpenText();

                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    string tline = line.Trim();

                    if (tline.Length > 0)
                    {
                        string[] rt = tline.Split(new char[] { '=' });

                        if (rt.Length == 2)
                        {
                            string token = rt[0].Trim();
                            string result = rt[1].Trim();


                            if (token == "InstrumentError")
                            {
                                lastError = GetError(result);
                                // For example, a previous mask with DOOR_OPEN_FAULT and
                                // SIDE_DOOR_OPENED set, combined with a file listing
                                // LOW_WATER_LEVEL, yields SIDE_DOOR_OPENED plus LOW_WATER_LEVEL;
                                // the old door fault is dropped.
                                hardwareError &= (uint)InstrumentErrorNumber.SIDE_DOOR_OPENED;
                                hardwareError |= lastError;

                                break;
                            }
                        }
                    }
                }

                reader.Close();
            }
            catch (Exception e)
            {
                Logger.LogError("ReadRunTimeData(): " + e.Message);
            }

            return hardwareError;
        }

        /// <summary>
        /// Turns a comma-separated list such as "LOW_WATER_LEVEL,RF_ERROR" into a mask with those
        /// two bits set. Names must match exactly and are not trimmed, so "LOW_WATER_LEVEL,
        /// RF_ERROR" sets only LOW_WATER_LEVEL. Unknown names are ignored, and duplicates set the
        /// same bit again. The name SIDE_DOOR_OPEN maps to the SIDE_DOOR_OPENED bit.
        /// </summary>
        protected uint GetError(string errToken)
        {

            if (string.IsNullOrEmpty(errToken) || !_simulateRunTimeData)//OR in real mode
                return 0;

            string[] errors = errToken.Split(new char[] { ',' });

            if (errors.Length == 0)
                return 0;


            uint error = 0;

            foreach (string err in errors)
            {

                if (err == "DOOR_OPEN_FAULT")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.DOOR_OPEN_FAULT, true);

                else if (err == "WATER_TANK1_FAULT")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.WATER_TANK1_FAULT, true);

                else if (err == "WATER_TANK2_FAULT")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.WATER_TANK2_FAULT, true);

                else if (err == "DEGAS_IS_OFF")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.DEGAS_IS_OFF, true);

                else if (err == "LOW_WATER_LEVEL")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.LOW_WATER_LEVEL, true);

                else if (err == "STOP_SWITCH_PRESSED")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.STOP_SWITCH_PRESSED, true);

                else if (err == "MOTORS_DISABLED")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.MOTORS_DISABLED, true);

                else if (err == "RF_ERROR")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.RF_ERROR, true);

                else if (err == "WATER_TEMP_TOO_LOW")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.WATER_TEMP_TOO_LOW, true);

                else if (err == "WATER_TEMP_TOO_HIGH")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.WATER_TEMP_TOO_HIGH, true);

                else if (err == "WATER_NOT_DEGASSED")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.WATER_NOT_DEGASSED, true);

                else if (err == "RF_DISABLED_BY_DTR")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.RF_DISABLED_BY_DTR, true);

                else if (err == "INTERLOCK_FAULT")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.INTERLOCK_FAULT, true);

                else if (err == "COMM_ERROR")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.COMM_ERROR, true);

                else if (err == "TEMP_UNREGULATED")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.TEMP_UNREGULATED, true);

                else if (err == "TEMP_CONTROL_FAULT")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.TEMP_CONTROL_FAULT, true);

                else if (err == "SIDE_DOOR_OPEN")
                    Global.Set(ref error, (uint)InstrumentErrorNumber.SIDE_DOOR_OPENED, true);

            }

            return error;
        }

        /// <summary>
        /// Joins with ", " the names of every INSTRUMENT_ERROR member that shares a bit with
        /// status. It then does the same for motion errors on instruments with motion, and for RF
        /// board errors. A member with several bits matches when any one of them is set, and a
        /// zero-valued member never matches. The result is empty when nothing is set.
        /// </summary>
        public string GetStatusString(uint status)
        {

            string hardwareError = string.Empty;

            foreach (INSTRUMENT_ERROR error in Enum.GetValues(typeof(INSTRUMENT_ERROR)))
            {
                uint mask = (uint)error;

                if ((status & mask) != 0)
                {
                    if (!string.IsNullOrEmpty(hardwareError)) hardwareError += ", ";
                    hardwareError += error.ToString();
                }
            }

            // Motion names are added only when GetMotionErrorNumber is non-zero, using the same
            // any-bit test.
            if (_caps.HasMotion)
            {
                uint motionError = GetMotionErrorNumber();
                if (motionError != 0)
                {
                    foreach (MotionControl.MotionError error in Enum.GetValues(typeof(MotionControl.MotionError)))
                    {
                        uint mask = (uint)error;

                        if ((motionError & mask) != 0)
                        {
                            if (!string.IsNullOrEmpty(hardwareError)) hardwareError += ", ";
                            hardwareError += error.ToString();
                        }
                    }
                }
            }

            uint rfError = (uint)this.RfBoardErrorNumber;
            // N.B. The RF error is not part of the hardware error but Let's report it here
            if (rfError != 0)
            {
                foreach (RfBoardErrorNumber error in Enum.GetValues(typeof(RfBoardErrorNumber)))
                {
                    uint mask = (uint)error;

                    if ((rfError & mask) != 0)
                    {
                        if (!string.IsNullOrEmpty(hardwareError)) hardwareError += ", ";
                        hardwareError += error.ToString();
                    }
                }
            }

            return hardwareError;
        }
        #endregion

        #region virtual functions
        /// <summary>
        /// Each part is acted on only when it applies: motion only on instruments with motion, and
        /// the method only while one is running. When idle with no motion, it does nothing.
        /// </summary>
        public virtual bool Abort()
        {
            genericStepError error = StepError.NoError;
            if (HasMotion)
                AbortMotion();

            if (MethodRunning)
                AbortMethod();

            return (error == StepError.NoError);
        }

        /// <summary>
        /// Motion is paused before the method. The result reflects only PauseMethod, so it is true
        /// unless an override of PauseMethod reports an error.
        /// </summary>
        public virtual bool Pause()
        {
            genericStepError error = StepError.NoError;
            if (HasMotion)
                PauseMotion();

            if (MethodRunning)
                error = PauseMethod();

            return (error == StepError.NoError);
        }

        /// <summary>
        /// Unlike Pause, this resumes the method unconditionally and does not touch motion.
        /// </summary>
        public virtual bool Resume()
        {
            genericStepError error = ResumeMethod();
            return (error == StepError.NoError);

        }

        #endregion

        #region General
        /// <summary>
        /// Builds operator text by appending each set fault's message followed by ", ". Faults are
        /// reported only where the capabilities make them relevant: degas faults need
        /// RequiresDegas, stop-switch and motor faults need HasMotion, and low temperature needs
        /// temperature control or _checkMinTemperature. A zero status returns an empty string
        /// without checking motion.
        /// </summary>
        public string GetInstrumentErrorMessage(uint status)
        {
            string hardwareError = string.Empty;

            uint si = status;

            InstrumentErrorNumber error = (InstrumentErrorNumber)si;

            if (si != 0)
            {
                if (this.Capabilities.RequiresDegas && (error & InstrumentErrorNumber.DEGAS_IS_OFF) == InstrumentErrorNumber.DEGAS_IS_OFF)
                    hardwareError += InstrumentErrorClass.DegasIsOff.Message + ", ";

                if ((error & InstrumentErrorNumber.WATER_TANK1_FAULT) == InstrumentErrorNumber.WATER_TANK1_FAULT)
                    hardwareError += InstrumentErrorClass.WaterTank1Fault.Message + ", ";

                if ((error & InstrumentErrorNumber.WATER_TANK2_FAULT) == InstrumentErrorNumber.WATER_TANK2_FAULT)
                    hardwareError += InstrumentErrorClass.WaterTank2Fault.Message + ", ";

                if ((error & InstrumentErrorNumber.INTERLOCK_FAULT) == InstrumentErrorNumber.INTERLOCK_FAULT)
                    hardwareError += InstrumentErrorClass.InterlockFault.Message + ", ";

                if ((error & InstrumentErrorNumber.DOOR_OPEN_FAULT) == InstrumentErrorNumber.DOOR_OPEN_FAULT)
                    hardwareError += InstrumentErrorClass.DoorOpenFault.Message + ", ";

                if ((error & InstrumentErrorNumber.LOW_WATER_LEVEL) == InstrumentErrorNumber.LOW_WATER_LEVEL)
                    hardwareError += InstrumentErrorClass.LowWaterLevel.Message + ", ";

                if ((error & InstrumentErrorNumber.STOP_SWITCH_PRESSED) == InstrumentErrorNumber.STOP_SWITCH_PRESSED)
                    if (this.Capabilities.HasMotion)
                        hardwareError += InstrumentErrorClass.StopSwitchPressed.Message + ", ";

                if ((error & InstrumentErrorNumber.WATER_NOT_DEGASSED) == InstrumentErrorNumber.WATER_NOT_DEGASSED)
                    if (this.Capabilities.RequiresDegas)
                        hardwareError += InstrumentErrorClass.WaterNotDegassed.Message + ", ";

                if ((error & InstrumentErrorNumber.COMM_ERROR) == InstrumentErrorNumber.COMM_ERROR)
                    hardwareError += InstrumentErrorClass.CommError.Message + ", ";

                if ((error & InstrumentErrorNumber.WATER_TEMP_TOO_LOW) == InstrumentErrorNumber.WATER_TEMP_TOO_LOW)
                    if (this.Capabilities.RequiresTemperatureControl || _checkMinTemperature)
                        hardwareError += InstrumentErrorClass.WaterTempTooLow.Message + ", ";


                if ((error & InstrumentErrorNumber.WATER_TEMP_TOO_HIGH) == InstrumentErrorNumber.WATER_TEMP_TOO_HIGH)
                    hardwareError += InstrumentErrorClass.WaterTempTooHigh.Message + ", ";

                if ((error & InstrumentErrorNumber.TEMP_UNREGULATED) == InstrumentErrorNumber.TEMP_UNREGULATED)
                    hardwareError += InstrumentErrorClass.TempUnregulated.Message + ", ";

                if ((error & InstrumentErrorNumber.TEMP_CONTROL_FAULT) == InstrumentErrorNumber.TEMP_CONTROL_FAULT)
                    hardwareError += InstrumentErrorClass.TempControlFault.Message + ", ";

                if ((error & InstrumentErrorNumber.RF_ERROR) == InstrumentErrorNumber.RF_ERROR)
                    hardwareError += InstrumentErrorClass.RfError.Message + ", ";

                if ((error & InstrumentErrorNumber.MOTORS_DISABLED) == InstrumentErrorNumber.MOTORS_DISABLED)
                    if (this.Capabilities.HasMotion)
                        hardwareError += InstrumentErrorClass.MotorsDisabled.Message + ", ";

                
                // The side-door message needs three things at once: SIDE_DOOR_OPENED, a
                // motion-capable instrument, and WATER_TANK2_FAULT also set. SIDE_DOOR_OPENED
                // alone produces no text.
                if ((error & InstrumentErrorNumber.SIDE_DOOR_OPENED) == InstrumentErrorNumber.SIDE_DOOR_OPENED)
                    if (this.Capabilities.HasMotion)
                        if ((error & InstrumentErrorNumber.WATER_TANK2_FAULT) == InstrumentErrorNumber.WATER_TANK2_FAULT )
                                hardwareError += InstrumentErrorClass.SideDoorError.Message + ", ";

                // The motion message is added only when the motion error is non-zero and differs
                // from _lastMotionErrorNumber, which is not updated here. It is appended without a
                // separator.
                uint motionErrorNumber = GetMotionErrorNumber();
                if (motionErrorNumber != _lastMotionErrorNumber)
                    if (motionErrorNumber != 0)
                        hardwareError += InstrumentErrorClass.MotionError.Message;
            }

            return hardwareError;
        }

        /// <summary>
        /// Adjusts a raw error mask with software checks; _currentMethod must be set. A temperature
        /// outside the method range must persist for more consecutive calls than the allowed
        /// maximum before its flag is set. For example, with a limit of 2, the third low reading in
        /// a row sets WATER_TEMP_TOO_LOW. One in-range reading clears the flag and its counter.
        /// Degas flags are derived from timing when degassing is required and cleared otherwise.
        /// </summary>
        public virtual uint FixInstrumentErrorNumber(uint currentInstrumentErrorNumber)
        {
            if (_bathTemperature < _currentMethod.MinTemperature)
            {
                _consecutiveMinTempErrors++;
                if (_consecutiveMinTempErrors > _maxConsecutiveMinTempErrors)
                {
                    currentInstrumentErrorNumber |= (uint)InstrumentErrorNumber.WATER_TEMP_TOO_LOW;
                }
            }
            else
            {
                currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_TEMP_TOO_LOW;
                 _consecutiveMinTempErrors = 0;
            }
            if ((_bathTemperature > _currentMethod.MaxTemperature))
            {
                _consecutiveMaxTempErrors++;
                if (_consecutiveMaxTempErrors > _maxConsecutiveMaxTempErrors)
                {
                    currentInstrumentErrorNumber |= (uint)InstrumentErrorNumber.WATER_TEMP_TOO_HIGH;
                }
            }
            else
            {
                currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_TEMP_TOO_HIGH;
                _consecutiveMaxTempErrors = 0;
            }


            if (_caps.RequiresDegas)
            {
                // handle DEGAS relates errors
                DateTime now = DateTime.Now;

                // A null on or off time gives a zero duration. With positive limits, a missing on
                // time fails the on-time test and a missing off time passes the off-time test.
                TimeSpan degasOnDuration = (_degasOnTime != null) ? (TimeSpan)now.Subtract((DateTime)_degasOnTime) : new TimeSpan(0);
                TimeSpan degasOffDuration = (_degasOffTime != null) ? (TimeSpan)now.Subtract((DateTime)_degasOffTime) : new TimeSpan(0);

                _degasOnTimeDuration = degasOnDuration.TotalMinutes;

                bool isDegasOnTimeOk = _degasOnTimeDuration > _degasMinOnTime;
                bool isDegasOffTimeOk = degasOffDuration.TotalMinutes < _degasMaxOffTime;

                // The water counts as degassed when DEGAS_IS_OFF is clear and either degassing has
                // been on longer than _degasMinOnTime minutes or was switched off less than
                // _degasMaxOffTime minutes ago. For example, with limits 10 and 5, an on time 12
                // minutes old passes; an on time 4 minutes old passes only if the off time is
                // under 5 minutes old.
                bool degasIsOk = !Global.IsSet(currentInstrumentErrorNumber, (uint)InstrumentErrorNumber.DEGAS_IS_OFF) && (isDegasOnTimeOk ? true : isDegasOffTimeOk);

                if (degasIsOk)
                {
                    currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_NOT_DEGASSED;
                }
                else
                {
                    currentInstrumentErrorNumber |= (uint)InstrumentErrorNumber.WATER_NOT_DEGASSED;
                }
            }
            else
            {
                currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_NOT_DEGASSED;
                currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.DEGAS_IS_OFF;
            }

            // IndexOf returning 0 means the model name starts with "M220". For those models the
            // tank and degas flags are cleared, overriding the degas result above.
            if (_instrumentModel.IndexOf("M220") == 0)
            {
                if (Global.IsSet(currentInstrumentErrorNumber, (uint)InstrumentErrorNumber.WATER_TANK1_FAULT))
                {
                    currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_TANK1_FAULT;
                }

                if (Global.IsSet(currentInstrumentErrorNumber, (uint)InstrumentErrorNumber.WATER_TANK2_FAULT))
                {
                    currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_TANK2_FAULT;
                }

                currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.WATER_NOT_DEGASSED;
                currentInstrumentErrorNumber &= ~(uint)InstrumentErrorNumber.DEGAS_IS_OFF;
            }

            return currentInstrumentErrorNumber;
        }

        /// <summary>
        /// Packs the latest time, status, bath temperature and power into a TreatmentFeedback and
        /// fires it, but only while the control is active and not being disposed.
        /// </summary>
        public virtual void RaiseInstrumentUpdateEvent()
        {
            if (!_isDisposing && _instrumentControlActive)
            {
                TreatmentFeedback feedback = new TreatmentFeedback();
                feedback.Time = this._rtEventTime;
                feedback.Status = this._status;
                feedback.BathTemperature = this._bathTemperature;
                feedback.Power = this._power;

                FireInstrumentUpdate(feedback);
            }
        }

        

        #endregion

        #region Properites

        /// <summary>
        /// This timestamp is copied into each TreatmentFeedback by RaiseInstrumentUpdateEvent.
        /// </summary>
        public DateTime RTEventTime
        {
            get { return _rtEventTime; }
            set { _rtEventTime = value; }
        }

        public bool IgnoreDegasPumpState
        {
            get { return _ignoreDegasPumpState; }
            set
            {
                _ignoreDegasPumpState = value;
            }
        }
        #endregion

        #region Plug and Play

        /// <summary>
        /// Detaches both device handlers and clears the subscribed flag; with no manager, it only
        /// clears the flag. Removing a handler that was never added has no effect on a C# event, so
        /// repeated calls change nothing further.
        /// </summary>
        protected void UnsubsribeFromDeviceEvents()
        {
            if (_pnpManager == null)
            {
                _subscribedForDeviceEvents = false;
                return;
            }

            if (_pnpManager != null)
            {
                _pnpManager.DeviceArrived -=
                     new EventHandler<PlugAndPlayDeviceEventArgs>(this.PlugAndPlay_OnDeviceArrived);

                _pnpManager.DeviceRemoved -=
                      new EventHandler<PlugAndPlayDeviceEventArgs>(this.PlugAndPlay_OnDeviceRemoved);

                if (_subscribedForDeviceEvents)
                    _subscribedForDeviceEvents = false;
            }
        }

        /// <summary>
        /// Creates the manager on first use through PlugAndPlayManager.Only with _guid and
        /// _deviceID, then attaches both handlers. The handlers are added on every call, and the
        /// flag does not prevent that, so each call needs a matching unsubscribe to avoid duplicate
        /// notifications.
        /// </summary>
        protected void SubscribeForDeviceEvents()
        {
            if (_pnpManager == null)
                _pnpManager = PlugAndPlayManager.Only(_guid, _deviceID);

            if (_pnpManager != null)
            {
                _pnpManager.DeviceArrived +=
                     new EventHandler<PlugAndPlayDeviceEventArgs>(this.PlugAndPlay_OnDeviceArrived);
                _pnpManager.DeviceRemoved +=
                      new EventHandler<PlugAndPlayDeviceEventArgs>(this.PlugAndPlay_OnDeviceRemoved);

                if (!_subscribedForDeviceEvents)
                    _subscribedForDeviceEvents = true;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Raises the state change synchronously on the caller's thread, or with async by starting
        /// each subscriber separately through BeginInvoke on a thread-pool thread. In async mode,
        /// handlers run concurrently, the caller does not wait, and their exceptions are not
        /// reported back. Handlers that touch controls must marshal to the UI thread themselves.
        /// </summary>
        protected virtual void FireInstrumentStateChangeEvent(genericStepError stateChange, bool async)
        {
            if (InstrumentStateChange != null)
            {
                if (async)
                {
                    Delegate[] handlerList = InstrumentStateChange.GetInvocationList();
                    if (handlerList != null)
                    {
                        for (int i = 0; i < handlerList.Length; i++)
                        {
                            StateChangeHandler d = (StateChangeHandler)handlerList[i];

                            d.BeginInvoke(stateChange, null, null);
                        }
                    }
                }
                else
                {
                    InstrumentStateChange(stateChange);
                }
            }
        }

        /// <summary>
        /// Uses the control-wide _asyncEvents setting.
        /// </summary>
        protected virtual void FireInstrumentStateChangeEvent(genericStepError stateChange)
        {
            FireInstrumentStateChangeEvent(stateChange, _asyncEvents);
        }

        /// <summary>
        /// Uses the same dispatch as the state-change event, chosen by _asyncEvents. With async
        /// off, handlers run in subscription order on the calling thread.
        /// </summary>
        protected virtual void FirePortOpenEvent()
        {
            if (OnPortOpen != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] handlerList = OnPortOpen.GetInvocationList();
                    if (handlerList != null)
                    {
                        for (int i = 0; i < handlerList.Length; i++)
                        {
                            VoidDelegate d = (VoidDelegate)handlerList[i];

                            d.BeginInvoke(null, null);
                        }
                    }
                }
                else
                {
                    OnPortOpen();
                }
            }
        }

        /// <summary>
        /// Same dispatch pattern as FirePortOpenEvent. In async mode, each subscriber starts on its
        /// own thread-pool call without waiting.
        /// </summary>
        protected virtual void FireDeviceConnectedEvent()
        {
            if (OnDeviceConnected != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] handlerList = OnDeviceConnected.GetInvocationList();
                    if (handlerList != null)
                    {
                        for (int i = 0; i < handlerList.Length; i++)
                        {
                            VoidDelegate d = (VoidDelegate)handlerList[i];

                            d.BeginInvoke(null, null);
                        }
                    }
                }
                else
                {
                    OnDeviceConnected();
                }
            }
        }

        #endregion
    }
        
}
