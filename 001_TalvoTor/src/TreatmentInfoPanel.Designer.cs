using System.Windows.Forms;
using System.Drawing;
using Telerik.WinControls.UI;
using Utilities;

namespace TalvoTor
{
	partial class TreatmentInfoPanel
	{
		private void InitializeComponent()
		{
			this.radPanelBack = new Telerik.WinControls.UI.RadPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.radPanelPower = new Telerik.WinControls.UI.RadPanel();
			this.runningPlotControlPower = new RunningPlotControl();
			this.radPanelTemp = new Telerik.WinControls.UI.RadPanel();
			this.runningPlotControlTemperature = new RunningPlotControl();
			this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
			this.radPanel2 = new Telerik.WinControls.UI.RadPanel();
			this.propertiesGridPanel1 = new PropertiesGridPanel();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.SuspendLayout();
			// 
			// radPanelBack
			// 
			this.radPanelBack.Name = "radPanelBack";
			this.radPanelBack.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			// 
			// radPanelPower
			// 
			this.radPanelPower.Name = "radPanelPower";
			this.radPanelPower.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// runningPlotControlPower
			// 
			this.runningPlotControlPower.Name = "runningPlotControlPower";
			this.runningPlotControlPower.Dock = System.Windows.Forms.DockStyle.Fill;
			this.runningPlotControlPower.LineColor = System.Drawing.Color.Red;
			this.runningPlotControlPower.PlotAreaBackColor = System.Drawing.Color.White;
			this.runningPlotControlPower.YAxisLabelSpace = 60F;
			this.runningPlotControlPower.ShowYAxisLimitLabels = true;
			this.runningPlotControlPower.NumberFormat = "0.0 W";
			// 
			// radPanelTemp
			// 
			this.radPanelTemp.Name = "radPanelTemp";
			this.radPanelTemp.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// runningPlotControlTemperature
			// 
			this.runningPlotControlTemperature.Name = "runningPlotControlTemperature";
			this.runningPlotControlTemperature.Dock = System.Windows.Forms.DockStyle.Fill;
			this.runningPlotControlTemperature.LineColor = System.Drawing.Color.Blue;
			this.runningPlotControlTemperature.PlotAreaBackColor = System.Drawing.Color.White;
			this.runningPlotControlTemperature.YAxisLabelSpace = 60F;
			this.runningPlotControlTemperature.ShowYAxisLimitLabels = true;
			this.runningPlotControlTemperature.NumberFormat = "0.0 C";
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radPanel2
			// 
			this.radPanel2.Name = "radPanel2";
			this.radPanel2.Visible = false;
			// 
			// propertiesGridPanel1
			// 
			this.propertiesGridPanel1.Name = "propertiesGridPanel1";
			this.propertiesGridPanel1.Size = new System.Drawing.Size(400, 40);
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.radPanelBack);
			this.radPanelBack.Controls.Add(this.tableLayoutPanel1);
			this.tableLayoutPanel1.Controls.Add(this.radPanelPower);
			this.tableLayoutPanel1.Controls.Add(this.radPanelTemp);
			this.tableLayoutPanel1.Controls.Add(this.radPanel1);
			this.radPanelPower.Controls.Add(this.runningPlotControlPower);
			this.radPanelTemp.Controls.Add(this.runningPlotControlTemperature);
			this.radPanel2.Size = new System.Drawing.Size(420, 200);
			this.radPanel2.Location = new System.Drawing.Point(6, 6);
			this.radPanel1.Controls.Add(this.radPanel2);
			this.radPanel1.Controls.Add(this.centeredLayoutPanel1);
			this.propertiesGridPanel1.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.propertiesGridPanel1);
			this.runningPlotControlTemperature.MouseClick += this.runningPlotControlTemperature_MouseClick;
			this.runningPlotControlPower.MouseClick += this.runningPlotControlPower_MouseClick;
			this.Size = new System.Drawing.Size(650, 500);
			this.Name = "TreatmentInfoPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
