/*
 * Lets the operator edit one treatment step's peak power, duty factor, cycles per burst and
 * duration, each held in a spin editor paired with a slider, and keeps peak power times duty
 * factor under the average incident power limit. Init copies instrument limits from Capabilities
 * into the _minPIP, _maxPIP, _minAIP and _maxAIP fields and into the editor ranges, then rebuilds
 * the slider scales and their value labels. The SetMin and SetMax methods can later narrow those
 * fields and rebuild the matching scale. Spin editor changes run through ValidatePeakPowerValue or
 * ValidateDutyFactorValue, which may lower the edited value, resync the slider and refresh the
 * average power display, while slider scrolls write back into the editors. SetObject loads a step
 * into the editors, and GetObject or ApplyValues copy the editor values into a new or existing
 * TreatmentRunStep, gated by the Apply flags.
 */
using System;
using System.Collections.Generic;
using BitFactory.Logging;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using Utilities;
using System.Drawing;
using System.Diagnostics;
using Utilities.CustomerControls;

namespace TalvoTor
{
    public partial class TreatmentSettingsPanel : RunStepSettingsPanel
    {
        /// <summary>
        /// Takes no parameters, so subscribers learn only that some setting changed and must read
        /// the properties back to get the values.
        /// </summary>
        public delegate void ValueChangedHandler();

        /// <summary>
        /// Raised after every handled slider scroll or spin edit, except a peak power scroll that
        /// leaves the value unchanged. It is always raised on the UI thread because each handler
        /// first re-posts itself there.
        /// </summary>
        public event ValueChangedHandler ValueChanged;

        private bool _samePeakPower = true;
        private bool _sameDutyFactor = true;
        private bool _sameCyclesPerBurst = true;
        private bool _sameDuration = true;

        List<TreatmentRunStep> _selectedTreatmentSteps = new List<TreatmentRunStep>();
        private string _dashes = "###";

        /// <summary>
        /// Copied into each step by GetObject and ApplyValues, and a false flag leaves that step
        /// field unwritten. Both methods call UpdateApplyProperties first, so its result, not the
        /// constructor's true defaults, decides what is written.
        /// </summary>
        public bool ApplyPeakPower { get; set; }
        public bool ApplyDutyFactor { get; set; }
        public bool ApplyCyclesPerBurst { get; set; }
        public bool ApplyDuration { get; set; }

        /// <summary>
        /// Limits used before Init runs or when reading Capabilities throws. Init replaces all
        /// four, and SetMaxPIP and its siblings can narrow them afterwards. The peak values set the
        /// peak power editor and slider range, and _maxAIP caps peak power times duty factor.
        /// </summary>
        private double _maxPIP = 500;
        private double _minPIP = 2.5;
        private double _maxAIP = 250;
        private double _minAIP = 0;

        public TreatmentSettingsPanel()
        {
            InitializeComponent();

            // Set through the properties rather than the editors directly, so each starting value
            // passes through Global.ClampSpinEditorValue.
            PeakPower = 2.5M;
            DutyFactor = 0.1M;
            CyclesPerBurst = 50;
            Duration = 1;

            this.ApplyPeakPower = true;
            this.ApplyDutyFactor = true;
            this.ApplyCyclesPerBurst = true;
            this.ApplyDuration = true;
        }

        public override void Init()
        {
            // Returns before touching Capabilities so the designer can host the panel; the
            // constructor defaults then stay in place.
            if (this.DesignMode || HelpUtility.DesignMode)
                return;

            // The fields must be filled before SetPowerMeterLabels and SetAveragePowerRange, which
            // read them. SetCyclesPerBurstLabels reads Capabilities directly instead.
            try
            {
                _maxPIP = this.Capabilities.MaxPeakIncidentPower;
                _minPIP = this.Capabilities.MinPeakIncidentPower;

                _maxAIP = this.Capabilities.MaxAverageIncidentPower;
                _minAIP = this.Capabilities.MinAverageIncidentPower;
                
                this.radSpinEditorDutyFactor.Maximum = (decimal)this.Capabilities.MaxDutyFactor;
                this.radSpinEditorDutyFactor.Minimum = (decimal)this.Capabilities.MinDutyFactor;

                SetCyclesPerBurstLabels();
                SetPowerMeterLabels();
                SetAveragePowerRange();
            }
            catch (Exception e)
            {
                // Any failure is shown to the operator and the remaining steps are skipped. Limits
                // already copied stay, while the later scales keep their previous state.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// When capabilities are known, a value outside the instrument's peak power range is
        /// ignored without notice, but the scale is still rebuilt. Without capabilities any value
        /// is accepted. Example with an instrument range of 2.5 to 500: SetMaxPIP(600) keeps the
        /// old maximum, while SetMaxPIP(300) shrinks the editor and slider to 300.
        /// </summary>
        public void SetMaxPIP(double value)
        {
            if(_caps != null)
            {
                if (value >= _caps.MinPeakIncidentPower && value <= _caps.MaxPeakIncidentPower)
                    _maxPIP = value;
            }
            else
                _maxPIP = value;
            
            SetPowerMeterLabels();
        }

        public void SetMinPIP(double value)
        {
            if (_caps != null)
            {
                if (value >= _caps.MinPeakIncidentPower && value <= _caps.MaxPeakIncidentPower)
                    _minPIP = value;
            }
            else
                _minPIP = value;

            SetPowerMeterLabels();
        }

        /// <summary>
        /// Uses the same acceptance rule as SetMaxPIP, checked against the average power range. The
        /// new limit rebuilds the average power scale and becomes the cap in both Validate methods
        /// on the next edit.
        /// </summary>
        public void SetMaxAIP(double value)
        {
            if (_caps != null)
            {
                if (value >= _caps.MinAverageIncidentPower && value <= _caps.MaxAverageIncidentPower)
                    _maxAIP = value;
            }
            else
                _maxAIP = value;

            SetAveragePowerRange();
        }

        public void SetMinAIP(double value)
        {
            if (_caps != null)
            {
                if (value >= _caps.MinAverageIncidentPower && value <= _caps.MaxAverageIncidentPower)
                    _minAIP = value;
            }
            else
                _minAIP = value;

            SetAveragePowerRange();
        }

     

        /// <summary>
        /// The editor limits follow the fields. The slider, however, always starts at 0 and its
        /// maximum is truncated to a whole number, so a 2.5 minimum shows only in the editor.
        /// </summary>
        private void SetPowerMeterLabels()
        {
            this.radSpinEditorPeakPower.Maximum = (decimal) _maxPIP;
            this.radSpinEditorPeakPower.Minimum = (decimal) _minPIP;

            this.trackBarPeakPower.Maximum = (int) this.radSpinEditorPeakPower.Maximum;
            this.trackBarPeakPower.Minimum = 0;
            // Integer division. Example with maximum 500: ticks are first set every 25 and
            // labelDelta is 50. Because twice labelDelta, 100, differs from 25, the ticks become
            // every 10, and the labels read 0, 50, 100 up to 500.
            this.trackBarPeakPower.TickFrequency = this.trackBarPeakPower.Maximum / 20;

            double labelDelta = this.trackBarPeakPower.Maximum / 10.0;
            if ((labelDelta * 2) != this.trackBarPeakPower.TickFrequency)
            {
                this.trackBarPeakPower.TickFrequency = this.trackBarPeakPower.Maximum / 50;
            }

            // Eleven labels mark tenths of the slider maximum using default double formatting, so
            // a maximum of 333 gives labels of 33.3, 66.6 and so on.
            this.lblPower1.Text = "0";

            this.lblPower2.Text = labelDelta.ToString();
            this.lblPower3.Text = (2.0 * labelDelta).ToString();
            this.lblPower4.Text = (3.0 * labelDelta).ToString();
            this.lblPower5.Text = (4.0 * labelDelta).ToString();
            this.lblPower6.Text = (5.0 * labelDelta).ToString();
            this.lblPower7.Text = (6.0 * labelDelta).ToString();
            this.lblPower8.Text = (7.0 * labelDelta).ToString();
            this.lblPower9.Text = (8.0 * labelDelta).ToString();
            this.lblPower10.Text = (9.0 * labelDelta).ToString();
            this.lblPower11.Text = (10.0 * labelDelta).ToString();
        }

        /// <summary>
        /// dutyFactor must be a fraction, not a percent; both Validate methods divide by 100 before
        /// calling. Example: 200 W at 0.25 shows 50.0 and moves the average power slider to 50.
        /// </summary>
        private void SetAveragePower(double peakPower, double dutyFactor)
        {
            double avgPower = peakPower * dutyFactor;
            lblAvgPower.Text = avgPower.ToString("F1");
            this.trackBarAveragePower.Value = (float)avgPower;
        }

        /// <summary>
        /// Labels run from 0 in eleven steps with a truncated integer spacing, and only the last
        /// label shows the true maximum. Example: _maxAIP 250 gives spacing 25 and labels 0 to 225,
        /// then 250. A value of 255 gives the same spacing, so the last gap is 30 instead of 25.
        /// </summary>
        private void SetAveragePowerRange()
        {
            this.trackBarAveragePower.Maximum = (float)this._maxAIP;
            this.trackBarAveragePower.Ticks = 11;

            int delta = (int)(this.trackBarAveragePower.Maximum / ((float)this.trackBarAveragePower.Ticks - 1));

            this.lblAvgPower1.Text = "0";

            this.lblAvgPower2.Text = delta.ToString();
            this.lblAvgPower3.Text = (delta * 2).ToString();
            this.lblAvgPower4.Text = (delta * 3).ToString();
            this.lblAvgPower5.Text = (delta * 4).ToString();
            this.lblAvgPower6.Text = (delta * 5).ToString();
            this.lblAvgPower7.Text = (delta * 6).ToString();
            this.lblAvgPower8.Text = (delta * 7).ToString();
            this.lblAvgPower9.Text = (delta * 8).ToString();
            this.lblAvgPower10.Text = (delta * 9).ToString();
            this.lblAvgPower11.Text = this.trackBarAveragePower.Maximum.ToString();
        }
        
        /// <summary>
        /// The editor and the slider take the same capability limits, truncated to int for the
        /// slider, which keeps the slider assignment in radSpinEditorCyclesPerBurst_ValueChanged
        /// within range. This method reads Capabilities directly, so it needs them to be available.
        /// </summary>
        private void SetCyclesPerBurstLabels()
        {
            this.radSpinEditorCyclesPerBurst.Maximum = this.Capabilities.MaxCyclesPerBurst;
            this.trackBarCyclesPerBurst.Maximum = (int)this.Capabilities.MaxCyclesPerBurst;
            this.radSpinEditorCyclesPerBurst.Minimum = this.Capabilities.MinCyclesPerBurst;
            this.trackBarCyclesPerBurst.Minimum = (int)this.Capabilities.MinCyclesPerBurst;

            // Label values are multiples of a tenth of the maximum, and ticks fall every
            // hundredth. Both divisions truncate, so a maximum below 10 gives zero spacing and
            // every inner label reads 0.
            int delta = this.trackBarCyclesPerBurst.Maximum / 10;
            // label24 and label34 keep their designer positions as the two ends. The inner labels
            // are moved between them in proportion to their value within the slider range.
            int labelMin = this.label24.Location.X;
            int labelMax = this.label34.Location.X;
            double labelWidth = labelMax - labelMin;

            double trackRange = this.trackBarCyclesPerBurst.Maximum - this.trackBarCyclesPerBurst.Minimum;
            this.trackBarCyclesPerBurst.TickFrequency = delta / 10;

            this.label24.Text = this.trackBarCyclesPerBurst.Minimum.ToString();
            this.label25.Text = delta.ToString();
            // value is the label's distance above the minimum. Example with range 1 to 1000: delta
            // is 100, label25 shows 100 and sits 99/999 of the way across, and label26 shows 200
            // at 199/999. When the maximum equals the minimum, trackRange is zero, Convert.ToInt32
            // throws OverflowException, and Init's catch reports it.
            int value = delta - this.trackBarCyclesPerBurst.Minimum;
            int location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label25.Location = new Point(location, this.label25.Location.Y);

            this.label26.Text = (delta * 2).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label26.Location = new Point(location, this.label26.Location.Y);

            this.label27.Text = (delta * 3).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label27.Location = new Point(location, this.label27.Location.Y);

            this.label28.Text = (delta * 4).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label28.Location = new Point(location, this.label28.Location.Y);

            this.label29.Text = (delta * 5).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label29.Location = new Point(location, this.label29.Location.Y);

            this.label30.Text = (delta * 6).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label30.Location = new Point(location, this.label30.Location.Y);

            this.label31.Text = (delta * 7).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label31.Location = new Point(location, this.label31.Location.Y);

            this.label32.Text = (delta * 8).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label32.Location = new Point(location, this.label32.Location.Y);

            this.label33.Text = (delta * 9).ToString();
            value += delta;
            location = this.label24.Location.X + Convert.ToInt32(labelWidth * value / trackRange);
            this.label33.Location = new Point(location, this.label33.Location.Y);

            // The last label shows the exact maximum even when nine times delta falls short of it.
            this.label34.Text = this.trackBarCyclesPerBurst.Maximum.ToString();
        }

        /// <summary>
        /// Reads and writes go straight to the spin editor, which is the only store for this
        /// setting. The attributes keep the property out of the designer's property grid.
        /// </summary>
        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public decimal PeakPower
        {
            get { return radSpinEditorPeakPower.Value; }
            set
            {
                Global.ClampSpinEditorValue(ref radSpinEditorPeakPower, value);
            }
        }

        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public decimal DutyFactor
        {
            get { return radSpinEditorDutyFactor.Value; }
            set
            {
                Global.ClampSpinEditorValue(ref radSpinEditorDutyFactor, value);
            }
        }

        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public int CyclesPerBurst
        {
            // Truncates the editor's decimal value toward zero.
            get { return (int)radSpinEditorCyclesPerBurst.Value; }
            set
            {
                Global.ClampSpinEditorValue(ref radSpinEditorCyclesPerBurst, value);
            }
        }

        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public int Duration
        {
            get { return (int)radSpinEditorDuration.Value; }
            set
            {
                Global.ClampSpinEditorValue(ref radSpinEditorDuration, value);
            }
        }
        /// <summary>
        /// Hides only the spin editor; the duration slider and its labels stay visible.
        /// </summary>
        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public bool DurationSpinVisible
        {
            get { return radSpinEditorDuration.Visible; }
            set
            {
                radSpinEditorDuration.Visible = value;
            }
        }

        /// <summary>
        /// The getter reports only the spin editor's state, while the setter switches the editor
        /// and the slider together.
        /// </summary>
        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public bool DutyFactorControlsEnabled
        {
            get { return this.radSpinEditorDutyFactor.Enabled; }
            set
            {
                this.radSpinEditorDutyFactor.Enabled = value;
                this.trackBarDutyFactor.Enabled = value;
            }
        }

        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public bool PeakPowerControlsEnabled
        {
            get { return this.radSpinEditorPeakPower.Enabled; }
            set
            {
                this.radSpinEditorPeakPower.Enabled = value;
                this.trackBarPeakPower.Enabled = value;
            }
        }

        [System.ComponentModel.ReadOnly(true), System.ComponentModel.Browsable(false)]
        public bool CyclesPerBurstControlsEnabled
        {
            get { return this.radSpinEditorCyclesPerBurst.Enabled; }
            set
            {
                this.radSpinEditorCyclesPerBurst.Enabled = value;
                this.trackBarCyclesPerBurst.Enabled = value;
            }
        }

        /// <summary>
        /// Builds a new step from the editors. Peak power is stored as Intensity divided by 50, so
        /// 250 W becomes 5 and the 2.5 W default becomes 0.05. Fields whose Apply flag is false
        /// keep whatever a new TreatmentRunStep starts with.
        /// </summary>
        public override RunStep GetObject()
        {
            UpdateApplyProperties();

            TreatmentRunStep step = new TreatmentRunStep();

            step.ApplyPeakPower = this.ApplyPeakPower;
            step.ApplyDutyFactor = this.ApplyDutyFactor;
            step.ApplyCyclesPerBurst = this.ApplyCyclesPerBurst;
            step.ApplyDuration = this.ApplyDuration;

            if (this.ApplyPeakPower)
                step.Intensity = this.PeakPower / 50M;
            if (this.ApplyDuration)
                step.Duration = this.Duration;
            if (this.ApplyDutyFactor)
                step.DutyFactor = this.DutyFactor;
            if (this.ApplyCyclesPerBurst)
                step.CyclesPerBurst = this.CyclesPerBurst;

            // Stamped with local time, not UTC.
            step.CreatedOn = DateTime.Now;

            return step;
        }

        /// <summary>
        /// Writes the editors into an existing step, using the same Apply gating and Intensity
        /// scaling as GetObject. A null step is logged and asserted; if the assertion is dismissed,
        /// the first write to it throws NullReferenceException.
        /// </summary>
        public void ApplyValues(TreatmentRunStep treatment)
        {
            UpdateApplyProperties();


            if (treatment == null)
                Global.Logger.LogError("TreatmentSettingsPanel.ApplyValues()", "treatment is null");
            Trace.Assert(treatment != null);

            UpdateApplyProperties();

            treatment.ApplyPeakPower = this.ApplyPeakPower;
            treatment.ApplyDutyFactor = this.ApplyDutyFactor;
            treatment.ApplyCyclesPerBurst = this.ApplyCyclesPerBurst;
            treatment.ApplyDuration = this.ApplyDuration;

            if (this.ApplyPeakPower)
                treatment.Intensity = this.PeakPower / 50M; 
            if (this.ApplyDuration)
                treatment.Duration = this.Duration;
            if (this.ApplyDutyFactor)
                treatment.DutyFactor = this.DutyFactor;
            if (this.ApplyCyclesPerBurst)
                treatment.CyclesPerBurst = this.CyclesPerBurst;
        }

        /// <summary>
        /// Keeps any step in _step but loads values only from a TreatmentRunStep; other step types
        /// leave the editors as they were. A null step is logged and asserted the same way as in
        /// ApplyValues, and null is then stored in _step.
        /// </summary>
        public override void SetObject(RunStep treatment)
        {
            if (treatment == null)
                Global.Logger.LogError("TreatmentSettingsPanel.SetObject()", "treatment is null");
            Trace.Assert(treatment != null);

            _step = treatment;

            if (treatment is TreatmentRunStep)
            {
                TreatmentRunStep treat = treatment as TreatmentRunStep;
                // Peak power is loaded before duty factor. If these assignments raise the editors'
                // ValueChanged events, the peak power check compares the new peak power with the
                // panel's previous duty factor.
                this.PeakPower = (decimal)treat.PeakPower;
                this.DutyFactor = treat.DutyFactor;
                this.CyclesPerBurst = treat.CyclesPerBurst;
                this.Duration = treat.Duration;

            }
        }

        /// <summary>
        /// duty arrives as a percent and is divided by 100. Power is first capped at _maxPIP, then
        /// reduced so that power times duty stays within _maxAIP. Example with _maxAIP 250: 400 W
        /// at 80 gives 320, so power becomes 312.5, the editor gets 312 after the int cast, and a
        /// warning appears.
        /// </summary>
        void ValidatePeakPowerValue(decimal power, decimal duty)
        {
            double dutyVal = Convert.ToDouble(duty) / 100.0;
            double powerVal = Convert.ToDouble(power);

            if(powerVal > this._maxPIP)
            {
                powerVal = this._maxPIP;
                this.PeakPower = (decimal)powerVal;
            }

            double aip = dutyVal * powerVal;
            if (aip > this._maxAIP)
            {
                powerVal = this._maxAIP / dutyVal;
                this.PeakPower = (int)powerVal;
                MessageBox.Show("The Average Incident Power Limit for this instrument has been exceeded by the combination of Duty Factor and Peak Incident Power. Please lower the Duty Factor to increase the Peak Incident Power or Lower Peak Incident Power to increase Duty Factor.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // The slider follows the editor's final value, but the average display below uses
            // powerVal before the int cast. In the example above it shows 250.0 while the editor
            // holds 312.
            this.trackBarPeakPower.Value = this.PeakPower;

            SetAveragePower(powerVal, dutyVal);
        }

        /// <summary>
        /// Does the same for duty edits. The allowed duty, as a fraction, is the smaller of the
        /// capability maximum and _maxAIP divided by peak power, and the editor gets it back as a
        /// truncated percent. Example: 500 W with _maxAIP 250 allows 0.5, so 80 becomes 50 without
        /// a warning. At 0 W the ratio is infinite and only the capability maximum applies.
        /// </summary>
        void ValidateDutyFactorValue(decimal power, decimal duty)
        {
            double powerVal = Convert.ToDouble(power);
            double dutyVal = Convert.ToDouble(duty) / 100.0;

            double maxDutyDf = Math.Min(this.Capabilities.MaxDutyFactor, this._maxAIP / powerVal);

            if (dutyVal > maxDutyDf)
            {
                dutyVal = maxDutyDf;
                this.DutyFactor = (int)(dutyVal * 100);
            }

            double aip = dutyVal * powerVal;
            if (aip > this._maxAIP)
            {
                dutyVal = this._maxAIP / powerVal;
                this.DutyFactor = (int)(dutyVal * 100);
                MessageBox.Show("The Average Incident Power Limit for this instrument has been exceeded by the combination of Duty Factor and Peak Incident Power. Please lower the Duty Factor to increase the Peak Incident Power or Lower Peak Incident Power to increase Duty Factor.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Keeps the slider on the value the editor actually holds after any lowering.
            this.trackBarDutyFactor.Value = this.DutyFactor;

            SetAveragePower(powerVal, dutyVal);
        }

        #region UI Event Handlers

        /// <summary>
        /// When called from another thread, each handler posts itself to the UI thread with
        /// BeginInvoke and returns at once; the queued call does the work.
        /// </summary>
        private void trackBarDutyFactor_Scroll(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ScrollDelegate(trackBarDutyFactor_Scroll), new object[] { sender, e });
            }
            else
            {
                if (sender is DecimalTrackBar)
                {
                    DecimalTrackBar track = sender as DecimalTrackBar;
                    // Writes to the editor rather than validating here, because the editor is the
                    // value store the getters read.
                    this.DutyFactor = track.Value;
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        private void trackBarPeakPower_Scroll(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ScrollDelegate(trackBarPeakPower_Scroll), new object[] { sender, e });
            }
            else
            {
                if (sender is DecimalTrackBar)
                {
                    DecimalTrackBar track = sender as DecimalTrackBar;
                    // When the slider lands on the current value, the comparison skips both the
                    // write and the ValueChanged event, but UpdateApplyProperties still runs.
                    if (PeakPower != track.Value)
                    {
                        this.PeakPower = track.Value;
                        if (ValueChanged != null)
                            ValueChanged();
                    }

                    UpdateApplyProperties();
                }
            }
        }

        private void trackBarCyclesPerBurst_Scroll(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ScrollDelegate(trackBarCyclesPerBurst_Scroll), new object[] { sender, e });
            }
            else
            {
                // A plain WinForms TrackBar, so its integer value goes through the CyclesPerBurst
                // setter.
                if (sender is TrackBar)
                {
                    TrackBar track = sender as TrackBar;
                    this.CyclesPerBurst = track.Value;
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        private void trackBarDuration_Scroll(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ScrollDelegate(trackBarDuration_Scroll), new object[] { sender, e });
            }
            else
            {
                if (sender is TrackBar)
                {
                    TrackBar track = sender as TrackBar;
                    this.Duration = track.Value;
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        private void radSpinEditorDutyFactor_ValueChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorDutyFactor_ValueChanged), new object[] { sender, e });
            }
            else
            {
                if (sender is RadSpinEditor)
                {
                    RadSpinEditor spin = sender as RadSpinEditor;
                    // The new duty from the editor is checked against the current peak power. This
                    // may lower the duty, move the slider and refresh the average display before
                    // subscribers hear of the change.
                    ValidateDutyFactorValue(this.PeakPower, spin.Value);
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        private void radSpinEditorPeakPower_ValueChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorPeakPower_ValueChanged), new object[] { sender, e });
            }
            else
            {
                if (sender is RadSpinEditor)
                {
                    RadSpinEditor spin = sender as RadSpinEditor;
                    // Works like the duty handler with the roles swapped: the new peak power is
                    // checked against the current duty factor.
                    ValidatePeakPowerValue(spin.Value, this.DutyFactor);
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        private void radSpinEditorCyclesPerBurst_ValueChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorCyclesPerBurst_ValueChanged), new object[] { sender, e });
            }
            else
            {
                if (sender is RadSpinEditor)
                {
                    // No power check applies to cycles per burst, so the slider just follows the
                    // truncated editor value.
                    this.trackBarCyclesPerBurst.Value = this.CyclesPerBurst;
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        private void radSpinEditorDuration_ValueChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorDuration_ValueChanged), new object[] { sender, e });
            }
            else
            {
                if (sender is RadSpinEditor)
                {
                    RadSpinEditor spin = sender as RadSpinEditor;
                    // Syncs the duration slider the same way, with no limit check.
                    this.trackBarDuration.Value = this.Duration;
                    UpdateApplyProperties();

                    if (ValueChanged != null)
                        ValueChanged();
                }
            }
        }

        /// <summary>
        /// The arrow images pass the spin editor, not the slider, to SetMinValue or SetMaxValue,
        /// matching the editor's role as the store the getters read.
        /// </summary>
        private void pictureBoxCyclesperBurstLow_Click(object sender, EventArgs e)
        {
            SetMinValue(this.radSpinEditorCyclesPerBurst);
        }

        private void pictureBoxCyclesperBurstHigh_Click(object sender, EventArgs e)
        {
            SetMaxValue(this.radSpinEditorCyclesPerBurst);
        }

        private void pictureBoxDutyFactorLow_Click(object sender, EventArgs e)
        {
            SetMinValue(this.radSpinEditorDutyFactor);
        }

        private void pictureBoxDutyFactorHigh_Click(object sender, EventArgs e)
        {
            SetMaxValue(this.radSpinEditorDutyFactor);
        }

        private void pictureBoxIntensityLow_Click(object sender, EventArgs e)
        {
            SetMinValue(this.radSpinEditorPeakPower);
        }

        private void pictureBoxIntensityHigh_Click(object sender, EventArgs e)
        {
            SetMaxValue(this.radSpinEditorPeakPower);
        }

        private void pictureBoxDurationLow_Click(object sender, EventArgs e)
        {
            SetMinValue(this.radSpinEditorDuration);
        }

        private void pictureBoxDurationHigh_Click(object sender, EventArgs e)
        {
            SetMaxValue(this.radSpinEditorDuration);
        }

        #endregion

        

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on explicit disposal, while the base class is disposed
            // on both paths.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Stays null unless designer code assigns a container, in which case Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

    }
}
