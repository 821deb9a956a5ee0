using System.Windows.Forms;
using System.Diagnostics;
using Telerik.WinControls.Enumerations;

namespace TalvoTor
{
	partial class MethodStepForm
	{
		private void InitializeComponent()
		{
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonOK = new Telerik.WinControls.UI.RadButton();
			this.radButtonCancel = new Telerik.WinControls.UI.RadButton();
			this.radGroupBoxProperties = new Telerik.WinControls.UI.RadGroupBox();
			this.radLabelSteps = new Telerik.WinControls.UI.RadLabel();
			this.radRadioButtonAfter = new Telerik.WinControls.UI.RadRadioButton();
			this.radRadioButtonBefore = new Telerik.WinControls.UI.RadRadioButton();
			this.radLabelInsert = new Telerik.WinControls.UI.RadLabel();
			this.comboBoxStepTypes = new System.Windows.Forms.ComboBox();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.SuspendLayout();
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.centeredLayoutPanel1.Height = 44;
			// 
			// radButtonOK
			// 
			this.radButtonOK.Name = "radButtonOK";
			this.radButtonOK.Text = "OK";
			this.radButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// 
			// radButtonCancel
			// 
			this.radButtonCancel.Name = "radButtonCancel";
			this.radButtonCancel.Text = "Cancel";
			// 
			// radGroupBoxProperties
			// 
			this.radGroupBoxProperties.Name = "radGroupBoxProperties";
			this.radGroupBoxProperties.Text = "Properties";
			this.radGroupBoxProperties.Size = new System.Drawing.Size(690, 470);
			this.radGroupBoxProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			// 
			// radLabelSteps
			// 
			this.radLabelSteps.Name = "radLabelSteps";
			this.radLabelSteps.Text = "";
			this.radLabelSteps.Size = new System.Drawing.Size(300, 20);
			// 
			// radRadioButtonAfter
			// 
			this.radRadioButtonAfter.Name = "radRadioButtonAfter";
			this.radRadioButtonAfter.Text = "After";
			// 
			// radRadioButtonBefore
			// 
			this.radRadioButtonBefore.Name = "radRadioButtonBefore";
			this.radRadioButtonBefore.Text = "Before";
			// 
			// radLabelInsert
			// 
			this.radLabelInsert.Name = "radLabelInsert";
			this.radLabelInsert.Text = "Insert";
			// 
			// comboBoxStepTypes
			// 
			this.comboBoxStepTypes.Name = "comboBoxStepTypes";
			this.comboBoxStepTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// radLabel1
			// 
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Text = "Step Type:";
			this.radLabel1.Size = new System.Drawing.Size(140, 20);
			this.radLabel1.Location = new System.Drawing.Point(6, 6);
			this.Controls.Add(this.radLabel1);
			this.comboBoxStepTypes.Size = new System.Drawing.Size(160, 22);
			this.comboBoxStepTypes.Location = new System.Drawing.Point(152, 6);
			this.Controls.Add(this.comboBoxStepTypes);
			this.radLabelInsert.Size = new System.Drawing.Size(140, 20);
			this.radLabelInsert.Location = new System.Drawing.Point(318, 6);
			this.Controls.Add(this.radLabelInsert);
			this.radRadioButtonBefore.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonBefore.Location = new System.Drawing.Point(6, 34);
			this.Controls.Add(this.radRadioButtonBefore);
			this.radRadioButtonAfter.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonAfter.Location = new System.Drawing.Point(172, 34);
			this.Controls.Add(this.radRadioButtonAfter);
			this.radLabelSteps.Location = new System.Drawing.Point(6, 62);
			this.Controls.Add(this.radLabelSteps);
			this.radGroupBoxProperties.Location = new System.Drawing.Point(6, 88);
			this.Controls.Add(this.radGroupBoxProperties);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.radButtonOK.Size = new System.Drawing.Size(100, 28);
			this.radButtonOK.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonOK);
			this.radButtonCancel.Size = new System.Drawing.Size(100, 28);
			this.radButtonCancel.Location = new System.Drawing.Point(112, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonCancel);
			this.comboBoxStepTypes.SelectedIndexChanged += this.comboBoxStepTypes_SelectedIndexChanged;
			this.radButtonCancel.Click += this.radButtonCancel_Click;
			this.ClientSize = new System.Drawing.Size(702, 610);
			this.Text = "Method Step";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "MethodStepForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
