/*
 * Fills an About panel with instrument identity and versions, and on request builds a service
 * report zip on the desktop. Initialize runs once on the UI thread. It calls SetObjects to copy
 * values from Global.Instrument into the labels, then SetHelpFile to pick the help PDF and show or
 * hide the help button. The Initialized flag stops later calls from refreshing. The service button
 * handler builds one text report from instrument state, InstrumentStatus, MotionParameters and
 * GetSystemInformation, and writes it to Status.txt. It then rebuilds Status.zip by calling
 * AddFileToZip once per file: the status file, method, plate, history, the newest logs and the
 * settings files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.IO.Packaging;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Management;

using Utilities;

using WelriNia;

namespace TalvoTor
{
    public partial class AboutPanel : UserControl
    {
        /// <summary>
        /// Initialize sets this to true after its first fill, and nothing shown resets it. Later
        /// calls to Initialize or OnTabClick therefore leave the labels and help file as they were
        /// at first display.
        /// </summary>
        public bool Initialized = false;
        /// <summary>
        /// SetHelpFile sets this together with Global.HelpFileName. It stays empty for disconnected
        /// or simulated units, and the help click handler returns early when it is empty.
        /// </summary>
        public string HelpFileName = string.Empty;

        public string Iteration = "";

        /// <summary>
        /// The designer builds the controls first; only then can the contact text be put into the
        /// read-only rich text box. The text is assembled line by line with "\n" separators, and no
        /// instrument data is needed at this point.
        /// </summary>
        public AboutPanel()
        {
            InitializeComponent();

            StringBuilder companyInformation = new StringBuilder();

            companyInformation.Append("100 Example Road, Suite 1 \n");
            companyInformation.Append("Springfield, State  00000\n");
            companyInformation.Append("USA\n");
            companyInformation.Append("Phone: 555-0100\n");
            companyInformation.Append("FAX: 555-0101");
            richTextBoxCompanyInfo.Text = companyInformation.ToString();
        }
        #region Properties
        /// <summary>
        /// The getter returns the label text, which includes the prefix the setter adds, so the two
        /// do not round-trip. Setting "1.0" and then reading gives "Version 1.0".
        /// </summary>
        public string SoftwareVersion
        {
            get { return this.lblVersionNumber.Text; }
            set { this.lblVersionNumber.Text = "Version " + value; }
        }

        /// <summary>
        /// Write-only. SetHelpFile drives it from whether the chosen help PDF exists.
        /// </summary>
        public bool HelpButtonVisible
        {
            set { this.radButtonHelp.Visible = value; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Copies identity, board and transducer values from Global.Instrument into the labels and
        /// then formats the software version. It touches controls directly, so it must run on the
        /// UI thread; Initialize makes sure of that before calling it.
        /// </summary>
        public void SetObjects()
        {
            this.lblUnitType.Text = Global.Instrument.InstrumentModel;
            // A prefix test: any model string that starts with "Disconnected" counts as
            // disconnected and blanks every board and transducer label. The unit type label still
            // shows the model text itself.
            bool disconnectedFlag = Global.Instrument.InstrumentModel.IndexOf("Disconnected") == 0;
            if (disconnectedFlag)
            {
                this.lblSerialNumber.Text = string.Empty;
                this.lblControllerBoardVersion.Text = string.Empty;
                this.lblPowerBoardVersion.Text = string.Empty;

                this.lblControllerBoardSerialNo.Text = string.Empty;
                this.lblControllerBoardVersion.Text = string.Empty;
                this.lblPowerBoardSerialNo.Text = string.Empty;
                this.lblPowerBoardVersion.Text = string.Empty;

                this.lblTransducerSerialNo.Text = string.Empty;
                this.lblTransducerFrequency.Text = string.Empty;
                this.lblTransducerImpedance.Text = string.Empty; 
            }
            else
            {
                this.lblSerialNumber.Text = Global.Instrument.InstrumentSerialNumber;
                this.lblControllerBoardVersion.Text = Global.Instrument.ControllerBoardVersion;
                this.lblPowerBoardVersion.Text = Global.Instrument.PowerBoardVersion;

                this.lblControllerBoardSerialNo.Text = Global.Instrument.ControllerBoardSerialNumber;
                this.lblControllerBoardVersion.Text = Global.Instrument.ControllerBoardVersion;
                this.lblPowerBoardSerialNo.Text = Global.Instrument.PowerBoardSerialNumber;
                this.lblPowerBoardVersion.Text = Global.Instrument.PowerBoardVersion;

                this.lblTransducerSerialNo.Text = Global.Instrument.TransducerSerialNumber;
                // The adjacent caption says kHz, so the value is divided by 1000.0. For example,
                // 500000 becomes 500.0 and is shown as "500". Dividing by a double keeps
                // fractional kHz such as 1500 → "1.5".
                this.lblTransducerFrequency.Text = (Global.Instrument.TransducerFrequency / 1000.0).ToString();
                this.lblTransducerImpedance.Text = Global.Instrument.TransducerImpedance.ToString(); 
            }

            // Application.ProductVersion is parsed into its numeric parts. The Version constructor
            // throws on a string that is not two to four dot-separated numbers, and any part
            // missing from the string comes back as -1.
            Version softwareVersion = new Version(Application.ProductVersion);

            // The property setter adds the "Version " prefix, so only the numbers and Iteration
            // are built here.
            this.SoftwareVersion = softwareVersion.Major + "." + 
                                   softwareVersion.Minor + "." +
                                   softwareVersion.Build + "." +
                                   softwareVersion.Revision +
                                   Iteration;
        }

        /// <summary>
        /// The rich text box raises this for text it detected as a link. The link text goes to the
        /// shell, which opens it with whatever handler is registered.
        /// </summary>
        private void richTextBoxCompanyInfo_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(e.LinkText);
        }

        /// <summary>
        /// Hands the vendor web address to the shell, which opens it in the default browser.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.instrument-vendor.example");
        }

        /// <summary>
        /// Re-serializes an XmlDocument into a string indented two spaces per level with CRLF line
        /// breaks. NewLineHandling.Replace also turns line breaks inside text content into CRLF.
        /// The writer is disposed before the builder is read, so all buffered output is flushed
        /// into the result.
        /// </summary>
        public static String Beautify(XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                IndentChars = "  ",
                NewLineChars = "\r\n",
                NewLineHandling = NewLineHandling.Replace
            };
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                doc.Save(writer);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Caps the copy buffer used by CopyStream at 4096 bytes.
        /// </summary>
        const Int64 BUFFER_SIZE = 4096;
        /// <summary>
        /// Each call opens the package with OpenOrCreate, adds one entry and closes it again, so
        /// the zip is rewritten once per file. Because it is an OPC package, the archive also holds
        /// a [Content_Types].xml entry. Entries are named by file name only, so two source files
        /// with the same name from different folders collide, and the later one replaces the
        /// earlier. A null or empty path returns silently; the report handler relies on this to
        /// skip a method, plate or history file it did not find.
        /// </summary>
        static void AddFileToZip(string zipFilename, string fileToAdd)
        {
            if (string.IsNullOrEmpty(zipFilename) || string.IsNullOrEmpty(fileToAdd)) return;

            using (Package zip = System.IO.Packaging.Package.Open(zipFilename, FileMode.OpenOrCreate))
            {
                // Add a Document to the Zip file
                string destFilename = ".\\" + Path.GetFileName(fileToAdd);
                Uri uri = PackUriHelper.CreatePartUri(new Uri(destFilename, UriKind.Relative));
                // Package.CreatePart throws if a part with the same URI already exists, so an old
                // entry of that name is deleted first.
                if (zip.PartExists(uri))
                {
                    zip.DeletePart(uri);
                }
                PackagePart part = zip.CreatePart(uri, "", CompressionOption.Normal);
                // A path that names no existing file throws here, and the exception goes to the
                // caller. In the report handler that ends the remaining steps.
                using (FileStream fileStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read))
                {
                    using (Stream dest = part.GetStream())
                    {
                        CopyStream(fileStream, dest);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same name-only part naming as AddFileToZip, so it removes whatever entry
        /// carries this file's name. There is no empty-path guard here, and OpenOrCreate creates an
        /// empty package if the zip does not exist yet.
        /// </summary>
        static void RemvoeFileFromZip(string zipFilename, string fileToRemove)
        {
            using (Package zip = Package.Open(zipFilename, FileMode.OpenOrCreate))
            {
                string destFilename = ".\\" + Path.GetFileName(fileToRemove);
                Uri uri = PackUriHelper.CreatePartUri(new Uri(destFilename, UriKind.Relative));
                if (zip.PartExists(uri))
                {
                    zip.DeletePart(uri);
                }
            }
        }
        /// <summary>
        /// Copies the whole input into the package part in chunks. The buffer is the smaller of the
        /// file length and BUFFER_SIZE: a 1000-byte file gets a 1000-byte buffer and one read. A
        /// zero-length file gets a zero-length buffer; Read with count 0 returns 0, so the loop
        /// ends at once and the entry is empty.
        /// </summary>
        private static void CopyStream(FileStream inputStream, Stream outputStream)
        {
            long bufferSize = inputStream.Length < BUFFER_SIZE ? inputStream.Length : BUFFER_SIZE;
            byte[] buffer = new byte[bufferSize];
            int bytesRead = 0;
            long bytesWritten = 0;

            // Loops until Read returns 0 and writes only the bytes actually read. A 5000-byte file
            // is copied as 4096 bytes and then 904 bytes, with no padding.
            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
                bytesWritten += bufferSize;
            }
        }

        /// <summary>
        /// Collects settings files for the report: "*.Config" from the install folder, then "*.dat"
        /// and "*.cfg" from the application data folder. Only the top level of each folder is
        /// searched, and a missing folder adds nothing. The list keeps this order, so in the zip a
        /// later file with the same name replaces an earlier one.
        /// </summary>
        public static List<FileInfo> FindSystemFiles()
        {
            List<FileInfo> files = new List<FileInfo>();

            //Config files
            string folder = SystemSettings.GetApplicationInstallPath();
            if (Directory.Exists(folder))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(folder);
                // Windows matches these patterns case-insensitively, Mono does not: the pattern
                // is written as the files are named. A pattern with a three-letter
                // extension also matches longer extensions that begin with those letters.
                files.AddRange(directoryInfo.GetFiles("*.config"));
            }

            //Program Data
            folder = SystemSettings.GetApplicationDataPath();
            if (Directory.Exists(folder))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(folder);
                files.AddRange(directoryInfo.GetFiles("*.dat"));
                files.AddRange(directoryInfo.GetFiles("*.cfg"));
            }

            return files;
        }
        /// <summary>
        /// Returns at most two entries, keyed "AppLog" and "ErrorLog", each holding the full path
        /// of the newest log file with that name prefix. It returns an empty dictionary when the
        /// log folder is missing or holds no matching files. Log files matching neither prefix are
        /// ignored.
        /// </summary>
        public static Dictionary<string, string> FindLatestLogFiles()
        {
            Dictionary<string, string> files = new Dictionary<string, string>();
            FileInfo activityLog = null;
            FileInfo errorLog = null;

            string folder = SystemSettings.Only.LogFilesFolder;
            if (Directory.Exists(folder))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(folder);

                // The search pattern is "*" plus the configured log extension, so only files with
                // that extension are considered.
                FileInfo[] logFiles = directoryInfo.GetFiles("*" + SystemSettings.FILE_EXTENSION.LOG_FILE_EXTENSION);

                string keyName;
                string fileName;
                foreach (FileInfo fileInfo in logFiles)
                {
                    keyName = string.Empty;
                    fileName = Path.GetFileName(fileInfo.FullName);
                    // IndexOf(...) == 0 is a starts-with test: "AppLog_3" counts as an activity
                    // log, but "MyApp" does not. The two prefixes cannot both match, so the
                    // else-if loses nothing.
                    if (fileName.IndexOf("App") == 0)
                    {
                        keyName = "AppLog";
                        // The test is strictly newer. For example, App_1 written at 09:00 and
                        // App_2 at 10:00 leave App_2 stored. If two files have the same timestamp,
                        // the one enumerated first is kept. The dictionary entry is overwritten
                        // together with the tracked FileInfo, so they stay in step.
                        if (activityLog == null || fileInfo.LastWriteTime > activityLog.LastWriteTime)
                        {
                            activityLog = fileInfo;
                            files[keyName] = fileInfo.FullName;
                        }
                    }
                    else if (fileName.IndexOf("CI_Error") == 0)
                    {
                        keyName = "ErrorLog";
                        if (errorLog == null || fileInfo.LastWriteTime > errorLog.LastWriteTime)
                        {
                            errorLog = fileInfo;
                            files[keyName] = fileInfo.FullName;
                        }
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Queries WMI for operating-system and computer-system properties and returns them under
        /// fixed keys, in insertion order, for the report. Each loop keeps the values of the last
        /// instance returned. Every key is added once after both loops, so Add cannot hit a
        /// duplicate; a property missing on an instance would empty that key instead.
        /// </summary>
        public static Dictionary<string, string> GetSystemInformation()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            string computerName = string.Empty;
            string manufacturer = string.Empty;
            string model = string.Empty;

            string OSName = string.Empty;
            string OSVersion = string.Empty;
            string systemType = string.Empty;
            string totalPhysMem = string.Empty;
            string windowsFolder = string.Empty;

            ManagementObjectSearcher objSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            ManagementObjectSearcher objSearcher2 = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
            // Where WMI is not implemented (Mono) the keys below keep empty values.
            try {
            foreach (ManagementObject obj in objSearcher.Get())
            {
                OSName = obj["name"].ToString();
                OSVersion = obj["version"].ToString();
                computerName = obj["csname"].ToString();
                windowsFolder = obj["windowsdirectory"].ToString();
            }
            foreach (ManagementObject obj in objSearcher2.Get())
            {
                manufacturer = obj["manufacturer"].ToString();
                model = obj["model"].ToString();
                systemType = obj["systemtype"].ToString();
                // totalphysicalmemory is in bytes and is divided twice by 1024, so this local
                // holds megabytes. For example, 8589934592 becomes 8192, and the next line rounds
                // to three decimals and formats it as "8192 MB".
                double bytes = (Convert.ToDouble(obj["totalphysicalmemory"].ToString()) / 1024 / 1024);
                totalPhysMem = System.Math.Round(bytes,3).ToString()+" MB";
            }
            } catch (NotImplementedException) { }

            dictionary.Add("OS", OSName);
            dictionary.Add("OS Version", OSVersion);
            dictionary.Add("Computer Name", computerName);
            dictionary.Add("Widows Directory", windowsFolder);
            dictionary.Add("Manufacturer", manufacturer);
            dictionary.Add("Computer Model", model);
            dictionary.Add("System Type", systemType);
            dictionary.Add("Total Physical Memory", totalPhysMem);

            return dictionary;
        }
        /// <summary>
        /// Turns two status words into text: the word the firmware reports and the last error code
        /// word. Each is printed under its own heading as the raw value, then one name per set bit.
        /// SAFE_TO_RUN appears when the instrument's own IsSafeToRun accepts the word. For example,
        /// a word with the comm-error and interlock bits set prints COMM_ERROR and INTERLOCK_FAULT.
        /// </summary>
        private string InstrumentStatus()
        {
            // Firmware status
            uint errorNumber = Global.Instrument.FirmwareErrorNumber;
            // Last error status
            uint lastStatus = Global.Instrument.LastErrorCodeNumber;

            // The raw word is cast to the InstrumentErrorNumber enum only for this call; the bit
            // tests below use the uint directly.
            bool safeToRun = Global.Instrument.IsSafeToRun((InstrumentErrorNumber)errorNumber);

            bool commError = Global.IsSet(errorNumber, InstrumentErrorClass.CommError.ErrorNumber);
            bool interlockFault = Global.IsSet(errorNumber, InstrumentErrorClass.InterlockFault.ErrorNumber);
            bool waterNotDegassed = Global.IsSet(errorNumber, InstrumentErrorClass.WaterNotDegassed.ErrorNumber);
            bool rfDisabled = Global.IsSet(errorNumber, InstrumentErrorClass.RfIsDisabled.ErrorNumber);
            bool waterTank1Fault = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTank1Fault.ErrorNumber);
            bool waterTank2Fault = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTank2Fault.ErrorNumber);
            bool lowWaterLevel = Global.IsSet(errorNumber, InstrumentErrorClass.LowWaterLevel.ErrorNumber);
            bool waterTempTooHigh = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTempTooHigh.ErrorNumber);
            bool waterTempTooLow = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTempTooLow.ErrorNumber);
            bool doorOpenFault = Global.IsSet(errorNumber, InstrumentErrorClass.DoorOpenFault.ErrorNumber);
            bool stopSwitchPressed = Global.IsSet(errorNumber, InstrumentErrorClass.StopSwitchPressed.ErrorNumber);
            bool rfError = Global.IsSet(errorNumber, InstrumentErrorClass.RfError.ErrorNumber);
            bool motorsDisabled = Global.IsSet(errorNumber, InstrumentErrorClass.MotorsDisabled.ErrorNumber);
            bool degasStatus = Global.IsSet(errorNumber, InstrumentErrorClass.DegasIsOff.ErrorNumber);
            bool tempUnregulated = Global.IsSet(errorNumber, InstrumentErrorClass.TempUnregulated.ErrorNumber);
            bool tempControlFault = Global.IsSet(errorNumber, InstrumentErrorClass.TempControlFault.ErrorNumber);
            // These three bits are tested by literal mask instead of a named error class. They
            // print as the last three names in each section.
            bool defaultSetPoint = Global.IsSet(errorNumber, 0x40000u);
            bool motionError = Global.IsSet(errorNumber, 0x80000u);
            bool sideDoorOpen = Global.IsSet(errorNumber, 0x100000u);

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine("INSTRUMENT STATUS");
            strBuilder.AppendLine("================================================================================");
            // The raw word is printed in decimal before the decoded names, so bits with no name
            // here can still be read from the value.
            strBuilder.AppendLine("STATUS WORD VALUE = " + errorNumber);
            //Status
            if (safeToRun) strBuilder.AppendLine("SAFE_TO_RUN");
            if (commError) strBuilder.AppendLine("COMM_ERROR");
            if (interlockFault) strBuilder.AppendLine("INTERLOCK_FAULT");
            if (waterNotDegassed) strBuilder.AppendLine("WATER_NOT_DEGASSED");
            if (rfDisabled) strBuilder.AppendLine("RF_DISABLED_BY_DTR");
            if (waterTank1Fault) strBuilder.AppendLine("WATER_TANK1_FAULT");
            if (waterTank2Fault) strBuilder.AppendLine("WATER_TANK2_FAULT");
            if (lowWaterLevel) strBuilder.AppendLine("LOW_WATER_LEVEL");
            if (waterTempTooHigh) strBuilder.AppendLine("WATER_TEMP_TOO_HIGH");
            if (waterTempTooLow) strBuilder.AppendLine("WATER_TEMP_TOO_LOW");
            if (doorOpenFault) strBuilder.AppendLine("DOOR_OPEN_FAULT");
            if (stopSwitchPressed) strBuilder.AppendLine("STOP_SWITCH_PRESSED");
            if (rfError) strBuilder.AppendLine("RF_ERROR");
            if (motorsDisabled) strBuilder.AppendLine("MOTORS_DISABLED");
            if (degasStatus) strBuilder.AppendLine("DEGAS_IS_OFF");
            if (tempUnregulated) strBuilder.AppendLine("TEMP_UNREGULATED");
            if (tempControlFault) strBuilder.AppendLine("TEMP_CONTROL_FAULT");
            if (defaultSetPoint) strBuilder.AppendLine("TEMP_DEFAULT_SETPOINT");
            if (motionError) strBuilder.AppendLine("MOTION_ERROR");
            if (sideDoorOpen) strBuilder.AppendLine("SIDE_DOOR_OPEN");

            strBuilder.AppendLine();

            // The second section reuses the flag variables from the first. Every flag is
            // recomputed from the new word, and any flag left out here would print the firmware
            // word's value under the adjusted heading.
            errorNumber = lastStatus;

            safeToRun = Global.Instrument.IsSafeToRun((InstrumentErrorNumber)errorNumber);

            commError = Global.IsSet(errorNumber, InstrumentErrorClass.CommError.ErrorNumber);
            interlockFault = Global.IsSet(errorNumber, InstrumentErrorClass.InterlockFault.ErrorNumber);
            waterNotDegassed = Global.IsSet(errorNumber, InstrumentErrorClass.WaterNotDegassed.ErrorNumber);
            rfDisabled = Global.IsSet(errorNumber, InstrumentErrorClass.RfIsDisabled.ErrorNumber);
            waterTank1Fault = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTank1Fault.ErrorNumber);
            waterTank2Fault = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTank2Fault.ErrorNumber);
            lowWaterLevel = Global.IsSet(errorNumber, InstrumentErrorClass.LowWaterLevel.ErrorNumber);
            waterTempTooHigh = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTempTooHigh.ErrorNumber);
            waterTempTooLow = Global.IsSet(errorNumber, InstrumentErrorClass.WaterTempTooLow.ErrorNumber);
            doorOpenFault = Global.IsSet(errorNumber, InstrumentErrorClass.DoorOpenFault.ErrorNumber);
            stopSwitchPressed = Global.IsSet(errorNumber, InstrumentErrorClass.StopSwitchPressed.ErrorNumber);
            rfError = Global.IsSet(errorNumber, InstrumentErrorClass.RfError.ErrorNumber);
            motorsDisabled = Global.IsSet(errorNumber, InstrumentErrorClass.MotorsDisabled.ErrorNumber);
            degasStatus = Global.IsSet(errorNumber, InstrumentErrorClass.DegasIsOff.ErrorNumber);
            tempUnregulated = Global.IsSet(errorNumber, InstrumentErrorClass.TempUnregulated.ErrorNumber);
            tempControlFault = Global.IsSet(errorNumber, InstrumentErrorClass.TempControlFault.ErrorNumber);
            defaultSetPoint = Global.IsSet(errorNumber, 0x40000u);
            motionError = Global.IsSet(errorNumber, 0x80000u);
            sideDoorOpen = Global.IsSet(errorNumber, 0x100000u);
            strBuilder.AppendLine("INSTRUMENT STATUS ADJUSTED BY TALVOTOR CONTROL");
            strBuilder.AppendLine("================================================================================");
            strBuilder.AppendLine("ADJUSTED STATUS WORD VALUE = " + errorNumber);
            //Status
            if (safeToRun) strBuilder.AppendLine("SAFE_TO_RUN");
            if (commError) strBuilder.AppendLine("COMM_ERROR");
            if (interlockFault) strBuilder.AppendLine("INTERLOCK_FAULT");
            if (waterNotDegassed) strBuilder.AppendLine("WATER_NOT_DEGASSED");
            if (rfDisabled) strBuilder.AppendLine("RF_DISABLED_BY_DTR");
            if (waterTank1Fault) strBuilder.AppendLine("WATER_TANK1_FAULT");
            if (waterTank2Fault) strBuilder.AppendLine("WATER_TANK2_FAULT");
            if (lowWaterLevel) strBuilder.AppendLine("LOW_WATER_LEVEL");
            if (waterTempTooHigh) strBuilder.AppendLine("WATER_TEMP_TOO_HIGH");
            if (waterTempTooLow) strBuilder.AppendLine("WATER_TEMP_TOO_LOW");
            if (doorOpenFault) strBuilder.AppendLine("DOOR_OPEN_FAULT");
            if (stopSwitchPressed) strBuilder.AppendLine("STOP_SWITCH_PRESSED");
            if (rfError) strBuilder.AppendLine("RF_ERROR");
            if (motorsDisabled) strBuilder.AppendLine("MOTORS_DISABLED");
            if (degasStatus) strBuilder.AppendLine("DEGAS_IS_OFF");
            if (tempUnregulated) strBuilder.AppendLine("TEMP_UNREGULATED");
            if (tempControlFault) strBuilder.AppendLine("TEMP_CONTROL_FAULT");
            if (defaultSetPoint) strBuilder.AppendLine("TEMP_DEFAULT_SETPOINT");
            if (motionError) strBuilder.AppendLine("MOTION_ERROR");
            if (sideDoorOpen) strBuilder.AppendLine("SIDE_DOOR_OPEN");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Builds the motion table for the report. Each entry's key is a row label padded to 32
        /// characters, and its value is one 10-character column per axis. The column count comes
        /// from mc.Axes.Length, so every per-axis array read below must have at least that many
        /// elements. It returns an empty dictionary when there is no motion controller. Values
        /// longer than ten characters are not cut, which pushes the later columns of that row to
        /// the right.
        /// </summary>
        private Dictionary<string, string> MotionParameters()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            MotionController mc = Global.Instrument.MotionController;
            if (mc == null) return dictionary;

            int i;
            // With three axes, every row gets three columns: the header row reads "1", "2" and
            // "3", each padded to 10.
            int colCnt = mc.Axes.Length;

            string strLine = string.Empty;

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += (i + 1).ToString().PadRight(10);
                i++;
            }
            // Axis numbers are shown from 1, while the arrays are indexed from 0.
            dictionary.Add("Axes".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += "---------".PadRight(10);
                i++;
            }
            // The dashed separator row is stored as an ordinary entry. Its key must differ from
            // every label key, or Add would throw on a duplicate.
            dictionary.Add("-------------------------------".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += mc.MotorType[i].ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Motor Type".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += mc.MotorEnabled[i].ToString().PadRight(10);
                i++;
            }

            dictionary.Add("Motor Enabled".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += mc.Homed[i].ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Axis Homed".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += mc.ForwardLimitSwitch[i].ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Forward Limit Switch".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += mc.ReverseLimitSwitch[i].ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Reverse Limit Switch".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                // Each numeric value is rounded to four decimals before padding, so 12.345678
                // prints as "12.3457".
                strLine += System.Math.Round(mc.PositionFeedback[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Encoder".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.Position[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Position".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.PositionCommand[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Position Command".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.Velocity[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Velocity".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.VelocityCommand[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Velocity Command".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.Acceleration[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Acceleration".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.Deceleration[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Deceleration".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.TorqueLimit[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Torque Limit".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.ReverseSoftLimit[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Reverse Software Limit".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.ForwardSoftLimit[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Forward Software Limit".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.MMPerRev[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("mm Per Rev".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.StepsPerMM[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Steps Per mm".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.MicroStepsPerStep[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Micro Steps Per Step".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.StepsPerRev[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Steps Per Rev".PadRight(32), strLine);

            i = 0;
            strLine = string.Empty;
            while (i < colCnt)
            {
                strLine += System.Math.Round(mc.EncoderCountsPerRev[i], 4).ToString().PadRight(10);
                i++;
            }
            dictionary.Add("Encoder Counts Per Rev".PadRight(32), strLine);

            return dictionary;
        }

        /// <summary>
        /// Re-entrancy flag for the service button. A second click that reaches the handler while a
        /// report is being built returns at once instead of starting a second write to the same
        /// desktop files.
        /// </summary>
        private bool _stilInside = false;
        /// <summary>
        /// Builds the service report text in a fixed section order, writes Status.txt to the
        /// desktop, then rebuilds Status.zip around it and opens Explorer with the zip selected.
        /// Paths for the method, plate and history files start empty and are filled only when those
        /// items exist; AddFileToZip skips empty paths.
        /// </summary>
        private void radButtonServiceInformation_Click(object sender, EventArgs e)
        {
            if (_stilInside) return;
            _stilInside = true;

            // The previous cursor is saved so it can be put back after the work. The catch below
            // handles any Exception, so execution reaches the restore after a failure too.
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                string fname = string.Empty;
                string statusFilename = string.Empty;
                string methodPath = string.Empty;
                string historyPath = string.Empty;
                string platePath = string.Empty;

                //Version
                DateTime now = DateTime.Now;
                // The same four-part version as SetObjects shows, but without Iteration appended.
                Version softwareVersion = new Version(Application.ProductVersion);
                string version = softwareVersion.Major + "." +
                                 softwareVersion.Minor + "." +
                                 softwareVersion.Build + "." +
                                 softwareVersion.Revision;

                //Calibration Data
                StringBuilder calibrationData = new StringBuilder();
                // The calibration table uses the same column widths as the other report tables: 32
                // for the title, 10 each for gain and offset.
                calibrationData.Append("Property".PadRight(32) +
                                       "Gain".PadRight(10) +
                                       "Offset".PadRight(10));
                calibrationData.AppendLine();
                calibrationData.Append("-------------------------------".PadRight(32) +
                                       "---------".PadRight(10) +
                                       "---------".PadRight(10));
                calibrationData.AppendLine();
                foreach (CalibStruct cb in Global.Instrument.CalibData)
                {
                    calibrationData.Append(cb.Title.PadRight(32));
                    calibrationData.Append(cb.Gain.ToString().PadRight(10));
                    calibrationData.Append(cb.Offset.ToString().PadRight(10));
                    calibrationData.AppendLine();
                }

                //Instrument Status
                string statusString = InstrumentStatus();

                // Read before the report text is assembled. An empty message later leaves out the
                // whole status-message section.
                string lastInstrumentError = Global.Instrument.LastInstrumentError.Message;

                //Instrument Information
                StringBuilder strBuilder = new StringBuilder();
                // Date and time use the current culture's short formats, so the first line's
                // layout depends on the PC's regional settings.
                strBuilder.AppendLine("" + now.ToShortDateString() + "  " + now.ToShortTimeString());
                strBuilder.AppendLine();
                strBuilder.AppendLine("INSTRUMENT INFORMATION");
                strBuilder.AppendLine("================================================================================");
                strBuilder.AppendLine("Unit Type".PadRight(32) + Global.Instrument.InstrumentModel);
                strBuilder.AppendLine("Serial Number".PadRight(32) + Global.Instrument.InstrumentSerialNumber);
                strBuilder.AppendLine("COM Port".PadRight(32) + Global.Instrument.ComPort);
                strBuilder.AppendLine("Baud Rate".PadRight(32) + Global.Instrument.BaudRate);
                strBuilder.AppendLine("Peak Incident Power (PIP)".PadRight(32) + Global.Instrument.Capabilities.MinPeakIncidentPower + " to " +
                                    Global.Instrument.Capabilities.MaxPeakIncidentPower);
                strBuilder.AppendLine("Average Incident Power (AIP)".PadRight(32) + Global.Instrument.Capabilities.MinAverageIncidentPower + " to " +
                                    Global.Instrument.Capabilities.MaxAverageIncidentPower);
                strBuilder.AppendLine("Duty Factor".PadRight(32) + Global.Instrument.Capabilities.MinDutyFactor + " to " +
                                    Global.Instrument.Capabilities.MaxDutyFactor);
                strBuilder.AppendLine("Cycles Per Burst".PadRight(32) + Global.Instrument.Capabilities.MinCyclesPerBurst + " to " +
                                    Global.Instrument.Capabilities.MaxCyclesPerBurst);
                strBuilder.AppendLine("Temperature".PadRight(32) + Global.Instrument.Capabilities.MinTemperature + "C to " +
                                    Global.Instrument.Capabilities.MaxTemperature + "C");
                strBuilder.AppendLine("Has Motion".PadRight(32) + (Global.Instrument.Capabilities.HasMotion ? "YES" : "NO"));
                strBuilder.AppendLine("Has Shuttle".PadRight(32) + (Global.Instrument.Capabilities.HasShuttle ? "YES" : "NO"));
                strBuilder.AppendLine("Requires Degas".PadRight(32) + (Global.Instrument.Capabilities.RequiresDegas ? "YES" : "NO"));
                if (Global.Instrument.Capabilities.RequiresDegas)
                {
                    strBuilder.AppendLine("Degas Pump".PadRight(32) + (Global.Instrument.DegasPump ? "ON" : "OFF"));
                    strBuilder.AppendLine("Minimum required degas time".PadRight(32) + Global.Instrument.Capabilities.MinDegasTimeInMinutes + " minutes");
                }
                strBuilder.AppendLine("Requires Temperature Control".PadRight(32) + (Global.Instrument.Capabilities.RequiresTemperatureControl ? "YES" : "NO"));
                if (Global.Instrument.Capabilities.RequiresTemperatureControl)
                {
                    strBuilder.AppendLine("Temperature SetPoint".PadRight(32) + Global.Instrument.Capabilities.MinSetPoint + "C to " +
                                    Global.Instrument.Capabilities.MaxSetPoint + "C");
                }
                strBuilder.AppendLine("Instrument Light".PadRight(32) + (Global.Instrument.InstrumentLight ? "ON" : "OFF"));
                // These three lines invert the Check flags: when checking is on the override
                // prints "NO". For example, CheckDegasStatus false prints "Override Degas Status"
                // then "YES".
                strBuilder.AppendLine("Override Degas Status".PadRight(32) + (Global.Instrument.CheckDegasStatus ? "NO" : "YES"));
                strBuilder.AppendLine("Override Min Temperature".PadRight(32) + (Global.Instrument.CheckMinTemperature ? "NO" : "YES"));
                strBuilder.AppendLine("Override Max Temperature".PadRight(32) + (Global.Instrument.CheckMaxTemperature ? "NO" : "YES"));
                strBuilder.AppendLine("Current Bath Temperature".PadRight(32) + System.Math.Round(Global.Instrument.BathTemperature, 2));
                strBuilder.AppendLine("Current Power".PadRight(32) + System.Math.Round(Global.Instrument.Power, 2));
                strBuilder.AppendLine();

                // The status text already ends with a line break, so AppendLine leaves a blank
                // line before the next section.
                strBuilder.AppendLine(statusString);

                if (!string.IsNullOrEmpty(lastInstrumentError))
                {
                    strBuilder.AppendLine("INSTRUMENT STATUS MESSAGE");
                    strBuilder.AppendLine("================================================================================");
                    strBuilder.AppendLine(lastInstrumentError);
                }

                strBuilder.AppendLine("TRANSDUCER INFORMATION");
                strBuilder.AppendLine("================================================================================");
                strBuilder.AppendLine("Transducer Type".PadRight(32) + Global.Instrument.TransducerType.ToString());
                strBuilder.AppendLine("Transducer Model".PadRight(32) + Global.Instrument.TransducerModel);
                strBuilder.AppendLine("Transducer Serial Number".PadRight(32) + Global.Instrument.TransducerSerialNumber);
                strBuilder.AppendLine("Transducer Center Frequency".PadRight(32) + Global.Instrument.TransducerFrequency.ToString());
                strBuilder.AppendLine("Transducer Impedance".PadRight(32) + Global.Instrument.TransducerImpedance.ToString());
                strBuilder.AppendLine("Calibration Impedance".PadRight(32) + Global.Instrument.CalibrationImpedance.ToString());
                strBuilder.AppendLine("Transducer ON Time".PadRight(32) + System.Math.Round(Global.Instrument.TransducerOnTime, 1) + " hours");

                strBuilder.AppendLine();
                strBuilder.AppendLine("CALIBRATION DATA");
                strBuilder.AppendLine("================================================================================");
                strBuilder.AppendLine(calibrationData.ToString());

                strBuilder.AppendLine("POWER BOARD INFORMATION");
                strBuilder.AppendLine("================================================================================");
                // The labels in this section use width 40 because the longest one, "Controller
                // Board Firmware Revision", is 34 characters and would not fit in 32.
                strBuilder.AppendLine("Power Board Version".PadRight(40) + Global.Instrument.PowerBoardVersion);
                strBuilder.AppendLine("Power Board Serial Number".PadRight(40) + Global.Instrument.PowerBoardSerialNumber);
                strBuilder.AppendLine("Controller Board Version".PadRight(40) + Global.Instrument.ControllerBoardVersion);
                strBuilder.AppendLine("Controller Board Serial Number".PadRight(40) + Global.Instrument.ControllerBoardSerialNumber);
                strBuilder.AppendLine("Controller Board Firmware Revision".PadRight(40) + Global.Instrument.ControllerFirmwareRevision);

                strBuilder.AppendLine();
                if (Global.Instrument.Capabilities.RequiresDegas)
                {
                    strBuilder.AppendLine("DEGAS PUMP INFORMATION");
                    strBuilder.AppendLine("================================================================================");
                    strBuilder.AppendLine("Degas Pump Serial Number".PadRight(32) + Global.Instrument.DegasPumpSerialNumber);
                    strBuilder.AppendLine("Degas Pump ON Time".PadRight(32) + System.Math.Round(Global.Instrument.PumpOnTime, 1) + " hours");
                    strBuilder.AppendLine("Degas Pump Elapsed Time".PadRight(32) + System.Math.Round(Global.Instrument.DegasPumpElapsedTime, 1) + " minutes");
                    strBuilder.AppendLine();
                }

                if (Global.Instrument.Capabilities.HasMotion)
                {
                    strBuilder.AppendLine("MOTION PARAMETERS INFORMATION");
                    strBuilder.AppendLine("================================================================================");

                    // Checking for a controller here means MotionParameters returns filled rows. A
                    // motion-capable unit with no controller prints an error line instead of a
                    // table.
                    if (Global.Instrument.MotionController != null)
                    {
                        Dictionary<string, string> dict = MotionParameters();
                        foreach (KeyValuePair<string, string> kvp in dict)
                        {
                            strBuilder.AppendLine(kvp.Key + kvp.Value);
                        }

                        strBuilder.AppendLine();
                        strBuilder.AppendLine("Motion Positions".PadRight(32) +
                                              "x".PadRight(10) +
                                              "y".PadRight(10) +
                                              "z".PadRight(10) + "zPrime");
                        strBuilder.AppendLine("---------------------".PadRight(32) +
                                              "--------- ---------" +
                                              " --------- ---------");

                        // Only these named points are reported, in this order. Names missing from
                        // PointList are skipped without output. Points with fewer than four
                        // coordinates are skipped too, because four columns (x, y, z, zPrime) are
                        // printed.
                        List<string> posNames = new List<string>();
                        posNames.Add("Home");
                        posNames.Add("Manual Load Position");
                        posNames.Add("Service Position");
                        posNames.Add("Drip Position");
                        posNames.Add("Autoload Position");
                        posNames.Add("Center Position");

                        foreach (string posName in posNames)
                        {
                            if (!Global.Instrument.MotionController.PointList.ContainsKey(posName))
                            {
                            }
                            else
                            {
                                MotionPoint position = Global.Instrument.MotionController.PointList[posName];
                                if (position != null && position.Length >= 4)
                                {
                                    strBuilder.Append(posName.PadRight(32));
                                    strBuilder.Append(position[0].ToString().PadRight(10));
                                    strBuilder.Append(position[1].ToString().PadRight(10));
                                    strBuilder.Append(position[2].ToString().PadRight(10));
                                    strBuilder.Append(position[3].ToString());
                                    strBuilder.AppendLine();
                                }
                            }
                        }
                        strBuilder.AppendLine();
                    }
                    else
                    {
                        strBuilder.AppendLine("ERROR: Motion Controller Object is Not Initialized");
                        strBuilder.AppendLine();
                    }
                }

                // WMI is queried at this point; where it is not implemented the section lists
                // its keys with empty values, and any other WMI failure ends the report here.
                Dictionary<string, string> sysInfo = GetSystemInformation();
                strBuilder.AppendLine("COMPUTER INFORMATION");
                strBuilder.AppendLine("================================================================================");
                foreach (KeyValuePair<string, string> kvp in sysInfo)
                {
                    strBuilder.AppendLine(kvp.Key.PadRight(32) + kvp.Value);
                }

                strBuilder.AppendLine();
                OperatingSystem os = Environment.OSVersion;
                if (os != null)
                {
                    strBuilder.AppendLine("OPERATING SYSTEM INFORMATION");
                    strBuilder.AppendLine("================================================================================");
                    strBuilder.AppendLine(os.VersionString);
                    strBuilder.AppendLine("Platform".PadRight(32) + os.Platform);
                    strBuilder.AppendLine("Version".PadRight(32) + os.Version);
                    strBuilder.AppendLine("Service Pack".PadRight(32) + os.ServicePack);
                    strBuilder.AppendLine();
                }

                strBuilder.AppendLine("SONOLAB SOFTWARE INFORMATION");
                strBuilder.AppendLine("================================================================================");
                strBuilder.AppendLine("Sonolab Version".PadRight(32) + version);
                strBuilder.AppendLine("Installation Path".PadRight(32) + SystemSettings.GetApplicationInstallPath());
                strBuilder.AppendLine("Method Files".PadRight(32) + SystemSettings.Only.MethodFilesFolder);
                strBuilder.AppendLine("History Files".PadRight(32) + SystemSettings.Only.HistoryFilesFolder);
                strBuilder.AppendLine("Log Files".PadRight(32) + SystemSettings.Only.LogFilesFolder);
                // The plate folder is listed only for motion-capable units, as the plate file is
                // added to the zip only for them.
                if (Global.Instrument.Capabilities.HasMotion) strBuilder.AppendLine("Plate Files".PadRight(32) + SystemSettings.Only.PlateFilesFolder);
                strBuilder.AppendLine("User Authentication Enabled".PadRight(32) + (Global.Instrument.LoginEnabled ? "YES" : "NO"));
                if (Global.Instrument.LoginEnabled)
                {
                    if (Global.Instrument.LoggedInUser != null)
                    {
                        strBuilder.AppendLine("User Logged In".PadRight(32) + "YES");
                        strBuilder.AppendLine("Username".PadRight(32) + Global.Instrument.LoggedInUser.UserName);
                        // Only the first of the user's roles is reported as the authentication
                        // level.
                        strBuilder.AppendLine("User Authentication Level".PadRight(32) + Global.Instrument.LoggedInUser.UserRoles[0].ToString());
                    }
                    else
                    {
                        strBuilder.AppendLine("User Logged In".PadRight(32) + "NO");
                    }
                }

                strBuilder.AppendLine();
                // The method, plate and history paths are collected only inside this block.
                // Without a loaded method they stay empty, and those files are silently left out
                // of the zip.
                if (Global.Instrument.LoadedMethod != null)
                {
                    methodPath = Global.Instrument.LoadedMethod.FullName;
                    strBuilder.AppendLine("LOADED METHOD INFORMATION");
                    strBuilder.AppendLine("================================================================================");
                    strBuilder.AppendLine("Method Name".PadRight(32) + Global.Instrument.LoadedMethod.Name);
                    strBuilder.AppendLine("Filename".PadRight(32) + Global.Instrument.LoadedMethod.FullName);
                    strBuilder.AppendLine("Instrument Model".PadRight(32) + Global.Instrument.LoadedMethod.InstrumentModel);
                    strBuilder.AppendLine("Temperature Limits".PadRight(32) + Global.Instrument.LoadedMethod.MinTemperature + "C to " +
                                                                              Global.Instrument.LoadedMethod.MaxTemperature + "C");
                    strBuilder.AppendLine("Temperature SetPoint".PadRight(32) + Global.Instrument.LoadedMethod.TemperatureSetpoint + "C");
                    strBuilder.AppendLine("Max Temperature Error Action".PadRight(32) + Global.Instrument.LoadedMethod.MaxTemperatureAction);
                    strBuilder.AppendLine("Min Temperature Error Action".PadRight(32) + Global.Instrument.LoadedMethod.MinTemperatureAction);
                    strBuilder.AppendLine("Auto-Resume".PadRight(32) + (Global.Instrument.LoadedMethod.ResumeWhenSafe ? "ON" : "OFF"));
                    strBuilder.AppendLine("Auto-Resume Max Temperature".PadRight(32) + Global.Instrument.LoadedMethod.MaxTemperatureResumeValue + "C");
                    strBuilder.AppendLine("Auto-Resume Min Temperature".PadRight(32) + Global.Instrument.LoadedMethod.MinTemperatureResumeValue + "C");
                    strBuilder.AppendLine("Check Min Temperature".PadRight(32) + (Global.Instrument.LoadedMethod.CheckMinTemperature ? "YES" : "NO"));
                    strBuilder.AppendLine("Check Max Temperature".PadRight(32) + (Global.Instrument.LoadedMethod.CheckMaxTemperature ? "YES" : "NO"));
                    if (Global.Instrument.Capabilities.HasMotion)
                    {
                        strBuilder.AppendLine("Plate Filename".PadRight(32) + Global.Instrument.LoadedMethod.PlateFilename);
                        platePath = Global.Instrument.LoadedMethod.PlateFilename;
                    }
                    strBuilder.AppendLine();

                    // Without an in-memory operation history, the newest history file on disk is
                    // used. Either way the path is rebuilt from the configured history folder plus
                    // the bare file name.
                    if (Global.OperationHistory == null)
                    {
                        FileInfo fileInfo = HistoryLayoutControl.FindLastHistoryFile();
                        if (fileInfo != null) fname = SystemSettings.Only.HistoryFilesFolder + "\\" + Path.GetFileName(fileInfo.FullName);
                    }
                    else fname = SystemSettings.Only.HistoryFilesFolder + "\\" + Global.OperationHistory.FileName;
                    if (!string.IsNullOrEmpty(fname))
                    {
                        historyPath = fname;
                    }
                }

                // StreamWriter creates or truncates the file, so each run overwrites the previous
                // desktop Status.txt.
                fname = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Status.txt";
                using (StreamWriter sw = new StreamWriter(fname))
                {
                    sw.Write(strBuilder.ToString());
                    sw.Close();
                    sw.Dispose();
                    statusFilename = fname;
                }
                // The old zip is deleted because AddFileToZip opens with OpenOrCreate and would
                // otherwise keep entries from an earlier run.
                string zipName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Status.zip";
                if (File.Exists(zipName)) File.Delete(zipName);

                // Status.txt is added first, so a report entry exists even if a later add throws
                // on a missing file.
                AddFileToZip(zipName, statusFilename);
                AddFileToZip(zipName, methodPath);
                // platePath is filled only when a method is loaded on a motion-capable unit;
                // otherwise AddFileToZip returns at once.
                if (Global.Instrument.Capabilities.HasMotion) AddFileToZip(zipName, platePath);
                AddFileToZip(zipName, historyPath);

                // Adds at most one activity log and one error log, the newest of each.
                Dictionary<string, string> logs = FindLatestLogFiles();
                foreach (KeyValuePair<string, string> kvp in logs)
                {
                    AddFileToZip(zipName, kvp.Value);
                }

                List<FileInfo> files = FindSystemFiles();
                foreach (FileInfo fileInfo in files) AddFileToZip(zipName, fileInfo.FullName);

                // Explorer opens with the zip selected. If no zip exists, the text report is
                // opened with its associated program instead.
                if (File.Exists(zipName)) Process.Start("explorer.exe", "/select," + zipName);
                else if (File.Exists(statusFilename)) Process.Start(statusFilename);
            }
            catch (Exception exception)
            {
                // Any exception ends the remaining steps and is shown as a message. Files written
                // before the failure stay on the desktop.
                MessageBox.Show(exception.Message, "Sonolab 7");
            }

            Cursor.Current = oldCursor;
            // Clearing the flag last allows the next click to build a new report.
            _stilInside = false;
        }

        /// <summary>
        /// Returns when no help file was set. Otherwise it checks that HelpFileName exists and
        /// opens Global.HelpFileName, which SetHelpFile sets to the same path.
        /// </summary>
        private void radButtonHelp_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(HelpFileName)) return;

            if (System.IO.File.Exists(HelpFileName))
                System.Diagnostics.Process.Start(Global.HelpFileName);
        }

        private void AboutPanel_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Picks the help PDF for the connected model and shows the help button only if that file
        /// exists. A call from another thread is queued with BeginInvoke and returns at once, so
        /// the caller continues before the file name is set. "Disconnected" and "Simulation" must
        /// match exactly; they clear both file names and hide the button.
        /// </summary>
        public void SetHelpFile()
        {
            if (InvokeRequired) { BeginInvoke(new VoidDelegate(SetHelpFile)); return; }

            string appPath = SystemSettings.GetApplicationInstallPath() + SystemSettings.APPLICATION_CONTENT_FOLDER;
            string modelNum = Global.Instrument.InstrumentModel;

            if (modelNum.CompareTo("Disconnected") == 0 || modelNum.CompareTo("Simulation") == 0)
            {
                HelpFileName = string.Empty;
                Global.HelpFileName = string.Empty;
                HelpButtonVisible = false;
                return;
            }

            // Models longer than two characters are cut to four characters. A leading "LE" drops
            // the first character, so "LE220" becomes "E220", the same key as "E220X". Names of
            // one or two characters are used whole.
            if (modelNum.Length > 2)
            {
                if (modelNum.IndexOf("LE") == 0) modelNum = modelNum.Substring(1, 4);
                else modelNum = modelNum.Substring(0, 4);
            }

            // For example, "E220X" looks for "E220_Help.pdf" in the content folder. If that file
            // is missing, the general help file name is used instead.
            string filename = appPath + modelNum + "_Help.pdf";
            if (!System.IO.File.Exists(filename)) filename = appPath + SystemSettings.HELP_FILENAME;

            HelpFileName = filename;
            Global.HelpFileName = filename;
            // The button shows only when the file chosen last actually exists. Otherwise the name
            // is still stored, but the button is hidden.
            HelpButtonVisible = (System.IO.File.Exists(filename));
        }

        /// <summary>
        /// Delegates to Initialize, so only the first tab click fills the panel.
        /// </summary>
        public void OnTabClick()
        {
            Initialize();
        }

        /// <summary>
        /// Skipped at design time, when no instrument is available. Runs on the UI thread, filling
        /// the labels first and then the help file, and sets Initialized only after both have
        /// finished.
        /// </summary>
        public void Initialize()
        {            
            if (DesignMode || Utilities.HelpUtility.DesignMode) return;

            // Calls from other threads are queued onto the UI thread and return at once; the
            // queued call repeats the design-time check.
            if (InvokeRequired) { BeginInvoke(new VoidDelegate(Initialize)); return; }

            if (!Initialized)
            {
                SetObjects();
                SetHelpFile();
                Initialized = true;
            }

        }
    
        #endregion
    }
}
