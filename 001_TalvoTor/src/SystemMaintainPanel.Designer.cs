namespace TalvoTor
{
    partial class SystemMaintainPanel
    {
		private void InitializeComponent()
		{
			this.radSpinEditorFrequencySweepingExcursion = new Telerik.WinControls.UI.RadSpinEditor();
			this.radSpinEditorFrequencySweepingPeriod = new Telerik.WinControls.UI.RadSpinEditor();
			this.radLabel28 = new Telerik.WinControls.UI.RadLabel();
			this.radCheckBoxSafeFrequencySweeping = new Telerik.WinControls.UI.RadCheckBox();
			this.radLabel29 = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorTransducerCenterFrequency = new Telerik.WinControls.UI.RadSpinEditor();
			this.radLabelTransducerOnTime = new Telerik.WinControls.UI.RadLabel();
			this.radLabel17 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel16 = new Telerik.WinControls.UI.RadLabel();
			this.radButtonResetTransducerOnTime = new Telerik.WinControls.UI.RadButton();
			this.radLabel19 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
			this.radTextBoxPumpSerialNumber = new Telerik.WinControls.UI.RadTextBox();
			this.radTextBoxInstrumentSerialNumber = new Telerik.WinControls.UI.RadTextBox();
			this.radComboBoxInstrumentModel = new Telerik.WinControls.UI.RadComboBox();
			this.radTextBoxTransducerSerialNumber = new Telerik.WinControls.UI.RadTextBox();
			this.radComboBoxTransducerModel = new Telerik.WinControls.UI.RadComboBox();
			this.radComboBoxItem4 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem5 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radLabel7 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel8 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel9 = new Telerik.WinControls.UI.RadLabel();
			this.radComboBoxItem6 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem7 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radSpinEditorCalibImpedance = new Telerik.WinControls.UI.RadSpinEditor();
			this.radComboBoxItem3 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem8 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.tm_H104 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.tm_H114 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.tm_H159 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radButtonWriteTransducerInfoToFlash = new Telerik.WinControls.UI.RadButton();
			this.office2007SilverTheme1 = new Telerik.WinControls.Themes.Office2007SilverTheme();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.radTabStrip1 = new Telerik.WinControls.UI.RadTabStrip();
			this.tabItemInstInfo = new Telerik.WinControls.UI.TabItem();
			this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
			this.tabItemFreqSweep = new Telerik.WinControls.UI.TabItem();
			this.radLabel12 = new Telerik.WinControls.UI.RadLabel();
			this.tabItemTransducer = new Telerik.WinControls.UI.TabItem();
			this.radListBox1 = new Telerik.WinControls.UI.RadListBox();
			this.radListBoxItemInstInfo = new Telerik.WinControls.UI.RadListBoxItem();
			this.radListBoxItemFreqSweep = new Telerik.WinControls.UI.RadListBoxItem();
			this.radListBoxItemTransducer = new Telerik.WinControls.UI.RadListBoxItem();
			this.radLabel10 = new Telerik.WinControls.UI.RadLabel();
			this.windows7Theme1 = new Telerik.WinControls.Themes.Windows7Theme();
			this.tabItemFirmwareUpdate = new Telerik.WinControls.UI.TabItem();
			this.radButtonStartUpdate = new Telerik.WinControls.UI.RadButton();
			this.radListBoxItemFirmwareUpdate = new Telerik.WinControls.UI.RadListBoxItem();
			this.radComboBoxItem12 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem13 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radLabel11 = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorImpedance = new Telerik.WinControls.UI.RadSpinEditor();
			this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
			this.radTextBoxRFControllerBoardSerialNo = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel18 = new Telerik.WinControls.UI.RadLabel();
			this.tabItemPowerBoard = new Telerik.WinControls.UI.TabItem();
			this.radTextBoxPowerBoardSerialNo = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel20 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel21 = new Telerik.WinControls.UI.RadLabel();
			this.gvCalibrationData = new System.Windows.Forms.DataGridView();
			this.radButtonSaveToFile = new Telerik.WinControls.UI.RadButton();
			this.radButtonLoadFromFile = new Telerik.WinControls.UI.RadButton();
			this.radButtonWritePowerBoardDataToFLash = new Telerik.WinControls.UI.RadButton();
			this.radButtonWriteFrequencySweepingToFlash = new Telerik.WinControls.UI.RadButton();
			this.radButtonWriteSerialNumberToFlash = new Telerik.WinControls.UI.RadButton();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Gain = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Offset = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.radLabel27 = new Telerik.WinControls.UI.RadLabel();
			this.radLabelDegasPumpOnTime = new Telerik.WinControls.UI.RadLabel();
			this.radButtonResetDegasPumpOnTime = new Telerik.WinControls.UI.RadButton();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonRestoreDefaults = new Telerik.WinControls.UI.RadButton();
			this.radButtonDiscardChanges = new Telerik.WinControls.UI.RadButton();
			this.radListBoxItemRFPowerBoard = new Telerik.WinControls.UI.RadListBoxItem();
			this.richTextBoxOutput = new System.Windows.Forms.RichTextBox();
			this.radLabel13 = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorWatchdogHaltThreshold = new Telerik.WinControls.UI.RadSpinEditor();
			this.radLabel14 = new Telerik.WinControls.UI.RadLabel();
			this.radButtonSaveSettings = new Telerik.WinControls.UI.RadButton();
			this.radComboBoxItem1 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem2 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem14 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.radComboBoxItem15 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.tm_H101 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.checkBoxSimulateRuntimeData = new System.Windows.Forms.CheckBox();
			this.panelStatus = new System.Windows.Forms.Panel();
			this.TEMP_CONTROL_FAULT = new System.Windows.Forms.CheckBox();
			this.TEMP_UNREGULATED = new System.Windows.Forms.CheckBox();
			this.DEGAS_IS_OFF = new System.Windows.Forms.CheckBox();
			this.MOTORS_DISABLED = new System.Windows.Forms.CheckBox();
			this.RF_ERROR = new System.Windows.Forms.CheckBox();
			this.STOP_SWITCH_PRESSED = new System.Windows.Forms.CheckBox();
			this.DOOR_OPEN_FAULT = new System.Windows.Forms.CheckBox();
			this.WATER_TEMP_TOO_LOW = new System.Windows.Forms.CheckBox();
			this.WATER_TEMP_TOO_HIGH = new System.Windows.Forms.CheckBox();
			this.LOW_WATER_LEVEL = new System.Windows.Forms.CheckBox();
			this.WATER_TANK2_FAULT = new System.Windows.Forms.CheckBox();
			this.WATER_TANK1_FAULT = new System.Windows.Forms.CheckBox();
			this.RF_DISABLED_BY_DTR = new System.Windows.Forms.CheckBox();
			this.WATER_NOT_DEGASSED = new System.Windows.Forms.CheckBox();
			this.INTERLOCK_FAULT = new System.Windows.Forms.CheckBox();
			this.COMM_ERROR = new System.Windows.Forms.CheckBox();
			this.SAFE_TO_RUN = new System.Windows.Forms.CheckBox();
			this.tabItemPlates = new Telerik.WinControls.UI.TabItem();
			this.platePanel1 = new PlatePanel();
			this.radListBoxItemPlates = new Telerik.WinControls.UI.RadListBoxItem();
			this.panelStatus2 = new System.Windows.Forms.Panel();
			this.TEMP_CONTROL_FAULT_2 = new System.Windows.Forms.CheckBox();
			this.TEMP_UNREGULATED_2 = new System.Windows.Forms.CheckBox();
			this.DEGAS_IS_OFF_2 = new System.Windows.Forms.CheckBox();
			this.MOTORS_DISABLED_2 = new System.Windows.Forms.CheckBox();
			this.RF_ERROR_2 = new System.Windows.Forms.CheckBox();
			this.STOP_SWITCH_PRESSED_2 = new System.Windows.Forms.CheckBox();
			this.DOOR_OPEN_FAULT_2 = new System.Windows.Forms.CheckBox();
			this.WATER_TEMP_TOO_LOW_2 = new System.Windows.Forms.CheckBox();
			this.WATER_TEMP_TOO_HIGH_2 = new System.Windows.Forms.CheckBox();
			this.LOW_WATER_LEVEL_2 = new System.Windows.Forms.CheckBox();
			this.WATER_TANK2_FAULT_2 = new System.Windows.Forms.CheckBox();
			this.WATER_TANK1_FAULT_2 = new System.Windows.Forms.CheckBox();
			this.RF_DISABLED_BY_DTR_2 = new System.Windows.Forms.CheckBox();
			this.WATER_NOT_DEGASSED_2 = new System.Windows.Forms.CheckBox();
			this.INTERLOCK_FAULT_2 = new System.Windows.Forms.CheckBox();
			this.COMM_ERROR_2 = new System.Windows.Forms.CheckBox();
			this.SAFE_TO_RUN_2 = new System.Windows.Forms.CheckBox();
			this.tabItemMotion = new Telerik.WinControls.UI.TabItem();
			this.radListBoxItemMotion = new Telerik.WinControls.UI.RadListBoxItem();
			this.labelInfo = new System.Windows.Forms.Label();
			this.SIDE_DOOR_OPEN_2 = new System.Windows.Forms.CheckBox();
			this.MOTION_ERROR_2 = new System.Windows.Forms.CheckBox();
			this.TEMP_DEFAULT_SETPOINT_2 = new System.Windows.Forms.CheckBox();
			this.SIDE_DOOR_OPEN = new System.Windows.Forms.CheckBox();
			this.MOTION_ERROR = new System.Windows.Forms.CheckBox();
			this.TEMP_DEFAULT_SETPOINT = new System.Windows.Forms.CheckBox();
			this.radSpinEditorAcousticEfficiency = new Telerik.WinControls.UI.RadSpinEditor();
			this.radLabel15 = new Telerik.WinControls.UI.RadLabel();
			this.panelMotion = new System.Windows.Forms.Panel();
			this.panelJog = new System.Windows.Forms.Panel();
			this.panelShuttle = new System.Windows.Forms.Panel();
			this.labelUpdateRevision = new System.Windows.Forms.Label();
			this.labelCurrentRevisionNumber = new System.Windows.Forms.Label();
			this.labelCurrentRevision = new System.Windows.Forms.Label();
			this.comboBoxRevisions = new System.Windows.Forms.ComboBox();
			this.tm_H191 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.tm_H192 = new Telerik.WinControls.UI.RadComboBoxItem();
			this.SuspendLayout();
			// 
			// radSpinEditorFrequencySweepingExcursion
			// 
			this.radSpinEditorFrequencySweepingExcursion.Name = "radSpinEditorFrequencySweepingExcursion";
			this.radSpinEditorFrequencySweepingExcursion.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorFrequencySweepingExcursion.DecimalPlaces = 2;
			this.radSpinEditorFrequencySweepingExcursion.Size = new System.Drawing.Size(100, 22);
			// 
			// radSpinEditorFrequencySweepingPeriod
			// 
			this.radSpinEditorFrequencySweepingPeriod.Name = "radSpinEditorFrequencySweepingPeriod";
			this.radSpinEditorFrequencySweepingPeriod.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorFrequencySweepingPeriod.DecimalPlaces = 2;
			this.radSpinEditorFrequencySweepingPeriod.Size = new System.Drawing.Size(100, 22);
			// 
			// radLabel28
			// 
			this.radLabel28.Name = "radLabel28";
			this.radLabel28.Text = "Sweep Period";
			// 
			// radCheckBoxSafeFrequencySweeping
			// 
			this.radCheckBoxSafeFrequencySweeping.Name = "radCheckBoxSafeFrequencySweeping";
			this.radCheckBoxSafeFrequencySweeping.Text = "Safe Frequency Sweeping";
			// 
			// radLabel29
			// 
			this.radLabel29.Name = "radLabel29";
			this.radLabel29.Text = "Sweep Excursion";
			// 
			// radSpinEditorTransducerCenterFrequency
			// 
			this.radSpinEditorTransducerCenterFrequency.Name = "radSpinEditorTransducerCenterFrequency";
			this.radSpinEditorTransducerCenterFrequency.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorTransducerCenterFrequency.DecimalPlaces = 2;
			this.radSpinEditorTransducerCenterFrequency.Size = new System.Drawing.Size(100, 22);
			// 
			// radLabelTransducerOnTime
			// 
			this.radLabelTransducerOnTime.Name = "radLabelTransducerOnTime";
			this.radLabelTransducerOnTime.Text = "Transducer On Time";
			// 
			// radLabel17
			// 
			this.radLabel17.Name = "radLabel17";
			this.radLabel17.Text = "";
			// 
			// radLabel16
			// 
			this.radLabel16.Name = "radLabel16";
			this.radLabel16.Text = "Transducer On Time";
			// 
			// radButtonResetTransducerOnTime
			// 
			this.radButtonResetTransducerOnTime.Name = "radButtonResetTransducerOnTime";
			this.radButtonResetTransducerOnTime.Text = "Reset Transducer On Time";
			// 
			// radLabel19
			// 
			this.radLabel19.Name = "radLabel19";
			this.radLabel19.Text = "Transducer Model";
			// 
			// radLabel4
			// 
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Text = "Instrument Model";
			// 
			// radLabel5
			// 
			this.radLabel5.Name = "radLabel5";
			this.radLabel5.Text = "Instrument Serial Number";
			// 
			// radLabel6
			// 
			this.radLabel6.Name = "radLabel6";
			this.radLabel6.Text = "Degas Pump Serial Number";
			// 
			// radTextBoxPumpSerialNumber
			// 
			this.radTextBoxPumpSerialNumber.Name = "radTextBoxPumpSerialNumber";
			// 
			// radTextBoxInstrumentSerialNumber
			// 
			this.radTextBoxInstrumentSerialNumber.Name = "radTextBoxInstrumentSerialNumber";
			// 
			// radComboBoxInstrumentModel
			// 
			this.radComboBoxInstrumentModel.Name = "radComboBoxInstrumentModel";
			// 
			// radTextBoxTransducerSerialNumber
			// 
			this.radTextBoxTransducerSerialNumber.Name = "radTextBoxTransducerSerialNumber";
			// 
			// radComboBoxTransducerModel
			// 
			this.radComboBoxTransducerModel.Name = "radComboBoxTransducerModel";
			// 
			// radComboBoxItem4
			// 
			this.radComboBoxItem4.Name = "radComboBoxItem4";
			this.radComboBoxItem4.Text = "radComboBoxItem4";
			// 
			// radComboBoxItem5
			// 
			this.radComboBoxItem5.Name = "radComboBoxItem5";
			this.radComboBoxItem5.Text = "radComboBoxItem5";
			// 
			// radLabel7
			// 
			this.radLabel7.Name = "radLabel7";
			this.radLabel7.Text = "";
			// 
			// radLabel8
			// 
			this.radLabel8.Name = "radLabel8";
			this.radLabel8.Text = "Transducer Serial Number";
			// 
			// radLabel9
			// 
			this.radLabel9.Name = "radLabel9";
			this.radLabel9.Text = "Center Frequency (kHz)";
			// 
			// radComboBoxItem6
			// 
			this.radComboBoxItem6.Name = "radComboBoxItem6";
			this.radComboBoxItem6.Text = "radComboBoxItem6";
			// 
			// radComboBoxItem7
			// 
			this.radComboBoxItem7.Name = "radComboBoxItem7";
			this.radComboBoxItem7.Text = "radComboBoxItem7";
			// 
			// radSpinEditorCalibImpedance
			// 
			this.radSpinEditorCalibImpedance.Name = "radSpinEditorCalibImpedance";
			this.radSpinEditorCalibImpedance.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorCalibImpedance.DecimalPlaces = 2;
			this.radSpinEditorCalibImpedance.Size = new System.Drawing.Size(100, 22);
			// 
			// radComboBoxItem3
			// 
			this.radComboBoxItem3.Name = "radComboBoxItem3";
			this.radComboBoxItem3.Text = "radComboBoxItem3";
			// 
			// radComboBoxItem8
			// 
			this.radComboBoxItem8.Name = "radComboBoxItem8";
			this.radComboBoxItem8.Text = "radComboBoxItem8";
			// 
			// tm_H104
			// 
			this.tm_H104.Name = "tm_H104";
			this.tm_H104.Text = "H104";
			// 
			// tm_H114
			// 
			this.tm_H114.Name = "tm_H114";
			this.tm_H114.Text = "H114";
			// 
			// tm_H159
			// 
			this.tm_H159.Name = "tm_H159";
			this.tm_H159.Text = "H159";
			// 
			// radButtonWriteTransducerInfoToFlash
			// 
			this.radButtonWriteTransducerInfoToFlash.Name = "radButtonWriteTransducerInfoToFlash";
			this.radButtonWriteTransducerInfoToFlash.Text = "Write Transducer Info To Flash";
			// 
			// office2007SilverTheme1
			// 
			// 
			// radLabel1
			// 
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Text = "";
			// 
			// radTabStrip1
			// 
			this.radTabStrip1.Name = "radTabStrip1";
			this.radTabStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tabItemInstInfo
			// 
			this.tabItemInstInfo.Name = "tabItemInstInfo";
			this.tabItemInstInfo.Text = "Inst Info";
			// 
			// radLabel3
			// 
			this.radLabel3.Name = "radLabel3";
			this.radLabel3.Text = "";
			// 
			// tabItemFreqSweep
			// 
			this.tabItemFreqSweep.Name = "tabItemFreqSweep";
			this.tabItemFreqSweep.Text = "Freq Sweep";
			// 
			// radLabel12
			// 
			this.radLabel12.Name = "radLabel12";
			this.radLabel12.Text = "";
			// 
			// tabItemTransducer
			// 
			this.tabItemTransducer.Name = "tabItemTransducer";
			this.tabItemTransducer.Text = "Transducer";
			// 
			// radListBox1
			// 
			this.radListBox1.Name = "radListBox1";
			this.radListBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.radListBox1.Width = 130;
			// 
			// radListBoxItemInstInfo
			// 
			this.radListBoxItemInstInfo.Name = "radListBoxItemInstInfo";
			this.radListBoxItemInstInfo.Text = "Inst Info";
			// 
			// radListBoxItemFreqSweep
			// 
			this.radListBoxItemFreqSweep.Name = "radListBoxItemFreqSweep";
			this.radListBoxItemFreqSweep.Text = "Freq Sweep";
			// 
			// radListBoxItemTransducer
			// 
			this.radListBoxItemTransducer.Name = "radListBoxItemTransducer";
			this.radListBoxItemTransducer.Text = "Transducer";
			// 
			// radLabel10
			// 
			this.radLabel10.Name = "radLabel10";
			this.radLabel10.Text = "Impedance";
			// 
			// windows7Theme1
			// 
			// 
			// tabItemFirmwareUpdate
			// 
			this.tabItemFirmwareUpdate.Name = "tabItemFirmwareUpdate";
			this.tabItemFirmwareUpdate.Text = "Firmware Update";
			// 
			// radButtonStartUpdate
			// 
			this.radButtonStartUpdate.Name = "radButtonStartUpdate";
			this.radButtonStartUpdate.Text = "Start Update";
			// 
			// radListBoxItemFirmwareUpdate
			// 
			this.radListBoxItemFirmwareUpdate.Name = "radListBoxItemFirmwareUpdate";
			this.radListBoxItemFirmwareUpdate.Text = "Firmware Update";
			// 
			// radComboBoxItem12
			// 
			this.radComboBoxItem12.Name = "radComboBoxItem12";
			this.radComboBoxItem12.Text = "radComboBoxItem12";
			// 
			// radComboBoxItem13
			// 
			this.radComboBoxItem13.Name = "radComboBoxItem13";
			this.radComboBoxItem13.Text = "radComboBoxItem13";
			// 
			// radLabel11
			// 
			this.radLabel11.Name = "radLabel11";
			this.radLabel11.Text = "Calibration Impedance";
			// 
			// radSpinEditorImpedance
			// 
			this.radSpinEditorImpedance.Name = "radSpinEditorImpedance";
			this.radSpinEditorImpedance.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorImpedance.DecimalPlaces = 2;
			this.radSpinEditorImpedance.Size = new System.Drawing.Size(100, 22);
			// 
			// radLabel2
			// 
			this.radLabel2.Name = "radLabel2";
			this.radLabel2.Text = "Controller Board Serial Number";
			// 
			// radTextBoxRFControllerBoardSerialNo
			// 
			this.radTextBoxRFControllerBoardSerialNo.Name = "radTextBoxRFControllerBoardSerialNo";
			// 
			// radLabel18
			// 
			this.radLabel18.Name = "radLabel18";
			this.radLabel18.Text = "Power Board Serial Number";
			// 
			// tabItemPowerBoard
			// 
			this.tabItemPowerBoard.Name = "tabItemPowerBoard";
			this.tabItemPowerBoard.Text = "Power Board";
			// 
			// radTextBoxPowerBoardSerialNo
			// 
			this.radTextBoxPowerBoardSerialNo.Name = "radTextBoxPowerBoardSerialNo";
			// 
			// radLabel20
			// 
			this.radLabel20.Name = "radLabel20";
			this.radLabel20.Text = "";
			// 
			// radLabel21
			// 
			this.radLabel21.Name = "radLabel21";
			this.radLabel21.Text = "";
			// 
			// gvCalibrationData
			// 
			this.gvCalibrationData.Name = "gvCalibrationData";
			this.gvCalibrationData.Size = new System.Drawing.Size(500, 300);
			this.gvCalibrationData.AllowUserToAddRows = false;
			// 
			// radButtonSaveToFile
			// 
			this.radButtonSaveToFile.Name = "radButtonSaveToFile";
			this.radButtonSaveToFile.Text = "Save To File";
			// 
			// radButtonLoadFromFile
			// 
			this.radButtonLoadFromFile.Name = "radButtonLoadFromFile";
			this.radButtonLoadFromFile.Text = "Load From File";
			// 
			// radButtonWritePowerBoardDataToFLash
			// 
			this.radButtonWritePowerBoardDataToFLash.Name = "radButtonWritePowerBoardDataToFLash";
			this.radButtonWritePowerBoardDataToFLash.Text = "Write Power Board Data To FLash";
			// 
			// radButtonWriteFrequencySweepingToFlash
			// 
			this.radButtonWriteFrequencySweepingToFlash.Name = "radButtonWriteFrequencySweepingToFlash";
			this.radButtonWriteFrequencySweepingToFlash.Text = "Write Frequency Sweeping To Flash";
			// 
			// radButtonWriteSerialNumberToFlash
			// 
			this.radButtonWriteSerialNumberToFlash.Name = "radButtonWriteSerialNumberToFlash";
			this.radButtonWriteSerialNumberToFlash.Text = "Write Serial Number To Flash";
			// 
			// Column1
			// 
			this.Column1.Name = "Column1";
			this.Column1.HeaderText = "Power";
			// 
			// Gain
			// 
			this.Gain.Name = "Gain";
			this.Gain.HeaderText = "Gain";
			// 
			// Offset
			// 
			this.Offset.Name = "Offset";
			this.Offset.HeaderText = "Offset";
			// 
			// radLabel27
			// 
			this.radLabel27.Name = "radLabel27";
			this.radLabel27.Text = "Degas Pump On Time";
			// 
			// radLabelDegasPumpOnTime
			// 
			this.radLabelDegasPumpOnTime.Name = "radLabelDegasPumpOnTime";
			this.radLabelDegasPumpOnTime.Text = "Degas Pump On Time";
			// 
			// radButtonResetDegasPumpOnTime
			// 
			this.radButtonResetDegasPumpOnTime.Name = "radButtonResetDegasPumpOnTime";
			this.radButtonResetDegasPumpOnTime.Text = "Reset Degas Pump On Time";
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.centeredLayoutPanel1.Height = 44;
			// 
			// radButtonRestoreDefaults
			// 
			this.radButtonRestoreDefaults.Name = "radButtonRestoreDefaults";
			this.radButtonRestoreDefaults.Text = "Restore Defaults";
			// 
			// radButtonDiscardChanges
			// 
			this.radButtonDiscardChanges.Name = "radButtonDiscardChanges";
			this.radButtonDiscardChanges.Text = "Discard";
			// 
			// radListBoxItemRFPowerBoard
			// 
			this.radListBoxItemRFPowerBoard.Name = "radListBoxItemRFPowerBoard";
			this.radListBoxItemRFPowerBoard.Text = "RFPower Board";
			// 
			// richTextBoxOutput
			// 
			this.richTextBoxOutput.Name = "richTextBoxOutput";
			this.richTextBoxOutput.Size = new System.Drawing.Size(600, 200);
			// 
			// radLabel13
			// 
			this.radLabel13.Name = "radLabel13";
			this.radLabel13.Text = "Watchdog Halt Threshold";
			// 
			// radSpinEditorWatchdogHaltThreshold
			// 
			this.radSpinEditorWatchdogHaltThreshold.Name = "radSpinEditorWatchdogHaltThreshold";
			this.radSpinEditorWatchdogHaltThreshold.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorWatchdogHaltThreshold.DecimalPlaces = 2;
			this.radSpinEditorWatchdogHaltThreshold.Size = new System.Drawing.Size(100, 22);
			// 
			// radLabel14
			// 
			this.radLabel14.Name = "radLabel14";
			this.radLabel14.Text = "";
			// 
			// radButtonSaveSettings
			// 
			this.radButtonSaveSettings.Name = "radButtonSaveSettings";
			this.radButtonSaveSettings.Text = "Save";
			// 
			// radComboBoxItem1
			// 
			this.radComboBoxItem1.Name = "radComboBoxItem1";
			this.radComboBoxItem1.Text = "radComboBoxItem1";
			// 
			// radComboBoxItem2
			// 
			this.radComboBoxItem2.Name = "radComboBoxItem2";
			this.radComboBoxItem2.Text = "radComboBoxItem2";
			// 
			// radComboBoxItem14
			// 
			this.radComboBoxItem14.Name = "radComboBoxItem14";
			this.radComboBoxItem14.Text = "radComboBoxItem14";
			// 
			// radComboBoxItem15
			// 
			this.radComboBoxItem15.Name = "radComboBoxItem15";
			this.radComboBoxItem15.Text = "radComboBoxItem15";
			// 
			// tm_H101
			// 
			this.tm_H101.Name = "tm_H101";
			this.tm_H101.Text = "H101";
			// 
			// checkBoxSimulateRuntimeData
			// 
			this.checkBoxSimulateRuntimeData.Name = "checkBoxSimulateRuntimeData";
			this.checkBoxSimulateRuntimeData.Text = "Simulate Runtime Data";
			// 
			// panelStatus
			// 
			this.panelStatus.Name = "panelStatus";
			this.panelStatus.Size = new System.Drawing.Size(235, 440);
			// 
			// TEMP_CONTROL_FAULT
			// 
			this.TEMP_CONTROL_FAULT.Name = "TEMP_CONTROL_FAULT";
			this.TEMP_CONTROL_FAULT.Text = "TEMP_CONTROL_FAULT";
			this.TEMP_CONTROL_FAULT.Size = new System.Drawing.Size(200, 20);
			// 
			// TEMP_UNREGULATED
			// 
			this.TEMP_UNREGULATED.Name = "TEMP_UNREGULATED";
			this.TEMP_UNREGULATED.Text = "TEMP_UNREGULATED";
			this.TEMP_UNREGULATED.Size = new System.Drawing.Size(200, 20);
			// 
			// DEGAS_IS_OFF
			// 
			this.DEGAS_IS_OFF.Name = "DEGAS_IS_OFF";
			this.DEGAS_IS_OFF.Text = "DEGAS_IS_OFF";
			this.DEGAS_IS_OFF.Size = new System.Drawing.Size(200, 20);
			// 
			// MOTORS_DISABLED
			// 
			this.MOTORS_DISABLED.Name = "MOTORS_DISABLED";
			this.MOTORS_DISABLED.Text = "MOTORS_DISABLED";
			this.MOTORS_DISABLED.Size = new System.Drawing.Size(200, 20);
			// 
			// RF_ERROR
			// 
			this.RF_ERROR.Name = "RF_ERROR";
			this.RF_ERROR.Text = "RF_ERROR";
			this.RF_ERROR.Size = new System.Drawing.Size(200, 20);
			// 
			// STOP_SWITCH_PRESSED
			// 
			this.STOP_SWITCH_PRESSED.Name = "STOP_SWITCH_PRESSED";
			this.STOP_SWITCH_PRESSED.Text = "STOP_SWITCH_PRESSED";
			this.STOP_SWITCH_PRESSED.Size = new System.Drawing.Size(200, 20);
			// 
			// DOOR_OPEN_FAULT
			// 
			this.DOOR_OPEN_FAULT.Name = "DOOR_OPEN_FAULT";
			this.DOOR_OPEN_FAULT.Text = "DOOR_OPEN_FAULT";
			this.DOOR_OPEN_FAULT.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TEMP_TOO_LOW
			// 
			this.WATER_TEMP_TOO_LOW.Name = "WATER_TEMP_TOO_LOW";
			this.WATER_TEMP_TOO_LOW.Text = "WATER_TEMP_TOO_LOW";
			this.WATER_TEMP_TOO_LOW.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TEMP_TOO_HIGH
			// 
			this.WATER_TEMP_TOO_HIGH.Name = "WATER_TEMP_TOO_HIGH";
			this.WATER_TEMP_TOO_HIGH.Text = "WATER_TEMP_TOO_HIGH";
			this.WATER_TEMP_TOO_HIGH.Size = new System.Drawing.Size(200, 20);
			// 
			// LOW_WATER_LEVEL
			// 
			this.LOW_WATER_LEVEL.Name = "LOW_WATER_LEVEL";
			this.LOW_WATER_LEVEL.Text = "LOW_WATER_LEVEL";
			this.LOW_WATER_LEVEL.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TANK2_FAULT
			// 
			this.WATER_TANK2_FAULT.Name = "WATER_TANK2_FAULT";
			this.WATER_TANK2_FAULT.Text = "WATER_TANK2_FAULT";
			this.WATER_TANK2_FAULT.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TANK1_FAULT
			// 
			this.WATER_TANK1_FAULT.Name = "WATER_TANK1_FAULT";
			this.WATER_TANK1_FAULT.Text = "WATER_TANK1_FAULT";
			this.WATER_TANK1_FAULT.Size = new System.Drawing.Size(200, 20);
			// 
			// RF_DISABLED_BY_DTR
			// 
			this.RF_DISABLED_BY_DTR.Name = "RF_DISABLED_BY_DTR";
			this.RF_DISABLED_BY_DTR.Text = "RF_DISABLED_BY_DTR";
			this.RF_DISABLED_BY_DTR.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_NOT_DEGASSED
			// 
			this.WATER_NOT_DEGASSED.Name = "WATER_NOT_DEGASSED";
			this.WATER_NOT_DEGASSED.Text = "WATER_NOT_DEGASSED";
			this.WATER_NOT_DEGASSED.Size = new System.Drawing.Size(200, 20);
			// 
			// INTERLOCK_FAULT
			// 
			this.INTERLOCK_FAULT.Name = "INTERLOCK_FAULT";
			this.INTERLOCK_FAULT.Text = "INTERLOCK_FAULT";
			this.INTERLOCK_FAULT.Size = new System.Drawing.Size(200, 20);
			// 
			// COMM_ERROR
			// 
			this.COMM_ERROR.Name = "COMM_ERROR";
			this.COMM_ERROR.Text = "COMM_ERROR";
			this.COMM_ERROR.Size = new System.Drawing.Size(200, 20);
			// 
			// SAFE_TO_RUN
			// 
			this.SAFE_TO_RUN.Name = "SAFE_TO_RUN";
			this.SAFE_TO_RUN.Text = "SAFE_TO_RUN";
			this.SAFE_TO_RUN.Size = new System.Drawing.Size(200, 20);
			// 
			// tabItemPlates
			// 
			this.tabItemPlates.Name = "tabItemPlates";
			this.tabItemPlates.Text = "Plates";
			// 
			// platePanel1
			// 
			this.platePanel1.Name = "platePanel1";
			this.platePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radListBoxItemPlates
			// 
			this.radListBoxItemPlates.Name = "radListBoxItemPlates";
			this.radListBoxItemPlates.Text = "Plates";
			// 
			// panelStatus2
			// 
			this.panelStatus2.Name = "panelStatus2";
			this.panelStatus2.Size = new System.Drawing.Size(235, 440);
			// 
			// TEMP_CONTROL_FAULT_2
			// 
			this.TEMP_CONTROL_FAULT_2.Name = "TEMP_CONTROL_FAULT_2";
			this.TEMP_CONTROL_FAULT_2.Text = "TEMP_CONTROL_FAULT_2";
			this.TEMP_CONTROL_FAULT_2.Size = new System.Drawing.Size(200, 20);
			// 
			// TEMP_UNREGULATED_2
			// 
			this.TEMP_UNREGULATED_2.Name = "TEMP_UNREGULATED_2";
			this.TEMP_UNREGULATED_2.Text = "TEMP_UNREGULATED_2";
			this.TEMP_UNREGULATED_2.Size = new System.Drawing.Size(200, 20);
			// 
			// DEGAS_IS_OFF_2
			// 
			this.DEGAS_IS_OFF_2.Name = "DEGAS_IS_OFF_2";
			this.DEGAS_IS_OFF_2.Text = "DEGAS_IS_OFF_2";
			this.DEGAS_IS_OFF_2.Size = new System.Drawing.Size(200, 20);
			// 
			// MOTORS_DISABLED_2
			// 
			this.MOTORS_DISABLED_2.Name = "MOTORS_DISABLED_2";
			this.MOTORS_DISABLED_2.Text = "MOTORS_DISABLED_2";
			this.MOTORS_DISABLED_2.Size = new System.Drawing.Size(200, 20);
			// 
			// RF_ERROR_2
			// 
			this.RF_ERROR_2.Name = "RF_ERROR_2";
			this.RF_ERROR_2.Text = "RF_ERROR_2";
			this.RF_ERROR_2.Size = new System.Drawing.Size(200, 20);
			// 
			// STOP_SWITCH_PRESSED_2
			// 
			this.STOP_SWITCH_PRESSED_2.Name = "STOP_SWITCH_PRESSED_2";
			this.STOP_SWITCH_PRESSED_2.Text = "STOP_SWITCH_PRESSED_2";
			this.STOP_SWITCH_PRESSED_2.Size = new System.Drawing.Size(200, 20);
			// 
			// DOOR_OPEN_FAULT_2
			// 
			this.DOOR_OPEN_FAULT_2.Name = "DOOR_OPEN_FAULT_2";
			this.DOOR_OPEN_FAULT_2.Text = "DOOR_OPEN_FAULT_2";
			this.DOOR_OPEN_FAULT_2.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TEMP_TOO_LOW_2
			// 
			this.WATER_TEMP_TOO_LOW_2.Name = "WATER_TEMP_TOO_LOW_2";
			this.WATER_TEMP_TOO_LOW_2.Text = "WATER_TEMP_TOO_LOW_2";
			this.WATER_TEMP_TOO_LOW_2.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TEMP_TOO_HIGH_2
			// 
			this.WATER_TEMP_TOO_HIGH_2.Name = "WATER_TEMP_TOO_HIGH_2";
			this.WATER_TEMP_TOO_HIGH_2.Text = "WATER_TEMP_TOO_HIGH_2";
			this.WATER_TEMP_TOO_HIGH_2.Size = new System.Drawing.Size(200, 20);
			// 
			// LOW_WATER_LEVEL_2
			// 
			this.LOW_WATER_LEVEL_2.Name = "LOW_WATER_LEVEL_2";
			this.LOW_WATER_LEVEL_2.Text = "LOW_WATER_LEVEL_2";
			this.LOW_WATER_LEVEL_2.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TANK2_FAULT_2
			// 
			this.WATER_TANK2_FAULT_2.Name = "WATER_TANK2_FAULT_2";
			this.WATER_TANK2_FAULT_2.Text = "WATER_TANK2_FAULT_2";
			this.WATER_TANK2_FAULT_2.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_TANK1_FAULT_2
			// 
			this.WATER_TANK1_FAULT_2.Name = "WATER_TANK1_FAULT_2";
			this.WATER_TANK1_FAULT_2.Text = "WATER_TANK1_FAULT_2";
			this.WATER_TANK1_FAULT_2.Size = new System.Drawing.Size(200, 20);
			// 
			// RF_DISABLED_BY_DTR_2
			// 
			this.RF_DISABLED_BY_DTR_2.Name = "RF_DISABLED_BY_DTR_2";
			this.RF_DISABLED_BY_DTR_2.Text = "RF_DISABLED_BY_DTR_2";
			this.RF_DISABLED_BY_DTR_2.Size = new System.Drawing.Size(200, 20);
			// 
			// WATER_NOT_DEGASSED_2
			// 
			this.WATER_NOT_DEGASSED_2.Name = "WATER_NOT_DEGASSED_2";
			this.WATER_NOT_DEGASSED_2.Text = "WATER_NOT_DEGASSED_2";
			this.WATER_NOT_DEGASSED_2.Size = new System.Drawing.Size(200, 20);
			// 
			// INTERLOCK_FAULT_2
			// 
			this.INTERLOCK_FAULT_2.Name = "INTERLOCK_FAULT_2";
			this.INTERLOCK_FAULT_2.Text = "INTERLOCK_FAULT_2";
			this.INTERLOCK_FAULT_2.Size = new System.Drawing.Size(200, 20);
			// 
			// COMM_ERROR_2
			// 
			this.COMM_ERROR_2.Name = "COMM_ERROR_2";
			this.COMM_ERROR_2.Text = "COMM_ERROR_2";
			this.COMM_ERROR_2.Size = new System.Drawing.Size(200, 20);
			// 
			// SAFE_TO_RUN_2
			// 
			this.SAFE_TO_RUN_2.Name = "SAFE_TO_RUN_2";
			this.SAFE_TO_RUN_2.Text = "SAFE_TO_RUN_2";
			this.SAFE_TO_RUN_2.Size = new System.Drawing.Size(200, 20);
			// 
			// tabItemMotion
			// 
			this.tabItemMotion.Name = "tabItemMotion";
			this.tabItemMotion.Text = "Motion";
			// 
			// radListBoxItemMotion
			// 
			this.radListBoxItemMotion.Name = "radListBoxItemMotion";
			this.radListBoxItemMotion.Text = "Motion";
			// 
			// labelInfo
			// 
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Text = "";
			// 
			// SIDE_DOOR_OPEN_2
			// 
			this.SIDE_DOOR_OPEN_2.Name = "SIDE_DOOR_OPEN_2";
			this.SIDE_DOOR_OPEN_2.Text = "SIDE_DOOR_OPEN_2";
			this.SIDE_DOOR_OPEN_2.Size = new System.Drawing.Size(200, 20);
			// 
			// MOTION_ERROR_2
			// 
			this.MOTION_ERROR_2.Name = "MOTION_ERROR_2";
			this.MOTION_ERROR_2.Text = "MOTION_ERROR_2";
			this.MOTION_ERROR_2.Size = new System.Drawing.Size(200, 20);
			// 
			// TEMP_DEFAULT_SETPOINT_2
			// 
			this.TEMP_DEFAULT_SETPOINT_2.Name = "TEMP_DEFAULT_SETPOINT_2";
			this.TEMP_DEFAULT_SETPOINT_2.Text = "TEMP_DEFAULT_SETPOINT_2";
			this.TEMP_DEFAULT_SETPOINT_2.Size = new System.Drawing.Size(200, 20);
			// 
			// SIDE_DOOR_OPEN
			// 
			this.SIDE_DOOR_OPEN.Name = "SIDE_DOOR_OPEN";
			this.SIDE_DOOR_OPEN.Text = "SIDE_DOOR_OPEN";
			this.SIDE_DOOR_OPEN.Size = new System.Drawing.Size(200, 20);
			// 
			// MOTION_ERROR
			// 
			this.MOTION_ERROR.Name = "MOTION_ERROR";
			this.MOTION_ERROR.Text = "MOTION_ERROR";
			this.MOTION_ERROR.Size = new System.Drawing.Size(200, 20);
			// 
			// TEMP_DEFAULT_SETPOINT
			// 
			this.TEMP_DEFAULT_SETPOINT.Name = "TEMP_DEFAULT_SETPOINT";
			this.TEMP_DEFAULT_SETPOINT.Text = "TEMP_DEFAULT_SETPOINT";
			this.TEMP_DEFAULT_SETPOINT.Size = new System.Drawing.Size(200, 20);
			// 
			// radSpinEditorAcousticEfficiency
			// 
			this.radSpinEditorAcousticEfficiency.Name = "radSpinEditorAcousticEfficiency";
			this.radSpinEditorAcousticEfficiency.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
			this.radSpinEditorAcousticEfficiency.DecimalPlaces = 2;
			this.radSpinEditorAcousticEfficiency.Size = new System.Drawing.Size(100, 22);
			// 
			// radLabel15
			// 
			this.radLabel15.Name = "radLabel15";
			this.radLabel15.Text = "Acoustic Efficiency";
			// 
			// panelMotion
			// 
			this.panelMotion.Name = "panelMotion";
			this.panelMotion.Size = new System.Drawing.Size(520, 316);
			// 
			// panelJog
			// 
			this.panelJog.Name = "panelJog";
			this.panelJog.Size = new System.Drawing.Size(300, 520);
			// 
			// panelShuttle
			// 
			this.panelShuttle.Name = "panelShuttle";
			this.panelShuttle.Size = new System.Drawing.Size(520, 200);
			// 
			// labelUpdateRevision
			// 
			this.labelUpdateRevision.Name = "labelUpdateRevision";
			this.labelUpdateRevision.Text = "Update Revision";
			// 
			// labelCurrentRevisionNumber
			// 
			this.labelCurrentRevisionNumber.Name = "labelCurrentRevisionNumber";
			this.labelCurrentRevisionNumber.Text = "Current Revision Number";
			// 
			// labelCurrentRevision
			// 
			this.labelCurrentRevision.Name = "labelCurrentRevision";
			this.labelCurrentRevision.Text = "Current Revision";
			// 
			// comboBoxRevisions
			// 
			this.comboBoxRevisions.Name = "comboBoxRevisions";
			// 
			// tm_H191
			// 
			this.tm_H191.Name = "tm_H191";
			this.tm_H191.Text = "H191";
			// 
			// tm_H192
			// 
			this.tm_H192.Name = "tm_H192";
			this.tm_H192.Text = "H192";
			this.Controls.Add(this.radTabStrip1);
			this.Controls.Add(this.radListBox1);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.radTabStrip1.Items.Add(this.tabItemInstInfo);
			this.radTabStrip1.Items.Add(this.tabItemFreqSweep);
			this.radTabStrip1.Items.Add(this.tabItemTransducer);
			this.radTabStrip1.Items.Add(this.tabItemFirmwareUpdate);
			this.radTabStrip1.Items.Add(this.tabItemPowerBoard);
			this.radTabStrip1.Items.Add(this.tabItemPlates);
			this.radTabStrip1.Items.Add(this.tabItemMotion);
			this.radListBox1.Items.Add(this.radListBoxItemInstInfo);
			this.radListBox1.Items.Add(this.radListBoxItemFreqSweep);
			this.radListBox1.Items.Add(this.radListBoxItemTransducer);
			this.radListBox1.Items.Add(this.radListBoxItemFirmwareUpdate);
			this.radListBox1.Items.Add(this.radListBoxItemRFPowerBoard);
			this.radListBox1.Items.Add(this.radListBoxItemPlates);
			this.radListBox1.Items.Add(this.radListBoxItemMotion);
			this.radButtonRestoreDefaults.Size = new System.Drawing.Size(100, 28);
			this.radButtonRestoreDefaults.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonRestoreDefaults);
			this.radButtonDiscardChanges.Size = new System.Drawing.Size(100, 28);
			this.radButtonDiscardChanges.Location = new System.Drawing.Point(112, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonDiscardChanges);
			this.radButtonSaveSettings.Size = new System.Drawing.Size(100, 28);
			this.radButtonSaveSettings.Location = new System.Drawing.Point(218, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonSaveSettings);
			this.TEMP_CONTROL_FAULT.Location = new System.Drawing.Point(6, 6);
			this.panelStatus.Controls.Add(this.TEMP_CONTROL_FAULT);
			this.TEMP_UNREGULATED.Location = new System.Drawing.Point(6, 32);
			this.panelStatus.Controls.Add(this.TEMP_UNREGULATED);
			this.DEGAS_IS_OFF.Location = new System.Drawing.Point(6, 58);
			this.panelStatus.Controls.Add(this.DEGAS_IS_OFF);
			this.MOTORS_DISABLED.Location = new System.Drawing.Point(6, 84);
			this.panelStatus.Controls.Add(this.MOTORS_DISABLED);
			this.RF_ERROR.Location = new System.Drawing.Point(6, 110);
			this.panelStatus.Controls.Add(this.RF_ERROR);
			this.STOP_SWITCH_PRESSED.Location = new System.Drawing.Point(6, 136);
			this.panelStatus.Controls.Add(this.STOP_SWITCH_PRESSED);
			this.DOOR_OPEN_FAULT.Location = new System.Drawing.Point(6, 162);
			this.panelStatus.Controls.Add(this.DOOR_OPEN_FAULT);
			this.WATER_TEMP_TOO_LOW.Location = new System.Drawing.Point(6, 188);
			this.panelStatus.Controls.Add(this.WATER_TEMP_TOO_LOW);
			this.WATER_TEMP_TOO_HIGH.Location = new System.Drawing.Point(6, 214);
			this.panelStatus.Controls.Add(this.WATER_TEMP_TOO_HIGH);
			this.LOW_WATER_LEVEL.Location = new System.Drawing.Point(6, 240);
			this.panelStatus.Controls.Add(this.LOW_WATER_LEVEL);
			this.WATER_TANK2_FAULT.Location = new System.Drawing.Point(6, 266);
			this.panelStatus.Controls.Add(this.WATER_TANK2_FAULT);
			this.WATER_TANK1_FAULT.Location = new System.Drawing.Point(6, 292);
			this.panelStatus.Controls.Add(this.WATER_TANK1_FAULT);
			this.RF_DISABLED_BY_DTR.Location = new System.Drawing.Point(6, 318);
			this.panelStatus.Controls.Add(this.RF_DISABLED_BY_DTR);
			this.WATER_NOT_DEGASSED.Location = new System.Drawing.Point(6, 344);
			this.panelStatus.Controls.Add(this.WATER_NOT_DEGASSED);
			this.INTERLOCK_FAULT.Location = new System.Drawing.Point(6, 370);
			this.panelStatus.Controls.Add(this.INTERLOCK_FAULT);
			this.COMM_ERROR.Location = new System.Drawing.Point(6, 396);
			this.panelStatus.Controls.Add(this.COMM_ERROR);
			this.SAFE_TO_RUN.Location = new System.Drawing.Point(6, 422);
			this.panelStatus.Controls.Add(this.SAFE_TO_RUN);
			this.SIDE_DOOR_OPEN.Location = new System.Drawing.Point(6, 448);
			this.panelStatus.Controls.Add(this.SIDE_DOOR_OPEN);
			this.MOTION_ERROR.Location = new System.Drawing.Point(6, 474);
			this.panelStatus.Controls.Add(this.MOTION_ERROR);
			this.TEMP_DEFAULT_SETPOINT.Location = new System.Drawing.Point(6, 500);
			this.panelStatus.Controls.Add(this.TEMP_DEFAULT_SETPOINT);
			this.TEMP_CONTROL_FAULT_2.Location = new System.Drawing.Point(6, 6);
			this.panelStatus2.Controls.Add(this.TEMP_CONTROL_FAULT_2);
			this.TEMP_UNREGULATED_2.Location = new System.Drawing.Point(6, 32);
			this.panelStatus2.Controls.Add(this.TEMP_UNREGULATED_2);
			this.DEGAS_IS_OFF_2.Location = new System.Drawing.Point(6, 58);
			this.panelStatus2.Controls.Add(this.DEGAS_IS_OFF_2);
			this.MOTORS_DISABLED_2.Location = new System.Drawing.Point(6, 84);
			this.panelStatus2.Controls.Add(this.MOTORS_DISABLED_2);
			this.RF_ERROR_2.Location = new System.Drawing.Point(6, 110);
			this.panelStatus2.Controls.Add(this.RF_ERROR_2);
			this.STOP_SWITCH_PRESSED_2.Location = new System.Drawing.Point(6, 136);
			this.panelStatus2.Controls.Add(this.STOP_SWITCH_PRESSED_2);
			this.DOOR_OPEN_FAULT_2.Location = new System.Drawing.Point(6, 162);
			this.panelStatus2.Controls.Add(this.DOOR_OPEN_FAULT_2);
			this.WATER_TEMP_TOO_LOW_2.Location = new System.Drawing.Point(6, 188);
			this.panelStatus2.Controls.Add(this.WATER_TEMP_TOO_LOW_2);
			this.WATER_TEMP_TOO_HIGH_2.Location = new System.Drawing.Point(6, 214);
			this.panelStatus2.Controls.Add(this.WATER_TEMP_TOO_HIGH_2);
			this.LOW_WATER_LEVEL_2.Location = new System.Drawing.Point(6, 240);
			this.panelStatus2.Controls.Add(this.LOW_WATER_LEVEL_2);
			this.WATER_TANK2_FAULT_2.Location = new System.Drawing.Point(6, 266);
			this.panelStatus2.Controls.Add(this.WATER_TANK2_FAULT_2);
			this.WATER_TANK1_FAULT_2.Location = new System.Drawing.Point(6, 292);
			this.panelStatus2.Controls.Add(this.WATER_TANK1_FAULT_2);
			this.RF_DISABLED_BY_DTR_2.Location = new System.Drawing.Point(6, 318);
			this.panelStatus2.Controls.Add(this.RF_DISABLED_BY_DTR_2);
			this.WATER_NOT_DEGASSED_2.Location = new System.Drawing.Point(6, 344);
			this.panelStatus2.Controls.Add(this.WATER_NOT_DEGASSED_2);
			this.INTERLOCK_FAULT_2.Location = new System.Drawing.Point(6, 370);
			this.panelStatus2.Controls.Add(this.INTERLOCK_FAULT_2);
			this.COMM_ERROR_2.Location = new System.Drawing.Point(6, 396);
			this.panelStatus2.Controls.Add(this.COMM_ERROR_2);
			this.SAFE_TO_RUN_2.Location = new System.Drawing.Point(6, 422);
			this.panelStatus2.Controls.Add(this.SAFE_TO_RUN_2);
			this.SIDE_DOOR_OPEN_2.Location = new System.Drawing.Point(6, 448);
			this.panelStatus2.Controls.Add(this.SIDE_DOOR_OPEN_2);
			this.MOTION_ERROR_2.Location = new System.Drawing.Point(6, 474);
			this.panelStatus2.Controls.Add(this.MOTION_ERROR_2);
			this.TEMP_DEFAULT_SETPOINT_2.Location = new System.Drawing.Point(6, 500);
			this.panelStatus2.Controls.Add(this.TEMP_DEFAULT_SETPOINT_2);
			this.radLabel4.Size = new System.Drawing.Size(180, 20);
			this.radLabel4.Location = new System.Drawing.Point(6, 8);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabel4);
			this.radComboBoxInstrumentModel.Size = new System.Drawing.Size(180, 22);
			this.radComboBoxInstrumentModel.Location = new System.Drawing.Point(190, 6);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radComboBoxInstrumentModel);
			this.radLabel5.Size = new System.Drawing.Size(180, 20);
			this.radLabel5.Location = new System.Drawing.Point(6, 36);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabel5);
			this.radTextBoxInstrumentSerialNumber.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxInstrumentSerialNumber.Location = new System.Drawing.Point(190, 34);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radTextBoxInstrumentSerialNumber);
			this.radLabel6.Size = new System.Drawing.Size(180, 20);
			this.radLabel6.Location = new System.Drawing.Point(6, 64);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabel6);
			this.radTextBoxPumpSerialNumber.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxPumpSerialNumber.Location = new System.Drawing.Point(190, 62);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radTextBoxPumpSerialNumber);
			this.radLabel2.Size = new System.Drawing.Size(180, 20);
			this.radLabel2.Location = new System.Drawing.Point(6, 92);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabel2);
			this.radTextBoxRFControllerBoardSerialNo.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxRFControllerBoardSerialNo.Location = new System.Drawing.Point(190, 90);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radTextBoxRFControllerBoardSerialNo);
			this.radButtonWriteSerialNumberToFlash.Size = new System.Drawing.Size(180, 28);
			this.radButtonWriteSerialNumberToFlash.Location = new System.Drawing.Point(190, 118);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radButtonWriteSerialNumberToFlash);
			this.radLabel27.Size = new System.Drawing.Size(180, 20);
			this.radLabel27.Location = new System.Drawing.Point(6, 158);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabel27);
			this.radLabelDegasPumpOnTime.Size = new System.Drawing.Size(180, 20);
			this.radLabelDegasPumpOnTime.Location = new System.Drawing.Point(190, 158);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabelDegasPumpOnTime);
			this.radButtonResetDegasPumpOnTime.Size = new System.Drawing.Size(180, 28);
			this.radButtonResetDegasPumpOnTime.Location = new System.Drawing.Point(190, 182);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radButtonResetDegasPumpOnTime);
			this.radLabel13.Size = new System.Drawing.Size(180, 20);
			this.radLabel13.Location = new System.Drawing.Point(6, 222);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radLabel13);
			this.radSpinEditorWatchdogHaltThreshold.Location = new System.Drawing.Point(190, 220);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.radSpinEditorWatchdogHaltThreshold);
			this.checkBoxSimulateRuntimeData.Size = new System.Drawing.Size(180, 22);
			this.checkBoxSimulateRuntimeData.Location = new System.Drawing.Point(6, 252);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.checkBoxSimulateRuntimeData);
			this.labelInfo.Size = new System.Drawing.Size(360, 20);
			this.labelInfo.Location = new System.Drawing.Point(6, 280);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.labelInfo);
			this.panelStatus.Location = new System.Drawing.Point(380, 6);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.panelStatus);
			this.panelStatus2.Location = new System.Drawing.Point(621, 6);
			this.tabItemInstInfo.ContentPanel.Controls.Add(this.panelStatus2);
			this.radLabel28.Size = new System.Drawing.Size(180, 20);
			this.radLabel28.Location = new System.Drawing.Point(6, 8);
			this.tabItemFreqSweep.ContentPanel.Controls.Add(this.radLabel28);
			this.radSpinEditorFrequencySweepingPeriod.Location = new System.Drawing.Point(190, 6);
			this.tabItemFreqSweep.ContentPanel.Controls.Add(this.radSpinEditorFrequencySweepingPeriod);
			this.radLabel29.Size = new System.Drawing.Size(180, 20);
			this.radLabel29.Location = new System.Drawing.Point(6, 36);
			this.tabItemFreqSweep.ContentPanel.Controls.Add(this.radLabel29);
			this.radSpinEditorFrequencySweepingExcursion.Location = new System.Drawing.Point(190, 34);
			this.tabItemFreqSweep.ContentPanel.Controls.Add(this.radSpinEditorFrequencySweepingExcursion);
			this.radCheckBoxSafeFrequencySweeping.Size = new System.Drawing.Size(200, 22);
			this.radCheckBoxSafeFrequencySweeping.Location = new System.Drawing.Point(6, 62);
			this.tabItemFreqSweep.ContentPanel.Controls.Add(this.radCheckBoxSafeFrequencySweeping);
			this.radButtonWriteFrequencySweepingToFlash.Size = new System.Drawing.Size(240, 28);
			this.radButtonWriteFrequencySweepingToFlash.Location = new System.Drawing.Point(190, 90);
			this.tabItemFreqSweep.ContentPanel.Controls.Add(this.radButtonWriteFrequencySweepingToFlash);
			this.radLabel19.Size = new System.Drawing.Size(180, 20);
			this.radLabel19.Location = new System.Drawing.Point(6, 8);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel19);
			this.radComboBoxTransducerModel.Size = new System.Drawing.Size(180, 22);
			this.radComboBoxTransducerModel.Location = new System.Drawing.Point(190, 6);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radComboBoxTransducerModel);
			this.radLabel8.Size = new System.Drawing.Size(180, 20);
			this.radLabel8.Location = new System.Drawing.Point(6, 36);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel8);
			this.radTextBoxTransducerSerialNumber.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxTransducerSerialNumber.Location = new System.Drawing.Point(190, 34);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radTextBoxTransducerSerialNumber);
			this.radLabel9.Size = new System.Drawing.Size(180, 20);
			this.radLabel9.Location = new System.Drawing.Point(6, 64);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel9);
			this.radSpinEditorTransducerCenterFrequency.Location = new System.Drawing.Point(190, 62);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radSpinEditorTransducerCenterFrequency);
			this.radLabel10.Size = new System.Drawing.Size(180, 20);
			this.radLabel10.Location = new System.Drawing.Point(6, 92);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel10);
			this.radSpinEditorImpedance.Location = new System.Drawing.Point(190, 90);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radSpinEditorImpedance);
			this.radLabel11.Size = new System.Drawing.Size(180, 20);
			this.radLabel11.Location = new System.Drawing.Point(6, 120);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel11);
			this.radSpinEditorCalibImpedance.Location = new System.Drawing.Point(190, 118);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radSpinEditorCalibImpedance);
			this.radLabel15.Size = new System.Drawing.Size(180, 20);
			this.radLabel15.Location = new System.Drawing.Point(6, 148);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel15);
			this.radSpinEditorAcousticEfficiency.Location = new System.Drawing.Point(190, 146);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radSpinEditorAcousticEfficiency);
			this.radLabel16.Size = new System.Drawing.Size(180, 20);
			this.radLabel16.Location = new System.Drawing.Point(6, 176);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabel16);
			this.radLabelTransducerOnTime.Size = new System.Drawing.Size(180, 20);
			this.radLabelTransducerOnTime.Location = new System.Drawing.Point(190, 176);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radLabelTransducerOnTime);
			this.radButtonResetTransducerOnTime.Size = new System.Drawing.Size(180, 28);
			this.radButtonResetTransducerOnTime.Location = new System.Drawing.Point(190, 200);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radButtonResetTransducerOnTime);
			this.radButtonWriteTransducerInfoToFlash.Size = new System.Drawing.Size(240, 28);
			this.radButtonWriteTransducerInfoToFlash.Location = new System.Drawing.Point(190, 236);
			this.tabItemTransducer.ContentPanel.Controls.Add(this.radButtonWriteTransducerInfoToFlash);
			this.labelCurrentRevision.Size = new System.Drawing.Size(180, 20);
			this.labelCurrentRevision.Location = new System.Drawing.Point(6, 8);
			this.tabItemFirmwareUpdate.ContentPanel.Controls.Add(this.labelCurrentRevision);
			this.labelCurrentRevisionNumber.Size = new System.Drawing.Size(180, 20);
			this.labelCurrentRevisionNumber.Location = new System.Drawing.Point(190, 8);
			this.tabItemFirmwareUpdate.ContentPanel.Controls.Add(this.labelCurrentRevisionNumber);
			this.labelUpdateRevision.Size = new System.Drawing.Size(180, 20);
			this.labelUpdateRevision.Location = new System.Drawing.Point(6, 36);
			this.tabItemFirmwareUpdate.ContentPanel.Controls.Add(this.labelUpdateRevision);
			this.comboBoxRevisions.Size = new System.Drawing.Size(180, 22);
			this.comboBoxRevisions.Location = new System.Drawing.Point(190, 34);
			this.tabItemFirmwareUpdate.ContentPanel.Controls.Add(this.comboBoxRevisions);
			this.radButtonStartUpdate.Size = new System.Drawing.Size(180, 28);
			this.radButtonStartUpdate.Location = new System.Drawing.Point(190, 62);
			this.tabItemFirmwareUpdate.ContentPanel.Controls.Add(this.radButtonStartUpdate);
			this.richTextBoxOutput.Location = new System.Drawing.Point(6, 98);
			this.tabItemFirmwareUpdate.ContentPanel.Controls.Add(this.richTextBoxOutput);
			this.radLabel18.Size = new System.Drawing.Size(180, 20);
			this.radLabel18.Location = new System.Drawing.Point(6, 8);
			this.tabItemPowerBoard.ContentPanel.Controls.Add(this.radLabel18);
			this.radTextBoxPowerBoardSerialNo.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxPowerBoardSerialNo.Location = new System.Drawing.Point(190, 6);
			this.tabItemPowerBoard.ContentPanel.Controls.Add(this.radTextBoxPowerBoardSerialNo);
			this.gvCalibrationData.Location = new System.Drawing.Point(6, 34);
			this.tabItemPowerBoard.ContentPanel.Controls.Add(this.gvCalibrationData);
			this.radButtonSaveToFile.Size = new System.Drawing.Size(160, 28);
			this.radButtonSaveToFile.Location = new System.Drawing.Point(512, 34);
			this.tabItemPowerBoard.ContentPanel.Controls.Add(this.radButtonSaveToFile);
			this.radButtonLoadFromFile.Size = new System.Drawing.Size(160, 28);
			this.radButtonLoadFromFile.Location = new System.Drawing.Point(512, 68);
			this.tabItemPowerBoard.ContentPanel.Controls.Add(this.radButtonLoadFromFile);
			this.radButtonWritePowerBoardDataToFLash.Size = new System.Drawing.Size(240, 28);
			this.radButtonWritePowerBoardDataToFLash.Location = new System.Drawing.Point(6, 340);
			this.tabItemPowerBoard.ContentPanel.Controls.Add(this.radButtonWritePowerBoardDataToFLash);
			this.panelStatus.AutoScroll = true;
			this.panelStatus2.AutoScroll = true;
			this.gvCalibrationData.Columns.Add(this.Column1);
			this.gvCalibrationData.Columns.Add(this.Gain);
			this.gvCalibrationData.Columns.Add(this.Offset);
			this.tabItemPlates.ContentPanel.Controls.Add(this.platePanel1);
			this.panelMotion.Location = new System.Drawing.Point(6, 6);
			this.tabItemMotion.ContentPanel.Controls.Add(this.panelMotion);
			this.panelJog.Location = new System.Drawing.Point(532, 6);
			this.tabItemMotion.ContentPanel.Controls.Add(this.panelJog);
			this.panelShuttle.Location = new System.Drawing.Point(6, 326);
			this.tabItemMotion.ContentPanel.Controls.Add(this.panelShuttle);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem4);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem5);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem6);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem7);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem3);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem8);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem12);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem13);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem1);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem2);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem14);
			this.radComboBoxInstrumentModel.Items.Add(this.radComboBoxItem15);
			this.radComboBoxTransducerModel.Items.Add(this.tm_H104);
			this.radComboBoxTransducerModel.Items.Add(this.tm_H114);
			this.radComboBoxTransducerModel.Items.Add(this.tm_H159);
			this.radComboBoxTransducerModel.Items.Add(this.tm_H101);
			this.radComboBoxTransducerModel.Items.Add(this.tm_H191);
			this.radComboBoxTransducerModel.Items.Add(this.tm_H192);
			this.radButtonSaveSettings.Click += this.radButtonSaveSettings_Click;
			this.radButtonDiscardChanges.Click += this.radButtonDiscardChanges_Click;
			this.radButtonRestoreDefaults.Click += this.radButtonRestoreDefaults_Click;
			this.radListBox1.SelectedItemChanged += this.radListBox1_SelectedItemChanged;
			this.radTabStrip1.TabSelected += this.radTabStrip1_TabSelected;
			this.radButtonWriteFrequencySweepingToFlash.Click += this.radButtonWriteFrequencySweepingToFlash_Click;
			this.radButtonWriteTransducerInfoToFlash.Click += this.radButtonWriteTransducerInfoToFlash_Click;
			this.radButtonResetTransducerOnTime.Click += this.radButtonResetTransducerOnTime_Click;
			this.radButtonResetDegasPumpOnTime.Click += this.radButtonResetDegasPumpOnTime_Click;
			this.radButtonWriteSerialNumberToFlash.Click += this.radButtonWriteSerialNumberToFlash_Click;
			this.radButtonStartUpdate.Click += this.radButtonStartUpdate_Click;
			this.radButtonWritePowerBoardDataToFLash.Click += this.radButtonWritePowerBoardDataToFLash_Click;
			this.radButtonLoadFromFile.Click += this.radButtonLoadFromFile_Click;
			this.radButtonSaveToFile.Click += this.radButtonSaveToFile_Click;
			this.radSpinEditorWatchdogHaltThreshold.ValueChanged += this.radSpinEditorWatchdogHaltThreshold_ValueChanged;
			this.checkBoxSimulateRuntimeData.CheckedChanged += this.checkBoxSimulateRuntimeData_CheckedChanged;
			this.Load += this.SystemMaintainPanel_Load;
			this.tabItemMotion.ContentPanel.Enter += this.tabItemMotion_ContentPanel_Enter;
			this.tabItemMotion.ContentPanel.Leave += this.tabItemMotion_ContentPanel_Leave;
			this.Size = new System.Drawing.Size(900, 560);
			this.Name = "SystemMaintainPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorFrequencySweepingExcursion;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorFrequencySweepingPeriod;
        private Telerik.WinControls.UI.RadLabel radLabel28;
        private Telerik.WinControls.UI.RadCheckBox radCheckBoxSafeFrequencySweeping;
        private Telerik.WinControls.UI.RadLabel radLabel29;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorTransducerCenterFrequency;
        private Telerik.WinControls.UI.RadLabel radLabelTransducerOnTime;
        private Telerik.WinControls.UI.RadLabel radLabel17;
        private Telerik.WinControls.UI.RadLabel radLabel16;
        private Telerik.WinControls.UI.RadButton radButtonResetTransducerOnTime;
        private Telerik.WinControls.UI.RadLabel radLabel19;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private Telerik.WinControls.UI.RadLabel radLabel5;
        private Telerik.WinControls.UI.RadLabel radLabel6;
        private Telerik.WinControls.UI.RadTextBox radTextBoxPumpSerialNumber;
        private Telerik.WinControls.UI.RadTextBox radTextBoxInstrumentSerialNumber;
        private Telerik.WinControls.UI.RadComboBox radComboBoxInstrumentModel;
        private Telerik.WinControls.UI.RadTextBox radTextBoxTransducerSerialNumber;
        private Telerik.WinControls.UI.RadComboBox radComboBoxTransducerModel;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem4;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem5;
        private Telerik.WinControls.UI.RadLabel radLabel7;
        private Telerik.WinControls.UI.RadLabel radLabel8;
        private Telerik.WinControls.UI.RadLabel radLabel9;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem6;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem7;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorCalibImpedance;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem3;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem8;
        private Telerik.WinControls.UI.RadComboBoxItem tm_H104;
        private Telerik.WinControls.UI.RadComboBoxItem tm_H114;
        private Telerik.WinControls.UI.RadComboBoxItem tm_H159;
        private Telerik.WinControls.UI.RadButton radButtonWriteTransducerInfoToFlash;
        private Telerik.WinControls.Themes.Office2007SilverTheme office2007SilverTheme1;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadTabStrip radTabStrip1;
        private Telerik.WinControls.UI.TabItem tabItemInstInfo;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.TabItem tabItemFreqSweep;
        private Telerik.WinControls.UI.RadLabel radLabel12;
        private Telerik.WinControls.UI.TabItem tabItemTransducer;
        private Telerik.WinControls.UI.RadListBox radListBox1;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemInstInfo;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemFreqSweep;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemTransducer;
        private Telerik.WinControls.UI.RadLabel radLabel10;
        private Telerik.WinControls.Themes.Windows7Theme windows7Theme1;
        private Telerik.WinControls.UI.TabItem tabItemFirmwareUpdate;
        private Telerik.WinControls.UI.RadButton radButtonStartUpdate;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemFirmwareUpdate;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem12;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem13;
        private Telerik.WinControls.UI.RadLabel radLabel11;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorImpedance;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadTextBox radTextBoxRFControllerBoardSerialNo;
        private Telerik.WinControls.UI.RadLabel radLabel18;
        private Telerik.WinControls.UI.TabItem tabItemPowerBoard;
        private Telerik.WinControls.UI.RadTextBox radTextBoxPowerBoardSerialNo;
        private Telerik.WinControls.UI.RadLabel radLabel20;
        private Telerik.WinControls.UI.RadLabel radLabel21;
        private System.Windows.Forms.DataGridView gvCalibrationData;
        private Telerik.WinControls.UI.RadButton radButtonSaveToFile;
        private Telerik.WinControls.UI.RadButton radButtonLoadFromFile;
        private Telerik.WinControls.UI.RadButton radButtonWritePowerBoardDataToFLash;
        private Telerik.WinControls.UI.RadButton radButtonWriteFrequencySweepingToFlash;
        private Telerik.WinControls.UI.RadButton radButtonWriteSerialNumberToFlash;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Gain;
        private System.Windows.Forms.DataGridViewTextBoxColumn Offset;
        private Telerik.WinControls.UI.RadLabel radLabel27;
        private Telerik.WinControls.UI.RadLabel radLabelDegasPumpOnTime;
        private Telerik.WinControls.UI.RadButton radButtonResetDegasPumpOnTime;
        private CenteredLayoutPanel centeredLayoutPanel1;
        private Telerik.WinControls.UI.RadButton radButtonRestoreDefaults;
        private Telerik.WinControls.UI.RadButton radButtonDiscardChanges;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemRFPowerBoard;
        private System.Windows.Forms.RichTextBox richTextBoxOutput;
        private Telerik.WinControls.UI.RadLabel radLabel13;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorWatchdogHaltThreshold;
        private Telerik.WinControls.UI.RadLabel radLabel14;
        private Telerik.WinControls.UI.RadButton radButtonSaveSettings;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem1;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem2;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem14;
        private Telerik.WinControls.UI.RadComboBoxItem radComboBoxItem15;
        private Telerik.WinControls.UI.RadComboBoxItem tm_H101;
        private System.Windows.Forms.CheckBox checkBoxSimulateRuntimeData;
        private System.Windows.Forms.Panel panelStatus;
        private System.Windows.Forms.CheckBox TEMP_CONTROL_FAULT;
        private System.Windows.Forms.CheckBox TEMP_UNREGULATED;
        private System.Windows.Forms.CheckBox DEGAS_IS_OFF;
        private System.Windows.Forms.CheckBox MOTORS_DISABLED;
        private System.Windows.Forms.CheckBox RF_ERROR;
        private System.Windows.Forms.CheckBox STOP_SWITCH_PRESSED;
        private System.Windows.Forms.CheckBox DOOR_OPEN_FAULT;
        private System.Windows.Forms.CheckBox WATER_TEMP_TOO_LOW;
        private System.Windows.Forms.CheckBox WATER_TEMP_TOO_HIGH;
        private System.Windows.Forms.CheckBox LOW_WATER_LEVEL;
        private System.Windows.Forms.CheckBox WATER_TANK2_FAULT;
        private System.Windows.Forms.CheckBox WATER_TANK1_FAULT;
        private System.Windows.Forms.CheckBox RF_DISABLED_BY_DTR;
        private System.Windows.Forms.CheckBox WATER_NOT_DEGASSED;
        private System.Windows.Forms.CheckBox INTERLOCK_FAULT;
        private System.Windows.Forms.CheckBox COMM_ERROR;
        private System.Windows.Forms.CheckBox SAFE_TO_RUN;
        private Telerik.WinControls.UI.TabItem tabItemPlates;
        private PlatePanel platePanel1;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemPlates;
        private System.Windows.Forms.Panel panelStatus2;
        private System.Windows.Forms.CheckBox TEMP_CONTROL_FAULT_2;
        private System.Windows.Forms.CheckBox TEMP_UNREGULATED_2;
        private System.Windows.Forms.CheckBox DEGAS_IS_OFF_2;
        private System.Windows.Forms.CheckBox MOTORS_DISABLED_2;
        private System.Windows.Forms.CheckBox RF_ERROR_2;
        private System.Windows.Forms.CheckBox STOP_SWITCH_PRESSED_2;
        private System.Windows.Forms.CheckBox DOOR_OPEN_FAULT_2;
        private System.Windows.Forms.CheckBox WATER_TEMP_TOO_LOW_2;
        private System.Windows.Forms.CheckBox WATER_TEMP_TOO_HIGH_2;
        private System.Windows.Forms.CheckBox LOW_WATER_LEVEL_2;
        private System.Windows.Forms.CheckBox WATER_TANK2_FAULT_2;
        private System.Windows.Forms.CheckBox WATER_TANK1_FAULT_2;
        private System.Windows.Forms.CheckBox RF_DISABLED_BY_DTR_2;
        private System.Windows.Forms.CheckBox WATER_NOT_DEGASSED_2;
        private System.Windows.Forms.CheckBox INTERLOCK_FAULT_2;
        private System.Windows.Forms.CheckBox COMM_ERROR_2;
        private System.Windows.Forms.CheckBox SAFE_TO_RUN_2;
        private Telerik.WinControls.UI.TabItem tabItemMotion;
        private Telerik.WinControls.UI.RadListBoxItem radListBoxItemMotion;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.CheckBox SIDE_DOOR_OPEN_2;
        private System.Windows.Forms.CheckBox MOTION_ERROR_2;
        private System.Windows.Forms.CheckBox TEMP_DEFAULT_SETPOINT_2;
        private System.Windows.Forms.CheckBox SIDE_DOOR_OPEN;
        private System.Windows.Forms.CheckBox MOTION_ERROR;
        private System.Windows.Forms.CheckBox TEMP_DEFAULT_SETPOINT;
        private Telerik.WinControls.UI.RadSpinEditor radSpinEditorAcousticEfficiency;
        private Telerik.WinControls.UI.RadLabel radLabel15;
        private System.Windows.Forms.Panel panelMotion;
        private System.Windows.Forms.Panel panelJog;
        private System.Windows.Forms.Panel panelShuttle;
        private System.Windows.Forms.Label labelUpdateRevision;
        private System.Windows.Forms.Label labelCurrentRevisionNumber;
        private System.Windows.Forms.Label labelCurrentRevision;
        private System.Windows.Forms.ComboBox comboBoxRevisions;
        private Telerik.WinControls.UI.RadComboBoxItem tm_H191;
        private Telerik.WinControls.UI.RadComboBoxItem tm_H192;
    }
}
