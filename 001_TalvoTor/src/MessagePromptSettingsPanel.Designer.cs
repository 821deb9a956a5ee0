using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using BitFactory.Logging;
using Telerik.WinControls.UI;

namespace TalvoTor
{
	partial class MessagePromptSettingsPanel
	{
		private void InitializeComponent()
		{
			this.radPanel1 = new RadPanel();
			this.radGroupBoxMessage = new RadGroupBox();
			this.radTextBoxMessage = new RadTextBox();
			this.SuspendLayout();
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radGroupBoxMessage
			// 
			this.radGroupBoxMessage.Name = "radGroupBoxMessage";
			this.radGroupBoxMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radGroupBoxMessage.Text = "Message";
			// 
			// radTextBoxMessage
			// 
			this.radTextBoxMessage.Name = "radTextBoxMessage";
			this.radTextBoxMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radTextBoxMessage.Multiline = true;
			this.Controls.Add(this.radPanel1);
			this.radPanel1.Controls.Add(this.radGroupBoxMessage);
			this.radGroupBoxMessage.Controls.Add(this.radTextBoxMessage);
			this.radTextBoxMessage.TextChanged += this.radTextBoxMessage_TextChanged;
			this.Size = new System.Drawing.Size(420, 200);
			this.Name = "MessagePromptSettingsPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
