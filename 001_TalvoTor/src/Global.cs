/*
 * Shares application-wide state through static members and provides small helpers used across the
 * program. The logger is created on first use, while MainForm, Instrument and OperationHistory
 * start null and are assigned elsewhere. Filename validation, spin-editor clamping, bit-flag
 * setting and testing, and indented XML text are standalone helpers with no shared state.
 * CheckScheduledTask drives the scheduled-task path. It builds the task dictionary once through
 * RegisterTasks and refreshes the degas pump tasks when the schedule settings have changed. It
 * then asks TasksExist whether Windows holds every enabled task, and either turns the auto
 * settings off or hands the dictionary to the scheduler login form.
 */
namespace TalvoTor
{
	using System;
	using System.IO;
    using System.Xml;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Telerik.WinControls.UI;
	using Telerik.WinControls;
	using System.Security.Principal;
	using Utilities;
    using LoggerExtension;
    using ScriptEngine;
    using TaskSchedulerUtil;

    /// <summary>
    /// Every member is static, so the state held here is shared by the whole application for the
    /// life of the process.
    /// </summary>
    public class Global
    {
		/// <summary>
		/// This is the main form of the application. Note that this is initialized on the main forms constructor;
		/// </summary>
		public static Form MainForm = null;
        /// <summary>
        /// Backing field for Logger; null means no logger has been made yet.
        /// </summary>
        private static threadedCompositeLogger logger_ = null;

        public static threadedCompositeLogger Logger
        {
            get
            {
                // The first read creates the logger through LoggerFactory, and later reads return
                // that same instance until the setter replaces it.
                if (logger_ == null)
                    logger_ = LoggerFactory.CreateLogger();
                return logger_;
            }
            set
            {
                // Assigning null makes the next read create a fresh logger from LoggerFactory.
                logger_ = value;
            }
        }
		/// <summary>
		/// This enum describes the user's log in modes.
		/// </summary>
        public static RunningMode RunningMode = RunningMode.Idle;
		/// <summary>
		/// This is the object to control the instrument itself.
		/// It is used in global so that the history can operate.
		/// It is also accessed by other classes so that they don't
		/// have to be passed as a building block.
		/// </summary>
		public static InstrumentControl Instrument = null;
		/// <summary>
		/// This is the full, foldered name of the help file to use for the product.
		/// </summary>
		public static string HelpFileName = string.Empty ;
		/// <summary>
		/// This is the history class that handles the read/write of operations to the history file.
		/// </summary>
 		/// This is created in GlobalHelpers because of initialization problems if created in SonicationPanel.
		public static MethodHistory OperationHistory = null;

        /// <summary>
        /// This is the scheduled tasks used in our application.
        /// </summary>
        private static Dictionary<string, ScheduledTaskInfo> tasks_ = null;
        /// <summary>
        /// This is the name of the delete files task.
        /// </summary>
        private const string DeleteFilesTaskName = "Sonolab_DeleteFiles_Task";
        /// <summary>
        /// This is the name of the auto start degas pump.
        /// </summary>
        private const string AutoStartDegasPumpTaskName = "Sonolab_AutoStartDegasPump_Task";
        /// <summary>
        /// This is the name of the auto stop degas pump.
        /// </summary>
        private const string AutoStopDegasPumpTaskName = "Sonolab_AutoStopDegasPump_Task";
        /// <summary>
        /// This is the filename of the auto start degas pump task
        /// </summary>
        private const string AutoStartDegasPumpFileName = "AutoStartDegasPump.bat";
        /// <summary>
        /// This is the filename of the auto stop degas pump task
        /// </summary>
        private const string AutoStopDegasPumpFileName = "AutoStopDegasPump.bat";


		/// <summary>
		/// isValidFilename determines whether or not a filename has valid characters.
		/// </summary>
		/// <param name="fileName">The file name to check.</param>
		/// <returns>True if the file name contains valid characters.</returns>
		public static bool IsValidFilename(String fileName)
		{
			// The reason text is discarded here; callers that need it use the two-argument
			// overload.
			String messages;
			return IsValidFilename(fileName, out messages);
		}

        /// <summary>
        /// Determines whether [is valid filename] [the specified filename]. This includes directory info.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if [is valid filename] [the specified filename]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidFilename(string filename, out string errorMessage)
        {
            // Set first so the out parameter has a value on every return path; it stays empty when
            // the name passes.
            errorMessage = string.Empty;
            try
            {
                // Building a FileInfo makes the framework reject malformed, over-long or
                // unsupported paths by throwing, and the catch blocks below turn those exceptions
                // into false plus the framework's message.
                FileInfo fileInfo = new FileInfo(filename);
                char[] invalidPathChars = Path.GetInvalidPathChars();
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

                // The directory part and the name part are tested against different character
                // sets, because the set barred from a file name is larger than the set barred from
                // a path.
                string path = Path.GetDirectoryName(filename);

                if (path.IndexOfAny(invalidPathChars) >= 0)
                {
                    errorMessage = "Directory contains invalid charactes";
                    return false;
                }

                // GetFileName returns only the text after the last directory separator, so only
                // that part is tested against the file-name set.
                string fiName = Path.GetFileName(filename);
                if (fiName.IndexOfAny(invalidFileNameChars) >= 0)
                {
                    errorMessage = "Filename contains invalid characters";
                    return false;
                }
            }
            catch (System.ArgumentException ae)
            {
                // Each of the three catches maps a framework rejection to false with the
                // exception's own message, so these kinds of bad input do not escape as
                // exceptions.
                errorMessage = ae.Message;
                return false;
            }
            catch (System.IO.PathTooLongException pe)
            {
                errorMessage = pe.Message;
                return false;
            }
            catch (System.NotSupportedException nse)
            {
                errorMessage = nse.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clamps the spin editor value.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>True if the value was set without clamping.</returns>
        public static bool ClampSpinEditorValue(ref RadSpinEditor control, decimal newValue)
        {
            // A null control is reported as not set and nothing changes; control is passed by ref,
            // but only its Value is changed and the caller's reference is never reassigned.
            if (control == null) return false;

            try
            {
                // A direct assignment is tried first, so an acceptable value goes through
                // unchanged and the method returns true.
                control.Value = newValue;
            }
            catch (System.Exception)
            {
                // Any exception from the assignment leads to a second try with newValue passed
                // through Clamp with the control's Minimum and Maximum, and false tells the caller
                // the value was not taken as given.
                control.Value = Utilities.HelpUtility.Clamp(newValue, control.Minimum, control.Maximum);
                return false;
            }
            return true;
        }

		/// <summary>
		/// Set - sets a flag
		/// </summary>
		/// <param name="number">The number.</param>
		/// <param name="mask">The mask.</param>
		/// <param name="setValue">The set value.</param>
		public static void Set(ref UInt32 number, UInt32 mask, bool setValue)
		{
			// OR sets every bit of mask, and AND with the complement clears those bits and leaves
			// the rest; for example number 0x0001 with mask 0x0004 and setValue true becomes
			// 0x0005, and 0x0005 with setValue false goes back to 0x0001.
			if(setValue)
				number |= mask;
			else
				number  &= ~mask;
		}

		/// <summary>
		/// IsSet - returns true if the flag is set.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <param name="mask">The mask.</param>
		/// <returns>True if set</returns>
		public static bool IsSet(UInt32 number, UInt32 mask)
		{
			// True only when every bit of mask is set, not just one of them: number 0x0001 with
			// mask 0x0003 gives false, with mask 0x0001 gives true, and a mask of zero always
			// gives true.
			if((number & mask)==mask)
				return true;
			return false;
		}

		/// <summary>
		/// This formats the xml document for writing out the text.
		/// </summary>
		/// <param name="doc">The doc.</param>
		/// <returns>Formatted text.</returns>
		public static string GetFormattedText(System.Xml.XmlDocument doc)
		{
			// A null document yields an empty string instead of an exception.
			if(doc == null)
				return "";

			// Create a text Writer for an XML text string
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The writer sits on a StringWriter over sb, so everything it writes lands in the
			// builder.
			System.Xml.XmlTextWriter writer =
				new System.Xml.XmlTextWriter(new System.IO.StringWriter(sb));
            using (writer)
            {
                // Indented formatting with an indentation of 2 puts each nested element on its own
                // line, two characters deeper per level.
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.Indentation = 2;
                // WriteContentTo writes the document's child nodes, not a wrapper for the document
                // node itself.
                doc.WriteContentTo(writer);
                // Closing flushes any buffered output into sb before the builder is read below.
                writer.Close();
            }
            return sb.ToString();
		}

        /// <summary>
        /// Brings the scheduled-task definitions in line with the system settings and, when needed,
        /// shows the login form that acts on them; exceptions from any step are caught and shown in
        /// a message box instead of propagating.
        /// </summary>
        public static void CheckScheduledTask()
        {
            try
            {
                // The first call only builds the definitions from the current settings, so there
                // is nothing to refresh from a changed schedule yet.
                if (null == tasks_)
                {
                    RegisterTasks();
                }
                else if (SystemSettingsPanel.TimeScheduleChanged)
                {
                    //auto start degas pump settings changed
                    tasks_[AutoStartDegasPumpTaskName].IsEnabled = Utilities.SystemSettings.Only.AutoStartDegasPump;
                    // The start task's schedule is marked for change only when its hour or minute
                    // differs from the setting. For example, a stored 7:30 trigger and a setting
                    // of 7:45 set ChangeSchedule and copy 7 and 45, while the enabled flag is
                    // copied every time. The delete-files task is not refreshed here and keeps the
                    // values RegisterTasks gave it.
                    if (tasks_[AutoStartDegasPumpTaskName].TriggerHour != Utilities.SystemSettings.Only.GetDegasPumpStartTime().Hours
                        || tasks_[AutoStartDegasPumpTaskName].TriggerMin != Utilities.SystemSettings.Only.GetDegasPumpStartTime().Minutes)
                    {
                        tasks_[AutoStartDegasPumpTaskName].ChangeSchedule = true;
                        tasks_[AutoStartDegasPumpTaskName].TriggerHour = (short)Utilities.SystemSettings.Only.GetDegasPumpStartTime().Hours;
                        tasks_[AutoStartDegasPumpTaskName].TriggerMin = (short)Utilities.SystemSettings.Only.GetDegasPumpStartTime().Minutes;
                    }

                    //auto stop degas pump settings changed
                    tasks_[AutoStopDegasPumpTaskName].IsEnabled = Utilities.SystemSettings.Only.AutoStopDegasPump;
                    // Same comparison and copy for the stop task, using the stop time.
                    if (tasks_[AutoStopDegasPumpTaskName].TriggerHour != Utilities.SystemSettings.Only.GetDegasPumpStopTime().Hours
                        || tasks_[AutoStopDegasPumpTaskName].TriggerMin != Utilities.SystemSettings.Only.GetDegasPumpStopTime().Minutes)
                    {
                        tasks_[AutoStopDegasPumpTaskName].ChangeSchedule = true;
                        tasks_[AutoStopDegasPumpTaskName].TriggerHour = (short)Utilities.SystemSettings.Only.GetDegasPumpStopTime().Hours;
                        tasks_[AutoStopDegasPumpTaskName].TriggerMin = (short)Utilities.SystemSettings.Only.GetDegasPumpStopTime().Minutes;
                    }
                }

                // TasksExist reads tasks_, which is non-null here because the branch above built
                // it if it was missing.
                if (!TasksExist())
                {
                    // Declining turns off all four automatic settings and writes them to the
                    // settings file.
                    if (DialogResult.No == MessageBox.Show("Do you want to create scheduled tasks to automatically delete history files or start degas pump?", "SonoLab 7", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        Utilities.SystemSettings.Only.AutoDeleteLogFiles = false;
                        Utilities.SystemSettings.Only.AutoDeleteHistoryFiles = false;
                        Utilities.SystemSettings.Only.AutoStartDegasPump = false;
                        Utilities.SystemSettings.Only.AutoStopDegasPump = false;
                        Utilities.SystemSettings.Only.WriteToFile();
                    }
                    else
                    {
                        // Accepting passes the whole dictionary to TaskSchedulerLoginForm, shown
                        // modally, so this method waits until the form closes.
                        TaskSchedulerLoginForm form = new TaskSchedulerLoginForm();
                        form.Tasks = tasks_;
                        form.ShowDialog();
                    }
                }
                else if (SystemSettingsPanel.TimeScheduleChanged)
                {
                    // All enabled tasks exist but the schedule settings changed, so the form is
                    // shown with the updated definitions, including any ChangeSchedule marks set
                    // above.
                    TaskSchedulerLoginForm form = new TaskSchedulerLoginForm();
                    form.Tasks = tasks_;
                    form.ShowDialog();
                }
            }
            catch (System.Exception ex)
            {
                // Failures such as a missing dictionary key or a scheduler error end the check
                // here with only a message.
                MessageBox.Show(ex.Message, "Sonolab 7");
            }
        }

        /// <summary>
        /// Determines whether [all tasks exist].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [all tasks exist]; otherwise, <c>false</c>.
        /// </returns>
        private static bool TasksExist()
        {
            // A task missing from the scheduler counts only when it is enabled, so disabled tasks
            // may be absent, and an empty dictionary gives true; tasks_ must already be built,
            // which CheckScheduledTask ensures.
            foreach (KeyValuePair<string, ScheduledTaskInfo> kv in tasks_)
            {
                ScheduledTaskInfo task = kv.Value;
                if (!TaskScheduler.IsTaskExists(task.TaskName) && task.IsEnabled)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Creates the scheduled task definitions.
        /// </summary>
        private static void RegisterTasks()
        {
            // Paths are built from the folder the application started from, so the batch files and
            // the cleaner executable are expected beside the program.
            string exeFileName = string.Format("\"{0}\\AutoStartDegasPump.exe\" ", Application.StartupPath);
            string degasPumpStartBatchPath = string.Format("{0}\\{1}", Application.StartupPath, AutoStartDegasPumpFileName);
            string degasPumpStopBatchPath = string.Format("{0}\\{1}", Application.StartupPath, AutoStopDegasPumpFileName);

            // A fresh dictionary keyed by task name; each name constant is added once, so Add
            // never meets a duplicate key.
            tasks_= new Dictionary<string, ScheduledTaskInfo>();
            ScheduledTaskInfo deleteFileTask = new ScheduledTaskInfo();
            deleteFileTask.ExeFileName = Application.StartupPath + "\\ScheduledFileCleaner.exe";
            deleteFileTask.Comment = "SonoLab automatically delete history files and log files";
            deleteFileTask.TaskName = DeleteFilesTaskName;
            // The delete task fires at a fixed 19:00 instead of a time read from settings, and it
            // is enabled when either history or log auto-deletion is on.
            deleteFileTask.TriggerHour = 19;
            deleteFileTask.TriggerMin = 0;
            deleteFileTask.IdleWaitMinute = 5;
            deleteFileTask.IsEnabled = Utilities.SystemSettings.Only.AutoDeleteHistoryFiles || Utilities.SystemSettings.Only.AutoDeleteLogFiles;
            tasks_.Add(deleteFileTask.TaskName, deleteFileTask);

            ScheduledTaskInfo startDegasTask = new ScheduledTaskInfo();
            startDegasTask.TaskName = AutoStartDegasPumpTaskName;
            startDegasTask.ExeFileName = degasPumpStartBatchPath;
            startDegasTask.Comment = "SonoLab auto start degas pump";
            // Stored ticks become a TimeSpan whose Hours and Minutes components form the trigger;
            // for example ticks for 6 hours 30 minutes give TriggerHour 6 and TriggerMin 30, and
            // whole days are dropped because Hours holds only the 0 to 23 part.
            TimeSpan span = new TimeSpan(Utilities.SystemSettings.Only.DegasPumpStartTimeTicks);
            startDegasTask.TriggerHour = (short)span.Hours;
            startDegasTask.TriggerMin = (short)span.Minutes;
            startDegasTask.IsEnabled = Utilities.SystemSettings.Only.AutoStartDegasPump;
            tasks_.Add(startDegasTask.TaskName, startDegasTask);

            ScheduledTaskInfo stopDegasTask = new ScheduledTaskInfo();
            stopDegasTask.TaskName = AutoStopDegasPumpTaskName;
            stopDegasTask.ExeFileName = degasPumpStopBatchPath;
            stopDegasTask.Comment = "SonoLab auto stop degas pump";
            // The stop task reads its time the same way from the stop-time ticks.
            TimeSpan span1 = new TimeSpan(Utilities.SystemSettings.Only.DegasPumpStopTimeTicks);
            stopDegasTask.TriggerHour = (short)span1.Hours;
            stopDegasTask.TriggerMin = (short)span1.Minutes;
            stopDegasTask.IsEnabled = Utilities.SystemSettings.Only.AutoStopDegasPump;
            tasks_.Add(stopDegasTask.TaskName, stopDegasTask);

        }

        private static void CreateDegasPumpBatchFile(string filePath, string command)
        {
            try
            {
                // An existing file is left untouched, so the command is written as a single line
                // only when the file is first created.
                if (!File.Exists(filePath))
                {
                    using (StreamWriter sw = new StreamWriter(filePath))
                    {
                        sw.WriteLine(command);
                        sw.Close();
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Write failures are shown as a warning and not rethrown, and the method has no
                // return value, so callers cannot tell whether the file was written.
                MessageBox.Show(ex.Message, "Sonolab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
