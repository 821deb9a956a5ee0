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
	partial class SystemSettingsPanel
	{
		private void InitializeComponent()
		{
			this.radLabel24 = new RadLabel();
			this.radSpinEditorLogFilesExpirationWindow = new RadSpinEditor();
			this.radCheckBoxAutoDeleteLogFiles = new RadCheckBox();
			this.radLabel23 = new RadLabel();
			this.radSpinEditorHistoryFilesExpirationWindow = new RadSpinEditor();
			this.radCheckBoxAutoDeleteHistoryFiles = new RadCheckBox();
			this.radButtonLogFilesBrowse = new RadButton();
			this.radTextBoxLogFilesFolder = new RadTextBox();
			this.radLabel22 = new RadLabel();
			this.radButtonHistoryFilesBrowse = new RadButton();
			this.radTextBoxHistoryFilesFolder = new RadTextBox();
			this.radLabel20 = new RadLabel();
			this.radButtonMethodFilesBrowse = new RadButton();
			this.radTextBoxMethodFilesFolder = new RadTextBox();
			this.radLabel21 = new RadLabel();
			this.radButtonUserAdministration = new RadButton();
			this.radCheckBoxEnableAuthentication = new RadCheckBox();
			this.radButtonPrimePump = new RadButton();
			this.radLabel3 = new RadLabel();
			this.radSpinEditorStartPumpHour = new RadSpinEditor();
			this.radCheckBoxAutoStartDegasPump = new RadCheckBox();
			this.radLabelDegasPumpOnTime = new RadLabel();
			this.radLabel27 = new RadLabel();
			this.radButtonInstrumentLight = new RadButton();
			this.radLabelInstrumentLight = new RadLabel();
			this.radSpinEditorStopPumpHour = new RadSpinEditor();
			this.radCheckBoxAutoStopDegasPump = new RadCheckBox();
			this.radListBox1 = new RadListBox();
			this.radTabStrip1 = new RadTabStrip();
			this.tabItemCOM = new TabItem();
			this.tabItemAuthentication = new TabItem();
			this.tabItemInstrumentLight = new TabItem();
			this.tabItemFiles = new TabItem();
			this.tabItemDegasPump = new TabItem();
			this.picConnection = new PictureBox();
			this.labelConnection = new RadLabel();
			this.radLabel1 = new RadLabel();
			this.radGroupBox1 = new RadGroupBox();
			this.radRadioButtonCOMPort = new RadRadioButton();
			this.radRadioButtonUSBPort = new RadRadioButton();
			this.radRadioButtonSimulation = new RadRadioButton();
			this.radLabel15 = new RadLabel();
			this.radListBoxCommunicationPorts = new RadListBox();
			this.radLabel4 = new RadLabel();
			this.radLabel5 = new RadLabel();
			this.radLabel8 = new RadLabel();
			this.radLabel9 = new RadLabel();
			this.radLabel10 = new RadLabel();
			this.radLabel11 = new RadLabel();
			this.radLabel12 = new RadLabel();
			this.radListBoxItemCOM = new RadListBoxItem();
			this.radListBoxItemAuthentication = new RadListBoxItem();
			this.radListBoxItemInstrumentLight = new RadListBoxItem();
			this.radListBoxItemFiles = new RadListBoxItem();
			this.radListBoxItemDegasPump = new RadListBoxItem();
			this.miscellaneousTheme1 = new MiscellaneousTheme();
			this.radLabelStopPumpTime = new RadLabel();
			this.radLabelStartPumpTime = new RadLabel();
			this.radSpinEditorStopPumpMinute = new RadSpinEditor();
			this.radSpinEditorStartPumpMinute = new RadSpinEditor();
			this.radButtonConnect = new RadButton();
			this.radGroupBox2 = new RadGroupBox();
			this.radLabel2 = new RadLabel();
			this.radListBoxItem1 = new RadListBoxItem();
			this.radButtonDiscardChanges = new RadButton();
			this.radButtonRestoreDefaults = new RadButton();
			this.radButtonSaveChanges = new RadButton();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radGroupBox3 = new RadGroupBox();
			this.radButtonPlateFilesBrowse = new RadButton();
			this.radLabelPlates = new RadLabel();
			this.radTextBoxPlateFilesFolder = new RadTextBox();
			this.tabItemDevelopment = new TabItem();
			this.icMethodEditorCheckBox = new CheckBox();
			this.radListBoxItemDevelopment = new RadListBoxItem();
			this.devWarningText = new TextBox();
			this.label1 = new Label();
			this.numericUpDownMinTime = new NumericUpDown();
			this.labelMinTime = new Label();
			this.numericUpDownMaxTime = new NumericUpDown();
			this.labelMaxTime = new Label();
			this.SuspendLayout();
			// 
			// radLabel24
			// 
			this.radLabel24.Name = "radLabel24";
			this.radLabel24.Text = "days";
			// 
			// radSpinEditorLogFilesExpirationWindow
			// 
			this.radSpinEditorLogFilesExpirationWindow.Name = "radSpinEditorLogFilesExpirationWindow";
			this.radSpinEditorLogFilesExpirationWindow.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.radSpinEditorLogFilesExpirationWindow.Maximum = new decimal(new int[] {3650, 0, 0, 0});
			// 
			// radCheckBoxAutoDeleteLogFiles
			// 
			this.radCheckBoxAutoDeleteLogFiles.Name = "radCheckBoxAutoDeleteLogFiles";
			this.radCheckBoxAutoDeleteLogFiles.Text = "Auto delete log files older than";
			this.radCheckBoxAutoDeleteLogFiles.Size = new System.Drawing.Size(260, 22);
			// 
			// radLabel23
			// 
			this.radLabel23.Name = "radLabel23";
			this.radLabel23.Text = "days";
			// 
			// radSpinEditorHistoryFilesExpirationWindow
			// 
			this.radSpinEditorHistoryFilesExpirationWindow.Name = "radSpinEditorHistoryFilesExpirationWindow";
			this.radSpinEditorHistoryFilesExpirationWindow.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.radSpinEditorHistoryFilesExpirationWindow.Maximum = new decimal(new int[] {3650, 0, 0, 0});
			// 
			// radCheckBoxAutoDeleteHistoryFiles
			// 
			this.radCheckBoxAutoDeleteHistoryFiles.Name = "radCheckBoxAutoDeleteHistoryFiles";
			this.radCheckBoxAutoDeleteHistoryFiles.Text = "Auto delete history files older than";
			this.radCheckBoxAutoDeleteHistoryFiles.Size = new System.Drawing.Size(260, 22);
			// 
			// radButtonLogFilesBrowse
			// 
			this.radButtonLogFilesBrowse.Name = "radButtonLogFilesBrowse";
			this.radButtonLogFilesBrowse.Text = "Browse...";
			// 
			// radTextBoxLogFilesFolder
			// 
			this.radTextBoxLogFilesFolder.Name = "radTextBoxLogFilesFolder";
			this.radTextBoxLogFilesFolder.Size = new System.Drawing.Size(420, 22);
			// 
			// radLabel22
			// 
			this.radLabel22.Name = "radLabel22";
			this.radLabel22.Text = "Log files:";
			// 
			// radButtonHistoryFilesBrowse
			// 
			this.radButtonHistoryFilesBrowse.Name = "radButtonHistoryFilesBrowse";
			this.radButtonHistoryFilesBrowse.Text = "Browse...";
			// 
			// radTextBoxHistoryFilesFolder
			// 
			this.radTextBoxHistoryFilesFolder.Name = "radTextBoxHistoryFilesFolder";
			this.radTextBoxHistoryFilesFolder.Size = new System.Drawing.Size(420, 22);
			// 
			// radLabel20
			// 
			this.radLabel20.Name = "radLabel20";
			this.radLabel20.Text = "History files:";
			// 
			// radButtonMethodFilesBrowse
			// 
			this.radButtonMethodFilesBrowse.Name = "radButtonMethodFilesBrowse";
			this.radButtonMethodFilesBrowse.Text = "Browse...";
			// 
			// radTextBoxMethodFilesFolder
			// 
			this.radTextBoxMethodFilesFolder.Name = "radTextBoxMethodFilesFolder";
			this.radTextBoxMethodFilesFolder.Size = new System.Drawing.Size(420, 22);
			// 
			// radLabel21
			// 
			this.radLabel21.Name = "radLabel21";
			this.radLabel21.Text = "Method files:";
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
			this.radSpinEditorStartPumpHour.Maximum = new decimal(new int[] {23, 0, 0, 0});
			// 
			// radCheckBoxAutoStartDegasPump
			// 
			this.radCheckBoxAutoStartDegasPump.Name = "radCheckBoxAutoStartDegasPump";
			this.radCheckBoxAutoStartDegasPump.Text = "Auto Start Degas Pump";
			// 
			// radLabelDegasPumpOnTime
			// 
			this.radLabelDegasPumpOnTime.Name = "radLabelDegasPumpOnTime";
			this.radLabelDegasPumpOnTime.Text = "";
			// 
			// radLabel27
			// 
			this.radLabel27.Name = "radLabel27";
			this.radLabel27.Text = "Degas pump on time (h):";
			// 
			// radButtonInstrumentLight
			// 
			this.radButtonInstrumentLight.Name = "radButtonInstrumentLight";
			this.radButtonInstrumentLight.Text = "Instrument Light";
			// 
			// radLabelInstrumentLight
			// 
			this.radLabelInstrumentLight.Name = "radLabelInstrumentLight";
			this.radLabelInstrumentLight.Text = "";
			// 
			// radSpinEditorStopPumpHour
			// 
			this.radSpinEditorStopPumpHour.Name = "radSpinEditorStopPumpHour";
			this.radSpinEditorStopPumpHour.Maximum = new decimal(new int[] {23, 0, 0, 0});
			// 
			// radCheckBoxAutoStopDegasPump
			// 
			this.radCheckBoxAutoStopDegasPump.Name = "radCheckBoxAutoStopDegasPump";
			this.radCheckBoxAutoStopDegasPump.Text = "Auto Stop Degas Pump";
			// 
			// radListBox1
			// 
			this.radListBox1.Name = "radListBox1";
			this.radListBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.radListBox1.Width = 180;
			// 
			// radTabStrip1
			// 
			this.radTabStrip1.Name = "radTabStrip1";
			this.radTabStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tabItemCOM
			// 
			this.tabItemCOM.Name = "tabItemCOM";
			this.tabItemCOM.Text = "Communication";
			// 
			// tabItemAuthentication
			// 
			this.tabItemAuthentication.Name = "tabItemAuthentication";
			this.tabItemAuthentication.Text = "Authentication";
			// 
			// tabItemInstrumentLight
			// 
			this.tabItemInstrumentLight.Name = "tabItemInstrumentLight";
			this.tabItemInstrumentLight.Text = "Instrument Light";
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
			this.picConnection.Size = new System.Drawing.Size(32, 32);
			// 
			// labelConnection
			// 
			this.labelConnection.Name = "labelConnection";
			this.labelConnection.Text = "";
			// 
			// radLabel1
			// 
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Text = "Connection:";
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Text = "Port type";
			this.radGroupBox1.Size = new System.Drawing.Size(200, 110);
			// 
			// radRadioButtonCOMPort
			// 
			this.radRadioButtonCOMPort.Name = "radRadioButtonCOMPort";
			this.radRadioButtonCOMPort.Text = "COM port";
			// 
			// radRadioButtonUSBPort
			// 
			this.radRadioButtonUSBPort.Name = "radRadioButtonUSBPort";
			this.radRadioButtonUSBPort.Text = "USB port";
			// 
			// radRadioButtonSimulation
			// 
			this.radRadioButtonSimulation.Name = "radRadioButtonSimulation";
			this.radRadioButtonSimulation.Text = "Simulation";
			// 
			// radLabel15
			// 
			this.radLabel15.Name = "radLabel15";
			this.radLabel15.Text = "Communication ports:";
			// 
			// radListBoxCommunicationPorts
			// 
			this.radListBoxCommunicationPorts.Name = "radListBoxCommunicationPorts";
			this.radListBoxCommunicationPorts.Size = new System.Drawing.Size(200, 110);
			// 
			// radLabel4
			// 
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Text = "";
			// 
			// radLabel5
			// 
			this.radLabel5.Name = "radLabel5";
			this.radLabel5.Text = "";
			// 
			// radLabel8
			// 
			this.radLabel8.Name = "radLabel8";
			this.radLabel8.Text = "";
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
			// radLabel12
			// 
			this.radLabel12.Name = "radLabel12";
			this.radLabel12.Text = "";
			// 
			// radListBoxItemCOM
			// 
			this.radListBoxItemCOM.Name = "radListBoxItemCOM";
			this.radListBoxItemCOM.Text = "Communication";
			// 
			// radListBoxItemAuthentication
			// 
			this.radListBoxItemAuthentication.Name = "radListBoxItemAuthentication";
			this.radListBoxItemAuthentication.Text = "Authentication";
			// 
			// radListBoxItemInstrumentLight
			// 
			this.radListBoxItemInstrumentLight.Name = "radListBoxItemInstrumentLight";
			this.radListBoxItemInstrumentLight.Text = "Instrument Light";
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
			this.radLabelStopPumpTime.Text = "";
			// 
			// radLabelStartPumpTime
			// 
			this.radLabelStartPumpTime.Name = "radLabelStartPumpTime";
			this.radLabelStartPumpTime.Text = "";
			// 
			// radSpinEditorStopPumpMinute
			// 
			this.radSpinEditorStopPumpMinute.Name = "radSpinEditorStopPumpMinute";
			this.radSpinEditorStopPumpMinute.Maximum = new decimal(new int[] {59, 0, 0, 0});
			// 
			// radSpinEditorStartPumpMinute
			// 
			this.radSpinEditorStartPumpMinute.Name = "radSpinEditorStartPumpMinute";
			this.radSpinEditorStartPumpMinute.Maximum = new decimal(new int[] {59, 0, 0, 0});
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
			this.radGroupBox2.Visible = false;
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
			this.radButtonDiscardChanges.Text = "Discard";
			// 
			// radButtonRestoreDefaults
			// 
			this.radButtonRestoreDefaults.Name = "radButtonRestoreDefaults";
			this.radButtonRestoreDefaults.Text = "Restore Defaults";
			// 
			// radButtonSaveChanges
			// 
			this.radButtonSaveChanges.Name = "radButtonSaveChanges";
			this.radButtonSaveChanges.Text = "Save";
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.centeredLayoutPanel1.Height = 44;
			// 
			// radGroupBox3
			// 
			this.radGroupBox3.Name = "radGroupBox3";
			this.radGroupBox3.Text = "";
			this.radGroupBox3.Visible = false;
			// 
			// radButtonPlateFilesBrowse
			// 
			this.radButtonPlateFilesBrowse.Name = "radButtonPlateFilesBrowse";
			this.radButtonPlateFilesBrowse.Text = "Browse...";
			// 
			// radLabelPlates
			// 
			this.radLabelPlates.Name = "radLabelPlates";
			this.radLabelPlates.Text = "Plate files:";
			// 
			// radTextBoxPlateFilesFolder
			// 
			this.radTextBoxPlateFilesFolder.Name = "radTextBoxPlateFilesFolder";
			this.radTextBoxPlateFilesFolder.Size = new System.Drawing.Size(420, 22);
			// 
			// tabItemDevelopment
			// 
			this.tabItemDevelopment.Name = "tabItemDevelopment";
			this.tabItemDevelopment.Text = "Development";
			// 
			// icMethodEditorCheckBox
			// 
			this.icMethodEditorCheckBox.Name = "icMethodEditorCheckBox";
			this.icMethodEditorCheckBox.Text = "ic Method Editor Check Box";
			// 
			// radListBoxItemDevelopment
			// 
			this.radListBoxItemDevelopment.Name = "radListBoxItemDevelopment";
			this.radListBoxItemDevelopment.Text = "Development";
			// 
			// devWarningText
			// 
			this.devWarningText.Name = "devWarningText";
			// 
			// label1
			// 
			this.label1.Name = "label1";
			this.label1.Text = "";
			// 
			// numericUpDownMinTime
			// 
			this.numericUpDownMinTime.Name = "numericUpDownMinTime";
			// 
			// labelMinTime
			// 
			this.labelMinTime.Name = "labelMinTime";
			this.labelMinTime.Text = "Min Time";
			// 
			// numericUpDownMaxTime
			// 
			this.numericUpDownMaxTime.Name = "numericUpDownMaxTime";
			// 
			// labelMaxTime
			// 
			this.labelMaxTime.Name = "labelMaxTime";
			this.labelMaxTime.Text = "Max Time";
			this.Controls.Add(this.radTabStrip1);
			this.Controls.Add(this.radListBox1);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.radTabStrip1.Items.Add(this.tabItemCOM);
			this.radTabStrip1.Items.Add(this.tabItemAuthentication);
			this.radTabStrip1.Items.Add(this.tabItemInstrumentLight);
			this.radTabStrip1.Items.Add(this.tabItemFiles);
			this.radTabStrip1.Items.Add(this.tabItemDegasPump);
			this.radTabStrip1.Items.Add(this.tabItemDevelopment);
			this.radListBox1.Items.Add(this.radListBoxItemCOM);
			this.radListBox1.Items.Add(this.radListBoxItemAuthentication);
			this.radListBox1.Items.Add(this.radListBoxItemInstrumentLight);
			this.radListBox1.Items.Add(this.radListBoxItemFiles);
			this.radListBox1.Items.Add(this.radListBoxItemDegasPump);
			this.radListBox1.Items.Add(this.radListBoxItemDevelopment);
			this.radButtonDiscardChanges.Size = new System.Drawing.Size(100, 28);
			this.radButtonDiscardChanges.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonDiscardChanges);
			this.radButtonRestoreDefaults.Size = new System.Drawing.Size(100, 28);
			this.radButtonRestoreDefaults.Location = new System.Drawing.Point(112, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonRestoreDefaults);
			this.radButtonSaveChanges.Size = new System.Drawing.Size(100, 28);
			this.radButtonSaveChanges.Location = new System.Drawing.Point(218, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonSaveChanges);
			this.radGroupBox1.Location = new System.Drawing.Point(6, 6);
			this.tabItemCOM.ContentPanel.Controls.Add(this.radGroupBox1);
			this.radLabel15.Size = new System.Drawing.Size(140, 20);
			this.radLabel15.Location = new System.Drawing.Point(212, 6);
			this.tabItemCOM.ContentPanel.Controls.Add(this.radLabel15);
			this.radListBoxCommunicationPorts.Location = new System.Drawing.Point(358, 6);
			this.tabItemCOM.ContentPanel.Controls.Add(this.radListBoxCommunicationPorts);
			this.radButtonConnect.Size = new System.Drawing.Size(100, 28);
			this.radButtonConnect.Location = new System.Drawing.Point(564, 6);
			this.tabItemCOM.ContentPanel.Controls.Add(this.radButtonConnect);
			this.picConnection.Location = new System.Drawing.Point(670, 6);
			this.tabItemCOM.ContentPanel.Controls.Add(this.picConnection);
			this.labelConnection.Size = new System.Drawing.Size(140, 20);
			this.labelConnection.Location = new System.Drawing.Point(6, 122);
			this.tabItemCOM.ContentPanel.Controls.Add(this.labelConnection);
			this.radLabel1.Size = new System.Drawing.Size(140, 20);
			this.radLabel1.Location = new System.Drawing.Point(152, 122);
			this.tabItemCOM.ContentPanel.Controls.Add(this.radLabel1);
			this.radRadioButtonCOMPort.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonCOMPort.Location = new System.Drawing.Point(6, 20);
			this.radGroupBox1.Controls.Add(this.radRadioButtonCOMPort);
			this.radRadioButtonUSBPort.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonUSBPort.Location = new System.Drawing.Point(6, 48);
			this.radGroupBox1.Controls.Add(this.radRadioButtonUSBPort);
			this.radRadioButtonSimulation.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonSimulation.Location = new System.Drawing.Point(6, 76);
			this.radGroupBox1.Controls.Add(this.radRadioButtonSimulation);
			this.radButtonUserAdministration.Size = new System.Drawing.Size(140, 28);
			this.radButtonUserAdministration.Location = new System.Drawing.Point(6, 6);
			this.tabItemAuthentication.ContentPanel.Controls.Add(this.radButtonUserAdministration);
			this.radCheckBoxEnableAuthentication.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxEnableAuthentication.Location = new System.Drawing.Point(152, 6);
			this.tabItemAuthentication.ContentPanel.Controls.Add(this.radCheckBoxEnableAuthentication);
			this.radButtonInstrumentLight.Size = new System.Drawing.Size(100, 28);
			this.radButtonInstrumentLight.Location = new System.Drawing.Point(6, 6);
			this.tabItemInstrumentLight.ContentPanel.Controls.Add(this.radButtonInstrumentLight);
			this.radLabelInstrumentLight.Size = new System.Drawing.Size(140, 20);
			this.radLabelInstrumentLight.Location = new System.Drawing.Point(112, 6);
			this.tabItemInstrumentLight.ContentPanel.Controls.Add(this.radLabelInstrumentLight);
			this.radLabel21.Size = new System.Drawing.Size(140, 20);
			this.radLabel21.Location = new System.Drawing.Point(6, 6);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radLabel21);
			this.radTextBoxMethodFilesFolder.Location = new System.Drawing.Point(152, 6);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radTextBoxMethodFilesFolder);
			this.radButtonMethodFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonMethodFilesBrowse.Location = new System.Drawing.Point(578, 6);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radButtonMethodFilesBrowse);
			this.radLabel20.Size = new System.Drawing.Size(140, 20);
			this.radLabel20.Location = new System.Drawing.Point(6, 40);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radLabel20);
			this.radTextBoxHistoryFilesFolder.Location = new System.Drawing.Point(152, 40);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radTextBoxHistoryFilesFolder);
			this.radButtonHistoryFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonHistoryFilesBrowse.Location = new System.Drawing.Point(578, 40);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radButtonHistoryFilesBrowse);
			this.radLabel22.Size = new System.Drawing.Size(140, 20);
			this.radLabel22.Location = new System.Drawing.Point(6, 74);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radLabel22);
			this.radTextBoxLogFilesFolder.Location = new System.Drawing.Point(152, 74);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radTextBoxLogFilesFolder);
			this.radButtonLogFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonLogFilesBrowse.Location = new System.Drawing.Point(578, 74);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radButtonLogFilesBrowse);
			this.radLabelPlates.Size = new System.Drawing.Size(140, 20);
			this.radLabelPlates.Location = new System.Drawing.Point(6, 108);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radLabelPlates);
			this.radTextBoxPlateFilesFolder.Location = new System.Drawing.Point(152, 108);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radTextBoxPlateFilesFolder);
			this.radButtonPlateFilesBrowse.Size = new System.Drawing.Size(100, 28);
			this.radButtonPlateFilesBrowse.Location = new System.Drawing.Point(578, 108);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radButtonPlateFilesBrowse);
			this.radCheckBoxAutoDeleteHistoryFiles.Location = new System.Drawing.Point(6, 142);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radCheckBoxAutoDeleteHistoryFiles);
			this.radSpinEditorHistoryFilesExpirationWindow.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorHistoryFilesExpirationWindow.Location = new System.Drawing.Point(272, 142);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radSpinEditorHistoryFilesExpirationWindow);
			this.radLabel23.Size = new System.Drawing.Size(140, 20);
			this.radLabel23.Location = new System.Drawing.Point(358, 142);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radLabel23);
			this.radCheckBoxAutoDeleteLogFiles.Location = new System.Drawing.Point(6, 170);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radCheckBoxAutoDeleteLogFiles);
			this.radSpinEditorLogFilesExpirationWindow.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorLogFilesExpirationWindow.Location = new System.Drawing.Point(272, 170);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radSpinEditorLogFilesExpirationWindow);
			this.radLabel24.Size = new System.Drawing.Size(140, 20);
			this.radLabel24.Location = new System.Drawing.Point(358, 170);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radLabel24);
			this.radGroupBox2.Size = new System.Drawing.Size(420, 200);
			this.radGroupBox2.Location = new System.Drawing.Point(6, 198);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radGroupBox2);
			this.radGroupBox3.Size = new System.Drawing.Size(420, 200);
			this.radGroupBox3.Location = new System.Drawing.Point(6, 404);
			this.tabItemFiles.ContentPanel.Controls.Add(this.radGroupBox3);
			this.radCheckBoxAutoStartDegasPump.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxAutoStartDegasPump.Location = new System.Drawing.Point(6, 6);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radCheckBoxAutoStartDegasPump);
			this.radSpinEditorStartPumpHour.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStartPumpHour.Location = new System.Drawing.Point(192, 6);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radSpinEditorStartPumpHour);
			this.radSpinEditorStartPumpMinute.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStartPumpMinute.Location = new System.Drawing.Point(278, 6);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radSpinEditorStartPumpMinute);
			this.radLabelStartPumpTime.Size = new System.Drawing.Size(140, 20);
			this.radLabelStartPumpTime.Location = new System.Drawing.Point(364, 6);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radLabelStartPumpTime);
			this.radCheckBoxAutoStopDegasPump.Size = new System.Drawing.Size(180, 22);
			this.radCheckBoxAutoStopDegasPump.Location = new System.Drawing.Point(6, 34);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radCheckBoxAutoStopDegasPump);
			this.radSpinEditorStopPumpHour.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStopPumpHour.Location = new System.Drawing.Point(192, 34);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radSpinEditorStopPumpHour);
			this.radSpinEditorStopPumpMinute.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorStopPumpMinute.Location = new System.Drawing.Point(278, 34);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radSpinEditorStopPumpMinute);
			this.radLabelStopPumpTime.Size = new System.Drawing.Size(140, 20);
			this.radLabelStopPumpTime.Location = new System.Drawing.Point(364, 34);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radLabelStopPumpTime);
			this.radButtonPrimePump.Size = new System.Drawing.Size(100, 28);
			this.radButtonPrimePump.Location = new System.Drawing.Point(6, 66);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radButtonPrimePump);
			this.radLabel27.Size = new System.Drawing.Size(140, 20);
			this.radLabel27.Location = new System.Drawing.Point(112, 70);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radLabel27);
			this.radLabelDegasPumpOnTime.Size = new System.Drawing.Size(140, 20);
			this.radLabelDegasPumpOnTime.Location = new System.Drawing.Point(258, 70);
			this.tabItemDegasPump.ContentPanel.Controls.Add(this.radLabelDegasPumpOnTime);
			this.icMethodEditorCheckBox.Size = new System.Drawing.Size(180, 22);
			this.icMethodEditorCheckBox.Location = new System.Drawing.Point(6, 6);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.icMethodEditorCheckBox);
			this.devWarningText.Size = new System.Drawing.Size(180, 22);
			this.devWarningText.Location = new System.Drawing.Point(192, 6);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.devWarningText);
			this.label1.Size = new System.Drawing.Size(140, 20);
			this.label1.Location = new System.Drawing.Point(378, 6);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.label1);
			this.numericUpDownMinTime.Size = new System.Drawing.Size(420, 200);
			this.numericUpDownMinTime.Location = new System.Drawing.Point(6, 34);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.numericUpDownMinTime);
			this.labelMinTime.Size = new System.Drawing.Size(140, 20);
			this.labelMinTime.Location = new System.Drawing.Point(432, 34);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.labelMinTime);
			this.numericUpDownMaxTime.Size = new System.Drawing.Size(420, 200);
			this.numericUpDownMaxTime.Location = new System.Drawing.Point(6, 240);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.numericUpDownMaxTime);
			this.labelMaxTime.Size = new System.Drawing.Size(140, 20);
			this.labelMaxTime.Location = new System.Drawing.Point(432, 240);
			this.tabItemDevelopment.ContentPanel.Controls.Add(this.labelMaxTime);
			this.radRadioButtonCOMPort.ToggleStateChanged += this.radRadioButtonCOMPort_ToggleStateChanged;
			this.radRadioButtonUSBPort.ToggleStateChanged += this.radRadioButtonUSBPort_ToggleStateChanged;
			this.radRadioButtonSimulation.ToggleStateChanged += this.radRadioButtonSimulation_ToggleStateChanged;
			this.radTextBoxMethodFilesFolder.TextChanged += this.radTextBoxMethodFilesFolder_TextChanged;
			this.radButtonMethodFilesBrowse.Click += this.radButtonMethodFilesBrowse_Click;
			this.radButtonHistoryFilesBrowse.Click += this.radButtonHistoryFilesBrowse_Click;
			this.radButtonLogFilesBrowse.Click += this.radButtonLogFilesBrowse_Click;
			this.radButtonPlateFilesBrowse.Click += this.radButtonPlateFilesBrowse_Click;
			this.radCheckBoxAutoDeleteHistoryFiles.ToggleStateChanged += this.radCheckBoxAutoDeleteHistoryFiles_ToggleStateChanged;
			this.radCheckBoxAutoDeleteLogFiles.ToggleStateChanged += this.radCheckBoxAutoDeleteLogFiles_ToggleStateChanged;
			this.radButtonRestoreDefaults.Click += this.radButtonRestoreDefaults_Click;
			this.radButtonSaveChanges.Click += this.radButtonSaveChanges_Click;
			this.radButtonDiscardChanges.Click += this.radButtonDiscardChanges_Click;
			this.radButtonUserAdministration.Click += this.radButtonUserAdministration_Click;
			this.radCheckBoxEnableAuthentication.ToggleStateChanged += this.radCheckBoxEnableAuthentication_ToggleStateChanged;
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
			this.Load += this.SystemSettingsPanel_Load;
			this.radCheckBoxEnableAuthentication.ToggleStateChanging += this.radCheckBoxEnableAuthentication_ToggleStateChanging;
			this.numericUpDownMinTime.ValueChanged += this.numericUpDownMinTime_ValueChanged;
			this.numericUpDownMaxTime.ValueChanged += this.numericUpDownMaxTime_ValueChanged;
			this.Size = new System.Drawing.Size(900, 560);
			this.Name = "SystemSettingsPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
