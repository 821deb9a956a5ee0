using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace TalvoTor
{
	partial class RunResultsForm
	{
		private void InitializeComponent()
		{
			this.runResultsPanel1 = new RunResultsPanel();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonClose = new RadButton();
			this.SuspendLayout();
			// 
			// runResultsPanel1
			// 
			this.runResultsPanel1.Name = "runResultsPanel1";
			this.runResultsPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.centeredLayoutPanel1.Height = 44;
			// 
			// radButtonClose
			// 
			this.radButtonClose.Name = "radButtonClose";
			this.radButtonClose.Text = "Close";
			this.Controls.Add(this.runResultsPanel1);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.radButtonClose.Size = new System.Drawing.Size(100, 28);
			this.radButtonClose.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonClose);
			this.radButtonClose.Click += this.radButtonClose_Click;
			this.FormClosing += this.RunResultsForm_FormClosing;
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Text = "Run Results";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "RunResultsForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
