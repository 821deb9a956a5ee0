/*
 * Runs the instrument control's event plumbing and its run-time history recording. Each Fire
 * method either calls its subscribers in turn or starts each one separately on the thread pool,
 * chosen by _asyncEvents. The script engine callbacks (enter/exit script, step and iteration) keep
 * the per-method counters, the current step and the current group step up to date. They also build
 * RuntimeDataEventInfo records and push them through EnqueueRunTimeDataEvent into
 * _historyEventQueue under runtimeInfoLock_. Port and plug-and-play handlers are moved onto the UI
 * thread before they connect, disconnect or abort the running method.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.IO.Ports;
using System.Threading;
using WelriNia;
using Utilities;
using BitFactory.Logging;
using TaskSchedulerUtil;
using LoggerExtension;

namespace TalvoTor
{
    public partial class InstrumentControl : System.Windows.Forms.UserControl
    {
        #region Protected methods to fire events


        /// <summary>
        /// Every Fire method in this region follows the same pattern: with _asyncEvents false,
        /// subscribers run in order on the calling thread and an exception stops the rest; with it
        /// true, each subscriber is started on its own and the caller does not wait.
        /// </summary>
        protected virtual void FireDeviceConnectingEvent()
        {
            if (OnDeviceConnecting != null)
            {
                if (_asyncEvents)
                {
                    // BeginInvoke is legal only on a delegate with a single target, so the
                    // multicast event is split into its invocation list and each entry is started
                    // separately.
                    Delegate[] myEventDelegates = OnDeviceConnecting.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            // The IAsyncResult is not kept, so nothing here waits for this handler
                            // or sees its result.
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnDeviceConnecting();
            }
        }
        protected virtual void FireDeviceDisconnectedEvent()
        {
            if (OnDeviceDisconnected != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnDeviceDisconnected.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnDeviceDisconnected();
            }
        }
        protected virtual void FireDeviceDisconnectingEvent()
        {
            if (OnDeviceDisconnecting != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnDeviceDisconnecting.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnDeviceDisconnecting();
            }
        }
        /// <summary>
        /// Unlike the other Fire methods, this overload takes the sync/async choice as an argument,
        /// so a caller can force synchronous delivery whatever _asyncEvents holds.
        /// </summary>
        protected virtual void FireInstrumentUpdate(TreatmentFeedback feedback, bool async)
        {
            if (InstrumentUpdate != null)
            {
                if (async)
                {
                    Delegate[] myEventDelegates = InstrumentUpdate.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            TreatmentRuntimeHandler eventDel = (TreatmentRuntimeHandler)myEventDelegates[i];
                            eventDel.BeginInvoke(feedback, null, null);
                        }
                    }
                }
                else
                    InstrumentUpdate(feedback);
            }
        }
        /// <summary>
        /// Uses the control-wide _asyncEvents setting for the delivery mode.
        /// </summary>
        protected virtual void FireInstrumentUpdate(TreatmentFeedback feedback)
        {
            FireInstrumentUpdate(feedback, _asyncEvents);
        }

        /// <summary>
        /// Subscribers receive this control as the sender and the device name wrapped in a
        /// StringEventArg.
        /// </summary>
        protected virtual void FireDeviceArrivedEvent(string deviceName)
        {
            if (OnDeviceArrived != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnDeviceArrived.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.StringDelegate eventDel = (Utilities.StringDelegate)myEventDelegates[i];
                            // A new StringEventArg is built for each subscriber, so handlers
                            // running at the same time never share an argument object.
                            eventDel.BeginInvoke(this, new Utilities.StringEventArg(deviceName), null, null);
                        }
                    }
                }
                else
                    OnDeviceArrived(this, new Utilities.StringEventArg(deviceName));
            }
        }
        protected virtual void FireDeviceRemovedEvent(string deviceName)
        {
            if (OnDeviceRemoved != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnDeviceRemoved.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.StringDelegate eventDel = (Utilities.StringDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(this, new Utilities.StringEventArg(deviceName), null, null);
                        }
                    }
                }
                else
                    OnDeviceRemoved(this, new Utilities.StringEventArg(deviceName));
            }
        }
        protected virtual void FirePortClosedEvent()
        {
            if (PortClosedEvent != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = PortClosedEvent.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    PortClosedEvent();
            }
        }

        /// <summary>
        /// The min-temperature, max-temperature and degas events all pass a single bool, which goes
        /// unchanged to every subscriber.
        /// </summary>
        protected virtual void FireCheckMinTempEvent(bool isChecked)
        {
            if (OnCheckMinTemperature != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnCheckMinTemperature.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.BooleanDelegate eventDel = (Utilities.BooleanDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(isChecked, null, null);
                        }
                    }
                }
                else
                    OnCheckMinTemperature(isChecked);
            }
        }
        protected virtual void FireCheckMaxTempEvent(bool isChecked)
        {
            if (OnCheckMaxTemperature != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnCheckMaxTemperature.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.BooleanDelegate eventDel = (Utilities.BooleanDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(isChecked, null, null);
                        }
                    }
                }
                else
                    OnCheckMaxTemperature(isChecked);
            }
        }
        protected virtual void FireCheckDegasStatusEvent(bool isChecked)
        {
            if (OnCheckDegasStatus != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnCheckDegasStatus.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.BooleanDelegate eventDel = (Utilities.BooleanDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(isChecked, null, null);
                        }
                    }
                }
                else
                    OnCheckDegasStatus(isChecked);
            }
        }

        /// <summary>
        /// This event is raised only when state is Started and OnStepEndedWithInfo only when
        /// state is Completed; for any other state both calls do nothing.
        /// </summary>
        protected virtual void FireStepStartedEventWithInfo(ScriptEngine.StepState state, String description)
        {
            // If state is anything other than Started, no subscriber is called, even when handlers
            // are attached.
            if (OnStepStartedWithInfo != null && state == ScriptEngine.StepState.Started)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnStepStartedWithInfo.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            ScriptEngine.ScriptDelegate eventDel = (ScriptEngine.ScriptDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(state, description, null, null);
                        }
                    }
                }
                else
                    OnStepStartedWithInfo(state, description);
            }
        }
        protected virtual void FireStepEndedEventWithInfo(ScriptEngine.StepState state, String description)
        {
            if (OnStepEndedWithInfo != null && state == ScriptEngine.StepState.Completed)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnStepEndedWithInfo.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            ScriptEngine.ScriptDelegate eventDel = (ScriptEngine.ScriptDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(state, description, null, null);
                        }
                    }
                }
                else
                    OnStepEndedWithInfo(state, description);
            }
        }
        /// <summary>
        /// Same state filter as the WithInfo version, but subscribers get no arguments, so state
        /// and description are used only for the filter.
        /// </summary>
        protected virtual void FireStepStartedEvent(ScriptEngine.StepState state, String description)
        {
            if (OnStepStarted != null && state == ScriptEngine.StepState.Started)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnStepStarted.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnStepStarted();
            }
        }
        protected virtual void FireStepEndedEvent(ScriptEngine.StepState state, String description)
        {
            // Only the Completed state gets through; the script engine callbacks call this on
            // every step exit and rely on this filter.
            if (OnStepEnded != null && state == ScriptEngine.StepState.Completed)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnStepEnded.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnStepEnded();
            }
        }

        /// <summary>
        /// The method-level Fire methods take state and description only to match the script
        /// callback shape; only FireMethodErrorEvent passes anything, the description, on to
        /// subscribers.
        /// </summary>
        protected virtual void FireMethodStartedEvent(ScriptEngine.StepState state, String description)
        {
            if (OnMethodStarted != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodStarted.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnMethodStarted();
            }
        }
        protected virtual void FireMethodStoppedEvent(ScriptEngine.StepState state, String description)
        {
            if (OnMethodEnded != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodEnded.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnMethodEnded();
            }
        }
        protected virtual void FireMethodErrorEvent(ScriptEngine.StepState state, String description)
        {
            if (OnMethodError != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodError.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            StringDelegate eventDel = (StringDelegate)myEventDelegates[i];
                            // The error description reaches subscribers as a StringEventArg with
                            // this control as the sender.
                            eventDel.BeginInvoke(this, new Utilities.StringEventArg(description), null, null);
                        }
                    }
                }
                else
                    OnMethodError(this, new Utilities.StringEventArg(description));
            }
        }
        protected virtual void FireMethodPausedEvent(ScriptEngine.StepState state, String description)
        {
            if (OnMethodPaused != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodPaused.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnMethodPaused();
            }
        }
        protected virtual void FireMethodResumedEvent(ScriptEngine.StepState state, String description)
        {
            if (OnMethodResumed != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodResumed.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnMethodResumed();
            }
        }
        protected virtual void FireMethodAbortedEvent(ScriptEngine.StepState state, String description)
        {
            if (OnMethodAborted != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodAborted.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnMethodAborted();
            }
        }
        /// <summary>
        /// Elapsed time is passed to subscribers as given; nothing here converts units or rounds
        /// it.
        /// </summary>
        protected virtual void FireMethodElapsedTimeEvent(double elapsedTime)
        {
            if (OnMethodElapsedTime != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodElapsedTime.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.DoubleDelegate eventDel = (Utilities.DoubleDelegate)myEventDelegates[i];
                            if(eventDel != null)
                                eventDel.BeginInvoke(elapsedTime, null, null);
                        }
                    }
                }
                else
                    OnMethodElapsedTime(elapsedTime);
            }
        }
        protected virtual void FireMethodLoadedEvent()
        {
            if (OnMethodLoaded != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnMethodLoaded.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnMethodLoaded();
            }
        }
        protected virtual void FireOperationStartedEvent()
        {
            if (OnOperationStarted != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnOperationStarted.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnOperationStarted();
            }
        }
        protected virtual void FireOperationEndedEvent()
        {
            if (OnOperationEnded != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnOperationEnded.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(null, null);
                        }
                    }
                }
                else
                    OnOperationEnded();
            }
        }
        /// <summary>
        /// Unlike most Fire methods above, this one and the model-changed and running-mode ones use
        /// the invocation list without a null check.
        /// </summary>
        protected virtual void FireUpdateHistoryEvent()
        {
            if (OnUpdateHistory != null)
            {
                if (_asyncEvents)
                {

                    Delegate[] myEventDelegates = OnUpdateHistory.GetInvocationList();
                    for (int i = 0; i < myEventDelegates.Length; i++)
                    {
                        Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                        eventDel.BeginInvoke(null, null);
                    }
                }
                else
                    OnUpdateHistory();
            }
        }
        protected virtual void FireInstrumentModelChangedEvent()
        {
            if (OnInstrumentModelChanged != null)
            {
                if (_asyncEvents)
                {

                    Delegate[] myEventDelegates = OnInstrumentModelChanged.GetInvocationList();
                    for (int i = 0; i < myEventDelegates.Length; i++)
                    {
                        Utilities.VoidDelegate eventDel = (Utilities.VoidDelegate)myEventDelegates[i];
                        eventDel.BeginInvoke(null, null);
                    }
                }
                else
                    OnInstrumentModelChanged();
            }
        }
        /// <summary>
        /// The RunningMode value is passed as it stands to each RunningModeDelegate subscriber.
        /// </summary>
        protected virtual void FireRunningModeChangedEvent(RunningMode runningMode)
        {
            if (OnRunningModeChanged != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnRunningModeChanged.GetInvocationList();
                    for (int i = 0; i < myEventDelegates.Length; i++)
                    {
                        RunningModeDelegate eventDel = (RunningModeDelegate)myEventDelegates[i];
                        eventDel.BeginInvoke(runningMode, null, null);
                    }
                }
                else
                    OnRunningModeChanged(runningMode);
            }
        }
        /// <summary>
        /// Called with a model name that is not found in the supported unit types; subscribers get
        /// it as a StringEventArg.
        /// </summary>
        protected virtual void FireUnsupportedModelEvent(string modelName)
        {
            if (OnUnsupportedModel != null)
            {
                if (_asyncEvents)
                {
                    Delegate[] myEventDelegates = OnUnsupportedModel.GetInvocationList();
                    if (myEventDelegates != null)
                    {
                        for (int i = 0; i < myEventDelegates.Length; i++)
                        {
                            StringDelegate eventDel = (StringDelegate)myEventDelegates[i];
                            eventDel.BeginInvoke(this, new StringEventArg(modelName), null, null);
                        }
                    }
                }
                else
                    OnUnsupportedModel(this, new StringEventArg(modelName));
            }
        }
        #endregion // Protuected methods to fire events

        #region Protected methods to enque runtime info
        /// <summary>
        /// Builds one history record from the control's current readings: elapsed method time, bath
        /// temperature, power and total treatment time.
        /// </summary>
        protected RuntimeDataEventInfo CreateRuntimeDataEventInfo(
            string stepID, string stepStatus, string instrumentStatus, string alert)
        {
            RuntimeDataEventInfo outInfo = new RuntimeDataEventInfo();
            // Any exception while reading the values is swallowed, so the caller always gets an
            // object back, possibly only partly filled.
            try
            {
                // TotalMethodElapsedTime is read as seconds; for example 75.5 becomes a Time of
                // 00:01:15.5.
                outInfo.Time = System.TimeSpan.FromSeconds(TotalMethodElapsedTime);
                outInfo.StepID = stepID;

                outInfo.StepStatus = stepStatus;
                outInfo.InstrumentStatus = instrumentStatus;
                // Temperature and power are narrowed to float, so fine digits in the double values
                // can be lost.
                outInfo.TemperatureCelsius = (float)_bathTemperature;
                outInfo.PowerWatts = (float)_power;
                outInfo.Alert = alert;
                outInfo.TotalTreatmentTime = TotalTreatmentTime;
            }
            catch (Exception) { };

            return outInfo;
        }
        /// <summary>
        /// Uses an empty alert.
        /// </summary>
        protected RuntimeDataEventInfo CreateRuntimeDataEventInfo(
            string stepID, string stepStatus, string instrumentStatus)
        {
            return CreateRuntimeDataEventInfo(stepID, stepStatus, instrumentStatus, "");
        }
        /// <summary>
        /// Uses "OK" as the instrument status and an empty alert.
        /// </summary>
        protected RuntimeDataEventInfo CreateRuntimeDataEventInfo(
            string stepID, string stepStatus)
        {
            return CreateRuntimeDataEventInfo(stepID, stepStatus, "OK", "");
        }

        /// <summary>
        /// The queue is shared with whatever reads history events, so it is only touched while
        /// runtimeInfoLock_ is held.
        /// </summary>
        protected void EnqueueRunTimeDataEvent(RuntimeDataEventInfo runtimeEvent)
        {
            // Waits at most 50 ms for the lock; if it cannot be taken, the event is dropped and
            // _enqueueReguests is not increased.
            if (Monitor.TryEnter(runtimeInfoLock_, 50))
            {
                // Counts only events that were actually queued; CurrentMethod_exitScript writes
                // this count to the log.
                ++_enqueueReguests;
                _historyEventQueue.Enqueue(runtimeEvent);
                Monitor.Exit(runtimeInfoLock_);
            }
        }
        #endregion // Protected methods to enque runtime info

        #region Protected/Private methods event handlers

        /// <summary>
        /// Runs on each feedback update from the instrument and records a history entry while a
        /// treatment step is running.
        /// </summary>
        protected virtual ScriptEngine.genericStepError Instrument_OnUpdate(TreatmentFeedback treatFeedback)
        {
            ScriptEngine.genericStepError error = ScriptEngine.StepError.NoError;

            // While the script engine is paused or aborting, and for a null feedback, nothing is
            // recorded and NoError is returned.
            if (ScriptEngine.ScriptStep.Pause || ScriptEngine.ScriptStep.Abort)
                return error;
            if (treatFeedback == null)
                return error;

            if (this.InvokeRequired)
            {
                // The call is queued on the UI thread with BeginInvoke and NoError comes back at
                // once, so the caller never sees an error raised by the queued run.
                BeginInvoke(new TreatmentRuntimeHandler(Instrument_OnUpdate), new object[] { treatFeedback });
            }
            else
            {
                // Entries are written only when history saving is on and the current step is a
                // TreatmentRunStep; updates during delays, prompts or groups are ignored.
                if (_saveMethodHistory)
                {
                    try
                    {
                        RunStep runStep = LoadedMethod.CurrentStep;
                        if ((runStep != null) && (runStep is TreatmentRunStep))
                        {
                            string iStepId = runStep.UniqueIdentifier.ToString();
                            string iStepStatus = treatFeedback.Status.ToString();
                            string instrumentStatus = "OK";

                            // The step's unique identifier becomes the record's StepID and the
                            // feedback status its StepStatus; the instrument status is always "OK"
                            // here.
                            RuntimeDataEventInfo runtimeInfo = CreateRuntimeDataEventInfo(iStepId, iStepStatus, instrumentStatus);
                            runtimeInfo.TotalTreatmentTime = TotalTreatmentTime;
                            EnqueueRunTimeDataEvent(runtimeInfo);
                            // The same record goes both to the queue and, when an operation
                            // history exists, to its RuntimeDataEvents list; the list add happens
                            // even if the queue attempt timed out.
                            if (_operationHistory != null)
                                _operationHistory.RuntimeDataEvents.Add(runtimeInfo);
                        }
                    }
                    catch (Exception exc)
                    {
                        Global.Logger.LogError("Instrument_OnUpdate() ", exc.Message);
                        // A failure is logged and returned as ApplicationError instead of being
                        // thrown to the update source.
                        error = ScriptEngine.StepError.ApplicationError;
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Runs when the serial port closes; Invoke blocks the calling thread until the UI thread
        /// has finished the handling.
        /// </summary>
        protected virtual void InstrumentControl_OnPortClosed()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new VoidDelegate(InstrumentControl_OnPortClosed));
            }
            else
            {
                // Order matters: subscribers are told first, then the mode is set to Disconnect,
                // then a running method is aborted before Disconnect tears down the connection.
                FirePortClosedEvent();
                InstrumentMode = InstrumentModeOption.Disconnect;
                if (MethodRunning)
                    AbortMethod();
                Disconnect();
            }
        }

        /// <summary>
        /// Checks whether a port has the instrument on it by sending an identification request and
        /// checking the reply text.
        /// </summary>
        protected bool IsPortConnectedToInstrument(string portName)
        {
            bool isConnected = false;
            // A null or empty port name returns false without touching any port.
            if (string.IsNullOrEmpty(portName))
                return false;

            try
            {
                // The port is opened at 9600 baud, 8 data bits, no parity, one stop bit and no
                // handshake.
                SerialPort sp = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
                sp.Handshake = Handshake.None;
                sp.Open();
                if (sp.IsOpen)
                {
                    sp.Write("id");
                    // The reply is read only after a fixed 500 ms wait; a device that answers
                    // later counts as not connected.
                    Thread.Sleep(500);
                    string clReply = string.Empty;
                    if (sp.BytesToRead > 0)
                    {
                        // Reads until the input buffer is empty, joining the chunks into one reply
                        // string.
                        while (sp.BytesToRead > 0)
                        {
                            clReply += sp.ReadExisting();
                        }
                    }
                    // IndexOf == 0 means the reply must begin with the expected identification
                    // text; a reply that merely contains it later does not match.
                    if (clReply.IndexOf("Taldarix RF Controller") == 0)
                        isConnected = true;
                    // Buffers are discarded before closing, so leftover bytes are not carried over
                    // to the next open.
                    sp.DiscardInBuffer();
                    sp.DiscardOutBuffer();
                    sp.Close();
                }
            }
            catch (Exception exc)
            {
                // Open or I/O failures are logged and the method returns false.
                Global.Logger.LogError("IsInstrumentPort() Exception: " + exc.Message);
            }
            return isConnected;
        }

        /// <summary>
        /// Returns true when the model name matches one of Capabilities.UnitTypes, ignoring case;
        /// for example "abc-1" matches "ABC-1".
        /// </summary>
        public bool IsSupported(string instModel)
        {
            if (string.IsNullOrEmpty(instModel))        //for backward comparity
                return true;

            // The loop stops at the first match; an empty UnitTypes list rejects every non-empty
            // model name.
            foreach (string supportedModel in Capabilities.UnitTypes)
            {
                if (instModel.ToUpper().CompareTo(supportedModel.ToUpper()) == 0)
                    return true;
            }
            return false;
        }

         /// <summary>
         /// Runs when a device is plugged in; on the UI thread it may connect to the first port in
         /// the sorted port list.
         /// </summary>
         protected virtual void PlugAndPlay_OnDeviceArrived(object sender, PlugAndPlayDeviceEventArgs args)
        {
            if (this.InvokeRequired)
            {
                // Invoke runs the same handler again on the UI thread and blocks this thread until
                // it finishes.
                this.Invoke(new EventHandler<PlugAndPlayDeviceEventArgs>(PlugAndPlay_OnDeviceArrived), new object[] { sender, args });
            }
            else
            {
                // _processingDeviceArrival stops a second arrival from starting while one is still
                // being handled; in simulation mode arrivals are ignored.
                if ((_processingDeviceArrival) || _simulateInstrument)
                    return;

                string singlePortName = string.Empty;
                // The stored _portList is replaced here; PlugAndPlay_OnDeviceRemoved later
                // compares against it to detect a removal.
                _portList = HelpUtility.GetAndSortPortList(true);
                // With no ports at all, singlePortName stays empty and is still used for the
                // connect attempts below.
                if (_portList.Count > 0)
                    singlePortName = _portList[0];

                // Commport is already open and it's the same COM port
                if ((CommPortIsOpen) && (singlePortName.CompareTo(_comPort) == 0))
                    return;

                _processingDeviceArrival = true;
                _deviceName = args.DeviceName;
                try
                {
                    // Subscribers are told about the device before any connect attempt, whether or
                    // not auto-connect is on.
                    FireDeviceArrivedEvent(_deviceName);
                    if (_autoConnect && !SimulateInstrument)
                    {
                        // The post-decrement lets the loop body run at most 10 times: it tests 10,
                        // 9, … 1 and stops when the counter reaches 0.
                        int nTryCount = 10;
                        while ((!Connected || !CommPortIsOpen) && nTryCount-- > 0)
                        {
                            Connect(singlePortName);
                            // When the reported model is unsupported, the model is set to
                            // "Disconnected" and the counter is zeroed, so no further attempts are
                            // made.
                            if (!IsSupported(_instrumentModel))
                            {
                                _instrumentModel = "Disconnected";
                                nTryCount = 0;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Global.Logger.LogError("PlugAndPlay_OnDeviceArrived() Exception: " + exc.Message);
                }
                // The flag is cleared after the try/catch, so an exception during connection does
                // not block later arrivals.
                _processingDeviceArrival = false;
            }
        }
        
        /// <summary>
        /// Runs when a device is removed; disconnects only if the port this control uses has gone.
        /// </summary>
        protected virtual void PlugAndPlay_OnDeviceRemoved(object sender, PlugAndPlayDeviceEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<PlugAndPlayDeviceEventArgs>(PlugAndPlay_OnDeviceRemoved), new object[] { sender, args });
            }
            else
            {
                List<string> portList = Utilities.HelpUtility.GetAndSortPortList(true);
                // A removal is detected only by a drop in port count; for example 3 stored ports
                // and 2 now gives a removal, while an equal or higher count leaves everything
                // unchanged.
                int lenNew = portList.ToArray().Length;
                int lenOld = _portList.Count;
                bool bDeviceRemoved = (lenOld - lenNew) > 0;
                if (bDeviceRemoved)
                {
                    // Checks whether the current _comPort is still among the ports that remain.
                    bool bIncludeCOMPort = false;
                    foreach (string portName in portList)
                    {
                        if (portName.CompareTo(_comPort) == 0)
                        {
                            bIncludeCOMPort = true;
                            break;
                        }
                    }
                    // The stored list is refreshed only when the count dropped, so the next
                    // comparison starts from the current ports.
                    _portList.Clear();
                    _portList.AddRange(portList);
                    if (!bIncludeCOMPort)
                    {
                        // If a port was in use, Disconnect handles the teardown; if none was set,
                        // subscribers still receive the disconnected event.
                        if (!string.IsNullOrEmpty(_comPort))
                            Disconnect();
                        else
                            FireDeviceDisconnectedEvent();
                    }
                }
            }
        }

        #endregion // Protected events for the interface layer obejct

        #region Protected/Private methods interact with script engine events

        /// <summary>
        /// Called when the script engine starts a method; resets all per-run counters before any
        /// step begins.
        /// </summary>
        protected ScriptEngine.genericStepError CurrentMethod_enterScript(ScriptEngine.StepState state, String description)
        {
            _methodState = state;
            // These totals add up across steps in CurrentMethod_exitStep, so they must start from
            // zero here for each run.
            _totalMethodElapsedSeconds = 0.0;
            _totalTreatmentTime = 0;
            _elapsedTimeForEachStep = 0;
            // Clearing the current group step means the first repeat group entered in this run
            // records its "Begin Repeat" entry.
            _currentGroupStep = null;
            _enqueueReguests = 0;

            // The planned total duration comes from the loaded method, while the elapsed and
            // treatment totals start at zero.
            CurrentMethod.TotalSeconds = LoadedMethod.GetTotalDurationSeconds();
            CurrentMethod.TotalElapsedTime = 0.0;
            CurrentMethod.TotalTreatmentTime = 0.0;

            if (_saveMethodHistory)
            {
                // Here the description is stored in the StepID field, and the alert is "Enter
                // Script".
                RuntimeDataEventInfo startScriptEvent = CreateRuntimeDataEventInfo(description, state.ToString(), Status.ToString(), "Enter Script");
                EnqueueRunTimeDataEvent(startScriptEvent);
            }

            // MethodStarted is raised after the counters are reset and the entry is queued, so
            // subscribers see a fresh run.
            FireMethodStartedEvent(state, description);

            return ScriptEngine.StepError.NoError;
        }

        /// <summary>
        /// Called when the script engine enters a step; stepId is looked up in the loaded method,
        /// and a missing method or empty id gives no step.
        /// </summary>
        protected ScriptEngine.genericStepError CurrentMethod_enterStep(ScriptEngine.StepState state, String stepId)
        {
            RunStep runStep = (LoadedMethod != null && !string.IsNullOrEmpty(stepId)) ? LoadedMethod.FindStep(stepId) : null;
            if (runStep != null)
            {
                // The found step becomes CurrentStep, which Instrument_OnUpdate uses to decide
                // whether feedback is recorded.
                LoadedMethod.CurrentStep = runStep;
                // A treatment step's elapsed time is reset on each entry, so a repeated treatment
                // step starts again from zero.
                if (runStep.InstrumentStep.Type == "Treatment")
                {
                    TreatmentStep treatmentStep = (TreatmentStep)runStep.InstrumentStep;
                    treatmentStep.ElapsedTime = 0;
                }
            }
            _elapsedTimeForEachStep = 0;       // Reset the elapsed time for a run step in a method

            // Both started events are raised here, but each one does nothing unless state is
            // Started.
            FireStepStartedEvent(state, stepId);
            FireStepStartedEventWithInfo(state, stepId);

            string typeString     = runStep != null ? runStep.TypeString : "";
            // When no step is found, the alert falls back to "Enter Script".
            string stepAlertEnter = runStep != null ? "Enter" + typeString + " Step" : "Enter Script";
            if (_saveMethodHistory)
            {
              bool saveHistoryThisTime = true;
              RuntimeDataEventInfo enterStepEvent = CreateRuntimeDataEventInfo(stepId, state.ToString(), Status.ToString(), stepAlertEnter);

              // The comment depends on the step type; group-type steps are split further below.
              if (runStep != null && runStep is TreatmentRunStep)
                enterStepEvent.Comments = "Begin Treatment";
              else if (runStep != null && runStep is DelayRunStep)
                enterStepEvent.Comments = "Begin Delay";
              else if (runStep != null && runStep is MessagePromptRunStep)
                enterStepEvent.Comments = "Begin Prompt";
              else if (runStep != null && runStep is GroupRunStep)
              {
                GroupRunStep groupRunStep = runStep as GroupRunStep;
                // ProcessRunStep is checked inside the GroupRunStep branch, so only process steps
                // that are also group steps reach it; an active sample name replaces the plain
                // "Begin Process".
                if (runStep is ProcessRunStep)
                {
                  ProcessRunStep processRunStep = runStep as ProcessRunStep;
                  enterStepEvent.Comments = "Begin Process";
                  if (!string.IsNullOrEmpty(processRunStep.ActiveSample))
                    enterStepEvent.Comments = "Begin Sample " + processRunStep.ActiveSample;
                }
                else if (runStep.Iterations > 1)
                {
                  enterStepEvent.Comments = "Begin Repeat";
                  // A repeat group is entered once per iteration; only the first entry records
                  // history and resets CompletedIterations, and later entries of the same group
                  // are skipped.
                  if (_currentGroupStep != groupRunStep)
                  {
                    _currentGroupStep = groupRunStep;
                    groupRunStep.CompletedIterations = 0;
                  }
                  else
                    saveHistoryThisTime = false;
                }
                else
                {
                  // A group that runs once just becomes the current group step and records "Begin
                  // Group".
                  _currentGroupStep = groupRunStep;
                  enterStepEvent.Comments = "Begin Group";
                }
              }
              else if (runStep == null)
              {
                // With no step found, only the fixed step id compared here gets a "Begin Script"
                // record naming the method; any other unknown id produces a record with the
                // default alert and no comment.
                if (stepId.CompareTo("00000000-0000-0000-0000-000000000000") == 0)
                {
                    enterStepEvent.Alert = "Begin Script";
                    enterStepEvent.Comments = "Begin Method " + _currentMethod.Name;
                }
              }
              // saveHistoryThisTime is false only for repeated entries into the same repeat group.
              if (saveHistoryThisTime)
                EnqueueRunTimeDataEvent(enterStepEvent);
            }
            return ScriptEngine.StepError.NoError;
        }

        /// <summary>
        /// Called when the script engine leaves a step; updates the run totals, writes the exit
        /// record, raises the ended events and clears the current step.
        /// </summary>
        protected ScriptEngine.genericStepError CurrentMethod_exitStep(ScriptEngine.StepState state, String stepId)
        {
            RunStep runStep = _loadedMethod != null ? _loadedMethod.FindStep(stepId) : null;
            string typeString = runStep != null ? runStep.TypeString : "";
            string stepAlertExit = runStep != null ? "Exit " + typeString + " Step" : "Exit Script";
            // The record is built before the totals are updated below, so its Time holds the
            // elapsed time as it stood on entry to this method.
            RuntimeDataEventInfo exitStepEvent = CreateRuntimeDataEventInfo(stepId, state.ToString(), Status.ToString(), stepAlertExit);

            _totalMethodElapsedSeconds += (int)_elapsedTimeForEachStep;
 
            // With no step found, only the fixed script id is recorded; the ended events are still
            // raised, and the method returns early without clearing CurrentStep or changing the
            // treatment totals.
            if (runStep == null)
            {
                if (_saveMethodHistory)
                {
                    if (stepId.CompareTo("00000000-0000-0000-0000-000000000000") == 0)
                    {
                        exitStepEvent.Alert = "Exit Script";
                        exitStepEvent.Comments = "End Method " + _currentMethod.Name;
                        EnqueueRunTimeDataEvent(exitStepEvent);
                    }
                }
                FireStepEndedEvent(state, stepId);
                FireStepEndedEventWithInfo(state, stepId);
                return ScriptEngine.StepError.NoError;
            }

            // Any step with a positive duration adds its planned duration, not a measured time, to
            // the method's elapsed and treatment totals.
            if (runStep != null && runStep.Duration > 0)
            {
                _currentMethod.TotalElapsedTime += runStep.Duration;
                _currentMethod.TotalTreatmentTime += runStep.Duration;

                if (runStep is TreatmentRunStep)
                {
                    if (_elapsedTimeForEachStep < 0)
                        _elapsedTimeForEachStep = 0;
                    if (_elapsedTimeForEachStep > runStep.Duration)
                        _elapsedTimeForEachStep = runStep.Duration;
                }
                else if (runStep is DelayRunStep)
                {
                    if (_elapsedTimeForEachStep < 0)
                        _elapsedTimeForEachStep = 0;
                    if (_elapsedTimeForEachStep > runStep.Duration)
                        _elapsedTimeForEachStep = runStep.Duration;
                }
            }

            if (runStep != null)
            {
                // This copies the treatment total before this step's duration is added further
                // down; for example, with 120 so far and a 30 s treatment step the record shows
                // 120 and the total then becomes 150.
                exitStepEvent.TotalTreatmentTime = TotalTreatmentTime;
                if (runStep is TreatmentRunStep)
                    exitStepEvent.Comments = "End Treatment";
                else if (runStep is DelayRunStep)
                    exitStepEvent.Comments = "End Delay";
                else if (runStep is MessagePromptRunStep)
                    exitStepEvent.Comments = "End Prompt";
                else if (runStep is GroupRunStep)
                {
                    GroupRunStep groupRunStep = runStep as GroupRunStep;
                    if (runStep is ProcessRunStep)
                    {
                        ProcessRunStep processRunStep = runStep as ProcessRunStep;
                        exitStepEvent.Comments = "End Process";
                        if(!string.IsNullOrEmpty(processRunStep.ActiveSample))
                            exitStepEvent.Comments = "End Sample " + processRunStep.ActiveSample;

                        // Once every sample has completed, the comment goes back to "End Process"
                        // even if a sample is still named active.
                        if (processRunStep.CompletedSamples >= processRunStep.Samples.Count)
                            exitStepEvent.Comments = "End Process";
                    }
                    else if (runStep.Iterations > 1)
                    {
                        exitStepEvent.Comments = "End Repeat";
                        // Leaving a repeat group resets its count and moves the current group step
                        // up to the parent group, so an enclosing group is matched correctly on
                        // its next entry.
                        groupRunStep.CompletedIterations = 0;
                        _currentGroupStep = groupRunStep.ParentStep;
                    }
                    else
                    {
                        exitStepEvent.Comments = "End Group";
                        _currentGroupStep = groupRunStep.ParentStep;
                    }
                }

            }
            if (_saveMethodHistory)
                EnqueueRunTimeDataEvent(exitStepEvent);
       
            // Ended events come after the record is queued; each one does nothing unless state is
            // Completed.
            FireStepEndedEvent(state, stepId);
            FireStepEndedEventWithInfo(state, stepId);
            // CurrentStep is cleared so feedback arriving between steps is no longer recorded as
            // treatment data.
            if (_loadedMethod != null)
                _loadedMethod.CurrentStep = null;

            _elapsedTimeForEachStep = 0;
            // Only treatment and delay steps add to _totalTreatmentTime, and the method's
            // TotalTreatmentTime is then overwritten with TotalTreatmentTime, replacing the
            // increment made above for these steps.
            if (runStep != null && (runStep is TreatmentRunStep || runStep is DelayRunStep))
            {
                _totalTreatmentTime += runStep.Duration;
                _currentMethod.TotalTreatmentTime = TotalTreatmentTime;
            }

            return ScriptEngine.StepError.NoError;
        }

        /// <summary>
        /// Called when the script engine finishes a method; stores the final state, writes the
        /// closing record and either ends the operation or restores the monitor thread setting.
        /// </summary>
        protected ScriptEngine.genericStepError CurrentMethod_exitScript(ScriptEngine.StepState state, String description)
        {
            ScriptEngine.genericStepError error = ScriptEngine.StepError.NoError;
            // The engine ends an aborted script with ExitScript and the Abort flag still set.
            _methodState = ScriptEngine.ScriptStep.Abort ? ScriptEngine.StepState.SS_Aborted : state;
            _description = description;
            // A non-null description is stored as the operation's error text, and also becomes the
            // Status-field record's Alert until it is replaced by "Exit Script" below.
            if (description != null && _operationHistory != null)
                _operationHistory.OperationData.Error = description;

            if (_saveMethodHistory)
            {
                string stepId = "00000000-0000-0000-0000-000000000000";
                RuntimeDataEventInfo exitScriptEvent = CreateRuntimeDataEventInfo(stepId, state.ToString(), Status.ToString(), description);
                exitScriptEvent.Alert = "Exit Script";
                exitScriptEvent.Comments = "*** Exit Method " + _currentMethod.Name;
                EnqueueRunTimeDataEvent(exitScriptEvent);
            }
            // Logs how many history records were actually queued during this run; records dropped
            // on lock timeout are not counted.
            Global.Logger.LogInfo("History Event Enqueue Requests: " + _enqueueReguests);

            // When the method ran without its own operation, only the monitor thread's paused flag
            // is restored from the saved value; otherwise EndOperation closes the operation and
            // its result becomes the return value.
            if (RunMethodWithoutStartingOperation)
            {
                if (_useMonitorThread && _pauseMonitorThread)
                    _pauseMonitorThread = _saved_pauseMonitorThread;
            }
            else
                error = EndOperation();     // If RunMethodWithoutStartingOperation is false

            return error;
        }

        /// <summary>
        /// Called when one pass of a loop ends; description carries the step id of the group being
        /// repeated.
        /// </summary>
        private ScriptEngine.genericStepError CurrentMethod_exitIteration(ScriptEngine.StepState state, String description)
        {
            ScriptEngine.genericStepError error = ScriptEngine.StepError.NoError;
            RunStep runStep = (LoadedMethod != null && !string.IsNullOrEmpty(description)) ? LoadedMethod.FindStep(description) : null;
            uint iterations = 1;
            if (runStep != null && runStep is GroupRunStep)
            {
                GroupRunStep groupRunStep = runStep as GroupRunStep;
                // The group's completed count goes up by one per pass; for example the third pass
                // raises it from 2 to 3, and CurrentMethod_enterStep resets it to 0 on first
                // entry.
                groupRunStep.CompletedIterations = groupRunStep.CompletedIterations + 1;
                iterations = (uint)(groupRunStep.CompletedIterations);

                // When the engine's current step is a CountingLoop, the loop's own completed count
                // replaces the group's count in the record.
                if (CurrentStep != null && (CurrentStep is ScriptEngine.CountingLoop))
                {
                    iterations = (CurrentStep as ScriptEngine.CountingLoop).CompletedIterations;
                }
                if (_saveMethodHistory)
                {
                    // The step id is used as both StepID and Alert here, then Alert is replaced
                    // with "Exit Iteration" and the comment carries the pass number.
                    RuntimeDataEventInfo exitIterationEvent = CreateRuntimeDataEventInfo(description, state.ToString(), Status.ToString(), description);
                    exitIterationEvent.Alert = "Exit Iteration";
                    exitIterationEvent.Comments = "*** End Iteration " + iterations;
                    EnqueueRunTimeDataEvent(exitIterationEvent);
                }
            }
            return error;
        }


        #endregion // Protected/Private hanldes to the events raised from script engine
    }
}
