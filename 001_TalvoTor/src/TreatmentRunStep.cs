/*
 * Models one treatment step of a run protocol. It stores intensity, cycles per burst and duty
 * factor, and derives peak power and average power from them. CopyProperties is the hub:
 * GetDuplicate and Clone both build a fresh step and fill it through CopyProperties. Per-value
 * Apply flags decide which settings are taken from another treatment or process step. Only the
 * three stored values go to XML, and they alone, with the base state, decide equality.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using TalvoTor.Properties;
using BitFactory.Logging;

namespace TalvoTor
{
    /// <summary>
    /// Editing-panel and icon lookups are fixed per type, so every treatment step shares the same
    /// panel class and images.
    /// </summary>
    public class TreatmentRunStep : RunStep
    {
        decimal _intensity;
        int _cyclesPerBurst;
        decimal _dutyFactor;

        public TreatmentRunStep()
        {
            // All three flags start true, and XmlSerializer calls this constructor, so a step
            // loaded from XML always has them true because they are never saved.
            Type = RunStepType.Treatment;
            ApplyPeakPower = true;
            ApplyDutyFactor = true;
            ApplyCyclesPerBurst = true;
        }

        /// <summary>
        /// With intensity 2, cycles 10 and duty 50, this gives "(Peak Power=100.0; Cycles/Burst=10;
        /// Duty Factor=50.0; Duration=" followed by Duration's own ToString and "sec)".
        /// </summary>
        public override string GetPropertiesString()
        {
            string str = "";
            str += "(";
            str += "Peak Power=";
            str += this.PeakPowerString;
            str += "; ";
            str += "Cycles/Burst=";
            str += this.CyclesPerBurst.ToString();
            str += "; ";
            str += "Duty Factor=";
            str += this.DutyFactorString;
            str += "; ";
            str += "Duration=";
            str += this.Duration.ToString();
            str += "sec";
            str += ")";

            return str;
        }

        private bool applyPower;
        private bool applyCyclesPerBurst;
        private bool applyDutyFactor;

        [XmlIgnore()]
        public bool ApplyPeakPower
        {
            get { return applyPower; }
            set { applyPower = value; }
        }

        [XmlIgnore()]
        public bool ApplyDutyFactor
        {
            get { return applyDutyFactor; }
            set { applyDutyFactor = value; }
        }

        [XmlIgnore()]
        public bool ApplyCyclesPerBurst
        {
            get { return applyCyclesPerBurst; }
            set { applyCyclesPerBurst = value; }
        }

        public override RunStepSettingsPanel CreateSettingsPanel() => new TreatmentSettingsPanel();

        public override System.Drawing.Image GetTreeImage() => Resources.treatment_tree;

        public override System.Drawing.Image GetLabelImage() => Resources.treatment_small;

        /// <summary>
        /// MemberwiseClone is a shallow copy that keeps the same UniqueIdentifier and the current
        /// Apply flags, unlike GetDuplicate.
        /// </summary>
        public override RunStep Copy() => (TreatmentRunStep)this.MemberwiseClone();

        public override void CopyProperties(RunStep step)
        {
            // A null source is logged and ignored, leaving this step unchanged.
            if (step == null)
            {
                Global.Logger.LogError("TreatmentRunStep.CopyProperties()", "step is null");
                return;
            }

            this.ApplyDuration = step.ApplyDuration;
            base.CopyProperties(step);
            if (step is TreatmentRunStep)
            {
                TreatmentRunStep treatmentStep = step as TreatmentRunStep;
                // The flags are taken from the source first, so the checks below test the source's
                // flags. A value whose flag is false keeps this step's current value.
                this.ApplyPeakPower = treatmentStep.ApplyPeakPower;
                this.ApplyDutyFactor = treatmentStep.ApplyDutyFactor;
                this.ApplyCyclesPerBurst = treatmentStep.ApplyCyclesPerBurst;

                if (this.ApplyPeakPower)
                {
                    this.Intensity = treatmentStep.Intensity;
                }
                if (this.ApplyDutyFactor)
                {
                    this.DutyFactor = treatmentStep.DutyFactor;
                }
                if (this.ApplyCyclesPerBurst)
                {
                    this.CyclesPerBurst = treatmentStep.CyclesPerBurst;
                }
            }
            else if (step is ProcessRunStep)
            {
                // The same selective copy applies when the source is a process step. Any other
                // step type only passes on ApplyDuration and the base settings.
                ProcessRunStep prStep = step as ProcessRunStep;
                this.ApplyPeakPower = prStep.ApplyPeakPower;
                this.ApplyDutyFactor = prStep.ApplyDutyFactor;
                this.ApplyCyclesPerBurst = prStep.ApplyCyclesPerBurst;

                if (this.ApplyPeakPower)
                {
                    this.Intensity = prStep.Intensity;
                }
                if (this.ApplyDutyFactor)
                {
                    this.DutyFactor = prStep.DutyFactor;
                }
                if (this.ApplyCyclesPerBurst)
                {
                    this.CyclesPerBurst = prStep.CyclesPerBurst;
                }
            }
        }

        public override RunStep GetDuplicate()
        {
            // A new step's fields start at zero, so if the source has ApplyPeakPower false, the
            // duplicate's Intensity stays 0. The fresh Guid makes it a distinct step.
            TreatmentRunStep duplicate = new TreatmentRunStep();
            duplicate.CopyProperties(this);
            duplicate.UniqueIdentifier = Guid.NewGuid();
            return duplicate;
        }
        public override RunStep Clone()
        {
            // Clone differs from GetDuplicate only by keeping the source's UniqueIdentifier.
            TreatmentRunStep duplicate = new TreatmentRunStep();
            duplicate.CopyProperties(this);
            duplicate.UniqueIdentifier = this.UniqueIdentifier;
            return duplicate;
        }

        /// <summary>
        /// computed property based on hidden intensity field 
        /// Need to suppress this property for serializer (otherwise can cause InvalidOperationException)
        /// </summary>
        [XmlIgnore()]
        public float PeakPower {
            get {
                // Peak power is always 50 times intensity, so intensity 2.5 gives 125.
                float peakPowerScale = 50;
                return peakPowerScale * (float)this._intensity;
            }
        }

        [XmlIgnore()]
        public string PeakPowerString
        {
            get
            {
                // One decimal place in the current culture, so 125 shows as "125.0", or "125,0"
                // where the comma is the decimal separator.
                return String.Format("{0:F1}", PeakPower);
            }
        }

        [XmlIgnore()]
        public float AveragePower {
            get {
                // DutyFactor is treated as a percentage: peak 125 with duty 40 gives 125 × 40 /
                // 100 = 50.
                return ((float)((this.PeakPower * (float)this.DutyFactor) / 100));
            }
        }

        /// <summary>
        /// Intensity, CyclesPerBurst and DutyFactor are this class's only XML attributes. The
        /// derived values and flags are rebuilt or defaulted on load.
        /// </summary>
        [XmlAttribute(AttributeName = "Intensity")]
        public decimal Intensity {
            get {
                return this._intensity;
            }
            set {
                this._intensity = value;
            }
        }

        [XmlIgnore()]
        public string IntensityString
        {
            get
            {
                return String.Format("{0:F2}", this._intensity);
            }
        }

        [XmlAttribute(AttributeName = "CyclesPerBurst")]
        public int CyclesPerBurst
        {
            get
            {
                return this._cyclesPerBurst;
            }
            set
            {
                this._cyclesPerBurst = value;
            }
        }

        [XmlAttribute(AttributeName = "DutyFactor")]
        public decimal DutyFactor
        {
            get
            {
                return this._dutyFactor;
            }
            set
            {
                this._dutyFactor = value;
            }
        }

        [XmlIgnore()]
        public string DutyFactorString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0:F1}", this._dutyFactor);
                return sb.ToString();
            }
        }

        public override bool Equals(object o)
        {
            // An exact type match is required, so an instance of a derived type never equals a
            // TreatmentRunStep.
            if (o == null || o.GetType() != GetType())
                return false;

            TreatmentRunStep item = o as TreatmentRunStep;
            // The Apply flags are not compared, so steps that differ only in which values they
            // copy are equal.
            bool result = base.Equals(item)
                && this.Intensity == item.Intensity
                && this.CyclesPerBurst == item.CyclesPerBurst
                && this.DutyFactor == item.DutyFactor;

            return result;
        }

        public override int GetHashCode()
        {
            // The hash sums mutable values, so a step changed while it sits in a hashed collection
            // can no longer be found. The addition wraps under C#'s default unchecked arithmetic.
            var hashCode = base.GetHashCode() +
                this.Intensity.GetHashCode() +
                this.CyclesPerBurst.GetHashCode() +
                this.DutyFactor.GetHashCode();

            return hashCode;
        }

    }
}
