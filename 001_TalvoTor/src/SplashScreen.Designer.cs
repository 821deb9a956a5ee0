using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalvoTor
{
	partial class SplashScreen
	{
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.radPanel2 = new Telerik.WinControls.UI.RadPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.radLabelVersion = new Telerik.WinControls.UI.RadLabel();
			this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
			this.radLabelMessage = new Telerik.WinControls.UI.RadLabel();
			this.labelMessage = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.RowCount = 3;
			// 
			// radPanel2
			// 
			this.radPanel2.Name = "radPanel2";
			this.radPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Image = global::TalvoTor.Properties.Resources.AboutBox;
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelVersion
			// 
			this.radLabelVersion.Name = "radLabelVersion";
			this.radLabelVersion.Text = "Version";
			this.radLabelVersion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelVersion.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.radLabelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radLabelMessage
			// 
			this.radLabelMessage.Name = "radLabelMessage";
			this.radLabelMessage.Visible = false;
			this.radLabelMessage.Text = "";
			// 
			// labelMessage
			// 
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelMessage.Text = "";
			this.labelMessage.Height = 24;
			// 
			// labelStatus
			// 
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelStatus.Text = "";
			this.labelStatus.Height = 24;
			this.Controls.Add(this.tableLayoutPanel1);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox1);
			this.tableLayoutPanel1.Controls.Add(this.radPanel2);
			this.tableLayoutPanel1.Controls.Add(this.radPanel1);
			this.radPanel2.Controls.Add(this.radLabelVersion);
			this.radLabelMessage.Size = new System.Drawing.Size(140, 20);
			this.radLabelMessage.Location = new System.Drawing.Point(6, 6);
			this.radPanel1.Controls.Add(this.radLabelMessage);
			this.radPanel1.Controls.Add(this.labelMessage);
			this.radPanel1.Controls.Add(this.labelStatus);
			this.FormClosing += this.SplashScreen_FormClosing;
			this.ClientSize = new System.Drawing.Size(420, 300);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.Text = "SplashScreen";
			this.Name = "SplashScreen";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
