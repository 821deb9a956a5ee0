using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BitFactory.Logging;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Runtime.CompilerServices;

namespace TalvoTor
{
	partial class RunningStepPanel
	{
		private void InitializeComponent()
		{
			this.radPanel1 = new RadPanel();
			this.pictureBoxLoopLine = new System.Windows.Forms.PictureBox();
			this.radLabelIndicator = new RadLabel();
			this.radLabelDurationIcon = new RadLabel();
			this.pictureBoxLoopBottom = new System.Windows.Forms.PictureBox();
			this.pictureBoxLoopTop = new System.Windows.Forms.PictureBox();
			this.radLabelDuration = new RadLabel();
			this.radLabelName = new RadLabel();
			this.centeredLayoutPanelButtons = new CenteredLayoutPanel();
			this.radButtonDelete = new RadButton();
			this.centeredLayoutPanelProperties1 = new CenteredLayoutPanel();
			this.propertiesGridPanel1 = new PropertiesGridPanel();
			this.radPanel2 = new RadPanel();
			this.radButtonMoveDown = new RadButton();
			this.radButtonMoveUp = new RadButton();
			this.radButtonEdit = new RadButton();
			this.centeredLayoutPanelType = new CenteredLayoutPanel();
			this.comboBoxGroupType = new System.Windows.Forms.ComboBox();
			this.miscellaneousTheme1 = new Telerik.WinControls.Themes.MiscellaneousTheme();
			this.centeredLayoutPanelProperties2 = new CenteredLayoutPanel();
			this.propertiesGridPanel2 = new PropertiesGridPanel();
			this.methodStepEditControl1 = new MethodStepEditControl();
			this.SuspendLayout();
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// pictureBoxLoopLine
			// 
			this.pictureBoxLoopLine.Name = "pictureBoxLoopLine";
			this.pictureBoxLoopLine.Size = new System.Drawing.Size(12, 24);
			// 
			// radLabelIndicator
			// 
			this.radLabelIndicator.Name = "radLabelIndicator";
			this.radLabelIndicator.Size = new System.Drawing.Size(16, 24);
			this.radLabelIndicator.Text = "";
			// 
			// radLabelDurationIcon
			// 
			this.radLabelDurationIcon.Name = "radLabelDurationIcon";
			this.radLabelDurationIcon.Size = new System.Drawing.Size(24, 24);
			this.radLabelDurationIcon.Text = "";
			// 
			// pictureBoxLoopBottom
			// 
			this.pictureBoxLoopBottom.Name = "pictureBoxLoopBottom";
			this.pictureBoxLoopBottom.Size = new System.Drawing.Size(12, 12);
			// 
			// pictureBoxLoopTop
			// 
			this.pictureBoxLoopTop.Name = "pictureBoxLoopTop";
			this.pictureBoxLoopTop.Size = new System.Drawing.Size(12, 12);
			// 
			// radLabelDuration
			// 
			this.radLabelDuration.Name = "radLabelDuration";
			this.radLabelDuration.Size = new System.Drawing.Size(90, 24);
			this.radLabelDuration.Text = "";
			// 
			// radLabelName
			// 
			this.radLabelName.Name = "radLabelName";
			this.radLabelName.AutoSize = false;
			this.radLabelName.Size = new System.Drawing.Size(200, 24);
			this.radLabelName.Text = "";
			// 
			// centeredLayoutPanelButtons
			// 
			this.centeredLayoutPanelButtons.Name = "centeredLayoutPanelButtons";
			this.centeredLayoutPanelButtons.Size = new System.Drawing.Size(130, 28);
			// 
			// radButtonDelete
			// 
			this.radButtonDelete.Name = "radButtonDelete";
			this.radButtonDelete.Text = "";
			this.radButtonDelete.Size = new System.Drawing.Size(28, 24);
			this.radButtonDelete.Image = global::TalvoTor.Properties.Resources.delete_icon;
			// 
			// centeredLayoutPanelProperties1
			// 
			this.centeredLayoutPanelProperties1.Name = "centeredLayoutPanelProperties1";
			this.centeredLayoutPanelProperties1.Size = new System.Drawing.Size(320, 44);
			// 
			// propertiesGridPanel1
			// 
			this.propertiesGridPanel1.Name = "propertiesGridPanel1";
			this.propertiesGridPanel1.Size = new System.Drawing.Size(300, 40);
			// 
			// radPanel2
			// 
			this.radPanel2.Name = "radPanel2";
			this.radPanel2.Visible = false;
			// 
			// radButtonMoveDown
			// 
			this.radButtonMoveDown.Name = "radButtonMoveDown";
			this.radButtonMoveDown.Text = "";
			this.radButtonMoveDown.Size = new System.Drawing.Size(28, 24);
			this.radButtonMoveDown.Image = global::TalvoTor.Properties.Resources.step_movedown;
			// 
			// radButtonMoveUp
			// 
			this.radButtonMoveUp.Name = "radButtonMoveUp";
			this.radButtonMoveUp.Text = "";
			this.radButtonMoveUp.Size = new System.Drawing.Size(28, 24);
			this.radButtonMoveUp.Image = global::TalvoTor.Properties.Resources.step_moveup;
			// 
			// radButtonEdit
			// 
			this.radButtonEdit.Name = "radButtonEdit";
			this.radButtonEdit.Text = "";
			this.radButtonEdit.Size = new System.Drawing.Size(28, 24);
			this.radButtonEdit.Image = global::TalvoTor.Properties.Resources.step_edit;
			// 
			// centeredLayoutPanelType
			// 
			this.centeredLayoutPanelType.Name = "centeredLayoutPanelType";
			this.centeredLayoutPanelType.Size = new System.Drawing.Size(130, 26);
			this.centeredLayoutPanelType.Visible = false;
			// 
			// comboBoxGroupType
			// 
			this.comboBoxGroupType.Name = "comboBoxGroupType";
			this.comboBoxGroupType.Size = new System.Drawing.Size(120, 22);
			this.comboBoxGroupType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// miscellaneousTheme1
			// 
			// 
			// centeredLayoutPanelProperties2
			// 
			this.centeredLayoutPanelProperties2.Name = "centeredLayoutPanelProperties2";
			this.centeredLayoutPanelProperties2.Size = new System.Drawing.Size(320, 44);
			// 
			// propertiesGridPanel2
			// 
			this.propertiesGridPanel2.Name = "propertiesGridPanel2";
			this.propertiesGridPanel2.Size = new System.Drawing.Size(300, 40);
			// 
			// methodStepEditControl1
			// 
			this.methodStepEditControl1.Name = "methodStepEditControl1";
			this.methodStepEditControl1.Size = new System.Drawing.Size(300, 26);
			this.methodStepEditControl1.Visible = false;
			this.Controls.Add(this.radPanel1);
			this.radLabelIndicator.Location = new System.Drawing.Point(6, 6);
			this.radPanel1.Controls.Add(this.radLabelIndicator);
			this.pictureBoxLoopTop.Location = new System.Drawing.Point(28, 6);
			this.radPanel1.Controls.Add(this.pictureBoxLoopTop);
			this.pictureBoxLoopLine.Location = new System.Drawing.Point(46, 6);
			this.radPanel1.Controls.Add(this.pictureBoxLoopLine);
			this.pictureBoxLoopBottom.Location = new System.Drawing.Point(64, 6);
			this.radPanel1.Controls.Add(this.pictureBoxLoopBottom);
			this.radLabelName.Location = new System.Drawing.Point(82, 6);
			this.radPanel1.Controls.Add(this.radLabelName);
			this.radLabelDurationIcon.Location = new System.Drawing.Point(288, 6);
			this.radPanel1.Controls.Add(this.radLabelDurationIcon);
			this.radLabelDuration.Location = new System.Drawing.Point(318, 6);
			this.radPanel1.Controls.Add(this.radLabelDuration);
			this.centeredLayoutPanelType.Location = new System.Drawing.Point(414, 6);
			this.radPanel1.Controls.Add(this.centeredLayoutPanelType);
			this.centeredLayoutPanelProperties1.Location = new System.Drawing.Point(414, 1);
			this.radPanel1.Controls.Add(this.centeredLayoutPanelProperties1);
			this.centeredLayoutPanelProperties2.Location = new System.Drawing.Point(876, 1);
			this.radPanel1.Controls.Add(this.centeredLayoutPanelProperties2);
			this.methodStepEditControl1.Location = new System.Drawing.Point(1202, 6);
			this.radPanel1.Controls.Add(this.methodStepEditControl1);
			this.centeredLayoutPanelButtons.Location = new System.Drawing.Point(1308, 6);
			this.radPanel1.Controls.Add(this.centeredLayoutPanelButtons);
			this.radPanel2.Size = new System.Drawing.Size(420, 200);
			this.radPanel2.Location = new System.Drawing.Point(1444, 6);
			this.radPanel1.Controls.Add(this.radPanel2);
			this.comboBoxGroupType.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanelType.Controls.Add(this.comboBoxGroupType);
			this.propertiesGridPanel1.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanelProperties1.Controls.Add(this.propertiesGridPanel1);
			this.propertiesGridPanel2.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanelProperties2.Controls.Add(this.propertiesGridPanel2);
			this.radButtonEdit.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanelButtons.Controls.Add(this.radButtonEdit);
			this.radButtonMoveUp.Location = new System.Drawing.Point(40, 6);
			this.centeredLayoutPanelButtons.Controls.Add(this.radButtonMoveUp);
			this.radButtonMoveDown.Location = new System.Drawing.Point(74, 6);
			this.centeredLayoutPanelButtons.Controls.Add(this.radButtonMoveDown);
			this.radButtonDelete.Location = new System.Drawing.Point(108, 6);
			this.centeredLayoutPanelButtons.Controls.Add(this.radButtonDelete);
			this.radLabelName.MouseDown += this.radLabelName_MouseDown;
			this.radLabelName.MouseDoubleClick += this.radLabelName_MouseDoubleClick;
			this.radLabelDurationIcon.MouseDown += this.radLabelDurationIcon_MouseDown;
			this.radLabelDuration.MouseDown += this.radLabelDuration_MouseDown;
			this.centeredLayoutPanelProperties2.MouseDown += this.centeredLayoutPanel2_MouseDown;
			this.propertiesGridPanel1.MouseDown += this.propertiesGridPanel1_MouseDown;
			this.centeredLayoutPanelProperties1.MouseDown += this.centeredLayoutPanel1_MouseDown;
			this.radLabelIndicator.MouseDown += this.radLabelIndicator_MouseDown;
			this.radPanel1.MouseDown += this.radPanel1_MouseDown;
			this.radPanel1.MouseMove += this.backPanel_MouseMove;
			this.radButtonEdit.Click += this.radButtonEdit_Click;
			this.radButtonDelete.Click += this.radButtonDelete_Click;
			this.radButtonMoveUp.Click += this.radButtonMoveUp_Click;
			this.radButtonMoveDown.Click += this.radButtonMoveDown_Click;
			this.methodStepEditControl1.MouseDown += this.methodStepEditControl1_MouseDown;
			this.DragEnter += this.RunningStepPanel_DragEnter;
			this.DragOver += this.RunningStepPanel_DragOver;
			this.DragLeave += this.RunningStepPanel_DragLeave;
			this.DragDrop += this.RunningStepPanel_DragDrop;
			this.DoubleClick += this.RunningStepPanel_DoubleClick;
			this.AllowDrop = true;
			this.Size = new System.Drawing.Size(900, 30);
			this.Name = "RunningStepPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
