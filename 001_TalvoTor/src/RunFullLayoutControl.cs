/*
 * Drives the run screen. Operator button presses become start, pause, resume and abort calls on
 * the global instrument. The script engine's step, sample, iteration, elapsed-time and feedback
 * events come back as panel updates and history records. Engine and instrument events arrive on
 * other threads and are marshalled to the UI thread with Invoke or BeginInvoke before they touch
 * controls. Two worker threads share state with the UI: one drains treatment feedback from a
 * lock-guarded queue into the plots, and one flushes queued history events through
 * MethodHistoryWriter during a run. A run goes StartOperation, then engine callbacks, then
 * EndOperation, which shows the results dialog, saves history and returns to Idle.
 */
using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using Utilities;
using ScriptEngine;
using BitFactory.Logging;
using WelriNia;
using Telerik.WinControls;




namespace TalvoTor
{
    public partial class RunFullLayoutControl : UserControl
    {
        /// <summary>
        /// Creates both queues before starting the history thread, because
        /// StartSaveRuntimeDataThread clears _historyEventQueue and SaveRunTimeDataTask reads it.
        /// </summary>
        public RunFullLayoutControl()
        {
            // Designer setup must run first so every panel and button referenced below already
            // exists.
            InitializeComponent();
            _historyEventQueue = new Queue<object>();
            _treatmentFeedbackQueue = new Queue<TreatmentFeedback>();
            elapsedTimerHander_ = OnTimeElapsed;
            enterStepHandler_ = OnChangeStep;
            exitStepHandler_ = OnExitStep;
            exitScriptHandler_ = CurrentMethod_exitScript;
            errorInScriptHander_ = CurrentMethod_PauseOnError;
            resumeStepHandler_ = CurrentMethod_resumeStep;
            powerReadHandler_ = UpdatePowerReadout;
            powerGraphHandler_ = UpdatePowerGraph;
            enterSampleHandler_ = CurrentMethod_enterSample;
            exitSampleHandler_ = CurrentMethod_exitSample;
            exitIterationHandler_ = CurrentMethod_exitIteration;
            StartSaveRuntimeDataThread();
        }

        #region Public parameters

        /// <summary>
        /// MethodFinished is raised at the end of EndOperation, after the control is back in Idle.
        /// RunningModeChanged is raised only when the new mode differs from the old one.
        /// </summary>
        public event VoidDelegate MethodFinished;
        public event RunningModeDelegate RunningModeChanged;
        public static RunFullLayoutControl Instance = null;
        private delegate void NoArgDelegate();

        #endregion

        #region Variables

        /// <summary>
        /// Set by Initialize after a successful setup, and by OnTabClick on the first tab visit.
        /// </summary>
        public bool Initialized;
        /// <summary>
        /// Sum of all step durations, read when a run starts. It is the top value of the progress
        /// bar and the cap applied in ProcessElaplsedTimeEvent.
        /// </summary>
        int _totalMethodDurationSeconds = 0;
        /// <summary>
        /// Seconds of steps already exited; ExitStep adds each finished step's clamped time here,
        /// and the running step's time is kept apart in elapsedTimeForEachStep_.
        /// </summary>
        double _totalMethodElapsedSeconds = 0;
        private DateTime _methodStartTime;
        /// <summary>
        /// Group step compared in UpdateRunDisplay to tell a fresh group entry from a repeat entry;
        /// it is cleared at run start and when a group exits.
        /// </summary>
        GroupRunStep _currentGroupStep;
        Random _powerValue;
        Random _tempValue;
        MethodHistory _operationHistory;
        /// <summary>
        /// When true, the next treatment step re-initialises the plot scales in OnTreatmentStep and
        /// then clears the flag. Run start, treatment entry and process selection set it.
        /// </summary>
        bool _initPlotControls = false;
        /// <summary>
        /// Set by methodPanel1_StepsLoaded; ReadyToRun never enables Run while this is false.
        /// </summary>
        bool _stepsLoaded = false;
        /// <summary>
        /// Copy of the last mode written through RunningMode, used by UpdateRunPanel when
        /// refreshing the plate motion control.
        /// </summary>
        RunningMode runningMode_;
        string _instrumentModel;
        string _savedInstrumentModel;
        /// <summary>
        /// Feedback is plotted against step time only while this is true. It is set when a
        /// treatment step starts and cleared when the step exits or its elapsed time reaches the
        /// step duration.
        /// </summary>
        bool _updatePlotControls = false;
        /// <summary>
        /// False until the first UpdateRunPanelLayout, so that the first call always places a
        /// status panel even if the cell already holds the right one.
        /// </summary>
        bool _layoutInitialized = false;

        /// <summary>
        /// Loop flag of the history thread; clearing it makes SaveRunTimeDataTask finish its
        /// current pass and exit.
        /// </summary>
        bool _saveRunTimeData = false;
        /// <summary>
        /// Records that StartOperation paused the instrument monitor thread, so that EndOperation
        /// unpauses it and only in that case.
        /// </summary>
        bool _resumeMonitorThread = false;
        /// <summary>
        /// Loop flag of the feedback thread; TerminateFeedbackThread clears it and waits for the
        /// thread to exit.
        /// </summary>
        bool _runFeedbackThread = false;

        #region delegates
        /// <summary>
        /// Engine and instrument handler fields attached in StartOperation and detached in
        /// DisableRuntimeDelegates; the same field values are used in both places so each removal
        /// matches its earlier addition.
        /// </summary>
        ScriptHandler elapsedTimerHander_ = null;
        ScriptHandler enterStepHandler_ = null;
        ScriptHandler exitStepHandler_ = null;
        ScriptHandler exitScriptHandler_ = null;
        ScriptHandler errorInScriptHander_ = null;
        ScriptHandler resumeStepHandler_ = null;
        TreatmentRuntimeHandler powerReadHandler_ = null;
        TreatmentRuntimeHandler powerGraphHandler_ = null;
        ScriptHandler enterSampleHandler_ = null;
        ScriptHandler exitSampleHandler_ = null;
        ScriptHandler exitIterationHandler_ = null;
        #endregion

        /// <summary>
        /// History events produced on the UI thread and consumed by the history thread; every
        /// access goes through runtimeInfoLock_.
        /// </summary>
        Queue<object> _historyEventQueue;
        /// <summary>
        /// Treatment feedback samples waiting to be plotted; enqueue and dequeue take
        /// feedbackQueueLock.
        /// </summary>
        Queue<TreatmentFeedback> _treatmentFeedbackQueue;
        object feedbackQueueLock = new object();
        /// <summary>
        /// Set by the feedback thread to itself when it starts and cleared when its loop ends;
        /// TerminateFeedbackThread polls it to learn when the thread has finished.
        /// </summary>
        Thread _feedbackThread;
        public UpdateHistoryDelegate UpdateHistoryEvent;

        /// <summary>
        /// Model family flags set from the first letters of the model string in InstrumentModel. E
        /// and LE select the plate and motion layout throughout this control.
        /// </summary>
        bool _M_Instrument = false;
        bool _S_Instrument = false;
        bool _E_Instrument = false;
        bool _LE_Instrument = false;
        bool _F_Instrument = false;

        bool _useMethodOpenForm = false;
        /// <summary>
        /// Choose between "by operator" and "by Sonolab" in the pause and resume history comments.
        /// The Pause button sets them, and the engine callbacks clear them before pausing or
        /// resuming.
        /// </summary>
        bool _pausedByUser = false;
        bool _resumedByUser = false;
        /// <summary>
        /// Kept across a pause so that ResumeOperation can mark the same sample active again.
        /// </summary>
        MethodOpenForm _methodOpenForm;
        /// <summary>
        /// Name of the sample currently on the plate.
        /// </summary>
        string _currentSample;

        #endregion

        #region Public Methods
        /// <summary>
        /// Stops both status panels from refreshing on their own, so neither keeps polling the
        /// instrument after this screen stops using them.
        /// </summary>
        public void Cleanup()
        {
            statusPanel.AutoUpdateStatus = false;
            statusPanelE220.AutoUpdateStatus = false;
        }

        /// <summary>
        /// Reloads the method list on the UI thread. BeginInvoke posts the call, so callers on
        /// worker threads return at once. Nothing happens while no global instrument exists.
        /// </summary>
        public void LoadMethods()
        {
            if (Global.Instrument == null)
                return;
            if (InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(LoadMethods));
            }
            else
            {
                methodPanel1.PreloadExistingMethods();
                methodPanel1.LoadLastRunMethod();
            }
        }


        protected InstrumentControl _instrument;
        [Browsable(false)]
        [ReadOnly(true)]
        public InstrumentControl Instrument
        {
            get { return _instrument; }
            set
            {
                // Handlers are attached only on a change from no instrument to one, and detached
                // only on a change from one to none. Assigning a different non-null instrument
                // over an existing one just replaces the reference.
                if (_instrument == null && value != null)
                {
                    value.InstrumentUpdate += new TreatmentRuntimeHandler(UpdatePowerReadout);
                    value.MotionCompleteEvent += new StateChangeHandler(InstrumentControl_MotionCompleteEvent);
                    value.MotionStateChangeEvent += new VoidDelegate(InstrumentControl_MotionStateChangeEvent);
                    value.MotionStartedEvent += new VoidDelegate(InstrumentControl_MotionStartedEvent);
                    // Records that the motion handlers are attached, so SetMoveButtons will not
                    // add them a second time.
                    _moveEventArmed = true;
                }
                else if (_instrument != null && value == null)
                {
                    // A fresh delegate removes the earlier one because delegates compare equal by
                    // target and method.
                    _instrument.InstrumentUpdate -= new TreatmentRuntimeHandler(UpdatePowerReadout);
                    _instrument.MotionCompleteEvent -= new StateChangeHandler(InstrumentControl_MotionCompleteEvent);
                    _instrument.MotionStateChangeEvent -= new VoidDelegate(InstrumentControl_MotionStateChangeEvent);
                    _instrument.MotionStartedEvent -= new VoidDelegate(InstrumentControl_MotionStartedEvent);
                    _moveEventArmed = false;
                }
                _instrument = value;
            }
        }


        #region Delegate Functions
        /// <summary>
        /// Each plate motion button starts a manual move. SetMoveButtons(false) marks the move in
        /// progress, arms the motion events and updates the buttons.
        /// </summary>
        private void plateMotionControl_MoveButtonClicked()
        {
            SetMoveButtons(false);
        }

        private void plateMotionControl_LoadButtonClicked()
        {
            SetMoveButtons(false);
        }

        private void plateMotionControl_HomeButtonClicked()
        {
            SetMoveButtons(false);
        }
        #endregion
        #region Main Interface

        /// <summary>
        /// One-time setup. It binds this control to the global instrument, applies the model
        /// layout, loads methods and enters Idle. Off the UI thread it reposts itself with
        /// BeginInvoke. Any exception is reported in a message box instead of being rethrown, and
        /// Initialized then stays unset.
        /// </summary>
        public void Initialize()
        {
            // Skipped in the designer and when no instrument exists.
            if (DesignMode || HelpUtility.DesignMode) return;
            if (Global.Instrument == null)
                return;
            if (InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(Initialize));
            }
            else
            {
                try
                {
                    if (Global.Instrument != null)
                    {
                        // Makes the instrument use its methods collection; EndOperation then
                        // records the last-run time through that collection instead of writing the
                        // method file.
                        Global.Instrument.UseMethodsCollection = true;
                        // Assigning the property attaches the readout and motion handlers, as this
                        // is the first non-null value.
                        Instrument = Global.Instrument;
                        InstrumentModel = Global.Instrument.InstrumentModel;
                        statusPanel.Logger = Global.Logger;
                        statusPanelE220.Logger = Global.Logger;

                        LoadMethods();
                    }
                    // Refreshes button state before the mode is set, then switching to Idle pushes
                    // the mode to every child panel.
                    UpdateRunPanel();

                    RunningMode = RunningMode.Idle;
                    Initialized = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Initialize()");
                }
            }
        }

        #region Properties
        /// <summary>
        /// Backed by the global instrument, so every screen sees the same mode. The getter reads
        /// Global.Instrument directly, while the setter returns without changes when no instrument
        /// exists.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public RunningMode RunningMode
        {
            get { return Global.Instrument.RunningMode; }
            set
            {
                if (Global.Instrument == null)
                    return;

                // The old mode is read before writing so the change event fires only on a real
                // transition; setting Run twice, as StartOperation does, raises it once.
                RunningMode oldMode = this.RunningMode;

                Global.Instrument.RunningMode = value;
                runningMode_ = value;

                // Order matters: the instrument mode is written first so the child panels and
                // buttons read the new mode.
                methodPanel1.SetRunningMode(value);
                plateMotionControl.SetRunningMode(value);
                if (sonolabAnimationControl1.Visible)
                    sonolabAnimationControl1.SetRunningMode(value);

                SetRunButton(value);
                SetPauseButton(value);

                if (oldMode != value && RunningModeChanged != null)
                    RunningModeChanged(value);
            }
        }

        /// <summary>
        /// Setting the model selects the instrument family flags, the status panel and the panel
        /// layout. The raw string is stored unchanged, while the flags use a substitute for the two
        /// placeholder values.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public string InstrumentModel
        {
            get { return _instrumentModel; }
            set
            {
                // The previous model is kept before the new value overwrites it.
                _savedInstrumentModel = _instrumentModel;
                _instrumentModel = value;
                if (!String.IsNullOrEmpty(value))
                {
                    // For the two placeholder values the flags follow the M family, for example
                    // "Disconnected" gives _M_Instrument true while the status panels still
                    // receive "Disconnected".
                    if (value.CompareTo("Disconnected") == 0 || value.CompareTo("Unknown") == 0) 
                        value = "M220";

                    // Flags test the first letters: "E220R" sets only _E_Instrument, while "LE…"
                    // sets only _LE_Instrument because it starts with L.
                    _M_Instrument = value.IndexOf("M") == 0;
                    _S_Instrument = value.IndexOf("S") == 0;
                    _E_Instrument = value.IndexOf("E") == 0;
                    _LE_Instrument = value.IndexOf("LE") == 0;
                    _F_Instrument = value.IndexOf("F") == 0;

                    // The status panels receive the raw stored model, not the substituted one.
                    statusPanelE220.InstrumentModel = _instrumentModel;
                    statusPanel.InstrumentModel = _instrumentModel;

                    // Layout is applied before the instrument check, so the panel arrangement
                    // follows the model even without an instrument.
                    UpdateRunPanelLayout();
                    UpdateRunPanel();

                    if (Global.Instrument == null)
                        return;
                    statusPanel.Instrument = Global.Instrument;
                    statusPanelE220.Instrument = Global.Instrument;
                    if (!this.DesignMode && !HelpUtility.DesignMode)
                    {
                        // Panel wiring and event switching below happen only when the instrument
                        // is connected or simulated.
                        if (!Global.Instrument.Connected && !Global.Instrument.SimulateInstrument)
                            return;

                        // E and LE models use the plate view and the E220 status panel. Its
                        // ReadyToRun event replaces the standard panel's, so only one panel drives
                        // the Run button at a time.
                        if (_E_Instrument || _LE_Instrument)
                        {
                            plateControl.InstrumentModel = InstrumentModel;
							plateControl.CanSelectSamples = false;
							plateControl.ShowLegend = true;
							plateControl.ShowName = true;
							// Clears the active sample so no stale sample is highlighted before a
							// run.
							plateMotionControl.ActiveSample = "";
                            plateMotionControl.Instrument = Global.Instrument;
                            plateMotionControl.SetRunningMode(RunningMode.Idle);

                            statusPanel.AutoUpdateStatus = false;
							statusPanel.ReadyToRunEvent -= new StatusPanel.ReadyToRunHandler(this.statusPanel_ReadyToRunEvent);
							statusPanelE220.AutoUpdateStatus = true;
							statusPanelE220.ReadyToRunEvent += new StatusPanel.ReadyToRunHandler(this.statusPanel_ReadyToRunEvent);
                        }
                        else
                        {
                            // Other models drive readiness from the standard status panel;
                            // removing first keeps the handler from being attached twice over
                            // repeated model changes.
                            statusPanelE220.AutoUpdateStatus = false;
							statusPanelE220.ReadyToRunEvent -= new StatusPanel.ReadyToRunHandler(this.statusPanel_ReadyToRunEvent);
							statusPanel.AutoUpdateStatus = true;
                            statusPanel.ReadyToRunEvent += new StatusPanel.ReadyToRunHandler(statusPanel_ReadyToRunEvent);
                        }
                        methodPanel1.InstrumentModel = _instrumentModel;
                    }
                }
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public MethodHistory OperationHistory
        {
            get { return _operationHistory; }
        }

        /// <summary>
        /// Called on device arrival or removal. Invoke runs it synchronously on the UI thread. A
        /// removal only pauses a running method, with an error-style pause and the message shown to
        /// the operator; in any other mode nothing happens.
        /// </summary>
        public void OnDeviceChanged(bool isRemoved)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BooleanDelegate(OnDeviceChanged), new object[] { isRemoved });
            }
            else
            {
                try
                {
                    if (isRemoved && this.RunningMode == RunningMode.Run)
                    {
                        PauseOperation(StepState.PauseOnError, "The Instrument was disconnected");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception " + ex.Message + " XmlMethod Panel OnDeviceChanged");
                }
            }
        }

        #endregion
        #region Run Panel
        /// <summary>
        /// Sizes the top row and swaps the status panel for the model family. Row height is 330 for
        /// E220R, 310 for other E or LE models, 280 for S and 256 otherwise.
        /// </summary>
        public void UpdateRunPanelLayout()
        {
            // E220R is tested before the E flags because those flags would also match it.
            if (_instrumentModel.IndexOf("E220R") >= 0)
                tableLayoutPanel1.RowStyles[0] = new RowStyle(SizeType.Absolute, 330);
            else if (_E_Instrument || _LE_Instrument)
                tableLayoutPanel1.RowStyles[0] = new RowStyle(SizeType.Absolute, 310);
            else if (_S_Instrument)
                tableLayoutPanel1.RowStyles[0] = new RowStyle(SizeType.Absolute, 280);
            else if (_M_Instrument)
                tableLayoutPanel1.RowStyles[0] = new RowStyle(SizeType.Absolute, 256);
            else
                tableLayoutPanel1.RowStyles[0] = new RowStyle(SizeType.Absolute, 256);
            // Lets the new row height take effect before the status panel cell is read.
            Application.DoEvents();

            // Cell (0,1) of tableLayoutPanel5 holds whichever status panel is current; the swap
            // below happens only when it differs or on the first layout.
            Control ctrl = tableLayoutPanel5.GetControlFromPosition(0, 1);
            if (_E_Instrument || _LE_Instrument)
            {
                // The standard panel's auto update is stopped before it is removed so it does not
                // keep polling while hidden.
                if (ctrl != statusPanelE220 || !_layoutInitialized)
                {
                    statusPanel.AutoUpdateStatus = false;
                    tableLayoutPanel5.Controls.Remove(statusPanel);
                    if (Global.Instrument != null)
                        statusPanelE220.Instrument = Global.Instrument;
                    tableLayoutPanel5.Controls.Add(statusPanelE220, 0, 1);

                    // Gives the left column a fixed 529 pixels and the rest to the plate and
                    // motion side.
                    tableLayoutPanel3.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, 529);
                    tableLayoutPanel3.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 100);

                    // Shows the 83-pixel row that holds the degas pump and light switches.
                    tableLayoutPanel6.RowStyles[0].Height = 83;
                    pictureBoxDegasPumpSwitch.Visible = true;
                    pictureBoxLightSwitch.Visible = true;
                    plateMotionControl.Visible = true;

                    // Margins are rebuilt field by field so only the top and right edges change
                    // and the other edges keep their current values.
                    Padding pad = new Padding();
                    pad.Left = statusPanel.Margin.Left;
                    pad.Top = 8;
                    pad.Right = statusPanel.Margin.Right;
                    pad.Bottom = statusPanel.Margin.Bottom;
                    statusPanel.Margin = pad;

                    pad = new Padding();
                    pad.Left = 4;
                    pad.Top = 4;
                    pad.Right = 4;
                    pad.Bottom = statusPanel.Margin.Bottom;
                    radPanel1.Margin = pad;

                    pad = new Padding();
                    pad.Left = operationMonitorControl1.Margin.Left;
                    pad.Top = 4;
                    pad.Right = 4;
                    pad.Bottom = operationMonitorControl1.Margin.Bottom;
                    operationMonitorControl1.Margin = pad;
                }
                // The animation is hidden for plate instruments; its docking is cleared so it
                // takes no space.
                sonolabAnimationControl1.Visible = false;
                sonolabAnimationControl1.Dock = DockStyle.None;
                sonolabAnimationControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            }
            else
            {
                // Non-plate models: the standard status panel takes the cell, the right column
                // shrinks to zero and the switch row height becomes 0.
                if (ctrl != statusPanel || !_layoutInitialized)
                {
                    statusPanelE220.AutoUpdateStatus = false;
                    tableLayoutPanel5.Controls.Remove(statusPanelE220);
                    if (Global.Instrument != null)
                        statusPanel.Instrument = Global.Instrument;
                    tableLayoutPanel5.Controls.Add(statusPanel, 0, 1);

                    tableLayoutPanel3.ColumnStyles[0] = new ColumnStyle(SizeType.Percent, 100);
                    tableLayoutPanel3.ColumnStyles[1] = new ColumnStyle(SizeType.Absolute, 0);

                    tableLayoutPanel6.RowStyles[0].Height = 0;
                    pictureBoxDegasPumpSwitch.Visible = false;
                    pictureBoxLightSwitch.Visible = false;
                    plateMotionControl.Visible = false;

                    Padding pad = new Padding();
                    pad.Left = statusPanel.Margin.Left;
                    pad.Top = 4;
                    pad.Right = statusPanel.Margin.Right;
                    pad.Bottom = statusPanel.Margin.Bottom;
                    statusPanel.Margin = pad;

                    pad = new Padding();
                    pad.Left = 4;
                    pad.Top = 0;
                    pad.Right = 0;
                    pad.Bottom = statusPanel.Margin.Bottom;
                    radPanel1.Margin = pad;

                    pad = new Padding();
                    pad.Left = operationMonitorControl1.Margin.Left;
                    pad.Top = 4;
                    pad.Right = 0;
                    pad.Bottom = operationMonitorControl1.Margin.Bottom;
                    operationMonitorControl1.Margin = pad;

                }
                 // The animation fills the area and is brought to the front so it covers the
                 // unused plate controls.
                 sonolabAnimationControl1.Dock = DockStyle.Fill;            
                sonolabAnimationControl1.BringToFront();
                sonolabAnimationControl1.Visible = true;
            }

            // Marks the first layout done; later calls swap panels only on a real family change.
            _layoutInitialized = true;
            tableLayoutPanel1.Invalidate(true);
            Application.DoEvents();
        }


        /// <summary>
        /// Refreshes buttons and readiness on the UI thread, reposting itself with BeginInvoke from
        /// other threads. The plate motion control is refreshed only when the instrument has motion
        /// capability.
        /// </summary>
        public void UpdateRunPanel()
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(UpdateRunPanel));
            }
            else
            {
                SetRunningStatus();
                if (Global.Instrument.Capabilities.HasMotion)
                {
                    plateMotionControl.SetRunningMode(runningMode_);
                }

            }
        }

        /// <summary>
        /// Decides whether Run can be enabled. The value must be true, steps must be loaded and the
        /// instrument must report it is safe to run with its last error code. Instruments with
        /// motion must also be homed, and when a shuttle exists and is reported, it must be closed.
        /// In the designer the result is always false.
        /// </summary>
        private void ReadyToRun(bool value)
        {
            if (Global.Instrument == null)
                return;

            bool ready = false;
            if (!DesignMode && !HelpUtility.DesignMode)
            {
                InstrumentErrorNumber lastError = Global.Instrument.LastErrorCode;
                // A false value or unloaded steps makes the result false before any instrument
                // check runs.
                ready = _stepsLoaded ? value : false;
                if (ready)
                {
                    ready = Global.Instrument.IsSafeToRun(lastError);
                    if (Global.Instrument.Capabilities.HasMotion)
                    {
                        ready = ready && Global.Instrument.IsHomed;
                        if (Global.Instrument.MotionController != null)
                        {
                            ShuttleControl sc = Global.Instrument.MotionController.Shuttle;
                            if (Global.Instrument.HasShuttle && sc != null)
                            {
                                // An open shuttle blocks Run even when everything else passes.
                                ready = ready && !(sc.IsOpened);
                            }
                        }
                    }
                }
            }
            // The setter applies the result according to the current mode.
            RunEnabled = ready;
        }

        /// <summary>
        /// The getter reports the Run button state. The setter enables controls by mode. In Idle it
        /// sets Run to the value, and a false value also clears the instrument error. In Pause it
        /// sets the Pause button, which acts as Resume. Abort and Update disable both buttons, and
        /// InMotion leaves only Pause enabled. Run mode changes nothing here.
        /// </summary>
        private bool RunEnabled
        {
            get { return radButtonRun.Enabled; }
            set
            {
                if (Global.Instrument == null)
                    return;
                switch (RunningMode)
                {
                    case RunningMode.Idle:
                        SetRunButton(RunningMode);
                        radButtonRun.Enabled = value;
                        if (value == false)
                        {
                            // Clearing the error after disabling Run lets the next status check
                            // report the current condition instead of an old one.
                            Global.Instrument.ClearError();
                        }
                        break;
                    case RunningMode.Pause:
                        InstrumentErrorNumber  iError = Global.Instrument.LastErrorCode;
                        // During a manual move Resume is always allowed; otherwise it follows the
                        // instrument's safety check on its last error.
                        if (_manualMove) radButtonPause.Enabled = true; else radButtonPause.Enabled = Global.Instrument.IsSafeToRun(iError);
                        break;
                    case RunningMode.Abort:
					case RunningMode.Update:
                        radButtonRun.Enabled = false;
                        radButtonPause.Enabled = false;
                        break;
                    case RunningMode.InMotion:
                        radButtonRun.Enabled = false;
                        radButtonPause.Enabled = true;
                        break;
                }
                radButtonRun.Invalidate(true);
                radButtonPause.Invalidate(true);
                // Pumps messages so the repainted buttons appear while a long operation holds the
                // UI thread.
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Checks if it is ready to run and if it is update all control to the correct state.
        /// </summary>
        private void SetRunningStatus()
        {
            SetRunButton(RunningMode);
            SetPauseButton(RunningMode);
            ReadyToRun(true);
        }

        /// <summary>
        /// Status panel readiness callback. While paused it also shows the instrument's current
        /// error text in the progress bar.
        /// </summary>
        private void statusPanel_ReadyToRunEvent(bool isReady)
        {
            if (Global.Instrument == null)
                return;

            ReadyToRun(isReady);
            if (RunningMode == RunningMode.Pause)
            {
                string errorMess = Global.Instrument.LastInstrumentError.Message;
                // Line breaks are flattened so the text fits one progress bar line, for example
                // "A\r\nB" becomes "A, B". An empty result leaves the progress bar text unchanged.
                errorMess = Global.Instrument.GetFixedErrorMessage(errorMess).Trim();
                errorMess = errorMess.Replace("\r\n", ", ");
                errorMess = errorMess.Replace("\n", ", ");
				if (!String.IsNullOrEmpty(errorMess))
					operationMonitorControl1.SetProgressBarText("Operation is Paused (" + errorMess + ")");
			}
		}
        #endregion Run Panel
        #region Active Sample
        /// <summary>
        /// Shows every sample of the loaded method on the plate view, marshalled to the UI thread
        /// with BeginInvoke.
        /// </summary>
        void ShowAllSamples()
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(ShowAllSamples));
            }
            else
            {
                methodPanel1.ShowAllSamples();
            }
        }

		/// <summary>
		/// Thread pool entry point; the state argument is not used.
		/// </summary>
		void ShowAllSamplesThread(System.Object statInfo)
		{
			ShowAllSamples();
		}

		#endregion
		#endregion
		#endregion Public
		#region Event Handlers

		/// <summary>
		/// Method panel callback after a method's steps are loaded or cleared. It stores the load
		/// state and, for plate instruments, loads the method's plate definition into the plate
		/// view. It then re-evaluates readiness with the same flag.
		/// </summary>
		public void methodPanel1_StepsLoaded(bool bLoaded)
        {
            _stepsLoaded = bLoaded;

			if (_stepsLoaded)
			{
				// Plate loading applies only to E and LE models; the plate view is reset first so
				// no earlier plate's samples remain.
				if (_E_Instrument || _LE_Instrument)
				{
					plateControl.Reset();

                    // No plate file: the view shows no plate and a placeholder name.
                    if (String.IsNullOrEmpty(methodPanel1.LoadedMethod.PlateFilename))
					{
						plateControl.Plate = null;
                        plateControl.PlateName = "Plate not selected.";
					}
					else
					{
                        if (!System.IO.File.Exists(methodPanel1.LoadedMethod.PlateFilename))
						{
                            // The plate folder prefix is stripped for display, so a file directly
                            // in that folder shows just its file name.
                            string platename = methodPanel1.LoadedMethod.PlateFilename.Replace(SystemSettings.Only.PlateFilesFolder + "\\", "");
							plateControl.Plate = null;
							plateControl.PlateName = "Plate \"" + platename + "\" not found.";
						}
						else
						{
                            // An existing file that fails to parse gives a null plate, and the
                            // name shows the file as invalid.
                            Plate plate = Plate.CreateFromFile(methodPanel1.LoadedMethod.PlateFilename);
							plateControl.Plate = plate;
							if (plate == null)
								plateControl.PlateName = "Invalid plate definition file.";
						}
					}

					// Samples are shown from a thread pool item; ShowAllSamples reposts itself to
					// the UI thread, so this handler returns first.
					ThreadPool.QueueUserWorkItem(ShowAllSamplesThread);
				}
				// Relayout follows a load because the plate controls may have just become
				// relevant.
				UpdateRunPanelLayout();
			}

            ReadyToRun(bLoaded);
        }

        /// <summary>
        /// The Run button doubles as Abort. In Idle it starts the method; in Run, Pause and
        /// InMotion it aborts. TreatmentStep.UserAction records the choice, and EndOperation later
        /// uses it to tell operator aborts from method aborts.
        /// </summary>
        private void radButtonRun_Click(object sender, EventArgs e)
        {
            switch (RunningMode)
            {
                case RunningMode.Idle:
                    TreatmentStep.UserAction = "Run";
                    StartOperation();
                    break;
                case RunningMode.Run:
                    TreatmentStep.UserAction = "Aborted";
                    AbortOperation();
                    break;
                case RunningMode.Pause:
                    TreatmentStep.UserAction = "Aborted";
                    // A pause during a manual plate move aborts the motion instead of the method.
                    if (plateMotionControl.InManualMove) AbortMotion();
                    else AbortOperation();
                    break;
                case RunningMode.InMotion:
                    TreatmentStep.UserAction = "Aborted";
                    AbortMotion();
                    break;
            }
        }

        /// <summary>
        /// The Pause button doubles as Resume. In Run it pauses with a user flag. In Pause it
        /// resumes either the manual move or the method. In InMotion it pauses the motion. Other
        /// modes do nothing.
        /// </summary>
        private void radButtonPause_Click(object sender, EventArgs e)
        {
            switch (RunningMode)
            {
                case RunningMode.Run:
                    TreatmentStep.UserAction = "Paused";
                    _pausedByUser = true;
                    _resumedByUser = false;
                    PauseOperation(StepState.PauseOnError, "The Pause Button was Pressed");
                    break;
                case RunningMode.Pause:
                    TreatmentStep.UserAction = "Run";
                    _pausedByUser = false;
                    _resumedByUser = true;
                    // Resume of a manual move goes to the motion path, which sets InMotion instead
                    // of Run.
                    if (plateMotionControl.InManualMove) ResumeMotion();
                    else ResumeOperation(StepState.ResumeStep, "The Resume Button was Pressed");
                    break;
                case RunningMode.InMotion:
                    TreatmentStep.UserAction = "Paused";
                    PauseMotion();
                    break;
            }
        }

        #endregion

        #region Start operation
        /// <summary>
        /// Starts the loaded method. It checks the instrument first, builds a new history record,
        /// resets all timers and plot state, and starts the feedback thread. It then swaps the
        /// instrument update handlers, attaches the engine handlers and runs the method. The
        /// history thread is restarted only when RunMethod reports no error.
        /// </summary>
        private void StartOperation()
        {
            string errorMessages = string.Empty;
            // A failed pre-run check shows its messages and returns before any state changes.
            if (!Global.Instrument.GoodToRun(ref errorMessages))
            {
                methodPanel1.ShowMethodErrorsMessage(errorMessages);
                return;
            }

            // The monitor thread is paused for the run only if it was monitoring and not already
            // paused; the flag lets EndOperation restore it.
            _resumeMonitorThread = Global.Instrument.MonitorInstrumentStatus && !Global.Instrument.MonitorThreadPaused;
            if (_resumeMonitorThread) Global.Instrument.PauseMonitorThread = true;

            genericStepError error = StepError.NoError;

            // Run is set before the method panel initialises so the panels lock editing first.
            RunningMode = RunningMode.Run;
            methodPanel1.Initialize();
            // The full duration is read once; progress is measured against it for the whole run.
            _totalMethodDurationSeconds = methodPanel1.LoadedMethod.GetTotalDurationSeconds();
            _methodStartTime = DateTime.Now;
            methodPanel1.CurrentStep = methodPanel1.LoadedMethod.GetFirstStep();
            _currentGroupStep = null;

            // A fresh history per run, stamped with the start time and the instrument's serial
            // number, model and port.
            _operationHistory = new MethodHistory();
            _operationHistory.OperationData.StartTime = _methodStartTime;
            _operationHistory.InstrumentDataInfo.ID = Global.Instrument.InstrumentSerialNumber;
            _operationHistory.InstrumentDataInfo.Type = Global.Instrument.InstrumentModel;
            _operationHistory.InstrumentDataInfo.CommunicationPort = Global.Instrument.ComPort;
            methodPanel1.LoadedMethod.LastRunOn = _methodStartTime;
            _operationHistory.Method = methodPanel1.LoadedMethod;
            // All elapsed and treatment counters restart at zero so totals from a previous run do
            // not carry over.
            _totalMethodElapsedSeconds = 0;
            elapsedTimeForEachStep_ = 0;
            totalTreatmentTime_ = 0;
            _initPlotControls = true;

            // The history start record is saved before any runtime events are queued.
            SaveHistoryInitData();

            operationMonitorControl1.SetPoint = (float)methodPanel1.LoadedMethod.TemperatureSetpoint;

            // Plots are scaled to the method's temperature limits, and the time axis to the total
            // duration.
            operationMonitorControl1.StartOperation(
                (float)(methodPanel1.LoadedMethod.MinTemperature),
                (float)(methodPanel1.LoadedMethod.MaxTemperature),
                _totalMethodDurationSeconds);

            // The engine runs only when simulated or when the port is open; otherwise error stays
            // NoError and no engine events will arrive.
            if ((Global.Instrument.SimulateInstrument || Global.Instrument.CommPortIsOpen))
            {
                if (Global.Instrument.CurrentMethod != null)
                {
                    //start treatment feedback thread
                    ThreadPool.QueueUserWorkItem(this.TreatmentFeedbackThread);

                    // During a run, instrument updates go to the graph handler in place of the
                    // readout handler; DisableRuntimeDelegates swaps them back.
                    Global.Instrument.InstrumentUpdate -= powerReadHandler_;
                    Global.Instrument.InstrumentUpdate += powerGraphHandler_;
                    Global.Instrument.CurrentMethod.elapsedTime += elapsedTimerHander_;
                    Global.Instrument.CurrentMethod.enterStep += enterStepHandler_;
                    Global.Instrument.CurrentMethod.exitStep += exitStepHandler_;
                    Global.Instrument.CurrentMethod.exitScript += exitScriptHandler_;
                    Global.Instrument.CurrentMethod.recoverableErrorInScript += errorInScriptHander_;
                    Global.Instrument.CurrentMethod.resumeStep += resumeStepHandler_;
                    Global.Instrument.CurrentMethod.enterSample += enterSampleHandler_;
                    Global.Instrument.CurrentMethod.exitSample += exitSampleHandler_;
                    Global.Instrument.CurrentMethod.exitIteration += exitIterationHandler_;
                    // Every handler is attached before RunMethod, so no early engine event is
                    // missed.
                    error = Global.Instrument.RunMethod();
                }
            }

            // Run is set again so the instrument holds Run after RunMethod; no change event fires
            // if it already is Run.
            if (error == StepError.NoError)
            {
                RunningMode = RunningMode.Run;

                // The history thread exits by itself once the global mode is Idle, so it is
                // started again here for each run.
                StartSaveRuntimeDataThread();
                Global.Logger.LogInfo("Start operation " + methodPanel1.LoadedMethod.Name);
            }
            if (!Global.Instrument.MethodRunning && _resumeMonitorThread) Global.Instrument.PauseMonitorThread = false;
        }
        #endregion
        #region End Operation
        /// <summary>
        /// Finishes a run. It stops the feedback thread, fills the history totals, moves to Update,
        /// detaches the runtime handlers and builds the results dialog. After the modal dialog it
        /// saves the history and method, reloads methods and returns to Idle. It runs on the UI
        /// thread, and the engine's exit callback waits for it.
        /// </summary>
        private void EndOperation(StepState state, string description)
        {
            // The feedback thread is stopped first so no more plot points or history events are
            // produced while the run closes.
            TerminateFeedbackThread();

            // End time and totals are filled now so the results dialog shows them; they are filled
            // again after the dialog and in SaveHistoryEndData.
            _operationHistory.OperationData.EndTime = DateTime.Now;
            _operationHistory.OperationData.TotalRunTime = (int)TotalMethodElapsedTime;
            _operationHistory.OperationData.TotalTreatmentTime = TotalTreatmentTime;
            // Any open pause message is hidden so it does not stay over the results dialog.
            if (MessageBoxForm.Instance != null)
            {
                if (MessageBoxForm.Instance.Visible)
                    MessageBoxForm.Instance.Visible = false;
            }
            // Update disables both buttons while results are shown and saved.
            RunningMode = RunningMode.Update;

            radButtonRun.Enabled = false;

            _operationHistory.OperationData.EndTime = DateTime.Now;
            _operationHistory.OperationData.TotalRunTime = (int)TotalMethodElapsedTime;
            _operationHistory.OperationData.TotalTreatmentTime = TotalTreatmentTime;

            // Engine handlers are removed before the dialog so no late step events change the
            // display.
            DisableRuntimeDelegates();

            // The wording depends on the description and the last user action. "Aborted" with
            // UserAction "Aborted" gives "was aborted by operator", "Aborted" otherwise gives "was
            // aborted by method", ErrorInScript gives the failure text, and anything else counts
            // as success.
            string endMessage = "' completed successfully";
            if (description.CompareTo("Aborted") == 0)
            {
                if (TreatmentStep.UserAction == "Aborted")
                    endMessage = "' was aborted by operator";
                else
                    endMessage = "' was aborted by method";
            }
            else if (state == StepState.ErrorInScript)
            {
                endMessage = "' Failed with error " + description;
            }
            RunResultsForm resultsForm = new RunResultsForm();
            resultsForm.Owner = Global.MainForm;
            resultsForm.StartPosition = FormStartPosition.CenterParent;
            resultsForm.ResultsPanel.OverallResults = "The operation for method '" + methodPanel1.LoadedMethod.Name + endMessage;
            resultsForm.ResultsPanel.MethodStartTime = _methodStartTime.ToString();
            resultsForm.ResultsPanel.MethodEndTime = _operationHistory.OperationData.EndTime.ToString();
            TimeSpan timeSpanTemp = DateTime.Now.Subtract(_methodStartTime);
            resultsForm.ResultsPanel.TotalOperationTime = HelpUtility.TimeFormat(timeSpanTemp, true);
            resultsForm.ResultsPanel.MethodCreationNotes = methodPanel1.LoadedMethod.CreationNotes;
            resultsForm.ResultsPanel.MethodRunNotes = methodPanel1.LoadedMethod.RunNotes.Trim();
            // A non-empty description is added to the run notes on its own line after any existing
            // notes.
            if (!String.IsNullOrEmpty(description.Trim()))
            {
                if (!String.IsNullOrEmpty(resultsForm.ResultsPanel.MethodRunNotes))
                    resultsForm.ResultsPanel.MethodRunNotes += "\r\n";
                resultsForm.ResultsPanel.MethodRunNotes += description.Trim();
            }
            resultsForm.ResultsPanel.SetupMethodNotes(methodPanel1.LoadedMethod);

            // Plate instruments close out the method panel's sample state and show all samples
            // before the dialog.
            if (_E_Instrument || _LE_Instrument)
            {
                methodPanel1.OnExitMethod();
                methodPanel1.ShowAllSamples();
            }

            // Modal: the rest of the method runs only after the operator closes the results.
            resultsForm.ShowDialog();

            // Notes the operator edited in the dialog are copied back to both the loaded method
            // and the history.
            methodPanel1.LoadedMethod.RunNotes = resultsForm.ResultsPanel.MethodRunNotes;
            _operationHistory.Method.RunNotes = resultsForm.ResultsPanel.MethodRunNotes;

            SaveHistoryEndData();
            methodPanel1.SetAllStepsInactive();

            operationMonitorControl1.SetProgressBarValue(0);

            // The last-run time goes to the methods collection when it is in use; otherwise the
            // method file is rewritten.
            if (Global.Instrument.UseMethodsCollection)
                Global.Instrument.MethodCollection.UpdateLastRunOn(Global.Instrument.LoadedMethod.LastRunOn, Global.Instrument.LoadedMethod);
            else
                Global.Instrument.LoadedMethod.WriteToFile();

            Global.Instrument.CurrentMethod.Save();

            // Methods reload on a thread pool item; LoadMethods reposts itself to the UI thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(StartLoadMethodsThread), this);

            // Idle is restored before MethodFinished so listeners see the finished state.
            RunningMode = RunningMode.Idle;
            ReadyToRun(true);

            Global.Logger.LogInfo("End operation");
            if (MethodFinished != null) MethodFinished();
            // Unpauses the monitor thread only if StartOperation paused it, and clears the flag.
            if (_resumeMonitorThread)
            {
                Global.Instrument.PauseMonitorThread = false;
                _resumeMonitorThread = false;
            }
        }

        private void StartLoadMethodsThread(System.Object stateInfo)
        {
            LoadMethods();
        }

        /// <summary>
        /// Stops the feedback thread by clearing its loop flag and polling for it to clear
        /// _feedbackThread. Polling is up to 200 times at 50 ms, about 10 seconds.
        /// </summary>
        private void TerminateFeedbackThread()
        {
            if ((_feedbackThread != null))
            {
                _runFeedbackThread = false;

                int timeout = 200;
                while ((_feedbackThread != null) && (timeout-- > 0)) Thread.Sleep(50);
                if ((timeout == 0) && (_feedbackThread != null))
                    _feedbackThread.Abort();
            }
        }
        #endregion End Operation
        #region Engine Delegates
        /// <summary>
        /// Engine end-of-script callback. Invoke blocks the engine thread until EndOperation,
        /// including the modal results dialog, has finished on the UI thread.
        /// </summary>
        genericStepError CurrentMethod_exitScript(StepState state, string description)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ScriptHandler(CurrentMethod_exitScript), new object[] { state, description });
                return StepError.NoError;
            }

            EndOperation(state, description);
            return StepError.NoError;
        }

        /// <summary>
        /// Engine-requested pause. The user flag is cleared so the history says "by Sonolab" and
        /// the error message box is shown; readiness is then rechecked to set the Resume button.
        /// </summary>
        genericStepError CurrentMethod_PauseOnError(StepState state, string description)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ScriptHandler(CurrentMethod_PauseOnError), new object[] { state, description });
                return StepError.NoError;
            }
            else
            {
                _pausedByUser = false;
                PauseOperation(state, description);
                ReadyToRun(true);
                return StepError.NoError;
            }
        }

        /// <summary>
        /// Engine-requested resume, recorded as "by Sonolab". Invoke makes the engine wait until the
        /// screen has resumed and hidden the pause message on the UI thread.
        /// </summary>
        genericStepError CurrentMethod_resumeStep(StepState state, string description)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ScriptHandler(CurrentMethod_resumeStep), new object[] { state, description });
                return StepError.NoError;
            }
            else
            {
                _resumedByUser = false;
                ResumeOperation(state, description);
                ReadyToRun(true);
                return StepError.NoError;
            }
        }

        /// <summary>
        /// Reverses the attachments made in StartOperation and puts the readout handler back on
        /// instrument updates; it does nothing when no current method exists.
        /// </summary>
        private void DisableRuntimeDelegates()
        {
            if (Global.Instrument.CurrentMethod != null)
            {
                Global.Instrument.InstrumentUpdate -= powerGraphHandler_;
                Global.Instrument.InstrumentUpdate += powerReadHandler_;
                Global.Instrument.CurrentMethod.elapsedTime -= elapsedTimerHander_;
                Global.Instrument.CurrentMethod.enterStep -= enterStepHandler_;
                Global.Instrument.CurrentMethod.exitStep -= exitStepHandler_;
                Global.Instrument.CurrentMethod.exitScript -= exitScriptHandler_;
                Global.Instrument.CurrentMethod.recoverableErrorInScript -= errorInScriptHander_;
                Global.Instrument.CurrentMethod.resumeStep -= resumeStepHandler_;
                Global.Instrument.CurrentMethod.enterSample -= enterSampleHandler_;
                Global.Instrument.CurrentMethod.exitSample -= exitSampleHandler_;
                Global.Instrument.CurrentMethod.exitIteration -= exitIterationHandler_;
            }
        }

        /// <summary>
        /// Shows the pause reason in the instrument's shared message box. The box is created on
        /// first use. If it is already visible only the text is replaced, so repeated pauses do not
        /// stack dialogs. ShowDialog blocks the UI thread until the operator closes it.
        /// </summary>
        private void ShowMessage(object sender, StringEventArg strArg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new StringDelegate(ShowMessage), new object[] { sender, strArg });
            }
            else
            {
                InstrumentControl instrument = Global.Instrument;
                string message = "Method has been paused\r\n" + instrument.GetFixedErrorMessage(strArg.String).Trim();
                if (instrument.MessageBoxForm == null)
                    instrument.MessageBoxForm = new MessageBoxForm(Global.MainForm);
                if (!Global.Instrument.MessageBoxForm.Visible)
                {
                    instrument.MessageBoxForm.Text = "Sonolab 7";
                    instrument.MessageBoxForm.Buttons = new String[] { "&OK" };
                    instrument.MessageBoxForm.Message = message;
                    instrument.MessageBoxForm.ShowDialog();
                }
                else
                {
                    instrument.MessageBoxForm.Message = message;
                }
            }
        }

        #endregion
        #region Pause & Resume Operation

        /// <summary>
        /// Aborts the method. On plate instruments the sample under treatment is first marked
        /// aborted on both the method panel and the plate. The mode goes to Abort and readiness to
        /// false before the instrument is told to abort.
        /// </summary>
        void AbortOperation()
        {
            if (_E_Instrument || _LE_Instrument)
            {
                _currentSample = plateMotionControl.ActiveSample;
                if (!String.IsNullOrEmpty(_currentSample))
                {
                    _currentSample = plateMotionControl.ActiveSample;
                    methodPanel1.SetSampleTreatmentStatus(_currentSample, SampleTreatmentStatus.Aborted);
                    plateControl.SetSampleActive(_currentSample, false);
                    plateControl.SetSampleAborted(_currentSample, true);
                }
            }
            RunningMode = RunningMode.Abort;
            methodPanel1.SetRunningMode(RunningMode);
            ReadyToRun(false);
            Global.Instrument.Abort();
            Global.Logger.LogInfo("Abort operation");
        }

        /// <summary>
        /// Pauses the method. It sets Pause, raises the script pause flag and writes a history
        /// comment. For pauses not requested by the operator it also records firmware and software
        /// status codes and shows the reason in a message box. On plate instruments the active
        /// sample is marked paused and the door light is turned on.
        /// </summary>
        void PauseOperation(StepState state, string description)
        {
            RunningMode = RunningMode.Pause;

            // The script engine reads this static flag; history writes for plot points are also
            // skipped while it is set.
            ScriptStep.Pause = true;
            Global.Logger.LogInfo("Pause Operation");

            RuntimeDataEventInfo runtimeEvent = new RuntimeDataEventInfo();
            runtimeEvent.Comments = "-- Method paused on " + System.DateTime.Now.ToString();
            // The user flag selects the comment, for example "-- Method paused on <time> by
            // operator".
            if (_pausedByUser)
                runtimeEvent.Comments += " by operator";
            else
                runtimeEvent.Comments += " by Sonolab";
            SaveHistoryRunTimeData(runtimeEvent);
            // Status codes are written as eight hex digits, so a value of 0x1F appears as
            // "0000001F".
            if (!_pausedByUser)
            {
                RuntimeDataEventInfo pauseEvent = new RuntimeDataEventInfo();
            
                string fwStatus = Global.Instrument.GetStatusString(Global.Instrument.FirmwareErrorNumber);
                string statusText = Global.Instrument.GetStatusString(Global.Instrument.LastErrorCodeNumber);
                
                pauseEvent.Comments = "-- Firmware Status 0x" + Global.Instrument.FirmwareErrorNumber.ToString("X8") + ": " + fwStatus + "\r\n";
                pauseEvent.Comments += "-- Software Status 0x" + Global.Instrument.LastErrorCodeNumber.ToString("X8") + ": " + statusText;
                SaveHistoryRunTimeData(pauseEvent);
            }

            String errorMessage = Global.Instrument.GetFixedErrorMessage(description).Trim();

			// The monitor shows the pause reason only when there is text.
			if (!String.IsNullOrEmpty(errorMessage))
				operationMonitorControl1.PauseOperation(errorMessage);

            if (sonolabAnimationControl1.Visible)
                sonolabAnimationControl1.SetRunningMode(RunningMode.Pause);

            //Pause
            if (_E_Instrument || _LE_Instrument)
            {
                // The sample is taken from the running process step; it is kept in _currentSample
                // so resume can reactivate it.
                ProcessRunStep process = methodPanel1.CurrentProcessRunStep;
                if (process != null)
                {
                    _currentSample = process.ActiveSample;
                    if (!String.IsNullOrEmpty(_currentSample))
                    {
                        process.SetSampleActive(_currentSample, false);
                        process.SetSamplePaused(_currentSample, true);
                        plateControl.SetSampleActive(_currentSample, false);
                        plateControl.SetSamplePaused(_currentSample, true);
                    }
                    plateControl.Invalidate(true);
                }

                Global.Instrument.DoorLight = true;
            }

            // Operator pauses show no message box, only the progress bar text.
            if (!_pausedByUser)
                ShowMessage(this, new StringEventArg(errorMessage));
        }

        /// <summary>
        /// Resumes the method. It hides any pause message and, unless already running, sets Run,
        /// clears the script pause flag and turns the door light off on plate instruments. It then
        /// writes a history comment and reactivates the paused sample on the process step and the
        /// plate.
        /// </summary>
        private void ResumeOperation(StepState state, string description)
        {
            if (MessageBoxForm.Instance != null && MessageBoxForm.Instance.Visible)
                MessageBoxForm.Instance.Visible = false;
            // Runs only when the mode is not already Run, so a repeated resume does nothing.
            bool paused = this.RunningMode == RunningMode.Run;
            if (!paused)
            {
                RunningMode = RunningMode.Run;

                if (_E_Instrument || _LE_Instrument)
                    Global.Instrument.DoorLight = false;

                // The script pause flag is cleared after the mode switch so the engine continues
                // only once the UI is in Run.
                ScriptStep.Pause = false;
                RuntimeDataEventInfo runtimeEvent = new RuntimeDataEventInfo();
                runtimeEvent.Comments = "-- Method resumed on " + DateTime.Now.ToString();
                if (_resumedByUser) runtimeEvent.Comments += " by operator";
                else runtimeEvent.Comments += " by Sonolab";
                SaveHistoryRunTimeData(runtimeEvent);
                operationMonitorControl1.ResumeOperation(null);


                if (sonolabAnimationControl1.Visible)
                    sonolabAnimationControl1.SetRunningMode(RunningMode.Run);

                Global.Logger.LogInfo("Resume operation");

                if (_E_Instrument || _LE_Instrument)
                {
                    ProcessRunStep process = methodPanel1.CurrentProcessRunStep;
                    if (process != null)
                    {
                        // Uses the sample saved by PauseOperation; if none was active, the plate
                        // is left as is.
                        if (!String.IsNullOrEmpty(_currentSample))
                        {
                            process.SetSamplePaused(_currentSample, false);
                            process.SetSampleActive(_currentSample, true);
                            plateControl.SetSamplePaused(_currentSample, false);
                            plateControl.SetSampleActive(_currentSample, true);
                        }
                    }
                }
            }
        }
        #endregion
        #region MethodHistory

        /// <summary>
        /// Writes the history's start data through the instrument's history collection.
        /// </summary>
        private void SaveHistoryInitData()
        {
            Global.Instrument.HistoryCollection.SaveInitData(_operationHistory);
        }

        /// <summary>
        /// Queues one history event for the history thread. A null event is ignored, and if the
        /// lock is not taken within 50 ms the event is not queued. The writer's target history is
        /// set on every call so it always follows the current run.
        /// </summary>
        private void SaveHistoryRunTimeData(RuntimeDataEventInfo runtimeEvent)
        {
            if (runtimeEvent == null)
                return;
            MethodHistoryWriter.Instance.History = this._operationHistory;
            if (Monitor.TryEnter(runtimeInfoLock_, 50))
            {
                _historyEventQueue.Enqueue(runtimeEvent);
                Monitor.Exit(runtimeInfoLock_);
            }
        }

        protected object runtimeInfoLock_ = new Object();
        Thread _historyThread;

        /// <summary>
        /// Restarts the history thread. Any running thread is told to stop and given up to 100
        /// polls of 50 ms, about 5 seconds, while messages keep pumping. The queue is then cleared
        /// and a new background thread is started.
        /// </summary>
        private void StartSaveRuntimeDataThread()
        {
            if (_historyThread != null)
            {
                _saveRunTimeData = false;
                int n = 100;
                // DoEvents keeps the UI responsive while the old thread finishes; it clears
                // _historyThread on exit.
                while ((_historyThread != null) && (n-- > 0))
                {
                    Thread.Sleep(50);
                    Application.DoEvents();
                }
            }
            // Events left from a previous run are discarded.
            _historyEventQueue.Clear();
            _historyThread = new Thread(new ThreadStart(SaveRunTimeDataTask));
            _historyThread.IsBackground = true;
            _historyThread.Name = "HistoryThread";
            _saveRunTimeData = true;
            _historyThread.Start();
        }

        /// <summary>
        /// History thread loop. About every 100 ms it takes the lock for up to 250 ms and lets
        /// MethodHistoryWriter append the queued events. It ends when the global mode is Idle or
        /// the queue is missing, and it clears _historyThread on exit.
        /// </summary>
        private void SaveRunTimeDataTask()
        {
            while (_saveRunTimeData)
            {
                try
                {
                    // Idle ends the thread, which is why the thread started in the constructor
                    // stops before any run and each run starts a new one.
                    if (_historyEventQueue == null || Global.RunningMode == RunningMode.Idle)
                    {
                        _saveRunTimeData = false;
                        break;
                    }
                    // If the lock is busy the pass is skipped and the events wait for the next
                    // pass.
                    if (Monitor.TryEnter(runtimeInfoLock_, 250))
                    {
                        if (MethodHistoryWriter.Instance != null)
                            MethodHistoryWriter.Instance.AppendRunTimeData(_historyEventQueue);
                        Monitor.Exit(runtimeInfoLock_);
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are logged and shown, and the loop continues.
                    Global.Logger.LogError("SaveRunTimeDataTask() Exception: " + ex.Message);
                    MessageBox.Show("SaveRunTimeDataTask() Exception: " + ex.Message);
                }
                if (_saveRunTimeData)
                    Thread.Sleep(100);
            }
            _saveRunTimeData = false;
            _historyThread = null;
        }

        /// <summary>
        /// Writes the history's final totals and end data through the history collection, adds it
        /// to the collection and points the loaded method at the history file. Errors are logged,
        /// not rethrown.
        /// </summary>
        private void SaveHistoryEndData()
        {
            try
            {
                _operationHistory.OperationData.EndTime = DateTime.Now;
                _operationHistory.OperationData.TotalRunTime = (int)TotalMethodElapsedTime;
                _operationHistory.OperationData.TotalTreatmentTime = TotalTreatmentTime;

                Global.Instrument.HistoryCollection.SaveEndData(_operationHistory);
                Global.Instrument.HistoryCollection.Add(_operationHistory);
                if (Global.Instrument.LoadedMethod != null) Global.Instrument.LoadedMethod.HistoryPath = _operationHistory.FullName;
            }
            catch (Exception ex)
            {
                Global.Logger.LogError("SaveHistoryData() Execption: " + ex.Message);
            }
        }

        #endregion
        #region TreatmentSteps
        /// <summary>
        /// Finished-step seconds plus the running step's seconds; for example 120 s finished and
        /// 15.5 s in the current step give 135.5.
        /// </summary>
        private double TotalMethodElapsedTime
        {
            get
            {
                return _totalMethodElapsedSeconds + elapsedTimeForEachStep_;
            }
        }

        /// <summary>
        /// Finished treatment seconds plus the running step truncated to whole seconds; for example
        /// 90 plus 15.5 gives 105.
        /// </summary>
        private int TotalTreatmentTime
        {
            get
            {
                return totalTreatmentTime_ + (int)elapsedTimeForEachStep_;
            }
        }

        double elapsedTimeForEachStep_ = 0;
        /// <summary>
        /// Whole seconds of treatment steps already exited; ExitStep adds to it.
        /// </summary>
        int totalTreatmentTime_ = 0;
        /// <summary>
        /// Identifier of the last treatment step whose sample exit was reported; it keeps ExitStep
        /// from reporting the same sample twice and is cleared by SetCurrentStep.
        /// </summary>
        string _exitingStepID = string.Empty;
        /// <summary>
        /// Handles the engine's elapsed time for the running step. It updates the method's total
        /// elapsed time and moves the progress bar, capping it at the method duration. For example,
        /// a 600 s method with 550 s finished and 70 s in the current step shows 600. Values under
        /// one second leave the bar unchanged.
        /// </summary>
        private void ProcessElaplsedTimeEvent(double elapsedSeconds)
        {
            try
            {
                elapsedTimeForEachStep_ = elapsedSeconds;
                Global.Instrument.CurrentMethod.TotalElapsedTime = TotalMethodElapsedTime;
                if (TotalMethodElapsedTime >= _totalMethodDurationSeconds)
                    operationMonitorControl1.SetProgressBarValue(_totalMethodDurationSeconds);
                else if ((int)TotalMethodElapsedTime > 0)
                    operationMonitorControl1.SetProgressBarValue((int)TotalMethodElapsedTime);
            }
            catch (Exception ex)
            {
                Global.Logger.LogError("ProcessElaplsedTimeEvent() ", ex.Message);
            }
        }

        #region Timer Thread
        /// <summary>
        /// Turns an engine step entry or exit into display changes and one history record. The step
        /// is found by identifier, first as the current step and otherwise through the loaded
        /// method. Treatment, delay and prompt steps simply start or exit. Group steps start or end
        /// depending on iteration and sample counts. On plate instruments the active sample name is
        /// added to the comment.
        /// </summary>
        private void UpdateRunDisplay(bool exitStep, string guiid)
        {
            if (DesignMode || HelpUtility.DesignMode) return;
            try
            {
                bool bExitGroup = false;
                bool bEnterGroup = false;
                RunStep runStep = null;
                RuntimeDataEventInfo runtimeDataInfo = null;


                // Comparing with the current step first avoids searching the method for the common
                // case.
                if (methodPanel1.CurrentStep.IsSameObject(guiid))
                    runStep = methodPanel1.CurrentStep;
                else
                    runStep = methodPanel1.LoadedMethod.FindStep(guiid);

                // An unknown identifier records nothing, except for the fixed identifier below,
                // which records the method start or end.
                if (runStep == null)
                {
                    if (guiid == "00000000-0000-0000-0000-000000000000")
                    {
                        runtimeDataInfo = new RuntimeDataEventInfo();
                        runtimeDataInfo.Time = TimeSpan.FromSeconds(TotalMethodElapsedTime);
                        runtimeDataInfo.StepID = guiid;
                        runtimeDataInfo.StepStatus = "OK";
                        runtimeDataInfo.InstrumentStatus = "OK";							
						if (exitStep)
						    runtimeDataInfo.Comments = "End Method";
                        else
						    runtimeDataInfo.Comments = "Start Method";                        
                        SaveHistoryRunTimeData(runtimeDataInfo);
                    }
                    return;
                }

                runtimeDataInfo = new RuntimeDataEventInfo();
                runtimeDataInfo.Time = TimeSpan.FromSeconds(TotalMethodElapsedTime);
                runtimeDataInfo.StepID = runStep.UniqueIdentifier.ToString();
                runtimeDataInfo.StepStatus = "OK";
                runtimeDataInfo.InstrumentStatus = "OK";

                // Treatment entry re-arms the plot initialisation and plotting, and marks the
                // plate treatment active on motion instruments; exit does the reverse and closes
                // the step's timing.
                if (runStep is TreatmentRunStep)
                {
                    TreatmentRunStep treatStepTemp = runStep as TreatmentRunStep;
                    int remainingTime = 0;
                    if (!exitStep)
                    {
						runtimeDataInfo.Comments = "Start Treatment";
                        SetCurrentStep(runStep);
						_initPlotControls = true;
						_updatePlotControls = true;
                        if (Global.Instrument.Capabilities.HasMotion)
                            plateControl.TreatmentActive = true;
                    }
                    else
                    {
                        if (Global.Instrument.Capabilities.HasMotion)
                            plateControl.TreatmentActive = false;
                        runtimeDataInfo.Comments = "End Treatment";
                        ExitStep(methodPanel1.CurrentStep);
                        // On exit the step's own duration is passed on as the remaining time.
                        remainingTime = methodPanel1.CurrentStep.Duration;
                        _updatePlotControls = false;
                    }
                    runtimeDataInfo.TotalTreatmentTime = TotalTreatmentTime;
                    // Plot scales are set from the treatment step only while _initPlotControls is
                    // still true.
                    OnTreatmentStep(treatStepTemp, remainingTime);
                }
                else if (runStep is DelayRunStep)
                {
                    if (!exitStep)
                    {
                        runtimeDataInfo.Comments = "Start Delay";
                        SetCurrentStep(runStep);
                    }
                    else
                    {
                        runtimeDataInfo.Comments = "End Delay";
                        ExitStep(methodPanel1.CurrentStep);
                    }
                }
                else if (runStep is MessagePromptRunStep)
                {
                    if (!exitStep)
                    {
                        runtimeDataInfo.Comments = "Start Prompt";
                        SetCurrentStep(runStep);
                    }
                    else
                    {
                        runtimeDataInfo.Comments = "End Prompt";
                        ExitStep(methodPanel1.CurrentStep);
                    }
                }
                else if (runStep is GroupRunStep)
                {
                    // Groups are logged by kind: Process, Repeat Loop or plain Group.
                    string typeDescription = "Group";

                    if (!exitStep)
                    {
                        if (runStep is ProcessRunStep)
                        {
                            ProcessRunStep process = runStep as ProcessRunStep;
                            typeDescription = "Process";
                            // A process counts as newly entered when it is not the tracked group
                            // and not already running; later entries log "Start Sample" or "Start
                            // Process" without resetting counters.
                            if (_currentGroupStep != process && !process.Running)
                                bEnterGroup = true;
                            else
                            {
                                if (!String.IsNullOrEmpty(process.ActiveSample))
                                    runtimeDataInfo.Comments = "Start Sample";
                                else
                                    runtimeDataInfo.Comments = "Start Process";
                            }
                        }
                        else if (runStep.Iterations > 1)
                        {
                            // A repeat loop counts as newly entered only with no finished
                            // iterations. For example, with 3 iterations and 1 finished, the
                            // comment is "Start Iteration #2".
                            typeDescription = "Start Repeat Loop";

                            // A loop entered after all its iterations finished starts counting
                            // again from zero.
                            if (runStep.CompletedIterations >= runStep.Iterations)
                                runStep.CompletedIterations = 0;

                            if (_currentGroupStep != runStep && runStep.CompletedIterations == 0)
                                bEnterGroup = true;
                            else
                                runtimeDataInfo.Comments = "Start Iteration #" + (runStep.CompletedIterations + 1).ToString();
                        }
                        else
                        {
                            // A plain group is entered once until it exits.
                            if (_currentGroupStep != runStep && !runStep.Running)
                                bEnterGroup = true;
                        }
						
                        // A new entry marks the group running and clears its iteration, step and
                        // sample counters before it becomes the current step.
                        if (bEnterGroup)
                        {
                            runStep.Running = true;
                            runStep.CompletedIterations = 0;
                            runStep.CompletedSteps = 0;
                            if (runStep is ProcessRunStep)
                            {
                                ProcessRunStep process = runStep as ProcessRunStep;
                                process.CompletedSamples = 0;
                            }
                            SetCurrentStep(runStep);
                            runtimeDataInfo.Comments = "Start " + typeDescription;
                            runtimeDataInfo.TotalTreatmentTime = TotalTreatmentTime;
                        }
                    }
                    else
                    {
                        // A process ends only when every sample has finished; earlier exits record
                        // nothing.
                        if (runStep is ProcessRunStep)
                        {
                            ProcessRunStep process = runStep as ProcessRunStep;
                            typeDescription = "Process";
                           
							if (process.CompletedSamples >= process.Samples.Count)
                                bExitGroup = true;
                        }
                        else if (runStep.Iterations > 1)
                        {
                            // A repeat loop ends only when its finished iterations reach the
                            // iteration count; CurrentMethod_exitIteration advances that count.
                            typeDescription = "Repeat Loop";
                            bExitGroup = runStep.CompletedIterations >= runStep.Iterations;
                        }
                        else
                        {
                            bExitGroup = true;
                        }

                        // A group exit closes its timing, stops it running and clears the tracked
                        // group.
                        if (bExitGroup)
                        {
                            runtimeDataInfo.Comments = "End " + typeDescription;
                            ExitStep(runStep);
                            runStep.Running = false;
                            _currentGroupStep = null;
                        }
                    }
                }
				if (_E_Instrument || _LE_Instrument)
				{
                    // The active sample name is added to the comment, for example "End Treatment
                    // A1", unless the comment is exactly "--".
                    if (methodPanel1.CurrentProcessRunStep != null && runtimeDataInfo.Comments != "--")
						runtimeDataInfo.Comments += " " + methodPanel1.CurrentProcessRunStep.ActiveSample;
				}
				SaveHistoryRunTimeData(runtimeDataInfo);
                // A completed step is reset after its exit so it can run again in a later loop
                // pass.
                if (exitStep && runStep.IsCompleted)
                    runStep.Reset();
            }
            catch (System.Exception ex)
            {
                Global.Logger.LogError("UpdateRunDisplay() ", ex.Message);
            }
        }

        /// <summary>
        /// Makes a step current in the method panel and marks it running. For a process step that
        /// has not finished any sample, it also selects the step as the current process and clears
        /// every sample flag.
        /// </summary>
        void SetCurrentStep(RunStep step)
        {
            try
            {
                // Clearing the last exit identifier lets the next treatment exit report its sample
                // again.
                _exitingStepID = string.Empty;
                if (step is ProcessRunStep)
                {
                    ProcessRunStep process = step as ProcessRunStep;
                    methodPanel1.CurrentProcessRunStep = (ProcessRunStep)step;
                    _initPlotControls = true;

                    // Sample flags are reset only at the start of a process, not when it returns
                    // between samples.
                    if (process.CompletedSamples == 0)
                    {
                        process.SetSamplesActive(false);
                        process.SetSamplesPaused(false);
                        process.SetSamplesTreated(false);
                        process.SetSamplesCompleted(false);
                        plateControl.Invalidate(true);
                    }
                }
                
                methodPanel1.CurrentStep = step;
                methodPanel1.SetStepRunning(methodPanel1.CurrentStep);
            }
            catch (Exception ex)
            {
                Global.Logger.LogError("RunFullLayoutControl.SetCurrentStep() ", ex.Message);
            }
        }

        /// <summary>
        /// Closes the timing of a step and reports it completed. The step's elapsed time is clamped
        /// to 0 through its duration and added to the finished total; for example 31.4 s on a 30 s
        /// step adds 30. Treatment time is added for treatment steps. A process is reported as
        /// having finished its iterations only after every sample is done.
        /// </summary>
        void ExitStep(RunStep step)
        {
            if (elapsedTimeForEachStep_ < 0) elapsedTimeForEachStep_ = 0;
            if (elapsedTimeForEachStep_ > step.Duration) elapsedTimeForEachStep_ = step.Duration;
            _totalMethodElapsedSeconds += elapsedTimeForEachStep_;

            bool exitIterations = true;
            if (step is TreatmentRunStep)
            {
                // Treatment seconds are truncated to whole seconds before adding.
                totalTreatmentTime_ += (int)elapsedTimeForEachStep_;
                elapsedTimeForEachStep_ = 0;
                if (_E_Instrument || _LE_Instrument)
                {
                    string sample = plateMotionControl.ActiveSample;
                    if (!String.IsNullOrEmpty(sample))
                    {
                        string id = step.UniqueIdentifier.ToString();
                        // The sample's treatment exit is reported once per step identifier.
                        if (id != null && id.CompareTo(_exitingStepID) != 0)
                        {
                            _exitingStepID = id;
                            methodPanel1.OnExitSampleTreatment(sample);
                        }
                    }
                }
            }
            else if (step is GroupRunStep)
            {
                if (step is ProcessRunStep)
                {
                    ProcessRunStep process = step as ProcessRunStep;
                    // A process whose samples are all done clears its counters and flags. It marks
                    // all samples completed only when the method panel's countdown for it is 1 or
                    // less.
                    if (process.CompletedSamples >= process.Samples.Count)
                    {
                        process.CompletedSamples = 0;
                        process.SetSamplesActive(false);
                        process.SetSamplesPaused(false);
                        process.SetSamplesTreated(false);
                        int stepCount = methodPanel1.GetStepCountdown(process.Id);
                        if (stepCount <= 1)
                            process.SetSamplesCompleted(true);
                        plateControl.Invalidate(true);
                        Application.DoEvents();
                        // With the process finished, no process is current any more, which stops
                        // sample names being added to history comments.
                        methodPanel1.CurrentProcessRunStep = null;
                    }
                    else exitIterations = false;
                }
                else if (step.Iterations > 1)
                {
                    exitIterations = step.CompletedIterations >= step.Iterations;
                }
            }
            // The method panel is told whether the step has finished all its passes or only one.
            methodPanel1.SetStepCompleted(step, exitIterations);

            _updatePlotControls = false;
            // The running step's time is zeroed after the method panel update.
            elapsedTimeForEachStep_ = 0;
        }


        #region Engine Delegates Redirect and Threads
        /// <summary>
        /// Engine elapsed-time callback, posted to the UI thread. The time arrives as text and is
        /// ignored if it does not parse. Only StepState.EndStepCommands updates the progress bar
        /// and the current step's elapsed display.
        /// </summary>
        genericStepError OnTimeElapsed(StepState state, string strElapsedTime)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ScriptHandler(OnTimeElapsed), new object[] { state, strElapsedTime });
                return StepError.NoError;
            }
            double elapsedTime = 0;
            if (Double.TryParse(strElapsedTime, out elapsedTime))
            {
                if (state == StepState.EndStepCommands)
                {
                    ProcessElaplsedTimeEvent(elapsedTime);
                    if (methodPanel1.CurrentStep != null)
                        methodPanel1.UpdateStepElapsedTime(methodPanel1.CurrentStep.UniqueIdentifier.ToString(), elapsedTime);
                }
            }
            return StepError.NoError;
        }

        /// <summary>
        /// Engine step-exit callback. Invoke makes the engine wait until the exit, and its history
        /// record, are handled on the UI thread.
        /// </summary>
        genericStepError OnExitStep(StepState state, string guiid)
        {
            if (this.InvokeRequired)
            {
                ScriptHandler sh = new ScriptHandler(OnExitStep);
                this.Invoke(sh, new object[] { state, guiid });
            }
            else
            {
                UpdateRunDisplay(true, guiid);
            }
            return StepError.NoError;
        }

        /// <summary>
        /// Engine step-change callback, posted with BeginInvoke. ExitStep is treated as an exit and
        /// any other state as an entry.
        /// </summary>
        genericStepError OnChangeStep(StepState state, string guiid)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ScriptHandler(OnChangeStep), new object[] { state, guiid });
            }
            else
            {
                try
                {
                    bool bExitStep = false;

                    if (state == StepState.ExitStep)
                        bExitStep = true;

                    UpdateRunDisplay(bExitStep, guiid);
                }
                catch (System.Exception ex)
                {
                    Global.Logger.LogError("RunFullLayoutControl.OnChangeStep() Exception: " + ex.Message);
                }
            }

            return StepError.NoError;
        }

        /// <summary>
        /// Instrument update handler outside runs. It shows power and bath temperature, and on
        /// plate instruments refreshes the E220 panel when that panel is not refreshing itself.
        /// </summary>
        public genericStepError UpdatePowerReadout(TreatmentFeedback treatFeedback)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new TreatmentRuntimeHandler(UpdatePowerReadout), new object[] { treatFeedback });
            }
            else
            {
                // DoEvents below can dispatch another queued readout inside this one; the guard
                // drops such nested calls.
                if (_inside_UpdatePowerReadout) return StepError.NoError;
                _inside_UpdatePowerReadout = true;
                try
                {
                    if (treatFeedback != null)
                    {
                        float power = (float)treatFeedback.Power;
                        float bathTemp = (float)treatFeedback.BathTemperature;

                        operationMonitorControl1.SetPower(power);
                        operationMonitorControl1.SetTemperature(bathTemp);

                        if (_E_Instrument || _LE_Instrument)
                        {
							if (!statusPanelE220.AutoUpdateStatus)
								statusPanelE220.UpdateStatus();
                        }
                        Application.DoEvents();
                    }
                }
                catch (System.Exception ex)
                {
                    Global.Logger.LogError("RunFullLayoutControl.UpdatePowerReadout() Exception: " + ex.Message);
                }
                _inside_UpdatePowerReadout = false;
            }
            return StepError.NoError;
        }
        private bool _inside_UpdatePowerReadout = false;

        /// <summary>
        /// Sets up the plot for a treatment step. It fixes the temperature setpoint and limits from
        /// the method, and the power scale and time span from the step. This runs only once per
        /// _initPlotControls arming.
        /// </summary>
        private void OnTreatmentStep(TreatmentRunStep treatment, int duration)
        {
            if (treatment != null)
            {
                try
                {

                    float averagePower = treatment.PeakPower;
                    float peakPower = treatment.AveragePower;
                    decimal tempMax = methodPanel1.LoadedMethod.MaxTemperature;
                    decimal tempMin = methodPanel1.LoadedMethod.MinTemperature;
                    decimal tempSet = methodPanel1.LoadedMethod.TemperatureSetpoint;

                    if (_initPlotControls)
                    {
                        operationMonitorControl1.SetPoint = (float)(tempSet);
                        operationMonitorControl1.Initialize(
                            peakPower,
                            (float)(tempMax),
                            (float)(tempMin),
                            treatment.Duration);
                        _initPlotControls = false;
                    }
                }
                catch (System.Exception ex)
                {
                    Global.Logger.LogError("RunFullLayoutControl.OnTreatmentStep() ", ex.Message);
                }
            }
        }
        #endregion


		#region TreatmentFeedbackThread
		/// <summary>
		/// Thread pool loop that polls the feedback queue every 50 ms and hands non-empty queues to
		/// ProcessTreatmentFeedback. It publishes itself in _feedbackThread so
		/// TerminateFeedbackThread can wait for it.
		/// </summary>
		protected void TreatmentFeedbackThread(System.Object statInfo)
		{
			_runFeedbackThread = true;
			_feedbackThread = Thread.CurrentThread;
			while (_runFeedbackThread)
			{
				// The count is read without the lock; ProcessTreatmentFeedback takes the lock for
				// each dequeue.
				if (_treatmentFeedbackQueue.Count > 0)
					ProcessTreatmentFeedback();
				else
					Thread.Sleep(50);
			}
            _feedbackThread = null;
		}

		/// <summary>
		/// Drains the feedback queue on the UI thread. Outside a treatment step it shows the latest
		/// power and temperature. During a treatment step it plots each point against the step's
		/// elapsed time and records it in history. It does nothing while the control is hidden.
		/// </summary>
		protected void ProcessTreatmentFeedback()
		{
            if (!this.Visible)
                return;
            // From the feedback thread the work is posted to the UI thread, and the thread returns
            // to polling.
            if (InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(ProcessTreatmentFeedback));                
            }
            else
            {
                if (_treatmentFeedbackQueue == null) return;
                while (_treatmentFeedbackQueue.Count > 0)
                {
                    try
                    {
                    	// The lock covers only the dequeue, so drawing does not block producers.
                    	Monitor.Enter(feedbackQueueLock);
                        TreatmentFeedback treatFeedback = _treatmentFeedbackQueue.Dequeue();
                        Monitor.Exit(feedbackQueueLock);
                        // A null entry ends this drain pass.
                        if (treatFeedback == null) return;
                        // Values are rounded to two decimals for both display and history.
                        float power = (float)Math.Round(treatFeedback.Power, 2);
                        float bathTemp = (float)Math.Round(treatFeedback.BathTemperature, 2);

                        if (ScriptContainer.RunningStep == null)
                        {
                            operationMonitorControl1.SetPower(power);
                            operationMonitorControl1.SetTemperature(bathTemp);                            
                        }
                        else if (ScriptContainer.RunningStep.Type != "Treatment")
                        {
                            operationMonitorControl1.SetPower(power);
                            operationMonitorControl1.SetTemperature(bathTemp);
                        }
                        else
                        {
                            // Plot time is clamped to the range 0 through the step duration, so
                            // late samples stay on the last point.
                            if (elapsedTimeForEachStep_ < 0) elapsedTimeForEachStep_ = 0;
                            if (_updatePlotControls)
                            {                                
                                if (elapsedTimeForEachStep_ > ScriptContainer.RunningStep.Duration) elapsedTimeForEachStep_ = ScriptContainer.RunningStep.Duration;
                                // History points are skipped while the script is paused or
                                // aborting.
                                if (!ScriptStep.Pause && !ScriptStep.Abort)
                                {
    								RuntimeDataEventInfo runtimeDataInfo = new RuntimeDataEventInfo();
    								runtimeDataInfo.Time = TimeSpan.FromSeconds(TotalMethodElapsedTime);
    								runtimeDataInfo.StepID = ScriptContainer.RunningStep.UniqueIdentifier.ToString();
    								runtimeDataInfo.StepStatus = "OK";
    								runtimeDataInfo.InstrumentStatus = "OK";
    								runtimeDataInfo.TotalTreatmentTime = TotalTreatmentTime;
    								runtimeDataInfo.PowerWatts = power;
    								runtimeDataInfo.TemperatureCelsius = bathTemp;
                                    SaveHistoryRunTimeData(runtimeDataInfo);
                                }
                                operationMonitorControl1.SetPower(power, (float)elapsedTimeForEachStep_);
                                operationMonitorControl1.SetTemperature(bathTemp, (float)elapsedTimeForEachStep_);
                            }
                            // Plotting stops once elapsed time reaches the step duration.
                            if (elapsedTimeForEachStep_ >= ScriptContainer.RunningStep.Duration) _updatePlotControls = false;
                        }
                        if (_E_Instrument || _LE_Instrument)
                        {
							if (!statusPanelE220.AutoUpdateStatus)
								statusPanelE220.UpdateStatus();
                        }
                    }
                    catch (Exception ex)
                    {
                        Global.Logger.LogError("RunFullLayoutControl.ProcessTreatmentFeedback() Exception: ", ex.Message);
                    }
                }
            }
		}
        #endregion

        /// <summary>
        /// Instrument update handler during runs. It queues each non-null feedback sample for the
        /// feedback thread; null samples are logged and dropped. The enqueue happens on the UI
        /// thread after BeginInvoke.
        /// </summary>
        private genericStepError UpdatePowerGraph(TreatmentFeedback treatFeedback)
        {                
            if (treatFeedback == null)
            {
                Global.Logger.LogDebug("RunFullLayoutControl.UpdatePowerGraph() ", "treatFeedback is null");
                return StepError.NoError;
            }

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new TreatmentRuntimeHandler(UpdatePowerGraph), new object[] { treatFeedback });
            }
            else
            {
                try
                {
                    Monitor.Enter(feedbackQueueLock);
                    _treatmentFeedbackQueue.Enqueue(treatFeedback);
                    Monitor.Exit(feedbackQueueLock);
                }
                catch (Exception)
                {
                }
            }
            return StepError.NoError;
        }
        #endregion
        #endregion

        #region Run panel actions

        private void RunFullLayoutControl_Resize(object sender, EventArgs e)
        {
            if (DesignMode || HelpUtility.DesignMode) return;
        }

        /// <summary>
        /// Reloads the steps of the current method into the method panel.
        /// </summary>
        public void ReloadMethod()
        {
            methodPanel1.LoadStepsFromMethod(methodPanel1.LoadedMethod);
        }
        #endregion

        #region Manual move

        /// <summary>
        /// Engine end-of-iteration callback. It finds the step by identifier, increments its
        /// finished iterations up to the iteration count, refreshes the step's displayed duration
        /// and records "End Iteration" in history. Unknown identifiers change nothing.
        /// </summary>
        genericStepError CurrentMethod_exitIteration(StepState state, string description)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ScriptHandler(CurrentMethod_exitIteration), new object[] { state, description });
            }
            else
            {
                RunStep runStep = null;
                if (methodPanel1.CurrentStep.IsSameObject(description))
                    runStep = methodPanel1.CurrentStep;
                else
                    runStep = methodPanel1.LoadedMethod.FindStep(description);
                if (runStep != null && runStep.CompletedIterations < runStep.Iterations)
                    runStep.CompletedIterations++;

                if (runStep != null)
                {
                    MethodPanel.Instance.UpdateStepPanelDuration(description);
                    RuntimeDataEventInfo runtimeDataInfo = new RuntimeDataEventInfo();
                    runtimeDataInfo.Time = TimeSpan.FromSeconds(TotalMethodElapsedTime);
                    runtimeDataInfo.StepID = runStep.UniqueIdentifier.ToString();
                    runtimeDataInfo.StepStatus = "OK";
                    runtimeDataInfo.InstrumentStatus = "OK";
                    runtimeDataInfo.Comments = "End Iteration";
                    SaveHistoryRunTimeData(runtimeDataInfo);

                }

            }
            return StepError.NoError;
        }


        /// <summary>
        /// True while a manual plate move started from the motion buttons is in progress.
        /// </summary>
        private bool _manualMove = false;
        /// <summary>
        /// True while the motion complete and state change handlers are attached; it keeps them
        /// from being added or removed twice.
        /// </summary>
        private bool _moveEventArmed = false;
        /// <summary>
        /// Passing false marks a manual move started: it arms the motion events and shows "Homing
        /// Instrument" or "In Motion". Passing true after a manual move marks it finished: it
        /// disables Run, disarms the events and shows "Move Complete". In both cases the buttons
        /// and method panel are refreshed for the current mode.
        /// </summary>
        protected void SetMoveButtons(bool enable)
        {
            if (enable && _manualMove)
            {
                ReadyToRun(false);
                if (Global.Instrument.Capabilities.HasMotion && _moveEventArmed)
                {
                    Global.Instrument.MotionCompleteEvent -= new StateChangeHandler(InstrumentControl_MotionCompleteEvent);
                    Global.Instrument.MotionStateChangeEvent -= new VoidDelegate(InstrumentControl_MotionStateChangeEvent);
                    _moveEventArmed = false;
                }
                operationMonitorControl1.SetProgressBarText("Move Complete");
            }

            // The flag is updated before the buttons refresh, because RunEnabled reads it for the
            // Pause state.
            _manualMove = !enable;

            SetRunButton(RunningMode);
            SetPauseButton(RunningMode);
            methodPanel1.SetRunningMode(this.RunningMode);
            if (!enable)
            {
                ReadyToRun(true);
                // A missing or switched-off motion controller is shown as homing rather than
                // moving.
                if ((Global.Instrument.MotionController == null) || (Global.Instrument.MotionController.Status == MotionStatus.Off))
                    operationMonitorControl1.SetProgressBarText("Homing Instrument");
                else
                    operationMonitorControl1.SetProgressBarText("In Motion");

                if (Global.Instrument.Capabilities.HasMotion && !_moveEventArmed)
                {
                    Global.Instrument.MotionCompleteEvent += new StateChangeHandler(InstrumentControl_MotionCompleteEvent);
                    Global.Instrument.MotionStateChangeEvent += new VoidDelegate(InstrumentControl_MotionStateChangeEvent);
                    _moveEventArmed = true;
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Motion status change handler, run synchronously on the UI thread. An interlock bit
        /// forces Abort, and otherwise a not-safe-to-pause bit forces Pause. Each change is made
        /// only if the mode differs, and exceptions are ignored.
        /// </summary>
        private void InstrumentControl_MotionStateChangeEvent()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new VoidDelegate(InstrumentControl_MotionStateChangeEvent));
            }
            else
            {
                try
                {
                    if (this.Disposing) _ = this.Handle;
                    MotionStatus status = MotionStatus.Off;
                    {
                        status = Global.Instrument.MotionController.Status;
                        // Interlock is tested first, so it wins when both bits are set.
                        if ((status & MotionStatus.Interlock) == MotionStatus.Interlock && RunningMode != RunningMode.Abort)
                        {
                            RunningMode = RunningMode.Abort;
                        }
                        else if ((status & MotionStatus.PauseNotSafe) == MotionStatus.PauseNotSafe && RunningMode != RunningMode.Pause) //Instrument is not safe to move disable run button
                        {
                            RunningMode = RunningMode.Pause;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Motion complete handler, posted to the UI thread. When no method is running it returns
        /// to Idle and ends the manual move. It always refreshes the E220 panel and queues
        /// refreshes of the run panel and the motion tab. The state value is passed back unchanged.
        /// </summary>
        protected genericStepError InstrumentControl_MotionCompleteEvent(genericStepError stateChange)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StateChangeHandler(InstrumentControl_MotionCompleteEvent), new object[] { stateChange });
            }
            else
            {
                try
                {
                    if (!Global.Instrument.IsDisposing)
                    {
                        // During a method run the mode is left to the engine callbacks.
                        if (!Global.Instrument.MethodRunning)
                        {
                            RunningMode = RunningMode.Idle;
                            SetMoveButtons(true);
                            ReadyToRun(true);
                        }
                        statusPanelE220.UpdateStatus();
                        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateRunPanelThread), this);
                        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateMotionTabThread), this);
                    }
                }
                catch (Exception ex)
                {
                    Global.Logger.LogError("MotionCompleteEvent Exception: " + ex.Message);
                }
            }
            return stateChange;
        }

        /// <summary>
        /// Stops a manual move. It hides any message box, passes through Abort so listeners see the
        /// abort, stops the motion and returns to Idle. Readiness is recalculated only when no
        /// manual move is flagged.
        /// </summary>
        void AbortMotion()
        {            
            if (MessageBoxForm.Instance != null && MessageBoxForm.Instance.Visible)
                MessageBoxForm.Instance.Visible = false;
			if (RunningMode == RunningMode.InMotion || RunningMode == RunningMode.Pause)
                RunningMode = RunningMode.Abort;
            if (!_manualMove)
                ReadyToRun(false);
            Global.Instrument.StopMotion();
            RunningMode = RunningMode.Idle;
            operationMonitorControl1.SetProgressBarText("Move Aborted");
            Global.Logger.LogInfo("Abort motion");
        }

        /// <summary>
        /// Pauses a manual move, hiding any message box first.
        /// </summary>
        void PauseMotion()
        {
            if (MessageBoxForm.Instance != null && MessageBoxForm.Instance.Visible)
                MessageBoxForm.Instance.Visible = false;
            RunningMode = RunningMode.Pause;
            Global.Instrument.PauseMotion();
            Global.Logger.LogInfo("Pause Motion");
            operationMonitorControl1.SetProgressBarText("Pause Motion");
        }

        /// <summary>
        /// Resumes a paused manual move; the mode goes back to InMotion, not Run.
        /// </summary>
        void ResumeMotion()
        {
            if (MessageBoxForm.Instance != null && MessageBoxForm.Instance.Visible)
                MessageBoxForm.Instance.Visible = false;
            RunningMode = RunningMode.InMotion;
            Global.Instrument.ResumeMotion(ExecutionMode.Resume);
            operationMonitorControl1.SetProgressBarText("Resume Motion");
            Global.Logger.LogInfo("Resume Motion");
        }
        #endregion


        /// <summary>
        /// Toggles the degas pump. The switch image and the status display are updated from the new
        /// state before the command is sent. The DEGAS_IS_OFF bit is cleared when turning on and
        /// set when turning off, and turning off also disables Run. Errors are shown in a message
        /// box.
        /// </summary>
        private void pictureBoxDegasPumpSwitch_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the E220 panel allows pump control.
            if (!statusPanelE220.EnableDegasPump)
                return;
            try
            {
                bool degasPumpState = Global.Instrument.DegasPump;
                bool degasPumpNewState = !degasPumpState;
				InstrumentErrorNumber errorNumber = _instrument.LastInstrumentErrorCode;
                // The monitor thread is paused during the switch only if it was running, and is
                // restored afterwards.
                bool resumeMonitor = _instrument.MonitorInstrumentStatus && !_instrument.PauseMonitorThread;

                if (resumeMonitor) _instrument.PauseMonitorThread = true;
                if (degasPumpNewState)
                {
                    pictureBoxDegasPumpSwitch.BackgroundImage = TalvoTor.Properties.Resources.push_button_degas_pump_green;
                    pictureBoxDegasPumpSwitch.Tag = "ON";
                    errorNumber &= ~InstrumentErrorNumber.DEGAS_IS_OFF;
                }
                else
                {
                    pictureBoxDegasPumpSwitch.BackgroundImage = TalvoTor.Properties.Resources.push_button_degas_pump_red;
                    pictureBoxDegasPumpSwitch.Tag = "OFF";
                    errorNumber |= InstrumentErrorNumber.DEGAS_IS_OFF;
                    radButtonRun.Enabled = false;
                }
                pictureBoxDegasPumpSwitch.Invalidate(true);
                Application.DoEvents();
                statusPanelE220.DisplayStatus(errorNumber);

                // The ignore flag is cleared before the switch so the new pump state is not
                // ignored.
                Global.Instrument.IgnoreDegasPumpState = false;
                Global.Instrument.DegasPump = degasPumpNewState;

                if (resumeMonitor) _instrument.PauseMonitorThread = false;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Sonolab 7");
            }
        }

        /// <summary>
        /// Toggles the instrument light with a wait cursor, then redraws the status from the last
        /// error code.
        /// </summary>
        private void pictureBoxLightSwitch_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            Global.Instrument.InstrumentLight = !Global.Instrument.InstrumentLight;
            statusPanelE220.DisplayStatus(Global.Instrument.LastInstrumentErrorCode);
            this.Cursor = Cursors.Default;
        }
		#region Active Sample

		/// <summary>
		/// Engine sample-entry callback for plate instruments. It zeroes the step's elapsed time so
		/// the sample's plot starts at zero, and records the sample as current on the motion
		/// control, process step and plate. The sample is marked active, not treated and not
		/// aborted. Nothing happens without a current process step.
		/// </summary>
		genericStepError CurrentMethod_enterSample(StepState state, string description)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ScriptHandler(CurrentMethod_enterSample), new object[] { state, description });
			}
			else
			{
				try
				{
					ProcessRunStep runStep = methodPanel1.CurrentProcessRunStep;
					if (runStep != null)
					{
						elapsedTimeForEachStep_ = 0;
						_currentSample = description;
						plateMotionControl.ActiveSample = description;
						runStep.ActiveSample = description;
						runStep.SetSampleTreated(description, false);
						runStep.SetSampleAborted(description, false);
						runStep.SetSampleActive(description, true);
	                    plateControl.SetSampleTreated(description, false);
	                    plateControl.SetSampleAborted(description, false);
	                    plateControl.SetSampleActive(description, true);
						// The plate's active-sample thread is started here and stopped in
						// CurrentMethod_exitSample.
						plateControl.StartActiveSampleThread();
						plateControl.Invalidate(true);
						Application.DoEvents();
					}
				}
				catch (Exception ex)
				{
					Global.Logger.LogError("RunFullLayoutControl.CurrentMethod_enterSample() ", ex.Message);
				}
			}
			return StepError.NoError;
		}

		/// <summary>
		/// Engine sample-exit callback. It counts the sample as finished on the current process and
		/// clears its active state. The sample is marked completed when it has no occurrences left,
		/// otherwise treated. When every sample is finished the process stops running. All
		/// active-sample references are cleared at the end.
		/// </summary>
		genericStepError CurrentMethod_exitSample(StepState state, string description)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ScriptHandler(CurrentMethod_exitSample), new object[] { state, description });
			}
			else
			{
				try
				{
					methodPanel1.OnExitSample(description);
					ProcessRunStep stepRun = methodPanel1.CurrentProcessRunStep;
					if (stepRun != null)
					{
						plateControl.StopActiveSampleThread();
						// This count is what UpdateRunDisplay and ExitStep compare with the sample
						// count to end the process.
						stepRun.CompletedSamples++;
						stepRun.SetSampleActive(description, false);
	                    plateControl.SetSampleActive(description, false);

						int occur = methodPanel1.SampleTreatmentsLeft(description);
						int occurLeft = methodPanel1.SampleOccurancesLeft(description);
						// For example, a sample that still appears in a later process step shows
						// as treated, not completed.
						if (occurLeft <= 0)
						{
							stepRun.SetSampleCompleted(description, true);
                            plateControl.SetSampleCompleted(description, true);
						}
						else
						{
							stepRun.SetSampleTreated(description, true);
                            plateControl.SetSampleTreated(description, true);
						}

						if (stepRun.CompletedSamples == stepRun.Samples.Count)
							stepRun.Running = false;
						
						plateControl.Invalidate(true);
						plateMotionControl.ActiveSample = string.Empty;
						stepRun.ActiveSample = string.Empty;
						_currentSample = string.Empty;
					}
				}
				catch (Exception ex)
				{
					Global.Logger.LogError("RunFullLayoutControl.CurrentMethod_exitSample() ", ex.Message);
				}
			}
			return StepError.NoError;
		}

		/// <summary>
		/// On the first visit to the tab it marks the control initialised and refreshes the run
		/// panel; later visits do nothing.
		/// </summary>
		public void OnTabClick()
		{
			if (!Initialized)
			{
				Initialized = true;
				UpdateRunPanel();
			}
		}

		void UpdateRunPanelThread(System.Object statInfo)
		{
			UpdateRunPanel();
		}

		/// <summary>
		/// Motion start handler; the run panel refresh is queued to the thread pool and reposts
		/// itself to the UI thread.
		/// </summary>
		void InstrumentControl_MotionStartedEvent()
		{
			if (this.InvokeRequired)
				this.BeginInvoke(new VoidDelegate(InstrumentControl_MotionStartedEvent));
			else
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateRunPanelThread), this);
			}
		}

		/// <summary>
		/// Thread pool entry that refreshes the maintenance panel's motion tab.
		/// </summary>
		void UpdateMotionTabThread(System.Object statInfo)
		{
			SystemMaintainPanel.Instance.UpdateMotionTab();
		}
		#endregion

		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Builds the E220 status panel with the degas and light picture boxes as its switches and
		/// automatic refresh off; InstrumentModel turns refresh on for E and LE models.
		/// </summary>
		void InitializeStatusPanelE220()
		{
			statusPanelE220 = new StatusPanel();
			statusPanelE220.Dock = DockStyle.Fill;

			statusPanelE220.EnableDegasPump = true;
			statusPanelE220.Font = new System.Drawing.Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			statusPanelE220.Location = new Point(0, 100);
			statusPanelE220.Margin = new Padding(0, 2, 4, 4);
			statusPanelE220.Name = "statusPanelE220";
			statusPanelE220.Size = new Size(280, 274);
			statusPanelE220.TabIndex = 1;
			statusPanelE220.LightSwitch = pictureBoxLightSwitch;
			statusPanelE220.DegasPumpSwitch = pictureBoxDegasPumpSwitch;
			statusPanelE220.AutoUpdateStatus = false;
		}

        #region Controls
        /// <summary>
        /// Child controls of the run screen; UpdateRunPanelLayout moves the two status panels in
        /// and out of tableLayoutPanel5.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MethodPanel methodPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private Telerik.WinControls.UI.RadButton radButtonRun;
        private StatusPanel statusPanel;
        private StatusPanel statusPanelE220;
        private Telerik.WinControls.UI.RadButton radButtonPause;
        private Telerik.WinControls.UI.RadLabel radLabelNoMethods;
        private Telerik.WinControls.UI.RadPanel radPanelPreviousMethods;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Telerik.WinControls.UI.RadPanel radPanelPlateControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private PlateMotionControl plateMotionControl;
        private AnimationControl sonolabAnimationControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.PictureBox pictureBoxDegasPumpSwitch;
        private System.Windows.Forms.PictureBox pictureBoxLightSwitch;
        private PlateControl plateControl;
        private OperationMonitorControl operationMonitorControl1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        #endregion
    }
}
