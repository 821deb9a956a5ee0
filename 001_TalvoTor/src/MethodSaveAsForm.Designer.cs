using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace TalvoTor
{
	partial class MethodSaveAsForm
	{
		private void InitializeComponent()
		{
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonSave = new RadButton();
			this.radButtonCancel = new RadButton();
			this.methodSaveAsControl1 = new MethodSaveAsControl();
			this.SuspendLayout();
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.centeredLayoutPanel1.Height = 44;
			// 
			// radButtonSave
			// 
			this.radButtonSave.Name = "radButtonSave";
			this.radButtonSave.Text = "Save";
			// 
			// radButtonCancel
			// 
			this.radButtonCancel.Name = "radButtonCancel";
			this.radButtonCancel.Text = "Cancel";
			this.radButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// methodSaveAsControl1
			// 
			this.methodSaveAsControl1.Name = "methodSaveAsControl1";
			this.methodSaveAsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.methodSaveAsControl1);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.radButtonSave.Size = new System.Drawing.Size(100, 28);
			this.radButtonSave.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonSave);
			this.radButtonCancel.Size = new System.Drawing.Size(100, 28);
			this.radButtonCancel.Location = new System.Drawing.Point(112, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonCancel);
			this.FormClosing += this.MethodSaveAsForm_FormClosing;
			this.radButtonSave.Click += this.radButtonSave_Click;
			this.methodSaveAsControl1.EnableSave += this.methodSaveAsControl1_EnableSave;
			this.ClientSize = new System.Drawing.Size(760, 480);
			this.Text = "Save Method As";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "MethodSaveAsForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
