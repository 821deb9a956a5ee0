/*
 * Shows and edits instrument identity, power-board calibration, frequency sweep, transducer,
 * watchdog, firmware, plate and motion settings, copies edits back into the shared
 * Global.Instrument object, and writes them to board flash or to a settings file. Initialize (also
 * reached through OnTabClick) fills the panel once through SetObject. SetObject loads the board
 * values, applies the saved settings, enables controls by the user's role and builds the motion
 * editors. Each Has...Changed method compares the controls against Global.Instrument, and each
 * Save or Write...ToFlash path copies control values into it before the instrument writes flash.
 * The _processEvents flag is cleared while controls are filled so change handlers do not push
 * values back to the instrument, and bInTabSelection_ keeps the side list and the tab strip from
 * re-selecting each other. A firmware update disconnects the instrument, runs an external console
 * loader twice and reports the outcome through FirmwareUpdatedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Utilities;
using WelriNia;

namespace TalvoTor
{
    public partial class SystemMaintainPanel : UserControl
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed panel; other code
        /// can reach the panel through it without holding a reference.
        /// </summary>
        public static SystemMaintainPanel Instance = null;

        #region ---- field -----

        /// <summary>
        /// Set by Initialize after the first successful SetObject; while it is true, later
        /// Initialize calls do nothing, so the panel is filled from the instrument once.
        /// </summary>
        public bool Initialized = false;
        #endregion

        /// <summary>
        /// Raised while radTabStrip1_TabSelected moves the list selection, so
        /// radListBox1_SelectedItemChanged returns early instead of selecting the tab again and
        /// looping.
        /// </summary>
        private bool bInTabSelection_ = false;

        /// <summary>
        /// Baseline watchdog value from the last ApplySettings or SaveMaintainSettings;
        /// HasMaintainSettingsChanged compares the spin editor against it.
        /// </summary>
        private int watchdogHaltThreshold_;

        #region protected members
        /// <summary>
        /// The three motion controls are created lazily by UpdateMotionTab and then reused;
        /// SettingsConfigurable and the motion tab Enter and Leave handlers check them for null
        /// before use.
        /// </summary>
        protected WelriNia.MotionParameterEditor _motionParamEdit = null;
        protected WelriNia.MotionJogEditor _motionJogEdit = null;
        protected PlateShuttleControl _shuttleControl = null;
        #endregion // protected members

        #region revision numbers
        /// <summary>
        /// Largest numeric firmware folder name found by InitRevisionsBox;
        /// radButtonStartUpdate_Click compares the chosen revision against it to decide whether to
        /// add the -z option.
        /// </summary>
        private int _highestFirmwareRevisionNumber = 0;
        #endregion // revision numbers

        #region processing events

        /// <summary>
        /// flag to prevent events from being processed (ie when user inputs not requested
        /// </summary>
        private bool _processEvents = true;

        #endregion // processing events

        #region public events

        /// <summary>
        /// notification that the instrument information has changed
        /// </summary>
        public InstrumentInfoChanged InstrumentInfoChangedEvent;
        /// <summary>
        /// for communication of results from firmware download function
        /// </summary>
        public FirmwareUpdated FirmwareUpdatedEvent;

        #endregion // public events

        #region constructor

        public SystemMaintainPanel()
        {
            InitializeComponent();
            // Selects the first side-list entry so the list starts on a defined item before any
            // tab event arrives.
            radListBox1.SelectedIndex = 0;
            radComboBoxInstrumentModel.Items.Clear();
            // Fills the model combo from the capability list but skips the empty entry and the
            // "Disconnected", "Unknown" and "Simulation" pseudo types, so only real unit types can
            // be chosen from the list.
            foreach (string strUnitType in Capabilities.UnitTypes)
            {
                if (strUnitType != "" && strUnitType != "Disconnected" && strUnitType != "Unknown" && strUnitType != "Simulation")
                    radComboBoxInstrumentModel.Items.Add(new RadComboBoxItem(strUnitType));
            }

            Instance = this;

            // The revision list reads folders under the application directory, so it is not built
            // inside the designer.
            if (!DesignMode && !Utilities.HelpUtility.DesignMode)
            {
                // Setup revisions box and retrieve current firmware revision
                //
                InitRevisionsBox();
            }
        }

        #endregion // constructor

        #region properties

        /// <summary>
        /// Expose PlatePanel View to external classes, for use with automatic operation
        /// </summary>
        public PlatePanel PlatePanel { get { return platePanel1; } }

        #endregion // properties

        #region public methods

        /// <summary>
        /// Set user interface according to instrument's capabilities and status
        /// </summary>
        public void SetObject()
        {
            // to prevent some radio button events from firing when value is set
            bool bOldProcessEvents = _processEvents;
            // Suppresses the watchdog and simulate-data change handlers while values are loaded;
            // the previous flag value is restored afterwards rather than true, so a caller such as
            // Initialize that already cleared it keeps events off.
            _processEvents = false;
            // Order matters: board values go in first, ApplySettings then sets the watchdog editor
            // and its baseline, and UpdateMaintainPanel applies permissions and tab visibility to
            // the filled controls.
            SetBoardInfo();
            ApplySettings();
            UpdateMaintainPanel();
            // The motion editors and plate records are built only when the instrument reports
            // motion and has a controller object.
            if (Global.Instrument.Capabilities.HasMotion && Global.Instrument.MotionController != null)
            {
                UpdateMotionTab();
                platePanel1.Instrument = Global.Instrument;
                platePanel1.CreatePlateRecords();
            }
            _processEvents = bOldProcessEvents;
            // Ends on the instrument information tab; the tab-selected handler moves the side list
            // to the matching entry.
            radTabStrip1.SelectedTab = tabItemInstInfo;
        }

        public int GetWatchdogHaltThreshold()
        {
            // The spin editor holds a decimal; casting to int drops any fraction, so 12.9 becomes
            // 12.
            return (int)radSpinEditorWatchdogHaltThreshold.Value;
        }
        /// <summary>
        /// Set board information from instrument's property
        /// </summary>
        private void SetBoardInfo()
        {
            // In the designer there is no instrument to read, so nothing is loaded.
            if (DesignMode || HelpUtility.DesignMode)
                return;

            // SetTransducerInfo runs before SetPowerBoardInfo, and both write the transducer
            // editors, so the lower-bounded values from SetPowerBoardInfo are what stay on screen.
            SetControllerBoardInfo();
            SetTransducerInfo();
            SetPowerBoardInfo();
            SetFrequencySweepingInfo();
        }   /// <summary>
        /// Check if the information of this panel has changed since last save
        /// </summary>
        /// <returns>Yes or No</returns>
        public bool HasPowerBoardInfoChanged()
        {
            // In simulation the power board is reported as unchanged, so no write is offered.
            if (Global.Instrument.SimulateInstrument)
                return false;

            // Any one of the four comparisons is enough; because SetPowerBoardInfo raises small
            // instrument values (for example a transducer frequency of 0 is shown as 400), such an
            // instrument reports a change right after loading.
            bool boardChanged = !radTextBoxPowerBoardSerialNo.Text.Equals(Global.Instrument.PowerBoardSerialNumber);
            bool caliChanged = HasCalibDataChanged();
            bool sweeChanged = HasFrequencySweepingChanged();
            bool tranChanged = HasTransducerInfoChanged();
            return (boardChanged || caliChanged || sweeChanged || tranChanged);
        }
        /// <summary>
        /// write the information to the instrument
        /// </summary>
        public void SavePowerBoardInfo()
        {
            // Copies sweep, transducer and calibration values into Global.Instrument first and
            // then issues a single flash write for all of them.
            SaveFrequencySweepingInfo();
            SaveTransducerInfo();
            SaveCalibData();
            Global.Instrument.WritePowerBoardFlash();
        }
        /// <summary>
        /// Check if the information of this panel has changed since last save
        /// </summary>
        /// <returns>Yes or No</returns>
        public bool HasMaintainSettingsChanged()
        {
            // Compares against the baseline rather than the settings file, so a value edited and
            // then set back reports no change.
            return ((int)radSpinEditorWatchdogHaltThreshold.Value != watchdogHaltThreshold_);
        }
        /// <summary>
        /// save system maintain settings into xml file
        /// </summary>
        public void SaveMaintainSettings()
        {
            // Copies the editor into the settings singleton, persists it, then moves the baseline
            // so HasMaintainSettingsChanged returns false until the next edit.
            RetrieveSettings();
            SystemMaintainSettings.Only.WriteToFile();
            watchdogHaltThreshold_ = SystemMaintainSettings.Only.WatchdogHaltThreshold;

            // Motion parameters and the point list are saved only when the motion tab is the
            // selected tab at the time of saving.
            if (tabItemMotion.IsSelected)
            {
                if (Global.Instrument != null && Global.Instrument.Capabilities.HasMotion)
                {
                    if (Global.Instrument.MotionController != null)
                    {
                        Global.Instrument.MotionController.Save();
                        Global.Instrument.MotionController.SavePointList();
                    }
                }
            }
        }
        /// <summary>
        /// update the information of the panel with the property of instrument
        /// </summary>
        public void UpdateMaintainPanel()
        {
            if (DesignMode || HelpUtility.DesignMode)
                return;

            // This runs after SetControllerBoardInfo in SetObject, so it replaces the blank text
            // that method sets when the port is closed.
            radLabelDegasPumpOnTime.Text = string.Format("{0:F}", Global.Instrument.PumpOnTime);

            // Recomputes which controls are enabled or visible from the current login, role and
            // running mode each time the panel is updated.
            SettingsConfigurable();

            // Display the SystemStatus info
            //
            UpdateSystemStatus();

            // Update Tabs if Motion capabilty has been added (Plates and Motion)
            bool hasMotion = Global.Instrument.Capabilities.HasMotion;
            bool hasDegas = Global.Instrument.Capabilities.RequiresDegas;
            bool hasTempControl = Global.Instrument.Capabilities.RequiresTemperatureControl;

            // Reset Plates and Move Support
            // Check support and if exist toggle visibility
            if (!hasMotion)
            {
                // Each tab is hidden together with its side-list entry, looked up by item name, so
                // the list never offers a page that cannot be shown; the visibility check only
                // assigns when the state actually changes.
                if (tabItemPlates.Visibility == Telerik.WinControls.ElementVisibility.Visible)
                {
                    tabItemPlates.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                    radListBox1.Items["radListBoxItemPlates"].Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                }
                if (tabItemMotion.Visibility == Telerik.WinControls.ElementVisibility.Visible)
                {
                    tabItemMotion.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                    radListBox1.Items["radListBoxItemMotion"].Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                }
            }
            else
            {
                // Restores the plates and motion tabs and their list entries when motion
                // capability appears, for example after the instrument model is changed.
                if (hasMotion)
                {
                    if (tabItemPlates.Visibility == Telerik.WinControls.ElementVisibility.Collapsed)
                    {
                        tabItemPlates.Visibility = Telerik.WinControls.ElementVisibility.Visible;
                        radListBox1.Items["radListBoxItemPlates"].Visibility = Telerik.WinControls.ElementVisibility.Visible;
                    }
                    if (tabItemMotion.Visibility == Telerik.WinControls.ElementVisibility.Collapsed)
                    {
                        tabItemMotion.Visibility = Telerik.WinControls.ElementVisibility.Visible;
                        radListBox1.Items["radListBoxItemMotion"].Visibility = Telerik.WinControls.ElementVisibility.Visible;
                    }
                }
            }

            // Pump serial, pump on-time and its reset button are shown only for instruments that
            // require degassing.
            radLabel6.Visible = hasDegas;
            radTextBoxPumpSerialNumber.Visible = hasDegas;
            radLabel27.Visible = hasDegas;
            radLabelDegasPumpOnTime.Visible = hasDegas;
            radButtonResetDegasPumpOnTime.Visible = hasDegas;
        }
        /// <summary>
        /// Retrieve user setting from the control panel
        /// </summary>
        private void RetrieveSettings()
        {
            // Moves the value from the UI into SystemMaintainSettings.Only; nothing is written to
            // disk here.
            SystemMaintainSettings.Only.WatchdogHaltThreshold = (int)radSpinEditorWatchdogHaltThreshold.Value;
        }
        /// <summary>
        /// apply the settings to the user interface
        /// </summary>
        private void ApplySettings()
        {
            // Loads the saved threshold into the editor and records it as the unchanged baseline.
            radSpinEditorWatchdogHaltThreshold.Value = SystemMaintainSettings.Only.WatchdogHaltThreshold;
            watchdogHaltThreshold_ = SystemMaintainSettings.Only.WatchdogHaltThreshold;
        }

        #endregion public methods

        #region event handlers

        private void radButtonSaveSettings_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonSaveSettings_Click));
            else
            {
                // Persists the watchdog setting, and the motion data when the motion tab is
                // selected, before confirming to the user.
                SaveMaintainSettings();
                MessageBox.Show("Successfully save the maintenance settings.", "SonoLab 7");
            }
        }

        private void radButtonDiscardChanges_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonDiscardChanges_Click));
            else
            {
                if (sender is RadButton)
                {
                    // Copies the current editor value into the settings singleton.
                    RetrieveSettings();
                }
            }
        }

        private void radButtonRestoreDefaults_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonRestoreDefaults_Click));
            else
            {
                if (sender is RadButton)
                {
                    // Resets the singleton to defaults, shows them in the editor and baseline, and
                    // writes the file right away, so restoring defaults needs no separate save.
                    SystemMaintainSettings.Only.SetDefaultValues();
                    ApplySettings();
                    SystemMaintainSettings.Only.WriteToFile();
                }
            }
        }

        #endregion

        #region private helper methods

        protected bool IsServiceSettable
        {
            get
            {
                // Gives false whenever login is disabled or the instrument is not idle, whatever
                // the user's role.
                if (!Global.Instrument.LoginEnabled || Global.Instrument.RunningMode!= RunningMode.Idle)
                {
                    return false;
                }

                // Otherwise true only for a connected instrument and a user in the Maintain role.
                return (Global.Instrument.InstrumentMode == InstrumentModeOption.Connect)
                    && Global.Instrument.IsUserInRole(Utilities.User.Role.Maintain, false);
            }
        }

        /// <summary>
        /// set all the controls in system maintain to be configurable or not
        /// </summary>
        private void SettingsConfigurable()
        {
            bool userCanEditSystemSetting;
            bool userCanEditBoardInfo;
            bool userCanCalibrate;
            bool userCanUpdateFirmware;
            // While login is disabled or a run is in progress all four editing rights are
            // withheld, which disables most editors.
            if (!Global.Instrument.LoginEnabled || Global.Instrument.RunningMode != RunningMode.Idle)
            {
                userCanEditSystemSetting = false;
                userCanEditBoardInfo = false;
                userCanCalibrate = false;
                userCanUpdateFirmware = false;
            }
            else
            {
                // Each right maps to one role: Administrator edits system settings, Maintain edits
                // board information, Manufacturer calibrates and Service updates firmware.
                userCanEditSystemSetting = Global.Instrument.IsUserInRole(Utilities.User.Role.Administrator, false);
                userCanEditBoardInfo = Global.Instrument.IsUserInRole(Utilities.User.Role.Maintain, false);
                userCanCalibrate = Global.Instrument.IsUserInRole(Utilities.User.Role.Manufacturer, false);
                userCanUpdateFirmware = Global.Instrument.IsUserInRole(Utilities.User.Role.Service, false);
            }
            // Debug rights depend only on being logged in with the Debug role, not on running
            // mode, so debug controls stay visible during a run.
            bool userCanDebug = Global.Instrument.IsUserLoggedIn && Global.Instrument.IsUserInRole(Utilities.User.Role.Debug,false);

            // General Settings
            //
            radComboBoxInstrumentModel.Enabled = userCanEditSystemSetting || Global.Instrument.SimulateInstrument;
            // A Debug user gets an editable combo and can type any model text; everyone else is
            // limited to the listed unit types.
            radComboBoxInstrumentModel.DropDownStyle = userCanDebug?RadDropDownStyle.DropDown:RadDropDownStyle.DropDownList;
            radTextBoxInstrumentSerialNumber.Enabled = userCanEditBoardInfo;
            radTextBoxPumpSerialNumber.Enabled = userCanEditBoardInfo;
            radTextBoxRFControllerBoardSerialNo.Enabled = false;
            radButtonResetDegasPumpOnTime.Enabled = userCanEditBoardInfo;
            // In simulation the serial-number write button stays enabled even without
            // board-editing rights.
            radButtonWriteSerialNumberToFlash.Enabled = userCanEditBoardInfo || Global.Instrument.SimulateInstrument;

            radTextBoxRFControllerBoardSerialNo.Enabled = userCanEditSystemSetting;

            radLabelDegasPumpOnTime.Enabled = false;

            // Controller RF Power Board Settings
            //

            checkBoxSimulateRuntimeData.Visible = userCanDebug;
            // Both status-flag panels filled by UpdateSystemStatus are shown only to Debug users.
            panelStatus.Visible = userCanDebug;
            panelStatus2.Visible = userCanDebug;
            labelInfo.Visible = userCanDebug;

            // Power RF Power Board Settings
            //
            radTextBoxPowerBoardSerialNo.Enabled = false;
            // The calibration grid cannot be edited in place; its rows change only by loading a
            // file or reading the instrument.
            gvCalibrationData.Enabled = false;
            radButtonLoadFromFile.Enabled = userCanEditBoardInfo;
            radButtonSaveToFile.Enabled = userCanEditBoardInfo;

            // Frequency ranges
            //
            radSpinEditorFrequencySweepingPeriod.Enabled = userCanDebug;
            radSpinEditorFrequencySweepingExcursion.Enabled = userCanDebug;
            // The watchdog threshold and sweep settings can be edited only by Debug users; a
            // watchdog edit goes to the instrument at once through the ValueChanged handler.
            radSpinEditorWatchdogHaltThreshold.Enabled = userCanDebug;
            radCheckBoxSafeFrequencySweeping.Enabled = userCanDebug;
            radButtonWriteFrequencySweepingToFlash.Enabled = userCanDebug;

            // Transducer settings
            //
            radComboBoxTransducerModel.Enabled = userCanEditBoardInfo;
            radTextBoxTransducerSerialNumber.Enabled = userCanEditBoardInfo;
            radSpinEditorTransducerCenterFrequency.Enabled = userCanEditBoardInfo;
            radSpinEditorImpedance.Enabled = userCanEditBoardInfo;
            // Calibration impedance needs the Administrator right, unlike the other transducer
            // fields.
            radSpinEditorCalibImpedance.Enabled = userCanEditSystemSetting;
            radSpinEditorAcousticEfficiency.Enabled = userCanEditBoardInfo;
            radButtonResetTransducerOnTime.Enabled = userCanEditBoardInfo;
            radButtonWriteTransducerInfoToFlash.Enabled = userCanEditBoardInfo;

            // Settings Controls
            //
            radButtonRestoreDefaults.Enabled = userCanEditBoardInfo;
            radButtonDiscardChanges.Enabled = userCanEditBoardInfo;
            // Saving maintenance settings is also allowed in simulation.
            radButtonSaveSettings.Enabled = userCanEditBoardInfo || Global.Instrument.SimulateInstrument;

            // Updating Firmware
            //
            labelCurrentRevisionNumber.Visible = userCanCalibrate ? true : userCanEditBoardInfo;
            labelCurrentRevision.Visible = userCanCalibrate ? true : userCanEditBoardInfo;
            labelUpdateRevision.Visible = userCanCalibrate ? true : userCanEditBoardInfo;
            comboBoxRevisions.Visible = userCanCalibrate ? true : userCanEditBoardInfo;
            radButtonStartUpdate.Enabled = userCanUpdateFirmware &&!Global.Instrument.SimulateInstrument;

            // Motion
            
            if (Global.Instrument.Capabilities.HasMotion && Global.Instrument.MotionController != null)
            {
                // Motion editors may not exist yet if UpdateMotionTab has not run, hence the null
                // checks.
                if (_motionParamEdit!=null)
                    _motionParamEdit.EditEnabled = userCanEditBoardInfo;
                if (_motionJogEdit!=null)
                    _motionJogEdit.EditEnabled = userCanEditBoardInfo;
                if (_shuttleControl != null)
                    _shuttleControl.EnableShuttleCommands(userCanCalibrate);

                // plates
                platePanel1.UpdateUI();

            }

        }



        #endregion

        #region handle system maintain control panel events

        private void radListBox1_SelectedItemChanged(object sender, Telerik.WinControls.UI.UIElements.ListBox.RadListBoxSelectionChangeEventArgs e)
        {
            // Set while the tab strip is moving the list selection; returning here stops the list
            // and tab strip from selecting each other repeatedly.
            if (bInTabSelection_)
                return;

            if (this.InvokeRequired)
                BeginInvoke(new SelectedItemChangedDelegate(radListBox1_SelectedItemChanged));
            else
            {
                // Maps each side-list entry to its tab by identity; an unmatched item changes
                // nothing.
                if (e.SelectedItem.Equals(radListBoxItemInstInfo))
                    radTabStrip1.SelectItem(tabItemInstInfo);
                else if (e.SelectedItem.Equals(radListBoxItemRFPowerBoard))
                    radTabStrip1.SelectItem(tabItemPowerBoard);
                else if (e.SelectedItem.Equals(radListBoxItemFreqSweep))
                    radTabStrip1.SelectItem(tabItemFreqSweep);
                else if (e.SelectedItem.Equals(radListBoxItemTransducer))
                    radTabStrip1.SelectItem(tabItemTransducer);
                else if (e.SelectedItem.Equals(radListBoxItemFirmwareUpdate))
                    radTabStrip1.SelectItem(tabItemFirmwareUpdate);
                else if (e.SelectedItem.Equals(radListBoxItemPlates))
                    radTabStrip1.SelectItem(tabItemPlates);
                else if (e.SelectedItem.Equals(radListBoxItemMotion))
                    radTabStrip1.SelectItem(tabItemMotion);
            }
        }

        private void radTabStrip1_TabSelected(object sender, Telerik.WinControls.UI.TabEventArgs args)
        {
            if (this.InvokeRequired)
                BeginInvoke(new TabSelectedDelegate(radTabStrip1_TabSelected));
            else
            {
                // The flag brackets the list update so the list's own selection handler ignores
                // the change this causes.
                bInTabSelection_ = true;
                if (args.TabItem.Equals(tabItemInstInfo))
                    radListBox1.SelectedItem = radListBoxItemInstInfo;
                else if (args.TabItem.Equals(tabItemPowerBoard))
                    radListBox1.SelectedItem = radListBoxItemRFPowerBoard;
                else if (args.TabItem.Equals(tabItemFreqSweep))
                    radListBox1.SelectedItem = radListBoxItemFreqSweep;
                else if (args.TabItem.Equals(tabItemTransducer))
                    radListBox1.SelectedItem = radListBoxItemTransducer;
                else if (args.TabItem.Equals(tabItemFirmwareUpdate))
                    radListBox1.SelectedItem = radListBoxItemFirmwareUpdate;
                else if (args.TabItem.Equals(tabItemPlates))
                    radListBox1.SelectedItem = radListBoxItemPlates;
                else if (args.TabItem.Equals(tabItemMotion))
                    radListBox1.SelectedItem = radListBoxItemMotion;
                bInTabSelection_ = false;
            }
        }

        #endregion

        #region frequency sweeping panel handlers

        /// <summary>
        /// Set frequency sweeping information panel with values read from instrument
        /// </summary>
        private void SetFrequencySweepingInfo()
        {
            // Instrument doubles are converted to decimal for the spin editors through
            // Global.ClampSpinEditorValue.
            Global.ClampSpinEditorValue(ref radSpinEditorFrequencySweepingPeriod, (decimal)Global.Instrument.FrequencySweepPeriod);
            Global.ClampSpinEditorValue(ref radSpinEditorFrequencySweepingExcursion, (decimal)Global.Instrument.FrequencySweepExcursion);
        }
        /// <summary>
        /// check if the frequency sweeping settings changed
        /// </summary>
        /// <returns>yes or no</returns>
        private bool HasFrequencySweepingChanged()
        {
            // Exact double comparison after a decimal round trip.
            bool excusrionChanged = Global.Instrument.FrequencySweepExcursion != (double)radSpinEditorFrequencySweepingExcursion.Value;
            bool periodChanged = Global.Instrument.FrequencySweepPeriod != (double)radSpinEditorFrequencySweepingPeriod.Value;
            return (excusrionChanged || periodChanged);
        }
        /// <summary>
        /// Save frequency sweeping setting
        /// </summary>
        private void SaveFrequencySweepingInfo()
        {
            // Writes the editor values into Global.Instrument only; the flash is written by the
            // caller.
            Global.Instrument.FrequencySweepPeriod = (double)radSpinEditorFrequencySweepingPeriod.Value;
            Global.Instrument.FrequencySweepExcursion = (double)radSpinEditorFrequencySweepingExcursion.Value;
        }
        /// <summary>
        /// Write frequency sweeping setting to the instrument
        /// </summary>
        /// <param name="sender">Button Write frequency sweeping data to Flash</param>
        /// <param name="e">State object</param>
        private void radButtonWriteFrequencySweepingToFlash_Click(object sender, EventArgs e)
        {
            SaveFrequencySweepingInfo();
            // Flash write of the power board, which also carries the transducer and calibration
            // values already held in Global.Instrument.
            Global.Instrument.WritePowerBoardFlash();
            MessageBox.Show("Successfully save the frequency sweeping configuration data", "SonoLab 7");
            if (InstrumentInfoChangedEvent != null)
            {
                // BeginInvoke queues the notification on the control's thread, so listeners run
                // after this handler and its message box have returned.
                BeginInvoke(InstrumentInfoChangedEvent);
            }
        }
        #endregion

        #region transducer handlers

        /// <summary>
        /// Set transducer information panel with values read from instrument
        /// </summary>
        private void SetTransducerInfo()
        {
            // The transducer frequency is shown divided by 1000; for example 500000 on the
            // instrument displays as 500. HasTransducerInfoChanged and SaveTransducerInfo multiply
            // by 1000 to compare and store.
            Global.ClampSpinEditorValue(ref radSpinEditorTransducerCenterFrequency, (decimal)(Global.Instrument.TransducerFrequency / 1000.0));
            Global.ClampSpinEditorValue(ref radSpinEditorImpedance, (decimal)Global.Instrument.TransducerImpedance);
            Global.ClampSpinEditorValue(ref radSpinEditorCalibImpedance, (decimal)Global.Instrument.CalibrationImpedance);
            Global.ClampSpinEditorValue(ref radSpinEditorAcousticEfficiency, Convert.ToDecimal(Global.Instrument.AcousticEfficiency));

            // Model and serial go in as text, so a model absent from the combo list still shows.
            radComboBoxTransducerModel.Text = Global.Instrument.TransducerModel;
            radTextBoxTransducerSerialNumber.Text = Global.Instrument.TransducerSerialNumber;
            // On-time is shown with the fixed-point "F" format, two decimals under the usual
            // culture settings.
            radLabelTransducerOnTime.Text = string.Format("{0:F}", Global.Instrument.TransducerOnTime);

        }

        /// <summary>
        /// Check if the information of this panel has changed since last save
        /// </summary>
        /// <returns>Yes or No</returns>
        private bool HasTransducerInfoChanged()
        {
            // In simulation the transducer is reported as unchanged.
            if (Global.Instrument.SimulateInstrument)
                return false;

            // The displayed value is scaled back by 1000 before comparing, so 500 on screen
            // matches 500000 on the instrument.
            bool transducerFrequencyChanged = Global.Instrument.TransducerFrequency != ((double)radSpinEditorTransducerCenterFrequency.Value * 1000);
            bool impedanceChanged = Global.Instrument.TransducerImpedance != (double)radSpinEditorImpedance.Value;
            bool calibImpedancChanged = Global.Instrument.CalibrationImpedance != (double)radSpinEditorCalibImpedance.Value;
            bool factoryGainChanged = Global.Instrument.AcousticEfficiency != (double)radSpinEditorAcousticEfficiency.Value;
            // String Equals comparisons; a null model or serial on the instrument would throw
            // here.
            bool modelChanged = !Global.Instrument.TransducerModel.Equals(radComboBoxTransducerModel.Text);
            bool serialNumberChanged = !Global.Instrument.TransducerSerialNumber.Equals(radTextBoxTransducerSerialNumber.Text);

            return (transducerFrequencyChanged || impedanceChanged || calibImpedancChanged || factoryGainChanged || serialNumberChanged || modelChanged);
        }

        /// <summary>
        /// Save transducer information in system maintain panel
        /// </summary>
        private void SaveTransducerInfo()
        {
            // Get capabilities
            //
            bool userCanCalibrate = false;
            bool userCanEditSystemSettings = false;
            // Rights are recomputed here instead of reusing SettingsConfigurable: with login
            // enabled, a connected instrument and idle running mode, Maintain users may store
            // model, serial, frequency, impedance and efficiency, and Administrator users the
            // calibration impedance.
            if (Global.Instrument.LoginEnabled)
            {
                if (Global.Instrument.InstrumentMode == InstrumentModeOption.Connect
                    && Global.Instrument.RunningMode == RunningMode.Idle)
                {
                    userCanCalibrate = Global.Instrument.IsUserInRole(Utilities.User.Role.Administrator, false);
                    userCanEditSystemSettings = Global.Instrument.IsUserInRole(Utilities.User.Role.Maintain, false);
                }
            }

            // With login disabled, not connected or not idle, nothing is copied, and the later
            // flash write sends the values already in Global.Instrument.
            if (userCanEditSystemSettings)
            {
                Global.Instrument.TransducerModel = radComboBoxTransducerModel.Text;
                Global.Instrument.TransducerSerialNumber = radTextBoxTransducerSerialNumber.Text;
                // Reverses the display scaling: an editor value of 500 is stored as 500000.
                Global.Instrument.TransducerFrequency = (double)radSpinEditorTransducerCenterFrequency.Value * 1000;
                Global.Instrument.TransducerImpedance = (double)radSpinEditorImpedance.Value;
                Global.Instrument.AcousticEfficiency = (double)radSpinEditorAcousticEfficiency.Value;
            }

            if (userCanCalibrate)
            {
                Global.Instrument.CalibrationImpedance = (double)radSpinEditorCalibImpedance.Value;
            }
        }

        /// <summary>
        /// Write transducer information to instrument power board flash
        /// </summary>
        /// <param name="sender">The sender of button write transducer info to Flash</param>
        /// <param name="e">State object</param>
        private void radButtonWriteTransducerInfoToFlash_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonWriteTransducerInfoToFlash_Click));
            else
            {
                SaveTransducerInfo();
                // Writes the whole power-board flash block after copying the transducer fields.
                Global.Instrument.WritePowerBoardFlash();
                MessageBox.Show("Successfully save the transducer configuration data", "SonoLab 7");
                if (InstrumentInfoChangedEvent != null)
                {
                    BeginInvoke(InstrumentInfoChangedEvent);
                }
            }
        }

        private void radButtonResetTransducerOnTime_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonResetTransducerOnTime_Click));
            else
            {
                Cursor = Cursors.WaitCursor;
                // Resets the counter on the instrument and then reads back the value to display,
                // rather than assuming it is zero.
                Global.Instrument.ResetTransducerOnTime();
                radLabelTransducerOnTime.Text = string.Format("{0:F}", Global.Instrument.TransducerOnTime);
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region RF power controller panel handlers

        /// <summary>
        /// Check if the information of this panel has changed since last save
        /// </summary>
        /// <returns>Yes or No</returns>
        public bool HasControllerBoardInfoChanged()
        {
            // Compares the four identity fields shown on the instrument information tab with the
            // instrument's current values.
            bool modelChanged = !radComboBoxInstrumentModel.Text.Equals(Global.Instrument.InstrumentModel);
            bool serialNumberChanged = !radTextBoxInstrumentSerialNumber.Text.Equals(Global.Instrument.InstrumentSerialNumber);
            bool degasPumpSerialNumberChanged = !radTextBoxPumpSerialNumber.Text.Equals(Global.Instrument.DegasPumpSerialNumber);
            bool rfControllerSerialNoChanged = !radTextBoxRFControllerBoardSerialNo.Text.Equals(Global.Instrument.ControllerBoardSerialNumber);
            return modelChanged || serialNumberChanged || degasPumpSerialNumberChanged || rfControllerSerialNoChanged;
        }
        /// <summary>
        /// write the information on the panel to the instrument
        /// </summary>
        public bool SaveControllerBoardInfo()
        {
            // The old model is read here but not used afterwards; the caller keeps its own copy to
            // detect model changes.
            string strInstrumentModelOld = Global.Instrument.InstrumentModel;
            string strInstrumentModelNew = radComboBoxInstrumentModel.Text;
            string strInstrumentSerialNumberNew = radTextBoxInstrumentSerialNumber.Text;
            string strDegasPumpSerialNumberNew = radTextBoxPumpSerialNumber.Text;
            string strControllerBoardSerialNumberNew = radTextBoxRFControllerBoardSerialNo.Text;
            bool modelChanged = (Global.Instrument.InstrumentModel.CompareTo(strInstrumentModelNew) != 0);
            bool serialNumberChanged = (Global.Instrument.InstrumentSerialNumber.CompareTo(strInstrumentSerialNumberNew) != 0);
            bool degasPumpSerialNumberChanged = (Global.Instrument.DegasPumpSerialNumber.CompareTo(strDegasPumpSerialNumberNew) != 0);
            bool rfControllerSerialNoChanged = (Global.Instrument.ControllerBoardSerialNumber.CompareTo(strControllerBoardSerialNumberNew) != 0);

            bool instrumentInformationChanged = modelChanged || serialNumberChanged || degasPumpSerialNumberChanged || rfControllerSerialNoChanged;

            // Returns false when nothing differs, so the caller shows no success message and skips
            // the flash write.
            if (!instrumentInformationChanged) return false;

            // An exception while storing or saving the configuration is shown to the user, and the
            // method still goes on to the flash write.
            try
            {
                Global.Instrument.InstrumentModel = strInstrumentModelNew;
                Global.Instrument.InstrumentSerialNumber = strInstrumentSerialNumberNew;
                Global.Instrument.DegasPumpSerialNumber = strDegasPumpSerialNumberNew;
                Global.Instrument.ControllerBoardSerialNumber = strControllerBoardSerialNumberNew;
                Global.Instrument.SaveConfiguration();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Sonolab 7");
            }

            // In simulation there is no board flash, so saving the configuration counts as
            // success.
            if (Global.Instrument.SimulateInstrument)
                return true;

            // Up to 10 write attempts with a 100 ms pause after each failure: the counter goes 10,
            // 9 and so on, and the loop stops when the pre-decrement reaches 0 after the tenth
            // failure, which then also returns false.
            int retryWriteFlash = 10;
            bool writeSuccessfully = false;
            do
            {
                writeSuccessfully = Global.Instrument.WriteControllerBoardFlash();
                if (!writeSuccessfully)
                    System.Threading.Thread.Sleep(100);
            } while (!writeSuccessfully && --retryWriteFlash > 0);

            return writeSuccessfully;
        }
        /// <summary>
        /// Set controller board information panel with values read from instrument
        /// </summary>
        private void SetControllerBoardInfo()
        {
            if (Global.Instrument != null)
            {
                // The power-board firmware revision is shown on the firmware update tab as the
                // current revision.
                labelCurrentRevisionNumber.Text = Global.Instrument.PowerBoardFirmwareRevision;
                radComboBoxInstrumentModel.Text = Global.Instrument.InstrumentModel;
                radTextBoxInstrumentSerialNumber.Text = Global.Instrument.InstrumentSerialNumber;

                radTextBoxPumpSerialNumber.Text = Global.Instrument.DegasPumpSerialNumber;
                radTextBoxRFControllerBoardSerialNo.Text = Global.Instrument.ControllerBoardSerialNumber;
                // Pump on-time is read only when the communication port is open; otherwise the
                // label is blanked.
                if (Global.Instrument.CommPortIsOpen)
                    radLabelDegasPumpOnTime.Text = Global.Instrument.PumpOnTime.ToString("F");
                else
                    radLabelDegasPumpOnTime.Text = "";
            }
        }

        private void radButtonResetDegasPumpOnTime_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonResetDegasPumpOnTime_Click));
            else
            {
                // Resets on the instrument, then shows the value read back.
                Global.Instrument.ResetPumpOnTime();
                radLabelDegasPumpOnTime.Text = Global.Instrument.PumpOnTime.ToString("F");
            }
        }
        /// <summary>
        /// write the information on the panel to the flash memory of the instrument
        /// </summary>
        /// <param name="sender">button write degas pump serial number to Flash</param>
        /// <param name="e">state object</param>
        private void radButtonWriteSerialNumberToFlash_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonWriteSerialNumberToFlash_Click));
            else
            {
                // Kept before the save because SaveControllerBoardInfo overwrites InstrumentModel,
                // and a model change needs a reconnect.
                string strInstrumentModelOld = Global.Instrument.InstrumentModel;
                if (SaveControllerBoardInfo())
                {
                    MessageBox.Show("Successfully saved the controller board configuration data", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // A changed model on a live instrument forces Disconnect then Connect, so
                    // capabilities are read again for the new model.
                    if (Global.Instrument.InstrumentModel.CompareTo(strInstrumentModelOld) != 0)
                    {
                        if (Global.Instrument.Connected)
                        {
                            Global.Instrument.Disconnect();
                            Global.Instrument.Connect();
                        }
                        else if (Global.Instrument.SimulateInstrument)
                        {
                            // In simulation there is no connection to renew, so motion resources
                            // are released and capabilities reset directly before listeners are
                            // told, synchronously here.
                            if (Global.Instrument.Capabilities.HasMotion) Global.Instrument.MotionCleanup();
                            Global.Instrument.ResetInstrumentCapabilities();
                            if (InstrumentInfoChangedEvent != null) InstrumentInfoChangedEvent();
                        }
                    }
                    else
                    {
                        // Same model: listeners are notified synchronously that identity fields
                        // changed.
                        if (InstrumentInfoChangedEvent != null) InstrumentInfoChangedEvent();
                    }
                }
            }
        }

        public void ResetUpdateStatus(bool isConnected)
        {
            // Replaces the output box text according to whether the instrument could be
            // reconnected after the update.
            if (isConnected)
                richTextBoxOutput.Text = "Successfully updated firmware and the instrument has been reconnected.\n";
            else
                richTextBoxOutput.Text = "The instrument can not be reconnected. Please try to connect from System Setting panel or repeat the firmware updating process.\n";
        }

        #endregion


        #region revision number methods

        public void InitRevisionsBox()
        {
            // Revision folders are looked for in a Firmware folder beside the application's
            // startup folder, in its parent directory.
            DirectoryInfo appInfo = new DirectoryInfo(Application.StartupPath);
            if (!appInfo.Exists) return;
            DirectoryInfo appParent = appInfo.Parent;

            string revisionFolder = appParent.FullName + @"\Firmware\";

            DirectoryInfo dirInfo = new DirectoryInfo(revisionFolder);
            // No Firmware folder leaves the revision list empty.
            if (!dirInfo.Exists) return;

            DirectoryInfo[] revisions = dirInfo.GetDirectories();

            if (revisions != null && revisions.Length > 0)
            {
                int revisionNumber = _highestFirmwareRevisionNumber;
                foreach (DirectoryInfo subDir in revisions)
                {
                    // Only folders with integer names become revisions; for subfolders "2", "10"
                    // and "beta", items "2" and "10" are added, "beta" is skipped and the highest
                    // becomes 10.
                    if (int.TryParse(subDir.Name, out revisionNumber))
                    {
                        if (revisionNumber > _highestFirmwareRevisionNumber)
                            _highestFirmwareRevisionNumber = revisionNumber;

                        // Items are added in the order GetDirectories returns them, which is not a
                        // numeric sort.
                        comboBoxRevisions.Items.Add(subDir.Name);
                    }
                }
                // Preselects the last item added.
                if (comboBoxRevisions.Items.Count > 0)
                    comboBoxRevisions.SelectedIndex = comboBoxRevisions.Items.Count - 1;
            }
        }

        #endregion // revision number methods

        #region firmware update methods

        private void radButtonStartUpdate_Click(object sender, EventArgs e)
        {
            // Without a connected instrument the click is ignored, so the port name below is
            // known.
            if (Global.Instrument == null || !Global.Instrument.Connected)
                return;
            richTextBoxOutput.Text = "";
            radButtonStartUpdate.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;

            // The port name is read before disconnecting because it is passed to the external
            // loader through -p.
            string firmwareUpdatePath = Global.Instrument.ComPort;
            Global.Instrument.Disconnect();

            string updateProgramPath = string.Format(@"{0}\SerialBootLoadConsoleApp.exe", Application.StartupPath);
            string binDownloadPath = Application.StartupPath + @"\Firmware\";

            // The chosen folder name is passed to the loader as the revision with -v.
            string rev = comboBoxRevisions.SelectedItem.ToString();

            // Check if this is a zero revision download, it that case we need to provide the -z trigger
            int revisionInt = _highestFirmwareRevisionNumber;
            // The first run passes -c and the second run below passes -r; the output messages call
            // these the controller board and power board stages.
            string argument = string.Format("-n -p {0} -c -v {1}", firmwareUpdatePath, rev);
            if (int.TryParse(rev, out revisionInt))
            {
                // Example: with folders 3, 5 and 7 the highest is 7, so choosing "5" adds " -z"
                // and choosing "7" does not.
                if (revisionInt < _highestFirmwareRevisionNumber)
                    argument += " -z";
            }

            HelpUtility.AppendText(richTextBoxOutput, "Start updating the controller board firmware. Please wait...\n");
            // Lets the text box repaint before the UI thread blocks waiting for the loader to
            // exit.
            Application.DoEvents();
            int exitCode = HelpUtility.StartProcessAndWaitExit(updateProgramPath, argument, false, -1);
            // The second stage runs only when the first exited with code 0; otherwise exitCode
            // stays non-zero and the failure message is shown.
            if (exitCode == 0)
            {
                HelpUtility.AppendText(richTextBoxOutput, "Successfully updated the controller board firmware.\n");
                Application.DoEvents();
                // Two-second pause between the two loader runs.
                System.Threading.Thread.Sleep(2000);

                argument = string.Format("-n -p {0} -r -v {1}", firmwareUpdatePath, rev);

                // Check if this is a zero revision download, it that case we need to provide the -z trigger
                if (int.TryParse(rev, out revisionInt))
                {
                    if (revisionInt < _highestFirmwareRevisionNumber)
                        argument += " -z";
                }

                HelpUtility.AppendText(richTextBoxOutput, "Start updating the power board firmware. Please wait...\n");
                Application.DoEvents();
                exitCode = HelpUtility.StartProcessAndWaitExit(updateProgramPath, argument, false, -1);
            }

            // Reports success only when the last run exited with code 0.
            if (exitCode == 0)
                HelpUtility.AppendText(richTextBoxOutput, "Finish updating the power board firmware. SonoLab is Reconnecting to the instrument...\n");
            else
                HelpUtility.AppendText(richTextBoxOutput, "Updating firmware failed. SonoLab is disconnected from the instrument.\n");


            Application.DoEvents();

            Cursor.Current = Cursors.Default;
            // The button is enabled again whatever the outcome.
            radButtonStartUpdate.Enabled = true;

            // Alert the system that the firmware update has been completed, so the instrument can be reconnected
            //
            if (FirmwareUpdatedEvent!=null)
                FirmwareUpdatedEvent(exitCode == 0);
        }

        #endregion // firmware update methods

        #region Power RF panel handlers

        /// <summary>
        /// Check if the Calibration Gain has been changed
        /// </summary>
        /// <returns>Yes or No</returns>
        private bool HasCalibDataChanged()
        {
            // Reads the grid as it stands, so rows loaded from a file count as changes until
            // written.
            List<CalibStruct> output = RetrieveCalibrationData();
            // A different row count is a change; otherwise rows are compared pairwise in order
            // with the != of CalibStruct.
            if (output.Count != Global.Instrument.CalibData.Count)
                return true;

            for (int i = 0; i < Global.Instrument.CalibData.Count; ++i)
            {
                if (Global.Instrument.CalibData[i] != output[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Set the power board information panel with values read from instrument
        /// </summary>
        private void SetPowerBoardInfo()
        {
            // Also sets model and serial, which SetControllerBoardInfo already set from the same
            // properties.
            radTextBoxPowerBoardSerialNo.Text = Global.Instrument.PowerBoardSerialNumber;
            radComboBoxInstrumentModel.Text = Global.Instrument.InstrumentModel;
            radTextBoxInstrumentSerialNumber.Text = Global.Instrument.InstrumentSerialNumber;

            // Lower bounds for display: frequency is at least 400000 before dividing by 1000, so 0
            // shows as 400; impedances show at least 30 and efficiency at least 0.
            radSpinEditorTransducerCenterFrequency.Value = (decimal)(Math.Max(400000, Global.Instrument.TransducerFrequency) / 1000);
            radSpinEditorImpedance.Value = (decimal)Math.Max(30, Global.Instrument.TransducerImpedance);
            radSpinEditorCalibImpedance.Value = (decimal)Math.Max(30, Global.Instrument.CalibrationImpedance);
            radSpinEditorAcousticEfficiency.Value = (decimal)Math.Max(0, Global.Instrument.AcousticEfficiency);
            // Refills the calibration grid, reading from the instrument when connected.
            SetCalibrationData();
        }

        /// <summary>
        /// Write the information to flash of power board
        /// </summary>
        /// <param name="sender">The button write to Flash</param>
        /// <param name="e">State object</param>
        private void radButtonWritePowerBoardDataToFLash_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new ClickDelegate(radButtonWritePowerBoardDataToFLash_Click));
            else
            {
                // The power board serial is copied from its text box here, together with the
                // grid's calibration rows, before one flash write.
                Global.Instrument.PowerBoardSerialNumber = radTextBoxPowerBoardSerialNo.Text;
                SaveCalibData();
                Global.Instrument.WritePowerBoardFlash();
                MessageBox.Show("Successfully save the power board configuration data", "SonoLab 7");
                if (InstrumentInfoChangedEvent != null)
                {
                    // Listeners are notified asynchronously, after the message box closes.
                    BeginInvoke(InstrumentInfoChangedEvent);
                }
            }
        }

        private void radButtonLoadFromFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".csv";
            openFileDialog.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;
                string strMessage;
                List<RawDataInfo> rawDataInfo;
                BoardSettings bs;
                // An empty result string means the file loaded; any other text is an error message
                // shown to the user.
                string strResult = PowerBoardSettings.LoadCalibrationDataFromFile(fileName, out strMessage, out rawDataInfo, out bs);
                if (strResult != string.Empty)
                {
                    MessageBox.Show(strResult, "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // On success the grid is replaced by the file's calibration rows; gain and
                    // offset go in as strings, which RetrieveCalibrationData parses back.
                    gvCalibrationData.Rows.Clear();
                    for (int i = 0; i < bs.CalibData.Count; ++i)
                    {
                        CalibStruct data = bs.CalibData[i];
                        gvCalibrationData.Rows.Add(new object[] { data.Title, data.Gain.ToString(), data.Offset.ToString() });
                    }
                }
            }
        }

        private void radButtonSaveToFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".csv";
            saveFileDialog.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = saveFileDialog.FileName;
                // Builds the file record from the current editors and grid; frequency is stored as
                // the displayed value (for example 500), cast to int.
                BoardSettings bs = new BoardSettings();
                bs.CalibData = new List<CalibStruct>();
                bs.UnitType = radComboBoxInstrumentModel.Text;
                bs.SerialNumber = radTextBoxInstrumentSerialNumber.Text;
                // The (int) casts drop decimals, so 45.7 ohms is written as 45.
                bs.TransducerFrequency = (int)radSpinEditorTransducerCenterFrequency.Value;
                bs.TransducerImpedance = (int)radSpinEditorImpedance.Value;
                bs.CalibrationImpedance = (int)radSpinEditorCalibImpedance.Value;
                bs.AcousticEfficiency = (double)radSpinEditorAcousticEfficiency.Value;
                bs.CalibData = RetrieveCalibrationData();

                string strMessage = PowerBoardSettings.SaveCalibrationDataToFile(
                    fileName, " ", new List<RawDataInfo>(), bs);
                // An empty or null message means the file was written.
                if (!string.IsNullOrEmpty(strMessage))
                    MessageBox.Show(string.Format("Failed to save the calibration data into {0}: {1}", fileName, strMessage),
                        "sonolab", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show("Successfully save the calibration data into " + fileName,
                        "SonoLab 7");
            }
        }
        /// <summary>
        /// set the calibration data with values read from the instrument
        /// </summary>
        private void SetCalibrationData()
        {
            // The grid is cleared first, so with no connected instrument it stays empty.
            gvCalibrationData.Rows.Clear();
            if (Global.Instrument != null && Global.Instrument.Connected)
            {
                // Re-reads calibration from the instrument before filling rows, so the grid
                // matches the board rather than a cached list.
                Global.Instrument.ReadCalibrationData();
                foreach (CalibStruct data in Global.Instrument.CalibData)
                    gvCalibrationData.Rows.Add(
                        new object[] { data.Title, data.Gain, data.Offset });
            }
        }
        /// <summary>
        /// Save calibration data in system maintain panel to the instrument object
        /// </summary>
        private void SaveCalibData()
        {
            // Replaces the instrument's whole calibration list with the grid rows.
            List<CalibStruct> output = RetrieveCalibrationData();
            if (Global.Instrument != null)
                Global.Instrument.CalibData = output;
        }
        /// <summary>
        /// Retrieve calibration data from the control panel
        /// </summary>
        /// <returns>an list of calibration data</returns>
        private List<CalibStruct> RetrieveCalibrationData()
        {
            List<Utilities.CalibStruct> output = new List<CalibStruct>();
            // Builds one CalibStruct per grid row in row order, which HasCalibDataChanged relies
            // on.
            foreach (DataGridViewRow row in gvCalibrationData.Rows)
            {
                CalibStruct calibStruct = new CalibStruct();
                calibStruct.Title = row.Cells[0].Value.ToString();
                double value = 0;
                // A gain or offset that does not parse as a double is left at the value the new
                // CalibStruct starts with.
                if (double.TryParse(row.Cells[1].Value.ToString(), out value))
                    calibStruct.Gain = value;
                if (double.TryParse(row.Cells[2].Value.ToString(), out value))
                    calibStruct.Offset = value;
                output.Add(calibStruct);
            }

            return output;
        }
        #endregion

        #region debug handlers
        private void radSpinEditorWatchdogHaltThreshold_ValueChanged(object sender, EventArgs e)
        {
            // Ignored while SetObject or Initialize fill the editor, so loading the saved value
            // does not send it to the instrument.
            if (!_processEvents)
                return;

            int threshold = GetWatchdogHaltThreshold();
            // Every user edit goes straight to the instrument, while the settings file changes
            // only on Save.
            if (Global.Instrument != null)
                Global.Instrument.SetWatchdogHaltThreshold(threshold);
        }

        private void checkBoxSimulateRuntimeData_CheckedChanged(object sender, EventArgs e)
        {
            if (!_processEvents)
                return;

            // Sends the checkbox state to the instrument when events are being processed.
            if (Global.Instrument != null)
                Global.Instrument.SimulateRunTimeData = checkBoxSimulateRuntimeData.Checked;
        }

        public void UpdateSystemStatus()
        {
            // Returns at once unless a logged-in Debug user is present, the only user shown these
            // panels.
            if (Global.Instrument == null || !Global.Instrument.IsUserLoggedIn
                || !Global.Instrument.LoginManager.IsUserInRole(User.Role.Debug))
                return;

            // The first panel shows the firmware error word; each checkbox shows whether its
            // class's mask is set in it according to Global.IsSet.
            uint errNumber = Global.Instrument.FirmwareErrorNumber;

            // The safe-to-run box comes from the instrument's own evaluation of the whole word,
            // not from a single mask.
            bool safeToRun = Global.Instrument.IsSafeToRun((InstrumentErrorNumber)errNumber);
            SAFE_TO_RUN.Checked = safeToRun;
            COMM_ERROR.Checked = Global.IsSet(errNumber, InstrumentErrorClass.CommError.ErrorNumber);
            INTERLOCK_FAULT.Checked = Global.IsSet(errNumber, InstrumentErrorClass.InterlockFault.ErrorNumber);
            WATER_NOT_DEGASSED.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterNotDegassed.ErrorNumber);
            RF_DISABLED_BY_DTR.Checked = Global.IsSet(errNumber, InstrumentErrorClass.RfIsDisabled.ErrorNumber);
            WATER_TANK1_FAULT.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTank1Fault.ErrorNumber);
            WATER_TANK2_FAULT.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTank2Fault.ErrorNumber);
            LOW_WATER_LEVEL.Checked = Global.IsSet(errNumber, InstrumentErrorClass.LowWaterLevel.ErrorNumber);
            WATER_TEMP_TOO_HIGH.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTempTooHigh.ErrorNumber);
            WATER_TEMP_TOO_LOW.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTempTooLow.ErrorNumber);
            DOOR_OPEN_FAULT.Checked = Global.IsSet(errNumber, InstrumentErrorClass.DoorOpenFault.ErrorNumber);
            STOP_SWITCH_PRESSED.Checked = Global.IsSet(errNumber, InstrumentErrorClass.StopSwitchPressed.ErrorNumber);
            RF_ERROR.Checked = Global.IsSet(errNumber, InstrumentErrorClass.RfError.ErrorNumber);
            MOTORS_DISABLED.Checked = Global.IsSet(errNumber, InstrumentErrorClass.MotorsDisabled.ErrorNumber);
            DEGAS_IS_OFF.Checked = Global.IsSet(errNumber, InstrumentErrorClass.DegasIsOff.ErrorNumber);
            TEMP_UNREGULATED.Checked = Global.IsSet(errNumber, InstrumentErrorClass.TempUnregulated.ErrorNumber);
            TEMP_CONTROL_FAULT.Checked = Global.IsSet(errNumber, InstrumentErrorClass.TempControlFault.ErrorNumber);
            // These three flags use literal masks instead of InstrumentErrorClass entries; the
            // second panel repeats the same masks.
            TEMP_DEFAULT_SETPOINT.Checked = Global.IsSet(errNumber, 262144u);
            MOTION_ERROR.Checked = Global.IsSet(errNumber, 524288u);
            SIDE_DOOR_OPEN.Checked = Global.IsSet(errNumber, 1048576u);

            // The second panel shows the last error code with the same checks.
            errNumber = Global.Instrument.LastErrorCodeNumber;

            safeToRun = Global.Instrument.IsSafeToRun((InstrumentErrorNumber)errNumber);
            SAFE_TO_RUN_2.Checked = safeToRun;
            COMM_ERROR_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.CommError.ErrorNumber);
            INTERLOCK_FAULT_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.InterlockFault.ErrorNumber);
            WATER_NOT_DEGASSED_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterNotDegassed.ErrorNumber);
            RF_DISABLED_BY_DTR_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.RfIsDisabled.ErrorNumber);
            WATER_TANK1_FAULT_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTank1Fault.ErrorNumber);
            WATER_TANK2_FAULT_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTank2Fault.ErrorNumber);
            LOW_WATER_LEVEL_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.LowWaterLevel.ErrorNumber);
            WATER_TEMP_TOO_HIGH_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTempTooHigh.ErrorNumber);
            WATER_TEMP_TOO_LOW_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.WaterTempTooLow.ErrorNumber);
            DOOR_OPEN_FAULT_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.DoorOpenFault.ErrorNumber);
            STOP_SWITCH_PRESSED_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.StopSwitchPressed.ErrorNumber);
            RF_ERROR_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.RfError.ErrorNumber);
            MOTORS_DISABLED_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.MotorsDisabled.ErrorNumber);
            DEGAS_IS_OFF_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.DegasIsOff.ErrorNumber);
            TEMP_UNREGULATED_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.TempUnregulated.ErrorNumber);
            TEMP_CONTROL_FAULT_2.Checked = Global.IsSet(errNumber, InstrumentErrorClass.TempControlFault.ErrorNumber);
            TEMP_DEFAULT_SETPOINT_2.Checked = Global.IsSet(errNumber, 262144u);
            MOTION_ERROR_2.Checked = Global.IsSet(errNumber, 524288u);
            SIDE_DOOR_OPEN_2.Checked = Global.IsSet(errNumber, 1048576u);
        }
        #endregion

        private void buttonResizeMainWindow_Click(object sender, EventArgs e)
        {
        }
        #region motion panel tab

        public void UpdateMotionTab()
        {
            // Re-posts itself through BeginInvoke when called off the control's thread, because it
            // creates and adds controls.
            if (InvokeRequired)
                BeginInvoke(new Utilities.VoidDelegate(UpdateMotionTab));
            else
            {
                // Without motion or a controller there is nothing to build, and existing editors
                // are left as they are.
                if (!Global.Instrument.Capabilities.HasMotion || Global.Instrument.MotionController == null)
                    return;

                // Each editor is created once and kept; later calls only refresh them.
                if (_motionParamEdit == null)
                {
                    _motionParamEdit = new MotionParameterEditor(Global.Instrument.MotionController);
                    Point P = new Point(20, 10);
                    _motionParamEdit.Location = P;
                    // With DockStyle.Fill the docked control fills its panel, so the Location
                    // values set here and below do not decide its placement.
                    _motionParamEdit.Dock = DockStyle.Fill;
                    panelMotion.Controls.Add(_motionParamEdit);
                }

                if (_motionJogEdit == null)
                {
                    _motionJogEdit = new MotionJogEditor(Global.Instrument.MotionController);
                    _motionJogEdit.Location = new Point(_motionParamEdit.Size.Width, _motionParamEdit.Location.Y);
                    _motionJogEdit.Dock = DockStyle.Fill;
                    _motionJogEdit.Show();
                    _motionJogEdit.SupportPause = true;
                    panelJog.Controls.Add(_motionJogEdit);
                }
                
                // Shuttle controls are added only when capabilities report a shuttle; the label
                // then says whether the controller actually has a shuttle object.
                if (Global.Instrument.Capabilities.HasShuttle)
                {
                    if (_shuttleControl == null)
                    {
                        _shuttleControl = new PlateShuttleControl();
                        _shuttleControl.Dock = DockStyle.Fill;
                        panelShuttle.Controls.Add(_shuttleControl);
                    }
                    // The controller reference is assigned on every call, so a replaced controller
                    // reaches the shuttle control.
                    _shuttleControl.MotionController = Global.Instrument.MotionController;
                    if (Global.Instrument.MotionController != null && Global.Instrument.MotionController.Shuttle!=null)
                        _shuttleControl.Label = "Shuttle Controls";
                    else
                        _shuttleControl.Label = "Instrument doesn't have a shuttle";
                    
                    panelShuttle.Show();

                    // split the panels, make it smaller
                    int x = panelMotion.Size.Width, 
                        y = panelJog.Size.Height-panelShuttle.Size.Height - 4;
                    // Shrinks the motion panel so the shuttle panel fits below it: for a jog panel
                    // of 600 and a shuttle panel of 200 the height becomes 396, leaving a 4-pixel
                    // gap.
                    panelMotion.Size = new Size(x, y);
                }
                else
                {
                    panelShuttle.Hide();
                    int x = panelMotion.Location.X, 
                        y = panelMotion.Location.Y, 
                        width = panelMotion.Size.Width,
                            height = panelJog.Size.Height;

                    // Without a shuttle the motion panel takes the full jog panel height.
                    panelMotion.Size = new Size(width, height);
                }
                // Refreshes the parameter grid from the controller on every call.
                _motionParamEdit.UpdateGridView();
            }
        }

        private void SystemMaintainPanel_Load(object sender, EventArgs e)
        {
            if (DesignMode || HelpUtility.DesignMode)
            {
            }
        }

        private void tabItemMotion_ContentPanel_Enter(object sender, EventArgs e)
        {
            // The editors are marked active while the motion tab content has focus and inactive
            // again in the Leave handler below.
            if (_motionParamEdit != null)
                _motionParamEdit.EditorActive = true;
            if (_motionJogEdit != null)
                _motionJogEdit.EditorActive = true;
        }

        private void tabItemMotion_ContentPanel_Leave(object sender, EventArgs e)
        {
            if (_motionJogEdit!=null)
                _motionJogEdit.EditorActive = false;
            if (_motionParamEdit != null)
                _motionParamEdit.EditorActive = false;
        }
        #endregion // motion panel tab

        public void OnTabClick()
        {
            // Initialize does work only on the first call, so later clicks on the tab do not
            // reload values from the instrument.
            Initialize();  // set states of various panels
        }

        public void Initialize()
        {
            if (DesignMode || HelpUtility.DesignMode)
                return;

            // Re-posts itself through BeginInvoke when called from another thread.
            if (InvokeRequired)
                BeginInvoke(new Utilities.VoidDelegate(Initialize));
            else
            {
                if (!Initialized)
                {
                    // The monitor thread is paused only if monitoring is on and not already
                    // paused, and only a pause made here is undone afterwards.
                    bool waitForThreadPause = Global.Instrument.MonitorInstrumentStatus && !Global.Instrument.PauseMonitorThread;
                    if (waitForThreadPause)
                        Global.Instrument.PauseMonitorThread = true;

                    // Change handlers are off while SetObject fills controls, so loaded values are
                    // not sent back to the instrument.
                    _processEvents = false;

                    SetObject();               
                    // Marked initialized only after SetObject returns, so an exception thrown
                    // there leaves the panel able to try again.
                    Initialized = true;
                    _processEvents = true;

                    if (waitForThreadPause)
                        Global.Instrument.PauseMonitorThread = false;
                 }
            }
        }
    }
}
