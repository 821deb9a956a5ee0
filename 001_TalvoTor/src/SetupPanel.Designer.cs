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
	partial class SetupPanel
	{
		private void InitializeComponent()
		{
			this.radLabel24 = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorLogFilesExpirationWindow = new Telerik.WinControls.UI.RadSpinEditor();
			this.radCheckBoxAutoDeleteLogFiles = new Telerik.WinControls.UI.RadCheckBox();
			this.radLabel23 = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorHistoryFilesExpirationWindow = new Telerik.WinControls.UI.RadSpinEditor();
			this.radCheckBoxAutoDeleteHistoryFiles = new Telerik.WinControls.UI.RadCheckBox();
			this.radButtonLogFilesBrowse = new Telerik.WinControls.UI.RadButton();
			this.radTextBoxLogFilesFolder = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel22 = new Telerik.WinControls.UI.RadLabel();
			this.radButtonHistoryFilesBrowse = new Telerik.WinControls.UI.RadButton();
			this.radTextBoxHistoryFilesFolder = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel20 = new Telerik.WinControls.UI.RadLabel();
			this.radButtonMethodFilesBrowse = new Telerik.WinControls.UI.RadButton();
			this.radTextBoxMethodFilesFolder = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel21 = new Telerik.WinControls.UI.RadLabel();
			this.radButtonUserAdministration = new Telerik.WinControls.UI.RadButton();
			this.radCheckBoxEnableAuthentication = new Telerik.WinControls.UI.RadCheckBox();
			this.radButtonPrimePump = new Telerik.WinControls.UI.RadButton();
			this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorStartPumpHour = new Telerik.WinControls.UI.RadSpinEditor();
			this.radCheckBoxAutoStartDegasPump = new Telerik.WinControls.UI.RadCheckBox();
			this.radLabelDegasPumpOnTime = new Telerik.WinControls.UI.RadLabel();
			this.radLabel27 = new Telerik.WinControls.UI.RadLabel();
			this.radButtonInstrumentLight = new Telerik.WinControls.UI.RadButton();
			this.radLabelInstrumentLight = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorStopPumpHour = new Telerik.WinControls.UI.RadSpinEditor();
			this.radCheckBoxAutoStopDegasPump = new Telerik.WinControls.UI.RadCheckBox();
			this.radListBox1 = new Telerik.WinControls.UI.RadListBox();
			this.radTabStrip1 = new Telerik.WinControls.UI.RadTabStrip();
			this.tabItemCOM = new Telerik.WinControls.UI.TabItem();
			this.tabItemAuthentication = new Telerik.WinControls.UI.TabItem();
			this.tabItemInstrument = new Telerik.WinControls.UI.TabItem();
			this.tabItemFiles = new Telerik.WinControls.UI.TabItem();
			this.tabItemDegasPump = new Telerik.WinControls.UI.TabItem();
			this.picConnection = new System.Windows.Forms.PictureBox();
			this.labelConnection = new Telerik.WinControls.UI.RadLabel();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
			this.radRadioButtonCOMPort = new Telerik.WinControls.UI.RadRadioButton();
			this.radRadioButtonUSBPort = new Telerik.WinControls.UI.RadRadioButton();
			this.radRadioButtonSimulation = new Telerik.WinControls.UI.RadRadioButton();
			this.radLabel15 = new Telerik.WinControls.UI.RadLabel();
			this.radListBoxCommunicationPorts = new Telerik.WinControls.UI.RadListBox();
			this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel9 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel10 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel11 = new Telerik.WinControls.UI.RadLabel();
			this.radListBoxItemCOM = new Telerik.WinControls.UI.RadListBoxItem();
			this.radListBoxItemAuthentication = new Telerik.WinControls.UI.RadListBoxItem();
			this.radListBoxItemInstrument = new Telerik.WinControls.UI.RadListBoxItem();
			this.radListBoxItemFiles = new Telerik.WinControls.UI.RadListBoxItem();
			this.radListBoxItemDegasPump = new Telerik.WinControls.UI.RadListBoxItem();
			this.miscellaneousTheme1 = new Telerik.WinControls.Themes.MiscellaneousTheme();
			this.radLabelStopPumpTime = new Telerik.WinControls.UI.RadLabel();
			this.radLabelStartPumpTime = new Telerik.WinControls.UI.RadLabel();
			this.radSpinEditorStopPumpMinute = new Telerik.WinControls.UI.RadSpinEditor();
			this.radSpinEditorStartPumpMinute = new Telerik.WinControls.UI.RadSpinEditor();
			this.radButtonConnect = new Telerik.WinControls.UI.RadButton();
			this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
			this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
			this.radListBoxItem1 = new Telerik.WinControls.UI.RadListBoxItem();
			this.radButtonDiscardChanges = new Telerik.WinControls.UI.RadButton();
			this.radButtonRestoreDefaults = new Telerik.WinControls.UI.RadButton();
			this.radButtonSaveChanges = new Telerik.WinControls.UI.RadButton();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radGroupBox3 = new Telerik.WinControls.UI.RadGroupBox();
			this.radButtonLogin = new Telerik.WinControls.UI.RadButton();
			this.radLabelLoginUser = new Telerik.WinControls.UI.RadLabel();
			this.panelUser = new CenteredLayoutPanel();
			this.radButtonPlateFilesBrowse = new Telerik.WinControls.UI.RadButton();
			this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
			this.radTextBoxPlateFilesFolder = new Telerik.WinControls.UI.RadTextBox();
			this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
			this.radListBoxItem2 = new Telerik.WinControls.UI.RadListBoxItem();
			this.centeredLayoutPanel2 = new CenteredLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.centeredLayoutPanel3 = new CenteredLayoutPanel();
			this.centeredLayoutPanel4 = new CenteredLayoutPanel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.centeredLayoutPanel5 = new CenteredLayoutPanel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.radListBoxItem3 = new Telerik.WinControls.UI.RadListBoxItem();
			this.centeredLayoutPanel6 = new CenteredLayoutPanel();
			this.radListBoxItem4 = new Telerik.WinControls.UI.RadListBoxItem();
			this.SuspendLayout();
			// 
			// radLabel24
			// 
			this.radLabel24.Name = "radLabel24";
			this.radLabel24.Text = "";
			// 
			// radSpinEditorLogFilesExpirationWindow
			// 
			this.radSpinEditorLogFilesExpirationWindow.Name = "radSpinEditorLogFilesExpirationWindow";
			// 
			// radCheckBoxAutoDeleteLogFiles
			// 
			this.radCheckBoxAutoDeleteLogFiles.Name = "radCheckBoxAutoDeleteLogFiles";
			this.radCheckBoxAutoDeleteLogFiles.Text = "Auto Delete Log Files";
			// 
			// radLabel23
			// 
			this.radLabel23.Name = "radLabel23";
			this.radLabel23.Text = "";
			// 
			// radSpinEditorHistoryFilesExpirationWindow
			// 
			this.radSpinEditorHistoryFilesExpirationWindow.Name = "radSpinEditorHistoryFilesExpirationWindow";
			// 
			// radCheckBoxAutoDeleteHistoryFiles
			// 
			this.radCheckBoxAutoDeleteHistoryFiles.Name = "radCheckBoxAutoDeleteHistoryFiles";
			this.radCheckBoxAutoDeleteHistoryFiles.Text = "Auto Delete History Files";
			// 
			// radButtonLogFilesBrowse
			// 
			this.radButtonLogFilesBrowse.Name = "radButtonLogFilesBrowse";
			this.radButtonLogFilesBrowse.Text = "Log Files Browse";
			// 
			// radTextBoxLogFilesFolder
			// 
			this.radTextBoxLogFilesFolder.Name = "radTextBoxLogFilesFolder";
			// 
			// radLabel22
			// 
			this.radLabel22.Name = "radLabel22";
			this.radLabel22.Text = "";
			// 
			// radButtonHistoryFilesBrowse
			// 
			this.radButtonHistoryFilesBrowse.Name = "radButtonHistoryFilesBrowse";
			this.radButtonHistoryFilesBrowse.Text = "History Files Browse";
			// 
			// radTextBoxHistoryFilesFolder
			// 
			this.radTextBoxHistoryFilesFolder.Name = "radTextBoxHistoryFilesFolder";
			// 
			// radLabel20
			// 
			this.radLabel20.Name = "radLabel20";
			this.radLabel20.Text = "";
			// 
			// radButtonMethodFilesBrowse
			// 
			this.radButtonMethodFilesBrowse.Name = "radButtonMethodFilesBrowse";
			this.radButtonMethodFilesBrowse.Text = "Method Files Browse";
			// 
			// radTextBoxMethodFilesFolder
			// 
			this.radTextBoxMethodFilesFolder.Name = "radTextBoxMethodFilesFolder";
			// 
			// radLabel21
			// 
			this.radLabel21.Name = "radLabel21";
			this.radLabel21.Text = "";
			// 
			// radButtonUserAdministration
			// 
			this.radButtonUserAdministration.Name = "radButtonUserAdministration";
			this.radButtonUserAdministration.Text = "User Administration";
			// 
			// radCheckBoxEnableAuthentication
			// 
			this.radCheckBoxEnableAuthentication.Name = "radCheckBoxEnableAuthentication";
			this.radCheckBoxEnableAuthentication.Text = "Enable Authentication";
			// 
			// radButtonPrimePump
			// 
			this.radButtonPrimePump.Name = "radButtonPrimePump";
			this.radButtonPrimePump.Text = "Prime Pump";
			// 
			// radLabel3
			// 
			this.radLabel3.Name = "radLabel3";
			this.radLabel3.Text = "";
			// 
			// radSpinEditorStartPumpHour
			// 
			this.radSpinEditorStartPumpHour.Name = "radSpinEditorStartPumpHour";
			// 
			// radCheckBoxAutoStartDegasPump
			// 
			this.radCheckBoxAutoStartDegasPump.Name = "radCheckBoxAutoStartDegasPump";
			this.radCheckBoxAutoStartDegasPump.Text = "Auto Start Degas Pump";
			// 
			// radLabelDegasPumpOnTime
			// 
			this.radLabelDegasPumpOnTime.Name = "radLabelDegasPumpOnTime";
			this.radLabelDegasPumpOnTime.Text = "Degas Pump On Time";
			// 
			// radLabel27
			// 
			this.radLabel27.Name = "radLabel27";
			this.radLabel27.Text = "";
			// 
			// radButtonInstrumentLight
			// 
			this.radButtonInstrumentLight.Name = "radButtonInstrumentLight";
			this.radButtonInstrumentLight.Text = "Instrument Light";
			// 
			// radLabelInstrumentLight
			// 
			this.radLabelInstrumentLight.Name = "radLabelInstrumentLight";
			this.radLabelInstrumentLight.Text = "Instrument Light";
			// 
			// radSpinEditorStopPumpHour
			// 
			this.radSpinEditorStopPumpHour.Name = "radSpinEditorStopPumpHour";
			// 
			// radCheckBoxAutoStopDegasPump
			// 
			this.radCheckBoxAutoStopDegasPump.Name = "radCheckBoxAutoStopDegasPump";
			this.radCheckBoxAutoStopDegasPump.Text = "Auto Stop Degas Pump";
			// 
			// radListBox1
			// 
			this.radListBox1.Name = "radListBox1";
			// 
			// radTabStrip1
			// 
			this.radTabStrip1.Name = "radTabStrip1";
			// 
			// tabItemCOM
			// 
			this.tabItemCOM.Name = "tabItemCOM";
			this.tabItemCOM.Text = "COM";
			// 
			// tabItemAuthentication
			// 
			this.tabItemAuthentication.Name = "tabItemAuthentication";
			this.tabItemAuthentication.Text = "Authentication";
			// 
			// tabItemInstrument
			// 
			this.tabItemInstrument.Name = "tabItemInstrument";
			this.tabItemInstrument.Text = "Instrument";
			// 
			// tabItemFiles
			// 
			this.tabItemFiles.Name = "tabItemFiles";
			this.tabItemFiles.Text = "Files";
			// 
			// tabItemDegasPump
			// 
			this.tabItemDegasPump.Name = "tabItemDegasPump";
			this.tabItemDegasPump.Text = "Degas Pump";
			// 
			// picConnection
			// 
			this.picConnection.Name = "picConnection";
			// 
			// labelConnection
			// 
			this.labelConnection.Name = "labelConnection";
			this.labelConnection.Text = "Connection";
			// 
			// radLabel1
			// 
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Text = "";
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Text = "";
			// 
			// radRadioButtonCOMPort
			// 
			this.radRadioButtonCOMPort.Name = "radRadioButtonCOMPort";
			this.radRadioButtonCOMPort.Text = "COMPort";
			// 
			// radRadioButtonUSBPort
			// 
			this.radRadioButtonUSBPort.Name = "radRadioButtonUSBPort";
			this.radRadioButtonUSBPort.Text = "USBPort";
			// 
			// radRadioButtonSimulation
			// 
			this.radRadioButtonSimulation.Name = "radRadioButtonSimulation";
			this.radRadioButtonSimulation.Text = "Simulation";
			// 
			// radLabel15
			// 
			this.radLabel15.Name = "radLabel15";
			this.radLabel15.Text = "";
			// 
			// radListBoxCommunicationPorts
			// 
			this.radListBoxCommunicationPorts.Name = "radListBoxCommunicationPorts";
			// 
			// radLabel4
			// 
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Text = "";
			// 
			// radLabel9
			// 
			this.radLabel9.Name = "radLabel9";
			this.radLabel9.Text = "";
			// 
			// radLabel10
			// 
			this.radLabel10.Name = "radLabel10";
			this.radLabel10.Text = "";
			// 
			// radLabel11
			// 
			this.radLabel11.Name = "radLabel11";
			this.radLabel11.Text = "";
			// 
			// radListBoxItemCOM
			// 
			this.radListBoxItemCOM.Name = "radListBoxItemCOM";
			this.radListBoxItemCOM.Text = "COM";
			// 
			// radListBoxItemAuthentication
			// 
			this.radListBoxItemAuthentication.Name = "radListBoxItemAuthentication";
			this.radListBoxItemAuthentication.Text = "Authentication";
			// 
			// radListBoxItemInstrument
			// 
			this.radListBoxItemInstrument.Name = "radListBoxItemInstrument";
			this.radListBoxItemInstrument.Text = "Instrument";
			// 
			// radListBoxItemFiles
			// 
			this.radListBoxItemFiles.Name = "radListBoxItemFiles";
			this.radListBoxItemFiles.Text = "Files";
			// 
			// radListBoxItemDegasPump
			// 
			this.radListBoxItemDegasPump.Name = "radListBoxItemDegasPump";
			this.radListBoxItemDegasPump.Text = "Degas Pump";
			// 
			// miscellaneousTheme1
			// 
			// 
			// radLabelStopPumpTime
			// 
			this.radLabelStopPumpTime.Name = "radLabelStopPumpTime";
			this.radLabelStopPumpTime.Text = "Stop Pump Time";
			// 
			// radLabelStartPumpTime
			// 
			this.radLabelStartPumpTime.Name = "radLabelStartPumpTime";
			this.radLabelStartPumpTime.Text = "Start Pump Time";
			// 
			// radSpinEditorStopPumpMinute
			// 
			this.radSpinEditorStopPumpMinute.Name = "radSpinEditorStopPumpMinute";
			// 
			// radSpinEditorStartPumpMinute
			// 
			this.radSpinEditorStartPumpMinute.Name = "radSpinEditorStartPumpMinute";
			// 
			// radButtonConnect
			// 
			this.radButtonConnect.Name = "radButtonConnect";
			this.radButtonConnect.Text = "Connect";
			// 
			// radGroupBox2
			// 
			this.radGroupBox2.Name = "radGroupBox2";
			this.radGroupBox2.Text = "";
			// 
			// radLabel2
			// 
			this.radLabel2.Name = "radLabel2";
			this.radLabel2.Text = "";
			// 
			// radListBoxItem1
			// 
			this.radListBoxItem1.Name = "radListBoxItem1";
			this.radListBoxItem1.Text = "";
			// 
			// radButtonDiscardChanges
			// 
			this.radButtonDiscardChanges.Name = "radButtonDiscardChanges";
			this.radButtonDiscardChanges.Text = "Discard Changes";
			// 
			// radButtonRestoreDefaults
			// 
			this.radButtonRestoreDefaults.Name = "radButtonRestoreDefaults";
			this.radButtonRestoreDefaults.Text = "Restore Defaults";
			// 
			// radButtonSaveChanges
			// 
			this.radButtonSaveChanges.Name = "radButtonSaveChanges";
			this.radButtonSaveChanges.Text = "Save Changes";
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			// 
			// radGroupBox3
			// 
			this.radGroupBox3.Name = "radGroupBox3";
			this.radGroupBox3.Text = "";
			// 
			// radButtonLogin
			// 
			this.radButtonLogin.Name = "radButtonLogin";
			this.radButtonLogin.Text = "Login";
			// 
			// radLabelLoginUser
			// 
			this.radLabelLoginUser.Name = "radLabelLoginUser";
			this.radLabelLoginUser.Text = "Login User";
			// 
			// panelUser
			// 
			this.panelUser.Name = "panelUser";
			// 
			// radButtonPlateFilesBrowse
			// 
			this.radButtonPlateFilesBrowse.Name = "radButtonPlateFilesBrowse";
			this.radButtonPlateFilesBrowse.Text = "Plate Files Browse";
			// 
			// radLabel6
			// 
			this.radLabel6.Name = "radLabel6";
			this.radLabel6.Text = "";
			// 
			// radTextBoxPlateFilesFolder
			// 
			this.radTextBoxPlateFilesFolder.Name = "radTextBoxPlateFilesFolder";
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			// 
			// radListBoxItem2
			// 
			this.radListBoxItem2.Name = "radListBoxItem2";
			this.radListBoxItem2.Text = "";
			// 
			// centeredLayoutPanel2
			// 
			this.centeredLayoutPanel2.Name = "centeredLayoutPanel2";
			// 
			// panel1
			// 
			this.panel1.Name = "panel1";
			// 
			// centeredLayoutPanel3
			// 
			this.centeredLayoutPanel3.Name = "centeredLayoutPanel3";
			// 
			// centeredLayoutPanel4
			// 
			this.centeredLayoutPanel4.Name = "centeredLayoutPanel4";
			// 
			// panel2
			// 
			this.panel2.Name = "panel2";
			// 
			// panel3
			// 
			this.panel3.Name = "panel3";
			// 
			// centeredLayoutPanel5
			// 
			this.centeredLayoutPanel5.Name = "centeredLayoutPanel5";
			// 
			// panel4
			// 
			this.panel4.Name = "panel4";
			// 
			// radListBoxItem3
			// 
			this.radListBoxItem3.Name = "radListBoxItem3";
			this.radListBoxItem3.Text = "";
			// 
			// centeredLayoutPanel6
			// 
			this.centeredLayoutPanel6.Name = "centeredLayoutPanel6";
			// 
			// radListBoxItem4
			// 
			this.radListBoxItem4.Name = "radListBoxItem4";
			this.radListBoxItem4.Text = "";
			this.radLabel24.Size = new System.Drawing.Size(140, 20);
			this.radLabel24.Location = new System.Drawing.Point(6, 6);
			this.Controls.Add(this.radLabel24);
			this.radSpinEditorLogFilesExpirationWindow.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorLogFilesExpirationWindow.Location = new System.Drawing.Point(152, 6);
			this.Controls.Add(this.radSpinEditorLogFilesExpirationWindow);
			this.radCheckBoxAutoDeleteLogFiles.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxAutoDeleteLogFiles.Location = new System.Drawing.Point(238, 6);
			this.Controls.Add(this.radCheckBoxAutoDeleteLogFiles);
			this.radLabel23.Size = new System.Drawing.Size(140, 20);
			this.radLabel23.Location = new System.Drawing.Point(424, 6);
			this.Controls.Add(this.radLabel23);
			this.radSpinEditorHistoryFilesExpirationWindow.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorHistoryFilesExpirationWindow.Location = new System.Drawing.Point(570, 6);
			this.Controls.Add(this.radSpinEditorHistoryFilesExpirationWindow);
			this.radCheckBoxAutoDeleteHistoryFiles.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxAutoDeleteHistoryFiles.Location = new System.Drawing.Point(656, 6);
			this.Controls.Add(this.radCheckBoxAutoDeleteHistoryFiles);
			this.radButtonLogFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonLogFilesBrowse.Location = new System.Drawing.Point(6, 34);
			this.Controls.Add(this.radButtonLogFilesBrowse);
			this.radTextBoxLogFilesFolder.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxLogFilesFolder.Location = new System.Drawing.Point(112, 34);
			this.Controls.Add(this.radTextBoxLogFilesFolder);
			this.radLabel22.Size = new System.Drawing.Size(140, 20);
			this.radLabel22.Location = new System.Drawing.Point(298, 34);
			this.Controls.Add(this.radLabel22);
			this.radButtonHistoryFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonHistoryFilesBrowse.Location = new System.Drawing.Point(444, 34);
			this.Controls.Add(this.radButtonHistoryFilesBrowse);
			this.radTextBoxHistoryFilesFolder.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxHistoryFilesFolder.Location = new System.Drawing.Point(550, 34);
			this.Controls.Add(this.radTextBoxHistoryFilesFolder);
			this.radLabel20.Size = new System.Drawing.Size(140, 20);
			this.radLabel20.Location = new System.Drawing.Point(736, 34);
			this.Controls.Add(this.radLabel20);
			this.radButtonMethodFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonMethodFilesBrowse.Location = new System.Drawing.Point(6, 68);
			this.Controls.Add(this.radButtonMethodFilesBrowse);
			this.radTextBoxMethodFilesFolder.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxMethodFilesFolder.Location = new System.Drawing.Point(112, 68);
			this.Controls.Add(this.radTextBoxMethodFilesFolder);
			this.radLabel21.Size = new System.Drawing.Size(140, 20);
			this.radLabel21.Location = new System.Drawing.Point(298, 68);
			this.Controls.Add(this.radLabel21);
			this.radButtonUserAdministration.Size = new System.Drawing.Size(100, 28);
			this.radButtonUserAdministration.Location = new System.Drawing.Point(444, 68);
			this.Controls.Add(this.radButtonUserAdministration);
			this.radCheckBoxEnableAuthentication.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxEnableAuthentication.Location = new System.Drawing.Point(550, 68);
			this.Controls.Add(this.radCheckBoxEnableAuthentication);
			this.radButtonPrimePump.Size = new System.Drawing.Size(100, 28);
			this.radButtonPrimePump.Location = new System.Drawing.Point(736, 68);
			this.Controls.Add(this.radButtonPrimePump);
			this.radLabel3.Size = new System.Drawing.Size(140, 20);
			this.radLabel3.Location = new System.Drawing.Point(6, 102);
			this.Controls.Add(this.radLabel3);
			this.radSpinEditorStartPumpHour.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStartPumpHour.Location = new System.Drawing.Point(152, 102);
			this.Controls.Add(this.radSpinEditorStartPumpHour);
			this.radCheckBoxAutoStartDegasPump.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxAutoStartDegasPump.Location = new System.Drawing.Point(238, 102);
			this.Controls.Add(this.radCheckBoxAutoStartDegasPump);
			this.radLabelDegasPumpOnTime.Size = new System.Drawing.Size(140, 20);
			this.radLabelDegasPumpOnTime.Location = new System.Drawing.Point(424, 102);
			this.Controls.Add(this.radLabelDegasPumpOnTime);
			this.radLabel27.Size = new System.Drawing.Size(140, 20);
			this.radLabel27.Location = new System.Drawing.Point(570, 102);
			this.Controls.Add(this.radLabel27);
			this.radButtonInstrumentLight.Size = new System.Drawing.Size(100, 28);
			this.radButtonInstrumentLight.Location = new System.Drawing.Point(716, 102);
			this.Controls.Add(this.radButtonInstrumentLight);
			this.radLabelInstrumentLight.Size = new System.Drawing.Size(140, 20);
			this.radLabelInstrumentLight.Location = new System.Drawing.Point(6, 136);
			this.Controls.Add(this.radLabelInstrumentLight);
			this.radSpinEditorStopPumpHour.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStopPumpHour.Location = new System.Drawing.Point(152, 136);
			this.Controls.Add(this.radSpinEditorStopPumpHour);
			this.radCheckBoxAutoStopDegasPump.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxAutoStopDegasPump.Location = new System.Drawing.Point(238, 136);
			this.Controls.Add(this.radCheckBoxAutoStopDegasPump);
			this.radListBox1.Size = new System.Drawing.Size(200, 120);
			this.radListBox1.Location = new System.Drawing.Point(424, 136);
			this.Controls.Add(this.radListBox1);
			this.radTabStrip1.Size = new System.Drawing.Size(420, 200);
			this.radTabStrip1.Location = new System.Drawing.Point(6, 262);
			this.Controls.Add(this.radTabStrip1);
			this.picConnection.Size = new System.Drawing.Size(48, 48);
			this.picConnection.Location = new System.Drawing.Point(432, 262);
			this.Controls.Add(this.picConnection);
			this.labelConnection.Size = new System.Drawing.Size(140, 20);
			this.labelConnection.Location = new System.Drawing.Point(486, 262);
			this.Controls.Add(this.labelConnection);
			this.radLabel1.Size = new System.Drawing.Size(140, 20);
			this.radLabel1.Location = new System.Drawing.Point(632, 262);
			this.Controls.Add(this.radLabel1);
			this.radGroupBox1.Size = new System.Drawing.Size(420, 200);
			this.radGroupBox1.Location = new System.Drawing.Point(6, 468);
			this.Controls.Add(this.radGroupBox1);
			this.radRadioButtonCOMPort.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonCOMPort.Location = new System.Drawing.Point(432, 468);
			this.Controls.Add(this.radRadioButtonCOMPort);
			this.radRadioButtonUSBPort.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonUSBPort.Location = new System.Drawing.Point(598, 468);
			this.Controls.Add(this.radRadioButtonUSBPort);
			this.radRadioButtonSimulation.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonSimulation.Location = new System.Drawing.Point(6, 674);
			this.Controls.Add(this.radRadioButtonSimulation);
			this.radLabel15.Size = new System.Drawing.Size(140, 20);
			this.radLabel15.Location = new System.Drawing.Point(172, 674);
			this.Controls.Add(this.radLabel15);
			this.radListBoxCommunicationPorts.Size = new System.Drawing.Size(200, 120);
			this.radListBoxCommunicationPorts.Location = new System.Drawing.Point(318, 674);
			this.Controls.Add(this.radListBoxCommunicationPorts);
			this.radLabel4.Size = new System.Drawing.Size(140, 20);
			this.radLabel4.Location = new System.Drawing.Point(524, 674);
			this.Controls.Add(this.radLabel4);
			this.radLabel9.Size = new System.Drawing.Size(140, 20);
			this.radLabel9.Location = new System.Drawing.Point(670, 674);
			this.Controls.Add(this.radLabel9);
			this.radLabel10.Size = new System.Drawing.Size(140, 20);
			this.radLabel10.Location = new System.Drawing.Point(6, 800);
			this.Controls.Add(this.radLabel10);
			this.radLabel11.Size = new System.Drawing.Size(140, 20);
			this.radLabel11.Location = new System.Drawing.Point(152, 800);
			this.Controls.Add(this.radLabel11);
			this.radLabelStopPumpTime.Size = new System.Drawing.Size(140, 20);
			this.radLabelStopPumpTime.Location = new System.Drawing.Point(298, 800);
			this.Controls.Add(this.radLabelStopPumpTime);
			this.radLabelStartPumpTime.Size = new System.Drawing.Size(140, 20);
			this.radLabelStartPumpTime.Location = new System.Drawing.Point(444, 800);
			this.Controls.Add(this.radLabelStartPumpTime);
			this.radSpinEditorStopPumpMinute.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStopPumpMinute.Location = new System.Drawing.Point(590, 800);
			this.Controls.Add(this.radSpinEditorStopPumpMinute);
			this.radSpinEditorStartPumpMinute.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStartPumpMinute.Location = new System.Drawing.Point(676, 800);
			this.Controls.Add(this.radSpinEditorStartPumpMinute);
			this.radButtonConnect.Size = new System.Drawing.Size(100, 28);
			this.radButtonConnect.Location = new System.Drawing.Point(762, 800);
			this.Controls.Add(this.radButtonConnect);
			this.radGroupBox2.Size = new System.Drawing.Size(420, 200);
			this.radGroupBox2.Location = new System.Drawing.Point(6, 834);
			this.Controls.Add(this.radGroupBox2);
			this.radLabel2.Size = new System.Drawing.Size(140, 20);
			this.radLabel2.Location = new System.Drawing.Point(432, 834);
			this.Controls.Add(this.radLabel2);
			this.radButtonDiscardChanges.Size = new System.Drawing.Size(100, 28);
			this.radButtonDiscardChanges.Location = new System.Drawing.Point(578, 834);
			this.Controls.Add(this.radButtonDiscardChanges);
			this.radButtonRestoreDefaults.Size = new System.Drawing.Size(100, 28);
			this.radButtonRestoreDefaults.Location = new System.Drawing.Point(684, 834);
			this.Controls.Add(this.radButtonRestoreDefaults);
			this.radButtonSaveChanges.Size = new System.Drawing.Size(100, 28);
			this.radButtonSaveChanges.Location = new System.Drawing.Point(6, 1040);
			this.Controls.Add(this.radButtonSaveChanges);
			this.centeredLayoutPanel1.Size = new System.Drawing.Size(420, 200);
			this.centeredLayoutPanel1.Location = new System.Drawing.Point(112, 1040);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.radGroupBox3.Size = new System.Drawing.Size(420, 200);
			this.radGroupBox3.Location = new System.Drawing.Point(6, 1246);
			this.Controls.Add(this.radGroupBox3);
			this.radButtonLogin.Size = new System.Drawing.Size(100, 28);
			this.radButtonLogin.Location = new System.Drawing.Point(432, 1246);
			this.Controls.Add(this.radButtonLogin);
			this.radLabelLoginUser.Size = new System.Drawing.Size(140, 20);
			this.radLabelLoginUser.Location = new System.Drawing.Point(538, 1246);
			this.Controls.Add(this.radLabelLoginUser);
			this.panelUser.Size = new System.Drawing.Size(420, 200);
			this.panelUser.Location = new System.Drawing.Point(6, 1452);
			this.Controls.Add(this.panelUser);
			this.radButtonPlateFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonPlateFilesBrowse.Location = new System.Drawing.Point(432, 1452);
			this.Controls.Add(this.radButtonPlateFilesBrowse);
			this.radLabel6.Size = new System.Drawing.Size(140, 20);
			this.radLabel6.Location = new System.Drawing.Point(538, 1452);
			this.Controls.Add(this.radLabel6);
			this.radTextBoxPlateFilesFolder.Size = new System.Drawing.Size(180, 22);
			this.radTextBoxPlateFilesFolder.Location = new System.Drawing.Point(684, 1452);
			this.Controls.Add(this.radTextBoxPlateFilesFolder);
			this.radPanel1.Size = new System.Drawing.Size(420, 200);
			this.radPanel1.Location = new System.Drawing.Point(6, 1658);
			this.Controls.Add(this.radPanel1);
			this.centeredLayoutPanel2.Size = new System.Drawing.Size(420, 200);
			this.centeredLayoutPanel2.Location = new System.Drawing.Point(432, 1658);
			this.Controls.Add(this.centeredLayoutPanel2);
			this.panel1.Size = new System.Drawing.Size(420, 200);
			this.panel1.Location = new System.Drawing.Point(6, 1864);
			this.Controls.Add(this.panel1);
			this.centeredLayoutPanel3.Size = new System.Drawing.Size(420, 200);
			this.centeredLayoutPanel3.Location = new System.Drawing.Point(432, 1864);
			this.Controls.Add(this.centeredLayoutPanel3);
			this.centeredLayoutPanel4.Size = new System.Drawing.Size(420, 200);
			this.centeredLayoutPanel4.Location = new System.Drawing.Point(6, 2070);
			this.Controls.Add(this.centeredLayoutPanel4);
			this.panel2.Size = new System.Drawing.Size(420, 200);
			this.panel2.Location = new System.Drawing.Point(432, 2070);
			this.Controls.Add(this.panel2);
			this.panel3.Size = new System.Drawing.Size(420, 200);
			this.panel3.Location = new System.Drawing.Point(6, 2276);
			this.Controls.Add(this.panel3);
			this.centeredLayoutPanel5.Size = new System.Drawing.Size(420, 200);
			this.centeredLayoutPanel5.Location = new System.Drawing.Point(432, 2276);
			this.Controls.Add(this.centeredLayoutPanel5);
			this.panel4.Size = new System.Drawing.Size(420, 200);
			this.panel4.Location = new System.Drawing.Point(6, 2482);
			this.Controls.Add(this.panel4);
			this.centeredLayoutPanel6.Size = new System.Drawing.Size(420, 200);
			this.centeredLayoutPanel6.Location = new System.Drawing.Point(432, 2482);
			this.Controls.Add(this.centeredLayoutPanel6);
			this.radRadioButtonCOMPort.ToggleStateChanged += this.radRadioButtonCOMPort_ToggleStateChanged;
			this.radRadioButtonUSBPort.ToggleStateChanged += this.radRadioButtonUSBPort_ToggleStateChanged;
			this.radRadioButtonSimulation.ToggleStateChanged += this.radRadioButtonSimulation_ToggleStateChanged;
			this.radTextBoxMethodFilesFolder.TextChanged += this.radTextBoxMethodFilesFolder_TextChanged;
			this.radButtonMethodFilesBrowse.Click += this.radButtonMethodFilesBrowse_Click;
			this.radButtonHistoryFilesBrowse.Click += this.radButtonHistoryFilesBrowse_Click;
			this.radButtonLogFilesBrowse.Click += this.radButtonLogFilesBrowse_Click;
			this.radCheckBoxAutoDeleteHistoryFiles.ToggleStateChanged += this.radCheckBoxAutoDeleteHistoryFiles_ToggleStateChanged;
			this.radCheckBoxAutoDeleteLogFiles.ToggleStateChanged += this.radCheckBoxAutoDeleteLogFiles_ToggleStateChanged;
			this.radButtonRestoreDefaults.Click += this.radButtonRestoreDefaults_Click;
			this.radButtonSaveChanges.Click += this.radButtonSaveChanges_Click;
			this.radButtonDiscardChanges.Click += this.radButtonDiscardChanges_Click;
			this.radButtonUserAdministration.Click += this.radButtonUserAdministration_Click;
			this.radButtonPrimePump.Click += this.radButtonPrimePump_Click;
			this.radCheckBoxAutoStartDegasPump.ToggleStateChanged += this.radCheckBoxAutoStartDegasPump_ToggleStateChanged;
			this.radButtonInstrumentLight.Click += this.radButtonInstrumentLight_Click;
			this.radCheckBoxAutoStopDegasPump.ToggleStateChanged += this.radCheckBoxAutoStopDegasPump_ToggleStateChanged;
			this.radListBox1.SelectedItemChanged += this.radListBox1_SelectedItemChanged;
			this.radTabStrip1.TabSelected += this.radTabStrip1_TabSelected;
			this.radSpinEditorStartPumpHour.ValueChanged += this.radSpinEditorStartPumpHour_ValueChanged;
			this.radSpinEditorStartPumpMinute.ValueChanged += this.radSpinEditorStartPumpMinute_ValueChanged;
			this.radSpinEditorStopPumpHour.ValueChanged += this.radSpinEditorStopPumpHour_ValueChanged;
			this.radSpinEditorStopPumpMinute.ValueChanged += this.radSpinEditorStopPumpMinute_ValueChanged;
			this.radButtonConnect.Click += this.radButtonConnect_Click;
			this.radCheckBoxEnableAuthentication.Click += this.radCheckBoxEnableAuthentication_Click;
			this.radCheckBoxEnableAuthentication.KeyPress += this.radCheckBoxEnableAuthentication_KeyPress;
			this.radButtonLogin.Click += this.radButtonLogin_Click;
			this.radButtonPlateFilesBrowse.Click += this.radButtonPlateFilesBrowse_Click;
			this.Size = new System.Drawing.Size(900, 560);
			this.Name = "SetupPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
