/*
 * Describes the limits an instrument allows for power, duty factor, cycles per burst, transducer,
 * motion, shuttle, degassing and temperature, as plain public fields. Every constructor fills all
 * fields in one of three ways: from one fixed default set, from explicit arguments through Init,
 * or by copying another instance through CopyFrom. The model-name constructor first applies the
 * default set and then lets SetInstrumentCaps overwrite only the fields that differ for that
 * model. Any field a model branch leaves alone therefore keeps its default. UnitTypes lists model
 * names, and each either matches a branch of SetInstrumentCaps or falls through to the defaults.
 */
using System;
using System.Linq;

namespace TalvoTor
{
    /// <summary>
    /// All limits are public mutable fields, so any caller can change them after construction, and
    /// nothing in the class keeps a minimum at or below its maximum.
    /// </summary>
    public class Capabilities
    {
        #region Values

        ///   <summary>
        ///   Instrument model.
        ///   </summary>
        public string Model;

        ///   <summary>
        ///   Max allowed Peak Incident Power.
        ///   </summary>
        public double MaxPeakIncidentPower;

        ///   <summary>
        ///   Min allowed Peak Incident Power.
        ///   </summary>
        public double MinPeakIncidentPower;

        ///   <summary>
        ///   Max allowed Average Incident Power.
        ///   </summary>
        public double MaxAverageIncidentPower;

        ///   <summary>
        ///   Min allowed Average Incident Power.
        ///   </summary>
        public double MinAverageIncidentPower;

        ///   <summary>
        ///   Max allowed Duty Factor.
        ///   </summary>
        public double MaxDutyFactor;

        ///   <summary>
        ///   Min allowed Duty Factor.
        ///   </summary>
        public double MinDutyFactor;

        ///   <summary>
        ///   Max allowed Cycles Per Burst.
        ///   </summary>
        public uint MaxCyclesPerBurst;

        ///   <summary>
        ///   Min allowed Cycles Per Burst.
        ///   </summary>
        public uint MinCyclesPerBurst;

        ///   <summary>
        ///   Transducer type.
        ///   </summary>
        public TransducerTypeEnum TransducerType;

        ///   <summary>
        ///   Does the instrument have a motion system?
        ///   </summary>
        public bool HasMotion;

        ///   <summary>
        ///   Does the instrument have a shuttle?
        ///   </summary>
        public bool HasShuttle;

        ///   <summary>
        ///   Does the instrument need degassing?
        ///   </summary>
        public bool RequiresDegas;

        ///   <summary>
        ///   Min degas time in minutes.
        ///   </summary>
        public double MinDegasTimeInMinutes;

        ///   <summary>
        ///   Does the instrument have temperature control?
        ///   </summary>
        public bool RequiresTemperatureControl;

        ///   <summary>
        ///   Min allowed temperature.
        ///   </summary>
        public double MinTemperature;

        ///   <summary>
        ///   Max allowed temperature.
        ///   </summary>
        public double MaxTemperature;

        ///   <summary>
        ///   Max allowed temperature setpoint.
        ///   </summary>
        public double MaxSetPoint;

        ///   <summary>
        ///   Min allowed temperature setpoint.
        ///   </summary>
        public double MinSetPoint;

        #endregion

        /// <summary>
        /// Create instance, with defaults.
        /// </summary>
        public Capabilities()
        {
            // The argument order ends with min set point 1.5 then max set point 39, so the
            // defaults are peak power 2.5–500, average power 0–100, duty factor 0.1–50, 50–1000
            // cycles per burst, spherical transducer, no motion or shuttle, degassing required for
            // 30 minutes, no temperature control and temperature 0.5–40.
            Init("", 500, 2.5, 100, 0, 50, .1, 1000, 50, TransducerTypeEnum.Spherical, false, false, true, 30, false, .5, 40, 1.5,
                 39);
        }

        /// <summary>
        ///   Initialize with custom values.
        /// </summary>
        ///   <param name = "model">The model.</param>
        /// <param name="maxPip">The max peak incident power.</param>
        /// <param name="minPip">The min peak incident power.</param>
        /// <param name="maxAip">The max average incident power.</param>
        /// <param name="minAip">The min average incident power.</param>
        /// <param name="maxDf">The max duty factor.</param>
        /// <param name="minDf">The min duty factor.</param>
        /// <param name="maxCpb">The max cycles per burst.</param>
        /// <param name="minCpb">The min cycles per burst.</param>
        /// <param name="trans">The transducer type.</param>
        /// <param name="motion">if set to <c>true</c> [motion].</param>
        /// <param name="shuttle">if set to <c>true</c> [shuttle].</param>
        /// <param name="requiresDegas">if set to <c>true</c> [requires degas].</param>
        /// <param name="minDegasTime">The min degas time.</param>
        /// <param name="requiresTempControl">if set to <c>true</c> [requires temp control].</param>
        /// <param name="minTemperature">The min temperature.</param>
        /// <param name="maxTemperature">The max temperature.</param>
        /// <param name="minSetPoint">The min set point.</param>
        /// <param name="maxSetPoint">The max set point.</param>
        public Capabilities(string model, double maxPip, double minPip, double maxAip, double minAip, double maxDf,
                            double minDf, uint maxCpb, uint minCpb, TransducerTypeEnum trans, bool motion, bool shuttle,
                            bool requiresDegas, double minDegasTime, bool requiresTempControl, double minTemperature,
                            double maxTemperature, double minSetPoint, double maxSetPoint)
        {
            // Passes every argument straight to Init, so no model-specific values are applied even
            // when model names a known instrument.
            Init(model, maxPip, minPip, maxAip, minAip, maxDf, minDf, maxCpb, minCpb, trans, motion, shuttle, requiresDegas,
                 minDegasTime, requiresTempControl, minTemperature, maxTemperature, minSetPoint, maxSetPoint);
        }

        /// <summary>
        ///   Create from existing instance.
        /// </summary>
        ///   <param name = "orig">Instance to copy</param>
        public Capabilities(Capabilities orig)
        {
            // Takes a field-by-field copy; a null orig throws a NullReferenceException on the
            // first field read.
            CopyFrom(orig);
        }

        /// <summary>
        ///   Create instance with defaults based on instrument model.
        /// </summary>
        ///   <param name = "model">Instrument model</param>
        public Capabilities(string model)
        {
            // The defaults must be loaded first because SetInstrumentCaps only overwrites the
            // fields that differ for a model; without this step the untouched fields would stay at
            // zero or false.
            Init(model, 500, 2.5, 100, 0, 50, .1, 1000, 50, TransducerTypeEnum.Spherical, false, false, true, 30, false, .5, 40, 1.5,
                 39);

            // Example: for "E220R" every default stays except max average power 250, motion and
            // shuttle on, and 60 minutes of degassing.
            SetInstrumentCaps(model);
        }

        /// <summary>
        ///   Copies values from another instance.
        /// </summary>
        ///   <param name = "orig">Instance to copy</param>
        public void CopyFrom(Capabilities orig)
        {
            // Copies exactly the set of fields Init assigns; a field added to the class but not
            // here would keep its old value in CopyFrom and its type default in the copy
            // constructor.
            Model = orig.Model;
            MaxPeakIncidentPower = orig.MaxPeakIncidentPower;
            MinPeakIncidentPower = orig.MinPeakIncidentPower;
            MaxAverageIncidentPower = orig.MaxAverageIncidentPower;
            MinAverageIncidentPower = orig.MinAverageIncidentPower;
            MaxDutyFactor = orig.MaxDutyFactor;
            MinDutyFactor = orig.MinDutyFactor;
            MaxCyclesPerBurst = orig.MaxCyclesPerBurst;
            MinCyclesPerBurst = orig.MinCyclesPerBurst;
            TransducerType = orig.TransducerType;
            HasMotion = orig.HasMotion;
            HasShuttle = orig.HasShuttle;
            RequiresDegas = orig.RequiresDegas;
            MinDegasTimeInMinutes = orig.MinDegasTimeInMinutes;
            RequiresTemperatureControl = orig.RequiresTemperatureControl;
            MinTemperature = orig.MinTemperature;
            MaxTemperature = orig.MaxTemperature;
            MinSetPoint = orig.MinSetPoint;
            MaxSetPoint = orig.MaxSetPoint;
        }

        /// <summary>
        ///   Initialize the instance with custom values.
        /// </summary>
        ///   <param name = "model">Instrument model.</param>
        /// <param name="maxPip">The max peak incident power.</param>
        /// <param name="minPip">The min peak incident power.</param>
        /// <param name="maxAip">The max average incident power.</param>
        /// <param name="minAip">The min average incident power.</param>
        /// <param name="maxDf">The max duty factor.</param>
        /// <param name="minDf">The min duty factor.</param>
        /// <param name="maxCpb">The max cycles per burst.</param>
        /// <param name="minCpb">The min cycles per burst.</param>
        /// <param name="trans">The transducer type.</param>
        /// <param name="motion">if set to <c>true</c> [motion].</param>
        /// <param name="shuttle">if set to <c>true</c> [shuttle].</param>
        /// <param name="requiresDegas">if set to <c>true</c> [requires degas].</param>
        /// <param name="minDegasTime">The min degas time.</param>
        /// <param name="requiresTempControl">if set to <c>true</c> [requires temp control].</param>
        /// <param name="minTemperature">The min temperature.</param>
        /// <param name="maxTemperature">The max temperature.</param>
        /// <param name="minSetPoint">The min set point.</param>
        /// <param name="maxSetPoint">The max set point.</param>
        public void Init(string model, double maxPip, double minPip, double maxAip, double minAip, double maxDf,
                         double minDf, uint maxCpb, uint minCpb, TransducerTypeEnum trans, bool motion, bool shuttle,
                         bool requiresDegas, double minDegasTime, bool requiresTempControl, double minTemperature,
                         double maxTemperature, double minSetPoint, double maxSetPoint)
        {
            // Stores each argument as given, with no range or ordering check, and replaces every
            // field, so values set earlier by SetInstrumentCaps are lost.
            Model = model;
            MaxPeakIncidentPower = maxPip;
            MinPeakIncidentPower = minPip;
            MaxAverageIncidentPower = maxAip;
            MinAverageIncidentPower = minAip;
            MaxDutyFactor = maxDf;
            MinDutyFactor = minDf;
            MaxCyclesPerBurst = maxCpb;
            MinCyclesPerBurst = minCpb;
            TransducerType = trans;
            HasMotion = motion;
            HasShuttle = shuttle;
            RequiresDegas = requiresDegas;
            MinDegasTimeInMinutes = minDegasTime;
            RequiresTemperatureControl = requiresTempControl;
            MinTemperature = minTemperature;
            MaxTemperature = maxTemperature;
            MinSetPoint = minSetPoint;
            MaxSetPoint = maxSetPoint;
        }

        /// <summary>
        /// Sets the default limits for an instrument
        /// </summary>
        /// <param name="instrumentModel">instrument model.</param>
        protected void SetInstrumentCaps(string instrumentModel)
        {
            // Null becomes the empty string, and trimming plus uppercasing let " e220x" or "e220X
            // " reach the "E220X" branch; the empty string matches no branch and leaves every
            // field as it was.
            string m = (instrumentModel == null) ? "" : instrumentModel.Trim().ToUpper();
            // Zeroes every power, duty factor and cycle limit and turns off motion, shuttle,
            // degassing and temperature control, but sets nonzero temperature bounds 0.5–25 and
            // set points 1.5–24; Model is not changed.
            if (m == "UNKNOWN")
            {
                MaxPeakIncidentPower = 0;
                MinPeakIncidentPower = 0;
                MaxAverageIncidentPower = 0;
                MinAverageIncidentPower = 0;
                MaxDutyFactor = 0;
                MinDutyFactor = 0;
                MaxCyclesPerBurst = 0;
                MinCyclesPerBurst = 0;
                TransducerType = TransducerTypeEnum.Spherical;
                HasMotion = false;
                HasShuttle = false;
                RequiresDegas = false;
                MinDegasTimeInMinutes = 0;
                RequiresTemperatureControl = false;
                MinTemperature = .5;
                MaxTemperature = 25;
                MinSetPoint = 1.5;
                MaxSetPoint = 24;
            }
            else if (m == "S220")
            {
                // Returning keeps every current field; through the model constructor that means
                // S220, like S120 below, uses the defaults unchanged.
                return;
            }
            else if (m == "S220R")
            {
                // The R and X variants of S220 and S120 differ from their base only in raising max
                // average power, from the default 100 to 250.
                MaxAverageIncidentPower = 250;
            }
            else if (m == "S220X")
            {
                MaxAverageIncidentPower = 250;
            }
            else if (m == "S120")
            {
                return;
            }
            else if (m == "S120X")
            {
                MaxAverageIncidentPower = 250;
            }
            else if (m == "S120R")
            {
                MaxAverageIncidentPower = 250;
            }
            else if (m == "E220")
            {
                // E220 keeps the default max average power of 100 but adds motion and raises
                // minimum degassing to 60 minutes; E220X also raises average power to 250, and
                // E220R adds a shuttle as well.
                HasMotion = true;
                MinDegasTimeInMinutes = 60;
            }
            else if (m == "E220X")
            {
                MaxAverageIncidentPower = 250;
                HasMotion = true;
                MinDegasTimeInMinutes = 60;
            }
            else if (m == "E220R")
            {
                MaxAverageIncidentPower = 250;
                HasMotion = true;
                HasShuttle = true;
                MinDegasTimeInMinutes = 60;
            }
            else if (m == "LE220")
            {
                MaxAverageIncidentPower = 250;
                // The LE220 models switch from the spherical default to a line transducer; LE220R
                // also adds the shuttle.
                TransducerType = TransducerTypeEnum.Line;
                HasMotion = true;
                MinDegasTimeInMinutes = 60;
            }
            else if (m == "LE220R")
            {
                MaxAverageIncidentPower = 250;
                TransducerType = TransducerTypeEnum.Line;
                HasMotion = true;
                HasShuttle = true;
                MinDegasTimeInMinutes = 60;
            }
            else if (m == "L8")
            {
                MaxAverageIncidentPower = 250;
                TransducerType = TransducerTypeEnum.Line;
                HasMotion = true;
                // L8 gets the same limits as L120 and L220 below: line transducer, motion, average
                // power 250 and a 45-minute minimum degas.
                MinDegasTimeInMinutes = 45;
            }
            else if (m.Contains("M220") && m != "M220X")
            {
                MaxPeakIncidentPower = 75;
                MaxAverageIncidentPower = 20;
                TransducerType = TransducerTypeEnum.Flat;                
                RequiresDegas = false;
                MinDegasTimeInMinutes = 0;
                RequiresTemperatureControl = true;
                MinTemperature = 4;
                MaxTemperature = 42;
                MinSetPoint = 6;
                MaxSetPoint = 40;
            }
            else if (m == "M220X")
            {
                MaxPeakIncidentPower = 75;
                MaxAverageIncidentPower = 20;
                TransducerType = TransducerTypeEnum.Flat;                
                RequiresDegas = false;
                MinDegasTimeInMinutes = 0;
                RequiresTemperatureControl = true;
                MinTemperature = 4;
                MaxTemperature = 42;
                MinSetPoint = 6;
                MaxSetPoint = 40;
            }
            else if (m == "F220")
            {
                // F220 keeps the spherical transducer and degassing defaults but widens max duty
                // factor to 75 and max cycles per burst to 10000, along with average power 250.
                MaxAverageIncidentPower = 250;
                MaxDutyFactor = 75;
                MaxCyclesPerBurst = 10000;
            }
            else if (m == "L120" || m == "L220")
            {
                MaxAverageIncidentPower = 250;
                TransducerType = TransducerTypeEnum.Line;
                HasMotion = true;
                MinDegasTimeInMinutes = 45;
            }
        }

        /// <summary>
        /// Static and shared, and the array itself is writable, so replacing an entry changes it
        /// for every reader. The mixed-case entries still match the same branches as their
        /// uppercase forms because SetInstrumentCaps compares the uppercased name; for example,
        /// "Unknown" reaches the UNKNOWN branch.
        /// </summary>
        public static string[] UnitTypes = {"", "Unknown", "Simulation", "Disconnected", "S220", "S220X", "S220R", "S120", "S120X", "S120R",
                                            "E220", "E220X", "E220R", "LE220", "LE220R", "L8", "M220", "M220X", "F220", "L120", "L220"};
    }
}
