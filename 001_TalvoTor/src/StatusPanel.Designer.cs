using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using BitFactory.Logging;
using LoggerExtension;
using Utilities;
using ScriptEngine;
using SerialCommHandler;
using Telerik.WinControls.Themes;
using Telerik.WinControls.Tests;
using Telerik.WinControls.UI;

namespace TalvoTor
{
	partial class StatusPanel
	{
		private void InitializeComponent()
		{
			this.radPanel1 = new RadPanel();
			this.customShape1 = new Telerik.WinControls.CustomShape();
			this.customShape2 = new Telerik.WinControls.OldShapeEditor.CustomShape();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.radPanel2 = new RadPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.radLabelWaterTank2 = new RadLabel();
			this.radLabelWaterTank2Status = new RadLabel();
			this.radLabelWaterTank1 = new RadLabel();
			this.radLabelWaterTank1Status = new RadLabel();
			this.radLabelWaterLevel = new RadLabel();
			this.radLabelWaterLevelStatus = new RadLabel();
			this.radLabelWaterTemp = new RadLabel();
			this.radLabelWaterTempStatus = new RadLabel();
			this.radLabelDegas = new RadLabel();
			this.radLabelDegasStatus = new RadLabel();
			this.radLabelOverride = new RadLabel();
			this.radLabelSystemCheck = new RadLabel();
			this.radLabelStatus = new RadLabel();
			this.tableLayoutPanel3 = new TableLayoutPanel();
			this.radLabelDegasPump = new RadLabel();
			this.radPanel3 = new RadPanel();
			this.pictureBoxDegasPumpToggle = new PictureBox();
			this.radLabelPumpStatus = new RadLabel();
			this.centeredLayoutPanel2 = new CenteredLayoutPanel();
			this.centeredLayoutPanel3 = new CenteredLayoutPanel();
			this.windows7Theme1 = new Telerik.WinControls.Themes.Windows7Theme();
			this.radLabelTempControl = new RadLabel();
			this.radLabelTempControlStatus = new RadLabel();
			this.radLabelMotor = new RadLabel();
			this.radLabelMotorStatus = new RadLabel();
			this.radLabelStop = new RadLabel();
			this.radLabelStopStatus = new RadLabel();
			this.radLabelSideDoor = new RadLabel();
			this.radLabelSideDoorStatus = new RadLabel();
			this.radLabelDoorOpen = new RadLabel();
			this.radLabelDoorOpenStatus = new RadLabel();
			this.checkBoxDegas = new System.Windows.Forms.CheckBox();
			this.checkBoxWaterTempOverride = new System.Windows.Forms.CheckBox();
			this.labelStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// customShape1
			// 
			// 
			// customShape2
			// 
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			// 
			// radPanel2
			// 
			this.radPanel2.Name = "radPanel2";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.RowCount = 14;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			// 
			// radLabelWaterTank2
			// 
			this.radLabelWaterTank2.Name = "radLabelWaterTank2";
			this.radLabelWaterTank2.Text = "Water Tank2";
			this.radLabelWaterTank2.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelWaterTank2Status
			// 
			this.radLabelWaterTank2Status.Name = "radLabelWaterTank2Status";
			this.radLabelWaterTank2Status.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelWaterTank2Status.Text = "";
			// 
			// radLabelWaterTank1
			// 
			this.radLabelWaterTank1.Name = "radLabelWaterTank1";
			this.radLabelWaterTank1.Text = "Water Tank1";
			this.radLabelWaterTank1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelWaterTank1Status
			// 
			this.radLabelWaterTank1Status.Name = "radLabelWaterTank1Status";
			this.radLabelWaterTank1Status.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelWaterTank1Status.Text = "";
			// 
			// radLabelWaterLevel
			// 
			this.radLabelWaterLevel.Name = "radLabelWaterLevel";
			this.radLabelWaterLevel.Text = "Water Level";
			this.radLabelWaterLevel.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelWaterLevelStatus
			// 
			this.radLabelWaterLevelStatus.Name = "radLabelWaterLevelStatus";
			this.radLabelWaterLevelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelWaterLevelStatus.Text = "";
			// 
			// radLabelWaterTemp
			// 
			this.radLabelWaterTemp.Name = "radLabelWaterTemp";
			this.radLabelWaterTemp.Text = "Water Temp";
			this.radLabelWaterTemp.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelWaterTempStatus
			// 
			this.radLabelWaterTempStatus.Name = "radLabelWaterTempStatus";
			this.radLabelWaterTempStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelWaterTempStatus.Text = "";
			// 
			// radLabelDegas
			// 
			this.radLabelDegas.Name = "radLabelDegas";
			this.radLabelDegas.Text = "Degas";
			this.radLabelDegas.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelDegasStatus
			// 
			this.radLabelDegasStatus.Name = "radLabelDegasStatus";
			this.radLabelDegasStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelDegasStatus.Text = "";
			// 
			// radLabelOverride
			// 
			this.radLabelOverride.Name = "radLabelOverride";
			this.radLabelOverride.Text = "Override";
			this.radLabelOverride.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelSystemCheck
			// 
			this.radLabelSystemCheck.Name = "radLabelSystemCheck";
			this.radLabelSystemCheck.Text = "System Check";
			this.radLabelSystemCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelStatus
			// 
			this.radLabelStatus.Name = "radLabelStatus";
			this.radLabelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelStatus.Text = "System Status";
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel3.ColumnCount = 3;
			this.tableLayoutPanel3.RowCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 48F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
			// 
			// radLabelDegasPump
			// 
			this.radLabelDegasPump.Name = "radLabelDegasPump";
			this.radLabelDegasPump.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelDegasPump.Text = "Degas Pump";
			// 
			// radPanel3
			// 
			this.radPanel3.Name = "radPanel3";
			this.radPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// pictureBoxDegasPumpToggle
			// 
			this.pictureBoxDegasPumpToggle.Name = "pictureBoxDegasPumpToggle";
			this.pictureBoxDegasPumpToggle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxDegasPumpToggle.Image = global::TalvoTor.Properties.Resources.pump_off;
			this.pictureBoxDegasPumpToggle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// radLabelPumpStatus
			// 
			this.radLabelPumpStatus.Name = "radLabelPumpStatus";
			this.radLabelPumpStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelPumpStatus.Text = "";
			// 
			// centeredLayoutPanel2
			// 
			this.centeredLayoutPanel2.Name = "centeredLayoutPanel2";
			// 
			// centeredLayoutPanel3
			// 
			this.centeredLayoutPanel3.Name = "centeredLayoutPanel3";
			// 
			// windows7Theme1
			// 
			// 
			// radLabelTempControl
			// 
			this.radLabelTempControl.Name = "radLabelTempControl";
			this.radLabelTempControl.Text = "Temp Control";
			this.radLabelTempControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelTempControlStatus
			// 
			this.radLabelTempControlStatus.Name = "radLabelTempControlStatus";
			this.radLabelTempControlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelTempControlStatus.Text = "";
			// 
			// radLabelMotor
			// 
			this.radLabelMotor.Name = "radLabelMotor";
			this.radLabelMotor.Text = "Motor";
			this.radLabelMotor.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelMotorStatus
			// 
			this.radLabelMotorStatus.Name = "radLabelMotorStatus";
			this.radLabelMotorStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelMotorStatus.Text = "";
			// 
			// radLabelStop
			// 
			this.radLabelStop.Name = "radLabelStop";
			this.radLabelStop.Text = "Stop";
			this.radLabelStop.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelStopStatus
			// 
			this.radLabelStopStatus.Name = "radLabelStopStatus";
			this.radLabelStopStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelStopStatus.Text = "";
			// 
			// radLabelSideDoor
			// 
			this.radLabelSideDoor.Name = "radLabelSideDoor";
			this.radLabelSideDoor.Text = "Side Door";
			this.radLabelSideDoor.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelSideDoorStatus
			// 
			this.radLabelSideDoorStatus.Name = "radLabelSideDoorStatus";
			this.radLabelSideDoorStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelSideDoorStatus.Text = "";
			// 
			// radLabelDoorOpen
			// 
			this.radLabelDoorOpen.Name = "radLabelDoorOpen";
			this.radLabelDoorOpen.Text = "Door Open";
			this.radLabelDoorOpen.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelDoorOpenStatus
			// 
			this.radLabelDoorOpenStatus.Name = "radLabelDoorOpenStatus";
			this.radLabelDoorOpenStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelDoorOpenStatus.Text = "";
			// 
			// checkBoxDegas
			// 
			this.checkBoxDegas.Name = "checkBoxDegas";
			this.checkBoxDegas.Text = "";
			this.checkBoxDegas.AutoSize = true;
			// 
			// checkBoxWaterTempOverride
			// 
			this.checkBoxWaterTempOverride.Name = "checkBoxWaterTempOverride";
			this.checkBoxWaterTempOverride.Text = "";
			this.checkBoxWaterTempOverride.AutoSize = true;
			// 
			// labelStatus
			// 
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelStatus.Text = "";
			this.Controls.Add(this.radPanel1);
			this.radPanel1.Controls.Add(this.tableLayoutPanel1);
			this.tableLayoutPanel1.Controls.Add(this.radLabelStatus, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelStatus, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.radLabelDegas, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.radLabelDegasStatus, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.checkBoxDegas, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterTemp, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterTempStatus, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.checkBoxWaterTempOverride, 2, 1);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterLevel, 0, 2);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterLevelStatus, 1, 2);
			this.tableLayoutPanel2.Controls.Add(this.radLabelTempControl, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this.radLabelTempControlStatus, 1, 3);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterTank1, 0, 4);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterTank1Status, 1, 4);
			this.tableLayoutPanel2.Controls.Add(this.radLabelStop, 0, 5);
			this.tableLayoutPanel2.Controls.Add(this.radLabelStopStatus, 1, 5);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterTank2, 0, 6);
			this.tableLayoutPanel2.Controls.Add(this.radLabelWaterTank2Status, 1, 6);
			this.tableLayoutPanel2.Controls.Add(this.radLabelMotor, 0, 7);
			this.tableLayoutPanel2.Controls.Add(this.radLabelMotorStatus, 1, 7);
			this.tableLayoutPanel2.Controls.Add(this.radLabelDoorOpen, 0, 8);
			this.tableLayoutPanel2.Controls.Add(this.radLabelDoorOpenStatus, 1, 8);
			this.tableLayoutPanel2.Controls.Add(this.radLabelOverride, 0, 9);
			this.tableLayoutPanel2.Controls.Add(this.radLabelSideDoor, 0, 10);
			this.tableLayoutPanel2.Controls.Add(this.radLabelSideDoorStatus, 1, 10);
			this.tableLayoutPanel2.Controls.Add(this.radLabelSystemCheck, 0, 11);
			this.tableLayoutPanel3.Controls.Add(this.radLabelDegasPump, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.radPanel3, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.radLabelPumpStatus, 2, 0);
			this.radPanel3.Controls.Add(this.pictureBoxDegasPumpToggle);
			this.pictureBoxDegasPumpToggle.Click += this.pictureBoxDegasPumpToggle_Click;
			this.checkBoxDegas.Click += this.checkBoxDegas_Click;
			this.checkBoxDegas.KeyPress += this.checkBoxDegas_KeyPress;
			this.checkBoxWaterTempOverride.Click += this.checkBoxWaterTempOverride_Click;
			this.checkBoxWaterTempOverride.KeyPress += this.checkBoxWaterTempOverride_KeyPress;
			this.Resize += this.StatusPanel_Resize;
			this.Size = new System.Drawing.Size(280, 460);
			this.Name = "StatusPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
