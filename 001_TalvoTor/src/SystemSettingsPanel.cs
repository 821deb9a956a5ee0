/*
 * Keeps a working copy of the system settings (currentSettings_) in sync with the panel's controls
 * and compares or saves it against the shared SystemSettings.Only and Global.Instrument.
 * Initialize runs once: it pauses status monitoring and calls SetObject, which fills the controls
 * from SystemSettings.Only, copies those settings into the working copy and refreshes the panel.
 * After that, control handlers either act on the instrument at once (connecting, light, pump
 * priming, login state) or wait until RetrieveSettings pulls the control values back for
 * HasSettingsSaved or SaveCurrentSettings. The _processEvents flag is turned off while code sets
 * controls, so handlers that connect the port or prompt for login don't fire on those changes.
 * Connection work goes through the thread pool and back onto the UI thread, and device
 * notifications are serialized by a lock.
 */
using BitFactory.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;
using Utilities;
using TalvoTor.Properties;

namespace TalvoTor
{
    public partial class SystemSettingsPanel : UserControl
    {
        #region Controls

        private RadLabel radLabel24;
        private RadSpinEditor radSpinEditorLogFilesExpirationWindow;
        private RadCheckBox radCheckBoxAutoDeleteLogFiles;
        private RadLabel radLabel23;
        private RadSpinEditor radSpinEditorHistoryFilesExpirationWindow;
        private RadCheckBox radCheckBoxAutoDeleteHistoryFiles;
        private RadButton radButtonLogFilesBrowse;
        private RadTextBox radTextBoxLogFilesFolder;
        private RadLabel radLabel22;
        private RadButton radButtonHistoryFilesBrowse;
        private RadTextBox radTextBoxHistoryFilesFolder;
        private RadLabel radLabel20;
        private RadButton radButtonMethodFilesBrowse;
        private RadTextBox radTextBoxMethodFilesFolder;
        private RadLabel radLabel21;
        private RadButton radButtonUserAdministration;
        private RadCheckBox radCheckBoxEnableAuthentication;
        private RadButton radButtonPrimePump;
        private RadLabel radLabel3;
        private RadSpinEditor radSpinEditorStartPumpHour;
        private RadCheckBox radCheckBoxAutoStartDegasPump;
        private RadLabel radLabelDegasPumpOnTime;
        private RadLabel radLabel27;
        private RadButton radButtonInstrumentLight;
        private RadLabel radLabelInstrumentLight;
        private RadSpinEditor radSpinEditorStopPumpHour;
        private RadCheckBox radCheckBoxAutoStopDegasPump;
        private RadListBox radListBox1;
        private RadTabStrip radTabStrip1;
        private TabItem tabItemCOM;
        private TabItem tabItemAuthentication;
        private TabItem tabItemInstrumentLight;
        private TabItem tabItemFiles;
        private TabItem tabItemDegasPump;
        private PictureBox picConnection;
        private RadLabel labelConnection;
        private RadLabel radLabel1;
        private RadGroupBox radGroupBox1;
        private RadRadioButton radRadioButtonCOMPort;
        private RadRadioButton radRadioButtonUSBPort;
        private RadRadioButton radRadioButtonSimulation;
        private RadLabel radLabel15;
        private RadListBox radListBoxCommunicationPorts;
        private RadLabel radLabel4;
        private RadLabel radLabel5;
        private RadLabel radLabel8;
        private RadLabel radLabel9;
        private RadLabel radLabel10;
        private RadLabel radLabel11;
        private RadLabel radLabel12;
        private RadListBoxItem radListBoxItemCOM;
        private RadListBoxItem radListBoxItemAuthentication;
        private RadListBoxItem radListBoxItemInstrumentLight;
        private RadListBoxItem radListBoxItemFiles;
        private RadListBoxItem radListBoxItemDegasPump;
        private MiscellaneousTheme miscellaneousTheme1;
        private RadLabel radLabelStopPumpTime;
        private RadLabel radLabelStartPumpTime;
        private RadSpinEditor radSpinEditorStopPumpMinute;
        private RadSpinEditor radSpinEditorStartPumpMinute;
        private RadButton radButtonConnect;
        private RadGroupBox radGroupBox2;
        private RadLabel radLabel2;
        private RadListBoxItem radListBoxItem1;
        private RadButton radButtonDiscardChanges;
        private RadButton radButtonRestoreDefaults;
        private RadButton radButtonSaveChanges;
        private CenteredLayoutPanel centeredLayoutPanel1;
        private RadGroupBox radGroupBox3;
        private RadButton radButtonPlateFilesBrowse;
        private RadLabel radLabelPlates;
        private RadTextBox radTextBoxPlateFilesFolder;
        private TabItem tabItemDevelopment;
        private CheckBox icMethodEditorCheckBox;
        private RadListBoxItem radListBoxItemDevelopment;
        private TextBox devWarningText;
        private Label label1;
        private NumericUpDown numericUpDownMinTime;
        private Label labelMinTime;
        private NumericUpDown numericUpDownMaxTime;
        private Label labelMaxTime;
        #endregion

        #region Vars

        /// <summary>
        /// Container for designer-created components, disposed in Dispose.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Set by Initialize after its first successful load, so later calls to Initialize or
        /// OnTabClick skip reloading.
        /// </summary>
        public bool Initialized = false;
        /// <summary>
        /// Set while radTabStrip1_TabSelected changes the list selection, so
        /// radListBox1_SelectedItemChanged does not reselect a tab and start a loop between the two
        /// controls.
        /// </summary>
        private bool bInTabSelection_ = false;
        private string _instrumentModel = string.Empty;
        /// <summary>
        /// When false, the connection, authentication and degas-time handlers return at once, and
        /// UpdateSettingPanel does nothing; code clears it while it sets controls.
        /// </summary>
        private bool _processEvents = true;
        /// <summary>
        /// Set from the first characters of InstrumentModel by its setter, and read by
        /// UpdateSettingPanel to decide whether the light tab is shown.
        /// </summary>
        private bool _M_Instrument = false;
        private bool _S_Instrument = true;
        private bool _E_Instrument = false;
        private bool _LE_Instrument = false;
        private bool _F_Instrument = false;
        /// <summary>
        /// Lock object held by OnDeviceChanged, so device add and remove notifications from other
        /// threads are handled one at a time.
        /// </summary>
        private object deviceConnectObj_ = new object();
        /// <summary>
        /// Cached light state behind IsInstrumentLightOn; the setter changes the button image and
        /// label only when this value changes.
        /// </summary>
        private bool isInstrumentLightOn_;
        /// <summary>
        /// Working copy edited through the panel; HasSettingsSaved compares it with
        /// SystemSettings.Only, and SaveCurrentSettings copies it there.
        /// </summary>
        private SystemSettings currentSettings_;
        /// <summary>
        /// Last port name passed to ConnecToInstrument (or read from the instrument in SetObject);
        /// an equal name with the port already open makes a connect request do nothing.
        /// </summary>
        private string comPort_ = "";
        private CommPortSelectionChanged commPortSelChangedEvent_;
        private AuthenticationStateChanged authenticationStateChangedEvent_;
        /// <summary>
        /// Static, so every panel instance shares one flag; HasSettingsSaved and SaveCurrentSettings
        /// set it from DegasPumpScheduleChanged.
        /// </summary>
        private static bool timeScheduleChanged_;
        #endregion

        #region Constuctor
        /********************************************************************
        Constructor
        ********************************************************************/
        public SystemSettingsPanel()
        {
            // Controls must exist before the runtime-only setup below touches them.
            InitializeComponent();

            // In the designer there is no instrument or settings singleton, so the runtime setup
            // is skipped there.
            if (!DesignMode && !HelpUtility.DesignMode)
            {
                radCheckBoxEnableAuthentication.Checked = false;
                isInstrumentLightOn_ = false;

                TimeScheduleChanged = false;
                // Selecting the first list entry raises radListBox1_SelectedItemChanged, which
                // brings the matching tab to the front.
                radListBox1.SelectedIndex = 0;

                // Starts as a blank working copy; SetObject later fills it from
                // SystemSettings.Only.
                currentSettings_ = new SystemSettings();
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer's component container when disposing from code, then lets the base
        /// control release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Data structures
        /// <summary>
        /// Handler called with no arguments at the end of ConnecToInstrument, after every
        /// connection attempt; null means nobody is notified.
        /// </summary>
        public CommPortSelectionChanged CommPortSelChangedEvent
        {
            get { return commPortSelChangedEvent_; }
            set { commPortSelChangedEvent_ = value; }
        }
        public AuthenticationStateChanged AuthenticationStateChangedEvent
        {
            get { return authenticationStateChangedEvent_; }
            set { authenticationStateChangedEvent_ = value; }
        }
        /// <summary>
        /// Static accessor for the shared schedule-changed flag, readable without a panel instance.
        /// </summary>
        public static bool TimeScheduleChanged
        {
            get { return timeScheduleChanged_; }
            set { timeScheduleChanged_ = value; }
        }
        #endregion

        #region API
        /// <summary>
        /// Not supported.
        /// </summary>
        /// <returns>Always null.</returns>
        public SystemSettings GetObject()
        {
            return null;
        }
        /// <summary>
        /// Reads the singleton intrument settings based upon those values for initialization.
        /// </summary>
        public void SetObject()
        {
            // Loads the panel from the shared instrument and SystemSettings.Only; the order
            // matters because ApplySettings writes the port type into currentSettings_, and the
            // Clone that follows then replaces the whole working copy with SystemSettings.Only.
            if (Global.Instrument != null)
                InstrumentModel = Global.Instrument.InstrumentModel;

            bool oldProcessEvents = _processEvents;
            // Keeps the radio-button and authentication handlers from connecting or prompting
            // while controls are set from stored values.
            _processEvents = false;

            if (Global.Instrument != null)
                comPort_ = Global.Instrument.ComPort;

            // The port list is filled before ApplySettings selects a port type, so the list is
            // ready when the radio buttons are set.
            SetUSBPortList();

            ApplySettings(SystemSettings.Only);
            currentSettings_.Clone(SystemSettings.Only);
            // ApplySettings ends by setting _processEvents to true, so this refresh does run
            // before the saved flag is put back on the next line.
            UpdateSettingPanel(false);

            _processEvents = oldProcessEvents;
        }

        /// <summary>
        /// Status changed event.
        /// </summary>
        public StatusChanged StatusChangedEvent;

        /// <summary>
        /// Connect button pressed event.
        /// </summary>
        public Connecting OnConnectButtonPressed;
        
        /// <summary>
        /// Disconnect button pressed event.
        /// </summary>
        public Disconnecting OnDisconnectButtonPressed;
        #endregion

        /// <summary>
        /// The getter reports the instrument's live LoginEnabled, not the settings value; with no
        /// instrument it is false.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public bool AuthenticationEnabled
        {
            get
            {
                if (Global.Instrument == null)
                    return false;
                else
                    return Global.Instrument.LoginEnabled;
            }
            set
            {
                // With no instrument the value is dropped, and neither settings object is changed.
                if (Global.Instrument == null)
                    return;

                // Both the working copy and the stored singleton get the new value, so enabling or
                // disabling authentication takes effect without Save and does not show up as an
                // unsaved difference.
                currentSettings_.IsAuthenticationEnabled = value;
                SystemSettings.Only.IsAuthenticationEnabled = value;
                if (Global.Instrument.LoginEnabled != value)
                {
                    Global.Instrument.LoginEnabled = value;
                    // Turning authentication off while someone is logged in ends that session at
                    // once.
                    if (!Global.Instrument.LoginEnabled && Global.Instrument.LoggedInUser != null)
                        Global.Instrument.Logout();
                }

                if (_processEvents)
                    UpdateSettingPanel(false);
            }
        }
        /// <summary>
        /// Setting the model sets the prefix flags and the light-tab visibility; the value must not
        /// be null, since IndexOf is called on it.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public string InstrumentModel
        {
            get
            {
                return _instrumentModel;
            }
            set
            {
                _instrumentModel = value;
                // IndexOf(...) == 0 checks only the first characters; a model starting with "LE"
                // sets _LE_Instrument but not _E_Instrument, and an empty model sets every flag to
                // false.
                _M_Instrument = _instrumentModel.IndexOf("M") == 0;
                _S_Instrument = _instrumentModel.IndexOf("S") == 0;
                _E_Instrument = _instrumentModel.IndexOf("E") == 0;
                _LE_Instrument = _instrumentModel.IndexOf("LE") == 0;
                _F_Instrument = _instrumentModel.IndexOf("F") == 0;

                // Shows the light tab and its list entry only for models whose name starts with
                // "S"; the UpdateSettingPanel call below can change this again when it runs.
                if (!_S_Instrument)
                {
                    tabItemInstrumentLight.Visibility = ElementVisibility.Collapsed;
                    radListBoxItemInstrumentLight.Visibility = ElementVisibility.Collapsed;
                }
                else
                {
                    tabItemInstrumentLight.Visibility = ElementVisibility.Visible;
                    radListBoxItemInstrumentLight.Visibility = ElementVisibility.Visible;
                }

                UpdateSettingPanel(false);
            }
        }

        /// <summary>
        /// Refreshes the panel from the live instrument: control enabling, connection indicator,
        /// which tabs are shown and the engineer-only tab, then puts back the tab that was selected
        /// before.
        /// </summary>
        public void UpdateSettingPanel(bool forceLogin)
        {
            // Does nothing while events are suppressed or no instrument exists, so calls made
            // during loading are skipped.
            if (Global.Instrument == null || !_processEvents)
                return;

            // Adding or removing tab items below can move the selection, so the current tab is
            // saved here and selected again at the end.
            RadElement currSelectedTab = radTabStrip1.SelectedTab;
            // forceLogin is passed on to the role check, which can make the user log in as
            // administrator.
            SettingsConfigurable(forceLogin);
            if (!DesignMode && !HelpUtility.DesignMode && Global.Instrument.CommPortIsOpen)
            {
                // Shows the instrument's pump on-time only while the port is open; otherwise the
                // label is cleared and the indicator shows Disconnected.
                radLabelDegasPumpOnTime.Text = string.Format("{0:F}", Global.Instrument.PumpOnTime);
                SetConnectionState(ConnectionState.Open);
            }
            else
            {
                radLabelDegasPumpOnTime.Text = "";
                SetConnectionState(ConnectionState.Close);
            }


            // True when the model starts with "M", "E" or "LE"; then the light tab is collapsed,
            // and for any other model it is shown. This overrides the "S"-based visibility set by
            // the InstrumentModel setter.
            bool tabInstrumentLight = !(!_M_Instrument && !_E_Instrument) || _LE_Instrument;
            if (tabInstrumentLight && tabItemInstrumentLight.Visibility == ElementVisibility.Visible)
            {
                tabItemInstrumentLight.Visibility = ElementVisibility.Collapsed;
                radListBoxItemInstrumentLight.Visibility = ElementVisibility.Collapsed;
            }
            else if (!tabInstrumentLight && tabItemInstrumentLight.Visibility == ElementVisibility.Collapsed)
            {
                tabItemInstrumentLight.Visibility = ElementVisibility.Visible;
                radListBoxItemInstrumentLight.Visibility = ElementVisibility.Visible;
            }

            // The degas tab and its list entry are shown only when the instrument's capabilities
            // report that degassing is required.
            bool tabDegasPump = Global.Instrument.Capabilities.RequiresDegas;
            if (!tabDegasPump && tabItemDegasPump.Visibility == ElementVisibility.Visible)
            {
                tabItemDegasPump.Visibility = ElementVisibility.Collapsed;
                radListBoxItemDegasPump.Visibility = ElementVisibility.Collapsed;
            }
            else if (tabDegasPump && tabItemDegasPump.Visibility == ElementVisibility.Collapsed)
            {
                tabItemDegasPump.Visibility = ElementVisibility.Visible;
                radListBoxItemDegasPump.Visibility = ElementVisibility.Visible;
            }

            // The plate-folder row is shown only for instruments whose capabilities report motion.
            bool hasMotion = Global.Instrument.Capabilities.HasMotion;
            if (hasMotion)
            {
                radLabelPlates.Visible = true;
                radTextBoxPlateFilesFolder.Visible = true;
                radButtonPlateFilesBrowse.Visible = true;
            }
            else
            {
                radLabelPlates.Visible = false;
                radTextBoxPlateFilesFolder.Visible = false;
                radButtonPlateFilesBrowse.Visible = false;
            }

            // The development tab and list entry exist only while a logged-in user passes the
            // Engineer role check; otherwise they are removed from both collections, and the
            // Contains checks keep them from being added twice.
            if (Global.Instrument.IsUserLoggedIn && Global.Instrument.IsUserInRole(User.Role.Engineer, false))
            {
                if (!radTabStrip1.Items.Contains(tabItemDevelopment))
                    radTabStrip1.Items.Add(tabItemDevelopment);

                if (!radListBox1.Items.Contains(radListBoxItemDevelopment))
                    radListBox1.Items.Add(radListBoxItemDevelopment);
            }
            else
            {
                if (radTabStrip1.Items.Contains(tabItemDevelopment))
                    radTabStrip1.Items.Remove(tabItemDevelopment);

                if (radListBox1.Items.Contains(radListBoxItemDevelopment))
                    radListBox1.Items.Remove(radListBoxItemDevelopment);
            }

            radTabStrip1.SelectedTab = currSelectedTab;
            // Invalidate(true) repaints child controls as well, and DoEvents lets the repaint
            // happen before this method returns.
            Invalidate(true);
            Application.DoEvents();
        }

        /// <summary>
        /// Pulls the control values into the working copy, records whether the degas schedule
        /// differs from the stored one, and returns true only if settings were saved before and the
        /// working copy equals SystemSettings.Only.
        /// </summary>
        public bool HasSettingsSaved()
        {
            RetrieveSettings();

            TimeScheduleChanged = SystemSettings.Only.DegasPumpScheduleChanged(currentSettings_);
            if (!SystemSettings.Only.SettingsHaveBeenSaved || !SystemSettings.Only.Equals(currentSettings_))
                return false;

            return true;
        }

        /// <summary>
        /// Writes the panel to the working copy, copies it into SystemSettings.Only, updates the
        /// scheduled-task flags, saves the instrument configuration, and returns whether writing
        /// the settings file succeeded.
        /// </summary>
        public bool SaveCurrentSettings()
        {
            RetrieveSettings();

            TimeScheduleChanged = SystemSettings.Only.DegasPumpScheduleChanged(currentSettings_);
            SystemSettings.Only.Clone(currentSettings_);
            // Runs after the Clone, so the scheduled-task check sees the new pump times and flags.
            Global.CheckScheduledTask();  // Update the schedule flags
            Global.Instrument.SaveConfiguration();

            if (SystemSettings.Only.WriteToFile())
                return true;

            return false;
        }

        /// <summary>
        /// Sets which controls are enabled from the user's role and from whether the instrument is
        /// running; events are suppressed during this so the value changes made here do not write
        /// back to the instrument.
        /// </summary>
        private void SettingsConfigurable(bool forceLogin)
        {
            bool oldProcessEvents = _processEvents;
            _processEvents = false;

            bool canceled;
            bool userExist;
            // admin can make the user log in when forceLogin is true; adminLoggedIn and power also
            // need a logged-in user, so they are false when no one is logged in.
            bool admin = Global.Instrument.IsUserInRole(User.Role.Administrator, forceLogin, out canceled, out userExist);
            bool adminLoggedIn = Global.Instrument.IsUserLoggedIn && Global.Instrument.IsUserInRole(User.Role.Administrator, false);
            bool power = Global.Instrument.IsUserLoggedIn && Global.Instrument.IsUserInRole(User.Role.Engineer, false);

            // The failure message appears only when a login was forced, it did not grant
            // administrator rights, and the user did not cancel.
            if (forceLogin && !admin && !canceled)
                MessageBox.Show("Login failed.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            // Any running mode other than Idle locks port selection, restoring defaults and all
            // folder, cleanup and pump-schedule fields.
            bool controlModePlaying = (Global.Instrument.RunningMode != RunningMode.Idle);
            radRadioButtonCOMPort.Enabled = !controlModePlaying;
            radRadioButtonUSBPort.Enabled = !controlModePlaying;
            radRadioButtonSimulation.Enabled = !controlModePlaying;

            radCheckBoxEnableAuthentication.Enabled = admin;
            radButtonUserAdministration.Enabled = adminLoggedIn;

            radButtonDiscardChanges.Enabled = admin;
            radButtonSaveChanges.Enabled = admin;
            radButtonRestoreDefaults.Enabled = admin && !controlModePlaying;

            radTextBoxMethodFilesFolder.Enabled = admin && !controlModePlaying;
            radButtonMethodFilesBrowse.Enabled = admin && !controlModePlaying;
            radTextBoxHistoryFilesFolder.Enabled = admin && !controlModePlaying;
            radButtonHistoryFilesBrowse.Enabled = admin && !controlModePlaying;
            radTextBoxLogFilesFolder.Enabled = admin && !controlModePlaying;
            radButtonLogFilesBrowse.Enabled = admin && !controlModePlaying;
            radTextBoxPlateFilesFolder.Enabled = admin && !controlModePlaying;
            radButtonPlateFilesBrowse.Enabled = admin && !controlModePlaying;

            radCheckBoxAutoDeleteHistoryFiles.Enabled = admin && !controlModePlaying;
            // Each expiration and time spin editor needs its checkbox ticked as well as
            // administrator rights and the Idle state, so it stays disabled while its feature is
            // off.
            radSpinEditorHistoryFilesExpirationWindow.Enabled = radCheckBoxAutoDeleteHistoryFiles.Checked && admin == true && !controlModePlaying;
            radCheckBoxAutoDeleteLogFiles.Enabled = admin && !controlModePlaying;
            radSpinEditorLogFilesExpirationWindow.Enabled = radCheckBoxAutoDeleteLogFiles.Checked && admin == true && !controlModePlaying;

            radCheckBoxAutoStartDegasPump.Enabled = admin && !controlModePlaying;
            radSpinEditorStartPumpHour.Enabled = radCheckBoxAutoStartDegasPump.Checked && admin == true && !controlModePlaying;
            radSpinEditorStartPumpMinute.Enabled = radCheckBoxAutoStartDegasPump.Checked && admin == true && !controlModePlaying;
            radCheckBoxAutoStopDegasPump.Enabled = admin && !controlModePlaying;
            radSpinEditorStopPumpHour.Enabled = radCheckBoxAutoStopDegasPump.Checked && admin == true && !controlModePlaying;
            radSpinEditorStopPumpMinute.Enabled = radCheckBoxAutoStopDegasPump.Checked && admin == true && !controlModePlaying;

            // Brings the cached light state and button image into line with the instrument's
            // reported light state.
            IsInstrumentLightOn = Global.Instrument.InstrumentLight;
            // The light button is usable only when the instrument is in Connect mode and idle.
            radButtonInstrumentLight.Enabled = ( Global.Instrument.InstrumentMode == InstrumentModeOption.Connect && !controlModePlaying );

            radListBoxCommunicationPorts.Enabled = !controlModePlaying;
            // The connect button needs a real instrument (not simulation), the Idle state and at
            // least one listed port.
            radButtonConnect.Enabled = !Global.Instrument.SimulateInstrument && !controlModePlaying && radListBoxCommunicationPorts.Items.Count > 0;
            radButtonPrimePump.Enabled = admin && !controlModePlaying;

            // Engineer-only controls are enabled and filled only when the check passes; when it
            // fails nothing here is reset, and UpdateSettingPanel removes the development tab
            // instead.
            if (power)
            {
                radListBoxItem1.Enabled = power;
                tabItemDevelopment.Enabled = power;
                icMethodEditorCheckBox.Enabled = power;
                labelMinTime.Visible = power;
                labelMaxTime.Visible = power;
                numericUpDownMinTime.Visible = power;
                numericUpDownMaxTime.Visible = power;

                // NumericUpDown.Value throws if the value is outside the control's Minimum and
                // Maximum, so the instrument's degas times must lie within that range.
                numericUpDownMinTime.Value = (decimal) Global.Instrument.DegasPumpMinOnTime;
                numericUpDownMaxTime.Value = (decimal) Global.Instrument.DegasPumpMaxOffTime;
            }

            _processEvents = oldProcessEvents;
        }

        /// <summary>
        /// Copies a settings object into the controls while events are suppressed; it is used for
        /// the first load, for discarding changes and for restoring defaults. A null object leaves
        /// everything unchanged.
        /// </summary>
        private void ApplySettings(SystemSettings settings)
        {
            if (settings == null)
                return;

            _processEvents = false;

            radCheckBoxAutoDeleteHistoryFiles.Checked = settings.AutoDeleteHistoryFiles;
            radCheckBoxAutoDeleteLogFiles.Checked = settings.AutoDeleteLogFiles;
            // Numeric values go through Global.ClampSpinEditorValue rather than being assigned
            // directly to the spin editors.
            Global.ClampSpinEditorValue(ref radSpinEditorHistoryFilesExpirationWindow, settings.HistoryFilesExpirationWindow);
            radTextBoxHistoryFilesFolder.Text = settings.HistoryFilesFolder;
            Global.ClampSpinEditorValue(ref radSpinEditorLogFilesExpirationWindow, settings.LogFilesExpirationWindow);
            radTextBoxLogFilesFolder.Text = settings.LogFilesFolder;
            radTextBoxMethodFilesFolder.Text = settings.MethodFilesFolder;
            radTextBoxPlateFilesFolder.Text = settings.PlateFilesFolder;
            radCheckBoxAutoStartDegasPump.Checked = settings.AutoStartDegasPump;
            // The stored start and stop times are split into whole hours and minutes for the two
            // spin editors; for example a 7:30 start puts 7 and 30 into them.
            Global.ClampSpinEditorValue(ref radSpinEditorStartPumpHour, (settings.GetDegasPumpStartTime()).Hours);
            Global.ClampSpinEditorValue(ref radSpinEditorStartPumpMinute, (settings.GetDegasPumpStartTime()).Minutes);
            radCheckBoxAutoStopDegasPump.Checked = settings.AutoStopDegasPump;
            Global.ClampSpinEditorValue(ref radSpinEditorStopPumpHour, (settings.GetDegasPumpStopTime()).Hours);
            Global.ClampSpinEditorValue(ref radSpinEditorStopPumpMinute, (settings.GetDegasPumpStopTime()).Minutes);

            // This changes the settings object passed in: simulation mode on the instrument forces
            // the Simulation type, and a saved Simulation type changes to COM when the instrument
            // is not simulating.
            if (Global.Instrument.SimulateInstrument)
                settings.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
            else if (settings.UserCommunicationPortType == SystemSettings.CommunicationPortType.Simulation)
                settings.UserCommunicationPortType = SystemSettings.CommunicationPortType.COM;
            // Because events are suppressed, turning the radio button on here does not start a
            // connection.
            SetCommunicationPortType(settings.UserCommunicationPortType, settings.CommunicationPortName);

            // The setter writes both settings objects and the instrument, and with events off it
            // neither prompts for login nor refreshes the panel.
            AuthenticationEnabled = settings.IsAuthenticationEnabled;
            radCheckBoxEnableAuthentication.Checked = AuthenticationEnabled;
            Global.Instrument.LoginEnabled = AuthenticationEnabled;

            icMethodEditorCheckBox.Checked = settings.UseInstrumentControlToEditSteps;

            // Always ends with events enabled, whatever the flag was when the method was entered.
            _processEvents = true;
        }

        /// <summary>
        /// Handles a device being added or removed. When the instrument is not simulated, an added
        /// device reruns the handler for the current port type so that it reconnects, and a removed
        /// device disconnects by passing an empty port name. Both cases are logged.
        /// </summary>
        public void OnDeviceChanged(bool isRemoved)
        {
            Monitor.Enter(deviceConnectObj_);

            // In simulation mode device changes are ignored, and nothing is logged.
            if (!Global.Instrument.SimulateInstrument)
            {
                switch (currentSettings_.UserCommunicationPortType)
                {
                    case SystemSettings.CommunicationPortType.USB:
                        if (!isRemoved)
                            radRadioButtonUSBPort_ToggleStateChanged(this, null);
                        break;

                    case SystemSettings.CommunicationPortType.COM:
                        if (!isRemoved)
                            radRadioButtonCOMPort_ToggleStateChanged(this, null);
                        break;

                    case SystemSettings.CommunicationPortType.Simulation:
                        if (!isRemoved)
                            radRadioButtonSimulation_ToggleStateChanged(this, null);
                        break;
                }

                if (isRemoved)
                {
                    // With an empty port name ConnecToInstrument returns early only if comPort_ is
                    // already empty and the port still reports open; otherwise it assigns the
                    // empty name to the instrument and updates the indicator.
                    ConnecToInstrument("");
                    Global.Logger.LogCritical("The instrument has been removed.");
                }
                else
                    Global.Logger.LogInfo("The instrument has been reconnected.");
            }

            Monitor.Exit(deviceConnectObj_);
        }

        /// <summary>
        /// Records the port type and name in the working copy and turns on the matching radio
        /// button; when _processEvents is true, that toggle runs the button's handler, which for
        /// COM or USB queues a connection.
        /// </summary>
        public void SetCommunicationPortType(SystemSettings.CommunicationPortType UserCommunicationPortType, string CommunicationPortName)
        {
            currentSettings_.UserCommunicationPortType = UserCommunicationPortType;
            currentSettings_.CommunicationPortName = CommunicationPortName;
            {
                switch (UserCommunicationPortType)
                {
                    case SystemSettings.CommunicationPortType.USB:
                        radRadioButtonUSBPort.ButtonElement.ToggleState = ToggleState.On;
                        break;
                    case SystemSettings.CommunicationPortType.COM:
                        radRadioButtonCOMPort.ButtonElement.ToggleState = ToggleState.On;
                        break;
                    case SystemSettings.CommunicationPortType.Simulation:
                        radRadioButtonSimulation.ButtonElement.ToggleState = ToggleState.On;
                        break;
                }
            }
        }

        #region Events Handlers
        /// <summary>
        /// Copies every editable control back into the working copy, the reverse of ApplySettings,
        /// before a save or a compare.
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
            // Hour and minute are stored as TimeSpan ticks; for example 7 and 30 give 7.5 ×
            // 36,000,000,000 = 270,000,000,000 ticks.
            long start = new TimeSpan((int)radSpinEditorStartPumpHour.Value, minute, 0).Ticks;
            currentSettings_.DegasPumpStartTimeTicks = start;
            currentSettings_.AutoStopDegasPump = radCheckBoxAutoStopDegasPump.Checked;
            minute = (int)radSpinEditorStopPumpMinute.Value;
            long stop = new TimeSpan((int)radSpinEditorStopPumpHour.Value, minute, 0).Ticks;
            currentSettings_.DegasPumpStopTimeTicks = stop;
            // The panel has no control for method notes, so the stored value is copied in and
            // cannot make the compare in HasSettingsSaved report a difference.
            currentSettings_.ShowMethodNotes = SystemSettings.Only.ShowMethodNotes;
            // Taken from the instrument's live LoginEnabled through the property, matching what
            // the authentication checkbox has already applied.
            currentSettings_.IsAuthenticationEnabled = AuthenticationEnabled;
            currentSettings_.UseInstrumentControlToEditSteps = icMethodEditorCheckBox.Checked;
        }

        /// <summary>
        /// Sets the available USB port in USB port list.
        /// </summary>
        private void SetUSBPortList()
        {
            // Rebuilds the port list from HelpUtility.GetAndSortPortList each time, so ports that
            // have disappeared are dropped.
            radListBoxCommunicationPorts.Items.Clear();
            List<string> portNames = new List<string>();

            portNames = HelpUtility.GetAndSortPortList(true);

            if (portNames.Count > 0)
            {
                RadListBoxItem listBoxItem;
                foreach (string port in portNames)
                {
                    listBoxItem = new RadListBoxItem();
                    listBoxItem.Text = port;
                    radListBoxCommunicationPorts.Items.Add(listBoxItem);

                    // For the USB type only the first port returned is added; for COM every port
                    // is listed.
                    if (currentSettings_.UserCommunicationPortType == SystemSettings.CommunicationPortType.USB)
                    {
                        // Stop searching
                        break;
                    }
                }

                // When not simulating, the first port is selected and the connect button is
                // enabled; in simulation it is disabled. If no ports are found, neither the
                // selection nor the button is changed.
                if (!Global.Instrument.SimulateInstrument)
                {
                    radListBoxCommunicationPorts.SelectedIndex = 0;
                    radButtonConnect.Enabled = (radListBoxCommunicationPorts.Items.Count > 0);
                }
                else
                    radButtonConnect.Enabled = false;
            }

            Invalidate();
            Application.DoEvents();
        }



        /// <summary>
        /// Linear search comparing each item's Text with string.Equals, which is exact and
        /// case-sensitive; a null collection gives false.
        /// </summary>
        private bool ItemsContains(RadItemCollection collection, string itemName)
        {
            if (collection == null)
                return false;

            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i].Text.Equals(itemName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the start time in 12-hour form beside the spin editors; for example hour 14 and
        /// minute 5 give "(2:05 PM)" under an English culture. Ticks from the TimeSpan become a
        /// DateTime on the first day of year one, and only its time part is formatted.
        /// </summary>
        private void ConvertPumpStartTime()
        {
            int minute = (int)radSpinEditorStartPumpMinute.Value;
            TimeSpan currentTime = new TimeSpan((int)radSpinEditorStartPumpHour.Value, minute, 0);
            DateTime time = new DateTime(currentTime.Ticks);
            string hour = time.ToString("h:mm tt");
            radLabelStartPumpTime.Text = "(" + hour + ")";
        }

        /// <summary>
        /// Same conversion as ConvertPumpStartTime, for the stop-time editors and label.
        /// </summary>
        private void ConvertPumpStopTime()
        {
            int minute = (int)radSpinEditorStopPumpMinute.Value;
            TimeSpan currentTime = new TimeSpan((int)radSpinEditorStopPumpHour.Value, minute, 0);
            DateTime time = new DateTime(currentTime.Ticks);
            string hour = time.ToString("h:mm tt");
            radLabelStopPumpTime.Text = "(" + hour + ")";
        }

        /// <summary>
        /// Queued on the thread pool by the port-type handlers, then moved straight back to the UI
        /// thread with BeginInvoke, because the port list and connection indicator are controls.
        /// </summary>
        private void StartConnection(object stateInfo)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new WaitCallback(StartConnection), new object[] { stateInfo });
                return;
            }

            SetUSBPortList();
            string comPort = string.Empty;
            // Connects to the selected port, or to the first listed port if none is selected; with
            // no ports it passes an empty name, which disconnects.
            if (radListBoxCommunicationPorts.Items.Count > 0)
            {
                comPort = radListBoxCommunicationPorts.Items[0].Text;
                if (radListBoxCommunicationPorts.SelectedItem != null)
                    comPort = radListBoxCommunicationPorts.Items[radListBoxCommunicationPorts.SelectedIndex].Text;
            }
            ConnecToInstrument(comPort);
        }
        /// <summary>
        /// When COM is turned on, the type is stored in both settings objects and a connection is
        /// started in the background; turning it off only disables the connect button. Events that
        /// fire while _processEvents is false are ignored.
        /// </summary>
        private void radRadioButtonCOMPort_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radRadioButtonCOMPort_ToggleStateChanged));
                return;
            }

            if (!_processEvents)
                return;

            bool compPortState = (radRadioButtonCOMPort.ButtonElement.ToggleState == ToggleState.On);

            if (compPortState)
            {
                currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.COM;
                SystemSettings.Only.UserCommunicationPortType = SystemSettings.CommunicationPortType.COM;
                ThreadPool.QueueUserWorkItem(new WaitCallback(StartConnection), this);
            }
            else
            {
                radButtonConnect.Enabled = false;
            }
        }

        /// <summary>
        /// USB version of the COM handler: it stores the USB type in both settings objects and
        /// queues StartConnection, which lists only the first USB port.
        /// </summary>
        private void radRadioButtonUSBPort_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radRadioButtonUSBPort_ToggleStateChanged));
                return;
            }

            if (!_processEvents)
                return;

            bool UsbPortState = radRadioButtonUSBPort.ButtonElement.ToggleState == ToggleState.On;

            if (UsbPortState)
            {
                currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.USB;
                SystemSettings.Only.UserCommunicationPortType = SystemSettings.CommunicationPortType.USB;
                ThreadPool.QueueUserWorkItem(new WaitCallback(StartConnection), this);
            }
            else
            {
                radButtonConnect.Enabled = false;
            }
        }

        /// <summary>
        /// The instrument's simulation flag follows this button's state for both on and off events.
        /// Turning simulation on stores the type and disables connecting; turning it off cleans up
        /// an existing motion controller on instruments that have motion.
        /// </summary>
        private void radRadioButtonSimulation_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radRadioButtonSimulation_ToggleStateChanged));
                return;
            }

            if (!_processEvents)
                return;

            bool simulationState = radRadioButtonSimulation.ButtonElement.ToggleState == ToggleState.On;
            Global.Instrument.SimulateInstrument = simulationState;
            if (simulationState)
            {
                currentSettings_.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
                SystemSettings.Only.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
                radButtonConnect.Enabled = false;
            }
            else
            {
                if (Global.Instrument.Capabilities.HasMotion)
                {
                    if (Global.Instrument.MotionController != null)
                        Global.Instrument.MotionCleanup();
                }
            }
        }

        /// <summary>
        /// Sets the connection state and changes the UI based upon that state.
        /// </summary>
        private void SetConnectionState(ConnectionState state)
        {
            // Wait changes only the label and image, so the button keeps its previous text;
            // radButtonConnect_Click reads that text to choose between connecting and
            // disconnecting.
            switch (state)
            {
                case ConnectionState.Open:
                    labelConnection.Text = "(Connected)";
                    picConnection.Image = Resources.Green_Traffic;
                    radButtonConnect.Text = "Disconnect";
                    break;
                case ConnectionState.Wait:
                    labelConnection.Text = "(Connecting...)";
                    picConnection.Image = Resources.Yellow_Traffic;
                    break;
                case ConnectionState.Close:
                    labelConnection.Text = "(Disconnected)";
                    picConnection.Image = Resources.Red_Traffic;
                    radButtonConnect.Text = "Connect";
                    break;
            }

            // Lets the new label and image paint before the slower connection work that follows.
            Application.DoEvents();
        }

        /// <summary>
        /// Assigns a port to the instrument and refreshes the indicator. For example, if comPort_
        /// is "COM3" and that port is open, asking for "COM3" does nothing; any other name, or a
        /// closed port, reassigns the port. A null name is treated as an empty name.
        /// </summary>
        private void ConnecToInstrument(string comPort)
        {
            if (comPort == null)
                comPort = "";

            if (comPort_ == comPort)
            {
                if (Global.Instrument.CommPortIsOpen)
                    return;
            }

            // The connect button is disabled while the port is being assigned, so it cannot be
            // clicked again during the attempt.
            radButtonConnect.Enabled = false;

            Cursor.Current = Cursors.WaitCursor;
            SetConnectionState(ConnectionState.Wait);

            Global.Instrument.ComPort = comPort;
            comPort_ = comPort;
            // Outside simulation, the chosen port name goes into the working copy, and the working
            // copy is copied straight into SystemSettings.Only, so the port choice does not wait
            // for Save.
            if (currentSettings_ != null && currentSettings_.UserCommunicationPortType != SystemSettings.CommunicationPortType.Simulation)
            {
                currentSettings_.CommunicationPortName = comPort;
                SystemSettings.Only.Clone(currentSettings_);
            }

            Cursor.Current = Cursors.Default;

            // The indicator shows the real port state after the assignment, whatever name was
            // asked for.
            if (Global.Instrument.CommPortIsOpen)
                SetConnectionState(ConnectionState.Open);
            else
                SetConnectionState(ConnectionState.Close);

            // The button is re-enabled only if ports are listed and the instrument is not
            // simulated; otherwise it stays disabled.
            if (radListBoxCommunicationPorts.Items.Count > 0)
                radButtonConnect.Enabled = !Global.Instrument.SimulateInstrument;

            if (CommPortSelChangedEvent != null)
                CommPortSelChangedEvent();
        }

        /// <summary>
        /// Copies the text into the box's tooltip so long paths can be read in full; emptying the
        /// box leaves the previous tooltip in place.
        /// </summary>
        private void radTextBoxMethodFilesFolder_TextChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TextChangedDelegate(radTextBoxMethodFilesFolder_TextChanged));
                return;
            }

            if (sender is RadTextBox)
            {
                RadTextBox textBox = sender as RadTextBox;
                if (textBox.Text.Length > 0)
                    textBox.TextBoxElement.ToolTipText = textBox.Text;
            }
        }

        /// <summary>
        /// Opens a folder picker starting at the current path, and changes the text box only when
        /// the user confirms with OK.
        /// </summary>
        private void radButtonMethodFilesBrowse_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonMethodFilesBrowse_Click));
                return;
            }

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = radTextBoxMethodFilesFolder.Text;
            folderBrowserDialog.Description = "Select the folder used to store the Method files.";
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                radTextBoxMethodFilesFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Same pattern as the method-folder browser, for the history folder.
        /// </summary>
        private void radButtonHistoryFilesBrowse_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonHistoryFilesBrowse_Click));
                return;
            }

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = radTextBoxHistoryFilesFolder.Text;
            folderBrowserDialog.Description = "Select the folder used to store the History files.";
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                radTextBoxHistoryFilesFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Same pattern as the method-folder browser, for the log folder.
        /// </summary>
        private void radButtonLogFilesBrowse_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonLogFilesBrowse_Click));
                return;
            }

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = radTextBoxLogFilesFolder.Text;
            folderBrowserDialog.Description = "Select the folder used to store the Log files.";
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                radTextBoxLogFilesFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Same pattern as the method-folder browser, for the plate folder.
        /// </summary>
        private void radButtonPlateFilesBrowse_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonPlateFilesBrowse_Click));
                return;
            }

            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = radTextBoxPlateFilesFolder.Text;
            folderBrowserDialog.Description = "Select the folder used to store the Plate files.";
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                radTextBoxPlateFilesFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Enables the expiration editor from the checkbox alone; the role and running-state checks
        /// are applied again the next time SettingsConfigurable runs.
        /// </summary>
        private void radCheckBoxAutoDeleteHistoryFiles_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radCheckBoxAutoDeleteHistoryFiles_ToggleStateChanged));
                return;
            }

            if (sender is RadCheckBox)
            {
                RadCheckBox checkbox = sender as RadCheckBox;
                radSpinEditorHistoryFilesExpirationWindow.Enabled = checkbox.Checked;
            }
        }

        private void radCheckBoxAutoDeleteLogFiles_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radCheckBoxAutoDeleteLogFiles_ToggleStateChanged));
                return;
            }

            if (sender is RadCheckBox)
            {
                RadCheckBox checkbox = sender as RadCheckBox;
                radSpinEditorLogFilesExpirationWindow.Enabled = checkbox.Checked;
            }
        }

        /// <summary>
        /// SystemSettings.Only itself is reset to defaults before being shown, so a later Discard
        /// shows the defaults rather than the earlier values; nothing is written to file until
        /// Save.
        /// </summary>
        private void radButtonRestoreDefaults_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonRestoreDefaults_Click));
                return;
            }

            if (sender is RadButton)
            {
                SystemSettings.Only.SetDefaultValues();
                ApplySettings(SystemSettings.Only);
            }
        }

        /// <summary>
        /// A message is shown only when the settings file was written; a failed write produces no
        /// message here.
        /// </summary>
        private void radButtonSaveChanges_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonSaveChanges_Click));
                return;
            }

            if (SaveCurrentSettings())
                MessageBox.Show("Successfully save the system settings", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows SystemSettings.Only again, dropping unsaved edits; the working copy is updated on
        /// the next RetrieveSettings.
        /// </summary>
        private void radButtonDiscardChanges_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonDiscardChanges_Click));
                return;
            }

            if (sender is RadButton)
            {
                ApplySettings(SystemSettings.Only);
            }
        }

        /// <summary>
        /// Lets an administrator edit the first user group in a modal dialog that works on new User
        /// objects built from the stored ones, so cancelling leaves the stored users unchanged.
        /// </summary>
        private void radButtonUserAdministration_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonUserAdministration_Click));
                return;
            }

            if (sender is RadButton)
            {
                UserAdministrationForm userAdministrationForm = new UserAdministrationForm();
                User[] allUsers = Global.Instrument.LoginManager.AllUsers[0].Users.ToArray();

                List<User> cloneAllUsers = new List<User>();
                foreach (User user in allUsers)
                {
                    User source = user;
                    cloneAllUsers.Add(new User(ref source));
                }

                userAdministrationForm.SetUsers(cloneAllUsers.ToArray());
                DialogResult result = userAdministrationForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    User[] users = userAdministrationForm.GetUsers();
                    if (users != null)
                    {
                        // On OK with a result, the group's user list is replaced and written to
                        // file straight away, without the panel's Save.
                        Global.Instrument.LoginManager.AllUsers[0].Users.Clear();
                        Global.Instrument.LoginManager.AllUsers[0].Users.AddRange(users);
                        Global.Instrument.LoginManager.AllUsers[0].WriteToFile();
                    }

                    // If the logged-in user's name is no longer in the edited list, that user is
                    // logged out.
                    if (Global.Instrument.LoggedInUser != null)
                    {
                        string currentUserName = Global.Instrument.LoggedInUser.UserName;
                        bool result2 = false;
                        foreach (User u in users)
                        {
                            if (u.UserName.CompareTo(currentUserName) == 0)
                            {
                                result2 = true;
                                break;
                            }
                        }
                        if (!result2)
                            Global.Instrument.Logout();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the checkbox through AuthenticationEnabled, which updates both settings objects
        /// and the instrument at once; the Changing handler has already required an administrator
        /// login for enabling.
        /// </summary>
        private void radCheckBoxEnableAuthentication_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radCheckBoxEnableAuthentication_ToggleStateChanged));
                return;
            }

            if (!_processEvents)
                return;

            AuthenticationEnabled = radCheckBoxEnableAuthentication.Checked;
        }
        /// <summary>
        /// Priming runs on the UI thread with a wait cursor shown until PrimePump returns.
        /// </summary>
        private void radButtonPrimePump_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonPrimePump_Click));
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            Global.Instrument.PrimePump();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Like the other auto-toggles, this enables the editors from the checkbox only;
        /// SettingsConfigurable adds the role and running checks when it runs.
        /// </summary>
        private void radCheckBoxAutoStartDegasPump_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radCheckBoxAutoStartDegasPump_ToggleStateChanged));
                return;
            }

            radSpinEditorStartPumpHour.Enabled = radCheckBoxAutoStartDegasPump.Checked;
            radSpinEditorStartPumpMinute.Enabled = radCheckBoxAutoStartDegasPump.Checked;
        }

        /// <summary>
        /// Toggles from the cached state, so the display changes first and the new state is then
        /// sent to the instrument; SettingsConfigurable later reloads it from the instrument.
        /// </summary>
        private void radButtonInstrumentLight_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ClickDelegate(radButtonInstrumentLight_Click));
                return;
            }

            IsInstrumentLightOn = !isInstrumentLightOn_;
            Global.Instrument.InstrumentLight = IsInstrumentLightOn;
        }

        [ReadOnly(true), Browsable(false)]
        private bool IsInstrumentLightOn
        {
            get
            {
                return isInstrumentLightOn_;
            }
            // An unchanged value skips updating the image and label.
            set
            {
                if (isInstrumentLightOn_ != value)
                {
                    isInstrumentLightOn_ = value;

                    if (isInstrumentLightOn_)
                    {
                        radButtonInstrumentLight.Image = Resources.pump_on;
                        radLabelInstrumentLight.Text = "(The light is ON)";
                    }
                    else
                    {
                        radButtonInstrumentLight.Image = Resources.pump_off;
                        radLabelInstrumentLight.Text = "(The light is OFF)";
                    }
                }
            }
        }

        private void radCheckBoxAutoStopDegasPump_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ToggleStateChangedDelegate(radCheckBoxAutoStopDegasPump_ToggleStateChanged));
                return;
            }

            radSpinEditorStopPumpHour.Enabled = radCheckBoxAutoStopDegasPump.Checked;
            radSpinEditorStopPumpMinute.Enabled = radCheckBoxAutoStopDegasPump.Checked;
        }

        /// <summary>
        /// Brings the tab that matches the chosen list entry to the front; entries not handled
        /// here, such as development, leave the tab unchanged.
        /// </summary>
        private void radListBox1_SelectedItemChanged(object sender, Telerik.WinControls.UI.UIElements.ListBox.RadListBoxSelectionChangeEventArgs e)
        {
            if (bInTabSelection_)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new SelectedItemChangedDelegate(radListBox1_SelectedItemChanged));
                return;
            }

            if (e.SelectedItem.Equals(radListBoxItemCOM))
                radTabStrip1.SelectItem(tabItemCOM);
            else if (e.SelectedItem.Equals(radListBoxItemAuthentication))
                radTabStrip1.SelectItem(tabItemAuthentication);
            else if (e.SelectedItem.Equals(radListBoxItemInstrumentLight))
                radTabStrip1.SelectItem(tabItemInstrumentLight);
            else if (e.SelectedItem.Equals(radListBoxItemFiles))
                radTabStrip1.SelectItem(tabItemFiles);
            else if (e.SelectedItem.Equals(radListBoxItemDegasPump))
                radTabStrip1.SelectItem(tabItemDegasPump);
        }

        /// <summary>
        /// Keeps the list selection in step with the tab strip; the flag set around these
        /// assignments stops the list handler from selecting the tab again.
        /// </summary>
        private void radTabStrip1_TabSelected(object sender, TabEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TabSelectedDelegate(radTabStrip1_TabSelected));
                return;
            }

            bInTabSelection_ = true;

            if (args.TabItem.Equals(tabItemCOM))
                radListBox1.SelectedItem = radListBoxItemCOM;
            else if (args.TabItem.Equals(tabItemAuthentication))
                radListBox1.SelectedItem = radListBoxItemAuthentication;
            else if (args.TabItem.Equals(tabItemInstrumentLight))
                radListBox1.SelectedItem = radListBoxItemInstrumentLight;
            else if (args.TabItem.Equals(tabItemFiles))
                radListBox1.SelectedItem = radListBoxItemFiles;
            else if (args.TabItem.Equals(tabItemDegasPump))
                radListBox1.SelectedItem = radListBoxItemDegasPump;

            bInTabSelection_ = false;
        }

        /// <summary>
        /// Each hour or minute change refreshes the 12-hour label for its time.
        /// </summary>
        private void radSpinEditorStartPumpHour_ValueChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorStartPumpHour_ValueChanged));
                return;
            }

            ConvertPumpStartTime();
        }

        private void radSpinEditorStartPumpMinute_ValueChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorStartPumpMinute_ValueChanged));
                return;
            }

            ConvertPumpStartTime();
        }

        private void radSpinEditorStopPumpHour_ValueChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorStopPumpHour_ValueChanged));
                return;
            }

            ConvertPumpStopTime();
        }

        private void radSpinEditorStopPumpMinute_ValueChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ValueChangedDelegate(radSpinEditorStopPumpMinute_ValueChanged));
                return;
            }

            ConvertPumpStopTime();
        }

        /// <summary>
        /// Chooses the action from the button text set by SetConnectionState. With no port
        /// selected, the handler for the current COM or USB type runs again to refresh the list and
        /// connect in the background; the Simulation type takes no action.
        /// </summary>
        private void radButtonConnect_Click(object sender, EventArgs e)
        {
            if (radButtonConnect.Text.Equals("Connect"))
            {
                if (radListBoxCommunicationPorts.SelectedItem == null)
                {
                    switch (currentSettings_.UserCommunicationPortType)
                    {
                        case SystemSettings.CommunicationPortType.USB:
                            radRadioButtonUSBPort_ToggleStateChanged(this, null);
                            break;
                        case SystemSettings.CommunicationPortType.COM:
                            radRadioButtonCOMPort_ToggleStateChanged(this, null);
                            break;
                    }
                }
                else
                    ConnecToInstrument(radListBoxCommunicationPorts.SelectedText);
            }
            else // Disconnect
            {
                // An empty port name disconnects: the instrument gets an empty port assignment and
                // the indicator is updated.
                ConnecToInstrument("");
            }
        }
        #endregion

        private void SystemSettingsPanel_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called when the panel's tab is clicked; only the first call loads anything, because
        /// Initialize checks Initialized.
        /// </summary>
        public void OnTabClick()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before the authentication checkbox changes. Turning authentication on is refused
        /// unless the role check with its second argument true (the flag SettingsConfigurable
        /// passes as forceLogin) grants administrator rights; on refusal, any logged-in user is
        /// logged out. Turning it off is not checked here.
        /// </summary>
        private void radCheckBoxEnableAuthentication_ToggleStateChanging(object sender, StateChangingEventArgs args)
        {
            if (DesignMode || HelpUtility.DesignMode)
                return;

            if (!_processEvents || Global.Instrument == null)
                return;

            bool current = Global.Instrument.LoginEnabled;
            if (!current)   // we are enabling authentication.
            {
                if (!Global.Instrument.LoginManager.IsUserInRole(User.Role.Administrator, true))
                {
                    MessageBox.Show("Enabling User Authentication requries ability to login as admininstrator", "Sonolab 7", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (Global.Instrument.LoginManager.IsUserLoggedIn)
                        Global.Instrument.LoginManager.Logout();

                    // Cancelling the change leaves the checkbox unchecked, so the
                    // ToggleStateChanged handler does not run.
                    args.Canceled = true;
                }
            }
        }

        /// <summary>
        /// Loads the panel on the UI thread on first use only. Status monitoring is paused during
        /// the load when it is running, and resumed afterwards only if this method paused it.
        /// </summary>
        public void Initialize()
        {
            if (DesignMode || HelpUtility.DesignMode)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new VoidDelegate(Initialize));
                return;
            }

            if (!Initialized)
            {
                bool restartMonitor = Global.Instrument.MonitorInstrumentStatus && !Global.Instrument.PauseMonitorThread;
                if (restartMonitor)
                    Global.Instrument.PauseMonitorThread = true;

                Cursor = Cursors.WaitCursor;
                // Clearing the flag before SetObject stops its control updates from starting
                // connections; it is set true again after loading.
                _processEvents = false;
                SetObject();
                Initialized = true;
                _processEvents = true;
                if (restartMonitor)
                    Global.Instrument.PauseMonitorThread = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Changes go straight to the instrument's degas minimum on-time, and only when a logged-in
        /// user passes the Engineer role check; values set by SettingsConfigurable are skipped
        /// because events are off then.
        /// </summary>
        private void numericUpDownMinTime_ValueChanged(object sender, EventArgs e)
        {
            if (!_processEvents) return;
            bool adminLoggedIn = Global.Instrument.IsUserLoggedIn && Global.Instrument.IsUserInRole(User.Role.Engineer, false);
            if (adminLoggedIn)
                Global.Instrument.DegasPumpMinOnTime = (double)numericUpDownMinTime.Value;
        }

        /// <summary>
        /// Same as the minimum-time handler, for the instrument's degas maximum off-time.
        /// </summary>
        private void numericUpDownMaxTime_ValueChanged(object sender, EventArgs e)
        {
            if (!_processEvents) return;
            bool adminLoggedIn = Global.Instrument.IsUserLoggedIn && Global.Instrument.IsUserInRole(User.Role.Engineer, false);
            if (adminLoggedIn)
                Global.Instrument.DegasPumpMaxOffTime = (double)numericUpDownMaxTime.Value;
        }
    }
}
