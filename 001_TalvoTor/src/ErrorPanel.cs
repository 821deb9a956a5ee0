/*
 * Shows the instrument's fault and safety flags as checkboxes that the user cannot change. Init
 * subscribes to the instrument's state-change and temperature/degas check events, and each of
 * these handlers re-reads the error code and calls Set on the UI thread. Set decodes the error
 * code bit by bit, giving one checkbox per flag, and works out the safe-to-run box from the
 * instrument. A user toggle is undone by re-running Set from the instrument's current code.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Telerik.WinControls.UI;

using ScriptEngine;
using Utilities;
using LoggerExtension;

namespace TalvoTor
{
	internal partial class ErrorPanel : UserControl
	{
		private Telerik.WinControls.UI.RadCheckBox cb_SAFE_TO_RUN;
		private Telerik.WinControls.UI.RadCheckBox cb_COMM_ERROR;
		private Telerik.WinControls.UI.RadCheckBox cb_DOOR_OPEN_FAULT;
		private Telerik.WinControls.UI.RadCheckBox cb_INTERLOCK_FAULT;
		private Telerik.WinControls.UI.RadCheckBox cb_WATER_TANK1_FAULT;
		private Telerik.WinControls.UI.RadCheckBox cb_RF_DISABLED_BY_DTR;
		private Telerik.WinControls.UI.RadCheckBox cb_WATER_TANK2_FAULT;
		private Telerik.WinControls.UI.RadCheckBox cb_WATER_NOT_DEGASSED;
		private Telerik.WinControls.UI.RadCheckBox cb_DEGAS_IS_OFF;
		private Telerik.WinControls.UI.RadCheckBox cb_WATER_TEMP_TOO_HIGH;
		private Telerik.WinControls.UI.RadCheckBox cb_LOW_WATER_LEVEL;
		private Telerik.WinControls.UI.RadCheckBox cb_WATER_TEMP_TOO_LOW;
		private Telerik.WinControls.UI.RadCheckBox cb_STOP_SWITCH_PRESSED;
		private Telerik.WinControls.UI.RadCheckBox cb_RF_ERROR;
		private Telerik.WinControls.UI.RadCheckBox cb_MOTORS_DISABLED;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ErrorPanel()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}


		/// <summary>
		/// Should be called once, after the control is created and while Global.Instrument is set,
		/// because each call adds another set of event subscriptions.
		/// </summary>
		public void Init()
		{
			Global.Instrument.InstrumentStateChange += new StateChangeHandler(Instrument_OnStateChanged);
			Global.Instrument.OnCheckMinTemperature += new BooleanDelegate(Instrument_OnCheckMinTemp);
			Global.Instrument.OnCheckMaxTemperature += new BooleanDelegate(Instrument_OnCheckMaxTemp);
			Global.Instrument.OnCheckDegasStatus += new BooleanDelegate(Instrument_OnCheckDegasStatus);

			// This value is overwritten right away by the Set call below, which uses
			// InstrumentErrorCode.
			cb_SAFE_TO_RUN.Checked = Global.Instrument.IsSafeToRun(Global.Instrument.LastErrorCode);

			Set(Global.Instrument.InstrumentErrorCode);
		}

		/// <summary>
		/// True only when every bit of the mask is present. Example: u = 6 (binary 110) with mask 2
		/// gives true, while the same u with mask 3 gives false.
		/// </summary>
		private bool IsSet(uint u, uint mask)
		{
			return (u & mask) == mask;
		}

		/// <summary>
		/// Every checkbox is rewritten from the given code, so no box keeps a stale or user-toggled
		/// state. Nothing happens while Global.Instrument is null.
		/// </summary>
		public void Set(InstrumentErrorNumber instErrorCode)
		{
			if (Global.Instrument != null)
			{
				uint u = (uint)instErrorCode;
				cb_SAFE_TO_RUN.Checked = Global.Instrument.IsSafeToRun(instErrorCode);
				cb_DOOR_OPEN_FAULT.Checked = IsSet(u, (uint)(InstrumentErrorNumber.DOOR_OPEN_FAULT));
				cb_WATER_TANK1_FAULT.Checked = IsSet(u, (uint)(InstrumentErrorNumber.WATER_TANK1_FAULT));
				cb_WATER_TANK2_FAULT.Checked = IsSet(u, (uint)(InstrumentErrorNumber.WATER_TANK2_FAULT));
				cb_DEGAS_IS_OFF.Checked = IsSet(u, (uint)(InstrumentErrorNumber.WATER_NOT_DEGASSED_FAULT));
				cb_LOW_WATER_LEVEL.Checked = IsSet(u, (uint)(InstrumentErrorNumber.CHILLER_LOW_WATER_LEVEL_FAULT));
				cb_STOP_SWITCH_PRESSED.Checked = IsSet(u, (uint)InstrumentErrorNumber.STOP_SWITCH_PRESSED);
				cb_MOTORS_DISABLED.Checked = IsSet(u, (uint)InstrumentErrorNumber.AUTO_RUN_DISABLED);
				cb_RF_ERROR.Checked = IsSet(u, (uint)InstrumentErrorNumber.RF_NOT_READY);
				cb_WATER_TEMP_TOO_LOW.Checked = IsSet(u, (uint)InstrumentErrorNumber.WATER_TEMP_TOO_LOW);
				cb_WATER_TEMP_TOO_HIGH.Checked = IsSet(u, (uint)InstrumentErrorNumber.WATER_TEMP_TOO_HIGH);
				cb_WATER_NOT_DEGASSED.Checked = IsSet(u, (uint)InstrumentErrorNumber.WATER_NOT_DEGASSED);
				cb_RF_DISABLED_BY_DTR.Checked = IsSet(u, (uint)InstrumentErrorNumber.RF_DISABLED_BY_TOOL_CHANGER_FAULT);
				cb_INTERLOCK_FAULT.Checked = IsSet(u, (uint)InstrumentErrorNumber.INTERLOCK_FAULT);
				cb_COMM_ERROR.Checked = IsSet(u, (uint)InstrumentErrorNumber.COMM_ERROR);
			}
		}

		private genericStepError Instrument_OnStateChanged(genericStepError instState)
		{
			if (InvokeRequired)
			{
                // Off the UI thread, the update is queued with BeginInvoke and NoError is returned
                // at once, without waiting for the panel to refresh.
                StateChangeHandler d = new StateChangeHandler(Instrument_OnStateChanged);
				BeginInvoke(d, new object[] { instState });
				return StepError.NoError;
			}

			// The step error's number is read as the instrument's combined flag word.
			InstrumentErrorNumber instErrorCode = (InstrumentErrorNumber)instState.ErrorNumber;
			Set(instErrorCode);

			return StepError.NoError;
		}

		private void Instrument_OnSafeToRun(bool isSafe)
		{
			if (InvokeRequired)
			{
				BooleanDelegate d = new BooleanDelegate(Instrument_OnSafeToRun);
				BeginInvoke(d, new object[] { isSafe });
				return;
			}

			cb_SAFE_TO_RUN.Checked = isSafe;
		}

		/// <summary>
		/// The boolean argument is ignored, and the panel is refreshed from the instrument's
		/// current error code.
		/// </summary>
		private void Instrument_OnCheckMinTemp(bool isChecked)
		{
			if (InvokeRequired)
			{
				BooleanDelegate d = new BooleanDelegate(Instrument_OnCheckMinTemp);
				BeginInvoke(d, new object[] { isChecked });
				return;
			}

			Set(Global.Instrument.InstrumentErrorCode);
		}

		private void Instrument_OnCheckMaxTemp(bool isChecked)
		{
			if (InvokeRequired)
			{
				BooleanDelegate d = new BooleanDelegate(Instrument_OnCheckMaxTemp);
				BeginInvoke(d, new object[] { isChecked });
				return;
			}

			Set(Global.Instrument.InstrumentErrorCode);
		}

		private void Instrument_OnCheckDegasStatus(bool isChecked)
		{
			if (InvokeRequired)
			{
				BooleanDelegate d = new BooleanDelegate(Instrument_OnCheckDegasStatus);
				BeginInvoke(d, new object[] { isChecked });
				return;
			}

			Set(Global.Instrument.InstrumentErrorCode);
		}

		private void cb_Click(object sender, EventArgs e)
		{
			// Inverts the box's checked state. The toggle that this or a click raises is then
			// overwritten by cb_ToggleStateChanged.
			RadCheckBox cb = (RadCheckBox)sender;
			cb.Checked = !cb.Checked;	// restore original state
		}

		private void cb_KeyPress(object sender, KeyPressEventArgs e)
		{
			RadCheckBox cb = (RadCheckBox)sender;
			cb.Checked = !cb.Checked;	// restore original state
		}

		private void cb_ToggleStateChanged(object sender, StateChangedEventArgs args)
		{
			// Re-applies the instrument's current code, which reverts any toggle the user made.
			Set(Global.Instrument.InstrumentErrorCode);
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed disposal (disposing true) releases the designer-created components.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
