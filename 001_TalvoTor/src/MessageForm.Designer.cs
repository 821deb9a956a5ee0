using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using BitFactory.Logging;
using Telerik.WinControls.UI;

namespace TalvoTor
{
	partial class MessageForm
	{
		private void InitializeComponent()
		{
			this.buttonPanel = new RadPanel();
			this.radLabelMessage = new RadLabel();
			this.pictureBox1 = new PictureBox();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonCancel = new RadButton();
			this.SuspendLayout();
			// 
			// buttonPanel
			// 
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Height = 44;
			// 
			// radLabelMessage
			// 
			this.radLabelMessage.Name = "radLabelMessage";
			this.radLabelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radLabelMessage.Text = "";
			this.radLabelMessage.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBox1.Width = 64;
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radButtonCancel
			// 
			this.radButtonCancel.Name = "radButtonCancel";
			this.radButtonCancel.Text = "OK";
			this.radButtonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Controls.Add(this.radLabelMessage);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.buttonPanel);
			this.buttonPanel.Controls.Add(this.centeredLayoutPanel1);
			this.radButtonCancel.Size = new System.Drawing.Size(100, 28);
			this.radButtonCancel.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonCancel);
			this.ClientSize = new System.Drawing.Size(420, 180);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Message";
			this.Name = "MessageForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
