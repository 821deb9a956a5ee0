#region MethodHistory Informaiton
// File: MethodHistory.cs
// Purpose: This file defines a class to store information about a specific run of the Talvotor
//          It creates the run's unique file name and provides a constructor from an XmlMethod and
//          the class that defines the history file's text format
#endregion

using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using BitFactory.Logging;
using Utilities.Extensions;

using Utilities;
using Utilities.FormattedFileIO;
using Utilities.GlobalDefs;
using Telerik.WinControls.UI.Docking;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace TalvoTor
{
    /// <summary>
    /// Stores the record of one instrument run and converts it to and from its text history file.
    /// The record holds a method copy, operation data, the instrument's identity and the logged
    /// runtime events. The file path is built from the method name and its last-run time under the
    /// configured history folder, and setting FullName splits that path back into Name and
    /// FileFolder. Reading goes through CreateFromFile or PreloadFromFile to ParseHistoryFile,
    /// which passes the open reader to ParseDataInfo; header lines go to ParseMethodInfo or to
    /// operation and instrument fields, while the step and runtime sections are collected for
    /// ParseMethodSteps and ParseRuntimeDataEvents. Setters store copies and getters create empty
    /// parts on demand, except for the event list, which is held by reference.
    /// </summary>
    public class MethodHistory
    {
        /// <summary>
        /// Holds the largest per-event total treatment time read from the eighth runtime field
        /// during the latest ParseRuntimeDataEvents call. It is reset to zero at the start of each
        /// such call, and ParseDataInfo reads it when filling TotalTreatmentTime.
        /// </summary>
        private static int maxTreatmentTime_ = 0;
        /// <summary>
        /// The FullName setter is the only writer of these three fields and always sets them
        /// together: either all empty, or all derived from one trimmed path.
        /// </summary>
        private string _name;
        private string _fileFolder;
        private string _fullName;
        public string FileFolder { get { return _fileFolder; } }
        public string Name { get { return _name; } }
        /// <summary>
        /// Takes the text after the last backslash and removes the history extension, so a path
        /// ending in \Sub\Lysis_run plus the extension gives Lysis_run; a path with no backslash is
        /// used whole.
        /// </summary>
        public static string GetNameFromPath(string fullPath)
        {
            string newName = fullPath;
            int pos = newName.LastIndexOf(Path.DirectorySeparatorChar);
            if (pos >= 0)
                newName = newName.Substring(pos + 1);
            newName = newName.Replace(SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION, "");
            return newName;
        }
        /// <summary>
        /// Gives the sub-folder of the history root that holds the file. It removes the root with
        /// its trailing backslash and the extension, then keeps what precedes the last backslash.
        /// Root\A\B\run becomes A\B, while a file directly in the root leaves no backslash and
        /// yields an empty string.
        /// </summary>
        public static string GetFolderFromPath(string fullPath)
        {
            string folder = fullPath;
            folder = folder.Replace(SystemSettings.Only.HistoryFilesFolder + Path.DirectorySeparatorChar, "");
            folder = folder.Replace(SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION, "");
            int pos = folder.LastIndexOf(Path.DirectorySeparatorChar);
            if (pos >= 0)
                folder = folder.Substring(0, pos);
            else
                folder = "";
            return folder;
        }
        /// <summary>
        /// Joins the history root, the name, an underscore, the caller's date-time text and the
        /// history extension. The date-time text is inserted unchanged, so the caller must already
        /// have it in file-name form.
        /// </summary>
        public static string GetPath(string name, string folder, string datetime)
        {
            string path = SystemSettings.Only.HistoryFilesFolder + Path.DirectorySeparatorChar;   // for now, the file name is the same as the date and time portion of the file name
            path += name;
            path += "_" + datetime;
            path += SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION;
            return path;
        }
        /// <summary>
        /// Gives the path for a method's run from its Name and LastRunOn through the DateTime
        /// overload; the method is only read here.
        /// </summary>
        public static string GetPathFromMethod(ref XmlMethod method)
        {
            return GetPath(method.Name, method.LastRunOn);
        }
        /// <summary>
        /// Builds root\name_M-D-Y_H-M-S plus the extension, with a 24-hour hour and no zero
        /// padding. For example, month 3, day 7, hour 9, minute 5 and second 2 give
        /// _3-7-&lt;year&gt;_9-5-2. Two runs of one method within the same second map to the same
        /// path.
        /// </summary>
        public static string GetPath(string methodName, DateTime lastRunOn)
        {
            string path = SystemSettings.Only.HistoryFilesFolder + Path.DirectorySeparatorChar;
            // A LastRunOn of DateTime.MinValue, which ParseMethodInfo stores for n/a, is replaced
            // by the current time, so each call can give a different path for such a method.
            if (lastRunOn == DateTime.MinValue)
                lastRunOn = DateTime.Now;
            path += methodName;
            path += "_";
            path += lastRunOn.Month.ToString();
            path += "-";
            path += lastRunOn.Day.ToString();
            path += "-";
            path += lastRunOn.Year.ToString();
            path += "_";
            path += lastRunOn.Hour.ToString();
            path += "-";
            path += lastRunOn.Minute.ToString();
            path += "-";
            path += lastRunOn.Second.ToString();
            path += SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION;
            return path;
        }
        public string FullName
        {
            get { return _fullName; }
            set
            {
                // Resetting first means an empty value, or any path rejected below, leaves Name,
                // FileFolder and FullName all empty rather than partly from an older path.
                _name = string.Empty;
                _fileFolder = string.Empty;
                _fullName = string.Empty;
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        string val = value.Trim();
                        // The FileInfo is built only to validate the path; the object itself is
                        // never used. Its constructor throws ArgumentException,
                        // PathTooLongException or NotSupportedException for bad paths, and the
                        // handlers below log these instead of passing them on.
                        FileInfo info = new FileInfo(val);
                        _name = GetNameFromPath(val);
                        _fileFolder = GetFolderFromPath(val);
                        _fullName = val;
                    }
                }
                catch (ArgumentException ex)
                {
                    Global.Logger.LogError("MethodHistory.FullName: " + ex.Message);
                }
                catch (PathTooLongException ex)
                {
                    Global.Logger.LogError("MethodHistory.FullName: " + ex.Message);
                }
                catch (NotSupportedException ex)
                {
                    Global.Logger.LogError("MethodHistory.FullName: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// These three fields start null. Their property getters create empty objects on first use,
        /// and their setters store copies.
        /// </summary>
        private XmlMethod _method = null;
        private OperationDataInfo _operationData = null;
        private InstrumentDataInfo _instrumentData = null;
        /// <summary>
        /// Unlike the other parts, the event list is exposed and replaced by reference through
        /// RuntimeDataEvents, so anyone holding it shares it with this record.
        /// </summary>
        private List<RuntimeDataEventInfo> _runtimeEvents = new List<RuntimeDataEventInfo>();
        /// <summary>
        /// Creates an empty record with no path. Each part is created through its setter, so none
        /// is null afterwards.
        /// </summary>
        public MethodHistory()
        {
            this.FullName = string.Empty;
            this.OperationData = new OperationDataInfo();
            this.Method = new XmlMethod();
            this.InstrumentDataInfo = new InstrumentDataInfo();
            this.RuntimeDataEvents = new List<RuntimeDataEventInfo>();
        }
        /// <summary>
        /// Creates the record for starting or restarting a run of the given method. If a history
        /// file already exists at the run's path, its operation data, instrument identity and
        /// events are copied in so logging resumes from them. The method settings always come from
        /// the caller, not from the file.
        /// </summary>
        public MethodHistory(ref XmlMethod method)
        {
            this.Method = method;
            // Because a LastRunOn of MinValue maps to the current time, this path can differ from
            // the one the Method setter computed just before.
            this.FullName = MethodHistory.GetPathFromMethod(ref method);

            
            //  load the file if it already exists for restart
            if ( File.Exists(this.FullName) )
            {
                // CreateFromFile returns null on any read or parse failure, and that case falls
                // back to empty parts just as when no file exists.
                MethodHistory mh = MethodHistory.CreateFromFile(this.FullName);
                if ( mh != null )
                {                    
                    this.OperationData = new OperationDataInfo(mh.OperationData);
                    this.InstrumentDataInfo = new InstrumentDataInfo(mh.InstrumentDataInfo);
                    this.RuntimeDataEvents = new List<RuntimeDataEventInfo>();
                    // The events are copied into a new list, so this record does not share the
                    // loaded record's list.
                    this.RuntimeDataEvents.AddRange(mh.RuntimeDataEvents.ToArray());
                }
                else
                {
                    this.OperationData = new OperationDataInfo();
                    this.InstrumentDataInfo = new InstrumentDataInfo();
                    this.RuntimeDataEvents = new List<RuntimeDataEventInfo>();   
                }                
            }
            else
            {
                this.OperationData = new OperationDataInfo();
                this.InstrumentDataInfo = new InstrumentDataInfo();
                this.RuntimeDataEvents = new List<RuntimeDataEventInfo>();                
            }

        }

        /// <summary>
        /// Copy constructor. Each part is rebuilt through copy constructors, so the two records
        /// share no part objects, although the source's own instrument data is changed in place
        /// before it is copied.
        /// </summary>
        public MethodHistory(ref MethodHistory history)
        {
            this.OperationData = new OperationDataInfo(history.OperationData);
            this.Method = new XmlMethod(history.Method);
            // demo mode
            if (history._instrumentData.Type.CompareTo("S2I") == 0)
            {
                // When the source's instrument type equals the literal S2I, it is replaced by the
                // model of the method copy made just above. The ID and then the port are replaced
                // by the connected instrument's values only when they equal the literals checked
                // here, and each nested check runs only after the one before it matched.
                history._instrumentData.Type = this._method.InstrumentModel;
                if (history._instrumentData.ID.CompareTo("12345") == 0)
                {
                     // With no connected Global.Instrument, the ID and the port become empty
                     // strings.
                     history._instrumentData.ID = (Global.Instrument != null) ? Global.Instrument.InstrumentSerialNumber : string.Empty;
                     if (history._instrumentData.CommunicationPort.CompareTo("COM4") == 0)
                          history._instrumentData.CommunicationPort = (Global.Instrument != null) ? Global.Instrument.ComPort : string.Empty;
                }
            }
            // ensure the instrument data has a serial number (which is about the only reason this exists in the first place
            this.InstrumentDataInfo = new InstrumentDataInfo(history.InstrumentDataInfo);
            this.RuntimeDataEvents = new List<RuntimeDataEventInfo>();
            this.RuntimeDataEvents.AddRange(history.RuntimeDataEvents.ToArray());
            // The path is recomputed from this record's method copy; it is the same as the one the
            // Method setter set, unless LastRunOn is MinValue and the current time has moved on.
            this.FullName = MethodHistory.GetPathFromMethod(ref _method);
        }
        /// <summary>
        /// Empties the record. The event list and the current method are cleared in place first, so
        /// callers still holding them through the getters also see them emptied; the parts are then
        /// replaced with fresh objects.
        /// </summary>
        public void Clear()
        {
            this._runtimeEvents.Clear();

            if (this._method != null)
                this._method.Clear();

            this.OperationData = new OperationDataInfo();
            this.Method = new XmlMethod();
            this.InstrumentDataInfo = new InstrumentDataInfo();
            this.RuntimeDataEvents = new List<RuntimeDataEventInfo>();

            // Must run last, because the Method setter above sets a path from the new empty
            // method; this returns FullName, Name and FileFolder to empty.
            this.FullName = string.Empty;
        }
        public XmlMethod Method
        {
            get
            {
                // Created on demand, so this getter never returns null.
                if (this._method == null)
                    this._method = new XmlMethod();

                return this._method;
            }
            set
            {
                // A copy is stored, so later changes to the caller's object do not reach this
                // record, and null becomes an empty method.
                if (value == null)
                    this._method = new XmlMethod();
                else
                    this._method = new XmlMethod(value);

                // Every assignment recomputes FullName from the stored copy's Name and LastRunOn,
                // replacing any path set earlier. ParseDataInfo writes _method directly, so a
                // parsed record keeps its file path.
                string path = MethodHistory.GetPathFromMethod(ref this._method);
                this.FullName = path;
            }

        }
        public OperationDataInfo OperationData
        {
            get
            {
                if (this._operationData == null)
                    this._operationData = new OperationDataInfo();

                return this._operationData;
            }
            set
            {
                // Stores a copy, or an empty object for null, in the same way as the Method
                // setter.
                if (value == null)
                    this._operationData = new OperationDataInfo();
                else
                    this._operationData = new OperationDataInfo(value);
            }
        }
        public InstrumentDataInfo InstrumentDataInfo
        {
            get
            {
                if (_instrumentData == null)
                    _instrumentData = new InstrumentDataInfo();

                return _instrumentData;
            }
            set
            {
                if (value == null)
                    _instrumentData = new InstrumentDataInfo();
                else
                    _instrumentData = new InstrumentDataInfo(value);
            }
        }
        public List<RuntimeDataEventInfo> RuntimeDataEvents
        {
            get { return _runtimeEvents; }
            // No copy is made and null is accepted; AddRuntimeEvent skips adding while the list is
            // null.
            set { _runtimeEvents = value; }
        }

        /// <summary>
        /// Reads a history file for listing. With headerOnly true, parsing stops at the method
        /// steps marker, so only the method settings and instrument identity are filled. Returns
        /// null for a null or missing file, and also when ParseHistoryFile fails, because it logs
        /// and returns null itself; the catch here logs any exception that escapes it.
        /// </summary>
        public static MethodHistory PreloadFromFile(FileInfo info, bool headerOnly)
        {
            if (info == null || !info.Exists)
                return null;

            MethodHistory ret;
            try
            {
                ret = MethodHistory.ParseHistoryFile(info.FullName, headerOnly);
            }
            catch (Exception ex)
            {
                string msg = string.Format("Failed to read history data from file {0}: {1}", info.FullName, ex.Message);
                Global.Logger.LogError(msg);
                return null;
            }
            return ret;
        }
        /// <summary>
        /// Parses every section, including steps and runtime events. Returns null for a null or
        /// missing file and after any logged failure.
        /// </summary>
        public static MethodHistory CreateFromFile(FileInfo info)
        {
            if (info == null)
                return null;

            MethodHistory ret;
            try
            {
                if (!info.Exists)
                    return null;
                // this is very slow in conjunction with preload
                ret = MethodHistory.ParseHistoryFile(info.FullName, false);
            }
            catch (Exception ex)
            {
                string msg = string.Format("Failed to read history data from file {0}: {1}", info.FullName, ex.Message);
                Global.Logger.LogError(msg);
                return null;
            }
            return ret;
        }
        public static MethodHistory CreateFromFile(string fullPath)
        {
            // Empty text and anything Global.IsValidFilename refuses give null before the text
            // reaches the FileInfo constructor.
            if (string.IsNullOrEmpty(fullPath) || !Global.IsValidFilename(fullPath))
                return null;

            return CreateFromFile(new FileInfo(fullPath));
        }
        public void AddRuntimeEvent(RuntimeDataEventInfo runtimeEvent)
        {
            // Null events are ignored, and so is any event while the list has been set to null.
            if (_runtimeEvents != null && runtimeEvent != null)
                _runtimeEvents.Add(runtimeEvent);
        }
        /// <summary>
        /// Returns true only when the ID matches a Treatment step at the top level or directly
        /// inside a group; deeper nesting is not searched. IDs are compared with the Guid's
        /// ToString text, which is lowercase with hyphens, so the caller must pass that exact form.
        /// A null stepID throws.
        /// </summary>
        public bool IsTreatmentStep(string stepID)
        {
            bool ret = false;
            foreach (RunStep step in this.Method.Steps)
            {
                if (stepID.CompareTo(step.UniqueIdentifier.ToString()) == 0)
                {
                    if (step.Type == RunStep.RunStepType.Treatment)
                        ret = true;
                    // Stops the search at the first matching ID, even when that step is not a
                    // treatment.
                    break;
                }
                else if (step is GroupRunStep)
                {
                    GroupRunStep grp = step as GroupRunStep;
                    foreach (RunStep stp in grp.Steps)
                    {
                        if (stepID.CompareTo(stp.UniqueIdentifier.ToString()) == 0)
                        {
                            if (stp.Type == RunStep.RunStepType.Treatment)
                                ret = true;
                            // This break leaves only the group's loop. The outer loop goes on, but
                            // ret can only change to true, so the answer holds.
                            break;
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Finds a step in the same way as IsTreatmentStep and returns a Copy of it, so changes
        /// made by the caller do not alter the method. Returns null when no step has the ID.
        /// </summary>
        public RunStep GetRunStep(string stepID)
        {
            RunStep ret = null;
            foreach (RunStep step in this.Method.Steps)
            {
                if (stepID.CompareTo(step.UniqueIdentifier.ToString()) == 0)
                {
                    ret = step.Copy();
                    break;
                }
                else if (step is GroupRunStep)
                {
                    GroupRunStep grp = step as GroupRunStep;
                    foreach (RunStep stp in grp.Steps)
                    {
                        if (stepID.CompareTo(stp.UniqueIdentifier.ToString()) == 0)
                        {
                            ret = stp.Copy();
                            break;
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Splits a trimmed line on commas; empty lines and lines starting with -- return null and
        /// are skipped. Because fields are comma-separated, a value containing a comma is split, so
        /// a run note "a, b" keeps only "a".
        /// </summary>
        private static string[] ParseLine(string line)
        {
            if (string.IsNullOrEmpty(line) || line.IndexOf("--") == 0)
                return null;

            string[] items = line.Split(new char[] { ',' });
            if (items == null)
                return null;

            return items;
        }
        /// <summary>
        /// Same as passing false for headerOnly.
        /// </summary>
        public static MethodHistory ParseHistoryFile(string filePath)
        {
            return ParseHistoryFile(filePath, false);
        }
        public static MethodHistory ParseHistoryFile(string filePath, bool headerOnly)
        {
            // In the forms designer no file is read, and null is returned.
            if (HelpUtility.DesignMode) return null;
            if (!System.IO.File.Exists(filePath)) return null;

            MethodHistory history = null;
            FileStream fileStream = null;
            StreamReader reader = null;
            try
            {
                fileStream = File.OpenRead(filePath);
                reader = new StreamReader(fileStream);
                // Parts start empty from the default constructor and FullName is set from the
                // path, so Name and FileFolder come from the file's location rather than from its
                // contents.
                history = new MethodHistory();
                history.FullName = filePath;
                MethodHistory.ParseDataInfo(ref history, ref reader, headerOnly);

            }
            catch (Exception ex)
            {
                // Any parse error discards the whole record, such as a known key with no value or
                // an unparseable number, date or GUID. Callers see only null and the log entry.
                history = null;
                Global.Logger.LogError("Failed to parse history file: " + ex.Message);
            }
            finally
            {
                // Closing the reader also closes the stream; closing the stream again afterwards
                // has no further effect.
                if (reader != null) reader.Close();
                if (fileStream != null) fileStream.Close();
            }

            return history;
        }
        /// <summary>
        /// Reads the file line by line as a small state machine. Header lines become method
        /// settings, operation data and instrument identity. Lines between the method steps markers
        /// and between the runtime data markers are only collected, then turned into steps and
        /// events after the whole file is read. Values go into locals and are written to history at
        /// the end.
        /// </summary>
        private static void ParseDataInfo(ref MethodHistory history, ref StreamReader reader, bool headerOnly)
        {
            OperationDataInfo operationData = new OperationDataInfo();
            InstrumentDataInfo instrumentData = new InstrumentDataInfo();
            XmlMethod method = new XmlMethod();
            RunStepList stepList = new RunStepList();
            List<RuntimeDataEventInfo> runtimeEvents = new List<RuntimeDataEventInfo>();

            List<string[]> methodLines = new List<string[]>();
            bool readingMethod = false;

            List<string[]> runtimeLines = new List<string[]>();
            bool readingRuntime = false;

            string runNotes = string.Empty;

            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine().Trim();

                string[] items = MethodHistory.ParseLine(line);
                if (items == null || items.Length == 0) continue;

                string name = items[0].ToLower().Trim();

                // Method-setting keys are tried only outside the step section, so step rows never
                // reach ParseMethodInfo. A matched setting line is finished here and is not
                // checked against the keys below.
                if ( !readingMethod  )
                {
                    if (MethodHistory.ParseMethodInfo(items, ref method))
                        continue;
                }
               
                // Every known key needs a value in the second field; a line with only the key
                // throws here and the whole file is rejected. Start and end times use
                // DateTime.Parse and the totals use int.Parse, so an unreadable value also rejects
                // the file.
                if (name.Equals("start date and time"))
                    operationData.StartTime = DateTime.Parse(items[1].Trim());
                else if (name.Equals("end date and time"))
                    operationData.EndTime = DateTime.Parse(items[1].Trim());
                else if (name.Equals("tube type"))
                    operationData.TubeType = items[1].Trim();
                else if (name.Equals("total treatment time"))
                    operationData.TotalTreatmentTime = int.Parse(items[1].Trim());
                else if (name.Equals("total run time"))
                    operationData.TotalRunTime = int.Parse(items[1].Trim());
                else if (name.Equals("status"))
                    operationData.Status = items[1].Trim();
                else if (name.Equals("error"))
                    operationData.Error = items[1].Trim();
                else if (name.Equals("instrument id"))
                    instrumentData.ID = items[1].Trim();
                else if (name.Equals("instrument type"))
                    instrumentData.Type = items[1].Trim();
                else if (name.Equals("com port"))
                    instrumentData.CommunicationPort = items[1].Trim();
                else if (name.Equals("method steps"))
                    readingMethod = true;
                else if (name.Equals("end method steps"))
                    readingMethod = false;
                else if(name.Equals("runtime data"))
                    readingRuntime = true;
                else if (name.Equals("end runtime data"))
                    readingRuntime = false;
                else if (readingMethod) // needs to be last!
                    methodLines.Add(items);
                else if (readingRuntime)
                    runtimeLines.Add(items);
                // In header-only mode the loop stops at the method steps marker, so settings and
                // identity written after that marker are never read.
                if (readingMethod && headerOnly)
                    break;
            }
            // These are set directly on the fields rather than through the setters, so FullName
            // keeps the file path instead of being recomputed from the method.
            history._method = method;
            history._instrumentData = instrumentData;

            // Header-only results keep the empty operation data from the default constructor, even
            // though any operation lines before the steps marker were parsed into the local copy.
            if (!headerOnly)
            {
                // Both parsers return null for empty input, so they are called only when lines
                // were collected; otherwise the empty defaults are kept.
                if (methodLines.Count > 0)
                    stepList = MethodHistory.ParseMethodSteps(methodLines);
                if (runtimeLines.Count > 0)
                    runtimeEvents = ParseRuntimeDataEvents(runtimeLines);

                history._operationData = operationData;
                history._method = method;
                history._method.InstrumentModel = instrumentData.Type;  // copy "stamped" instrument type from history
                history._method.Steps = stepList;
                history._method.RunNotes += runNotes;
                history._runtimeEvents = runtimeEvents;
                // The stored total is the file's total treatment time combined through
                // HelpUtility.Max with the per-event totals tracked in maxTreatmentTime_ during
                // runtime parsing.
                history._operationData.TotalTreatmentTime = HelpUtility.Max(
                    history._operationData.TotalTreatmentTime,
                    maxTreatmentTime_
                    );
            }

        }
        /// <summary>
        /// Applies one header line to the method. Returns true when its key is a method setting,
        /// and false otherwise, including for lines with fewer than two fields. Exact keys are
        /// compared in lowercase; the temperature and plate keys match anywhere in the key text, so
        /// any key containing "plate" sets PlateFilename. Number parse errors throw to the caller.
        /// </summary>
        public static bool ParseMethodInfo(string[] items, ref XmlMethod parsedMethod)
        {
            if (items.Length < 2) return false;

            DateTime out_dt;

            string name = items[0].ToLower().Trim();
            if (name.Equals("method name"))
                parsedMethod.Name = items[1].Trim();
            else if (name.Equals("file folder"))
                parsedMethod.FileFolder = items[1].Trim();
            else if (name.Equals("last run date and time"))
            {
                // n/a in any case stores DateTime.MinValue, which GetPath later turns into the
                // current time. Text that is neither n/a nor a date leaves the earlier value.
                if (items[1].ToLower().Contains("n/a"))
                    parsedMethod.LastRunOn = DateTime.MinValue;
                else
                {
                    if (DateTime.TryParse(items[1].Trim(), out out_dt))
                        parsedMethod.LastRunOn = out_dt;
                }
            }
            else if (name.Equals("last edit date and time"))
            {
                if (items[1].ToLower().Contains("n/a"))
                    parsedMethod.LastEditedOn = DateTime.MinValue;
                else
                {
                    if (DateTime.TryParse(items[1].Trim(), out out_dt))
                        parsedMethod.LastEditedOn = out_dt;
                }
            }
            else if (name.Equals("created on"))
            {
                if (DateTime.TryParse(items[1].Trim(), out out_dt))
                    parsedMethod.CreatedOn = out_dt;
            }
            else if (name.Equals("created by"))
                parsedMethod.CreatedBy = items[1].Trim();
            else if (name.Equals("creation notes"))
                parsedMethod.CreationNotes = items[1].Trim();
            else if (name.Equals("run notes"))
                parsedMethod.RunNotes = items[1].Trim();
            else if (name.Equals("locked/unlocked"))
            {
                // "unlocked" is tested first because it also contains "locked"; in the other order
                // every value would mark the method locked. A value containing neither word leaves
                // Locked unchanged.
                if (items[1].ToLower().Contains("unlocked"))
                    parsedMethod.Locked = false;
                else if (items[1].ToLower().Contains("locked"))
                    parsedMethod.Locked = true;
            }
            else if (name.Contains("temperature limit range"))
            {
                // Range lines carry the minimum and the maximum in the second and third fields; a
                // missing third field throws.
                parsedMethod.MinTemperature = decimal.Parse(items[1].Trim());
                parsedMethod.MaxTemperature = decimal.Parse(items[2].Trim());
            }
            else if (name.Contains("temperature resume range"))
            {
                parsedMethod.MinTemperatureResumeValue = decimal.Parse(items[1].Trim());
                parsedMethod.MaxTemperatureResumeValue = decimal.Parse(items[2].Trim());
            }
            else if (name.Contains("temperature control setpoint"))
            {
                parsedMethod.TemperatureSetpoint = decimal.Parse(items[1].Trim());
            }
            else if (name.Contains("minimum resume temperature"))
            {
                // These single-value keys and the resume range line set the same two fields, so
                // whichever line comes later in the file wins.
                parsedMethod.MinTemperatureResumeValue = decimal.Parse(items[1].Trim());
            }
            else if (name.Contains("maximum resume temperature"))
            {
                parsedMethod.MaxTemperatureResumeValue = decimal.Parse(items[1].Trim());
            }
            else if (name.Contains("plate"))
            {
                parsedMethod.PlateFilename = items[1].Trim();
            }
            else
                return false;

            return true;
        }
        /// <summary>
        /// Builds the step list from the collected step rows. Begin group starts a GroupRunStep and
        /// begin process starts a ProcessRunStep. Treatment, delay and prompt rows go into the open
        /// group or the top-level list, and either end line closes whichever group is open and
        /// appends it. A begin line inside an open group is ignored, so groups never nest; unknown
        /// rows are skipped.
        /// </summary>
        private static RunStepList ParseMethodSteps(List<string[]> parsedLines)
        {
            if (parsedLines == null || parsedLines.Count == 0)
                return null;

            RunStepList stepList = new RunStepList();
            bool readingGroup = false;
            GroupRunStep grp = null;
            foreach (string[] items in parsedLines)
            {
                if (items == null) continue;
                string lower = items[0].ToLower().Trim();

                if (items[0] == null) continue;

                if (readingGroup)
                {
                    if (lower.Equals("end group"))
                    {
                        readingGroup = false;
                        stepList.Add(grp);
                        grp = null;
                    }
                    else if (lower.Equals("end process"))
                    {
                        readingGroup = false;
                        stepList.Add(grp);
                        grp = null;
                    }
                    else if (lower.Equals("treatment"))
                    {
                        TreatmentRunStep tStep = MethodHistory.ParseTreatment(items);
                        grp.Steps.Add(tStep);
                    }
                    else if (lower.Equals("delay"))
                    {
                        DelayRunStep dStep = MethodHistory.ParseDelay(items);
                        grp.Steps.Add(dStep);
                    }
                    else if (lower.Equals("prompt"))
                    {
                        MessagePromptRunStep pStep = MethodHistory.ParsePrompt(items);
                        grp.Steps.Add(pStep);
                    }
                }
                else
                {
                    if (lower.Equals("begin group"))
                    {
                        grp = MethodHistory.ParseRepeat(items);
                        readingGroup = true;
                    }
                    else if (lower.Equals("begin process"))
                    {
                        grp = MethodHistory.ParseProcess(items);
                        readingGroup = true;
                    }
                    else if (lower.Equals("treatment"))
                    {
                        TreatmentRunStep tStep = MethodHistory.ParseTreatment(items);
                        stepList.Add(tStep);
                    }
                    else if (lower.Equals("delay"))
                    {
                        DelayRunStep dStep = MethodHistory.ParseDelay(items);
                        stepList.Add(dStep);
                    }
                    else if (lower.Equals("prompt"))
                    {
                        MessagePromptRunStep pStep = MethodHistory.ParsePrompt(items);
                        stepList.Add(pStep);
                    }
                }
            }
            return stepList;
        }
        /// <summary>
        /// A treatment row holds the word treatment, the step GUID, then key=value fields in any
        /// order. Keys are matched in lowercase by containment, so "Duration=60" sets Duration to
        /// 60 and "Duty Factor=0.5" sets DutyFactor to 0.5. An invalid GUID, or a matched key with
        /// a missing or non-numeric value, throws and rejects the file; unmatched fields are
        /// ignored.
        /// </summary>
        private static TreatmentRunStep ParseTreatment(string[] itemList)
        {
            TreatmentRunStep treatmentStep = new TreatmentRunStep();
            char[] separators = new char[] { '=' };
            treatmentStep.UniqueIdentifier = new Guid(itemList[1]);
            for (int x = 2; x < itemList.Count(); x++)
            {
                string[] splitItems = itemList[x].Split(separators);
                if (splitItems[0].ToLower().Contains("duration"))
                {
                    treatmentStep.Duration = int.Parse(splitItems[1]);
                }
                else if (splitItems[0].ToLower().Contains("duty factor"))
                {
                    treatmentStep.DutyFactor = decimal.Parse(splitItems[1]);
                }
                else if (splitItems[0].ToLower().Contains("intensity"))
                {
                    treatmentStep.Intensity = decimal.Parse(splitItems[1]);
                }
                else if (splitItems[0].ToLower().Contains("cycles per burst"))
                {
                    treatmentStep.CyclesPerBurst = int.Parse(splitItems[1]);
                }
            }

            return treatmentStep;
        }
        /// <summary>
        /// Uses the same row layout as a treatment; only a delay time key is read, into Duration.
        /// </summary>
        private static DelayRunStep ParseDelay(string[] itemList)
        {
            DelayRunStep delayStep = new DelayRunStep();
            char[] separators = new char[] { '=' };
            delayStep.UniqueIdentifier = new Guid(itemList[1]);
            for (int x = 2; x < itemList.Count(); x++)
            {
                string[] splitItems = itemList[x].Split(separators);
                if (splitItems[0].ToLower().Contains("delay time"))
                {
                    delayStep.Duration = int.Parse(splitItems[1]);
                }
            }
            return delayStep;
        }
        private static MessagePromptRunStep ParsePrompt(string[] itemList)
        {
            MessagePromptRunStep messagePromptStep = new MessagePromptRunStep();
            char[] separators = new char[] { '=' };
            char[] trimSeparators = new char[] { '"' };
            messagePromptStep.UniqueIdentifier = new Guid(itemList[1]);
            for (int x = 2; x < itemList.Count(); x++)
            {
                string[] splitItems = itemList[x].Split(separators);
                if (splitItems[0].ToLower().Contains("message"))
                {
                    // Only the text between the first and second equals signs is kept, then
                    // surrounding double quotes are trimmed. Message="Add buffer" gives Add
                    // buffer, while a message with an equals sign in it is cut at that sign.
                    messagePromptStep.Message = splitItems[1];
                    messagePromptStep.Message = messagePromptStep.Message.TrimStart(trimSeparators);
                    messagePromptStep.Message = messagePromptStep.Message.TrimEnd(trimSeparators);
                }
            }
            return messagePromptStep;
        }
        /// <summary>
        /// Reads a plain repeat group's GUID and iterations count; ParseMethodSteps adds its steps
        /// afterwards.
        /// </summary>
        private static GroupRunStep ParseRepeat(string[] itemList)
        {
            GroupRunStep repeatStep = new GroupRunStep();
            char[] separators = new char[] { '=' };
            repeatStep.UniqueIdentifier = new Guid(itemList[1]);
            for (int x = 2; x < itemList.Count(); x++)
            {
                string[] splitItems = itemList[x].Split(separators);
                if (splitItems[0].ToLower().Contains("iterations"))
                {
                    repeatStep.Iterations = int.Parse(splitItems[1]);
                }
            }
            return repeatStep;
        }
        /// <summary>
        /// Reads a process group's GUID, iterations, motion settings and samples. Except for
        /// iterations, keys are case-sensitive and matched by containment, so order matters:
        /// xyDitherSpeed contains yDither and zDitherSpeed contains zDither, so the speed keys must
        /// be tested before those.
        /// </summary>
        private static ProcessRunStep ParseProcess(string[] itemList) 
        {
            ProcessRunStep process = new ProcessRunStep();
            char[] separators = new char[] { '=' };
            process.UniqueIdentifier = new Guid(itemList[1]);
            for (int x = 2; x < itemList.Count();x++)
            {
                string[] splitItems = itemList[x].Split(separators);
                if (splitItems[0].ToLower().Contains("iterations"))
                    process.Iterations = int.Parse(splitItems[1]);
                else if (splitItems[0].Contains("xDither"))
                    process.xDither = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("xyDitherSpeed"))
                    process.xyDitherSpeed = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("yDither"))
                    process.yDither = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("xyDwellTime"))
                    process.xyDwellTime = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("zDitherSpeed"))
                    process.zDitherSpeed = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("zDither"))
                    process.zDither = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("zDwellTime"))
                    process.zDwellTime = decimal.Parse(splitItems[1]);
                else if (splitItems[0].Contains("Samples"))
                {
                    // Samples are separated by |, and each part is passed whole to the Sample
                    // constructor, so a value of a|b adds two samples in that order.
                    string[] sampleArray = splitItems[1].Split(new char[]{'|'});
                    for (int i = 0; i <= sampleArray.Length-1; i++)
                    {
                        Sample s = new Sample(sampleArray[i]);
                        process.AddSample(s);
                    }                    
                }
            }
            return process;
        }
        /// <summary>
        /// Turns the collected runtime rows into events. The first collected row is skipped as the
        /// column header, and rows with fewer than seven fields are dropped. The fields are time,
        /// step ID, power, temperature, instrument status, step status and alert, then an optional
        /// total treatment time and an optional comment. A field that fails to parse leaves the
        /// event's default instead of rejecting the row.
        /// </summary>
        private static List<RuntimeDataEventInfo> ParseRuntimeDataEvents( List<string[]> parsedLines )
        {
            if (parsedLines == null || parsedLines.Count == 0)
                return null;

            List<RuntimeDataEventInfo> events = new List<RuntimeDataEventInfo>();
            MethodHistory.maxTreatmentTime_ = 0;

            // start off after the header
            for( int i = 1; i < parsedLines.Count; i++ )
            {
                string[] items = parsedLines[i];
                if (items == null) continue;         // empty lines written as {}
                if (items.Length < 7 || items[0] == null)
                {
                    continue;
                }
                else
                {
                    RuntimeDataEventInfo runtimeEntry = new RuntimeDataEventInfo();

                    // try parsing the time as a TimeSpan object
                    TimeSpan timeSpan;
                    // The time is tried first as a TimeSpan, so "00:01:30" is one minute thirty
                    // seconds; otherwise it is read as a number of seconds. If neither parse
                    // succeeds, Time keeps its default.
                    if (TimeSpan.TryParse(items[0], out timeSpan))
                        runtimeEntry.Time = timeSpan;
                    else
                    {
                        // try parsing as a double
                        double ms = 0.0;
                        if (double.TryParse(items[0], out ms))
                            runtimeEntry.Time = TimeSpan.FromSeconds(ms);
                    }

                    runtimeEntry.StepID = items[1];

                    // parse the wattage
                    float wattage;
                    if (float.TryParse(items[2], out wattage))
                        runtimeEntry.PowerWatts = wattage;

                    // parse the temperature
                    float temperature;
                    if (float.TryParse(items[3], out temperature))
                        runtimeEntry.TemperatureCelsius = temperature;

                    // set the instrument status and step status
                    runtimeEntry.InstrumentStatus = items[4];
                    runtimeEntry.StepStatus = items[5];

                    // parse the alert string
                    runtimeEntry.Alert = items[6];

                    // see if the total treatment time was written
                    if (items.Length > 7)
                    {
                        int index = 7;
                        int ttSeconds;
                        // An unparseable total is skipped, but the index still advances, so a
                        // comment in the ninth field is still read. Each parsed total is combined
                        // with maxTreatmentTime_ through HelpUtility.Max.
                        if (int.TryParse(items[index], out ttSeconds))
                        {
                            runtimeEntry.TotalTreatmentTime = ttSeconds;
                            MethodHistory.maxTreatmentTime_ = HelpUtility.Max(
                                MethodHistory.maxTreatmentTime_, ttSeconds);
                        }
                        index++;

                        // see if there's a comments field written
                        if (items.Length > 8)
                        {
                            runtimeEntry.Comments = items[index];
                            index++;
                        }
                    }

                    events.Add(runtimeEntry);
                }


            }
            return events;
        }
        /// <summary>
        /// Gives the file name alone, in the same unpadded pattern as GetPath. It is dated by
        /// OperationData.StartTime rather than the method's LastRunOn, so it matches the name in
        /// FullName only when the two times agree to the second.
        /// </summary>
        public string FileName
        {
            get
            {
                string fileName = string.Empty;
                fileName += this.Method.Name;
                fileName += "_";
                fileName += this.OperationData.StartTime.Month.ToString();
                fileName += "-";
                fileName += this.OperationData.StartTime.Day.ToString();
                fileName += "-";
                fileName += this.OperationData.StartTime.Year.ToString();
                fileName += "_";
                fileName += this.OperationData.StartTime.Hour.ToString();
                fileName += "-";
                fileName += this.OperationData.StartTime.Minute.ToString();
                fileName += "-";
                fileName += this.OperationData.StartTime.Second.ToString();
                fileName += SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION;

                return fileName;
            }
        }
    }
}
