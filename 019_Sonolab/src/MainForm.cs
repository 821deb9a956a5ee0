/*
 * Main window that runs the instrument's whole lifecycle. On load it creates or reuses the shared
 * instrument object and either connects it or resets simulated capabilities. Motion and the run
 * page are initialized on the UI thread, and the other pages on thread-pool workers, before
 * instrument, login, panel and file-watcher events are wired up. The first activation after load
 * finishes the startup by homing, starting the degas pump when allowed and turning status
 * monitoring on, and SetInstrumentInfo repeats that sequence after connects, disconnects and model
 * changes. Most handlers re-post themselves with BeginInvoke when raised off the UI thread, so
 * control updates happen on the form's thread. Static helpers keep a name-keyed table of scheduled
 * cleanup and pump tasks, and closing aborts work, saves settings and disposes the instrument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Permissions;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using Telerik.WinControls.UI;


using Utilities;
using BitFactory.Logging;
using LoggerExtension;
using TalvoTor;
using ScriptEngine;
using WelriNia;
using SerialCommHandler;
using TaskSchedulerUtil;

namespace Sonolab
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public partial class MainForm : Form
	{
		/// <summary>
		/// These names are both the keys into tasks_ and the task names that TasksExist looks up in
		/// the scheduler. CheckScheduledTask indexes tasks_ directly with the two pump names, so
		/// RegisterTasks must always add entries under them.
		/// </summary>
		const string DeleteFilesTaskName = "Sonolab_DeleteFiles_Task";
		const string AutoStartDegasPumpTaskName = "Sonolab_AutoStartDegasPump_Task";
		const string AutoStopDegasPumpTaskName = "Sonolab_AutoStopDegasPump_Task";

		/// <summary>
		/// Joined to the startup folder in RegisterTasks to form the programs that the pump start
		/// and stop tasks launch.
		/// </summary>
		const string AutoStartDegasPumpFileName = "AutoStartDegasPump.bat";
		const string AutoStopDegasPumpFileName = "AutoStopDegasPump.bat";

		/// <summary>
		/// Stays null until the first CheckScheduledTask call builds it through RegisterTasks. It
		/// is then kept for the life of the process, and later calls only edit its entries in
		/// place.
		/// </summary>
		static Dictionary<string, ScheduledTaskInfo> tasks_ = null;

		static PlugAndPlayManager plugAndPlayManage_;

		/// <summary>
		/// Created on first access, so the log file name carries the time of that first access and
		/// one file serves the rest of the process. Every later read returns the same composite
		/// logger, with the file logger registered under "AppLog".
		/// </summary>
		public static threadedCompositeLogger Logger
		{
			get
			{
				if (logger_ == null)
				{
					string fileName = string.Format("AppLog{0}.log", HelpUtility.TimeFormat(DateTime.Now));
					// The folder comes from the settings and is joined with a backslash, so the
					// log lands directly inside LogFilesFolder.
					FileLogger fLog = new FileLogger(string.Format("{0}\\{1}", SystemSettings.Only.LogFilesFolder, fileName));
					logger_ = new threadedCompositeLogger();
					logger_.AddLogger("AppLog", fLog);
				}
				return logger_;
			}
		}

		/// <summary>
		/// The constructor stores Instance at runtime. MainWindow instead resolves the form from
		/// the process main window handle on every read, and yields null when Form.FromHandle finds
		/// no form for that handle.
		/// </summary>
		public static MainForm Instance = null;
		public static MainForm MainWindow
		{
			get
			{
				return (MainForm)Form.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
			}
		}

		/// <summary>
		/// Set to true by MainForm_Activated just before the out-of-date firmware warning is shown.
		/// </summary>
		public static bool IsLoaded = false;

		static threadedCompositeLogger logger_ = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		private Telerik.WinControls.UI.RadStatusStrip radStatusStrip1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		private Telerik.WinControls.Themes.MiscellaneousTheme miscellaneousTheme1;
		private Telerik.WinControls.Themes.Office2007SilverTheme office2007SilverTheme1;
		private System.Windows.Forms.PictureBox pictureBox3;
		private Telerik.WinControls.Themes.VistaTheme vistaTheme1;
		private Telerik.WinControls.UI.RadLabel radLabelVersion;
		private Telerik.WinControls.UI.RadLabelElement radLabelElementMachine;
		private Telerik.WinControls.UI.RadLabelElement radLabelElementConnected;
		private Telerik.WinControls.UI.RadLabel radLabelBuildRev;
		private Telerik.WinControls.UI.RadLabel.RadLabelRootElement object_a220e41c_2cba_461e_a9fd_ac09d90a8544;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private TalvoTor.CenteredLayoutPanel centeredLayoutPanel1;
		private Telerik.WinControls.UI.RadLabel radLabelUnitType;
		private Telerik.WinControls.UI.RadTabStrip radTabStrip1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private Telerik.WinControls.UI.RadButton radButtonLogin;
		private Telerik.WinControls.UI.RadLabel radLabelLoginUser;
		private Telerik.WinControls.UI.TabItem tabPageRun;
		private TalvoTor.RunFullLayoutControl runFullLayoutControl1;
		private Telerik.WinControls.UI.TabItem tabPageHistory;
		private TalvoTor.HistoryLayoutControl historyLayoutControl1;
		private Telerik.WinControls.UI.TabItem tabPageSetup;
		private TalvoTor.SystemSettingsPanel systemSettingsPanel1;
		private Telerik.WinControls.UI.TabItem tabPageMaintenance;
		private TalvoTor.SystemMaintainPanel systemMaintainPanel1;
		private System.Windows.Forms.ToolStripButton toolStripButtonGoBack;
		private System.Windows.Forms.ToolStripButton toolStripButtonGoForward;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonDoRefresh;
		private System.Windows.Forms.ToolStripButton toolStripButtonStop;
		private System.Windows.Forms.ToolStripButton toolStripButtonHome;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton toolStripButtonPrint;
		private Telerik.WinControls.UI.TabItem tabPageAbout;
		private TalvoTor.AboutPanel aboutPanel1;
		private System.IO.FileSystemWatcher methodFileWatcher;
		private System.IO.FileSystemWatcher historyFileWatcher;

		#endregion

		/// <summary>
		/// _activated makes MainForm_Activated do its startup work once. _loadCompleted is set at
		/// the very end of MainForm_Load, and both activation and tab selection do nothing until it
		/// is true.
		/// </summary>
		protected bool _activated = false;
		private bool _loadCompleted = false;
		/// <summary>
		/// Model string cached at load and in SetInstrumentInfo. OnInstrumentInfoChanged compares
		/// against it to detect a model change. The two flags derived from it decide whether the
		/// Run tab is shown and whether the run page is initialized and waited for.
		/// </summary>
		private string _instrumentModel = "";
		private bool _unsupported = false;
		private bool _disconnected = false;

		private string[] deviceID_ = {	@"#vid_0403+pid_d49a",	// E2
                                       @"#vid_0403+pid_d49b",	// E3
									   @"#vid_24c3+pid_2001",   // E2X
                                       @"#vid_24c3+pid_2002",	// E3X
									   @"&0&1&1"};				// M/LE
		private Guid guid_ = new Guid("4d36e978-e325-11ce-bfc1-08002be10318");

		/// <summary>
		/// Set on every tab selection after load, to the tab being selected.
		/// </summary>
		public Telerik.WinControls.UI.TabItem CurrentPage = null;

		/// <summary>
		/// Each Init* method clears its flag before initializing its page and sets it after, and
		/// WaitForTabPages polls these flags. A flag stays false if Initialize throws.
		/// </summary>
		private bool _runPageReady = false;
		private bool _historyPageReady = false;
		private bool _setupPageReady = false;
		private bool _maintenancePageReady = false;
		private bool _aboutPageReady = false;
		private bool _motionReady = false;
		/// <summary>
		/// Raised at the start of FormClosing and lowered again if the user cancels. While it is
		/// true, SetInstrumentInfo returns at once, so connection events that arrive during
		/// shutdown do not restart initialization.
		/// </summary>
		private bool _closing = false;

		public MainForm()
		{
			InitializeComponent();

			if (!DesignMode && !HelpUtility.DesignMode)
			{
				Version ver = new Version(Application.ProductVersion);
                radLabelVersion.Text = string.Format("{0}.{1}", ver.Major, ver.Minor);
                radLabelBuildRev.Text = "Build: " + ver.Build + " - Revision: " + ver.Revision;

				// Activation is hooked only at runtime, because MainForm_Activated drives homing,
				// the degas pump and monitoring.
				Activated += new EventHandler(MainForm_Activated);
				Instance = this;
				TalvoTor.Global.MainForm = this;
			}
			else
			{
				runFullLayoutControl1.InstrumentModel = "M220";
			}
		}

		/// <summary>
		/// Two custom window message numbers switch the degas pump on or off. The switch happens
		/// only when the run control reports Stopped, an instrument exists and it requires degas,
		/// so a running method is never affected. Every message, handled or not, still goes on to
		/// the base procedure.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case 0xA123:
					{

						if (runFullLayoutControl1.RunningMode == RunningMode.Stopped)
						{
							if ((TalvoTor.Global.Instrument != null) && TalvoTor.Global.Instrument.Capabilities.RequiresDegas)
								TalvoTor.Global.Instrument.DegasPump = true;
						}
					}
					break;
				case 0xA124:
					{
						if (runFullLayoutControl1.RunningMode == RunningMode.Stopped)
						{
							if ((TalvoTor.Global.Instrument != null) && TalvoTor.Global.Instrument.Capabilities.RequiresDegas)
								TalvoTor.Global.Instrument.DegasPump = false;
						}
					}
					break;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// The first call builds tasks_ from the settings. Later calls change it only when the
		/// settings panel has flagged a schedule change: they copy the pump enabled flags and mark
		/// ChangeSchedule when the hour or minute differs, while the delete-files entry keeps its
		/// first values. The user is then asked to create tasks if any enabled one is missing, or
		/// the login dialog opens to apply edits. Any exception ends up as a message box.
		/// </summary>
		public static void CheckScheduledTask()
		{
			try
			{
				if (tasks_ == null)
				{
					RegisterTasks();
				}
				else
				{
					if (SystemSettingsPanel.TimeScheduleChanged)
					{
						// something changed
						// compare current config and global config
						tasks_[AutoStartDegasPumpTaskName].IsEnabled = SystemSettings.Only.AutoStartDegasPump;
						// Worked case: the stored start trigger is 7:30 and the settings now say
						// 8:30. The hours differ, so ChangeSchedule becomes true and the entry is
						// set to 8 and 30. If only the enabled flag changed, ChangeSchedule is
						// left as it was.
						if (tasks_[AutoStartDegasPumpTaskName].TriggerHour != SystemSettings.Only.GetDegasPumpStartTime().Hours || tasks_[AutoStartDegasPumpTaskName].TriggerMin != SystemSettings.Only.GetDegasPumpStartTime().Minutes)
						{
							tasks_[AutoStartDegasPumpTaskName].ChangeSchedule = true;
							tasks_[AutoStartDegasPumpTaskName].TriggerHour = (short)SystemSettings.Only.GetDegasPumpStartTime().Hours;
							tasks_[AutoStartDegasPumpTaskName].TriggerMin = (short)SystemSettings.Only.GetDegasPumpStartTime().Minutes;
						}

						tasks_[AutoStopDegasPumpTaskName].IsEnabled = SystemSettings.Only.AutoStopDegasPump;
						if (tasks_[AutoStopDegasPumpTaskName].TriggerHour != SystemSettings.Only.GetDegasPumpStopTime().Hours || tasks_[AutoStopDegasPumpTaskName].TriggerMin != SystemSettings.Only.GetDegasPumpStopTime().Minutes)
						{
							tasks_[AutoStopDegasPumpTaskName].ChangeSchedule = true;
							tasks_[AutoStopDegasPumpTaskName].TriggerHour = (short)SystemSettings.Only.GetDegasPumpStopTime().Hours;
							tasks_[AutoStopDegasPumpTaskName].TriggerMin = (short)SystemSettings.Only.GetDegasPumpStopTime().Minutes;
						}
					}
				}

				// False as soon as any enabled task is missing from the scheduler, and disabled
				// tasks are ignored.
				if (!TasksExist()) // not exists
				{
					if (MessageBox.Show("Do you want to create scheduled tasks to automatically delete history files or start degas pump?",
							"SonoLab 7", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
						== DialogResult.No)
					{
						// Declining turns off all four automatic settings, including those whose
						// tasks already exist, and writes them to the settings file.
						SystemSettings.Only.AutoDeleteLogFiles = false;
						SystemSettings.Only.AutoDeleteHistoryFiles = false;
						SystemSettings.Only.AutoStartDegasPump = false;
						SystemSettings.Only.AutoStopDegasPump = false;
						SystemSettings.Only.WriteToFile();
					}
					else
					{
						// need to register new scheduled task or update existing task config
						TaskSchedulerLoginForm tslForm = new TaskSchedulerLoginForm();
						// The dialog gets the shared task table and runs modally, so this method
						// continues only after it closes.
						tslForm.Tasks = tasks_;
						tslForm.ShowDialog();
					}
				}
				else
				{
					// Even when every task exists, a schedule change still has to be applied
					// through the administrator login dialog.
					if (SystemSettingsPanel.TimeScheduleChanged)
					{
						// Some task parameters changed, Need Adminsitrator Login to apply changes
						TaskSchedulerLoginForm tslForm = new TaskSchedulerLoginForm();
						tslForm.Tasks = tasks_;
						tslForm.ShowDialog();
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "Sonolab 7");
			}
		}

		/// <summary>
		/// Guarantees a trailing backslash, so callers can append a file name directly. For
		/// example, "D:\Tools" becomes "D:\Tools\", and a path already ending in a backslash is
		/// returned unchanged.
		/// </summary>
		public static string GetApplicationInstallPath()
		{
			string path = Application.StartupPath;
			if (!path.EndsWith("\\")) path = path + "\\";

			return path;
		}

		/// <summary>
		/// Returns true only when the value was accepted as given. It returns false for a null
		/// control, and also when assigning newValue throws, in which case the control gets the
		/// value HelpUtility.Clamp computes from newValue and the control's Minimum and Maximum.
		/// </summary>
		public static bool ClampSpinEditorValue(ref RadSpinEditor control, decimal newValue)
		{
			if (control == null) return false;

			try
			{
				control.Value = newValue;
			}
			catch (Exception)
			{
				control.Value = HelpUtility.Clamp<decimal>(newValue, control.Minimum, control.Maximum);
				return false;
			}
			return true;
		}

		#region Task Scheduler

		/// <summary>
		/// This method returns true if there is an installed Task scheduler that was create by this application
		/// </summary>
		static private bool TasksExist()
		{
			// Worked case: cleanup is disabled and unregistered, start is enabled and registered,
			// and stop is enabled but unregistered. The stop entry makes this return false. An
			// empty table returns true, and tasks_ must already be built.
			foreach(KeyValuePair<string,ScheduledTaskInfo> kv in tasks_)
			{
				ScheduledTaskInfo stInfo = kv.Value;
				if (!TaskScheduler.IsTaskExists(stInfo.TaskName) && stInfo.IsEnabled)
					return false;
			}
			return true;
		}

		/// <summary>
		/// This method registe a new Scheduled Task 
		/// </summary>
		private static void RegisterTasks()
		{
			// Replaces tasks_ with a fresh table of three entries, keyed by task name. The cleanup
			// task always triggers at 19:00 with a five-minute idle wait and is enabled when
			// either delete setting is on. The pump tasks take their trigger hour and minute from
			// the stored tick counts and follow their own enable settings.
			string StartPath = String.Format("\"{0}\\AutoStartDegasPump.exe\" ", Application.StartupPath);
			string exeStartPath = String.Format("{0}\\{1}", Application.StartupPath, AutoStartDegasPumpFileName );
			string exeStopPath  = String.Format("{0}\\{1}", Application.StartupPath, AutoStopDegasPumpFileName );

			tasks_ = new Dictionary<string, ScheduledTaskInfo>();

			ScheduledTaskInfo stInfo = new ScheduledTaskInfo();

			stInfo.ExeFileName = Application.StartupPath + "\\ScheduledFileCleaner.exe";
			stInfo.Comment = "SonoLab automatically delete history files and log files";
            stInfo.TaskName = DeleteFilesTaskName;
            stInfo.TriggerHour = 19;
            stInfo.TriggerMin = 0;
			stInfo.IdleWaitMinute = 5;
			stInfo.IsEnabled = (SystemSettings.Only.AutoDeleteHistoryFiles || SystemSettings.Only.AutoDeleteLogFiles);
			// Add throws on a duplicate key. The three names are distinct constants, so each entry
			// is added exactly once.
			tasks_.Add(stInfo.TaskName, stInfo);

			ScheduledTaskInfo stInfoStart = new ScheduledTaskInfo();

			stInfoStart.TaskName = AutoStartDegasPumpTaskName;
			stInfoStart.ExeFileName = exeStartPath;
			stInfoStart.Comment = "SonoLab auto start degas pump";
			// Only the hour and minute components survive. Ticks for 6 hours 45 minutes 30 seconds
			// give TriggerHour 6 and TriggerMin 45, the seconds are dropped, and any whole days
			// are ignored by TimeSpan.Hours.
			TimeSpan tsStart = new TimeSpan(SystemSettings.Only.DegasPumpStartTimeTicks);
            stInfoStart.TriggerHour = (short)tsStart.Hours;
            stInfoStart.TriggerMin = (short)tsStart.Minutes;
			stInfoStart.IsEnabled = SystemSettings.Only.AutoStartDegasPump;
			tasks_.Add(stInfoStart.TaskName, stInfoStart);

			ScheduledTaskInfo stInfoStop = new ScheduledTaskInfo();

			stInfoStop.TaskName = AutoStopDegasPumpTaskName;
			stInfoStop.ExeFileName = exeStopPath;
			stInfoStop.Comment = "SonoLab auto stop degas pump";
			TimeSpan tsStop = new TimeSpan(SystemSettings.Only.DegasPumpStopTimeTicks);
			stInfoStop.TriggerHour = (short)tsStop.Hours;
			stInfoStop.TriggerMin = (short)tsStop.Minutes;
			stInfoStop.IsEnabled = SystemSettings.Only.AutoStopDegasPump;
			tasks_.Add(stInfoStop.TaskName, stInfoStop);
		}

		/// <summary>
		/// Writes command as a single line, and only when the file is absent, so an existing file
		/// is never overwritten even if its command differs. IO errors are shown as a warning
		/// instead of being thrown to the caller.
		/// </summary>
		static void CreateDegasPumpBatchFile(string filePath, string command)
		{

			try
			{
				if (!File.Exists(filePath))
				{
					using (StreamWriter sw = new StreamWriter(filePath))
					{
						sw.WriteLine(command);
						sw.Close();
					}
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Sonolab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		#endregion Task Scheduler

		/// <summary>
		/// Does nothing when methodData is null. Otherwise it reloads the file's entry into the
		/// history list and re-sorts it, and any error is both logged and shown to the user.
		/// </summary>
		private void UpdateHistoryList(string filePath, XmlMethod methodData)
		{
            if (methodData != null)
            {
                try
                {
                    historyLayoutControl1.LoadHistoryMethodInfo(filePath);
                    // When New Record is added, the records needs to be resorted
                    historyLayoutControl1.SortHistoryRecords();
                }
                catch (Exception ex)
                {
                    Logger.LogError("UpdateHistoryList exception: " + ex.Message);
                    MessageBox.Show("UpdateHistoryList exception: " + ex.Message);
                }
            }
		}

		public void UpdateMethodDataProperties(MethodHistory history)
		{
			historyLayoutControl1.SetMethodDataProperties(history);
		}

		private void SetAboutBoxInfo()
		{
			if (!DesignMode && !HelpUtility.DesignMode)
			{
				aboutPanel1.SetObjects();
			}
		}

		/// <summary>
		/// Builds the status-bar text from the instrument state and returns early when no
		/// instrument exists. The unit label lowercases every X once an X appears after the first
		/// character, so "AB2X" shows as "AB2x". The status line keeps the raw model and port, and
		/// simulation adds " Simulation" unless the model is already "Simulation".
		/// </summary>
		private void SetStatus()
		{
			StringBuilder status = new StringBuilder();
			string model;
			if (TalvoTor.Global.Instrument == null) return;

			model = TalvoTor.Global.Instrument.InstrumentModel;
			if (model.IndexOf("X") > 0) model = model.Replace("X", "x");

			if (!TalvoTor.Global.Instrument.SimulateInstrument)
			{
				// A real instrument that is not connected shows "Disconnected" with the machine
				// icon dimmed to 0.2 opacity. The icon is drawn at full opacity only when
				// connected.
				if (!TalvoTor.Global.Instrument.Connected)
				{
					status.Append("Comm Port Closed");
					radLabelUnitType.Text = "Disconnected";
					radLabelElementMachine.Opacity = 0.2;
				}
				else
				{
					status.AppendFormat("Connected to Instrument: {0} {1}",
										TalvoTor.Global.Instrument.InstrumentModel,
										TalvoTor.Global.Instrument.ComPort);
					radLabelUnitType.Text = model;
					radLabelElementMachine.Opacity = 1;
				}
			}
			else
			{
				status.Append("Simulation Mode");
				radLabelUnitType.Text = model;
				if (model != "Simulation") radLabelUnitType.Text += " Simulation";
				radLabelElementMachine.Opacity = 0.2;
			}
			radLabelElementConnected.Text = status.ToString();
			radLabelElementConnected.Invalidate();
			// Pumps pending messages so the new labels paint immediately, even while a long
			// startup sequence is holding the UI thread.
			Application.DoEvents();
		}

		/// <summary>
		/// Both splash helpers do nothing once the splash screen is gone or hidden, so later
		/// progress text goes only to the unit label.
		/// </summary>
		private void SetSplashScreenMessage(string msg)
		{
			if (SplashScreen.Instance != null && SplashScreen.Instance.Visible) SplashScreen.Instance.Message = msg;
		}

		private void SetSplashScreenStatus(string status)
		{
			if (SplashScreen.Instance != null && SplashScreen.Instance.Visible) SplashScreen.Instance.Status = status;
		}

		private void OnCommPortSelChanged()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new VoidDelegate(OnCommPortSelChanged));
				return;
			}
		}

		private void OnAuthenticationStateChanged()
		{
			radButtonLogin.Enabled = TalvoTor.Global.Instrument.LoginEnabled;
		}

		/// <summary>
		/// Raised by the maintenance panel. If the model differs from the cached one, simulation
		/// reruns SetInstrumentInfo directly. A connected instrument is disconnected and
		/// reconnected instead, and a resulting OnDeviceConnected event reruns SetInstrumentInfo
		/// through its handler here. An unchanged model only refreshes the about panel.
		/// </summary>
		private void OnInstrumentInfoChanged()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new VoidDelegate(OnInstrumentInfoChanged));
				return;
			}

			if (_instrumentModel.CompareTo(TalvoTor.Global.Instrument.InstrumentModel) != 0)
			{
				if (TalvoTor.Global.Instrument.SimulateInstrument)
				{
					SetInstrumentInfo();
				}
				else if (TalvoTor.Global.Instrument.Connected)
				{
					TalvoTor.Global.Instrument.Disconnect();
					TalvoTor.Global.Instrument.Connect();
				}
			}
			else aboutPanel1.SetObjects();
		}

		private void OnFirmwareUpdated(bool success)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new FirmwareUpdated(OnFirmwareUpdated));
				return;
			}

			// Reconnects after the firmware work. When the link comes back, the maintenance panel
			// learns whether the instrument is still in bootloader mode (true) or running normally
			// (false).
			TalvoTor.Global.Instrument.Connect();

			if (TalvoTor.Global.Instrument.Connected)
			{
				if (TalvoTor.Global.Instrument.InstrumentMode == InstrumentModeOption.Bootloader)
					systemMaintainPanel1.ResetUpdateStatus(true);
				else
					systemMaintainPanel1.ResetUpdateStatus(false);
			}
		}

		/// <summary>
		/// Updates the button caption and the user label from the login state, then refreshes the
		/// maintenance, setup, run and method panels so their enabled controls follow the new user.
		/// Any exception is logged and not rethrown.
		/// </summary>
		private void OnLoginChanged()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new VoidDelegate(OnLoginChanged));
				return;
			}

			try
			{
				if (TalvoTor.Global.Instrument.IsUserLoggedIn)
				{
					radButtonLogin.Text = "Log Out";
					radLabelLoginUser.Text = "User: " + TalvoTor.Global.Instrument.LoggedInUser.UserName;
				}
				else
				{
					radButtonLogin.Text = "Log In";
					radLabelLoginUser.Text = string.Empty;
				}
				systemMaintainPanel1.UpdateMaintainPanel();
				systemSettingsPanel1.UpdateSettingPanel(false);
				runFullLayoutControl1.UpdateRunPanel();
				MethodPanel.Instance.OnLoginChanged();
			}
			catch (Exception ex)
			{
				Global.Logger.LogError("OnLoginChanged() Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Unlike the click handler and MainForm_Load, this reads the enabled state from
		/// LoginManager. It then refreshes the two panels whose controls depend on it.
		/// </summary>
		private void OnLoginEnabledChanged()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new VoidDelegate(OnLoginEnabledChanged));
				return;
			}

			try
			{
				radButtonLogin.Enabled = TalvoTor.Global.Instrument.LoginManager.LoginEnabled;
				systemSettingsPanel1.UpdateSettingPanel(false);
				systemMaintainPanel1.UpdateMaintainPanel();
			}
			catch (Exception ex)
			{
				Global.Logger.LogError("OnLoginEnabledChanged() Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// The button toggles the session: a logged-in user is logged out, otherwise Login is
		/// tried. The warning appears only when Login returns false with failed left false, and
		/// cancel is not consulted here. Nothing happens while login is disabled.
		/// </summary>
		private void radButtonLogin_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new ClickDelegate(radButtonLogin_Click));
				return;
			}

			if (TalvoTor.Global.Instrument.LoginEnabled)
			{
				if (TalvoTor.Global.Instrument.IsUserLoggedIn)
				{
					TalvoTor.Global.Instrument.Logout();
				}
				else
				{
					bool failed = false;
					bool cancel = false;

					if (!TalvoTor.Global.Instrument.Login(out failed, out cancel))
					{
						if (!failed)
							MessageBox.Show("Login failed.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
		}

		/// <summary>
		/// Shown while a connect is under way. It is called directly by the setup panel's connect
		/// button and by the device-connecting event, and DoEvents paints the text at once.
		/// </summary>
		public void OnConnect()
		{
			radLabelElementConnected.Text = "Comm Port is connecting";
			radLabelUnitType.Text = "Connecting...";
			radLabelElementMachine.Opacity = 0.2;
			Application.DoEvents();
		}

		public void OnDisconnect()
		{
			radLabelElementConnected.Text = "Comm Port is disconnecting";
			radLabelUnitType.Text = "Disconnecting...";
			radLabelElementMachine.Opacity = 0.2;
			Application.DoEvents();
		}

		/// <summary>
		/// Resets the Initialized flags on the calling thread before queueing, so pages read as
		/// uninitialized before their workers start. The run page is rebuilt only for a supported,
		/// connected model.
		/// </summary>
		private void InitTabPages()
		{
			if (!_unsupported && !_disconnected) runFullLayoutControl1.Initialized = false;
			systemSettingsPanel1.Initialized = false;
			systemMaintainPanel1.Initialized = false;

			if (!_unsupported && !_disconnected) ThreadPool.QueueUserWorkItem(new WaitCallback(InitRunPage), this);
			ThreadPool.QueueUserWorkItem(new WaitCallback(InitMaintenancePage), this);
			ThreadPool.QueueUserWorkItem(new WaitCallback(InitSetupPage), this);
		}

		/// <summary>
		/// Rebuilds the UI for the current instrument after a connect, a disconnect or a model
		/// change. It pauses status monitoring, recomputes the model flags, initializes motion,
		/// shows or removes the Run tab, and queues the other pages. It then warns about old
		/// firmware, homes, starts degas when allowed, refreshes the run panel and turns monitoring
		/// back on. Everything runs on the UI thread under a wait cursor.
		/// </summary>
		private void SetInstrumentInfo()
		{
			if (_closing || DesignMode || HelpUtility.DesignMode || TalvoTor.Global.Instrument == null)
				return;

			Cursor = Cursors.WaitCursor;

			// Monitoring stays off for the whole sequence and is switched back on near its end.
			if (TalvoTor.Global.Instrument.MonitorInstrumentStatus)
				TalvoTor.Global.Instrument.MonitorInstrumentStatus = false;

			SetStatus();

			bool home = false;
			bool M = false;

			_instrumentModel = TalvoTor.Global.Instrument.InstrumentModel;
			_unsupported = !TalvoTor.Global.Instrument.IsSupported(_instrumentModel);
			// True only when the model string starts with "Disconnected". For example
			// "Disconnected" gives true, while a model that merely contains the word later does
			// not.
			_disconnected = _instrumentModel.IndexOf("Disconnected") == 0;

			if (!string.IsNullOrEmpty(_instrumentModel)) M = _instrumentModel.IndexOf("M") == 0;

			if (TalvoTor.Global.Instrument.Capabilities.HasMotion)
			{
				SetUnitTypeText("Initializing Motion...");
				InitMotion(this);
			}

			if (_unsupported || _disconnected)
			{
				// If another tab is selected, it is captured so it can be reselected once the Run
				// tab is removed. When the Run tab itself was selected, the strip picks the new
				// selection.
				Telerik.WinControls.UI.TabItem currentTab = radTabStrip1.SelectedTab as Telerik.WinControls.UI.TabItem;
				if (radTabStrip1.Items.Contains(tabPageRun))
				{
					SuspendLayout();
					radTabStrip1.Items.Remove(tabPageRun);
					if (currentTab != null && currentTab != tabPageRun) radTabStrip1.SelectedTab = currentTab;
					ResumeLayout(true);
				}
				if (_unsupported) Instrument_OnUnsupportedModel(this, new StringEventArg(_instrumentModel));
			}
			else
			{
				SetUnitTypeText("Initializing User Interface...");
				// Inserted at index 0 so Run is again the first tab.
				if (!radTabStrip1.Items.Contains(tabPageRun)) radTabStrip1.Items.Insert(0, tabPageRun);
				InitRunPage(this);
			}

			ThreadPool.QueueUserWorkItem(new WaitCallback(InitSetupPage), this);
			ThreadPool.QueueUserWorkItem(new WaitCallback(InitMaintenancePage), this);
			ThreadPool.QueueUserWorkItem(new WaitCallback(InitAboutPage), this);

			if (TalvoTor.Global.Instrument.Connected && TalvoTor.Global.Instrument.FirmwareOutOfDate)
			{
				MessageBox.Show("The Instrument Firmware is out of date.\n\r Go to the Maintenance Tab and Update Firmware", "Sonolab 7");
			}

			ScriptEngine.genericStepError safe = TalvoTor.Global.Instrument.InstrumentError;

			if (TalvoTor.Global.Instrument.Capabilities.HasMotion)
			{
				if (TalvoTor.Global.Instrument.MotionController != null &&
					(TalvoTor.Global.Instrument.MotionController.Connected || TalvoTor.Global.Instrument.SimulateInstrument))
				{
					TalvoTor.Global.Instrument.DoorLight = true;
					SetUnitTypeText("Homing Instrument...");
					// home is true only when homing returns NoError. It stays false when the
					// instrument has no motion or the controller is neither connected nor
					// simulated.
					home = (TalvoTor.Global.Instrument.Home(true) == MotionError.NoError);
					ThreadPool.QueueUserWorkItem(new WaitCallback(InitMotionTab), this);
				}
			}

			ScriptEngine.genericStepError safeDegasOn = TalvoTor.Global.Instrument.InstrumentError;
			// Worked case: degas is required and the instrument is connected, but
			// SafeToTurnDegasOn is false, so degasOn is false. In simulation it is true unless a
			// motion instrument failed homing on the next line.
			bool degasOn = (TalvoTor.Global.Instrument.Capabilities.RequiresDegas &&
							((TalvoTor.Global.Instrument.Connected && TalvoTor.Global.Instrument.SafeToTurnDegasOn) || TalvoTor.Global.Instrument.SimulateInstrument));

			// if motion control and platedet bad position homing failded, stop here
			if (TalvoTor.Global.Instrument.Capabilities.HasMotion) if (!home) degasOn = false;

			// The pump is only ever switched on here, and only when it is off. A running pump is
			// left as is, and nothing in this method turns it off.
			if (degasOn && !TalvoTor.Global.Instrument.DegasPump)
			{
				SetUnitTypeText("Turning Degas Pump ON...");
				TalvoTor.Global.Instrument.DegasPump = true;
			}

			safe = TalvoTor.Global.Instrument.InstrumentError;
			if (TalvoTor.Global.Instrument.Connected || TalvoTor.Global.Instrument.SimulateInstrument)
			{
				SetUnitTypeText("Updating Run Page...");
				runFullLayoutControl1.UpdateRunPanel();
			}

			if (!TalvoTor.Global.Instrument.MonitorInstrumentStatus)
			{
				SetUnitTypeText("Starting Instrument Monitor...");
				TalvoTor.Global.Instrument.MonitorInstrumentStatus = true;
			}

			SetStatus();

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// For motion instruments, motion resources are cleaned up before the status bar is
		/// redrawn, so it shows the closed port.
		/// </summary>
		private void Instrument_PortClosedEvent()
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new PortClosedHandler(Instrument_PortClosedEvent));
				return;
			}

			if (TalvoTor.Global.Instrument.Capabilities.HasMotion)
				TalvoTor.Global.Instrument.MotionCleanup();
			SetStatus();
		}

		/// <summary>
		/// Aborts any running method and stops monitoring before SetInstrumentInfo recomputes the
		/// flags. A model string starting with "Disconnected" then removes the Run tab.
		/// </summary>
		private void Instrument_OnDeviceDisconnected()
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new VoidDelegate(Instrument_OnDeviceDisconnected));
				return;
			}

			if (TalvoTor.Global.Instrument.MethodRunning)
				TalvoTor.Global.Instrument.Abort();

			if (TalvoTor.Global.Instrument.MonitorInstrumentStatus)
				TalvoTor.Global.Instrument.MonitorInstrumentStatus = false;

			SetInstrumentInfo();

			SetStatus();
		}

		private void Instrument_OnDeviceConnected()
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new VoidDelegate(Instrument_OnDeviceConnected));
				return;
			}

			SetInstrumentInfo();
		}

		private void Instrument_OnDeviceRemoved(object sender, StringEventArg e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new StringDelegate(Instrument_OnDeviceRemoved), sender, e);
				return;
			}
		}

		/// <summary>
		/// Connects manually only when AutoConnect is off. MainForm_Load sets it on, so with that
		/// setting this handler does nothing.
		/// </summary>
		private void Instrument_OnDeviceArrived(object sender, StringEventArg e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new StringDelegate(Instrument_OnDeviceArrived), sender, e);
				return;
			}

			if (!TalvoTor.Global.Instrument.AutoConnect) TalvoTor.Global.Instrument.Connect();
		}

		private void Instrument_OnDeviceConnecting()
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new VoidDelegate(Instrument_OnDeviceConnecting));
				return;
			}
			OnConnect();
		}

		private void Instrument_OnDeviceDisconnecting()
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new VoidDelegate(Instrument_OnDeviceDisconnecting));
				return;
			}
			OnDisconnect();
		}

		private void Instrument_OnUnsupportedModel(object sender, StringEventArg e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new StringDelegate(Instrument_OnUnsupportedModel), sender, e);
				return;
			}
            System.Windows.Forms.MessageBox.Show("Instrument model " + e.String + " is not supported in Sonolab 7.2", "Sonolab 7", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
			SetStatus();
		}

		/// <summary>
		/// The yes/no prompt appears only when motion is reachable, meaning simulation or a
		/// connected instrument with a connected motion controller. Otherwise the answer is No
		/// without asking. A caller on another thread gets No back at once.
		/// </summary>
		private void Instrument_MotionPromptEvent(string text, out DialogResult value)
		{
			if (this.InvokeRequired)
			{
				value = DialogResult.No;
				BeginInvoke(new DialogDelegate(Instrument_MotionPromptEvent), text, value);
				return;
			}

			bool motionConnected = (TalvoTor.Global.Instrument.SimulateInstrument ||
									(TalvoTor.Global.Instrument.Connected &&
									TalvoTor.Global.Instrument.MotionController != null &&
									TalvoTor.Global.Instrument.MotionController.Connected));

			if (motionConnected)
				value = MessageBox.Show(text, "Sonolab 7", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			else
				value = DialogResult.No;
		}

		/// <summary>
		/// Reloads the history files so a finished run's record appears in the History tab.
		/// </summary>
		private void runFullLayoutControl1_MethodFinished()
		{
			historyLayoutControl1.PreloadExistingHistoryFiles();
		}

		private void Instrument_Disposed(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Mode changes re-evaluate which setup and maintenance controls are enabled, for example
		/// while a method runs.
		/// </summary>
		private void runFullLayoutControl1_RunningModeChanged(RunningMode runningMode)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new RunningModeDelegate(runFullLayoutControl1_RunningModeChanged), runningMode);
				return;
			}
			systemSettingsPanel1.UpdateSettingPanel(false);
			systemMaintainPanel1.UpdateMaintainPanel();
		}

		/// <summary>
		/// Each Init* method follows the same pattern: clear its ready flag, mark the panel
		/// uninitialized, initialize it, then set the flag. It runs inline on the UI thread when
		/// called directly, or on a pool thread when queued.
		/// </summary>
		private void InitRunPage(object stateInfo)
		{
			_runPageReady = false;
			runFullLayoutControl1.Initialized = false;
			runFullLayoutControl1.Initialize();
			_runPageReady = true;
		}

		private void InitHistoryPage(object stateInfo)
		{
			_historyPageReady = false;
			historyLayoutControl1.Initialized = false;
			historyLayoutControl1.Initialize();
			_historyPageReady = true;
		}

		private void InitSetupPage(object stateInfo)
		{
			_setupPageReady = false;
			systemSettingsPanel1.Initialized = false;
			systemSettingsPanel1.Initialize();
			_setupPageReady = true;
		}

		private void InitMaintenancePage(object stateInfo)
		{
			_maintenancePageReady = false;
			systemMaintainPanel1.Initialized = false;
			systemMaintainPanel1.Initialize();
			_maintenancePageReady = true;
		}

		private void InitAboutPage(object stateInfo)
		{
			_aboutPageReady = false;
			aboutPanel1.Initialized = false;
			aboutPanel1.Initialize();
			_aboutPageReady = true;
		}

		/// <summary>
		/// Enables the plates collection before initializing motion. Load and SetInstrumentInfo
		/// call this synchronously, so the later homing step sees initialized motion.
		/// </summary>
		private void InitMotion(object stateInfo)
		{
			_motionReady = false;
			TalvoTor.Global.Instrument.UsePlatesCollection = true;
			TalvoTor.Global.Instrument.InitializeMotion();
			_motionReady = true;
		}

		/// <summary>
		/// Queued only after homing, so the maintenance motion tab reflects the position after
		/// homing.
		/// </summary>
		private void InitMotionTab(object stateInfo)
		{
			systemMaintainPanel1.UpdateMotionTab();
		}

		/// <summary>
		/// Polls every 100 ms, up to 1000 times (about 100 seconds). Setup and maintenance are
		/// always required, the run page only for a supported connected model, and motion only when
		/// the instrument has it. On timeout the loop simply ends, so a caller cannot tell a
		/// timeout from success.
		/// </summary>
		private void WaitForTabPages()
		{
			const int TIMEOUT = 1000;
			int count = TIMEOUT;
			bool done = false;

			while (!done)
			{
				Thread.Sleep(100);
				--count;
				done = (_setupPageReady && _maintenancePageReady);
				if (!_unsupported && !_disconnected) done = done && _runPageReady;
				if (TalvoTor.Global.Instrument.Capabilities.HasMotion) done = done && _motionReady;
				if (!done && count <= 0)
					done = true;
			}
		}

		/// <summary>
		/// Progress text for long operations on the UI thread, and DoEvents paints it before the
		/// next step blocks.
		/// </summary>
		public void SetUnitTypeText(string text)
		{
			radLabelUnitType.Text = text;
			Application.DoEvents();
		}

		private void historyFileWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new FileSystemEventHandler(historyFileWatcher_Deleted), sender, e);
				return;
			}
		}

		private void historyFileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new FileSystemEventHandler(historyFileWatcher_Changed), sender, e);
				return;
			}
			UpdateHistoryList(e.FullPath, MethodHistory.PreloadFromFile(new FileInfo(e.FullPath), true)?.Method);
		}

		private void methodFileWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new FileSystemEventHandler(methodFileWatcher_Deleted), sender, e);
				return;
			}
		}

		private void methodFileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new FileSystemEventHandler(methodFileWatcher_Changed), sender, e);
				return;
			}
		}

		/// <summary>
		/// Runs at startup behind the splash screen. It creates the instrument if needed, sets its
		/// run options and connects it, or in simulation resets its capabilities. Monitoring is
		/// turned off, and only activation turns it back on. Pages are initialized next, then every
		/// instrument, login, panel and watcher event is hooked. Any exception is logged and load
		/// is still marked complete.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			if (this.DesignMode || HelpUtility.DesignMode)
			{
				return;
			}

			try
			{
				if (TalvoTor.Global.Instrument == null) TalvoTor.Global.Instrument = new JalreNo(false);

				TalvoTor.Global.Instrument.SaveMethodHistory = false;
                TalvoTor.Global.Instrument.RunMethodWithoutStartingOperation = true;
				TalvoTor.Global.Instrument.AutoConnect = true;
				// Hooked only for the duration of load so the splash screen can show the port
				// during the first connect. The matching removal near the end detaches it again,
				// since delegates compare by target and method.
				TalvoTor.Global.Instrument.OnPortOpen += new VoidDelegate(Instrument_OnPortOpen);

				// History loading is queued first, so it runs alongside the connect.
				ThreadPool.QueueUserWorkItem(new WaitCallback(InitHistoryPage), this);

				if (!TalvoTor.Global.Instrument.SimulateInstrument)
				{
					SetSplashScreenMessage("Connecting to Instrument...");
					TalvoTor.Global.Instrument.Connect();
				}
				else
				{
					TalvoTor.Global.Instrument.ResetInstrumentCapabilities();
				}

				if (TalvoTor.Global.Instrument.MonitorInstrumentStatus)
					TalvoTor.Global.Instrument.MonitorInstrumentStatus = false;

				// Remove ShapeStatusBox
				radStatusStrip1.StatusBarElement.Shape = null;

				radTabStrip1.SelectedTab = tabPageRun;
				this.StartPosition = FormStartPosition.CenterScreen;

				_instrumentModel = TalvoTor.Global.Instrument.InstrumentModel;
				_unsupported = !TalvoTor.Global.Instrument.IsSupported(_instrumentModel);
				_disconnected = _instrumentModel.IndexOf("Disconnected") == 0;

				// The Run tab is removed before any page is initialized when the model is
				// unsupported or disconnected, and the run page is then skipped below.
				if (_unsupported || _disconnected) radTabStrip1.Items.Remove(tabPageRun);

				if (TalvoTor.Global.Instrument.Capabilities.HasMotion)
				{
					SetSplashScreenMessage("Initializing Motion...");
					InitMotion(this);
				}

				if (!_unsupported && !_disconnected)
				{
					SetSplashScreenMessage("Initializing User Interface...");
					InitRunPage(this);
				}

				ThreadPool.QueueUserWorkItem(new WaitCallback(InitSetupPage), this);
				ThreadPool.QueueUserWorkItem(new WaitCallback(InitMaintenancePage), this);
				ThreadPool.QueueUserWorkItem(new WaitCallback(InitAboutPage), this);

				radButtonLogin.Enabled = TalvoTor.Global.Instrument.LoginEnabled;
				if (!TalvoTor.Global.Instrument.LoginEnabled) radLabelLoginUser.Text = "";
				// Making this form the owner keeps the results window above it and minimizes it
				// along with it.
				TalvoTor.Global.Instrument.ResultsForm.Owner = this;
				runFullLayoutControl1.MethodFinished += new VoidDelegate(runFullLayoutControl1_MethodFinished);
				runFullLayoutControl1.RunningModeChanged += new RunningModeDelegate(runFullLayoutControl1_RunningModeChanged);
				systemSettingsPanel1.OnConnectButtonPressed = new Connecting(OnConnect);
				systemSettingsPanel1.OnDisconnectButtonPressed = new Disconnecting(OnDisconnect);
				systemMaintainPanel1.InstrumentInfoChangedEvent += new InstrumentInfoChanged(OnInstrumentInfoChanged);
				systemMaintainPanel1.FirmwareUpdatedEvent += new FirmwareUpdated(OnFirmwareUpdated);


				TalvoTor.Global.Instrument.LoginManager.OnLoginChanged += new VoidDelegate(OnLoginChanged);
				TalvoTor.Global.Instrument.LoginManager.OnLoginEnabledChanged += new VoidDelegate(OnLoginEnabledChanged);
				TalvoTor.Global.Instrument.PortClosedEvent += new PortClosedHandler(Instrument_PortClosedEvent);
				TalvoTor.Global.Instrument.OnDeviceArrived += new StringDelegate(Instrument_OnDeviceArrived);
				TalvoTor.Global.Instrument.OnDeviceRemoved += new StringDelegate(Instrument_OnDeviceRemoved);
				TalvoTor.Global.Instrument.OnDeviceConnected += new VoidDelegate(Instrument_OnDeviceConnected);
				TalvoTor.Global.Instrument.OnDeviceConnecting += new VoidDelegate(Instrument_OnDeviceConnecting);
				TalvoTor.Global.Instrument.OnDeviceDisconnecting += new VoidDelegate(Instrument_OnDeviceDisconnecting);
				TalvoTor.Global.Instrument.OnDeviceDisconnected += new VoidDelegate(Instrument_OnDeviceDisconnected);

				TalvoTor.Global.Instrument.OnUnsupportedModel += new StringDelegate(Instrument_OnUnsupportedModel);
				TalvoTor.Global.Instrument.Disposed += new EventHandler(Instrument_Disposed);
				TalvoTor.Global.Instrument.MotionPromptEvent += new DialogDelegate(Instrument_MotionPromptEvent);
				TalvoTor.Global.Instrument.MotionStartedEvent += new VoidDelegate(Instrument_MotionStartedEvent);
				TalvoTor.Global.Instrument.MotionCompleteEvent += new StateChangeHandler(Instrument_MotionCompleteEvent);
				methodFileWatcher.Changed += new FileSystemEventHandler(methodFileWatcher_Changed);
				methodFileWatcher.Deleted += new FileSystemEventHandler(methodFileWatcher_Deleted);
				historyFileWatcher.Changed += new FileSystemEventHandler(historyFileWatcher_Changed);
				historyFileWatcher.Deleted += new FileSystemEventHandler(historyFileWatcher_Deleted);
				historyFileWatcher.Path = SystemSettings.Only.HistoryFilesFolder; historyFileWatcher.Filter = "*" + SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION; historyFileWatcher.EnableRaisingEvents = true;

				TalvoTor.Global.Instrument.OnPortOpen -= new VoidDelegate(Instrument_OnPortOpen);

				TalvoTor.Global.Instrument.IssueRTCommand();

				SetStatus();
			}
			catch (Exception ex)
			{
				Logger.LogError("MainFrom.OnLoad()", ex.Message);
			}

			// Set after the try block, so activation and tab selection proceed even when load
			// failed partway.
			_loadCompleted = true;
		}

		private void Instrument_OnPortOpen()
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new VoidDelegate(Instrument_OnPortOpen));
				return;
			}

			SetSplashScreenStatus("Connected to " + TalvoTor.Global.Instrument.InstrumentModel + " on " + TalvoTor.Global.Instrument.ComPort);
		}

		/// <summary>
		/// Passes stateChange back unchanged. Off the UI thread it returns at once and the status
		/// refresh runs later on the form's thread.
		/// </summary>
		private genericStepError Instrument_MotionCompleteEvent(genericStepError stateChange)
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new StateChangeHandler(Instrument_MotionCompleteEvent), stateChange);
				return stateChange;
			}
			SetStatus();

			return stateChange;
		}

		/// <summary>
		/// Shows the move target unless it is null, empty or exactly "Home". A position of "Load"
		/// shows "Moving to Load...".
		/// </summary>
		private void Instrument_MotionStartedEvent()
		{
			if (this.InvokeRequired)
			{
                BeginInvoke(new VoidDelegate(Instrument_MotionStartedEvent));
				return;
			}

			string position = TalvoTor.Global.Instrument.CurrentMovePosition;
			if (!string.IsNullOrEmpty(position) && position.CompareTo("Home") != 0)
				SetUnitTypeText("Moving to " + position + "...");
		}

		/// <summary>
		/// Runs the post-load startup once. An activation that arrives before load completes does
		/// nothing and leaves _activated false, so the next activation tries again. It repeats the
		/// homing, degas and monitoring steps of SetInstrumentInfo. A method that is already loaded
		/// is re-announced to the run control first.
		/// </summary>
		private void MainForm_Activated(object sender, EventArgs e)
		{
			if (_activated)
				return;

			if (this.DesignMode || HelpUtility.DesignMode || TalvoTor.Global.Instrument == null)
				return;

			if (_activated == false && _loadCompleted == true)
			{
				_activated = true;

				bool home = false;
				bool M = _instrumentModel.IndexOf("M") == 0;
				bool E = _instrumentModel.IndexOf("E") == 0;
				bool LE = _instrumentModel.IndexOf("LE") == 0;

				// The window is maximized only on short primary screens. A 768-pixel-high screen
				// maximizes it, while a 1080-pixel one leaves the size as is.
				if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height < 1024 && !(WindowState == FormWindowState.Maximized))
					WindowState = FormWindowState.Maximized;

				BringToFront();
				Focus();
				Application.DoEvents();

				if (_unsupported || _disconnected)
				{
					if (_unsupported) Instrument_OnUnsupportedModel(this, new StringEventArg(_instrumentModel));
					SetStatus();
				}
				else
				{
					ScriptEngine.genericStepError safe = TalvoTor.Global.Instrument.InstrumentError;

					if (TalvoTor.Global.Instrument.Connected && TalvoTor.Global.Instrument.FirmwareOutOfDate)
					{
						IsLoaded = true;
						MessageBox.Show("The Instrument Firmware is out of date.\n\r Go to the Maintenance Tab and Update Firmware", "Sonolab 7");
					}

					// If "M" Home and Platedetection at STARTUP because homing has to be done to run sweep
					ScriptEngine.genericStepError errCode = TalvoTor.Global.Instrument.InstrumentError;

					if (TalvoTor.Global.Instrument.Capabilities.HasMotion)
					{
						if (TalvoTor.Global.Instrument.MotionController != null &&
								(TalvoTor.Global.Instrument.MotionController.Connected || TalvoTor.Global.Instrument.SimulateInstrument))
						{
							TalvoTor.Global.Instrument.DoorLight = true;
							SetUnitTypeText("Homing Instrument...");
							home = (TalvoTor.Global.Instrument.Home(true) == MotionError.NoError);
							ThreadPool.QueueUserWorkItem(new WaitCallback(InitMotionTab), this);
						}
					}


					// Replays the steps-loaded notification with true, so the run page reflects a
					// method that was loaded before activation.
					if (MethodPanel.Instance.LoadedMethod != null) runFullLayoutControl1.methodPanel1_StepsLoaded(true);

					bool degasOn = (TalvoTor.Global.Instrument.Capabilities.RequiresDegas &&
									((TalvoTor.Global.Instrument.Connected && TalvoTor.Global.Instrument.SafeToTurnDegasOn) || TalvoTor.Global.Instrument.SimulateInstrument));
					// if motion control and platedet bad position homing failded, stop here
					if (TalvoTor.Global.Instrument.Capabilities.HasMotion) if (!home) degasOn = false;
					if (degasOn && !TalvoTor.Global.Instrument.DegasPump)
						TalvoTor.Global.Instrument.DegasPump = true;

					if (!TalvoTor.Global.Instrument.MonitorInstrumentStatus)
						TalvoTor.Global.Instrument.MonitorInstrumentStatus = true;


					SetStatus();
				}
			}
		}

		/// <summary>
		/// _closing is raised first, so connection events during the prompts cannot restart
		/// SetInstrumentInfo. A running method needs confirmation and is then aborted. A stopped
		/// run control gets a plain exit confirmation, and a non-stopped control with no method
		/// running closes without asking. A cancel restores _closing.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			_closing = true;

			if (runFullLayoutControl1.RunningMode != RunningMode.Stopped)
			{
				if (TalvoTor.Global.Instrument.MethodRunning)
				{
					if (MessageBox.Show("Are you sure you want to exit SonoLab while method is running?", "SonoLab 7", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
						== DialogResult.No)
					{
						e.Cancel = true;
						_closing = false;
						return;
					}
					TalvoTor.Global.Instrument.Abort();
				}
			}
			else
			{
				if (MessageBox.Show("Are you sure you want to exit SonoLab?", "SonoLab 7", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
					== DialogResult.No)
				{
					e.Cancel = true;
					_closing = false;
					return;
				}
			}

			// Board changes are offered for saving only on a real instrument, meaning the model
			// does not start with "Disconnected" and simulation is off. Each board is rechecked
			// before it is saved.
			bool simMode = (TalvoTor.Global.Instrument.InstrumentModel.IndexOf("Disconnected") == 0);
			bool conChanged = systemMaintainPanel1.HasControllerBoardInfoChanged();
			bool powBChanged = systemMaintainPanel1.HasPowerBoardInfoChanged();
			if ((!simMode && !TalvoTor.Global.Instrument.SimulateInstrument) && (conChanged || powBChanged))
			{
				DialogResult value = MessageBox.Show("The board configurations have been changed. Do you want to save?", "SonoLab 7", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (value == DialogResult.Yes)
				{
					SetUnitTypeText("Saving Board Configuration...");
					if (systemMaintainPanel1.HasControllerBoardInfoChanged()) systemMaintainPanel1.SaveControllerBoardInfo();
					if (systemMaintainPanel1.HasPowerBoardInfoChanged()) systemMaintainPanel1.SavePowerBoardInfo();
				}
			}
		}

		/// <summary>
		/// Motion is aborted only when both the run control and the instrument report Aborting. A
		/// still-running method is told to stop and given a short wait. Temperature-controlled
		/// units are set back to 20 °C, settings are saved, and the instrument is disposed, with
		/// any error shown.
		/// </summary>
		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (runFullLayoutControl1.RunningMode == RunningMode.Aborting)
			{
				if (TalvoTor.Global.Instrument.MotionController != null)
				{
					if (TalvoTor.Global.Instrument.RunningMode == RunningMode.Aborting)
					{
						SetUnitTypeText("Aborting Motion...");
						TalvoTor.Global.Instrument.AbortMotion();
					}
				}
			}

			if (TalvoTor.Global.Instrument.MethodRunning)
			{
				ScriptEngine.ScriptStep.Abort = true;
				SetUnitTypeText("Aborting Method...");

				// Wait for method to abort
				int timeout = 20;
				// The post-decrement allows at most 20 checks of 50 ms, roughly one second, and
				// shutdown continues whether or not the method has stopped.
				while (TalvoTor.Global.Instrument.MethodRunning && timeout-- > 0)
				{
					Thread.Sleep(50);
				}
			}

			if (TalvoTor.Global.Instrument.Capabilities.RequiresTemperatureControl)
			{
				SetUnitTypeText("Setting Temperature to 20°C...");
				TalvoTor.Global.Instrument.TemperatureControlSetpoint = 20.0;
			}

			SetUnitTypeText("Saving Setup Settings...");
			systemSettingsPanel1.SaveCurrentSettings();

			SetUnitTypeText("Saving Maintenance Settings...");
			systemMaintainPanel1.SaveMaintainSettings();

			try
			{
				SetUnitTypeText("Closing Sonolab...");
				TalvoTor.Global.Instrument.Dispose();
			}
			catch (Exception ex)
			{
				MessageBox.Show("MainForm_FormClosed: " + ex.Message);
			}
			// make main form disappear first
			Visible = false;
		}

		private void radTabStrip1_TabSelecting(object sender, Telerik.WinControls.UI.TabCancelEventArgs args)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new TabSelectingDelegate(radTabStrip1_TabSelecting), sender, args);
				return;
			}

			// Selections before load completes are ignored, so panels are not asked to refresh
			// before they are wired.
			if (DesignMode || HelpUtility.DesignMode || !_loadCompleted)
				return;

			Cursor = Cursors.WaitCursor;

			Telerik.WinControls.UI.TabItem tp = (Telerik.WinControls.UI.TabItem)args.TabItem;
			// CurrentPage is updated before the selected panel's OnTabClick runs, so that panel
			// can refresh itself.
			CurrentPage = tp;
			if (tp == tabPageRun)
			{
				runFullLayoutControl1.OnTabClick();
			}
			else if (tp == tabPageHistory)
			{
				historyLayoutControl1.OnTabClick();
			}
			else if (tp == tabPageSetup)
			{
				systemSettingsPanel1.OnTabClick();
			}
			else if (tp == tabPageMaintenance)
			{
				systemMaintainPanel1.OnTabClick();
			}
			else if (tp == tabPageAbout)
			{
				aboutPanel1.OnTabClick();
			}
			Cursor = Cursors.Default;
		}
	}
}
