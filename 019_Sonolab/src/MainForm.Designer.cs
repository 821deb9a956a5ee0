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
	partial class MainForm
	{
		private void InitializeComponent()
		{
			this.radStatusStrip1 = new Telerik.WinControls.UI.RadStatusStrip();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
			this.miscellaneousTheme1 = new Telerik.WinControls.Themes.MiscellaneousTheme();
			this.office2007SilverTheme1 = new Telerik.WinControls.Themes.Office2007SilverTheme();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.vistaTheme1 = new Telerik.WinControls.Themes.VistaTheme();
			this.radLabelVersion = new Telerik.WinControls.UI.RadLabel();
			this.radLabelElementMachine = new Telerik.WinControls.UI.RadLabelElement();
			this.radLabelElementConnected = new Telerik.WinControls.UI.RadLabelElement();
			this.radLabelBuildRev = new Telerik.WinControls.UI.RadLabel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.centeredLayoutPanel1 = new TalvoTor.CenteredLayoutPanel();
			this.radLabelUnitType = new Telerik.WinControls.UI.RadLabel();
			this.radTabStrip1 = new Telerik.WinControls.UI.RadTabStrip();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.radButtonLogin = new Telerik.WinControls.UI.RadButton();
			this.radLabelLoginUser = new Telerik.WinControls.UI.RadLabel();
			this.tabPageRun = new Telerik.WinControls.UI.TabItem();
			this.runFullLayoutControl1 = new TalvoTor.RunFullLayoutControl();
			this.tabPageHistory = new Telerik.WinControls.UI.TabItem();
			this.historyLayoutControl1 = new TalvoTor.HistoryLayoutControl();
			this.tabPageSetup = new Telerik.WinControls.UI.TabItem();
			this.systemSettingsPanel1 = new TalvoTor.SystemSettingsPanel();
			this.tabPageMaintenance = new Telerik.WinControls.UI.TabItem();
			this.systemMaintainPanel1 = new TalvoTor.SystemMaintainPanel();
			this.toolStripButtonGoBack = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonGoForward = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonDoRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonStop = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonHome = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
			this.tabPageAbout = new Telerik.WinControls.UI.TabItem();
			this.aboutPanel1 = new TalvoTor.AboutPanel();
			this.methodFileWatcher = new System.IO.FileSystemWatcher();
			this.historyFileWatcher = new System.IO.FileSystemWatcher();
			this.SuspendLayout();
			// 
			// radStatusStrip1
			// 
			this.radStatusStrip1.Name = "radStatusStrip1";
			this.radStatusStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// miscellaneousTheme1
			// 
			// 
			// office2007SilverTheme1
			// 
			// 
			// pictureBox3
			// 
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(32, 32);
			// 
			// vistaTheme1
			// 
			// 
			// radLabelVersion
			// 
			this.radLabelVersion.Name = "radLabelVersion";
			this.radLabelVersion.Text = "Version";
			this.radLabelVersion.AutoSize = true;
			// 
			// radLabelElementMachine
			// 
			this.radLabelElementMachine.Name = "radLabelElementMachine";
			this.radLabelElementMachine.Text = "";
			// 
			// radLabelElementConnected
			// 
			this.radLabelElementConnected.Name = "radLabelElementConnected";
			this.radLabelElementConnected.Text = "";
			// 
			// radLabelBuildRev
			// 
			this.radLabelBuildRev.Name = "radLabelBuildRev";
			this.radLabelBuildRev.Text = "Build Rev";
			this.radLabelBuildRev.AutoSize = true;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Image = global::Sonolab.Properties.Resources.sonolab_logo;
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(32, 32);
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Size = new System.Drawing.Size(10, 10);
			// 
			// radLabelUnitType
			// 
			this.radLabelUnitType.Name = "radLabelUnitType";
			this.radLabelUnitType.Text = "Unit Type";
			this.radLabelUnitType.AutoSize = true;
			this.radLabelUnitType.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
			// 
			// radTabStrip1
			// 
			this.radTabStrip1.Name = "radTabStrip1";
			this.radTabStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.ColumnCount = 9;
			this.tableLayoutPanel2.RowCount = 1;
			// 
			// radButtonLogin
			// 
			this.radButtonLogin.Name = "radButtonLogin";
			this.radButtonLogin.Text = "Log In";
			this.radButtonLogin.Size = new System.Drawing.Size(90, 28);
			// 
			// radLabelLoginUser
			// 
			this.radLabelLoginUser.Name = "radLabelLoginUser";
			this.radLabelLoginUser.Text = "Login User";
			this.radLabelLoginUser.AutoSize = true;
			// 
			// tabPageRun
			// 
			this.tabPageRun.Name = "tabPageRun";
			this.tabPageRun.Text = "Run";
			// 
			// runFullLayoutControl1
			// 
			this.runFullLayoutControl1.Name = "runFullLayoutControl1";
			this.runFullLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tabPageHistory
			// 
			this.tabPageHistory.Name = "tabPageHistory";
			this.tabPageHistory.Text = "History";
			// 
			// historyLayoutControl1
			// 
			this.historyLayoutControl1.Name = "historyLayoutControl1";
			this.historyLayoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tabPageSetup
			// 
			this.tabPageSetup.Name = "tabPageSetup";
			this.tabPageSetup.Text = "Setup";
			// 
			// systemSettingsPanel1
			// 
			this.systemSettingsPanel1.Name = "systemSettingsPanel1";
			this.systemSettingsPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tabPageMaintenance
			// 
			this.tabPageMaintenance.Name = "tabPageMaintenance";
			this.tabPageMaintenance.Text = "Maintenance";
			// 
			// systemMaintainPanel1
			// 
			this.systemMaintainPanel1.Name = "systemMaintainPanel1";
			this.systemMaintainPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// toolStripButtonGoBack
			// 
			this.toolStripButtonGoBack.Name = "toolStripButtonGoBack";
			this.toolStripButtonGoBack.Text = "tool Strip Button Go Back";
			// 
			// toolStripButtonGoForward
			// 
			this.toolStripButtonGoForward.Name = "toolStripButtonGoForward";
			this.toolStripButtonGoForward.Text = "tool Strip Button Go Forward";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// toolStripButtonDoRefresh
			// 
			this.toolStripButtonDoRefresh.Name = "toolStripButtonDoRefresh";
			this.toolStripButtonDoRefresh.Text = "tool Strip Button Do Refresh";
			// 
			// toolStripButtonStop
			// 
			this.toolStripButtonStop.Name = "toolStripButtonStop";
			this.toolStripButtonStop.Text = "tool Strip Button Stop";
			// 
			// toolStripButtonHome
			// 
			this.toolStripButtonHome.Name = "toolStripButtonHome";
			this.toolStripButtonHome.Text = "tool Strip Button Home";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// toolStripButtonPrint
			// 
			this.toolStripButtonPrint.Name = "toolStripButtonPrint";
			this.toolStripButtonPrint.Text = "tool Strip Button Print";
			// 
			// tabPageAbout
			// 
			this.tabPageAbout.Name = "tabPageAbout";
			this.tabPageAbout.Text = "About";
			// 
			// aboutPanel1
			// 
			this.aboutPanel1.Name = "aboutPanel1";
			this.aboutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// methodFileWatcher
			// 
			this.methodFileWatcher.EnableRaisingEvents = false;
			this.methodFileWatcher.SynchronizingObject = this;
			// 
			// historyFileWatcher
			// 
			this.historyFileWatcher.EnableRaisingEvents = false;
			this.historyFileWatcher.SynchronizingObject = this;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.radStatusStrip1);
			this.tableLayoutPanel1.Controls.Add(this.radPanel1);
			this.tableLayoutPanel1.Controls.Add(this.radTabStrip1);
			this.radPanel1.Controls.Add(this.tableLayoutPanel2);
			this.tableLayoutPanel2.Controls.Add(this.pictureBox1);
			this.tableLayoutPanel2.Controls.Add(this.radLabelUnitType);
			this.tableLayoutPanel2.Controls.Add(this.centeredLayoutPanel1);
			this.tableLayoutPanel2.Controls.Add(this.radLabelVersion);
			this.tableLayoutPanel2.Controls.Add(this.radLabelBuildRev);
			this.tableLayoutPanel2.Controls.Add(this.pictureBox2);
			this.tableLayoutPanel2.Controls.Add(this.pictureBox3);
			this.tableLayoutPanel2.Controls.Add(this.radButtonLogin);
			this.tableLayoutPanel2.Controls.Add(this.radLabelLoginUser);
			this.radStatusStrip1.Items.Add(this.radLabelElementMachine);
			this.radStatusStrip1.Items.Add(this.radLabelElementConnected);
			this.radTabStrip1.Items.Add(this.tabPageRun);
			this.radTabStrip1.Items.Add(this.tabPageHistory);
			this.radTabStrip1.Items.Add(this.tabPageSetup);
			this.radTabStrip1.Items.Add(this.tabPageMaintenance);
			this.radTabStrip1.Items.Add(this.tabPageAbout);
			this.tabPageRun.ContentPanel.Controls.Add(this.runFullLayoutControl1);
			this.tabPageHistory.ContentPanel.Controls.Add(this.historyLayoutControl1);
			this.tabPageSetup.ContentPanel.Controls.Add(this.systemSettingsPanel1);
			this.tabPageMaintenance.ContentPanel.Controls.Add(this.systemMaintainPanel1);
			this.tabPageAbout.ContentPanel.Controls.Add(this.aboutPanel1);
			this.radButtonLogin.Click += this.radButtonLogin_Click;
			this.Load += this.MainForm_Load;
			this.FormClosing += this.MainForm_FormClosing;
			this.FormClosed += this.MainForm_FormClosed;
			this.radTabStrip1.TabSelecting += this.radTabStrip1_TabSelecting;
			this.ClientSize = new System.Drawing.Size(1024, 740);
			this.Text = "Sonolab";
			this.Icon = global::Sonolab.Properties.Resources.taldarix;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Name = "MainForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
