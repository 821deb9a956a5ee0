/*
 * Models one process step as a group step. It holds treatment power settings (intensity, duty
 * factor, cycles per burst), stage dither and offset settings with an apply flag for each, a plate
 * reference, and an ordered sample list indexed by label. Sample edits go through AddSample(s),
 * RemoveSample(s) and SetSamples, which keep the list and the label dictionary together and call
 * OnSamplesChanged to refresh the cached per-sample and total durations. CopyProperties copies
 * settings and samples from another process step and pushes the applied power settings down to
 * nested treatment steps. Clone and GetDuplicate build on CopyProperties and differ only in
 * whether the identifier is kept. Run progress is tracked per sample by label and by
 * CompletedSamples, which Reset clears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;

using Utilities;


// CFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCFCF

namespace TalvoTor
{

	// CFCFCFC ProcessRunStep CFCFCFC
	//

 	public class ProcessRunStep : GroupRunStep
	{
		// Attributes
		private decimal _intensity = 5.0M / 100.0M;
		/// <summary>
		/// The default intensity of 0.05 gives a peak power of 2.5, because PeakPower multiplies
		/// intensity by 50.
		/// </summary>
		private int     _cyclesPerBurst = 50;
		private decimal _dutyFactor = 0.1M;
		/// <summary>
		/// The Plate setter keeps the plate and its filename in step. Only the filename is
		/// serialized, and setting PlateFilename does not load a Plate.
		/// </summary>
		private Plate	_plate = null;					// Default: no plate specified
		private string	_plateFilename = "";			// Default: no plate specified
		private PlateControl.TraversalPattern	_sequence = PlateControl.TraversalPattern.None;

		/// <summary>
		/// These flags and the dither flags below are XmlIgnore, so after deserialization they hold
		/// their constructor values: the power flags are false and the dither and offset flags are
		/// true.
		/// </summary>
		private bool	ApplyPeakPower_ = false;
		private bool	ApplyDutyFactor_ = false;
		private bool	ApplyCyclesPerBurst_ = false;

		// Parameters applied to sample
		private bool ApplyXDither_ = false;
		private bool ApplyYDither_ = false;
		private bool ApplyXYDitherSpeed_ = false;
		private bool ApplyXYDwellTime_ = false;
		private bool ApplyZDither_ = false;
		private bool ApplyZDitherSpeed_ = false;
		private bool ApplyZDwellTime_ = false;
        private bool ApplyZOffset_ = false;

		/// <summary>
		/// These values are serialized as attributes whatever their apply flags say. CopyProperties
		/// copies each one only when the source's flag is set.
		/// </summary>
		private decimal xDither_ = 0;
		private decimal yDither_ = 0;
		private decimal xyDitherSpeed_ = 0;
		private decimal xyDwellTime_ = 0;
		private decimal zDither_ = 0;
		private decimal zDitherSpeed_ = 0;
		private decimal zDwellTime_ = 0;
		private decimal zOffset_ = 0;

		// Samples
		protected SampleList _samples = new SampleList();
		protected string _activeSample = String.Empty;
		/// <summary>
		/// Label index over _samples. The add and remove methods update it alongside the list, and
		/// OnSamplesChanged rebuilds it, so GetSample finds a sample by label without a scan.
		/// </summary>
		protected Dictionary<string, Sample> _dicLabels = new Dictionary<string, Sample>();
		/// <summary>
		/// Cached result of GetSampleDuration, refreshed by the Duration setter,
		/// UpdateTotalDuration, OnStepsChanged and OnSamplesChanged.
		/// </summary>
		protected int _sampleDuration = 0;
		/// <summary>
		/// Set from outside through CompletedSamples and compared with the sample count. Reset puts
		/// it back to zero.
		/// </summary>
		private int completedSamples_ = 0;


		// Construction
		public ProcessRunStep()
		{
			// This assignment goes through the Duration override, which already recomputes both
			// caches. _samples exists from its field initializer and is empty, so the total is 0
			// at this point.
			Type = RunStepType.Process;
			Duration = 1;				

			ApplyDuration = true;

			// Dither and offset settings start applied, while the power apply flags keep their
			// false defaults.
			ApplyXDither = true;
			ApplyYDither = true;
			ApplyXYDitherSpeed = true;
			ApplyXYDwellTime = true;
			ApplyZDither = true;
			ApplyZDitherSpeed = true;
			ApplyZDwellTime = true;
			ApplyZOffset = true;

			// Wire up event handlers
			_samples.ListChanged += new ListChangedHander(OnSamplesChanged);

		}


		// Getters and Setters

		[XmlIgnore]
		public bool ApplyPeakPower
		{
			get { return ApplyPeakPower_; }
			set { ApplyPeakPower_ = value; }
		}

		[XmlIgnore]
		public bool ApplyDutyFactor
		{
			get { return ApplyDutyFactor_; }
			set { ApplyDutyFactor_ = value; }
		}

		[XmlIgnore]
		public bool ApplyCyclesPerBurst
		{
			get { return ApplyCyclesPerBurst_; }
			set { ApplyCyclesPerBurst_ = value; }
		}

		[XmlIgnore]
		public bool ApplyXDither
		{
			get { return ApplyXDither_; }
			set { ApplyXDither_ = value; }
		}

		[XmlIgnore]
		public bool ApplyYDither
		{
			get { return ApplyYDither_; }
			set { ApplyYDither_ = value; }
		}

		[XmlIgnore]
		public bool ApplyXYDitherSpeed
		{
			get { return ApplyXYDitherSpeed_; }
			set { ApplyXYDitherSpeed_ = value; }
		}

		[XmlIgnore]
		public bool ApplyXYDwellTime
		{
			get { return ApplyXYDwellTime_; }
			set { ApplyXYDwellTime_ = value; }
		}

		[XmlIgnore]
		public bool ApplyZDither
		{
			get { return ApplyZDither_; }
			set { ApplyZDither_ = value; }
		}

		[XmlIgnore]
		public bool ApplyZDitherSpeed
		{
			get { return ApplyZDitherSpeed_; }
			set { ApplyZDitherSpeed_ = value; }
		}

		[XmlIgnore]
		public bool ApplyZDwellTime
		{
			get { return ApplyZDwellTime_; }
			set { ApplyZDwellTime_ = value; }
		}

		[XmlIgnore]
		public bool ApplyZOffset
		{
			get { return ApplyZOffset_; }
			set { ApplyZOffset_ = value; }
		}

		[XmlAttribute(AttributeName = "xDither")]
		public decimal xDither
		{
			get { return xDither_; }
			set { xDither_ = value; }
		}

		[XmlAttribute(AttributeName = "yDither")]
		public decimal yDither
		{
			get { return yDither_; }
			set { yDither_ = value; }
		}

		[XmlAttribute(AttributeName = "xyDitherSpeed")]
		public decimal xyDitherSpeed
		{
			get { return xyDitherSpeed_; }
			set { xyDitherSpeed_ = value; }
		}

		[XmlAttribute(AttributeName = "xyDwellTime")]
		public decimal xyDwellTime
		{
			get { return xyDwellTime_; }
			set { xyDwellTime_ = value; }
		}

		[XmlAttribute(AttributeName = "zDither")]
		public decimal zDither
		{
			get { return zDither_; }
			set { zDither_ = value; }
		}

		[XmlAttribute(AttributeName = "zDitherSpeed")]
		public decimal zDitherSpeed
		{
			get { return zDitherSpeed_; }
			set { zDitherSpeed_ = value; }
		}

		[XmlAttribute(AttributeName = "zDwellTime")]
		public decimal zDwellTime
		{
			get { return zDwellTime_; }
			set { zDwellTime_ = value; }
		}

		[XmlAttribute(AttributeName = "zOffset")]
		public decimal zOffset
		{
			get { return zOffset_; }
			set { zOffset_ = value; }
		}

		[XmlIgnore]
		public string ActiveSample
		{
			get { return _activeSample; }
			set { _activeSample = value; }
		}

		[XmlIgnore]
		public virtual int SampleDuration
		{
			// Returns the value last cached from GetSampleDuration and does not walk the steps
			// again.
			get {
				return _sampleDuration;
			}
		}

		[XmlIgnore]
		public int CompletedSamples
		{
			get { return completedSamples_; }
			set { completedSamples_ = value; }
		}

		[XmlIgnore]
		public bool HasSamples
		{
			get { return _samples != null && _samples.Count > 0; }
		}

		[XmlIgnore]
		public bool AllSamplesCompleted
		{
			// With no samples and CompletedSamples at 0 this is true, so an empty step counts as
			// sample-complete.
			get { return _samples.Count == CompletedSamples; }
		}

		[XmlIgnore]
		public override bool IsCompleted
		{
			get { return (AllSamplesCompleted && AllIterationsCompleted && AllStepsCompleted); }
		}

		[XmlAttribute(AttributeName="Type")]
		public override string TypeString
		{
			get { return "Process"; }
		}

		[XmlIgnore]
		public override int Duration
		{
			get
			{
				return _durationSeconds;
			}
			set
			{
				// The seconds are stored first because both recomputations read Duration.
				_durationSeconds = value;
				_sampleDuration = GetSampleDuration();
				_totalDuration = GetTotalDuration();
			}
		}


		[XmlIgnore]
		public SampleList Samples
		{
			get { return _samples;}
			set {
				// Clears the list and passes the whole list to SampleList.Add. Unlike SetSamples,
				// this makes no copies, does not reset Inserted or Selected, and does no label
				// check here.
				_samples.Clear();
				_samples.Add(value);
			}
		}

        [XmlElement(ElementName = "Samples", IsNullable = false)]
        public string XmlSamples
        {
            get
            {
                // Returns null when there are no samples; XmlSerializer omits a null element when
                // IsNullable is false.
                if (_samples == null || _samples.Count == 0) return null;
                else return _samples.ToString();
            }
            set
            {
                _samples.Clear();

                if (!String.IsNullOrEmpty(value))
                {
                    // Only the whole string is trimmed: "A1,A2" gives samples A1 and A2, while
                    // "A1, A2" gives a second label with a leading space. Labels are added
                    // directly, bypassing AddSample's duplicate check and copy.
                    string[] labels = value.Trim().Split(',');
                    foreach (string label in labels)
                        _samples.Add(new Sample(label));
                }
            }
        }

		[XmlElement("Sequence")]
		public PlateControl.TraversalPattern Sequence
		{
			get {return _sequence;}
			set { _sequence = value; }
		}

		public void SetSequence(PlateControl.TraversalPattern sequence)
		{
			// Unlike the Sequence setter, which only stores the value, this also calls
			// ApplySequence.
			_sequence = sequence;
			ApplySequence(_sequence);
		}


		private void ApplySequence(PlateControl.TraversalPattern sequence)
		{
		}

		[XmlIgnore]
		public Plate Plate
		{
			get { return _plate; }
			set {
				// The filename is cleared first, so a null plate leaves it as "".
				_plate = value;
				_plateFilename = "";
				if (_plate != null)
					_plateFilename = _plate.FileInfo.FullName;
			}
		}

		[XmlElement("PlateFilename")]
		public string PlateFilename
		{
			get { return _plateFilename; }
			set {
				_plateFilename = value;
			}
		}

		public override string GetPropertiesString()
		{
			// Produces text such as "(Duration=120sec; Samples=4)". The value comes from
			// TotalDuration, not from the per-sample duration.
			string str = string.Empty;
			str += "(";
			str += "Duration=";
			str += TotalDuration.ToString();
			str += "sec; ";
			str += "Samples=";
			str += Samples.Count.ToString();
			str += ")";

			return str;
		}

		private void ApplyPlateSettingsToStep(RunStep step, Plate plate, bool deleteAllSamples)
		{
			if (step == null || plate == null)
				return;
			
			if (step is GroupRunStep)
			{
				// A ProcessRunStep is itself a GroupRunStep. It first optionally empties its list
				// and index through SetSamples(null), then falls through to recurse into its
				// children.
				if (step is ProcessRunStep)
				{
					ProcessRunStep process = step as ProcessRunStep;
					if (deleteAllSamples)
						process.SetSamples(null);
				}

				GroupRunStep group = step as GroupRunStep;
				for (int i=0; i < group.Steps.Count; i++)
					ApplyPlateSettingsToStep(group.Steps[i], plate, deleteAllSamples);
			}
			else if (step is TreatmentRunStep)
			{
				// Treatment leaves get their power capped to the maximum PIP and AIP of the plate
				// definition.
				AdjustTreatmentSettings((TreatmentRunStep)step, (double)plate.Definition.MaxPIP, (double)plate.Definition.MaxAIP);
			}
		}

		/// <summary>
		/// Hack to force PIP and AIP to match plate configuration selected.
		/// </summary>
		private void AdjustTreatmentSettings(TreatmentRunStep step, double maxPIP, double maxAIP)
		{
			if (step == null)
				return;			// nothing to do

			double pip = step.PeakPower;
			double df = (double)step.DutyFactor;
			// Average power is peak times duty over 100, as in AveragePower. Example with pip 100,
			// df 20, maxPIP 80, maxAIP 10: aip is 20, over the limit; pip is clamped to 80; aip
			// becomes 16, still over; so pip = round(10·100/20) = 50, and Intensity becomes 1.0.
			double aip = pip * df / 100.0;

			if (pip <= maxPIP && aip <= maxAIP)
				return;			// no adjustment needed
			
			if (pip > maxPIP)
				pip = maxPIP;

			aip = pip*df/100.0;
			if (aip > maxAIP)
				pip = System.Math.Round(maxAIP*100.0 / df);

			// Dividing by 50 reverses PeakPower's 50 × intensity, so the stored intensity
			// reproduces the capped pip.
			step.Intensity = (decimal)pip/50;
		}
		
		public override RunStepSettingsPanel CreateSettingsPanel()
		{
            // The panel is built from the top-level steps of the method currently open in
            // MethodEditControl.Instance, not from this step's children.
            return new ProcessStepSettingsPanel(MethodEditControl.Instance.CurrentMethod.GroupSteps.Steps);
		}

		public override Image GetTreeImage()
		{
			return global::TalvoTor.Properties.Resources.treatment_tree;
		}

		public override Image GetLabelImage()
		{
			return global::TalvoTor.Properties.Resources.treatment_small;
		}

		public override RunStep Copy()
		{
			// MemberwiseClone is shallow, so the copy shares _samples, _dicLabels and the nested
			// steps with this step. Clone and GetDuplicate build separate copies instead.
			return (ProcessRunStep)this.MemberwiseClone();
		}

	public override void CopyProperties(RunStep step)
		{
			// Copying from itself is skipped, because clearing the samples below would also wipe
			// the source.
			if (step == null || step == this)
				return;

			base.CopyProperties(step);
			
			System.Diagnostics.Trace.Assert(step is ProcessRunStep);
			ProcessRunStep srcstep = step as ProcessRunStep;
			// Only the filename is copied; the Plate object is not.
			PlateFilename = srcstep.PlateFilename;	// "" for no plate attached

			// Copy settings
			ApplyPeakPower = srcstep.ApplyPeakPower;
			ApplyDutyFactor = srcstep.ApplyDutyFactor;
			ApplyCyclesPerBurst = srcstep.ApplyCyclesPerBurst;
			ApplyDuration = srcstep.ApplyDuration;

			Intensity = srcstep.Intensity;
			CyclesPerBurst = srcstep.CyclesPerBurst;
 			DutyFactor = srcstep.DutyFactor;
			Duration = srcstep.Duration;

			// Copy samples
			for (int i=_samples.Count-1; i>=0; --i)
			{
				// Removing from the end keeps the remaining indices valid while the loop runs.
				Sample sample = _samples[i];
				_samples.Remove(sample);
			}
            for (int i = 0; i < srcstep.Samples.Count; i++)
            {
                // Each sample is rebuilt through Sample's copy constructor, so the two steps do
                // not share Sample objects.
                Sample srcsample = srcstep.Samples[i];
                _samples.Add(new Sample(srcsample));
            }


            // Copy treatment step properties
            RunStepList treatmentSteps = GetTypedRunStepList(RunStepType.Treatment);
            // This runs after this step's own values are copied, so nested treatment steps receive
            // the source's settings. The flags are always pushed, and each value is pushed only
            // where its flag is set.
            if (treatmentSteps != null && treatmentSteps.Count > 0)
            {
                foreach (TreatmentRunStep step1 in treatmentSteps)
                {
                    step1.ApplyPeakPower = ApplyPeakPower;
                    step1.ApplyDutyFactor = ApplyDutyFactor;
                    step1.ApplyCyclesPerBurst = ApplyCyclesPerBurst;
                    step1.ApplyDuration = ApplyDuration;
                    
                    if (ApplyPeakPower)
                        step1.Intensity = Intensity;
                    if (ApplyDuration)
                        step1.Duration = Duration;
                    if (ApplyDutyFactor)
                        step1.DutyFactor = DutyFactor;
                    if (ApplyCyclesPerBurst)
                        step1.CyclesPerBurst = CyclesPerBurst;
                }
            }


            // Copy sample step properties
            //
            ApplyXDither = srcstep.ApplyXDither;
            // The flags are always copied. Each value is taken only when the source applies it;
            // otherwise this step keeps its current value.
            ApplyYDither = srcstep.ApplyYDither;
            ApplyXYDitherSpeed = srcstep.ApplyXYDitherSpeed;
            ApplyXYDwellTime = srcstep.ApplyXYDwellTime;
            ApplyZDither = srcstep.ApplyZDither;
            ApplyZDitherSpeed = srcstep.ApplyZDitherSpeed;
            ApplyZDwellTime = srcstep.ApplyZDwellTime;
            ApplyZOffset = srcstep.ApplyZOffset;

            if (srcstep.ApplyXDither)
				xDither = srcstep.xDither;
			if (srcstep.ApplyYDither)
				yDither = srcstep.yDither;
			if (srcstep.ApplyXYDitherSpeed)
				xyDitherSpeed = srcstep.xyDitherSpeed;
			if (srcstep.ApplyXYDwellTime)
				xyDwellTime = srcstep.xyDwellTime;
			if (srcstep.ApplyZDither)
				zDither = srcstep.zDither;
			if (srcstep.ApplyZDitherSpeed)
				zDitherSpeed = srcstep.zDitherSpeed;
			if (srcstep.ApplyZDwellTime)
				zDwellTime = srcstep.zDwellTime;
			if (srcstep.ApplyZOffset)
				zOffset = srcstep.zOffset;
			
			// Copy sample pattern
			Sequence = srcstep.Sequence;
		}

		public override RunStep GetDuplicate()
		{
			ProcessRunStep dupstep = new ProcessRunStep();
			dupstep.CopyProperties(this);
			// A new Guid makes this a separate step, and nested steps are duplicated recursively,
			// each with its own identifier.
			dupstep.UniqueIdentifier = Guid.NewGuid();

			foreach (RunStep step in Steps) {
				RunStep nested = step.GetDuplicate();
				dupstep.Steps.Add(nested);
			}

			return dupstep;
		}

		public override RunStep Clone()
		{
			ProcessRunStep clonestep = new ProcessRunStep();
			clonestep.CopyProperties(this);
			// Keeping the identifier lets Equals match the clone with this step.
			clonestep.UniqueIdentifier = this.UniqueIdentifier;

			foreach (RunStep step in Steps) {
				RunStep nested = step.Clone();
				clonestep.Steps.Add(nested);
			}

			return clonestep;
		}

		[XmlIgnore]
		public float PeakPower
		{
			// For example, an intensity of 2.0 gives 100.
			get { return 50.0f * (float)_intensity; }
		}

		[XmlIgnore]
		public string PeakPowerString
		{
			get { return String.Format("{0:F1}", PeakPower); }
		}

		[XmlIgnore]
		public float AveragePower
		{
			// For example, a peak of 100 with duty 20 gives 20.
			get { return (float)PeakPower * (float)DutyFactor / 100.0f; }
		}
		
		[XmlAttribute(AttributeName = "Intensity")]
		public decimal Intensity
		{
			get { return _intensity; }
			set { _intensity = value; }
		}

		[XmlIgnore]
		public string IntensityString
		{
			get { return String.Format("{0:F2}", _intensity); }
		}


		[XmlAttribute(AttributeName = "CyclesPerBurst")]
		public int CyclesPerBurst
		{
			get { return _cyclesPerBurst; }
			set { _cyclesPerBurst = value; }
		}

		[XmlAttribute(AttributeName = "DutyFactor")]
		public decimal DutyFactor
		{
			get { return _dutyFactor; }
			set { _dutyFactor = value; }
		}

		[XmlIgnore]
		public string DutyFactorString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0:F1}", _dutyFactor);
				return sb.ToString();
			}
		}

		public virtual int GetSampleDuration()
		{
			return GetSampleDuration(this);
		}

		public virtual int GetSampleDuration(RunStep runStep)
		{
			// The step's own duration plus the recursive sum of all nested steps. Example: a
			// duration of 1 with children of 10 and 5, and no grandchildren, gives 16.
			int duration = runStep.Duration;
			foreach (RunStep step in runStep.Steps)
				duration += GetSampleDuration(step);

			return duration;
		}

		public override int GetTotalDuration()
		{
			// With no samples the result is 0, however long the steps are.
			if (_samples == null || _samples.Count == 0)
				return 0;

			int totalDuration = base.GetTotalDuration();

			// The base total is multiplied by the sample count: a base of 30 with 4 samples gives
			// 120. A single sample keeps the base total.
			if (_samples != null && _samples.Count > 1)
				totalDuration *= _samples.Count;

			return totalDuration;
		}

		public override void UpdateTotalDuration()
		{
			_sampleDuration = GetSampleDuration(this);
			_totalDuration = GetTotalDuration();
		}

		protected override void OnStepsChanged()
		{
			_sampleDuration = GetSampleDuration(this);
			_totalDuration = GetTotalDuration();
		}

		protected virtual void OnSamplesChanged()
		{
			_sampleDuration = GetSampleDuration(this);
			_totalDuration = GetTotalDuration();

			// The index is rebuilt from the list. If two samples share a label, the later one
			// wins.
			_dicLabels.Clear();
			foreach (Sample sample in _samples)
				_dicLabels[sample.Label] = sample;
		}

		public void SetSamples(SampleList samples)
		{
			_samples.Clear();
			// The index is cleared too, so AddSamples does not reject labels of samples that were
			// removed.
			_dicLabels.Clear();

			AddSamples(samples);
		}

		public void AddSamples(SampleList samples)
		{
			if (samples != null) {
				for (int i=0; i < samples.Count; i++)
				{
					Sample sample = samples[i];
					if (sample != null)
					{
						string label = sample.Label;
						// The index is updated inside the loop, so a label repeated in the input
						// is added only once, on its first occurrence. A copy with Inserted true
						// and Selected false is stored, never the caller's object.
						if (!_dicLabels.ContainsKey(label))
						{
							// Create a copy with some attributes set to default
							Sample copySample = new Sample(sample);
							copySample.Inserted = true;
							copySample.Selected = false;
							_samples.Add(copySample);
							_dicLabels[label] = copySample;
						}
					}
				}
			}
			// Called even when the input is null or nothing was added.
			OnSamplesChanged();
		}

		public void AddSample(Sample sample)
		{
            if (sample == null) return;

            string label2 = sample.Label;
            // Durations are recomputed only when a sample is actually added.
            if (!_dicLabels.ContainsKey(label2))
            {
                // Create a copy with some attributes set to default
                sample = new Sample(sample);
                sample.Inserted = true;
                sample.Selected = false;
                _samples.Add(sample);
                _dicLabels[label2] = sample;
                OnSamplesChanged();
            }
		}

		public void RemoveSamples(SampleList samples)
		{
			if (samples == null || samples.Count == 0)
				return;

			for (int i=0; i < samples.Count; i++)
			{
				Sample sample = samples[i];
				if (sample != null)
				{
					string label = sample.Label;
					if (_dicLabels.ContainsKey(label))
					{
						// Matching is by label, so the stored copy is removed even when the caller
						// passes a different instance.
						Sample samp = _dicLabels[label];
						if (samp != null)
							_samples.Remove(samp);
						_dicLabels.Remove(label);
					}
				}
			}
			OnSamplesChanged();
		}

		public void RemoveSample(Sample sample)
		{
			if (sample == null)
				return;

			string label2 = sample.Label;
			if (_dicLabels.ContainsKey(label2))
			{
				sample = _dicLabels[label2];
				if (sample != null)
					_samples.Remove(sample);
				_dicLabels.Remove(label2);
			}
			// Recomputes durations even when no label matched.
			OnSamplesChanged();
		}
		
		public Sample GetSample(string label)
		{
			// A null label makes Dictionary.ContainsKey throw ArgumentNullException; the SetSample
			// methods check for null or empty first. An unknown label returns null.
			if (_dicLabels.ContainsKey(label))
				return _dicLabels[label];
			else
				return null;
		}

		public void SetSampleActive(string label, bool set)
		{
		    if (string.IsNullOrEmpty(label)) return;

            Sample sample = GetSample(label);
			// Unknown labels are ignored and raise no error.
			if (sample != null)
				sample.Active = set;
		}

        public void SetSamplePaused(string label, bool set)
		{
		    if (string.IsNullOrEmpty(label)) return;

            Sample sample = GetSample(label);
			if (sample != null)
				sample.Paused = set;
		}

		public void SetSampleCompleted(string label, bool set)
		{
		    if (string.IsNullOrEmpty(label)) return;

            Sample sample = GetSample(label);
			if (sample != null)
				sample.Completed = set;
		}

		public void SetSampleTreated(string label, bool set)
		{
		    if (string.IsNullOrEmpty(label)) return;

            Sample sample = GetSample(label);
			if (sample != null)
				sample.Treated = set;
		}

		public void SetSamplesTreated(bool set)
		{
			// The bulk setters walk the list directly and change neither _dicLabels nor the cached
			// durations.
			for (int i=0; i < _samples.Count; i++)
				_samples[i].Treated = set;
		}

		public void SetSampleAborted(string label, bool set)
		{
		    if (string.IsNullOrEmpty(label)) return;

            Sample sample = GetSample(label);
			if (sample != null)
				sample.Aborted = set;
		}

		public void SetSamplesCompleted(bool set)
		{
			for (int i=0; i < _samples.Count; i++)
				_samples[i].Completed = set;
		}

		public void SetSamplesInserted(bool set)
		{
			for (int i=0; i < _samples.Count; i++)
				_samples[i].Inserted = set;
		}

		public void SetSamplesActive(bool set)
		{
			for (int i=0; i < _samples.Count; i++)
				_samples[i].Active = set;
		}

		public void SetSamplesPaused(bool set)
		{
			for (int i=0; i < _samples.Count; i++)
				_samples[i].Paused = set;
		}

		public void ResetSamples()
		{
			// Each sample resets itself; CompletedSamples is not changed here.
			foreach (Sample sample in _samples)
				sample.Reset();
		}

		public override bool Equals(object o)
		{
			// Requires an exact type match, so an instance of a subclass never equals this step.
			if ((o == null) || o.GetType() != this.GetType())
			{
				return false;
			}
			else
			{
				ProcessRunStep step = o as ProcessRunStep;
				if (step == null)
					return false;
				else
				{
					if (!base.Equals(step))
						return false;	// is comparing all children also

					// The sample count is compared before the string comparison of the two sample
					// lists.
					return this.UniqueIdentifier.Equals(step.UniqueIdentifier)
						&& this.Name.Equals(step.Name)
						&& this.Type.Equals(step.Type)
						&& this.Duration.Equals(step.Duration)
						&& this.Iterations.Equals(step.Iterations)
						&& this.Samples.Count.Equals(step.Samples.Count)
						&& (Samples.ToString().CompareTo(step.Samples.ToString()) == 0);
				}
			}
		}

		public override void Reset(RunStep step)
		{
			if (step == null)
				return;

			// Works depth-first, clearing the children before the step itself.
			if (step.IsGroup)
			{
				foreach (RunStep s in step.Steps)
					this.Reset(s);
			}

			step.CompletedIterations = 0;
			step.CompletedSteps = 0;

			if (step is ProcessRunStep)
			{
				ProcessRunStep s = step as ProcessRunStep;
				// Only process steps carry the sample counter. The flags on each sample stay as
				// they are.
				s.CompletedSamples = 0;
			}
		}
	}
}
