using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Utilities;

namespace TalvoTor
{
	partial class MotionMethodStepForm
	{
		private void InitializeComponent()
		{
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonOK = new RadButton();
			this.radButtonCancel = new RadButton();
			this.radGroupBoxProperties = new RadGroupBox();
			this.radLabelSteps = new RadLabel();
			this.radRadioButtonAfter = new RadRadioButton();
			this.radRadioButtonBefore = new RadRadioButton();
			this.radLabelInsert = new RadLabel();
			this.comboBoxStepTypes = new ComboBox();
			this.radLabel1 = new RadLabel();
			this.panelStep = new CenteredLayoutPanel();
			this.labelInfo = new Label();
			this.panelInfo = new CenteredLayoutPanel();
			this.tableStep = new TableLayoutPanel();
			this.pictureBoxInfo = new PictureBox();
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
			this.radButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// radGroupBoxProperties
			// 
			this.radGroupBoxProperties.Name = "radGroupBoxProperties";
			this.radGroupBoxProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radGroupBoxProperties.Text = "Step";
			// 
			// radLabelSteps
			// 
			this.radLabelSteps.Name = "radLabelSteps";
			this.radLabelSteps.Text = "";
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
			// 
			// panelStep
			// 
			this.panelStep.Name = "panelStep";
			this.panelStep.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// labelInfo
			// 
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Text = "";
			this.labelInfo.Size = new System.Drawing.Size(700, 24);
			// 
			// panelInfo
			// 
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tableStep
			// 
			this.tableStep.Name = "tableStep";
			this.tableStep.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableStep.ColumnCount = 1;
			this.tableStep.RowCount = 3;
			this.tableStep.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.tableStep.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableStep.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// pictureBoxInfo
			// 
			this.pictureBoxInfo.Name = "pictureBoxInfo";
			this.pictureBoxInfo.Size = new System.Drawing.Size(24, 24);
			this.Controls.Add(this.tableStep);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.tableStep.Controls.Add(this.radGroupBoxProperties, 0, 0);
			this.tableStep.Controls.Add(this.panelInfo, 0, 1);
			this.tableStep.Controls.Add(this.panelStep, 0, 2);
			this.radLabel1.Size = new System.Drawing.Size(140, 20);
			this.radLabel1.Location = new System.Drawing.Point(6, 20);
			this.radGroupBoxProperties.Controls.Add(this.radLabel1);
			this.comboBoxStepTypes.Size = new System.Drawing.Size(160, 22);
			this.comboBoxStepTypes.Location = new System.Drawing.Point(152, 20);
			this.radGroupBoxProperties.Controls.Add(this.comboBoxStepTypes);
			this.radLabelInsert.Size = new System.Drawing.Size(140, 20);
			this.radLabelInsert.Location = new System.Drawing.Point(318, 20);
			this.radGroupBoxProperties.Controls.Add(this.radLabelInsert);
			this.radRadioButtonBefore.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonBefore.Location = new System.Drawing.Point(464, 20);
			this.radGroupBoxProperties.Controls.Add(this.radRadioButtonBefore);
			this.radRadioButtonAfter.Size = new System.Drawing.Size(160, 22);
			this.radRadioButtonAfter.Location = new System.Drawing.Point(630, 20);
			this.radGroupBoxProperties.Controls.Add(this.radRadioButtonAfter);
			this.radLabelSteps.Size = new System.Drawing.Size(140, 20);
			this.radLabelSteps.Location = new System.Drawing.Point(6, 44);
			this.radGroupBoxProperties.Controls.Add(this.radLabelSteps);
			this.pictureBoxInfo.Location = new System.Drawing.Point(6, 6);
			this.panelInfo.Controls.Add(this.pictureBoxInfo);
			this.labelInfo.Location = new System.Drawing.Point(36, 6);
			this.panelInfo.Controls.Add(this.labelInfo);
			this.radButtonOK.Size = new System.Drawing.Size(100, 28);
			this.radButtonOK.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonOK);
			this.radButtonCancel.Size = new System.Drawing.Size(100, 28);
			this.radButtonCancel.Location = new System.Drawing.Point(112, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonCancel);
			this.comboBoxStepTypes.SelectedIndexChanged += this.comboBoxStepTypes_SelectedIndexChanged;
			this.ClientSize = new System.Drawing.Size(1180, 700);
			this.Text = "Method Step";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "MotionMethodStepForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
