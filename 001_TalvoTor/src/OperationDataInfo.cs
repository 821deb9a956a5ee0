/*
 * Holds the timings, tube type, status, status description and error of one sample-processing run
 * as plain settable properties. A new instance starts with both times at DateTime.MinValue, the
 * tube type "Microtube", empty text fields and zero totals. The second constructor copies every
 * property from another instance.
 */
using System;


namespace TalvoTor
{
    public class OperationDataInfo
    {
        /// <summary>
        /// Stays DateTime.MinValue until assigned, as does the end time.
        /// </summary>
        protected DateTime _startTime = DateTime.MinValue;
        protected DateTime _endTime = DateTime.MinValue;
        protected string _tubeType = "Microtube";
        protected string _status = "";
        protected string _statusDescription = "";
        protected string _error = "";
        protected int _totalRunTime = 0;
        protected int _totalTreatmentTime = 0;

        public OperationDataInfo()
        {
        }

        /// <summary>
        /// Copies each property in turn. Strings are immutable, so the copy shares no changeable
        /// state with the source. A null argument throws on the first read.
        /// </summary>
        public OperationDataInfo(OperationDataInfo data)
        {
            StartTime = data.StartTime;
            EndTime = data.EndTime;
            TubeType = data.TubeType;
            TotalRunTime = data.TotalRunTime;
            TotalTreatmentTime = data.TotalTreatmentTime;
            Status = data.Status;
            StatusDescription = data.StatusDescription;
            Error = data.Error;
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        public string TubeType
        {
            get { return _tubeType; }
            set { _tubeType = value; }
        }
        /// <summary>
        /// Plain integer with no unit or range enforced; zero until set.
        /// </summary>
        public int TotalRunTime
        {
            get { return _totalRunTime; }
            set { _totalRunTime = value; }
        }
        public int TotalTreatmentTime
        {
            get { return _totalTreatmentTime; }
            set { _totalTreatmentTime = value; }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public string StatusDescription
        {
            get { return _statusDescription; }
            set { _statusDescription = value; }
        }
        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }
    }
}
