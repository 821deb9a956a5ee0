/*
 * Holds the program's user settings as one shared instance, serialized as XML attributes to a file
 * in the per-user application data folder. The first read of Only builds defaults in the
 * constructor; then, outside a designer, Load overwrites them from the file through Clone, and
 * CreateFolders makes the configured folders. WriteToFile saves them back. The static path helpers
 * map the file types log, history, method, plate and script to folders and extensions, and
 * GetFolder, with the helpers built on it, reads the shared instance. Equals compares every
 * setting value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace Utilities
{
    /// <summary>
    /// The program's settings, kept in SystemSettings.dat under the application data path
    /// (GetApplicationDataPath), so Sonolab and ScheduledFileCleaner read the same file.
    /// </summary>
    public class SystemSettings
    {
        #region Constants
        public const string NOT_APPLICABLE = "N/A";
        public const string HELP_FILENAME = "Help.pdf";
        /// <summary>
        /// Built with the platform separator (Content\ on Windows, Content/ elsewhere), so it can
        /// be appended straight to a folder path.
        /// </summary>
        public static readonly string APPLICATION_CONTENT_FOLDER = "Content" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Extension constants, each with its leading dot; GetFileExtension maps a file type to one
        /// of them.
        /// </summary>
        public class FILE_EXTENSION
        {
            public const string HISTORY_FILE_EXTENSION = ".hst";
            public const string LOG_FILE_EXTENSION = ".log";
            public const string METHOD_FILE_EXTENSION = ".pro";
            public const string PLATE_FILE_EXTENSION = ".plt";
            public const string SCRIPT_FILE_EXTENSION = ".txt";
        }

        /// <summary>
        /// The aliases share the values 0 and 1 with COM and USB, so comparisons treat COMPort and
        /// COM as the same member.
        /// </summary>
        public enum CommunicationPortType
        {
            COM,
            USB,
            Simulation,
            COMPort = COM,
            USBPort = USB
        }
        #endregion Constants

        #region Properties

        /// <summary>
        /// Singleton
        /// </summary>
        public static SystemSettings Only
        {
            get
            {
                if (only_ == null)
                {
                    only_ = new SystemSettings();
                    // In a designer the instance keeps its defaults and no file or folder is
                    // touched; because only_ is already set, later reads in that process skip
                    // loading too.
                    if (HelpUtility.DesignMode)
                        return only_;

                    // Load must come first so that CreateFolders makes the folders named in the
                    // file rather than the default ones.
                    only_.Load();
                    only_.CreateFolders();
                }
                return only_;
            }
        }

        /// <summary>
        /// Each setting is an attribute of the root element; AttributeName pins the attribute name,
        /// so a renamed property still reads the same attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "LogFilesFolder")]
        public string LogFilesFolder { get; set; }
        [XmlAttribute(AttributeName = "HistoryFilesFolder")]
        public string HistoryFilesFolder { get; set; }
        [XmlAttribute(AttributeName = "MethodFilesFolder")]
        public string MethodFilesFolder { get; set; }
        [XmlAttribute(AttributeName = "PlateFilesFolder")]
        public string PlateFilesFolder { get; set; }
        [XmlAttribute(AttributeName = "AutoDeleteLogFiles")]
        public bool AutoDeleteLogFiles { get; set; }
        [XmlAttribute(AttributeName = "AutoDeleteHistoryFiles")]
        public bool AutoDeleteHistoryFiles { get; set; }
        /// <summary>Days a log file is kept.</summary>
        [XmlAttribute(AttributeName = "LogFilesExpirationWindow")]
        public int LogFilesExpirationWindow { get; set; }
        /// <summary>Days a history file is kept.</summary>
        [XmlAttribute(AttributeName = "HistoryFilesExpirationWindow")]
        public int HistoryFilesExpirationWindow { get; set; }
        [XmlAttribute(AttributeName = "AutoStartDegasPump")]
        public bool AutoStartDegasPump { get; set; }
        [XmlAttribute(AttributeName = "AutoStopDegasPump")]
        public bool AutoStopDegasPump { get; set; }
        /// <summary>Time of day as TimeSpan ticks.</summary>
        [XmlAttribute(AttributeName = "DegasPumpStartTimeTicks")]
        public long DegasPumpStartTimeTicks { get; set; }
        /// <summary>
        /// Same ticks form as the start time; the default of 17:00 is 17 × 36,000,000,000 =
        /// 612,000,000,000 ticks.
        /// </summary>
        [XmlAttribute(AttributeName = "DegasPumpStopTimeTicks")]
        public long DegasPumpStopTimeTicks { get; set; }
        [XmlAttribute(AttributeName = "IsAuthenticationEnabled")]
        public bool IsAuthenticationEnabled { get; set; }
        [XmlAttribute(AttributeName = "IsAnimationEnabled")]
        public bool IsAnimationEnabled { get; set; }
        [XmlAttribute(AttributeName = "ShowMethodNotes")]
        public bool ShowMethodNotes { get; set; }
        /// <summary>
        /// The enum is stored by member name in the attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "UserCommunicationPortType")]
        public CommunicationPortType UserCommunicationPortType { get; set; }
        [XmlAttribute(AttributeName = "CommunicationPortName")]
        public string CommunicationPortName { get; set; }
        [XmlAttribute(AttributeName = "UseInstrumentControlToEditSteps")]
        public bool UseInstrumentControlToEditSteps { get; set; }

        /// <summary>
        /// True once the settings were read from or written to the settings file.
        /// </summary>
        [XmlIgnore]
        public bool SettingsHaveBeenSaved { get; private set; }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Any instance built through this constructor, including one created while reading the
        /// file, starts from the defaults, so attributes missing from the file keep their default
        /// values.
        /// </summary>
        public SystemSettings()
        {
            SetDefaultValues();
        }

        public void SetDefaultValues()
        {
            // Each default folder comes from GetDataPath with its trailing separator trimmed;
            // GetFolder adds one back when it is asked for the folder.
            LogFilesFolder = GetDataPath("log").TrimEnd(Path.DirectorySeparatorChar);
            HistoryFilesFolder = GetDataPath("history").TrimEnd(Path.DirectorySeparatorChar);
            MethodFilesFolder = GetDataPath("method").TrimEnd(Path.DirectorySeparatorChar);
            PlateFilesFolder = GetDataPath("plate").TrimEnd(Path.DirectorySeparatorChar);
            AutoDeleteLogFiles = false;
            AutoDeleteHistoryFiles = false;
            LogFilesExpirationWindow = 30;
            HistoryFilesExpirationWindow = 365;
            AutoStartDegasPump = false;
            AutoStopDegasPump = false;
            // 8:00 stored as ticks: 8 × 36,000,000,000 = 288,000,000,000.
            DegasPumpStartTimeTicks = new TimeSpan(8, 0, 0).Ticks;
            DegasPumpStopTimeTicks = new TimeSpan(17, 0, 0).Ticks;
            IsAuthenticationEnabled = false;
            IsAnimationEnabled = true;
            ShowMethodNotes = true;
            UserCommunicationPortType = CommunicationPortType.COM;
            CommunicationPortName = string.Empty;
            UseInstrumentControlToEditSteps = false;
        }

        /// <summary>
        /// A missing file leaves the defaults in place and SettingsHaveBeenSaved false; exceptions
        /// from reading the file are not caught here and reach the caller of Only.
        /// </summary>
        private void Load()
        {
            if (!Directory.Exists(GetApplicationDataPath()))
                Directory.CreateDirectory(GetApplicationDataPath());

            string filePath = Path.Combine(GetApplicationDataPath(), FileName);
            if (File.Exists(filePath))
            {
                // The file is read into a separate object and copied in with Clone, because this
                // instance cannot replace itself.
                Clone((SystemSettings)XmlUtils.DeserializeFromFile(GetType(), filePath));
                SettingsHaveBeenSaved = true;
            }
        }

        /// <summary>
        /// The script folder has no setting of its own, so it is added through GetScriptDataPath.
        /// An error on one folder, such as an invalid path or missing rights, is swallowed so the
        /// remaining folders are still attempted.
        /// </summary>
        private void CreateFolders()
        {
            foreach (string folder in new string[] { LogFilesFolder, HistoryFilesFolder, MethodFilesFolder, PlateFilesFolder, GetScriptDataPath() })
            {
                try
                {
                    // A null or empty folder setting is skipped instead of being passed to
                    // CreateDirectory.
                    if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes the settings to the settings file.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool WriteToFile()
        {
            // Any failure, whether creating the folder or serializing, shows a message box and
            // returns false; SettingsHaveBeenSaved turns true only after a write succeeds.
            try
            {
                if (!Directory.Exists(GetApplicationDataPath()))
                    Directory.CreateDirectory(GetApplicationDataPath());
                XmlUtils.SerializeToFile(this, Path.Combine(GetApplicationDataPath(), FileName));
                SettingsHaveBeenSaved = true;
            }
            catch (System.Exception eException)
            {
                MessageBox.Show("Failed to write to file" + eException.Message, "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies every setting of source into this instance.
        /// </summary>
        public void Clone(SystemSettings source)
        {
            // Every property is listed by hand: a new setting has to be added here, in Equals and
            // in SetDefaultValues, or Load drops its stored value. SettingsHaveBeenSaved is not
            // copied.
            LogFilesFolder = source.LogFilesFolder;
            HistoryFilesFolder = source.HistoryFilesFolder;
            MethodFilesFolder = source.MethodFilesFolder;
            PlateFilesFolder = source.PlateFilesFolder;
            AutoDeleteLogFiles = source.AutoDeleteLogFiles;
            AutoDeleteHistoryFiles = source.AutoDeleteHistoryFiles;
            LogFilesExpirationWindow = source.LogFilesExpirationWindow;
            HistoryFilesExpirationWindow = source.HistoryFilesExpirationWindow;
            AutoStartDegasPump = source.AutoStartDegasPump;
            AutoStopDegasPump = source.AutoStopDegasPump;
            DegasPumpStartTimeTicks = source.DegasPumpStartTimeTicks;
            DegasPumpStopTimeTicks = source.DegasPumpStopTimeTicks;
            IsAuthenticationEnabled = source.IsAuthenticationEnabled;
            IsAnimationEnabled = source.IsAnimationEnabled;
            ShowMethodNotes = source.ShowMethodNotes;
            UserCommunicationPortType = source.UserCommunicationPortType;
            CommunicationPortName = source.CommunicationPortName;
            UseInstrumentControlToEditSteps = source.UseInstrumentControlToEditSteps;
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <returns>True if o is a SystemSettings with the same values.</returns>
        public override bool Equals(object o)
        {
            // An exact type match means a subclass instance never equals a base instance, which
            // keeps Equals symmetric.
            if ((o == null) || (o.GetType() != this.GetType()))
            {
                return false;
            }
            SystemSettings s = o as SystemSettings;

            // The four degas pump fields are compared through DegasPumpScheduleChanged. Folder
            // strings compare by value and case-sensitively, so paths that differ only in case are
            // unequal.
            return (LogFilesFolder == s.LogFilesFolder &&
                   HistoryFilesFolder == s.HistoryFilesFolder &&
                   MethodFilesFolder == s.MethodFilesFolder &&
                   PlateFilesFolder == s.PlateFilesFolder &&
                   AutoDeleteLogFiles == s.AutoDeleteLogFiles &&
                   AutoDeleteHistoryFiles == s.AutoDeleteHistoryFiles &&
                   LogFilesExpirationWindow == s.LogFilesExpirationWindow &&
                   HistoryFilesExpirationWindow == s.HistoryFilesExpirationWindow &&
                   !DegasPumpScheduleChanged(s) &&
                   IsAuthenticationEnabled == s.IsAuthenticationEnabled &&
                   IsAnimationEnabled == s.IsAnimationEnabled &&
                   ShowMethodNotes == s.ShowMethodNotes &&
                   UserCommunicationPortType == s.UserCommunicationPortType &&
                   CommunicationPortName == s.CommunicationPortName &&
                   UseInstrumentControlToEditSteps == s.UseInstrumentControlToEditSteps);
        }

        public override int GetHashCode()
        {
            // Only the two folder paths feed the hash; equal instances share those paths, so equal
            // objects hash alike.
            return LogFilesFolder.GetHashCode() + HistoryFilesFolder.GetHashCode();
        }

        /// <summary>
        /// True if the degas pump start/stop flags or times of other differ from these.
        /// </summary>
        public bool DegasPumpScheduleChanged(SystemSettings other)
        {
            return AutoStartDegasPump != other.AutoStartDegasPump ||
                   AutoStopDegasPump != other.AutoStopDegasPump ||
                   DegasPumpStartTimeTicks != other.DegasPumpStartTimeTicks ||
                   DegasPumpStopTimeTicks != other.DegasPumpStopTimeTicks;
        }

        /// <summary>
        /// Turns ticks back into a time of day, e.g. 288,000,000,000 gives 08:00:00.
        /// </summary>
        public TimeSpan GetDegasPumpStartTime()
        {
            return new TimeSpan(DegasPumpStartTimeTicks);
        }

        public TimeSpan GetDegasPumpStopTime()
        {
            return new TimeSpan(DegasPumpStopTimeTicks);
        }

        /// <summary>
        /// The folder of a file type ("log", "history", "method", "plate", "script"), ending with a separator.
        /// </summary>
        public string GetFolder(string type)
        {
            string folder;
            // The type is matched case-insensitively through ToLower, so "Log" and "LOG" both
            // select the log folder.
            switch (type.ToLower())
            {
                case "log": folder = LogFilesFolder; break;
                case "history": folder = HistoryFilesFolder; break;
                case "method": folder = MethodFilesFolder; break;
                case "plate": folder = PlateFilesFolder; break;
                // The script folder has no setting, so it is always the fixed path under the
                // application data folder.
                case "script": folder = GetScriptDataPath(); break;
                default: throw new ArgumentException("Unknown file type " + type);
            }
            // Either separator counts, so a path stored with / or \ gets no second one, e.g.
            // C:\Data\Logs becomes C:\Data\Logs\.
            if (!folder.EndsWith("\\") && !folder.EndsWith("/"))
                folder += Path.DirectorySeparatorChar;
            return folder;
        }
        #endregion

        #region Static path helpers
        /// <summary>
        /// The per-user application data folder of the program, ending with a separator.
        /// </summary>
        public static string GetApplicationDataPath()
        {
            // Based on the per-user ApplicationData special folder of the platform.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sonolab") + Path.DirectorySeparatorChar;
        }

        public static string GetScriptDataPath()
        {
            // Unlike GetDataPath("script"), which names the same folder, this has no trailing
            // separator.
            return GetApplicationDataPath() + "Scripts";
        }

        /// <summary>
        /// The folder of the running program, ending with a separator.
        /// </summary>
        public static string GetApplicationInstallPath()
        {
            // BaseDirectory may or may not end with a separator; trimming both kinds and then
            // adding one leaves exactly one.
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The default folder of a file type under the application data path, ending with a separator.
        /// </summary>
        public static string GetDataPath(string type)
        {
            string name;
            switch (type.ToLower())
            {
                case "log": name = "Logs"; break;
                case "history": name = "History"; break;
                case "method": name = "Methods"; break;
                case "plate": name = "Plates"; break;
                case "script": name = "Scripts"; break;
                // Any other type becomes its own folder name with its case kept, e.g. "Export"
                // gives the data path plus Export and a separator; unlike GetFolder, this never
                // throws for an unknown type.
                default: name = type; break;
            }
            return GetApplicationDataPath() + name + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The subfolder of info relative to the folder of the type, "" for a file directly in it;
        /// a file outside that folder gives its whole directory.
        /// </summary>
        public static string GetDataPathFolder(FileInfo info, string type)
        {
            // root always ends with a separator from GetFolder, and dir gets one appended. A file
            // directly in root therefore leaves an empty remainder, and a sibling folder such as
            // Logs2 does not match root Logs.
            string root = Only.GetFolder(type);
            string dir = info.DirectoryName + Path.DirectorySeparatorChar;
            // The prefix test ignores case, as Windows paths do.
            if (!dir.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return info.DirectoryName;
            // E.g. root C:\Data\Logs\ and a file in C:\Data\Logs\Run1\A give Run1\A.
            return dir.Substring(root.Length).TrimEnd('\\', '/');
        }

        /// <summary>
        /// The name shown as the root of the folder tree of a file type: the name of its folder.
        /// </summary>
        public static string GetDefaultRootFolder(string type)
        {
            // With the separator trimmed, the last folder (e.g. Logs) becomes the Name.
            return new DirectoryInfo(Only.GetFolder(type).TrimEnd('\\', '/')).Name;
        }

        public static string GetFileExtension(string type)
        {
            // Uses the same type names as GetFolder; unlike GetDataPath, an unknown type throws.
            switch (type.ToLower())
            {
                case "log": return FILE_EXTENSION.LOG_FILE_EXTENSION;
                case "history": return FILE_EXTENSION.HISTORY_FILE_EXTENSION;
                case "method": return FILE_EXTENSION.METHOD_FILE_EXTENSION;
                case "plate": return FILE_EXTENSION.PLATE_FILE_EXTENSION;
                case "script": return FILE_EXTENSION.SCRIPT_FILE_EXTENSION;
                default: throw new ArgumentException("Unknown file type " + type);
            }
        }
        #endregion

        /// <summary>
        /// A bare file name, which Load and WriteToFile combine with GetApplicationDataPath.
        /// </summary>
        static string FileName = "SystemSettings.dat";
        /// <summary>
        /// The backing field of Only, which stays null until Only is first read.
        /// </summary>
        static SystemSettings only_ = null;
    }
}
