/*
 * Defines a script step that holds four treatment settings (intensity, duty factor, cycles per
 * burst and duration in seconds) and runs them on a static instrument. A step can be built from a
 * LabViewCell, another Treatment, explicit values or parsed text. Run copies the settings to the
 * instrument and starts acoustics through StartTreatment. It then polls every TreatmentSampleRate
 * milliseconds, publishing readings through the static Feedback object and the TreatmentUpdate
 * event, until Duration seconds of unpaused time have passed. On a pause, AutoClearErrors and its
 * per-kind consecutive error counters decide whether an instrument error is cleared and the run
 * resumes by itself. One static WinForms tab page, built by the first Init call, is shared by all
 * instances, and Edit reads its controls back into the step.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using BitFactory.Logging;
using Utilities;
using WelriNia;

using ScriptEngine;

namespace TalvoTor
{

    /// <summary>
    /// Implements TaldarixInitializer, so a Treatment can itself be the initializer passed to
    /// Create, which then copies it.
    /// </summary>
    public class Treatment : TreatmentStep, TaldarixInitializer
    {
        /// <summary>
        /// Shared by every instance and reused on each sample: Run overwrites its fields and passes
        /// the same object to TreatmentUpdate, so a subscriber that keeps the reference sees it
        /// change on the next sample.
        /// </summary>
        public static TreatmentFeedback Feedback = new TreatmentFeedback();
        /// <summary>
        /// Static event raised from Run once per sample. The accessors are marked Synchronized,
        /// which for static members locks on the type, so concurrent subscribe and unsubscribe
        /// calls cannot drop a handler.
        /// </summary>
        public static event TreatmentRuntimeHandler TreatmentUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _treatmentUpdate = (TreatmentRuntimeHandler)Delegate.Combine(_treatmentUpdate, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _treatmentUpdate = (TreatmentRuntimeHandler)Delegate.Remove(_treatmentUpdate, value); }
        }
        public static bool SimulateInstrument = false;
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Run uses this value as its polling interval in milliseconds, so the default 250.0 reads
        /// the instrument about four times a second.
        /// </summary>
        public static double TreatmentSampleRate { get { return _treatmentSampleRate; } set { _treatmentSampleRate = value; } }

        protected static double _treatmentSampleRate = 250.0;
        private string _name;
        private static TreatmentRuntimeHandler _treatmentUpdate;
        /// <summary>
        /// Consecutive error counts by kind. AutoClearErrors raises them and resets each to zero
        /// when it reaches its limit, and ClearErrorCounters zeroes them all in PreRun.
        /// </summary>
        protected int _consecutiveWatchdogErrors;
        protected int _consecutiveHeartbeatErrors;
        protected int _consecutiveRFCommErrors;
        /// <summary>
        /// True once StartTreatment has turned acoustics on for this step. PauseAction and
        /// ResumeAction only restart acoustics when it is set, and Run and PostRun clear it.
        /// </summary>
        protected bool _treatmentActive;
        protected DateTime _lastWatchdogError;
        protected DateTime _lastHeartbeatError;
        protected DateTime _lastRFCommError;

        /// <summary>
        /// Controls for the edit tab, created once by the first Init call and shared by every
        /// Treatment. Edit therefore reads whatever values these controls currently hold, not
        /// values belonging to one instance.
        /// </summary>
        private static TabPage TreatmentEditPage = null;
        private static NumericUpDown TreatmentDuration = null;
        private static Label TreatmentDurationLabel = null;
        private static NumericUpDown IntensityValue = null;
        private static Label IntensityLabel = null;
        private static NumericUpDown DutyFactorValue = null;
        private static Label DutyFactorLabel = null;
        private static NumericUpDown CyclesPerBurstValue = null;
        private static Label CyclesPerBurstLabel = null;

        // Constructors
        public Treatment(LabViewCell lvCell) : base("Treatment")
        {
            // Copies the four settings from the cell; Name is left null.
            Intensity = lvCell.Intensity;
            DutyFactor = lvCell.Duty;
            CyclesPerBurst = (UInt32)lvCell.Cycles;
            Duration = lvCell.Time;
            Init();
        }

        public Treatment(Treatment treat) : base("Treatment")
        {
            // Copy constructor used by Create when the initializer is another Treatment. The new
            // object starts with zero error counters, and Init clears its active flag.
            Name = treat.Name;
            Intensity = treat.Intensity;
            DutyFactor = treat.DutyFactor;
            CyclesPerBurst = treat.CyclesPerBurst;
            Duration = treat.Duration;
            Init();
        }

        public Treatment(string name, double intensity, double dutyFactor, UInt32 cyclesPerBurst, double duration) : base("Treatment")
        {
            Name = name;
            Intensity = intensity;
            DutyFactor = dutyFactor;
            CyclesPerBurst = cyclesPerBurst;
            Duration = duration;
            Init();
        }

        public Treatment() : base("Treatment")
        {
            // Defaults: 50.0 / 500.0 evaluates to a duty factor of 0.1, with fifty cycles per
            // burst and one second of duration.
            Name = null;
            Intensity = 1.0;
            DutyFactor = 50.0 / 500.0;
            CyclesPerBurst = 50;
            Duration = 1.0;
            Init();
        }

        public void Init()
        {
            // Runs from every constructor. It sets the command token that Parse and Display use
            // and the step family, recreates Feedback if it was set to null, and marks the
            // treatment inactive.
            _cmd = "Treatment";
            Family = StepFamily.TreatmentStep;

            if (Feedback == null) Feedback = new TreatmentFeedback();
            _treatmentActive = false;

            // The edit page is static, so only the first Init builds it; later instances return
            // here and share the same controls.
            if (TreatmentEditPage != null)
                return;

            TreatmentEditPage = new TabPage();
            IntensityValue = new NumericUpDown();
            IntensityLabel = new Label();
            DutyFactorValue = new NumericUpDown();
            DutyFactorLabel = new Label();
            CyclesPerBurstValue = new NumericUpDown();
            CyclesPerBurstLabel = new Label();
            TreatmentDuration = new NumericUpDown();
            TreatmentDurationLabel = new Label();
            // Layout is suspended and the numeric controls are put into initialization mode so the
            // settings below apply together. ResumeLayout and EndInit at the end of the method
            // undo this.
            TreatmentEditPage.SuspendLayout();

            ((System.ComponentModel.ISupportInitialize)(IntensityValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(DutyFactorValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(CyclesPerBurstValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(TreatmentDuration)).BeginInit();

            TreatmentEditPage.Controls.Add(IntensityValue);
            TreatmentEditPage.Controls.Add(IntensityLabel);
            TreatmentEditPage.Controls.Add(DutyFactorValue);
            TreatmentEditPage.Controls.Add(DutyFactorLabel);
            TreatmentEditPage.Controls.Add(CyclesPerBurstValue);
            TreatmentEditPage.Controls.Add(CyclesPerBurstLabel);
            TreatmentEditPage.Controls.Add(TreatmentDuration);
            TreatmentEditPage.Controls.Add(TreatmentDurationLabel);

            TreatmentEditPage.Location = new System.Drawing.Point(4, 22);
            TreatmentEditPage.Name = "TreatmentEditPage";
            TreatmentEditPage.Size = new System.Drawing.Size(361, 201);
            TreatmentEditPage.TabIndex = 3;
            TreatmentEditPage.Text = "Treatment";
            TreatmentEditPage.UseVisualStyleBackColor = true;
            // 
            // IntensityValue
            // 
            IntensityValue.DecimalPlaces = 1;
            // Decimal built from its four-int form. The first three ints are the 96-bit integer,
            // and bits 16 to 23 of the last hold the scale, so {1,0,0,65536} is 1 with scale 1, an
            // increment of 0.1.
            IntensityValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            IntensityValue.Location = new System.Drawing.Point(147, 73);
            // Intensity range: the maximum is 10 with scale 0. The minimum {5,0,0,131072} has
            // scale 2 (131072 is 2 shifted left by 16), giving 0.05, which is also the starting
            // value.
            IntensityValue.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            IntensityValue.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            IntensityValue.Name = "IntensityValue";
            IntensityValue.Size = new System.Drawing.Size(120, 20);
            IntensityValue.TabIndex = 7;
            IntensityValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            IntensityValue.Value = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            // 
            // IntensityLabel
            // 
            IntensityLabel.AutoSize = true;
            IntensityLabel.Location = new System.Drawing.Point(27, 75);
            IntensityLabel.Name = "IntensityLabel";
            IntensityLabel.Size = new System.Drawing.Size(46, 13);
            IntensityLabel.TabIndex = 6;
            IntensityLabel.Text = "Intensity";
            // 
            // DutyFactorValue
            // 
            DutyFactorValue.DecimalPlaces = 1;
            // Duty factor moves in steps of 0.1 between 0.1 and 50 and starts at 0.1. Edit copies
            // the shown number into DutyFactor unchanged.
            DutyFactorValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            DutyFactorValue.Location = new System.Drawing.Point(147, 106);
            DutyFactorValue.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            DutyFactorValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            DutyFactorValue.Name = "DutyFactor";
            DutyFactorValue.Size = new System.Drawing.Size(120, 20);
            DutyFactorValue.TabIndex = 5;
            DutyFactorValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            DutyFactorValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // DutyFactorLabel
            // 
            DutyFactorLabel.AutoSize = true;
            DutyFactorLabel.Location = new System.Drawing.Point(27, 108);
            DutyFactorLabel.Name = "DutyFactorLabel";
            DutyFactorLabel.Size = new System.Drawing.Size(76, 13);
            DutyFactorLabel.TabIndex = 4;
            DutyFactorLabel.Text = "DutyFactor (%)";
            // 
            // CyclesPerBurstValue
            // 
            CyclesPerBurstValue.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // Cycles per burst move in steps of 50, from 50 up to 65000, with no decimal places,
            // so Convert.ToUInt32 in Edit gets a whole number.
            CyclesPerBurstValue.Location = new System.Drawing.Point(147, 141);
            CyclesPerBurstValue.Maximum = new decimal(new int[] {
            65000,
            0,
            0,
            0});
            CyclesPerBurstValue.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            CyclesPerBurstValue.Name = "CyclesPerBurst";
            CyclesPerBurstValue.Size = new System.Drawing.Size(120, 20);
            CyclesPerBurstValue.TabIndex = 3;
            CyclesPerBurstValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            CyclesPerBurstValue.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // CyclesPerBurstLabel
            // 
            CyclesPerBurstLabel.AutoSize = true;
            CyclesPerBurstLabel.Location = new System.Drawing.Point(27, 143);
            CyclesPerBurstLabel.Name = "CyclesPerBurstLabel";
            CyclesPerBurstLabel.Size = new System.Drawing.Size(84, 13);
            CyclesPerBurstLabel.TabIndex = 2;
            CyclesPerBurstLabel.Text = "Cycles Per Burst";
            // 
            // TreatmentDuration
            // 
            TreatmentDuration.Location = new System.Drawing.Point(147, 42);
            // Duration sets no minimum, so the NumericUpDown default of 0 applies. It steps by
            // whole seconds up to a maximum of 3600.
            TreatmentDuration.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            TreatmentDuration.Name = "TreatmentDuration";
            TreatmentDuration.Size = new System.Drawing.Size(120, 20);
            TreatmentDuration.TabIndex = 1;
            TreatmentDuration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // TreatmentDurationLabel
            // 
            TreatmentDurationLabel.AutoSize = true;
            TreatmentDurationLabel.Location = new System.Drawing.Point(27, 44);
            TreatmentDurationLabel.Name = "TreatmentDurationLabel";
            TreatmentDurationLabel.Size = new System.Drawing.Size(73, 13);
            TreatmentDurationLabel.TabIndex = 0;
            TreatmentDurationLabel.Text = "Duration (sec)";
            TreatmentEditPage.ResumeLayout(false);
            TreatmentEditPage.PerformLayout();

            ((System.ComponentModel.ISupportInitialize)(IntensityValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(DutyFactorValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(CyclesPerBurstValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(TreatmentDuration)).EndInit();
        }

        public virtual Object Create(string name, TaldarixInitializer initValue)
        {
            // The name is ignored and the initializer overload does the work, so this can also
            // return null for an unsupported initializer.
            return Create(initValue);
        }

        public override ScriptStep Create(TaldarixInitializer initValue)     // supports TaldarixInitializer interface.
        {
            // Matches on the runtime type's full name, so only exact TalvoTor.LabViewCell or
            // TalvoTor.Treatment objects are copied. A subclass of either has a different name and
            // gets null.
            if (initValue.GetType().ToString() == "TalvoTor.LabViewCell")
            {
                return new Treatment(initValue as LabViewCell);
            }
            else if (initValue.GetType().ToString() == "TalvoTor.Treatment")
            {
                return new Treatment(initValue as Treatment);
            }
            else
            {
                return null;
            }
        }

        public override ScriptStep Create(string Name)  // returns ScriptStep instance
        {
            // A step created by name has zero duration. Run still turns acoustics on and then off,
            // but its sampling loop never executes until Duration is changed.
            return new Treatment(Name, 1.0, 1.0, 50, 0.0);
        }

        public override genericStepError PreRun(StepMode mode)
        {
            genericStepError rv = StepError.NoError;

            _logger.LogInfo("                            ---");
            _logger.LogInfo("Prepare for Execution of a script with a treatment");
            _logger.LogInfo("This should check instrument status, bath temperature, etc");
            _logger.LogInfo("And Fail it if it is not safe to run the method");
            _logger.LogInfo("                            ---");

            // Counters and the active flag are reset before each run. If the instrument is not
            // safe to run, its last error is returned and cleared, so the next attempt starts
            // without it.
            ClearErrorCounters();
            _treatmentActive = false;

            if (!theInstrument.SafeToEnableRun)
            {
                rv = theInstrument.LastInstrumentError;
                _logger.LogError("Treatment Pre-run Error " + rv.ErrorNumber);
                theInstrument.ClearError();
                return rv;
            }
            else
                return StepError.NoError;
        }

        public override void PostRun(StepMode mode)
        {
            _logger.LogInfo("                            ---");
            _logger.LogInfo("Cleanup After Execution of a script with a treatment");
            _logger.LogInfo("This should check for any post-treatment errors");
            _logger.LogInfo("                            ---");
            // Only the active flag is cleared here; Run itself switches acoustics off before it
            // returns.
            _treatmentActive = false;
        }

        public override string Display(StepFormat format)
        {
            string step = base.Display(format);

            // Appends text such as Treatment(1,0.1,50,1) to the base output. The values follow the
            // token order Parse reads: intensity, duty factor, cycles per burst, duration.
            step += _cmd + "(" + Intensity + "," + DutyFactor + "," + CyclesPerBurst + "," + Duration + ")\n";

            return step;
        }

        public override uint Edit()
        {
            uint rv = 0;
            // Copies the shared edit-tab controls into this step and always returns 0. Because the
            // controls are static, they hold the values last entered for any Treatment.
            decimal value = IntensityValue.Value;

            Intensity = Convert.ToDouble(value);
            value = DutyFactorValue.Value;
            DutyFactor = Convert.ToDouble(value);
            value = CyclesPerBurstValue.Value;
            CyclesPerBurst = Convert.ToUInt32(value);
            value = TreatmentDuration.Value;
            Duration = Convert.ToDouble(value);

            rv = 0;
            return rv;
        }

        public override TabPage editTab()
        {
            TabPage rv;
            // Returns the single static page built by Init, the same object for every Treatment.
            rv = TreatmentEditPage;
            return rv;
        }

        public override genericStepError Parse(string text, TextReader input)
        {
            genericStepError rv = StepError.ParseError;

            // The base parser fills tokens. This override then requires the first token to equal
            // the command name and at least four values after it, otherwise it reports a parse
            // error.
            rv = base.Parse(text, input);

            if (rv == StepError.NoError)
            {
                if (tokens[0] == _cmd && tokens.Length >= 5)
                {
                    Intensity = Convert.ToDouble(tokens[1]);
                    DutyFactor = Convert.ToDouble(tokens[2]);
                    CyclesPerBurst = Convert.ToUInt32(tokens[3]);
                    Duration = Convert.ToDouble(tokens[4]);
                }
                else
                    rv = StepError.ParseError;
            }
            return rv;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AutoClearErrors()
        {
            bool repeatEligible = false;
            int ErrorNum;

            // Reads the RF board error number once and checks it against three error kinds. For
            // each kind found, it raises that kind's count and, while the count is below the
            // instrument's limit, clears the error and allows an automatic resume. At the limit,
            // the counter returns to zero and that kind allows no resume. Example: with a limit of
            // 3, watchdog errors one and two are cleared, and the third is logged as exceeding the
            // limit.
            ErrorNum = theInstrument.RfBoardErrorNumber;

            // Watchdog and RF overflow are tested as bit flags and share one counter. Heartbeat
            // and communication below must equal the whole error number, so they are not counted
            // when combined with other bits.
            if (((ErrorNum & (int)InstrumentErrorNumber.ERR_WD) == (int)InstrumentErrorNumber.ERR_WD) ||
                ((ErrorNum & (int)InstrumentErrorNumber.ERR_RFOVF) == (int)InstrumentErrorNumber.ERR_RFOVF))
            {
                _consecutiveWatchdogErrors++;
                if (_consecutiveWatchdogErrors < theInstrument.MaxConsecutiveWatchdogErrors)
                {
                    theInstrument.ClearError();
                    repeatEligible = true;
                    _logger.LogError("Received " + _consecutiveWatchdogErrors + " Watchdog errors. Allow " + theInstrument.MaxConsecutiveWatchdogErrors);
                }
                else
                {
                    _logger.LogError("Exceeded maximum number of consecutive Watchdog Errors(" + theInstrument.MaxConsecutiveWatchdogErrors + ")");
                    _consecutiveWatchdogErrors = 0;
                }
            }

            if (ErrorNum == (int)InstrumentErrorNumber.ERR_HTBT)
            {
                _consecutiveHeartbeatErrors++;
                if (_consecutiveHeartbeatErrors < theInstrument.MaxConsecutiveHeartbeatErrors)
                {
                    theInstrument.ClearError();
                    repeatEligible = true;
                    _logger.LogError("Received " + _consecutiveHeartbeatErrors + " Heartbeat errors. Allow " + theInstrument.MaxConsecutiveHeartbeatErrors);
                }
                else
                {
                    _logger.LogError("Exceeded maximum number of consecutive Heartbeat Errors(" + theInstrument.MaxConsecutiveHeartbeatErrors + ")");
                    _consecutiveHeartbeatErrors = 0;
                }
            }

            if (ErrorNum == (int)InstrumentErrorNumber.ERR_COMM)
            {
                _consecutiveRFCommErrors++;
                if (_consecutiveRFCommErrors < theInstrument.MaxConsecutiveRFCommErrors)
                {
                    theInstrument.ClearError();
                    repeatEligible = true;
                    _logger.LogError("Received " + _consecutiveRFCommErrors + " RF Communication errors. Allow " + theInstrument.MaxConsecutiveRFCommErrors);
                }
                else
                {
                    _logger.LogError("Exceeded maximum number of consecutive RF Communication Errors(" + theInstrument.MaxConsecutiveRFCommErrors + ")");
                    _consecutiveRFCommErrors = 0;
                }
            }
            // True if any of the three checks cleared an error. Counters are not reset on success,
            // so they only return to zero at their limit or through ClearErrorCounters.
            return repeatEligible;
        }

        public void ClearErrorCounters()
        {
            _consecutiveWatchdogErrors = 0;
            _consecutiveHeartbeatErrors = 0;
            _consecutiveRFCommErrors = 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SetInstrumentControl(JalreNo instrument)
        {
            // The argument is cast to InstrumentControl, so an instrument of any other type throws
            // InvalidCastException. Otherwise the method returns true.
            theInstrument = (InstrumentControl)instrument;
            return true;
        }

        protected override genericStepError PauseAction()   // This PauseAction is for pausetime <= 0
        {
            // Works out whether the pause can end by itself. A supervisor timeout or an unsafe
            // instrument takes the instrument's last error and lets AutoClearErrors decide, then
            // clears the error either way. A pressor error always blocks auto-resume, even when
            // the first check allowed it. On auto-resume, the pause and recoverable error are
            // cleared and acoustics restart if the treatment was active; otherwise acoustics are
            // switched off. In both cases the parent is paused and its result is combined in with
            // the + operator.
            genericStepError rv = StepError.NoError;
            genericStepError ge;
            bool repeatEligible = false;

            _logger.LogStatus("Pause Method " + theInstrument.CurrentMethod.Name);
            if (!Pause)
                Pause = true;

            // Determine if the pause was caused by consecutive errors
            ge = theInstrument.LastInstrumentError;
            InstrumentErrorNumber ErrorNum = (InstrumentErrorNumber)ge.ErrorNumber;

            if (((ErrorNum & InstrumentErrorNumber.ERR_SupervisorTimeout) == InstrumentErrorNumber.ERR_SupervisorTimeout) ||
                 (!theInstrument.SafeToRun))
            {
                rv = ge;
                if (AutoClearErrors())
                    repeatEligible = true;

                theInstrument.ClearError();
            }
            if ((ErrorNum & InstrumentErrorNumber.ERR_PRESSOR) == InstrumentErrorNumber.ERR_PRESSOR)
            {
                rv = ge;
                theInstrument.ClearError();
                repeatEligible = false;
            }

            if (repeatEligible)
            {
                _logger.LogStatus("Auto Resume Method " + theInstrument.CurrentMethod.Name);
                Pause = false;
                _recoverableError = null;
                rv = StepError.NoError;

                if (_treatmentActive)
                    ResumeAction();
            }
            else
                theInstrument.AcousticsOn = false;

            rv = rv + PauseParent();

            return rv;
        }

        protected override genericStepError WhilePausedAction()
        {
            genericStepError rv = base.WhilePausedAction();
            // After the base wait, the step counts as active only if it is neither paused nor
            // aborted. ResumeAction uses this flag to decide whether to restart acoustics.
            _treatmentActive = !Pause && !Abort;
            return rv;
        }

        protected override genericStepError ResumeAction()
        {
            genericStepError rv = StepError.NoError;

            // The parent is resumed before acoustics restart. A result from StartTreatment
            // replaces the parent's result, and any error clears the active flag.
            rv = rv + ResumeParent();

            if (_treatmentActive)
                rv = StartTreatment();   // set _treatmentActive = true on success, false on failure

            _logger.LogStatus("Resume Method " + theInstrument.CurrentMethod.Name);
            if (rv != StepError.NoError)
            {
                _logger.LogStatus(rv.Message);
                _treatmentActive = false;
            }
            return rv;
        }

        /// <summary>
        /// Sends the step's settings to the instrument and keeps acoustics on for Duration seconds,
        /// not counting time paused. Every TreatmentSampleRate ms the instrument's run-time values
        /// are read and passed to TreatmentUpdate, the method's checks may pause or abort the run,
        /// and acoustics are started again after a resume. Acoustics are off at the end.
        /// </summary>
        public override genericStepError Run(StepMode mode)
        {
            // Settings reach the instrument before acoustics start, so StartTreatment runs with
            // this step's values.
            theInstrument.Intensity = Intensity;
            theInstrument.DutyFactor = DutyFactor;
            theInstrument.CyclesPerBurst = CyclesPerBurst;
            theInstrument.Duration = Duration;

            // Elapsed time is measured from here, minus _pauseElapsed, so time spent paused does
            // not count toward Duration.
            DateTime start = DateTime.Now;
            _stepElapsedTime = 0;
            PauseInit();
            genericStepError rv = StartTreatment();
            while (rv == StepError.NoError && _stepElapsedTime < Duration)
            {
                // Sleeps one sample period, shortened for the last sample and never less than 1
                // ms. Example: Duration 1.0 s with 0.9 s elapsed gives min(250, 100) = 100 ms. A
                // remaining 0.0004 s gives 0.4, which is raised to 1.
                Thread.Sleep((int)Math.Max(1, Math.Min(_treatmentSampleRate, (Duration - _stepElapsedTime) * 1000)));
                theInstrument.IssueRTCommand();
                Feedback.Time = DateTime.Now;
                Feedback.Power = theInstrument.Power;
                Feedback.BathTemperature = theInstrument.BathTemperature;
                Feedback.Status = (uint)theInstrument.LastErrorCodeNumber;
                // Handlers run synchronously on this thread, so a slow subscriber lengthens every
                // sample interval.
                if (_treatmentUpdate != null) _treatmentUpdate(Feedback);

                // CheckPoint and CheckForPauseOrAbort let the script pause or stop the step. If no
                // error comes back but acoustics read as off, they are started again, as after a
                // resume or an instrument-side stop.
                CheckPoint(this);
                rv = CheckForPauseOrAbort();
                if (rv == StepError.NoError && !theInstrument.AcousticsOn)
                    rv = StartTreatment();
                _stepElapsedTime = (DateTime.Now - start - (TimeSpan)_pauseElapsed).TotalSeconds;
                // Progress is only reported when the parent is a ScriptContainer; other parents
                // receive none.
                ScriptContainer container = _parent as ScriptContainer;
                if (container != null)
                    container.raiseElapsedTime(_stepElapsedTime);
            }
            // Acoustics are switched off whenever the loop ends, whether Duration elapsed or an
            // error or abort stopped it.
            theInstrument.AcousticsOn = false;
            _treatmentActive = false;
            return rv;
        }

        protected genericStepError StartTreatment()
        {
            // Turns acoustics on, waits 50 ms and reads the state back. While it stays off, the
            // error is logged, the step is paused, and CheckForPauseOrAbort waits until the pause
            // clears. Any error from that wait is returned at once; otherwise acoustics are
            // requested again. On success, _treatmentActive is set.
            genericStepError rv = StepError.NoError;
            theInstrument.AcousticsOn = true;
            Thread.Sleep(50);
            while (!theInstrument.AcousticsOn)
            {
                genericStepError ge = theInstrument.InstrumentError;
                _logger.LogError("Unable to turn Acoustics on! Error Code " + Convert.ToString(ge.ErrorNumber));
                _logger.LogError("Error message " + ge.Message);
                // An unsafe instrument error always overwrites the recoverable error. Otherwise it
                // is only filled, with AcousticsFail, when none is already set.
                if (!theInstrument.IsSafeToRun((InstrumentErrorNumber)ge.ErrorNumber))
                    _recoverableError = ge;

                if (_recoverableError == null)
                    _recoverableError = TreatmentStepError.AcousticsFail;

                if (!Pause) Pause = true;

                rv = CheckForPauseOrAbort(); // remains in loop until pause is clear
                if (rv != StepError.NoError)
                    return rv;

                _treatmentActive = false;
                theInstrument.AcousticsOn = true;
            }
            string acousticsStatus;
            if (theInstrument.AcousticsOn)
                acousticsStatus = "On";
            else
                acousticsStatus = "Off";
            _logger.LogStatus("StartTreatement: Acoustics are " + acousticsStatus);

            // If the final read still reports acoustics off, the stored recoverable error is
            // returned instead of NoError.
            if (!theInstrument.AcousticsOn) rv = _recoverableError;
            else _treatmentActive = true;

            if (theInstrument.SimulateInstrument) Thread.Sleep(50);
            return rv;
        }
    }
}
