using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using ScriptEngine;
using Utilities;

namespace TalvoTor
{
	partial class MethodPanel
	{
		private void InitializeComponent()
		{
			this.tableLayoutPanelFull = new System.Windows.Forms.TableLayoutPanel();
			this.panelMethod = new Telerik.WinControls.UI.RadPanel();
			this.radButtonDropDown = new Telerik.WinControls.UI.RadButton();
			this.radButtonChangeMethod = new Telerik.WinControls.UI.RadButton();
			this.radButtonNewMethod = new Telerik.WinControls.UI.RadButton();
			this.radTextBoxMethodName = new Telerik.WinControls.UI.RadTextBox();
			this.radLabelName = new Telerik.WinControls.UI.RadLabel();
			this.radLabelTotalDuration = new Telerik.WinControls.UI.RadLabel();
			this.radTabStripNotes = new Telerik.WinControls.UI.RadTabStrip();
			this.tabItemCreationNotes = new Telerik.WinControls.UI.TabItem();
			this.tabItemRunNotes = new Telerik.WinControls.UI.TabItem();
			this.office2007SilverTheme1 = new Telerik.WinControls.Themes.Office2007SilverTheme();
			this.radTextBoxCreationNotes = new Telerik.WinControls.UI.RadTextBox();
			this.radTextBoxRunNotes = new Telerik.WinControls.UI.RadTextBox();
			this.miscellaneousTheme1 = new Telerik.WinControls.Themes.MiscellaneousTheme();
			this.radLabelTimeStatic = new Telerik.WinControls.UI.RadLabel();
			this.radButtonNotes = new Telerik.WinControls.UI.RadButton();
			this.radLabelNotes = new Telerik.WinControls.UI.RadLabel();
			this.radPanelRunInfo = new Telerik.WinControls.UI.RadPanel();
			this.radPanelCreationInfo = new Telerik.WinControls.UI.RadPanel();
			this.breezeExtendedTheme1 = new Telerik.WinControls.Themes.BreezeExtendedTheme();
			this.windows7Theme1 = new Telerik.WinControls.Themes.Windows7Theme();
			this.vistaTheme1 = new Telerik.WinControls.Themes.VistaTheme();
			this.panelTemp = new CenteredLayoutPanel();
			this.radPanelSteps = new Telerik.WinControls.UI.RadPanel();
			this.radLabelTemperatureRange = new Telerik.WinControls.UI.RadLabel();
			this.radLabelTempSetpoint = new Telerik.WinControls.UI.RadLabel();
			this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
			this.panelSetpoint = new System.Windows.Forms.Panel();
			this.panelMinTemp = new System.Windows.Forms.Panel();
			this.panelMaxTemp = new System.Windows.Forms.Panel();
			this.buttonShowAllSamples = new System.Windows.Forms.Button();
			this.labelWarning = new System.Windows.Forms.Label();
			this.labelMinTemp = new System.Windows.Forms.Label();
			this.labelSetpoint = new System.Windows.Forms.Label();
			this.labelMaxTemp = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tableLayoutPanelFull
			// 
			this.tableLayoutPanelFull.Name = "tableLayoutPanelFull";
			this.tableLayoutPanelFull.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelFull.ColumnCount = 1;
			this.tableLayoutPanelFull.RowCount = 2;
			this.tableLayoutPanelFull.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.tableLayoutPanelFull.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// panelMethod
			// 
			this.panelMethod.Name = "panelMethod";
			this.panelMethod.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radButtonDropDown
			// 
			this.radButtonDropDown.Name = "radButtonDropDown";
			this.radButtonDropDown.Text = "v";
			this.radButtonDropDown.Size = new System.Drawing.Size(28, 24);
			// 
			// radButtonChangeMethod
			// 
			this.radButtonChangeMethod.Name = "radButtonChangeMethod";
			this.radButtonChangeMethod.Text = "Change";
			this.radButtonChangeMethod.Size = new System.Drawing.Size(70, 26);
			// 
			// radButtonNewMethod
			// 
			this.radButtonNewMethod.Name = "radButtonNewMethod";
			this.radButtonNewMethod.Text = "New";
			this.radButtonNewMethod.Size = new System.Drawing.Size(70, 26);
			// 
			// radTextBoxMethodName
			// 
			this.radTextBoxMethodName.Name = "radTextBoxMethodName";
			this.radTextBoxMethodName.ReadOnly = true;
			this.radTextBoxMethodName.Size = new System.Drawing.Size(300, 22);
			// 
			// radLabelName
			// 
			this.radLabelName.Name = "radLabelName";
			this.radLabelName.Text = "Method:";
			this.radLabelName.Size = new System.Drawing.Size(60, 22);
			// 
			// radLabelTotalDuration
			// 
			this.radLabelTotalDuration.Name = "radLabelTotalDuration";
			this.radLabelTotalDuration.Text = "";
			this.radLabelTotalDuration.Size = new System.Drawing.Size(100, 22);
			// 
			// radTabStripNotes
			// 
			this.radTabStripNotes.Name = "radTabStripNotes";
			this.radTabStripNotes.Location = new System.Drawing.Point(0, 104);
			this.radTabStripNotes.Size = new System.Drawing.Size(700, 95);
			this.radTabStripNotes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			// 
			// tabItemCreationNotes
			// 
			this.tabItemCreationNotes.Name = "tabItemCreationNotes";
			this.tabItemCreationNotes.Text = "Creation Notes";
			// 
			// tabItemRunNotes
			// 
			this.tabItemRunNotes.Name = "tabItemRunNotes";
			this.tabItemRunNotes.Text = "Run Notes";
			// 
			// office2007SilverTheme1
			// 
			// 
			// radTextBoxCreationNotes
			// 
			this.radTextBoxCreationNotes.Name = "radTextBoxCreationNotes";
			this.radTextBoxCreationNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radTextBoxCreationNotes.Multiline = true;
			this.radTextBoxCreationNotes.ReadOnly = true;
			// 
			// radTextBoxRunNotes
			// 
			this.radTextBoxRunNotes.Name = "radTextBoxRunNotes";
			this.radTextBoxRunNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radTextBoxRunNotes.Multiline = true;
			// 
			// miscellaneousTheme1
			// 
			// 
			// radLabelTimeStatic
			// 
			this.radLabelTimeStatic.Name = "radLabelTimeStatic";
			this.radLabelTimeStatic.Text = "Total duration:";
			this.radLabelTimeStatic.Size = new System.Drawing.Size(100, 22);
			// 
			// radButtonNotes
			// 
			this.radButtonNotes.Name = "radButtonNotes";
			this.radButtonNotes.Text = "Notes";
			this.radButtonNotes.Size = new System.Drawing.Size(70, 26);
			// 
			// radLabelNotes
			// 
			this.radLabelNotes.Name = "radLabelNotes";
			this.radLabelNotes.Text = "";
			this.radLabelNotes.Size = new System.Drawing.Size(60, 22);
			// 
			// radPanelRunInfo
			// 
			this.radPanelRunInfo.Name = "radPanelRunInfo";
			this.radPanelRunInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.radPanelRunInfo.Height = 22;
			// 
			// radPanelCreationInfo
			// 
			this.radPanelCreationInfo.Name = "radPanelCreationInfo";
			this.radPanelCreationInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.radPanelCreationInfo.Height = 22;
			// 
			// breezeExtendedTheme1
			// 
			// 
			// windows7Theme1
			// 
			// 
			// vistaTheme1
			// 
			// 
			// panelTemp
			// 
			this.panelTemp.Name = "panelTemp";
			this.panelTemp.Size = new System.Drawing.Size(560, 26);
			// 
			// radPanelSteps
			// 
			this.radPanelSteps.Name = "radPanelSteps";
			this.radPanelSteps.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radPanelSteps.AutoScroll = true;
			// 
			// radLabelTemperatureRange
			// 
			this.radLabelTemperatureRange.Name = "radLabelTemperatureRange";
			this.radLabelTemperatureRange.Text = "Temperature range:";
			this.radLabelTemperatureRange.Size = new System.Drawing.Size(120, 22);
			// 
			// radLabelTempSetpoint
			// 
			this.radLabelTempSetpoint.Name = "radLabelTempSetpoint";
			this.radLabelTempSetpoint.Text = "Setpoint:";
			this.radLabelTempSetpoint.Size = new System.Drawing.Size(60, 22);
			// 
			// radLabel4
			// 
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Text = "-";
			this.radLabel4.Size = new System.Drawing.Size(12, 22);
			// 
			// panelSetpoint
			// 
			this.panelSetpoint.Name = "panelSetpoint";
			this.panelSetpoint.Size = new System.Drawing.Size(80, 22);
			// 
			// panelMinTemp
			// 
			this.panelMinTemp.Name = "panelMinTemp";
			this.panelMinTemp.Size = new System.Drawing.Size(80, 22);
			// 
			// panelMaxTemp
			// 
			this.panelMaxTemp.Name = "panelMaxTemp";
			this.panelMaxTemp.Size = new System.Drawing.Size(80, 22);
			// 
			// buttonShowAllSamples
			// 
			this.buttonShowAllSamples.Name = "buttonShowAllSamples";
			this.buttonShowAllSamples.Text = "Show All";
			this.buttonShowAllSamples.Size = new System.Drawing.Size(80, 26);
			// 
			// labelWarning
			// 
			this.labelWarning.Name = "labelWarning";
			this.labelWarning.Text = "";
			this.labelWarning.ForeColor = System.Drawing.Color.Red;
			this.labelWarning.Size = new System.Drawing.Size(200, 22);
			// 
			// labelMinTemp
			// 
			this.labelMinTemp.Name = "labelMinTemp";
			this.labelMinTemp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelMinTemp.Text = "";
			// 
			// labelSetpoint
			// 
			this.labelSetpoint.Name = "labelSetpoint";
			this.labelSetpoint.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelSetpoint.Text = "";
			// 
			// labelMaxTemp
			// 
			this.labelMaxTemp.Name = "labelMaxTemp";
			this.labelMaxTemp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelMaxTemp.Text = "";
			this.Controls.Add(this.tableLayoutPanelFull);
			this.tableLayoutPanelFull.Controls.Add(this.panelMethod);
			this.tableLayoutPanelFull.Controls.Add(this.radPanelSteps);
			this.radLabelName.Location = new System.Drawing.Point(6, 6);
			this.panelMethod.Controls.Add(this.radLabelName);
			this.radTextBoxMethodName.Location = new System.Drawing.Point(72, 6);
			this.panelMethod.Controls.Add(this.radTextBoxMethodName);
			this.radButtonDropDown.Location = new System.Drawing.Point(378, 6);
			this.panelMethod.Controls.Add(this.radButtonDropDown);
			this.radButtonNewMethod.Location = new System.Drawing.Point(412, 6);
			this.panelMethod.Controls.Add(this.radButtonNewMethod);
			this.radButtonChangeMethod.Location = new System.Drawing.Point(488, 6);
			this.panelMethod.Controls.Add(this.radButtonChangeMethod);
			this.radLabelTimeStatic.Location = new System.Drawing.Point(564, 6);
			this.panelMethod.Controls.Add(this.radLabelTimeStatic);
			this.radLabelTotalDuration.Location = new System.Drawing.Point(670, 6);
			this.panelMethod.Controls.Add(this.radLabelTotalDuration);
			this.radButtonNotes.Location = new System.Drawing.Point(6, 38);
			this.panelMethod.Controls.Add(this.radButtonNotes);
			this.radLabelNotes.Location = new System.Drawing.Point(188, 38);
			this.panelMethod.Controls.Add(this.radLabelNotes);
			this.labelWarning.Location = new System.Drawing.Point(254, 38);
			this.panelMethod.Controls.Add(this.labelWarning);
			this.buttonShowAllSamples.Location = new System.Drawing.Point(460, 38);
			this.panelMethod.Controls.Add(this.buttonShowAllSamples);
			this.panelTemp.Location = new System.Drawing.Point(6, 70);
			this.panelMethod.Controls.Add(this.panelTemp);
			this.panelMethod.Controls.Add(this.radTabStripNotes);
			this.radLabelTemperatureRange.Location = new System.Drawing.Point(6, 6);
			this.panelTemp.Controls.Add(this.radLabelTemperatureRange);
			this.radLabelTempSetpoint.Location = new System.Drawing.Point(132, 6);
			this.panelTemp.Controls.Add(this.radLabelTempSetpoint);
			this.radLabel4.Location = new System.Drawing.Point(198, 6);
			this.panelTemp.Controls.Add(this.radLabel4);
			this.panelSetpoint.Location = new System.Drawing.Point(216, 6);
			this.panelTemp.Controls.Add(this.panelSetpoint);
			this.panelMinTemp.Location = new System.Drawing.Point(302, 6);
			this.panelTemp.Controls.Add(this.panelMinTemp);
			this.panelMaxTemp.Location = new System.Drawing.Point(388, 6);
			this.panelTemp.Controls.Add(this.panelMaxTemp);
			this.panelSetpoint.Controls.Add(this.labelSetpoint);
			this.panelMinTemp.Controls.Add(this.labelMinTemp);
			this.panelMaxTemp.Controls.Add(this.labelMaxTemp);
			this.radTabStripNotes.Items.Add(this.tabItemCreationNotes);
			this.radTabStripNotes.Items.Add(this.tabItemRunNotes);
			this.tabItemCreationNotes.ContentPanel.Controls.Add(this.radTextBoxCreationNotes);
			this.tabItemCreationNotes.ContentPanel.Controls.Add(this.radPanelCreationInfo);
			this.tabItemRunNotes.ContentPanel.Controls.Add(this.radTextBoxRunNotes);
			this.tabItemRunNotes.ContentPanel.Controls.Add(this.radPanelRunInfo);
			this.radButtonDropDown.Click += this.radButtonDropDown_Click;
			this.radButtonNewMethod.Click += this.radButtonNewMethod_Click;
			this.radButtonChangeMethod.Click += this.radButtonChangeMethod_Click;
			this.radButtonNotes.Click += this.radButtonNotes_Click;
			this.radPanelSteps.Click += this.radPanelSteps_Click;
			this.buttonShowAllSamples.Click += this.buttonShowAll_Click;
			this.radPanelSteps.MouseClick += this.radPanelSteps_MouseClick;
			this.radTextBoxRunNotes.TextChanged += this.radTextBoxRunNotes_TextChanged;
			this.labelWarning.Click += this.labelWarning_Click;
			this.Size = new System.Drawing.Size(700, 400);
			this.Name = "MethodPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
