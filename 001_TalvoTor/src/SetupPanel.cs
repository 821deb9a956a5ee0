/*
 * Provides an operator settings panel that edits a working copy of the shared system settings and
 * drives the instrument connection. Assigning Instrument subscribes to its device events and runs
 * Init, which copies SystemSettings.Only into currentSettings_ and pushes the values into the
 * controls through ApplySettings. Edits stay in the controls until RetrieveSettings reads them
 * back into the working copy. HasSettingsChanged and HasSettingsSaved compare that copy with
 * SystemSettings.Only, and SaveCurrentSettings copies it back and writes it to file. Every connect
 * path is gated by allowConnect_, which is false until the panel first becomes visible, while
 * SettingsConfigurable enables controls from the user's role and the instrument's running state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BitFactory.Logging;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;

using SerialCommHandler;
using Utilities;
using System.Diagnostics;
using System.Drawing;
using Telerik.WinControls.UI.Docking;

namespace TalvoTor
{
	/// <summary>
	/// Display states used by SetConnectionState: Open shows the link as connected and offers
	/// Disconnect, Wait disables the button while a connect is in progress, and Close offers
	/// Connect.
	/// </summary>
	internal enum ConnectionState { Open, Wait, Close };

	/// <summary>
	/// Description for Settings.
	/// </summary>
	internal partial class SetupPanel : UserControl
	{
		// members
		private IContainer components = null;
		/// <summary>
		/// Disposes the designer component container before the base control releases its own
		/// resources.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private Telerik.WinControls.UI.RadLabel radLabel24;
		private Telerik.WinControls.UI.RadSpinEditor radSpinEditorLogFilesExpirationWindow;
		private Telerik.WinControls.UI.RadCheckBox radCheckBoxAutoDeleteLogFiles;
		private Telerik.WinControls.UI.RadLabel radLabel23;
		private Telerik.WinControls.UI.RadSpinEditor radSpinEditorHistoryFilesExpirationWindow;
		private Telerik.WinControls.UI.RadCheckBox radCheckBoxAutoDeleteHistoryFiles;
		private Telerik.WinControls.UI.RadButton radButtonLogFilesBrowse;
		private Telerik.WinControls.UI.RadTextBox radTextBoxLogFilesFolder;
		private Telerik.WinControls.UI.RadLabel radLabel22;
		private Telerik.WinControls.UI.RadButton radButtonHistoryFilesBrowse;
		private Telerik.WinControls.UI.RadTextBox radTextBoxHistoryFilesFolder;
		private Telerik.WinControls.UI.RadLabel radLabel20;
		private Telerik.WinControls.UI.RadButton radButtonMethodFilesBrowse;
		private Telerik.WinControls.UI.RadTextBox radTextBoxMethodFilesFolder;
		private Telerik.WinControls.UI.RadLabel radLabel21;
		private Telerik.WinControls.UI.RadButton radButtonUserAdministration;
		private Telerik.WinControls.UI.RadCheckBox radCheckBoxEnableAuthentication;
		private Telerik.WinControls.UI.RadButton radButtonPrimePump;
		private Telerik.WinControls.UI.RadLabel radLabel3;
		private Telerik.WinControls.UI.RadSpinEditor radSpinEditorStartPumpHour;
		private Telerik.WinControls.UI.RadCheckBox radCheckBoxAutoStartDegasPump;
		private Telerik.WinControls.UI.RadLabel radLabelDegasPumpOnTime;
		private Telerik.WinControls.UI.RadLabel radLabel27;
		private Telerik.WinControls.UI.RadButton radButtonInstrumentLight;
		private Telerik.WinControls.UI.RadLabel radLabelInstrumentLight;
		private Telerik.WinControls.UI.RadSpinEditor radSpinEditorStopPumpHour;
		private Telerik.WinControls.UI.RadCheckBox radCheckBoxAutoStopDegasPump;
		/// <summary>
		/// Navigation list kept in step with radTabStrip1: picking an item selects the matching
		/// tab, and selecting a tab selects the matching item.
		/// </summary>
		private Telerik.WinControls.UI.RadListBox radListBox1;
		private Telerik.WinControls.UI.RadTabStrip radTabStrip1;
		private Telerik.WinControls.UI.TabItem tabItemCOM;
		private Telerik.WinControls.UI.TabItem tabItemAuthentication;
		private Telerik.WinControls.UI.TabItem tabItemInstrument;
		private Telerik.WinControls.UI.TabItem tabItemFiles;
		private Telerik.WinControls.UI.TabItem tabItemDegasPump;
		private System.Windows.Forms.PictureBox picConnection;
		private Telerik.WinControls.UI.RadLabel labelConnection;
		private Telerik.WinControls.UI.RadLabel radLabel1;
		private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
		private Telerik.WinControls.UI.RadRadioButton radRadioButtonCOMPort;
		private Telerik.WinControls.UI.RadRadioButton radRadioButtonUSBPort;
		private Telerik.WinControls.UI.RadRadioButton radRadioButtonSimulation;
		private Telerik.WinControls.UI.RadLabel radLabel15;
		private Telerik.WinControls.UI.RadListBox radListBoxCommunicationPorts;
		private Telerik.WinControls.UI.RadLabel radLabel4;
		private Telerik.WinControls.UI.RadLabel radLabel9;
		private Telerik.WinControls.UI.RadLabel radLabel10;
		private Telerik.WinControls.UI.RadLabel radLabel11;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItemCOM;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItemAuthentication;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItemInstrument;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItemFiles;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItemDegasPump;
        private Telerik.WinControls.Themes.MiscellaneousTheme miscellaneousTheme1;
        private Telerik.WinControls.UI.RadLabel radLabelStopPumpTime;
		private Telerik.WinControls.UI.RadLabel radLabelStartPumpTime;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorStopPumpMinute;
		private Telerik.WinControls.UI.RadSpinEditor radSpinEditorStartPumpMinute;
		private Telerik.WinControls.UI.RadButton radButtonConnect;
		private Telerik.WinControls.UI.RadGroupBox radGroupBox2;
		private Telerik.WinControls.UI.RadLabel radLabel2;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItem1;
		private Telerik.WinControls.UI.RadButton radButtonDiscardChanges;
		private Telerik.WinControls.UI.RadButton radButtonRestoreDefaults;
		private Telerik.WinControls.UI.RadButton radButtonSaveChanges;
        private CenteredLayoutPanel centeredLayoutPanel1;
		private Telerik.WinControls.UI.RadGroupBox radGroupBox3;
		private Telerik.WinControls.UI.RadButton radButtonLogin;
		private Telerik.WinControls.UI.RadLabel radLabelLoginUser;
		private CenteredLayoutPanel panelUser;
		private Telerik.WinControls.UI.RadButton radButtonPlateFilesBrowse;
		private Telerik.WinControls.UI.RadLabel radLabel6;
		private Telerik.WinControls.UI.RadTextBox radTextBoxPlateFilesFolder;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItem2;
		private CenteredLayoutPanel centeredLayoutPanel2;
		private System.Windows.Forms.Panel panel1;
        private CenteredLayoutPanel centeredLayoutPanel3;
        private CenteredLayoutPanel centeredLayoutPanel4;
        private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
        private CenteredLayoutPanel centeredLayoutPanel5;
        private System.Windows.Forms.Panel panel4;
		private Telerik.WinControls.UI.RadListBoxItem radListBoxItem3;
		private CenteredLayoutPanel centeredLayoutPanel6;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItem4;
        

        // instrument
        private InstrumentControl _instrument = null;
		/// <summary>
		/// Assigning the same instance does nothing. A new instance has its handlers attached only
		/// after the old instance's handlers are removed. Assigning null detaches the old instance
		/// and leaves the working settings untouched.
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public InstrumentControl Instrument 
		{ 
			get { return _instrument; }
			set 
			{
				if(value != _instrument) 
				{
					// Handlers are removed first so the old instance can no longer call back into
					// this panel once it is replaced.
					if (_instrument != null)
					{
						_instrument.OnDeviceConnected -= Instrument_OnDeviceConnected;
						_instrument.OnDeviceDisconnected -= Instrument_OnDeviceDisconnected;
                        _instrument.OnDeviceArrived -= Instrument_OnDeviceArrived;
                        _instrument.OnDeviceRemoved -= Instrument_OnDeviceRemoved;
					}
					_instrument = value;
					if(_instrument != null)
					{
                        _instrument.OnDeviceConnected += Instrument_OnDeviceConnected;
						_instrument.OnDeviceDisconnected += Instrument_OnDeviceDisconnected;
                        _instrument.OnDeviceArrived += Instrument_OnDeviceArrived;
                        _instrument.OnDeviceRemoved += Instrument_OnDeviceRemoved;
                        // Init reads the instrument and the shared settings, so it is skipped at
                        // design time.
                        if(!DesignMode && !HelpUtility.DesignMode) Init();
					}
				}
			}
		}

		/// <summary>
		/// Working copy of the settings that the panel edits. It is null until Init runs, so
		/// RetrieveSettings, SetCommunicationPortType and the connection handlers all depend on
		/// Init having run first.
		/// </summary>
		private Utilities.SystemSettings currentSettings_ = null;
		/// <summary>
		/// Set while a tab change is copied back to the navigation list, so the list's handler does
		/// not select the tab again and loop.
		/// </summary>
		private bool bInTabSelection_ = false;
		/// <summary>
		/// Lock object that serialises OnDeviceChanged when device notifications come in close
		/// together.
		/// </summary>
		private object deviceConnectObj_ = new object();

		/// <summary>
		/// Exposes the working copy, which may hold unsaved edits, rather than SystemSettings.Only.
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public SystemSettings Settings { get { return currentSettings_; } }
		[Browsable(false), ReadOnly(true)]
		public event ButtonClicked OnButtonClicked;
        /// <summary>
        /// Static, so it is shared by every panel instance. Init clears it and HasSettingsSaved
        /// sets it when the degas schedule in the working copy differs from the saved one.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        public static bool TimeScheduleChanged { get; set; } = false;

        public SetupPanel()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Rebuilds the panel from the saved settings. allowConnect_ is held false throughout
        /// because ApplySettings toggles the port radio buttons, and their handlers would otherwise
        /// start connecting. An exception is shown as a message and the saved allowConnect_ is
        /// still restored, since the catch does not rethrow. The panel ends read-only until a login
        /// makes it configurable.
        /// </summary>
        public void Init()
        {
            if(DesignMode || HelpUtility.DesignMode) return;

            bool allowConnect = allowConnect_;
            allowConnect_ = false; // prevend connecting to the instrument while the gui is loading. This avoids spawning multiple threads
            try
            {
                // Init dereferences Instrument throughout, so a null instrument fails this
                // assertion and then raises an exception that the catch below reports.
                Trace.Assert(Instrument != null);
                // Resets only the displayed light state. No command is sent to the instrument
                // here.
                isInstrumentLightOn_ = false;
                TimeScheduleChanged = false;

                radCheckBoxEnableAuthentication.Checked = Instrument.LoginEnabled;

                // The working copy must exist before ApplySettings, because ApplySettings calls
                // SetCommunicationPortType, which writes the port type and name into
                // currentSettings_.
                currentSettings_ = new SystemSettings();
                currentSettings_.Clone(SystemSettings.Only);

                // ApplySettings may rewrite the port type on the object it receives, so this call
                // can change SystemSettings.Only itself.
                ApplySettings(SystemSettings.Only);
                
                SetPortList(true);
                // Selecting the first navigation item shows its tab through
                // radListBox1_SelectedItemChanged.
                radListBox1.SelectedIndex = 0;
                SettingsConfigurable(false);
            }
            catch (Exception except)
            {
                MessageBox.Show(except.ToString());
            }
            allowConnect_ = allowConnect;
        }

        public void Instrument_OnLoginChanged()
        {
            if(this.InvokeRequired) 
            {
                Invoke(new VoidDelegate(Instrument_OnLoginChanged));
                return;
            }

            UpdateSettingPanel(false);
        }

        public void Instrument_OnLoginEnabledChanged()
        {
            if(this.InvokeRequired) 
            {
                Invoke(new VoidDelegate(Instrument_OnLoginEnabledChanged));
                return;
            }

            UpdateSettingPanel(false);
        }

        /// <summary>
        /// Runs on the UI thread and brings the port controls in line with the instrument.
        /// Connecting is suppressed while the radio buttons are set from code, because each toggle
        /// fires a handler that would call ConnectToInstrument. For example, if the port opened
        /// while Simulation was still selected, the panel switches the working copy and the radios
        /// to USB.
        /// </summary>
        public void Instrument_OnDeviceConnected()
        {
            if (this.InvokeRequired)
            {
                Invoke(new VoidDelegate(Instrument_OnDeviceConnected));
                return;
            }

            bool allowConnect = allowConnect_;
            allowConnect_ = false;

            // Passing true keeps at most the first port in the list.
            SetPortList(true);
            // Syncing comPort_ makes a later ConnectToInstrument call for the same open port
            // return without reconnecting.
            comPort_ = Instrument.ComPort;

            if(Instrument.CommPortIsOpen) 
            {
                currentSettings_.CommunicationPortName = comPort_;
                SetConnectionState(ConnectionState.Open);

                if(radRadioButtonSimulation.ToggleState == ToggleState.On) 
                {
                    currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.USBPort;
                    radRadioButtonSimulation.ToggleState = ToggleState.Off;
                    radRadioButtonCOMPort.ToggleState = ToggleState.Off;
                    radRadioButtonUSBPort.ToggleState = ToggleState.On;
                }
            } 
            else 
            {
                SetConnectionState(ConnectionState.Close);

                // The port is closed but the instrument reports simulation, so the working copy
                // and the radios are switched to Simulation. The check on the current type skips
                // the change when it is already Simulation.
                if(Instrument.SimulateInstrument && currentSettings_.UserCommunicationPortType != SystemSettings.CommunicationPortType.Simulation) 
                {
                    currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
                    radRadioButtonSimulation.ToggleState = ToggleState.On;
                    radRadioButtonCOMPort.ToggleState = ToggleState.Off;
                    radRadioButtonUSBPort.ToggleState = ToggleState.Off;
                }
            }

            SettingsConfigurable(false);

            allowConnect_ = allowConnect;
        }

        /// <summary>
        /// Marshals to the UI thread and shows the link as closed. SetConnectionState disables
        /// Connect because the port list was just emptied. SettingsConfigurable then sets the COM
        /// and USB radios' Enabled again from the user's role, overriding the false set here.
        /// </summary>
        public void Instrument_OnDeviceDisconnected()
        {
            if (this.InvokeRequired)
            {
                Invoke(new SerialCommHandler.PortClosedHandler(Instrument_OnDeviceDisconnected));
                return;
            }
            radListBoxCommunicationPorts.Items.Clear();
            radRadioButtonCOMPort.Enabled = false;
            radRadioButtonUSBPort.Enabled = false;
            radButtonConnect.Enabled = false;
            SetConnectionState(ConnectionState.Close);
            SettingsConfigurable(false);
        }

        /// <summary>
        /// Refreshes the port list and access rights. The Connect button's state is set after
        /// SettingsConfigurable, so it depends only on whether a port is listed.
        /// </summary>
        public void GetSettingsInfo()
        {
            SetPortList(true);
            SettingsConfigurable(false);
            radButtonConnect.Enabled = radListBoxCommunicationPorts.Items.Count > 0;
        }

        /// <summary>
        /// After marshaling to the UI thread the body does no further work, so a device arrival
        /// changes nothing on the panel.
        /// </summary>
        public void Instrument_OnDeviceArrived(object sender, StringEventArg devName)
        {
            if (this.InvokeRequired)
            {
                Invoke(new StringDelegate(Instrument_OnDeviceArrived), new object[] { devName });
                return;
            }
        }

        /// <summary>
        /// Like Instrument_OnDeviceArrived, this only marshals to the UI thread and then does
        /// nothing.
        /// </summary>
        public void Instrument_OnDeviceRemoved(object sender, StringEventArg devName)
        {
            if (this.InvokeRequired)
            {
                Invoke(new StringDelegate(Instrument_OnDeviceRemoved), new object[] { devName });
                return;
            }
        }

        /// <summary>
        /// Recomputes which controls are enabled, forcing a login prompt when forceLogin is true.
        /// Then, when the port is open outside the designer, it shows the degas pump on-time
        /// formatted with "F"; otherwise it blanks that label and shows the link as closed.
        /// </summary>
        public void UpdateSettingPanel(bool forceLogin)
        {
            SettingsConfigurable( forceLogin );
            if (!DesignMode && !HelpUtility.DesignMode && Instrument.CommPortIsOpen)
            {
                // Check for Connected: Possible to return the CommPortIsOpen value before it was updated
                radLabelDegasPumpOnTime.Text = string.Format("{0:F}", Instrument.PumpOnTime);
                SetConnectionState(ConnectionState.Open);
            }
            else
            {
                radLabelDegasPumpOnTime.Text = "";
                SetConnectionState(ConnectionState.Close);
            }
        }

        /// <summary>
        /// Returns false when there is no instrument. Otherwise it reads the controls into the
        /// working copy first, as a side effect, and compares that copy with SystemSettings.Only.
        /// </summary>
        public bool HasSettingsChanged()
        {
            if (Instrument == null) return false;

            RetrieveSettings();
            return !SystemSettings.Only.Equals( currentSettings_ );
        }

        /// <summary>
        /// Returns true when the controls match the saved settings, meaning there is nothing left
        /// to save. It also updates the static TimeScheduleChanged flag before comparing, and,
        /// unlike HasSettingsChanged, it has no null-instrument guard.
        /// </summary>
        public bool HasSettingsSaved()
        {
            RetrieveSettings();
            TimeScheduleChanged = Utilities.SystemSettings.Only.DegasPumpScheduleChanged(currentSettings_);
            if (!SystemSettings.Only.Equals(currentSettings_))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the working copy into the shared settings, asks the instrument to save its
        /// configuration when one is attached, and returns whether writing the shared settings to
        /// file succeeded. The instrument configuration is saved even when the file write fails.
        /// </summary>
        public bool SaveCurrentSettings()
        {
            SystemSettings.Only.Clone( currentSettings_ );
            if (Instrument != null) Instrument.SaveConfiguration();

            if (Utilities.SystemSettings.Only.WriteToFile())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes every control's Enabled state. Only an Administrator can configure, and with
        /// forceLogin true IsUserInRole is asked to prompt, with a warning shown if that fails. An
        /// operating instrument makes the panel read-only for any role. Each dependent editor is
        /// enabled only when its checkbox is checked and the panel is configurable.
        /// </summary>
        public void SettingsConfigurable(bool forceLogin)
        {
            bool isUserAdmincheck = (Instrument.IsUserLoggedIn && Instrument.IsUserInRole(User.Role.Administrator | User.Role.Operator, false));

            bool bConfigurable = Instrument.IsUserInRole(User.Role.Administrator, forceLogin);

            if(
                forceLogin && !bConfigurable)
                MessageBox.Show("Login failed.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Checked after the role test, so an administrator still cannot change settings while
            // the instrument is operating.
            if (Instrument.Operating) bConfigurable = false;

            // Port Selection
            radRadioButtonCOMPort.Enabled = bConfigurable;
            radRadioButtonUSBPort.Enabled = bConfigurable;
            radRadioButtonSimulation.Enabled = bConfigurable;

            // Authentication
            radCheckBoxEnableAuthentication.Enabled = bConfigurable;
            radButtonUserAdministration.Enabled = bConfigurable && Instrument.IsUserLoggedIn;
            radButtonDiscardChanges.Enabled = bConfigurable;
            radButtonSaveChanges.Enabled = bConfigurable;
            radButtonRestoreDefaults.Enabled = bConfigurable;

            // Files
            radTextBoxMethodFilesFolder.Enabled = bConfigurable;
            radButtonMethodFilesBrowse.Enabled = bConfigurable;
            radTextBoxHistoryFilesFolder.Enabled = bConfigurable;
            radButtonHistoryFilesBrowse.Enabled = bConfigurable;
            radTextBoxLogFilesFolder.Enabled = bConfigurable;
            radButtonLogFilesBrowse.Enabled = bConfigurable;
            radTextBoxPlateFilesFolder.Enabled = bConfigurable;
            radButtonPlateFilesBrowse.Enabled = bConfigurable;
            radCheckBoxAutoDeleteHistoryFiles.Enabled = bConfigurable;
            // For example, an administrator with auto-delete unchecked gets false, leaving the
            // expiration window disabled.
            radSpinEditorHistoryFilesExpirationWindow.Enabled = (!radCheckBoxAutoDeleteHistoryFiles.Checked ? false : bConfigurable);
            radCheckBoxAutoDeleteLogFiles.Enabled = bConfigurable;
            radSpinEditorLogFilesExpirationWindow.Enabled = (!radCheckBoxAutoDeleteLogFiles.Checked ? false : bConfigurable);

            // Degas Pump Schedule
            radCheckBoxAutoStartDegasPump.Enabled = bConfigurable;
            radSpinEditorStartPumpHour.Enabled = (!radCheckBoxAutoStartDegasPump.Checked ? false : bConfigurable);
            radSpinEditorStartPumpMinute.Enabled = (!radCheckBoxAutoStartDegasPump.Checked ? false : bConfigurable);
            radCheckBoxAutoStopDegasPump.Enabled = bConfigurable;
            radSpinEditorStopPumpHour.Enabled = (!radCheckBoxAutoStopDegasPump.Checked ? false : bConfigurable);
            radSpinEditorStopPumpMinute.Enabled = (!radCheckBoxAutoStopDegasPump.Checked ? false : bConfigurable);

            // Instrument
            if (Instrument.InstrumentMode == InstrumentModeOption.Disconnect || Global.Instrument.RunningMode != RunningMode.Idle)
                IsInstrumentLightOn = false;
            radButtonInstrumentLight.Enabled = (Instrument.InstrumentMode == InstrumentModeOption.Connect && Global.Instrument.RunningMode == RunningMode.Idle);
            radListBoxCommunicationPorts.Enabled = Global.Instrument.RunningMode == RunningMode.Idle;
            radButtonPrimePump.Enabled = Global.Instrument.RunningMode == RunningMode.Idle;

            // The user label and the Log In/Log Out caption are refreshed only while the login
            // button is shown.
            if (_showLoginButton)
            {
                radButtonLogin.Enabled = (Instrument.LoginEnabled);
                User currentUser = Instrument.LoggedInUser;
                if (currentUser != null)
                {
                    radLabelLoginUser.Text = "User: " + currentUser.UserName;
                    radButtonLogin.Text = "Log Out";
                }
                else
                {
                    radLabelLoginUser.Text = "User is not logged in";
                    radButtonLogin.Text = "Log In";
                }
            }
        }

        /// <summary>
        /// Pushes a settings object into the controls. Spin editor values pass through
        /// Global.ClampSpinEditorValue rather than being assigned directly, and the degas times are
        /// split into hours and minutes, so 6:30 gives hour 6 and minute 30. Setting the checkboxes
        /// fires their toggle handlers, which enable the matching editors without a role check
        /// until SettingsConfigurable runs again.
        /// </summary>
        public void ApplySettings( SystemSettings settings )
        {
            Trace.Assert(settings != null);

            radCheckBoxAutoDeleteHistoryFiles.Checked = settings.AutoDeleteHistoryFiles;
            radCheckBoxAutoDeleteLogFiles.Checked = settings.AutoDeleteLogFiles;
            Global.ClampSpinEditorValue(ref radSpinEditorHistoryFilesExpirationWindow, settings.HistoryFilesExpirationWindow);
            radTextBoxHistoryFilesFolder.Text = settings.HistoryFilesFolder;
            Global.ClampSpinEditorValue(ref radSpinEditorLogFilesExpirationWindow, settings.LogFilesExpirationWindow);
            radTextBoxLogFilesFolder.Text = settings.LogFilesFolder;
            radTextBoxMethodFilesFolder.Text = settings.MethodFilesFolder;
            radTextBoxPlateFilesFolder.Text = settings.PlateFilesFolder;

            radCheckBoxAutoStartDegasPump.Checked = settings.AutoStartDegasPump;
            Global.ClampSpinEditorValue(ref radSpinEditorStartPumpHour, settings.GetDegasPumpStartTime().Hours);
            Global.ClampSpinEditorValue(ref radSpinEditorStartPumpMinute, settings.GetDegasPumpStartTime().Minutes);
            radCheckBoxAutoStopDegasPump.Checked = settings.AutoStopDegasPump;
            Global.ClampSpinEditorValue(ref radSpinEditorStopPumpHour, settings.GetDegasPumpStopTime().Hours);
            Global.ClampSpinEditorValue(ref radSpinEditorStopPumpMinute, settings.GetDegasPumpStopTime().Minutes);

            // Brings the stored port type in line with the instrument: simulation always wins, and
            // a stored Simulation is turned into COMPort when the instrument is not simulating.
            // This writes into the object passed in, which may be SystemSettings.Only.
            if (Instrument.SimulateInstrument) settings.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
            else if (settings.UserCommunicationPortType == SystemSettings.CommunicationPortType.Simulation)
                settings.UserCommunicationPortType = SystemSettings.CommunicationPortType.COMPort;
            SetCommunicationPortType(settings.UserCommunicationPortType, settings.CommunicationPortName);

            radCheckBoxEnableAuthentication.Checked = settings.IsAuthenticationEnabled;
            // LoggedInUser is dereferenced only after IsUserLoggedIn is true, because of the
            // short-circuit &&.
            radButtonUserAdministration.Enabled = settings.IsAuthenticationEnabled && Instrument.IsUserLoggedIn && Instrument.LoggedInUser.HasRole(User.Role.Administrator);
        }

        /// <summary>
        /// Called when a device is plugged in or removed. Unless the instrument is simulating, it
        /// re-runs the toggle handler for the saved port type. That handler repopulates the port
        /// list and connects if its radio is on and allowConnect_ is set, or clears the list if its
        /// radio is off. The event is then logged as critical for a removal and as info for a
        /// reconnection.
        /// </summary>
        public void OnDeviceChanged(bool isRemoved)
        {
            if (DesignMode || HelpUtility.DesignMode) return;

            // Prevent overlap of two devices is plugged in a the same time
            System.Threading.Monitor.Enter(deviceConnectObj_);

						if(!Instrument.SimulateInstrument)
						{
							switch(currentSettings_.UserCommunicationPortType) 
							{
								case SystemSettings.CommunicationPortType.USBPort:
									radRadioButtonUSBPort_ToggleStateChanged(this, null);
									break;
								case SystemSettings.CommunicationPortType.COMPort:
									radRadioButtonCOMPort_ToggleStateChanged(this, null);
									break;
								case SystemSettings.CommunicationPortType.Simulation:
									radRadioButtonSimulation_ToggleStateChanged(this, null);
									break;
							}

							if(isRemoved) 
							{
								Global.Logger.LogCritical("The instrument has been removed.");
							} 
							else Global.Logger.LogInfo("The instrument has been reconnected.");
						}
            System.Threading.Monitor.Exit(deviceConnectObj_);
        }
        /// <summary>
        /// Select the correct radio button to reflect the User settings
        /// </summary>
        public void SetCommunicationPortType(SystemSettings.CommunicationPortType UserCommunicationPortType, string CommunicationPortName)
        {
						if(HelpUtility.DesignMode) return;

						// The working copy is updated before the radio changes, because the
						// radio's handler reads currentSettings_ and may connect using it.
						currentSettings_.UserCommunicationPortType = UserCommunicationPortType;
						currentSettings_.CommunicationPortName = CommunicationPortName;
            switch (UserCommunicationPortType)
            {
                case SystemSettings.CommunicationPortType.USBPort:
                    // Setting ToggleState fires the radio's ToggleStateChanged handler, which
                    // connects when allowConnect_ is true. This is why Init holds that flag false
                    // while it calls this method.
                    radRadioButtonUSBPort.ButtonElement.ToggleState = ToggleState.On;
                    break;
                case SystemSettings.CommunicationPortType.COMPort:
                    radRadioButtonCOMPort.ButtonElement.ToggleState = ToggleState.On;
                    break;
                case SystemSettings.CommunicationPortType.Simulation:
                    radRadioButtonSimulation.ButtonElement.ToggleState = ToggleState.On;
                    break;
            }
        }

        // internal
        private bool allowConnect_ = false;

        /// <summary>
        /// Reads the controls back into the working copy. The port type and name are not read here;
        /// they are kept current by the radio handlers and ConnectToInstrument. Spin values are
        /// cast to int, so any fraction is dropped.
        /// </summary>
        private void RetrieveSettings()
        {
            currentSettings_.AutoDeleteHistoryFiles = radCheckBoxAutoDeleteHistoryFiles.Checked;
            currentSettings_.AutoDeleteLogFiles = radCheckBoxAutoDeleteLogFiles.Checked;
            currentSettings_.HistoryFilesExpirationWindow = (int)radSpinEditorHistoryFilesExpirationWindow.Value;
            currentSettings_.HistoryFilesFolder = radTextBoxHistoryFilesFolder.Text;
            currentSettings_.LogFilesExpirationWindow = (int)radSpinEditorLogFilesExpirationWindow.Value;
            currentSettings_.LogFilesFolder = radTextBoxLogFilesFolder.Text;
            currentSettings_.MethodFilesFolder = radTextBoxMethodFilesFolder.Text;
            currentSettings_.PlateFilesFolder = radTextBoxPlateFilesFolder.Text;

            currentSettings_.AutoStartDegasPump = radCheckBoxAutoStartDegasPump.Checked;
            int minute = (int)radSpinEditorStartPumpMinute.Value;
            // For example, hour 18 and minute 45 give TimeSpan(18,45,0), which is 67,500 seconds
            // or 675,000,000,000 ticks.
            long ticks = new TimeSpan((int)radSpinEditorStartPumpHour.Value, minute, 0).Ticks;
            currentSettings_.DegasPumpStartTimeTicks = ticks;
            currentSettings_.AutoStopDegasPump = radCheckBoxAutoStopDegasPump.Checked;
            minute = (int)radSpinEditorStopPumpMinute.Value;
            ticks = new TimeSpan((int)radSpinEditorStopPumpHour.Value, minute, 0).Ticks;
            currentSettings_.DegasPumpStopTimeTicks = ticks;
            // Copied from the shared settings so this value, which the panel does not edit, never
            // makes the two objects compare unequal.
            currentSettings_.ShowMethodNotes = SystemSettings.Only.ShowMethodNotes;

            currentSettings_.IsAuthenticationEnabled = radCheckBoxEnableAuthentication.Checked;
        }

        /// <summary>
        /// Rebuilds the port list from Instrument.PortList, skipping names that are already
        /// present. With usbPorts true the loop breaks after the first entry, so at most one port
        /// is listed. An empty PortList leaves the list empty with nothing selected.
        /// </summary>
        protected void SetPortList(bool usbPorts)
        {
            radListBoxCommunicationPorts.Items.Clear();

            for (int i = 0; i < Instrument.PortList.Count; i++)
            {
                if (!ItemsContains(radListBoxCommunicationPorts.Items, Instrument.PortList[i]))
                    radListBoxCommunicationPorts.Items.Add(new RadListBoxItem(Instrument.PortList[i]));

                // For USB ports we only have one
                if (usbPorts)
                {
                    break;
                }
            }
            if (radListBoxCommunicationPorts.Items.Count > 0) radListBoxCommunicationPorts.SelectedIndex = 0;
        }

        /// <summary>
        /// Linear scan comparing item text with string.Equals, which is case-sensitive. A null
        /// collection counts as not containing the name.
        /// </summary>
        private bool ItemsContains(RadItemCollection collection, string itemName)
        {
            if (collection == null) return false;
            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i].Text.Equals(itemName)) return true;
            }
            return false;
        }

        /// <summary>
        /// The TimeSpan is turned into a DateTime on the first day of year 1 only so it can be
        /// formatted as a 12-hour clock. For example, 18:45 shows "(6:45 PM)" and 0:05 shows
        /// "(12:05 AM)", using the current culture's AM/PM designators.
        /// </summary>
        private void ConvertPumpStartTime()
        {
            int minute = (int)radSpinEditorStartPumpMinute.Value;
            TimeSpan startTime = new TimeSpan((int)radSpinEditorStartPumpHour.Value, minute, 0);

            DateTime cst = new DateTime(startTime.Ticks);
            string s1 = cst.ToString("h:mm tt");
            radLabelStartPumpTime.Text = "(" + s1 + ")";
        }

        /// <summary>
        /// Same conversion as ConvertPumpStartTime, applied to the stop-time editors and their
        /// label.
        /// </summary>
        private void ConvertPumpStopTime()
        {
            int minute = (int)radSpinEditorStopPumpMinute.Value;
            TimeSpan stopTime = new TimeSpan((int)radSpinEditorStopPumpHour.Value, minute, 0);

            DateTime cst = new DateTime(stopTime.Ticks);
            string s1 = cst.ToString("h:mm tt");
            radLabelStopPumpTime.Text = "(" + s1 + ")";
        }

        /// <summary>
        /// Works from the radio's current state rather than the event arguments, so OnDeviceChanged
        /// and the Connect button can call it with null arguments. When on, it lists all ports
        /// (usbPorts false) and connects to the selected one. When off, it empties the list.
        /// Nothing happens while allowConnect_ is false.
        /// </summary>
        private void radRadioButtonCOMPort_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (!allowConnect_) return;

            if (this.InvokeRequired)
            {
                Invoke(new ToggleStateChangedDelegate(radRadioButtonCOMPort_ToggleStateChanged));
                return;
            }

            bool enable = radRadioButtonCOMPort.ButtonElement.ToggleState == ToggleState.On;

            if (enable)
            {
                currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.COMPort;
                SetPortList(false);
                if (radListBoxCommunicationPorts.Items.Count > 0) ConnectToInstrument(radListBoxCommunicationPorts.SelectedText);
            }
            else
            {
                radListBoxCommunicationPorts.Items.Clear();
            }
        }

        /// <summary>
        /// Like the COM handler, but it lists at most the first port before connecting to it.
        /// </summary>
        private void radRadioButtonUSBPort_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (!allowConnect_) return;

            if (this.InvokeRequired)
            {
                Invoke(new ToggleStateChangedDelegate(radRadioButtonUSBPort_ToggleStateChanged));
                return;
            }

            bool enable = radRadioButtonUSBPort.ButtonElement.ToggleState == ToggleState.On;

            if (enable)
            {
                currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.USBPort;
                SetPortList(true);
                if (radListBoxCommunicationPorts.Items.Count > 0) ConnectToInstrument(radListBoxCommunicationPorts.SelectedText);
            }
            else
            {
                radListBoxCommunicationPorts.Items.Clear();
            }
        }

        /// <summary>
        /// Turns instrument simulation on or off to match the radio. Turning it off leaves the port
        /// type unchanged; the handler of whichever radio is turned on sets it.
        /// </summary>
        private void radRadioButtonSimulation_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (!allowConnect_) return;

            if (this.InvokeRequired)
            {
                Invoke(new ToggleStateChangedDelegate(radRadioButtonSimulation_ToggleStateChanged));
                return;
            }

            bool enable = radRadioButtonSimulation.ButtonElement.ToggleState == ToggleState.On;
            Instrument.SimulateInstrument = enable;
            if (enable) currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
        }

        /// <summary>
        /// Updates the label, the traffic-light image and the Connect button. Wait leaves the
        /// button caption as it was. Close enables Connect only when not simulating and at least
        /// one port is listed.
        /// </summary>
        public void SetConnectionState(ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Open:
                    labelConnection.Text = "(Connected)";
                    picConnection.Image = TalvoTor.Properties.Resources.Green_Traffic;
                    radButtonConnect.Text = "Disconnect";
                    radButtonConnect.Enabled = true;
                    break;
                case ConnectionState.Wait:
                    labelConnection.Text = "(Connecting...)";
                    picConnection.Image = TalvoTor.Properties.Resources.Yellow_Traffic;
                    radButtonConnect.Enabled = false;
                    break;
                case ConnectionState.Close:
                    labelConnection.Text = "(Disconnected)";
                    picConnection.Image = TalvoTor.Properties.Resources.Red_Traffic;
                    radButtonConnect.Text = "Connect";
                    radButtonConnect.Enabled = !Instrument.SimulateInstrument && radListBoxCommunicationPorts.Items.Count > 0;
                    break;
            }
            // Processes pending window messages so the new state is painted before a blocking
            // connect continues; any queued user input is handled at this point as well.
            System.Windows.Forms.Application.DoEvents();
        }
        /// <summary>
        /// Port name last requested through ConnectToInstrument. It starts empty.
        /// </summary>
        private string comPort_ = "";
        /// <summary>
        /// Assigning Instrument.ComPort is the only step here that acts on the instrument, and the
        /// outcome is read back from CommPortIsOpen. For example, with comPort_ "COM3" and the port
        /// open, calling with "COM3" returns at once, while calling with "" (as Disconnect does)
        /// goes ahead.
        /// </summary>
        public void ConnectToInstrument(string comPort)
        {
            if (!allowConnect_) return;

            if (comPort_ == comPort)
            {
                if (comPort != null && Instrument.CommPortIsOpen) return;
            }

            Cursor.Current = Cursors.WaitCursor;
            SetConnectionState(ConnectionState.Wait);

            Instrument.ComPort = comPort;
            comPort_ = comPort;

            // In simulation the port name in the working copy is left unchanged.
            if (currentSettings_.UserCommunicationPortType != SystemSettings.CommunicationPortType.Simulation)
                currentSettings_.CommunicationPortName = comPort;
            if(Instrument.CommPortIsOpen) SetConnectionState(ConnectionState.Open);
            else SetConnectionState(ConnectionState.Close);

            Cursor.Current = Cursors.Default;
        }

		/// <summary>
		/// Uses the sender, so it works for any RadTextBox it is wired to. Only non-empty text is
		/// copied into the tooltip, so clearing the box leaves the previous tooltip in place.
		/// </summary>
		private void radTextBoxMethodFilesFolder_TextChanged(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new TextChangedDelegate(radTextBoxMethodFilesFolder_TextChanged));
				return;
			}

			if(sender is RadTextBox) 
			{
				RadTextBox radTextBox = sender as RadTextBox;
				if(radTextBox.Text.Length > 0) radTextBox.TextBoxElement.ToolTipText = radTextBox.Text;
			}
		}
        #region Browse for folders
        /// <summary>
        /// The text box always receives the result of BrowseFolders. On cancel, an empty or bare
        /// folder name is still replaced by its path under the data folder.
        /// </summary>
        private void radButtonMethodFilesBrowse_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonMethodFilesBrowse_Click));
				return;
			}

      radTextBoxMethodFilesFolder.Text = BrowseFolders(radTextBoxMethodFilesFolder.Text, "method");
		}

		private void radButtonHistoryFilesBrowse_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonHistoryFilesBrowse_Click));
				return;
			}

      radTextBoxHistoryFilesFolder.Text = BrowseFolders(radTextBoxHistoryFilesFolder.Text, "history");
		}

		private void radButtonLogFilesBrowse_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new ClickDelegate(radButtonLogFilesBrowse_Click));
                return;
            }

            radTextBoxLogFilesFolder.Text = BrowseFolders(radTextBoxLogFilesFolder.Text, "log");
		}
		#endregion

		#region Checkboxes
		/// <summary>
		/// Enables the expiration window to match the checkbox alone. The role check is applied
		/// again the next time SettingsConfigurable runs.
		/// </summary>
		private void radCheckBoxAutoDeleteHistoryFiles_ToggleStateChanged(object sender, StateChangedEventArgs args)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ToggleStateChangedDelegate(radCheckBoxAutoDeleteHistoryFiles_ToggleStateChanged));
				return;
			}

			if(sender is RadCheckBox) 
			{
				RadCheckBox radCheckBox = sender as RadCheckBox;
				radSpinEditorHistoryFilesExpirationWindow.Enabled = radCheckBox.Checked;
			}
		}

		private void radCheckBoxAutoDeleteLogFiles_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (this.InvokeRequired)
            {
                Invoke(new ToggleStateChangedDelegate(radCheckBoxAutoDeleteLogFiles_ToggleStateChanged));
                return;
            }

            if (sender is RadCheckBox)
            {
                RadCheckBox radCheckBox = sender as RadCheckBox;
                radSpinEditorLogFilesExpirationWindow.Enabled = radCheckBox.Checked;
            }
		}
		#endregion

		#region Buttons
		/// <summary>
		/// Resets the shared settings object in memory and reloads the controls. Nothing is written
		/// to file until Save, and OnButtonClicked is not raised. It does nothing unless the sender
		/// is a RadButton.
		/// </summary>
		private void radButtonRestoreDefaults_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonRestoreDefaults_Click));
				return;
			}

			if(sender is RadButton) 
			{
				SystemSettings.Only.SetDefaultValues();
				ApplySettings(SystemSettings.Only);
			}
		}

		/// <summary>
		/// HasSettingsSaved refreshes the working copy and TimeScheduleChanged. The settings are
		/// saved only when they differ, with a message on success. OnButtonClicked is raised
		/// whether or not anything was saved.
		/// </summary>
		private void radButtonSaveChanges_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonSaveChanges_Click));
				return;
			}

            if (!HasSettingsSaved())
            {
                if (SaveCurrentSettings())
                    MessageBox.Show("Successfully save the system settings", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            if (OnButtonClicked != null) OnButtonClicked();
        }

		/// <summary>
		/// Reloads the controls from the saved settings. Unlike Init, allowConnect_ is left as it
		/// is, so if restoring the port type turns a radio on, that radio's handler may connect.
		/// </summary>
		private void radButtonDiscardChanges_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonDiscardChanges_Click));
				return;
			}

			if(sender is RadButton) 
			{
				ApplySettings(SystemSettings.Only);
			}

            if (OnButtonClicked != null) OnButtonClicked();
        }

        /// <summary>
        /// Opens the user administration form modally, blocking this panel until it closes.
        /// </summary>
        private void radButtonUserAdministration_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonUserAdministration_Click));
				return;
			}

			UserAdministrationForm ua = new UserAdministrationForm();
			ua.ShowDialog();
    }


        /// <summary>
        /// Shows a wait cursor while the synchronous prime call runs.
        /// </summary>
        private void radButtonPrimePump_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonPrimePump_Click));
				return;
			}

            Cursor.Current = Cursors.WaitCursor;
            Instrument.PrimePump();
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Degas Pump Schedule
        /// <summary>
        /// The start hour and minute editors follow the checkbox; the role check is reapplied by
        /// SettingsConfigurable.
        /// </summary>
        private void radCheckBoxAutoStartDegasPump_ToggleStateChanged(object sender, StateChangedEventArgs args)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ToggleStateChangedDelegate(radCheckBoxAutoStartDegasPump_ToggleStateChanged));
				return;
			}

			radSpinEditorStartPumpHour.Enabled = radCheckBoxAutoStartDegasPump.Checked;
			radSpinEditorStartPumpMinute.Enabled = radCheckBoxAutoStartDegasPump.Checked;
		}

		/// <summary>
		/// Flips the displayed state first, then sends that new state to the instrument.
		/// </summary>
		private void radButtonInstrumentLight_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonInstrumentLight_Click));
				return;
			}

			IsInstrumentLightOn = !isInstrumentLightOn_;
            Instrument.InstrumentLight = IsInstrumentLightOn;
        }

        /// <summary>
        /// Light state as last shown on the panel. Init and SettingsConfigurable can reset it
        /// without sending a command.
        /// </summary>
        bool isInstrumentLightOn_ = false;
        [Browsable(false), ReadOnly(true)]
        private bool IsInstrumentLightOn
        {
            get { return isInstrumentLightOn_; }
            set
            {
                if (isInstrumentLightOn_ != value)
                {
                    isInstrumentLightOn_ = value;
                    if (isInstrumentLightOn_)
                    {
                        radButtonInstrumentLight.Image = TalvoTor.Properties.Resources.pump_on;
                        radLabelInstrumentLight.Text = "(The light is ON)";
                    }
                    else
                    {
                        radButtonInstrumentLight.Image = TalvoTor.Properties.Resources.pump_off;
                        radLabelInstrumentLight.Text = "(The light is OFF)";
                    }
                }
            }
        }

		private void radCheckBoxAutoStopDegasPump_ToggleStateChanged(object sender, StateChangedEventArgs args)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ToggleStateChangedDelegate(radCheckBoxAutoStopDegasPump_ToggleStateChanged));
				return;
			}

			radSpinEditorStopPumpHour.Enabled = radCheckBoxAutoStopDegasPump.Checked;
			radSpinEditorStopPumpMinute.Enabled = radCheckBoxAutoStopDegasPump.Checked;
		}

		/// <summary>
		/// Maps a navigation item to its tab. Items without a matching branch select no tab.
		/// Returning early while bInTabSelection_ is set breaks the loop with
		/// radTabStrip1_TabSelected.
		/// </summary>
		private void radListBox1_SelectedItemChanged(object sender, Telerik.WinControls.UI.UIElements.ListBox.RadListBoxSelectionChangeEventArgs e)
		{
			if(bInTabSelection_) return;

			if(this.InvokeRequired) 
			{
				Invoke(new SelectedItemChangedDelegate(radListBox1_SelectedItemChanged));
				return;
			}

			if(e.SelectedItem.Equals(radListBoxItemCOM)) radTabStrip1.SelectItem(tabItemCOM);
			else if(e.SelectedItem.Equals(radListBoxItemAuthentication)) radTabStrip1.SelectItem(tabItemAuthentication);
			else if(e.SelectedItem.Equals(radListBoxItemInstrument)) radTabStrip1.SelectItem(tabItemInstrument);
			else if(e.SelectedItem.Equals(radListBoxItemFiles)) radTabStrip1.SelectItem(tabItemFiles);
			else if(e.SelectedItem.Equals(radListBoxItemDegasPump)) radTabStrip1.SelectItem(tabItemDegasPump);
		}

		/// <summary>
		/// The flag is raised around the list update so the list's own handler ignores the
		/// selection this method makes.
		/// </summary>
		private void radTabStrip1_TabSelected(object sender, TabEventArgs args)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new TabSelectedDelegate(radTabStrip1_TabSelected));
				return;
			}

			bInTabSelection_ = true;
			if(args.TabItem.Equals(tabItemCOM)) radListBox1.SelectedItem = radListBoxItemCOM;
			else if(args.TabItem.Equals(tabItemAuthentication)) radListBox1.SelectedItem = radListBoxItemAuthentication;
			else if(args.TabItem.Equals(tabItemInstrument)) radListBox1.SelectedItem = radListBoxItemInstrument;
			else if(args.TabItem.Equals(tabItemFiles)) radListBox1.SelectedItem = radListBoxItemFiles;
			else if(args.TabItem.Equals(tabItemDegasPump)) radListBox1.SelectedItem = radListBoxItemDegasPump;
			bInTabSelection_ = false;
		}

		/// <summary>
		/// Each of the four time editors refreshes its 12-hour label on every value change.
		/// </summary>
		private void radSpinEditorStartPumpHour_ValueChanged(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ValueChangedDelegate(radSpinEditorStartPumpHour_ValueChanged));
				return;
			}

			ConvertPumpStartTime();
		}

		private void radSpinEditorStartPumpMinute_ValueChanged(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ValueChangedDelegate(radSpinEditorStartPumpMinute_ValueChanged));
				return;
			}

			ConvertPumpStartTime();
		}

		private void radSpinEditorStopPumpHour_ValueChanged(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ValueChangedDelegate(radSpinEditorStopPumpHour_ValueChanged));
				return;
			}

			ConvertPumpStopTime();
		}

		private void radSpinEditorStopPumpMinute_ValueChanged(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ValueChangedDelegate(radSpinEditorStopPumpMinute_ValueChanged));
				return;
			}

			ConvertPumpStopTime();
		}
		#endregion

		/// <summary>
		/// The button caption set by SetConnectionState decides the action, so "Connect" and
		/// "Disconnect" act as state. With no port selected, it re-runs the handler for the current
		/// port type, which refills the list and connects; a Simulation type matches no case and
		/// does nothing. Disconnect passes an empty port name.
		/// </summary>
		private void radButtonConnect_Click(object sender, EventArgs e)
		{
            if (radButtonConnect.Text.Equals("Connect"))
            {
                string combackup = Instrument.ComPort;
                // no selected port condition
                if (radListBoxCommunicationPorts.SelectedItem == null)
                {
                    switch (currentSettings_.UserCommunicationPortType)
                    {
                        case SystemSettings.CommunicationPortType.USBPort:
                            radRadioButtonUSBPort_ToggleStateChanged(this, null);
                            break;
                        case SystemSettings.CommunicationPortType.COMPort:
                            radRadioButtonCOMPort_ToggleStateChanged(this, null);
                            break;
                    }
                }
                else ConnectToInstrument(radListBoxCommunicationPorts.SelectedText);
            }
            else // Disconnect
            {
                ConnectToInstrument("");
            }
		}

		/// <summary>
		/// Prompts through Instrument.VerifyUser and returns true only when a user comes back with
		/// the Administrator role.
		/// </summary>
		private bool UserHasRights(User.Role role)
		{
		    bool hasCurrentUser = Instrument.LoggedInUser != null;
				bool adminVerified = false;
				User user = Instrument.VerifyUser();
				adminVerified = (user != null && user.HasRole(User.Role.Administrator));

				return (adminVerified);
		}

		/// <summary>
		/// Treats the opposite of the checkbox's current Checked value as the requested state.
		/// Enabling needs no check. Disabling needs an Administrator, taken from the logged-in user
		/// or from a VerifyUser prompt. On failure it shows an error, sets Checked to the opposite
		/// of its old value and returns before LoginEnabled changes. On success it applies the
		/// state and logs out any user once login is disabled.
		/// </summary>
		private void ManualCheckEnableAuthentication()
		{
			bool wasChecked = radCheckBoxEnableAuthentication.Checked;
			bool autenticationEnabledChecked = !wasChecked;
			User loggedInUser = null;

			if ( !autenticationEnabledChecked )
			{
				if ( !Instrument.IsUserLoggedIn )
					loggedInUser = Instrument.VerifyUser();
				else
					loggedInUser = Instrument.LoggedInUser;

				if ( loggedInUser == null || ( !loggedInUser.HasRole( User.Role.Administrator ) ) )
				{
					MessageBox.Show("You must have Administrator rights to disable User Authentication", "Authorization Error");
					radCheckBoxEnableAuthentication.Checked = !wasChecked;
					return;
				}
			}

			Instrument.LoginEnabled = autenticationEnabledChecked;
			radButtonUserAdministration.Enabled = autenticationEnabledChecked && Instrument.LoginEnabled && 
				Instrument.IsUserLoggedIn && Instrument.LoggedInUser.HasRole(User.Role.Administrator);
			if (!Instrument.LoginEnabled && Instrument.IsUserLoggedIn) Instrument.Logout();
		}

		private void radCheckBoxEnableAuthentication_Click(object sender, EventArgs e)
		{
			ManualCheckEnableAuthentication();
		}

        /// <summary>
        /// Space and Enter run the same check as a mouse click; other keys do nothing here.
        /// </summary>
        private void radCheckBoxEnableAuthentication_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ' || e.KeyChar == '\r') ManualCheckEnableAuthentication();
        }

        private delegate void CheckEnableAuthenticationEventHandler(bool isChecked);
		private event CheckEnableAuthenticationEventHandler OnCheckEnableAuthentication;
		/// <summary>
		/// Raises OnCheckEnableAuthentication only when a handler is attached. The event is
		/// private, so only this class can subscribe.
		/// </summary>
		public void FireCheckEnableAuthenticationEvent(bool isChecked)
		{
			if (OnCheckEnableAuthentication != null) OnCheckEnableAuthentication(isChecked);
		}

        protected bool _showLoginButton = false;
        /// <summary>
        /// Shows or hides the login button and the user panel together. SettingsConfigurable
        /// updates their text only while this is true.
        /// </summary>
        public bool ShowLoginButton
        {
            get { return _showLoginButton; }
            set
            {
                if (value != _showLoginButton)
                {
                    _showLoginButton = value;
                    radButtonLogin.Visible = value;
                    panelUser.Visible = value;
                }
            }
        }
        /// <summary>
        /// Logs out when a user is logged in and otherwise starts a login; the panel is refreshed
        /// later by the login event handlers.
        /// </summary>
        private void radButtonLogin_Click(object sender, EventArgs e)
        {
            if (Instrument.LoggedInUser != null) Instrument.Logout();
            else Instrument.Login();
        }

        /// <summary>
        /// The first time the panel becomes visible, connecting is allowed. Nothing here clears the
        /// flag when the panel is hidden.
        /// </summary>
        private void InstrumentSettingsControl_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                allowConnect_ = true;
            }
        }

		#region Plate Files
		/// <summary>
		/// Same flow as the other browse buttons, using the plate data type.
		/// </summary>
		private void radButtonPlateFilesBrowse_Click(object sender, EventArgs e)
		{
			if(this.InvokeRequired) 
			{
				Invoke(new ClickDelegate(radButtonPlateFilesBrowse_Click));
				return;
			}

			radTextBoxPlateFilesFolder.Text = BrowseFolders(radTextBoxPlateFilesFolder.Text, "plate");
		}
		#endregion

        /// <summary>
        /// Locate folder selection dialog
        /// </summary>
        private string BrowseFolders(string path, string dataType)
        {
            if ( String.IsNullOrEmpty( path ) ) path = SystemSettings.GetDataPath( dataType );
            else if ( path.IndexOf( "\\" ) < 0 && path.IndexOf( "/" ) < 0 ) path = SystemSettings.GetDataPath(dataType) + path;
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = true;
            folderBrowserDialog.SelectedPath = path;
            // The data type is inserted into the prompt, so "log" reads "Select the folder used to
            // store the log files."
            folderBrowserDialog.Description = "Select the folder used to store the " + dataType + " files.";

            if ( folderBrowserDialog.ShowDialog() == DialogResult.OK )
                path = folderBrowserDialog.SelectedPath;

            return path;
        }
    }
}
