/*
 * Runs a status panel that checks an instrument on a timer and shows one icon and caption for each
 * condition. It also lets the user switch the pump or light and override checks. Setting
 * Instrument copies its capabilities and model, and the model string picks one of three row
 * layouts. On each timer tick, DisplayStatus takes a snapshot of the instrument's last error code
 * into _errorNum and clears _errors. Each Set*Status method then tests its flag, repaints only
 * when its label's Tag string shows a change, and adds a genericStepError while the fault lasts.
 * DisplayErrors turns that list into message text, and RaiseReadyToRunEvent reports readiness from
 * Instrument.IsSafeToRun. The checkbox handlers change the instrument's check flags, and the next
 * pass reads those flags back.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using BitFactory.Logging;
using LoggerExtension;
using Utilities;
using ScriptEngine;
using SerialCommHandler;
using Telerik.WinControls.Themes;
using Telerik.WinControls.Tests;
using Telerik.WinControls.UI;

#endregion

namespace TalvoTor
{
	public partial class StatusPanel : UserControl
	{
		/// <summary>
		/// Subscribers get true when Instrument.IsSafeToRun accepts the error code and false when
		/// it does not. The pump toggle also sends an early false before it switches the pump off.
		/// </summary>
		public delegate void ReadyToRunHandler( bool isReady );
		/// <summary>
		/// Holds the ReadyToRunEvent subscribers. It is null until something subscribes, so every
		/// call site checks for null before invoking it.
		/// </summary>
		private ReadyToRunHandler hc;
        private InstrumentControl _instrument = null;
        private bool _updateStatus = true;
        private bool _autoUpdate = false;
        private Capabilities _caps = null;
        /// <summary>
        /// Built again on every DisplayStatus pass. It is cleared first, and each Set*Status method
        /// adds an entry while its fault holds. In this class only DisplayErrors reads it, to build
        /// message text, so readiness does not depend on it.
        /// </summary>
        private List<genericStepError> _errors = new List<genericStepError>();
        /// <summary>
        /// A snapshot of the instrument's last error code, taken once per pass, so all Set*Status
        /// methods in that pass test the same flags.
        /// </summary>
        private InstrumentErrorNumber _errorNum;
        private string _instrumentModel = string.Empty;
		private RadPanel radPanel1;
		private Telerik.WinControls.CustomShape customShape1;
		private MediaShape mediaShape1;
		private Telerik.WinControls.OldShapeEditor.CustomShape customShape2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private RadPanel radPanel2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private RadLabel radLabelWaterTank2;
        private RadLabel radLabelWaterTank2Status;
		private RadLabel radLabelWaterTank1;
		private RadLabel radLabelWaterTank1Status;
		private RadLabel radLabelWaterLevel;
		private RadLabel radLabelWaterLevelStatus;
		private RadLabel radLabelWaterTemp;
		private RadLabel radLabelWaterTempStatus;
		private RadLabel radLabelDegas;
		private RadLabel radLabelDegasStatus;
		private RadLabel radLabelOverride;
		private RadLabel radLabelSystemCheck;
        private RadLabel radLabelStatus;
        private TableLayoutPanel tableLayoutPanel3;
        private RadLabel radLabelDegasPump;
        private RadPanel radPanel3;
        private PictureBox pictureBoxDegasPumpToggle;
        private RadLabel radLabelPumpStatus;
        private CenteredLayoutPanel centeredLayoutPanel2;
        private CenteredLayoutPanel centeredLayoutPanel3;
		private Telerik.WinControls.Themes.Windows7Theme windows7Theme1;
		private RadLabel radLabelTempControl;
		private RadLabel radLabelTempControlStatus;
		private RadLabel radLabelMotor;
		private RadLabel radLabelMotorStatus;
		private RadLabel radLabelStop;
        private RadLabel radLabelStopStatus;
		private RadLabel radLabelSideDoor;
		private RadLabel radLabelSideDoorStatus;
		private RadLabel radLabelDoorOpen;
		private RadLabel radLabelDoorOpenStatus;
		private System.Windows.Forms.CheckBox checkBoxDegas;
		private System.Windows.Forms.CheckBox checkBoxWaterTempOverride;
		private System.Windows.Forms.Label labelStatus;
        private Queue<InstrumentErrorNumber> _statusQueue = new Queue<InstrumentErrorNumber>();
        /// <summary>
        /// One flag per model family, set in the InstrumentModel setter from the first characters
        /// of the model string. When no family matches, _X_Instrument is true and
        /// SetStatusPanelLayout leaves the layout as it is.
        /// </summary>
        private bool _M_Instrument = false;
        private bool _S_Instrument = false;
        private bool _E_Instrument = false;
        private bool _LE_Instrument = false;
        private bool _F_Instrument = false;
        private bool _X_Instrument = true;
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, so DisplayStatus runs
        /// on the UI thread without Invoke.
        /// </summary>
        private System.Windows.Forms.Timer _uiUpdateTimer = new System.Windows.Forms.Timer();

		public event ReadyToRunHandler ReadyToRunEvent
		{
			add { hc += value; }
			remove { hc -= value; }
		}

        public bool AutoUpdateStatus
        {
            get { return _autoUpdate; }
            set { _autoUpdate = value; }
        }

        [ReadOnly( true )]
        [Browsable( false )]
        public threadedCompositeLogger Logger { get; set; }

        [ReadOnly( true )]
        [Browsable( false )]
        public string ErrorMessage { get; set; }

        private System.ComponentModel.IContainer components = null;

        [ReadOnly( true )]
        [Browsable( false )]
        public InstrumentControl Instrument
        {
            get { return _instrument; }
            // Does nothing in the designer. A non-null instrument copies its Capabilities and its
            // model, and assigning the model rebuilds the layout. Assigning null clears only the
            // reference, so the old capabilities and model stay.
            set
            {
				if( DesignMode || HelpUtility.DesignMode )
					return;

                if( value != _instrument )
                    _instrument = value;

                if( _instrument != null )
                {
                    _caps = _instrument.Capabilities;
                    InstrumentModel = _instrument.InstrumentModel;
                }
            }
        }

        [ReadOnly( true )]
		[Browsable( false )]
        public string InstrumentModel
        {
            get { return _instrumentModel; }
            // Matches only at index 0. "M220" sets just _M_Instrument, and "LE220" sets just
            // _LE_Instrument, because its "E" is at index 1. An empty string matches nothing and
            // sets _X_Instrument. Every assignment reruns SetStatusPanelLayout.
            set
            {
                _instrumentModel = value;
                _M_Instrument = _instrumentModel.IndexOf( "M" ) == 0;
                _S_Instrument = _instrumentModel.IndexOf( "S" ) == 0;
                _E_Instrument = _instrumentModel.IndexOf( "E" ) == 0;
                _LE_Instrument = _instrumentModel.IndexOf( "LE" ) == 0;
                _F_Instrument = _instrumentModel.IndexOf( "F" ) == 0;
                _X_Instrument = (_M_Instrument == false) && (_S_Instrument == false) && (_E_Instrument == false) && (_LE_Instrument == false) && (_F_Instrument == false);

                SetStatusPanelLayout();
            }
        }

		public StatusPanel()
        {
			InitializeComponent();

            // Applies the M layout first, then forces the shared toggle to the pump-off image and
            // OFF state, replacing the light image that the M layout chose.
            InstrumentModel = "M220"; //Default to M.
            this.pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.pump_off;
            this.pictureBoxDegasPumpToggle.Tag = "OFF";
            this.radLabelPumpStatus.Text = "OFF";
            this.radLabelDegasStatus.Tag = "OK";

            // The timer starts here, so passes begin as soon as the control exists, but
            // DisplayStatus does nothing until Instrument is set.
            _uiUpdateTimer.Interval = 250;
            _uiUpdateTimer.Tick += new EventHandler( MessageTimer_Tick );
            _uiUpdateTimer.Start();
		}

        public void Instrument_OnInstrumentModelChanged()
        {
            // May be called from a non-UI thread. BeginInvoke posts the call back onto the UI
            // thread and returns without waiting.
            if( InvokeRequired )
                BeginInvoke( new VoidDelegate( Instrument_OnInstrumentModelChanged ) );
            else
            {
                // Rebuilds the layout from the cached _instrumentModel; it does not read the model
                // from the instrument again.
                SetStatusPanelLayout();
            }
        }

        [ReadOnly( true )]
        [Browsable( false )]
        public Capabilities Capabilities
        {
            get { return _caps; }
            set { _caps = value; }
        }

        /// <summary>
        /// Gates the pump toggle click. OnLoad sets it to true, and SetWaterTank1FaultStatus writes
        /// it on every pass to match the tank 1 state.
        /// </summary>
        private bool _enableDegasPump = false;
        public bool EnableDegasPump
        {
            get { return _enableDegasPump; }
            set { _enableDegasPump = value; }
        }

        public void Instrument_OnMethodLoaded()
        {
            if( InvokeRequired )
                BeginInvoke( new VoidDelegate( Instrument_OnMethodLoaded ) );
            else
            {
                // The temperature override checkbox can be used only while the instrument is not
                // checking the minimum temperature.
                checkBoxWaterTempOverride.Enabled = !_instrument.CheckMinTemperature;
            }
        }

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			// At run time the pump toggle starts enabled, and SetWaterTank1FaultStatus takes over
			// this flag from the first pass on.
			if( !DesignMode && !HelpUtility.DesignMode )
				EnableDegasPump = true;
		}

		public void Init()
        {
			if( DesignMode || HelpUtility.DesignMode )
			{
			}
			else
			{
				try
				{
					// Trace.Assert reports a missing Instrument through the trace listeners. Any
					// exception raised along the way is shown to the user instead of being passed
					// up.
					Trace.Assert( Instrument != null );
				}
				catch( Exception e )
				{
					MessageBox.Show( e.ToString() );
				}
			}
        }

        private void SetStatusPanelLayout_S220()
        {
            // The toggle icon starts from the instrument's current pump state. F models share this
            // layout, so they also show the pump icon.
            if( Instrument != null && Instrument.DegasPump )
            {
                pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.pump_on;
                pictureBoxDegasPumpToggle.Tag = "ON";
                radLabelPumpStatus.Text = "ON";
            }
            else
            {
                pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.pump_off;
                pictureBoxDegasPumpToggle.Tag = "OFF";
                radLabelPumpStatus.Text = "OFF";
            }

            radLabelDegasStatus.Visible = true;
            radLabelDegas.Visible = true;
            checkBoxDegas.Visible = true;
            radLabelWaterLevelStatus.Visible = false;
            radLabelWaterLevel.Visible = false;
            
            radLabelDegasStatus.Visible = true;
            radLabelDegasStatus.Visible = true;
            radLabelWaterTempStatus.Visible = true;
            radLabelWaterTemp.Visible = true;
            radLabelWaterLevelStatus.Visible = true;
            radLabelWaterLevel.Visible = true;
            radLabelWaterTank1Status.Visible = true;
            radLabelWaterTank1.Visible = true;
            radLabelWaterTank2Status.Visible = true;
            radLabelWaterTank2.Visible = true;
            radLabelDegasPump.Text = "Degas Pump";
            radLabelWaterTank1.Text = " Water Tank";
            radLabelWaterTank2.Text = " Safety Cover";

            // A 24-pixel row shows its line and a height of 0 hides it. Here rows 0 to 2 and 4 to
            // 6 are open, and row 3 and rows 7 to 13 are closed.
            tableLayoutPanel1.RowStyles[0] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[0] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[1] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[2] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[3] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[4] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[5] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[6] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[7] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[8] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[9] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[10] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[11] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[12] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[13] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
        }

        private void SetStatusPanelLayout_E220()
        {
            radLabelDegasStatus.Visible = true;
            radLabelDegas.Visible = true;
            checkBoxDegas.Visible = true;

            radLabelDegasStatus.Visible = true;
            radLabelDegasStatus.Visible = true;
            radLabelWaterTempStatus.Visible = true;
            radLabelWaterTemp.Visible = true;
            radLabelWaterLevelStatus.Visible = true;
            radLabelWaterLevel.Visible = true;
            radLabelWaterTank1Status.Visible = true;
            radLabelWaterTank1.Visible = true;
            radLabelStopStatus.Visible = true;
            radLabelStop.Visible = true;
            radLabelMotorStatus.Visible = true;
            radLabelMotor.Visible = true;
            radLabelDoorOpenStatus.Visible = true;
            radLabelDoorOpen.Visible = true;

            // On E and LE models the tank 2 line is captioned as docking, not as a safety cover.
            radLabelDegasPump.Text = "Degas Pump";
            radLabelWaterTank1.Text = " Water Tank";
            radLabelWaterTank2.Text = " Docked";

            // Row 3 stays closed here, and rows 6 and 10 are set by the model check below.
            tableLayoutPanel1.RowStyles[0] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[0] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[1] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[2] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[3] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[4] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[5] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[7] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[8] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[9] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[11] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[12] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[13] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );

            // An "R" after the first character adds the tank 2 and side door lines and opens rows
            // 6 and 10. For example, IndexOf gives 4 for "E220R", which takes this branch; "E220"
            // gives -1 and keeps both rows closed.
            if( _instrumentModel.IndexOf( "R" ) > 0 )
            {
                radLabelWaterTank2Status.Visible = true;
                radLabelWaterTank2.Visible = true;
                radLabelSideDoorStatus.Visible = true;
                radLabelSideDoor.Visible = true;

                tableLayoutPanel2.RowStyles[6] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
                tableLayoutPanel2.RowStyles[10] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            }
            else
            {
                tableLayoutPanel2.RowStyles[6] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
                tableLayoutPanel2.RowStyles[10] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            }
        }

        private void SetStatusPanelLayout_M220()
        {
            // On M models the shared toggle controls the light, so its icon follows
            // InstrumentLight rather than the pump.
            if( Instrument != null && Instrument.InstrumentLight )
            {
                pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.light_on;
                pictureBoxDegasPumpToggle.Tag = "ON";
                radLabelPumpStatus.Text = "ON";
            }
            else
            {
                pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.light_off;
                pictureBoxDegasPumpToggle.Tag = "OFF";
                radLabelPumpStatus.Text = "OFF";
            }

            // M models have no degas line, so its icon, caption and override checkbox are hidden.
            radLabelDegasStatus.Visible = false;
            radLabelDegas.Visible = false;
            checkBoxDegas.Visible = false;

            radLabelWaterTempStatus.Visible = true;
            radLabelWaterTemp.Visible = true;
            radLabelWaterLevelStatus.Visible = true;
            radLabelWaterLevel.Visible = true;
            radLabelDoorOpenStatus.Visible = true;
            radLabelDoorOpen.Visible = true;

            radLabelDegasPump.Text = "Light";

            // In tableLayoutPanel2 only rows 0, 2, 4 and 9 stay open for this family.
            tableLayoutPanel1.RowStyles[0] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[0] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[1] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[2] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[3] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[4] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[5] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[6] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[7] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[8] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[9] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 24F );
            tableLayoutPanel2.RowStyles[10] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[11] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[12] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
            tableLayoutPanel2.RowStyles[13] = new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 0F );
        }

		public void SetStatusPanelLayout()
        {
            // A model with no known first letter keeps whatever layout was applied last.
            if( _X_Instrument )
                return;

            #region Hidden Stuff

            // Every optional line is hidden first, so each family method only turns on the lines
            // it needs. The toggle picture is never hidden here.
            this.radLabelDegasStatus.Visible = false;
            this.radLabelDegasStatus.Visible = false;
            this.radLabelSideDoorStatus.Visible = false;
            this.radLabelSideDoor.Visible = false;
            this.radLabelWaterTempStatus.Visible = false;
            this.radLabelWaterTemp.Visible = false;
            this.radLabelTempControlStatus.Visible = false;
            this.radLabelTempControl.Visible = false;
            this.radLabelWaterLevelStatus.Visible = false;
            this.radLabelWaterLevel.Visible = false;
            this.radLabelWaterTank1Status.Visible = false;
            this.radLabelWaterTank1.Visible = false;
            this.radLabelWaterTank2Status.Visible = false;
            this.radLabelWaterTank2.Visible = false;
            this.radLabelStopStatus.Visible = false;
            this.radLabelStop.Visible = false;
            this.radLabelMotorStatus.Visible = false;
            this.radLabelMotor.Visible = false;
            this.radLabelDoorOpenStatus.Visible = false;
            this.radLabelDoorOpen.Visible = false;
            this.radLabelSideDoorStatus.Visible = false;
            this.radLabelSideDoor.Visible = false;
            #endregion Hidden Stuff

            // At most one family flag can be true, because each one tests index 0 against a
            // different first letter. F uses the S layout and LE uses the E layout.
            if( _S_Instrument || _F_Instrument)
                SetStatusPanelLayout_S220();
			else if (_E_Instrument || _LE_Instrument)
				SetStatusPanelLayout_E220();
            else if( _M_Instrument )
                SetStatusPanelLayout_M220();

            // The degas and water temperature icons go back to OK after every layout change,
            // including each resize. The next pass compares against these Tags and repaints if the
            // flags disagree.
            radLabelDegasStatus.Image = Properties.Resources.status_ok;
            this.radLabelDegasStatus.Tag = "OK";
            this.radLabelWaterTempStatus.Image = Properties.Resources.status_ok;
            this.radLabelWaterTempStatus.Tag = "OK";
        }

        private void SetDegasPumpStatus( bool onOff )
        {
            if( onOff )
            {
                this.pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.pump_on;
                this.pictureBoxDegasPumpToggle.Tag = "ON";
                this.radLabelPumpStatus.Text = "ON";
            }
            else
            {
                this.pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.pump_off;
                this.pictureBoxDegasPumpToggle.Tag = "OFF";
                this.radLabelPumpStatus.Text = "OFF";
            }
            // DoEvents lets the new icon paint before the click handler goes on to the instrument
            // call that follows it.
            Application.DoEvents();
        }

        private void SetDegasStatus()
        {
            // Skipped when degas is not required or no instrument is set, which leaves the degas
            // line as the layout left it.
            if( _caps != null && _caps.RequiresDegas && Instrument != null )
            {
				// The toggle is redrawn from the instrument's pump state on every pass.
				SetDegasPumpStatus( Instrument.DegasPump );

				// bIsDegassed holds whether the WaterNotDegassed bit is set, so true here means
				// the failing branch.
				bool bIsDegassed = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.WaterNotDegassed );
				// The degas check counts only when both the instrument flag and the current method
				// turn it on.
				bool checkDegasState = Instrument.CheckDegasStatus ? Instrument.CurrentMethod.CheckDegasStatus : false;
                this.checkBoxDegas.Enabled = true;

                if( bIsDegassed )
                {
                    this.checkBoxDegas.Enabled = true;
					// A ticked box, or a check that is off, shows the override icon and adds no
					// error. For example, CheckDegasStatus false gives checkDegasState false, so
					// this branch is taken even with the box clear.
					bool bCheckDegasUIState = this.checkBoxDegas.Checked || !checkDegasState;
					if( bCheckDegasUIState )
					{
						if( (string)this.radLabelDegasStatus.Tag != "OVERRIDE" )
						{
							radLabelDegasStatus.Image = Properties.Resources.status_fail_override;
							this.radLabelDegasStatus.Tag = "OVERRIDE";
						}
					}
					else
					{
						if( (string)this.radLabelDegasStatus.Tag != "ERROR" )
						{
							radLabelDegasStatus.Image = Properties.Resources.status_fail;
							this.radLabelDegasStatus.Tag = "ERROR";
						}

						// Added on every pass while the bit stays set, because _errors is cleared
						// at the start of each pass.
						_errors.Add( InstrumentErrorClass.WaterNotDegassed );
					}
                }
                else
                {
					if( (string)this.radLabelDegasStatus.Tag != "OK" )
					{
					radLabelDegasStatus.Image = Properties.Resources.status_ok;
						this.radLabelDegasStatus.Tag = "OK";
					}

                    // With no degas fault there is nothing to override, so the checkbox is
                    // disabled.
                    this.checkBoxDegas.Enabled = false;
                }
            }
        }

        private void SetInstrumentLightStatus()
        {
            if( _M_Instrument )
            {
                if( this.Instrument.InstrumentLight )
                {
                    this.pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.light_on;
                    this.radLabelPumpStatus.Text = "ON";
                    this.pictureBoxDegasPumpToggle.Tag = "ON";
                }
                else
                {
                    this.pictureBoxDegasPumpToggle.BackgroundImage = Properties.Resources.light_off;
                    this.radLabelPumpStatus.Text = "OFF";
                    this.pictureBoxDegasPumpToggle.Tag = "OFF";
                }
            }
        }

        private void SetWaterLevelLowStatus()
        {
            bool IsWaterLevelLow = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.LowWaterLevel );
            if( IsWaterLevelLow )
            {
                // The Tag string records which icon is already on screen, so the caption and image
                // are set again only when the state changes, not on every tick. The other
                // Set*Status methods use the same pattern.
                if( (string)this.radLabelWaterLevelStatus.Tag != "ERROR" )
                {
                    this.radLabelWaterLevel.Text = " Water Level Low";
                    radLabelWaterLevelStatus.Image = Properties.Resources.status_fail;
                    this.radLabelWaterLevelStatus.Tag = "ERROR";
                }

                // Added on every pass while the fault lasts, whether or not the Tag test above
                // repainted anything.
                _errors.Add( InstrumentErrorClass.LowWaterLevel );
            }
            else
            {
                if( (string)this.radLabelWaterLevelStatus.Tag != "OK" )
                {
                    this.radLabelWaterLevel.Text = " Water Level";
                    radLabelWaterLevelStatus.Image = Properties.Resources.status_ok;
                    this.radLabelWaterLevelStatus.Tag = "OK";
                }
            }
        }

        private void SetDoorOpenFaultStatus()
        {
            bool IsDoorOpenFault = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.DoorOpenFault );
            if( IsDoorOpenFault )
            {
                if( (string)this.radLabelDoorOpenStatus.Tag != "ERROR" )
                {
                    this.radLabelDoorOpen.Text = " Door Open";
                    radLabelDoorOpenStatus.Image = Properties.Resources.status_fail;
                    this.radLabelDoorOpenStatus.Tag = "ERROR";
                }

                _errors.Add( InstrumentErrorClass.DoorOpenFault );
            }
            else
            {
                if( (string)this.radLabelDoorOpenStatus.Tag != "OK" )
                {
                    this.radLabelDoorOpen.Text = " Door";
                    radLabelDoorOpenStatus.Image = Properties.Resources.status_ok;
                    this.radLabelDoorOpenStatus.Tag = "OK";
                }
            }
        }

        private void SetWaterTank1FaultStatus()
        {
            bool IsWaterTank1Fault = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.WaterTank1Fault );
            if( IsWaterTank1Fault )
            {
                if( (string)this.radLabelWaterTank1Status.Tag != "ERROR" )
                {
                    this.radLabelWaterTank1.Text = " Water Tank Fault";
                    radLabelWaterTank1Status.Image = Properties.Resources.status_fail;
                    this.radLabelWaterTank1Status.Tag = "ERROR";
                }

                // This keeps EnableDegasPump tied to the tank. A tank 1 fault blocks the pump
                // toggle until a later pass sees the fault clear and sets the flag back to true.
                EnableDegasPump = false;
                _errors.Add( InstrumentErrorClass.WaterTank1Fault );
            }
            else
            {
                if( (string)this.radLabelWaterTank1Status.Tag != "OK" )
                {
                    this.radLabelWaterTank1.Text = " Water Tank";
                    radLabelWaterTank1Status.Image = Properties.Resources.status_ok;
                    this.radLabelWaterTank1Status.Tag = "OK";
                }
                EnableDegasPump = true;
            }
        }

        private void SetWaterTank2FaultStatus()
        {
            bool IsWaterTank2Fault = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.WaterTank2Fault );
            if( IsWaterTank2Fault )
            {
                if( (string)this.radLabelWaterTank2Status.Tag != "ERROR" )
                {
					// Only S models keep the Safety Cover caption in both states. F models share
					// the S layout but get the docking wording here whenever the Tag changes.
					if ( _S_Instrument )
						this.radLabelWaterTank2.Text = " Safety Cover";
					else
						this.radLabelWaterTank2.Text = " Not Docked";
                    radLabelWaterTank2Status.Image = Properties.Resources.status_fail;
                    this.radLabelWaterTank2Status.Tag = "ERROR";
                }

                _errors.Add( InstrumentErrorClass.WaterTank2Fault );
            }
            else
            {
                if( (string)this.radLabelWaterTank2Status.Tag != "OK" )
                {
					if ( _S_Instrument )
						this.radLabelWaterTank2.Text = " Safety Cover";
					else
						this.radLabelWaterTank2.Text = " Docked";
					radLabelWaterTank2Status.Image = Properties.Resources.status_ok;
                    this.radLabelWaterTank2Status.Tag = "OK";
                }
            }
        }

        private void SetMotorsDisabledStatus()
        {
            bool AreMotorsDisabled = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.MotorsDisabled );
            if( AreMotorsDisabled )
            {
                if( (string)this.radLabelMotorStatus.Tag != "ERROR" )
                {
                    this.radLabelMotor.Text = " Motors Disabled";
                    radLabelMotorStatus.Image = Properties.Resources.status_fail;
                    this.radLabelMotorStatus.Tag = "ERROR";
                }

                // The line always shows the motor state, but it adds an error only on instruments
                // with motion.
                if( _instrument.HasMotion )
                    _errors.Add( InstrumentErrorClass.MotorsDisabled );
            }
            else
            {
                if( (string)this.radLabelMotorStatus.Tag != "OK" )
                {
                    this.radLabelMotor.Text = " Motors Enabled";
                    radLabelMotorStatus.Image = Properties.Resources.status_ok;
                    this.radLabelMotorStatus.Tag = "OK";
                }
            }
        }

        private void SetStopSwitchPressedStatus()
        {
            bool IsStopSwitchPressed = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.StopSwitchPressed );
            if( IsStopSwitchPressed )
            {
                if( (string)this.radLabelStopStatus.Tag != "ERROR" )
                {
                    this.radLabelStop.Text = " Stop Switch Pressed";
                    radLabelStopStatus.Image = Properties.Resources.status_fail;
                    this.radLabelStopStatus.Tag = "ERROR";
                }

                // Like the motor line, a pressed stop switch adds an error only when the
                // instrument has motion.
                if( _instrument.HasMotion )
                    _errors.Add( InstrumentErrorClass.StopSwitchPressed );
            }
            else
            {
                if( (string)this.radLabelStopStatus.Tag != "OK" )
                {
                    this.radLabelStop.Text = " Stop Switch";
                    radLabelStopStatus.Image = Properties.Resources.status_ok;
                    this.radLabelStopStatus.Tag = "OK";
                }
            }
        }

        private void SetWaterTemperatureStatus()
        {
            // During a temperature fault this method leaves the line alone.
            // SetTemperatureControlStatus, called right after it, paints the fault caption and
            // icon.
            bool IsTemperatureFault = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.TemperatureFault );
            if( IsTemperatureFault )
                return;

            // The override checkbox only chooses the icon. Whether an error is added depends on
            // the min and max check states below, which the checkbox click also sets.
            bool isOverride = this.checkBoxWaterTempOverride.Checked;
            bool IsWaterTempHigh = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.WaterTempTooHigh );               // We don't know yet why it is too high
            bool IsWaterTempLow = Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.WaterTempTooLow );                     // We don't know yet why it is too low
            bool IsUnRegulated = Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.WaterNotAtTemp );                       // We don't know yet why it's not at temp
            // A limit check counts only when the instrument flag and the current method both turn
            // it on.
            bool isCheckMaxTempState = Instrument.CheckMaxTemperature ? Instrument.CurrentMethod.CheckMaxTemperature : false;
            bool isCheckMinTempState = Instrument.CheckMinTemperature ? Instrument.CurrentMethod.CheckMinTemperature : false;
            // Order of precedence: Not At Setpoint applies only when neither the high nor the low
            // bit is set, then too hot, then too cold. If both the high and low bits are set, the
            // line reads Water Too Hot.
            if( IsUnRegulated && !IsWaterTempHigh && !IsWaterTempLow )
            {
                this.radLabelWaterTemp.Text = " Not At Setpoint";

                if( isOverride && (string)this.radLabelWaterTempStatus.Tag != "OVERRIDE" )
                {
                    radLabelWaterTempStatus.Image = Properties.Resources.status_fail_override;
                    this.radLabelWaterTempStatus.Tag = "OVERRIDE";
                }
                else if( !isOverride && (string)this.radLabelWaterTempStatus.Tag != "ERROR" )
                {
                    radLabelWaterTempStatus.Image = Properties.Resources.status_fail;
				    this.radLabelWaterTempStatus.Tag = "ERROR";
                }

                //Bath Temperature must be within resume temperature values to allow method start.
                bool isTempTooLow = Instrument.BathTemperature < Instrument.CurrentMethod.MinTemperatureResumeValue;
                bool isTempTooHigh = Instrument.BathTemperature > Instrument.CurrentMethod.MaxTemperatureResumeValue;
                // Example: with resume values of 35 and 39, a bath at 33 with the minimum check on
                // adds TempUnregulated. A bath at 37 shows Not At Setpoint but adds nothing.
                if( (isCheckMinTempState && isTempTooLow) || (isCheckMaxTempState && isTempTooHigh) )
                    _errors.Add( InstrumentErrorClass.TempUnregulated );
            }
            else if( IsWaterTempHigh )
            {
                this.radLabelWaterTemp.Text = " Water Too Hot";

                if( isOverride && (string)this.radLabelWaterTempStatus.Tag != "OVERRIDE" )
                {
                    radLabelWaterTempStatus.Image = Properties.Resources.status_fail_override;
                    this.radLabelWaterTempStatus.Tag = "OVERRIDE";
                }
                else if( !isOverride && (string)this.radLabelWaterTempStatus.Tag != "ERROR" )
                {
                    radLabelWaterTempStatus.Image = Properties.Resources.status_fail;
                    this.radLabelWaterTempStatus.Tag = "ERROR";
                }
                if( isCheckMaxTempState )
				{
                    _errors.Add( InstrumentErrorClass.WaterTempTooHigh );
				}
			}
            else if( IsWaterTempLow )
            {
                this.radLabelWaterTemp.Text = " Water Too Cold";

                if( isOverride && (string)this.radLabelWaterTempStatus.Tag != "OVERRIDE" )
                {
                    radLabelWaterTempStatus.Image = Properties.Resources.status_fail_override;
                    this.radLabelWaterTempStatus.Tag = "OVERRIDE";
                }
                else if( !isOverride && (string)this.radLabelWaterTempStatus.Tag != "ERROR" )
                {
                    radLabelWaterTempStatus.Image = Properties.Resources.status_fail;
                    this.radLabelWaterTempStatus.Tag = "ERROR";
                }
                if( isCheckMinTempState )
				{
                    _errors.Add( InstrumentErrorClass.WaterTempTooLow );
				}
			}
            else
            {
                // The caption is set on every pass. With override ticked, the override icon stays
                // even when the temperature is fine.
                this.radLabelWaterTemp.Text = " Water Temperature";

                    if (isOverride && (string)this.radLabelWaterTempStatus.Tag != "OVERRIDE")
                    {
                        radLabelWaterTempStatus.Image = Properties.Resources.status_fail_override;
                        this.radLabelWaterTempStatus.Tag = "OVERRIDE";
                    }
                    else if (!isOverride && (string)this.radLabelWaterTempStatus.Tag != "OK")
                    {
                        radLabelWaterTempStatus.Image = Properties.Resources.status_ok;
                        this.radLabelWaterTempStatus.Tag = "OK";
                    }
            }
        }

        private void SetTemperatureControlStatus()
        {
            bool IsTemperatureFault = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.TemperatureFault );
            if( IsTemperatureFault )
            {
                if( (string)this.radLabelTempControlStatus.Tag != "ERROR" )
                {
                    radLabelTempControlStatus.Image = Properties.Resources.status_fail;
                    this.radLabelTempControlStatus.Tag = "ERROR";
                }

                // Unlike the other temperature errors, this one is added whether or not the min
                // and max checks are on.
                _errors.Add( InstrumentErrorClass.TempControlFault );

                // The water temperature line is repainted here on every pass, without the Tag
                // test, because SetWaterTemperatureStatus returned early for this fault.
                this.radLabelWaterTemp.Text = " Temperature Fault";
                radLabelWaterTempStatus.Image = Properties.Resources.status_fail;
                this.radLabelWaterTempStatus.Tag = "ERROR";
            }
            else
            {
                if( (string)this.radLabelTempControlStatus.Tag != "OK" )
                {
                    radLabelTempControlStatus.Image = Properties.Resources.status_ok;
                    this.radLabelTempControlStatus.Tag = "OK";
                }
            }
        }

        private void SetSideDoorOpenedStatus()
        {
            bool IsSideDoorOpened = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.SideDoorError );
            // The side door line follows the SideDoorError bit, and an error is added only when
            // the instrument has a shuttle.
            bool IsSideDoorError = (bool)Global.IsSet( (uint)_errorNum, (uint)InstrumentErrorNumber.SideDoorInterlockFault );
            if( IsSideDoorOpened )
            {
                if( (string)this.radLabelSideDoorStatus.Tag != "ERROR" )
                {
                    this.radLabelSideDoor.Text = " Side Door Open";
                    radLabelSideDoorStatus.Image = Properties.Resources.status_fail;
                    this.radLabelSideDoorStatus.Tag = "ERROR";
                }

                if( _instrument.HasShuttle && IsSideDoorError )
                    _errors.Add( InstrumentErrorClass.SideDoorError );
            }
            else
            {
                if( (string)this.radLabelSideDoorStatus.Tag != "OK" )
                {
                    this.radLabelSideDoor.Text = " Side Door";
                    radLabelSideDoorStatus.Image = Properties.Resources.status_ok;
                    this.radLabelSideDoorStatus.Tag = "OK";
                }
            }
        }

        private void RaiseReadyToRunEvent( InstrumentErrorNumber errorNum )
        {
            // Readiness is decided entirely by Instrument.IsSafeToRun on the raw error code, and
            // _errors plays no part.
            if( Instrument.IsSafeToRun( errorNum ) )
            {
                if( hc != null )
                    hc( true );
            }
            else
            {
                if( hc != null )
                    hc( false );
            }
        }

        // Displays the current state of the waterbath
        public void DisplayStatus()
        {
            // Nothing happens until Instrument is set.
            if( _instrument != null )
            {
                InstrumentErrorNumber errorNum = _instrument.LastInstrumentErrorCode;
                try
                {
                    // The snapshot and the list are reset before the Set* calls, because each of
                    // them reads _errorNum and adds to _errors.
                    this._errorNum = errorNum;
                    _errors.Clear();

                    this.SetDegasStatus();
                    // Runs after SetDegasStatus, so on an M model that also requires degas, the
                    // shared toggle ends up showing the light icon.
                    this.SetInstrumentLightStatus();
                    this.SetWaterTemperatureStatus();
                    this.SetTemperatureControlStatus();

                    this.SetWaterLevelLowStatus();
                    this.SetDoorOpenFaultStatus();
                    this.SetWaterTank1FaultStatus();
                    this.SetWaterTank2FaultStatus();
                    this.SetMotorsDisabledStatus();
                    this.SetStopSwitchPressedStatus();
                    this.SetSideDoorOpenedStatus();

                    this.DisplayErrors();

					// Fires on every pass, so subscribers hear the readiness state on each tick
					// whether or not it has changed.
					RaiseReadyToRunEvent( _errorNum );

                    #region SystemMaintainPanel Functions
                    // An extra refresh of the maintenance panel, done only for a logged-in user
                    // with development rights.
                    if( SystemMaintainPanel.Instance != null && _instrument.IsUserLoggedIn && _instrument.UserHasDevelopmentRights() )
                    {
                        SystemMaintainPanel.Instance.UpdateSystemStatus();
                    }
                    #endregion SystemMaintainPanel Functions
                }
                catch( Exception e )
                {
                    // Any exception ends the pass. The remaining Set* calls, the error text and
                    // the ready event are skipped for this tick, and the next tick starts over.
                    Global.Logger.LogError( e.Message, "StatusPanel.DisplayStatus Error" );
                }
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void DisplayErrors()
        {
            // The text is built only while the shared message box is on screen.
            if( MessageBoxForm.Instance != null && MessageBoxForm.Instance.Visible )
            {
                string errorMessage = string.Empty;

                // Each message ends with CRLF. For example, two errors give "A\r\nB\r\n", which is
                // then passed to GetFixedErrorMessage.
                foreach( genericStepError error in _errors )
                    errorMessage += error.Message + "\r\n";

                // With no errors, neither ErrorMessage nor the box text changes, so the last text
                // stays.
                if( !string.IsNullOrEmpty( errorMessage ) )
                {
                    string fixedError = "Method has been paused" + "\r\n" + Instrument.GetFixedErrorMessage( errorMessage );
                    this.ErrorMessage = fixedError;
                    MessageBoxForm.Instance.Message = fixedError;
                }
            }
        }

        private void pictureBoxDegasPumpToggle_Click( object sender, EventArgs e )
        {
            try
            {
                // M models always take the light branch, even when degas is required, and other
                // models without RequiresDegas do nothing. The degas test reads Capabilities, and
                // any exception in this handler is shown in a message box.
                if( this.Capabilities.RequiresDegas && (_M_Instrument == false) )
                {
                    // EnableDegasPump follows the tank 1 state, so a tank fault makes this click
                    // do nothing.
                    if( !EnableDegasPump )
                        return;

                    bool bPreviousState = _instrument.DegasPump;
                    bool bNextState = !bPreviousState;
                    // The icon flips before the instrument call, so the change shows at once.
                    SetDegasPumpStatus( bNextState );

  					// Turning the pump off tells subscribers the instrument is not ready before
  					// the pump is actually stopped.
  					if( !bNextState && hc != null ) 
						hc( false );
					
					// The state is read back after the write and the icon is redrawn from it, so
					// the display ends on what the instrument reports rather than what was asked
					// for.
					_instrument.DegasPump = !_instrument.DegasPump;
                    bool bToggledState = _instrument.DegasPump;
                    SetDegasPumpStatus( bToggledState );
                    RaiseReadyToRunEvent( _instrument.LastInstrumentErrorCode );

                    if( bToggledState )
                    {
                        if( Logger != null ) Logger.LogWarning( "User Turned Degas Pump ON" );
                    }
                    else
                    {
                        if( Logger != null ) Logger.LogWarning( "User Turned Degas Pump OFF" );
                    }
                }
                else if( _M_Instrument )
                {
                    // On M models the toggle flips the light and redraws from the light state the
                    // instrument reports.
                    _instrument.InstrumentLight = !_instrument.InstrumentLight;
                    this.SetInstrumentLightStatus();
                }
            }
            catch( Exception ex )
            {
                MessageBox.Show( ex.Message, "Sonolab 7" );
            }
        }

		private void checkBoxDegas_Click( object sender, EventArgs e )
		{
			if( _instrument != null )
			{
				// Only the icon changes here, and the Tag keeps its old value. The next
				// DisplayStatus pass compares against that Tag and repaints from the flags when
				// they differ.
				bool bCurrentDegasUIState = checkBoxDegas.Checked;
				if( bCurrentDegasUIState )
					radLabelDegasStatus.Image = Properties.Resources.status_fail_override;
				else
					radLabelDegasStatus.Image = Properties.Resources.status_fail;

				// A ticked box turns the instrument's degas check off, and SetDegasStatus then
				// takes the override branch.
				_instrument.CheckDegasStatus = !bCurrentDegasUIState;	//Set the new Instrument Logic to the Opposite of the UI State
			}
		}

        private void checkBoxDegas_KeyPress( object sender, KeyPressEventArgs e )
        {
            if( _instrument != null )
            {
                // Space and Enter run the same logic as a click.
                if( e.KeyChar == ' ' || e.KeyChar == '\r' ) // space or return
                    checkBoxDegas_Click( sender, e );
            }
        }

        private void checkBoxWaterTempOverride_Click( object sender, EventArgs e )
        {
            if( _instrument != null )
            {
				// As with the degas box, only the icon changes, and the next pass reconciles it
				// with the Tag and the error flags.
				bool bCurrentTempOverrideState = checkBoxWaterTempOverride.Checked;
				if( bCurrentTempOverrideState )
					radLabelWaterTempStatus.Image = Properties.Resources.status_fail_override;
				else
					radLabelWaterTempStatus.Image = Properties.Resources.status_ok;

				// One checkbox controls both limits. Ticking it turns off the min and max checks,
				// so the next pass adds no too-hot, too-cold or unregulated temperature errors.
				_instrument.CheckMaxTemperature = !bCurrentTempOverrideState;	//Set the new Instrument Logic to the Opposite of UI State.
				_instrument.CheckMinTemperature = !bCurrentTempOverrideState;
			}
        }

        private void checkBoxWaterTempOverride_KeyPress( object sender, KeyPressEventArgs e )
        {
            if( _instrument != null )
            {
                if( e.KeyChar == ' ' || e.KeyChar == '\r' ) // space or return
                    checkBoxWaterTempOverride_Click( sender, e );
            }
        }

        private void StatusPanel_Resize( object sender, EventArgs e )
        {
			if( DesignMode || HelpUtility.DesignMode )
				return;

            // Resizing reapplies the whole layout, which also resets the degas and temperature
            // icons to OK until the next pass.
            this.SetStatusPanelLayout();
        }

        private void MessageTimer_Tick( object sender, System.EventArgs e )
        {
            // Each tick runs a full status pass, and DisplayStatus returns at once while
            // Instrument is null.
            this.DisplayStatus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
	}
}
