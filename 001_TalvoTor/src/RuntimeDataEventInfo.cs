/*
 * Holds one runtime event of a treatment (time, step, power, temperature, statuses, alert, total
 * time and a free comment) and turns it into one comma-separated line. ConvertToString, which
 * ToString also uses, handles a comment that starts with "--" by returning that comment alone as
 * the whole line. Otherwise it writes the fields in a fixed column order, using three decimals for
 * power below 1 W. Any exception while formatting becomes a line starting with "#--" instead of
 * being thrown.
 */
using System;

namespace TalvoTor
{
    /// <summary>
    /// This is a class to store the runtime data events.
    /// </summary>
    public class RuntimeDataEventInfo
    {
        /// <summary>
        /// Starts as TimeSpan.MinValue until Time is set; ConvertToString passes it to
        /// HelpUtility.TimeFormat as it is.
        /// </summary>
        private TimeSpan _eventTime = TimeSpan.MinValue;
        private string _eventStepID = String.Empty;
        private float _eventPowerValueWatts = 0f;
        private float _eventTemperatureValueCelsius = 0f;
        private string _instrumentStatus = String.Empty;
        private string _stepStatus = String.Empty;
        private string _alertMessage = String.Empty;
        /// <summary>
        /// Written as a plain integer in the eighth column.
        /// </summary>
        private int _totalTreatmentTime = 0;
        private string _comments = String.Empty;

        public RuntimeDataEventInfo() { ; }
        /// <summary>
        /// Copies every value, Comments included.
        /// </summary>
        public RuntimeDataEventInfo(RuntimeDataEventInfo runtimeEvent)
        {
            this.Time = runtimeEvent.Time;
            this.StepID = runtimeEvent.StepID;
            this.PowerWatts = runtimeEvent.PowerWatts;
            this.TemperatureCelsius = runtimeEvent.TemperatureCelsius;
            this.InstrumentStatus = runtimeEvent.InstrumentStatus;
            this.StepStatus = runtimeEvent.StepStatus;
            this.Alert = runtimeEvent.Alert;
            this.TotalTreatmentTime = runtimeEvent.TotalTreatmentTime;
            this.Comments = runtimeEvent.Comments;
        }

        public TimeSpan Time
        {
            get { return _eventTime; }
            set { _eventTime = value; }
        }

        public string StepID
        {
            get { return _eventStepID; }
            set { _eventStepID = value; }
        }

        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }

        public float PowerWatts
        {
            get { return _eventPowerValueWatts; }
            set { _eventPowerValueWatts = value; }
        }

        public float TemperatureCelsius
        {
            get { return _eventTemperatureValueCelsius; }
            set { _eventTemperatureValueCelsius = value; }
        }

        public string InstrumentStatus
        {
            get { return _instrumentStatus; }
            set { _instrumentStatus = value; }
        }

        public string StepStatus
        {
            get { return _stepStatus; }
            set { _stepStatus = value; }
        }

        public string Alert
        {
            get { return _alertMessage; }
            set { _alertMessage = value; }
        }

        public int TotalTreatmentTime
        {
            get { return _totalTreatmentTime; }
            set { _totalTreatmentTime = value; }
        }

        /// <summary>
        /// Converts the event to a comma separated line
        /// </summary>
        /// <param name="runtimeEvent"></param>
        /// <returns></returns>
        public static string ConvertToString(RuntimeDataEventInfo runtimeEvent)
        {
            // runtimeEvent must not be null: it is read before the try block, so null throws
            // instead of producing an error line.
            string str = "";
            string strTime = DateTime.Now.ToString();

            // A comment that starts with "--" is a whole line by itself. It is returned with \r\n
            // and every other field is ignored; for example, Comments "-- step 2 start" yields "--
            // step 2 start\r\n".
            if (!String.IsNullOrEmpty(runtimeEvent.Comments) &&
                runtimeEvent.Comments.IndexOf("--") == 0)
            {
                return runtimeEvent.Comments + "\r\n";
            }
            else
            {
                try
                {
                    // HelpUtility.TimeFormat turns Time into the first column.
                    strTime = Utilities.HelpUtility.TimeFormat(runtimeEvent.Time, false);
                    // Power below 1 W keeps three decimals so small readings are not rounded away:
                    // 0.0456 gives 0.046, where F1 would give 0.0. Temperature always has one
                    // decimal, and Comments fills the last column.
                    if (runtimeEvent.PowerWatts < 1f)
                        str = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2:F3},{3:F1},{4},{5},{6},{7},{8}\n",
                            strTime,
                            runtimeEvent.StepID,
                            runtimeEvent.PowerWatts,
                            runtimeEvent.TemperatureCelsius,
                            runtimeEvent.InstrumentStatus,
                            runtimeEvent.StepStatus,
                            runtimeEvent.Alert,
                            runtimeEvent.TotalTreatmentTime,
                            runtimeEvent.Comments);
                    else
                        str = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2:F1},{3:F1},{4},{5},{6},{7},{8}\n",
                            strTime,
                            runtimeEvent.StepID,
                            runtimeEvent.PowerWatts,
                            runtimeEvent.TemperatureCelsius,
                            runtimeEvent.InstrumentStatus,
                            runtimeEvent.StepStatus,
                            runtimeEvent.Alert,
                            runtimeEvent.TotalTreatmentTime,
                            runtimeEvent.Comments);
                }
                catch (Exception e)
                {
                    // Any exception from formatting, including one from TimeFormat, becomes a
                    // "#--" line carrying the message, so the caller still gets a line.
                    str = "#--RuntimeDataEventInfo conversion error: " + e.Message + "\r\n";
                }

                return str;
            }
        }

        /// <summary>
        /// Converts this event to a comma separated line
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Same output as the static ConvertToString for this instance.
            return ConvertToString(this);
        }
    }
}
