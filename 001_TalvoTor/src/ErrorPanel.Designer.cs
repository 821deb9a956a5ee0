using System;
using System.Windows.Forms;
using System.ComponentModel;
using Telerik.WinControls.UI;
using ScriptEngine;
using Utilities;
using LoggerExtension;

namespace TalvoTor
{
	partial class ErrorPanel
	{
		private void InitializeComponent()
		{
			this.cb_SAFE_TO_RUN = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_COMM_ERROR = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_DOOR_OPEN_FAULT = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_INTERLOCK_FAULT = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_WATER_TANK1_FAULT = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_RF_DISABLED_BY_DTR = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_WATER_TANK2_FAULT = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_WATER_NOT_DEGASSED = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_DEGAS_IS_OFF = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_WATER_TEMP_TOO_HIGH = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_LOW_WATER_LEVEL = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_WATER_TEMP_TOO_LOW = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_STOP_SWITCH_PRESSED = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_RF_ERROR = new Telerik.WinControls.UI.RadCheckBox();
			this.cb_MOTORS_DISABLED = new Telerik.WinControls.UI.RadCheckBox();
			this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
			this.SuspendLayout();
			// 
			// cb_SAFE_TO_RUN
			// 
			this.cb_SAFE_TO_RUN.Name = "cb_SAFE_TO_RUN";
			this.cb_SAFE_TO_RUN.Text = "SAFE TO RUN";
			// 
			// cb_COMM_ERROR
			// 
			this.cb_COMM_ERROR.Name = "cb_COMM_ERROR";
			this.cb_COMM_ERROR.Text = "COMM ERROR";
			// 
			// cb_DOOR_OPEN_FAULT
			// 
			this.cb_DOOR_OPEN_FAULT.Name = "cb_DOOR_OPEN_FAULT";
			this.cb_DOOR_OPEN_FAULT.Text = "DOOR OPEN FAULT";
			// 
			// cb_INTERLOCK_FAULT
			// 
			this.cb_INTERLOCK_FAULT.Name = "cb_INTERLOCK_FAULT";
			this.cb_INTERLOCK_FAULT.Text = "INTERLOCK FAULT";
			// 
			// cb_WATER_TANK1_FAULT
			// 
			this.cb_WATER_TANK1_FAULT.Name = "cb_WATER_TANK1_FAULT";
			this.cb_WATER_TANK1_FAULT.Text = "WATER TANK1 FAULT";
			// 
			// cb_RF_DISABLED_BY_DTR
			// 
			this.cb_RF_DISABLED_BY_DTR.Name = "cb_RF_DISABLED_BY_DTR";
			this.cb_RF_DISABLED_BY_DTR.Text = "RF DISABLED BY DTR";
			// 
			// cb_WATER_TANK2_FAULT
			// 
			this.cb_WATER_TANK2_FAULT.Name = "cb_WATER_TANK2_FAULT";
			this.cb_WATER_TANK2_FAULT.Text = "WATER TANK2 FAULT";
			// 
			// cb_WATER_NOT_DEGASSED
			// 
			this.cb_WATER_NOT_DEGASSED.Name = "cb_WATER_NOT_DEGASSED";
			this.cb_WATER_NOT_DEGASSED.Text = "WATER NOT DEGASSED";
			// 
			// cb_DEGAS_IS_OFF
			// 
			this.cb_DEGAS_IS_OFF.Name = "cb_DEGAS_IS_OFF";
			this.cb_DEGAS_IS_OFF.Text = "DEGAS IS OFF";
			// 
			// cb_WATER_TEMP_TOO_HIGH
			// 
			this.cb_WATER_TEMP_TOO_HIGH.Name = "cb_WATER_TEMP_TOO_HIGH";
			this.cb_WATER_TEMP_TOO_HIGH.Text = "WATER TEMP TOO HIGH";
			// 
			// cb_LOW_WATER_LEVEL
			// 
			this.cb_LOW_WATER_LEVEL.Name = "cb_LOW_WATER_LEVEL";
			this.cb_LOW_WATER_LEVEL.Text = "LOW WATER LEVEL";
			// 
			// cb_WATER_TEMP_TOO_LOW
			// 
			this.cb_WATER_TEMP_TOO_LOW.Name = "cb_WATER_TEMP_TOO_LOW";
			this.cb_WATER_TEMP_TOO_LOW.Text = "WATER TEMP TOO LOW";
			// 
			// cb_STOP_SWITCH_PRESSED
			// 
			this.cb_STOP_SWITCH_PRESSED.Name = "cb_STOP_SWITCH_PRESSED";
			this.cb_STOP_SWITCH_PRESSED.Text = "STOP SWITCH PRESSED";
			// 
			// cb_RF_ERROR
			// 
			this.cb_RF_ERROR.Name = "cb_RF_ERROR";
			this.cb_RF_ERROR.Text = "RF ERROR";
			// 
			// cb_MOTORS_DISABLED
			// 
			this.cb_MOTORS_DISABLED.Name = "cb_MOTORS_DISABLED";
			this.cb_MOTORS_DISABLED.Text = "MOTORS DISABLED";
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.radPanel1);
			this.cb_SAFE_TO_RUN.Size = new System.Drawing.Size(180, 22);
			this.cb_SAFE_TO_RUN.Location = new System.Drawing.Point(6, 6);
			this.radPanel1.Controls.Add(this.cb_SAFE_TO_RUN);
			this.cb_COMM_ERROR.Size = new System.Drawing.Size(180, 22);
			this.cb_COMM_ERROR.Location = new System.Drawing.Point(6, 34);
			this.radPanel1.Controls.Add(this.cb_COMM_ERROR);
			this.cb_DOOR_OPEN_FAULT.Size = new System.Drawing.Size(180, 22);
			this.cb_DOOR_OPEN_FAULT.Location = new System.Drawing.Point(6, 62);
			this.radPanel1.Controls.Add(this.cb_DOOR_OPEN_FAULT);
			this.cb_INTERLOCK_FAULT.Size = new System.Drawing.Size(180, 22);
			this.cb_INTERLOCK_FAULT.Location = new System.Drawing.Point(6, 90);
			this.radPanel1.Controls.Add(this.cb_INTERLOCK_FAULT);
			this.cb_WATER_TANK1_FAULT.Size = new System.Drawing.Size(180, 22);
			this.cb_WATER_TANK1_FAULT.Location = new System.Drawing.Point(6, 118);
			this.radPanel1.Controls.Add(this.cb_WATER_TANK1_FAULT);
			this.cb_RF_DISABLED_BY_DTR.Size = new System.Drawing.Size(180, 22);
			this.cb_RF_DISABLED_BY_DTR.Location = new System.Drawing.Point(6, 146);
			this.radPanel1.Controls.Add(this.cb_RF_DISABLED_BY_DTR);
			this.cb_WATER_TANK2_FAULT.Size = new System.Drawing.Size(180, 22);
			this.cb_WATER_TANK2_FAULT.Location = new System.Drawing.Point(6, 174);
			this.radPanel1.Controls.Add(this.cb_WATER_TANK2_FAULT);
			this.cb_WATER_NOT_DEGASSED.Size = new System.Drawing.Size(180, 22);
			this.cb_WATER_NOT_DEGASSED.Location = new System.Drawing.Point(6, 202);
			this.radPanel1.Controls.Add(this.cb_WATER_NOT_DEGASSED);
			this.cb_DEGAS_IS_OFF.Size = new System.Drawing.Size(180, 22);
			this.cb_DEGAS_IS_OFF.Location = new System.Drawing.Point(6, 230);
			this.radPanel1.Controls.Add(this.cb_DEGAS_IS_OFF);
			this.cb_WATER_TEMP_TOO_HIGH.Size = new System.Drawing.Size(180, 22);
			this.cb_WATER_TEMP_TOO_HIGH.Location = new System.Drawing.Point(6, 258);
			this.radPanel1.Controls.Add(this.cb_WATER_TEMP_TOO_HIGH);
			this.cb_LOW_WATER_LEVEL.Size = new System.Drawing.Size(180, 22);
			this.cb_LOW_WATER_LEVEL.Location = new System.Drawing.Point(6, 286);
			this.radPanel1.Controls.Add(this.cb_LOW_WATER_LEVEL);
			this.cb_WATER_TEMP_TOO_LOW.Size = new System.Drawing.Size(180, 22);
			this.cb_WATER_TEMP_TOO_LOW.Location = new System.Drawing.Point(6, 314);
			this.radPanel1.Controls.Add(this.cb_WATER_TEMP_TOO_LOW);
			this.cb_STOP_SWITCH_PRESSED.Size = new System.Drawing.Size(180, 22);
			this.cb_STOP_SWITCH_PRESSED.Location = new System.Drawing.Point(6, 342);
			this.radPanel1.Controls.Add(this.cb_STOP_SWITCH_PRESSED);
			this.cb_RF_ERROR.Size = new System.Drawing.Size(180, 22);
			this.cb_RF_ERROR.Location = new System.Drawing.Point(6, 370);
			this.radPanel1.Controls.Add(this.cb_RF_ERROR);
			this.cb_MOTORS_DISABLED.Size = new System.Drawing.Size(180, 22);
			this.cb_MOTORS_DISABLED.Location = new System.Drawing.Point(6, 398);
			this.radPanel1.Controls.Add(this.cb_MOTORS_DISABLED);
			this.Size = new System.Drawing.Size(220, 380);
			this.Name = "ErrorPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
