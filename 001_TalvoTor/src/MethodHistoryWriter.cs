/*
 * Writes the run history text file that MethodHistory parses: "key,value" header lines, the
 * method's steps between "method steps" and "end method steps", the run-time rows after
 * "runtime data" and a header row, then "end runtime data" and the end-of-run lines. The history
 * being written is shared by every writer, so MethodHistoryWriter.Instance and the writer of the
 * history collection append to the same file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TalvoTor
{
    /// <summary>
    /// Every instance shares one static history and one static lock, so setting History on any
    /// writer redirects all of them. WriteInitDataToFile builds the header and step listing in
    /// memory and replaces the file at the path it is given in one write. Every later call appends
    /// to History.FullName instead, so the two match only when that path is History.FullName. A run
    /// is written by setting History, writing the initial data, appending runtime rows and notes,
    /// and closing with AppendEndData. File errors are logged and returned as false rather than
    /// thrown.
    /// </summary>
    public class MethodHistoryWriter
    {
        private static MethodHistory _history = null;
        /// <summary>
        /// Serialises the WriteAllText and AppendAllText calls of every instance and thread.
        /// </summary>
        private static readonly object _fileLock = new object();

        public static MethodHistoryWriter Instance = new MethodHistoryWriter();

        public MethodHistory History
        {
            get { return _history; }
            set { _history = value; }
        }

        public bool WriteInitDataToFile(string path)
        {
            // Without a history nothing is written and false is returned.
            if (_history == null) return false;
            XmlMethod method = _history.Method;
            StringBuilder sb = new StringBuilder();
            sb.Append("method name," + method.Name + "\r\n");
            sb.Append("file folder," + method.FileFolder + "\r\n");
            // DateText writes n/a for DateTime.MinValue; the created-on line below is written
            // without it.
            sb.Append("last run date and time," + DateText(method.LastRunOn) + "\r\n");
            sb.Append("last edit date and time," + DateText(method.LastEditedOn) + "\r\n");
            sb.Append("created on," + method.CreatedOn + "\r\n");
            sb.Append("created by," + method.CreatedBy + "\r\n");
            sb.Append("creation notes," + method.CreationNotes + "\r\n");
            sb.Append("locked/unlocked," + (method.Locked ? "locked" : "unlocked") + "\r\n");
            // Invariant culture keeps '.' as the decimal mark, so 37.5 cannot become 37,5 and add
            // a field to a comma-separated line.
            sb.Append(Format("temperature limit range,{0},{1}\r\n", method.MinTemperature, method.MaxTemperature));
            sb.Append(Format("temperature resume range,{0},{1}\r\n", method.MinTemperatureResumeValue, method.MaxTemperatureResumeValue));
            sb.Append(Format("temperature control setpoint,{0}\r\n", method.TemperatureSetpoint));
            sb.Append("plate file," + method.PlateFilename + "\r\n");
            sb.Append("instrument id," + _history.InstrumentDataInfo.ID + "\r\n");
            sb.Append("instrument type," + _history.InstrumentDataInfo.Type + "\r\n");
            sb.Append("com port," + _history.InstrumentDataInfo.CommunicationPort + "\r\n");
            sb.Append("start date and time," + _history.OperationData.StartTime + "\r\n");
            sb.Append("tube type," + _history.OperationData.TubeType + "\r\n");
            sb.Append("method steps\r\n");
            // Each top-level step is written by AppendStep, which recurses, so nested steps appear
            // between their parent's begin and end lines.
            foreach (RunStep step in method.Steps)
                AppendStep(sb, step);
            sb.Append("end method steps\r\n");
            sb.Append("runtime data\r\n");
            // Column header for the rows that AppendRunTimeData appends after it.
            sb.Append("time,step id,power (W),temperature (C),instrument status,step status,alert,total treatment time,comments\r\n");
            try
            {
                // Creates the folder first; a bare file name has an empty folder part, which makes
                // CreateDirectory throw and lands in the catch.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Replaces any existing file at that path.
                lock (_fileLock)
                    File.WriteAllText(path, sb.ToString());
                return true;
            }
            catch (Exception ex)
            {
                Global.Logger.LogError("MethodHistoryWriter.WriteInitDataToFile(): " + ex.Message);
                return false;
            }
        }

        public bool AppendRunTimeData(RuntimeDataEventInfo runtimeEvent)
        {
            if (runtimeEvent == null) return false;
            return Append(RuntimeDataEventInfo.ConvertToString(runtimeEvent));
        }

        /// <summary>
        /// Empties the queue into the file; it holds RuntimeDataEventInfo records and "--" comment
        /// lines.
        /// </summary>
        public bool AppendRunTimeData(Queue<object> eventQueue)
        {
            if (eventQueue == null) return false;
            StringBuilder sb = new StringBuilder();
            // Drains under the queue's own lock, so code that enqueues while holding the same lock
            // waits until the batch is taken.
            lock (eventQueue)
            {
                while (eventQueue.Count > 0)
                {
                    object item = eventQueue.Dequeue();
                    // Records are converted with ConvertToString, other non-null items are written
                    // exactly as ToString returns them with nothing added, and nulls are skipped.
                    if (item is RuntimeDataEventInfo)
                        sb.Append(RuntimeDataEventInfo.ConvertToString((RuntimeDataEventInfo)item));
                    else if (item != null)
                        sb.Append(item.ToString());
                }
            }
            // An empty queue counts as success without touching the file.
            return sb.Length == 0 || Append(sb.ToString());
        }

        public bool AppendEndData()
        {
            if (_history == null) return false;
            OperationDataInfo data = _history.OperationData;
            // Closes the runtime section and writes the end-of-run lines, including the run notes.
            return Append("end runtime data\r\n" +
                "end date and time," + data.EndTime + "\r\n" +
                "total treatment time," + data.TotalTreatmentTime + "\r\n" +
                "total run time," + data.TotalRunTime + "\r\n" +
                "status," + data.Status + "\r\n" +
                "error," + data.Error + "\r\n" +
                "run notes," + _history.Method.RunNotes + "\r\n");
        }

        public bool AppendRunNotes()
        {
            if (_history == null) return false;
            // Writes a separate run notes line on every call.
            return Append("run notes," + _history.Method.RunNotes + "\r\n");
        }

        private bool Append(string text)
        {
            // Needs a history with a file name; appends go to History.FullName, not to the path
            // given to WriteInitDataToFile.
            if (_history == null || string.IsNullOrEmpty(_history.FullName)) return false;
            try
            {
                lock (_fileLock)
                    File.AppendAllText(_history.FullName, text);
                return true;
            }
            catch (Exception ex)
            {
                Global.Logger.LogError("MethodHistoryWriter.Append(): " + ex.Message);
                return false;
            }
        }

        private static void AppendStep(StringBuilder sb, RunStep step)
        {
            string id = step.UniqueIdentifier.ToString();
            // ProcessRunStep is tested before GroupRunStep, so process steps get their own line
            // even if they are also groups; a step of any type not listed writes nothing.
            if (step is ProcessRunStep)
            {
                ProcessRunStep p = (ProcessRunStep)step;
                // Commas in the samples text become '|', so "1,2,3" is written as "1|2|3" and
                // stays in one field.
                sb.Append(Format("begin process,{0},Iterations={1},xDither={2},xyDitherSpeed={3},yDither={4},xyDwellTime={5},zDither={6},zDitherSpeed={7},zDwellTime={8},Samples={9}\r\n",
                    id, p.Iterations, p.xDither, p.xyDitherSpeed, p.yDither, p.xyDwellTime, p.zDither, p.zDitherSpeed, p.zDwellTime,
                    p.Samples.ToString().Replace(',', '|')));
                foreach (RunStep child in p.Steps) AppendStep(sb, child);
                sb.Append("end process\r\n");
            }
            else if (step is GroupRunStep)
            {
                // Groups write only their iteration count, then their children recursively.
                sb.Append(Format("begin group,{0},Iterations={1}\r\n", id, step.Iterations));
                foreach (RunStep child in step.Steps) AppendStep(sb, child);
                sb.Append("end group\r\n");
            }
            else if (step is TreatmentRunStep)
            {
                TreatmentRunStep t = (TreatmentRunStep)step;
                // The field labels here are the names MethodHistory reads back, so changing them
                // changes the file format.
                sb.Append(Format("treatment,{0},Duration={1},Duty Factor={2},Intensity={3},Cycles Per Burst={4}\r\n",
                    id, t.Duration, t.DutyFactor, t.Intensity, t.CyclesPerBurst));
            }
            else if (step is DelayRunStep)
                sb.Append(Format("delay,{0},Delay Time={1}\r\n", id, step.Duration));
            else if (step is MessagePromptRunStep)
                sb.Append(Format("prompt,{0},Message=\"{1}\"\r\n", id, ((MessagePromptRunStep)step).Message));
        }

        private static string DateText(DateTime time)
        {
            return time == DateTime.MinValue ? "n/a" : time.ToString();
        }

        private static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
