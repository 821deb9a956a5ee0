/*
 * Holds one treatment step's sample set and energy settings, seeded by Init from both constructors
 * with 50 cycles per burst, duty factor 1.0, intensity 1.0 and duration 1. Peak and average power
 * are computed on each read from intensity and duty factor, so they follow the latest settings.
 * The treatment itself is run by the derived Treatment step; this base runs nothing.
 */
using BitFactory.Logging;
using System;
using System.Windows.Forms;
using ScriptEngine;
using Utilities;
using TalvoTor.Properties;

namespace TalvoTor
{
    public class TreatmentStep : ScriptStep
    {
        /// <summary>
        /// These three fields are static, so one value is shared by every step instance.
        /// </summary>
        public static DateTime Time = DateTime.MinValue;
        public static InstrumentControl theInstrument = null;

        public static string UserAction = "";
        protected SampleList _samples = new SampleList();
        protected double _stepElapsedTime = 0;
        #region CTOR

        public TreatmentStep()
            : base("InstrumentStep")
        {
            Init();
        }

        /// <summary>
        /// Constructor for a treatment script step
        /// </summary>
        /// <param name="name">Name of script step</param>
        public TreatmentStep(string name) : base(name)
        {
            Init();
        }

        #endregion CTOR

        /// <summary>
        /// Initialize class member variables
        /// </summary>
        protected void Init()
        {
            CyclesPerBurst = 50;
            DutyFactor = 1.0;
            Intensity = 1.0;
            Duration = 1;
        }

        #region Public properties

        public SampleList Samples
        {
            get { return _samples; }
            set
            {
                // Clearing first means assigning null leaves an empty list rather than null. The
                // getter returns this same list object, so a caller who changes it changes the
                // step's samples.
                _samples.Clear();
                if(value != null)
                {
                    for(int cnt = 0; cnt < value.Count; cnt++)
                    {
                        Sample sample = value[cnt];
                        // A new Sample is built from each item, so the step does not hold the
                        // caller's Sample objects.
                        _samples.Add(new Sample(sample));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the cycles per burst. See <see cref="Range.CyclesPerBurst"/>.
        /// </summary>
        /// <value>
        /// The cycles per burst.
        /// </value>
        public virtual uint CyclesPerBurst { get; set; }

        /// <summary>
        /// Gets or sets the duration (the time the step will run).
        /// </summary>
        /// <value>
        /// The duration.
        /// </value>
        public override double Duration { get; set; }

        /// <summary>
        /// Gets or sets the duty factor. See <see cref="Range.DutyFactor"/>.
        /// </summary>
        /// <value>
        /// The duty factor.
        /// </value>
        public virtual double DutyFactor { get; set; }

        /// <summary>
        /// Gets or sets the intensity. See <see cref="Range.Intensity"/>.
        /// </summary>
        /// <value>
        /// The intensity.
        /// </value>
        public virtual double Intensity { get; set; }

        /// <summary>
        /// Peak Power in watts
        /// </summary>
        public float PeakPower { get { return 50.0f * ((float)Intensity); } }
        /// <summary>
        /// Peak power is 50 W times intensity, shown to one decimal place, and average power is
        /// peak times DutyFactor divided by 100. For example, intensity 2.0 with duty factor 25
        /// gives a peak of "100.0" and an average of 25 W.
        /// </summary>
        public string PeakPowerString { get {
                return string.Format("{0:F1}", PeakPower);
            } }

        /// <summary>
        /// Average Power in watts
        /// </summary>
        public float AveragePower { get { return PeakPower * ((float)DutyFactor) / 100.0f; } }

        public double ElapsedTime
        {
            get { return _stepElapsedTime; }
            set { this._stepElapsedTime = value; }
        }
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Returns a fresh step with Init's defaults, not a copy of this step's samples or
        /// settings.
        /// </summary>
        public override ScriptStep Create(string Name)
        {
            return new TreatmentStep(Name);
        }

        public override string Display(StepFormat format)
        {
            return base.Display(format);
        }

        /// <summary>
        /// Returns 0 and changes no setting.
        /// </summary>
        public override uint Edit()
        {
            return 0;
        }
        public override TabPage editTab()
        {
            return new TabPage();
        }
        #endregion Public methods
        #region Overrides

        /// <summary>
        /// Runs nothing; Treatment overrides this with the treatment run.
        /// </summary>
        public override genericStepError Run(StepMode mode)
        {
            return StepError.NoError;
        }
        #endregion Overrides
    }
}
