using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Timer = System.Windows.Forms.Timer;

namespace TalvoTor
{
	partial class RunResultsPanel
	{
		private void InitializeComponent()
		{
			this.radPanel1 = new RadPanel();
			this.radLabel1 = new RadLabel();
			this.radLabelResults = new RadLabel();
			this.radLabel4 = new RadLabel();
			this.radLabel3 = new RadLabel();
			this.radLabel7 = new RadLabel();
			this.radLabel8 = new RadLabel();
			this.radLabelTotalOperationTime = new RadLabel();
			this.radLabelMethodEndTime = new RadLabel();
			this.radLabelMethodStartTime = new RadLabel();
			this.radTabStripNotes = new RadTabStrip();
			this.tabItemRunNotes = new TabItem();
			this.radPanelRunInfo = new RadPanel();
			this.radTextBoxRunNotes = new RadTextBox();
			this.tabItemCreationNotes = new TabItem();
			this.radPanelCreationInfo = new RadPanel();
			this.radTextBoxCreationNotes = new RadTextBox();
			this.textBoxRunNotes = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.radPanel1.Height = 120;
			// 
			// radLabel1
			// 
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Text = "Result:";
			// 
			// radLabelResults
			// 
			this.radLabelResults.Name = "radLabelResults";
			this.radLabelResults.Text = "";
			// 
			// radLabel4
			// 
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Text = "End:";
			// 
			// radLabel3
			// 
			this.radLabel3.Name = "radLabel3";
			this.radLabel3.Text = "Start:";
			// 
			// radLabel7
			// 
			this.radLabel7.Name = "radLabel7";
			this.radLabel7.Text = "Total:";
			// 
			// radLabel8
			// 
			this.radLabel8.Name = "radLabel8";
			this.radLabel8.Text = "";
			// 
			// radLabelTotalOperationTime
			// 
			this.radLabelTotalOperationTime.Name = "radLabelTotalOperationTime";
			this.radLabelTotalOperationTime.Text = "";
			// 
			// radLabelMethodEndTime
			// 
			this.radLabelMethodEndTime.Name = "radLabelMethodEndTime";
			this.radLabelMethodEndTime.Text = "";
			// 
			// radLabelMethodStartTime
			// 
			this.radLabelMethodStartTime.Name = "radLabelMethodStartTime";
			this.radLabelMethodStartTime.Text = "";
			// 
			// radTabStripNotes
			// 
			this.radTabStripNotes.Name = "radTabStripNotes";
			this.radTabStripNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tabItemRunNotes
			// 
			this.tabItemRunNotes.Name = "tabItemRunNotes";
			this.tabItemRunNotes.Text = "Run Notes";
			// 
			// radPanelRunInfo
			// 
			this.radPanelRunInfo.Name = "radPanelRunInfo";
			this.radPanelRunInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.radPanelRunInfo.Height = 40;
			// 
			// radTextBoxRunNotes
			// 
			this.radTextBoxRunNotes.Name = "radTextBoxRunNotes";
			this.radTextBoxRunNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radTextBoxRunNotes.Multiline = true;
			// 
			// tabItemCreationNotes
			// 
			this.tabItemCreationNotes.Name = "tabItemCreationNotes";
			this.tabItemCreationNotes.Text = "Creation Notes";
			// 
			// radPanelCreationInfo
			// 
			this.radPanelCreationInfo.Name = "radPanelCreationInfo";
			this.radPanelCreationInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.radPanelCreationInfo.Height = 40;
			// 
			// radTextBoxCreationNotes
			// 
			this.radTextBoxCreationNotes.Name = "radTextBoxCreationNotes";
			this.radTextBoxCreationNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radTextBoxCreationNotes.Multiline = true;
			this.radTextBoxCreationNotes.ReadOnly = true;
			// 
			// textBoxRunNotes
			// 
			this.textBoxRunNotes.Name = "textBoxRunNotes";
			this.textBoxRunNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxRunNotes.Multiline = true;
			this.radTextBoxRunNotes.Visible = false;
			this.Controls.Add(this.radTabStripNotes);
			this.Controls.Add(this.radPanel1);
			this.radLabel1.Size = new System.Drawing.Size(60, 20);
			this.radLabel1.Location = new System.Drawing.Point(6, 6);
			this.radPanel1.Controls.Add(this.radLabel1);
			this.radLabelResults.Size = new System.Drawing.Size(520, 20);
			this.radLabelResults.Location = new System.Drawing.Point(70, 6);
			this.radPanel1.Controls.Add(this.radLabelResults);
			this.radLabel3.Size = new System.Drawing.Size(60, 20);
			this.radLabel3.Location = new System.Drawing.Point(6, 32);
			this.radPanel1.Controls.Add(this.radLabel3);
			this.radLabelMethodStartTime.Size = new System.Drawing.Size(180, 20);
			this.radLabelMethodStartTime.Location = new System.Drawing.Point(70, 32);
			this.radPanel1.Controls.Add(this.radLabelMethodStartTime);
			this.radLabel4.Size = new System.Drawing.Size(50, 20);
			this.radLabel4.Location = new System.Drawing.Point(260, 32);
			this.radPanel1.Controls.Add(this.radLabel4);
			this.radLabelMethodEndTime.Size = new System.Drawing.Size(180, 20);
			this.radLabelMethodEndTime.Location = new System.Drawing.Point(310, 32);
			this.radPanel1.Controls.Add(this.radLabelMethodEndTime);
			this.radLabel7.Size = new System.Drawing.Size(60, 20);
			this.radLabel7.Location = new System.Drawing.Point(6, 58);
			this.radPanel1.Controls.Add(this.radLabel7);
			this.radLabelTotalOperationTime.Size = new System.Drawing.Size(180, 20);
			this.radLabelTotalOperationTime.Location = new System.Drawing.Point(70, 58);
			this.radPanel1.Controls.Add(this.radLabelTotalOperationTime);
			this.radLabel8.Size = new System.Drawing.Size(140, 20);
			this.radLabel8.Location = new System.Drawing.Point(260, 58);
			this.radPanel1.Controls.Add(this.radLabel8);
			this.radTabStripNotes.Items.Add(this.tabItemRunNotes);
			this.radTabStripNotes.Items.Add(this.tabItemCreationNotes);
			this.tabItemRunNotes.ContentPanel.Controls.Add(this.textBoxRunNotes);
			this.tabItemRunNotes.ContentPanel.Controls.Add(this.radTextBoxRunNotes);
			this.tabItemRunNotes.ContentPanel.Controls.Add(this.radPanelRunInfo);
			this.tabItemCreationNotes.ContentPanel.Controls.Add(this.radTextBoxCreationNotes);
			this.tabItemCreationNotes.ContentPanel.Controls.Add(this.radPanelCreationInfo);
			this.Size = new System.Drawing.Size(600, 400);
			this.Name = "RunResultsPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
