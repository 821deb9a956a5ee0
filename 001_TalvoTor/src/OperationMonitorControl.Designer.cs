using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls.Themes;

namespace TalvoTor
{
	partial class OperationMonitorControl
	{
		private void InitializeComponent()
		{
			this.radProgressBar1 = new RadProgressBar();
			this.runningPlotControlTemperature = new RunningPlotControl2();
			this.runningPlotControlPower = new RunningPlotControl2();
			this.breezeTheme1 = new BreezeTheme();
			this.office2007SilverTheme1 = new Office2007SilverTheme();
			this.pictureBox1 = new PictureBox();
			this.pictureBox2 = new PictureBox();
			this.labelTemp = new Label();
			this.labelPower = new Label();
			this.verticalLabelPower = new VerticalLabel();
			this.verticalfLabelTemp = new VerticalLabel();
			this.panel1 = new Panel();
			this.panel2 = new Panel();
			this.panel3 = new Panel();
			this.panel4 = new Panel();
			this.centeredPanel1 = new CenteredPanel();
			this.centeredPanel3 = new CenteredPanel();
			this.radPanel1 = new RadPanel();
			this.tablePlots = new TableLayoutPanel();
			this.panel6 = new Panel();
			this.panel5 = new Panel();
			this.panel8 = new Panel();
			this.panel7 = new Panel();
			this.SuspendLayout();
			// 
			// radProgressBar1
			// 
			this.radProgressBar1.Name = "radProgressBar1";
			this.radProgressBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.radProgressBar1.Height = 24;
			// 
			// runningPlotControlTemperature
			// 
			this.runningPlotControlTemperature.Name = "runningPlotControlTemperature";
			this.runningPlotControlTemperature.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// runningPlotControlPower
			// 
			this.runningPlotControlPower.Name = "runningPlotControlPower";
			this.runningPlotControlPower.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// breezeTheme1
			// 
			// 
			// office2007SilverTheme1
			// 
			// 
			// pictureBox1
			// 
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBox1.Height = 32;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBox2.Height = 32;
			// 
			// labelTemp
			// 
			this.labelTemp.Name = "labelTemp";
			this.labelTemp.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTemp.Text = "";
			// 
			// labelPower
			// 
			this.labelPower.Name = "labelPower";
			this.labelPower.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelPower.Text = "";
			// 
			// verticalLabelPower
			// 
			this.verticalLabelPower.Name = "verticalLabelPower";
			this.verticalLabelPower.Dock = System.Windows.Forms.DockStyle.Fill;
			this.verticalLabelPower.Text = "Power (W)";
			// 
			// verticalfLabelTemp
			// 
			this.verticalfLabelTemp.Name = "verticalfLabelTemp";
			this.verticalfLabelTemp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.verticalfLabelTemp.Text = "Temp (C)";
			// 
			// panel1
			// 
			this.panel1.Name = "panel1";
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// panel2
			// 
			this.panel2.Name = "panel2";
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// panel3
			// 
			this.panel3.Name = "panel3";
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// panel4
			// 
			this.panel4.Name = "panel4";
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// centeredPanel1
			// 
			this.centeredPanel1.Name = "centeredPanel1";
			// 
			// centeredPanel3
			// 
			this.centeredPanel3.Name = "centeredPanel3";
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tablePlots
			// 
			this.tablePlots.Name = "tablePlots";
			this.tablePlots.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tablePlots.ColumnCount = 2;
			this.tablePlots.RowCount = 2;
			this.tablePlots.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tablePlots.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tablePlots.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tablePlots.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			// 
			// panel6
			// 
			this.panel6.Name = "panel6";
			this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel6.Width = 90;
			// 
			// panel5
			// 
			this.panel5.Name = "panel5";
			this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel5.Width = 90;
			// 
			// panel8
			// 
			this.panel8.Name = "panel8";
			// 
			// panel7
			// 
			this.panel7.Name = "panel7";
			this.Controls.Add(this.radPanel1);
			this.radPanel1.Controls.Add(this.tablePlots);
			this.radPanel1.Controls.Add(this.radProgressBar1);
			this.tablePlots.Controls.Add(this.panel1);
			this.tablePlots.Controls.Add(this.panel2);
			this.tablePlots.Controls.Add(this.panel3);
			this.tablePlots.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.verticalLabelPower);
			this.panel2.Controls.Add(this.runningPlotControlPower);
			this.panel2.Controls.Add(this.panel5);
			this.panel5.Controls.Add(this.pictureBox1);
			this.panel5.Controls.Add(this.labelPower);
			this.panel3.Controls.Add(this.verticalfLabelTemp);
			this.panel4.Controls.Add(this.runningPlotControlTemperature);
			this.panel4.Controls.Add(this.panel6);
			this.panel6.Controls.Add(this.pictureBox2);
			this.panel6.Controls.Add(this.labelTemp);
			this.SizeChanged += this.OperationMonitorControl_SizeChanged;
			this.Resize += this.OperationMonitorControl_Resize;
			this.Size = new System.Drawing.Size(600, 400);
			this.Name = "OperationMonitorControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
