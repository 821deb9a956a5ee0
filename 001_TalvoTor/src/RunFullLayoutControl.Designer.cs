using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using Utilities;
using ScriptEngine;
using BitFactory.Logging;
using WelriNia;
using Telerik.WinControls;

namespace TalvoTor
{
	partial class RunFullLayoutControl
	{
		private void InitializeComponent()
		{
			this.methodPanel1 = new MethodPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
			this.radButtonRun = new Telerik.WinControls.UI.RadButton();
			this.statusPanel = new StatusPanel();
			this.radButtonPause = new Telerik.WinControls.UI.RadButton();
			this.radLabelNoMethods = new Telerik.WinControls.UI.RadLabel();
			this.radPanelPreviousMethods = new Telerik.WinControls.UI.RadPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.radPanelPlateControl = new Telerik.WinControls.UI.RadPanel();
			this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
			this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
			this.plateMotionControl = new PlateMotionControl();
			this.sonolabAnimationControl1 = new AnimationControl();
			this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
			this.pictureBoxDegasPumpSwitch = new System.Windows.Forms.PictureBox();
			this.pictureBoxLightSwitch = new System.Windows.Forms.PictureBox();
			this.plateControl = new PlateControl();
			this.operationMonitorControl1 = new OperationMonitorControl();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.SuspendLayout();
			// 
			// methodPanel1
			// 
			this.methodPanel1.Name = "methodPanel1";
			this.methodPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 256F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel4.ColumnCount = 2;
			this.tableLayoutPanel4.RowCount = 1;
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 290F));
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// tableLayoutPanel5
			// 
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel5.ColumnCount = 1;
			this.tableLayoutPanel5.RowCount = 2;
			this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
			this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// radButtonRun
			// 
			this.radButtonRun.Name = "radButtonRun";
			this.radButtonRun.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radButtonRun.Text = "Run";
			// 
			// statusPanel
			// 
			this.statusPanel.Name = "statusPanel";
			this.statusPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radButtonPause
			// 
			this.radButtonPause.Name = "radButtonPause";
			this.radButtonPause.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radButtonPause.Text = "Pause";
			// 
			// radLabelNoMethods
			// 
			this.radLabelNoMethods.Name = "radLabelNoMethods";
			this.radLabelNoMethods.Text = "No methods";
			// 
			// radPanelPreviousMethods
			// 
			this.radPanelPreviousMethods.Name = "radPanelPreviousMethods";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.RowCount = 1;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel3.ColumnCount = 2;
			this.tableLayoutPanel3.RowCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
			// 
			// radPanelPlateControl
			// 
			this.radPanelPlateControl.Name = "radPanelPlateControl";
			this.radPanelPlateControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tableLayoutPanel6
			// 
			this.tableLayoutPanel6.Name = "tableLayoutPanel6";
			this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel6.ColumnCount = 2;
			this.tableLayoutPanel6.RowCount = 2;
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 0F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// plateMotionControl
			// 
			this.plateMotionControl.Name = "plateMotionControl";
			this.plateMotionControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// sonolabAnimationControl1
			// 
			this.sonolabAnimationControl1.Name = "sonolabAnimationControl1";
			this.sonolabAnimationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tableLayoutPanel7
			// 
			this.tableLayoutPanel7.Name = "tableLayoutPanel7";
			this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel7.ColumnCount = 2;
			this.tableLayoutPanel7.RowCount = 1;
			this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			// 
			// pictureBoxDegasPumpSwitch
			// 
			this.pictureBoxDegasPumpSwitch.Name = "pictureBoxDegasPumpSwitch";
			this.pictureBoxDegasPumpSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxDegasPumpSwitch.BackgroundImage = global::TalvoTor.Properties.Resources.push_button_degas_pump_red;
			this.pictureBoxDegasPumpSwitch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			// 
			// pictureBoxLightSwitch
			// 
			this.pictureBoxLightSwitch.Name = "pictureBoxLightSwitch";
			this.pictureBoxLightSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxLightSwitch.BackgroundImage = global::TalvoTor.Properties.Resources.push_button_light_off;
			this.pictureBoxLightSwitch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			// 
			// plateControl
			// 
			this.plateControl.Name = "plateControl";
			this.plateControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// operationMonitorControl1
			// 
			this.operationMonitorControl1.Name = "operationMonitorControl1";
			this.operationMonitorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.SplitterDistance = 400;
			this.sonolabAnimationControl1.DockChanged += (s, e) => this.splitContainer1.Panel2Collapsed = this.sonolabAnimationControl1.Dock != System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.tableLayoutPanel1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2);
			this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4);
			this.tableLayoutPanel3.Controls.Add(this.radPanelPlateControl);
			this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5);
			this.tableLayoutPanel4.Controls.Add(this.splitContainer1);
			this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel7);
			this.tableLayoutPanel5.Controls.Add(this.statusPanel);
			this.tableLayoutPanel7.Controls.Add(this.radButtonRun);
			this.tableLayoutPanel7.Controls.Add(this.radButtonPause);
			this.splitContainer1.Panel1.Controls.Add(this.radPanel1);
			this.splitContainer1.Panel2.Controls.Add(this.sonolabAnimationControl1);
			this.radPanel1.Controls.Add(this.operationMonitorControl1);
			this.radPanelPlateControl.Controls.Add(this.tableLayoutPanel6);
			this.tableLayoutPanel6.Controls.Add(this.pictureBoxDegasPumpSwitch, 0, 0);
			this.tableLayoutPanel6.Controls.Add(this.pictureBoxLightSwitch, 1, 0);
			this.tableLayoutPanel6.Controls.Add(this.plateControl, 0, 1);
			this.tableLayoutPanel6.Controls.Add(this.plateMotionControl, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.methodPanel1);
			this.radLabelNoMethods.Size = new System.Drawing.Size(140, 20);
			this.radLabelNoMethods.Location = new System.Drawing.Point(6, 6);
			this.radPanelPreviousMethods.Controls.Add(this.radLabelNoMethods);
			this.radButtonRun.Click += this.radButtonRun_Click;
			this.radButtonPause.Click += this.radButtonPause_Click;
			this.Resize += this.RunFullLayoutControl_Resize;
			this.pictureBoxDegasPumpSwitch.Click += this.pictureBoxDegasPumpSwitch_Click;
			this.pictureBoxLightSwitch.Click += this.pictureBoxLightSwitch_Click;
			this.methodPanel1.PlateControl = this.plateControl;
			this.methodPanel1.StepsLoaded += this.methodPanel1_StepsLoaded;
			this.plateMotionControl.HomeButtonClicked += this.plateMotionControl_HomeButtonClicked;
			this.plateMotionControl.LoadButtonClicked += this.plateMotionControl_LoadButtonClicked;
			this.plateMotionControl.MoveButtonClicked += this.plateMotionControl_MoveButtonClicked;
			this.InitializeStatusPanelE220();
			this.Size = new System.Drawing.Size(1000, 640);
			this.Name = "RunFullLayoutControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
