/*
 * Keeps a table of step-type names with description text, lists those names in comboBoxStepTypes,
 * and shows a settings panel for the chosen type in panelStep. Power limits start at fixed
 * defaults and are replaced by the instrument's capabilities. Setting CurrentPlate can then lower
 * them further, and each panel created afterwards receives the lower values. SetInsertMode
 * rebuilds the type list, comboBoxStepTypes_SelectedIndexChanged builds a fresh panel for a type
 * name, and SetObject loads an existing step and locks the type. GetObject reads the finished step
 * back from the first control in panelStep, so CurrentPlate must be set before a panel is built
 * for its limits and warnings to apply.
 */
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
	internal partial class MotionMethodStepForm : Form
	{
		private CenteredLayoutPanel centeredLayoutPanel1;
		private RadButton radButtonOK;
		private RadButton radButtonCancel;
		private RadGroupBox radGroupBoxProperties;
		private RadLabel radLabelSteps;
		private RadRadioButton radRadioButtonAfter;
		private RadRadioButton radRadioButtonBefore;
		private RadLabel radLabelInsert;
		private ComboBox comboBoxStepTypes;
		private RadLabel radLabel1;
		private CenteredLayoutPanel panelStep;
		private Label labelInfo;
		private CenteredLayoutPanel panelInfo;
		private TableLayoutPanel tableStep;
		private PictureBox pictureBoxInfo;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Maps each step type name to its description text; the keys are the items offered in
		/// comboBoxStepTypes and must match the case labels in
		/// comboBoxStepTypes_SelectedIndexChanged, or no panel is built for them.
		/// </summary>
		private Dictionary<string, string> _stepEntries = new Dictionary<string, string>();

		protected RunStep _thisRunStep = null;

		protected Capabilities _caps = null;

		protected RunStepList _allSteps;

		protected RunStep _runStep = null;

		protected RunStepSettingsPanel _runStepPanel = null;

		private bool _newStep;
		private XmlMethod _currentMethod;
		private bool _isProcessStep;
		private RunStepList _selectedSteps;
		private SampleList _selectedSamples;
		private bool _multipleSteps;

		protected Plate _plate = null;

		/// <summary>
		/// Peak and average power limits, shown with a "W" suffix in the warning text; they only
		/// ever move down from these defaults, first to the instrument capabilities and then to the
		/// plate definition.
		/// </summary>
		double _maxPIP = 500.0;
		double _maxAIP = 250.0;

		public MotionMethodStepForm( RunStepList allSteps )
		{
			InitializeComponent();

			// Skipped in design mode so the designer does not build the type list or touch
			// Global.Instrument.
			if( !this.DesignMode && !HelpUtility.DesignMode )
			{
				_allSteps = allSteps;
			
				StringBuilder sb = new StringBuilder();

				sb.Append( "A treatment step specifies that a treatment is to be performed " );
				sb.Append( "using the instrument. A treatment has four parameters: duration, ie. " );
				sb.Append( "the amount of time the treatment is to be performed; Peak Power, the " );
				sb.Append( "peak power level to apply to a burst; cycles per burst, the number of pulses " );
				sb.Append( "of sound to apply to the sample during a powered period; and the duty " );
				sb.Append( "factor, the percentage of the run time that ultrasound is applied to the sample" );

				_stepEntries.Add( "Treatment", sb.ToString() );

				sb.Remove( 0, sb.Length );

				sb.Append( "A delay step introduces a fixed time delay into a method. This is useful when one " );
				sb.Append( "wants the sample to settle between two different treatment steps. The delay is specified in seconds." );

				_stepEntries.Add( "Delay", sb.ToString() );

				sb.Remove( 0, sb.Length );

				sb.Append( "A message prompt step displays a specified message on the screen and pauses execution of the method until " );
				sb.Append( "the operator clicks Ok or Cancel. This is used to give an operator instructions for something they must do." );

				_stepEntries.Add( "Prompt", sb.ToString() );

				sb.Remove( 0, sb.Length );

				sb.Append( "A repeat step is a container step that allows the containted steps to be iterated through by the specified " );
				sb.Append( "number of iterations." );

				_stepEntries.Add( "Repeat", sb.ToString() );

				// The combo is filled only when an instrument exists, and "Process" is offered
				// only when its capabilities report motion.
				if( Global.Instrument != null )
				{
					_caps = Global.Instrument.Capabilities;

					if( _caps != null && _caps.HasMotion )
					{
						sb.Remove( 0, sb.Length );

						sb.Append( "A plate step is a container step that allows the containted steps to be applied to a number of plate locations " );
						sb.Append( " and iterated through by the specified number of iterations." );

						_stepEntries.Add( "Process", sb.ToString() );
					}

					foreach( string stepType in _stepEntries.Keys )
					{
						comboBoxStepTypes.Items.Add( stepType );
					}

					if( _caps != null )
					{
						_maxPIP = _caps.MaxPeakIncidentPower;
						_maxAIP = _caps.MaxAverageIncidentPower;
					}
				}

				comboBoxStepTypes.SelectedIndex = 0;

				radGroupBoxProperties.Focus();

				// Row 1 of tableStep holds the info panel; a zero height collapses it until a
				// plate restriction needs to be shown.
				tableStep.RowStyles[ 1 ] = new RowStyle( System.Windows.Forms.SizeType.Absolute, 0.0f );
				panelInfo.Visible = false;
				pictureBoxInfo.BackgroundImage = null;
				labelInfo.Text = string.Empty;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public Plate CurrentPlate
		{
			get { return _plate; }
			set
			{
				_plate = value;

				// Only lowers the limits. For example, with capabilities of 500 W peak and a plate
				// MaxPIP of 300, _maxPIP becomes 300; a plate MaxPIP of 600 leaves it at 500.
				// Setting a second plate cannot raise a limit again.
				if( _plate != null )
				{
					if( _plate.Definition.MaxPIP < (decimal) _maxPIP )
						_maxPIP = (double) _plate.Definition.MaxPIP;

					if( _plate.Definition.MaxAIP < (decimal) _maxAIP )
						_maxAIP = (double) _plate.Definition.MaxAIP;
				}
			}
		}

		public bool NewStep
		{
			get { return _newStep; }
			set { _newStep = value; }
		}

		public XmlMethod CurrentMethod
		{
			get { return _currentMethod; }
			set { _currentMethod = value; }
		}

		public bool IsProcessStep
		{
			get { return _isProcessStep; }
			set { _isProcessStep = value; }
		}

		public RunStepList SelectedSteps
		{
			get { return _selectedSteps; }
			set { _selectedSteps = value; }
		}

		public SampleList SelectedSamples
		{
			get { return _selectedSamples; }
			set { _selectedSamples = value; }
		}

		/// <summary>
		/// Shows an existing step for editing and locks its type. The panel comes from the step
		/// itself rather than from the type list, and it is loaded with the step and SelectedSteps.
		/// </summary>
		public void SetObject( RunStep step )
		{
			try
			{
				UserControl control = null;

				// Process and Group steps are listed under the names "Process" and "Repeat"; any
				// other step's TypeString must equal a list entry to be selected.
				if( step.Type == RunStep.RunStepType.Process )
					comboBoxStepTypes.SelectedItem = "Process";
				else if( step.Type == RunStep.RunStepType.Group )
					comboBoxStepTypes.SelectedItem = "Repeat";
				else
					comboBoxStepTypes.SelectedItem = step.TypeString;

				comboBoxStepTypes.Enabled = false;

				// Empties panelStep so it holds only the panel built below, which GetObject later
				// reads as Controls[0].
				if( panelStep.Controls.Count > 0 )
					panelStep.Controls.Clear();

				if( control != null )
				{
					panelStep.Controls.Add( control );
					control.Dock = DockStyle.Fill;
					control.Focus();
					return;
				}

				_runStepPanel = step.CreateSettingsPanel();

				if( _runStepPanel != null )
				{
					_runStepPanel.Capabilities = _caps;

					if( _runStepPanel is TreatmentSettingsPanel )
					{
						TreatmentSettingsPanel tsPanel = (TreatmentSettingsPanel) _runStepPanel;

						tsPanel.SetMaxPIP( _maxPIP );
						tsPanel.SetMaxAIP( _maxAIP );
					}
					else if( _runStepPanel is ProcessStepSettingsPanel )
					{
						ProcessStepSettingsPanel psPanel = (ProcessStepSettingsPanel) _runStepPanel;

						psPanel.Plate = _plate;
						psPanel.InstrumentModel = Global.Instrument.InstrumentModel;
						psPanel.TreatmentPanel.SetMaxPIP( _maxPIP );
						psPanel.TreatmentPanel.SetMaxAIP( _maxAIP );
					}

					// The warning line is rebuilt only when a plate is set. A limit below the
					// instrument capability can only have come from the plate. For example, caps
					// of 500/250 and a plate of 300/250 give "Plate Definition Restrictions: Max
					// PIP = 300W, Max AIP = 250W".
					if( _plate != null )
					{
						// update info text

						string infoText = string.Empty;

						if( _maxPIP < _caps.MaxPeakIncidentPower || _maxAIP < _caps.MaxAverageIncidentPower )
						{
							pictureBoxInfo.BackgroundImage = Properties.Resources.warning;
							infoText = "Plate Definition Restrictions: Max PIP = " + _maxPIP.ToString() + "W, Max AIP = " + _maxAIP.ToString() + "W";
						}

						// Dithering on an axis counts as forbidden only when both its maximum
						// distance and its maximum velocity are zero; each forbidden axis is
						// appended to the same line.
						if( _plate.Definition.DitherMaximumXYDistance == (decimal) 0.0 && _plate.Definition.DitherMaximumXYVelocity == (decimal) 0.0 )
						{
							if( string.IsNullOrEmpty( infoText ) )
								infoText = "Plate Definition Restrictions: No XY-Dithering Allowed";
							else
								infoText += ", No XY-Dithering Allowed";
						}

						if( _plate.Definition.DitherMaximumZDistance == (decimal) 0.0 && _plate.Definition.DitherMaximumZVelocity == (decimal) 0.0 )
						{
							if( string.IsNullOrEmpty( infoText ) )
								infoText = "Plate Definition Restrictions: No Z-Dithering Allowed";
							else
								infoText += ", No Z-Dithering Allowed";
						}

						labelInfo.Text = infoText;

						// Empty text collapses row 1 again; otherwise the row gets 24 pixels to
						// show the icon and label.
						if( string.IsNullOrEmpty( infoText ) )
						{
							tableStep.RowStyles[ 1 ] = new RowStyle( System.Windows.Forms.SizeType.Absolute, 0.0f );
							panelInfo.Visible = false;
						}
						else
						{
							panelInfo.Visible = true;
							tableStep.RowStyles[ 1 ] = new RowStyle( System.Windows.Forms.SizeType.Absolute, 24.0f );
						}
					}

					_runStepPanel.SetObject( step, SelectedSteps );

					panelStep.Controls.Add( _runStepPanel );
					_runStepPanel.Dock = DockStyle.Fill;
					_runStepPanel.Focus();
				}

				// Remembered only after the panel is built; when an exception is shown below,
				// _runStep keeps its earlier value.
				_runStep = step;
			}
			catch( Exception e )
			{
				MessageBox.Show( e.Message + "\r\n" + e.StackTrace, "Sonolab 7" );
			}
		}

		/// <summary>
		/// Returns _thisRunStep when it is set; otherwise it asks the panel in panelStep to build
		/// the step from its current settings.
		/// </summary>
		public RunStep GetObject()
		{
			if( _thisRunStep != null )
				return _thisRunStep;

			RunStepSettingsPanel panel = panelStep.Controls[ 0 ] as RunStepSettingsPanel;

			RunStep step = panel.GetObject();

			return step;
		}

		public void ShowInsertControls( bool bShow )
		{
			radLabelInsert.Visible = bShow;
			radRadioButtonBefore.Visible = bShow;
			radRadioButtonAfter.Visible = bShow;
			radLabelSteps.Visible = bShow;
		}

		public void ShowAdvancedEditorButton( bool bShow )
		{

		}

		/// <summary>
		/// Rebuilds the type list for insert or add mode. In insert mode on a motion instrument, a
		/// process context omits "Process", so processes don't nest, and any other context omits
		/// "Treatment". Add mode on a motion instrument always omits "Treatment". Without motion,
		/// every type is listed.
		/// </summary>
		public void SetInsertMode( bool bInsertMode )
		{
			bool hasMotion = _caps != null && _caps.HasMotion;

			ShowInsertControls( bInsertMode );

			comboBoxStepTypes.Items.Clear();

			int iSelectedItem = 0;

			if( bInsertMode )
			{
				this.Text = "Insert XmlMethod Step";

				foreach( string type in _stepEntries.Keys )
				{
					string value = type;

					if( hasMotion )
					{
						if( IsProcessStep && value == "Process" )
							continue;

						if( !IsProcessStep && value == "Treatment" )
							continue;
					}

					// On a motion instrument the list holds at most one of "Process" and
					// "Treatment", so the default selection is whichever one is present. Without
					// motion it is "Treatment". If neither matches, index 0 stays selected.
					int iIndex = comboBoxStepTypes.Items.Add( value );

					if( hasMotion )
					{
						if( value.CompareTo( "Process" ) == 0 )
							iSelectedItem = iIndex;
						else if( value.CompareTo( "Treatment" ) == 0 )
							iSelectedItem = iIndex;
					}
					else
					{
						if( value.CompareTo( "Treatment" ) == 0 )
							iSelectedItem = iIndex;
					}
				}
			}
			else
			{
				this.Text = "Add XmlMethod Step";

				foreach( string type in _stepEntries.Keys )
				{
					string value = type;

					if( hasMotion && value.CompareTo( "Treatment" ) == 0 )
						continue;

					int iIndex = comboBoxStepTypes.Items.Add( value );

					if( hasMotion )
					{
						if( value.CompareTo( "Process" ) == 0 )
							iSelectedItem = iIndex;
					}
					else
					{
						if( value.CompareTo( "Treatment" ) == 0 )
							iSelectedItem = iIndex;
					}
				}
			}

			comboBoxStepTypes.SelectedIndex = iSelectedItem;
			radGroupBoxProperties.Focus();
		}

		public void SetEditMode()
		{
			this.Text = "Edit XmlMethod Step";
		}

		/// <summary>
		/// Returns true only when "Before" is toggled on; any other state means insert after.
		/// </summary>
		public bool GetInsertBefore()
		{
			bool bBefore = false;

			if( radRadioButtonBefore.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On )
				bBefore = true;

			return bBefore;
		}

		/// <summary>
		/// Removing an entry that is not listed leaves the items unchanged.
		/// </summary>
		public void RemoveRepeatOption()
		{
			comboBoxStepTypes.Items.Remove( "Repeat" );
		}

		/// <summary>
		/// Replaces the shown panel with a new one for the selected type name and wires its limits,
		/// plate and preselected samples.
		/// </summary>
		private void comboBoxStepTypes_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Work that touches controls is re-run on the thread that owns the form.
			if( this.InvokeRequired )
			{
				this.BeginInvoke( new SelectedIndexChangedDelegate( comboBoxStepTypes_SelectedIndexChanged ) );
			}
			else
			{
				// Reset first so that IsProcessStep is true only while a process panel is the one
				// shown.
				IsProcessStep = false;

				string selectedType = (string) comboBoxStepTypes.SelectedItem;

				// clear the panel

				int iControlIndex = panelStep.Controls.Count - 1;

				for( ; iControlIndex >= 0; iControlIndex-- )
				{
					Control control = panelStep.Controls[ iControlIndex ];

					panelStep.Controls.Remove( control );
					control.Dispose();
				}

				RunStepSettingsPanel panel = null;

				switch( selectedType )
				{
					case "Treatment":
						panel = new TreatmentSettingsPanel();
						break;

					case "Delay":
						panel = new DelaySettingsPanel();
						break;

					case "Prompt":
						panel = new MessagePromptSettingsPanel();
						break;

					case "Process":
						panel = new ProcessStepSettingsPanel( _allSteps );
						IsProcessStep = true;
						break;

					case "Repeat":
						panel = new RepeatStepSettingsPanel();
						break;

					// An unknown name leaves panelStep empty and _runStepPanel null, so nothing
					// below runs.
					default:
						break;
				}

				_runStepPanel = panel;

				if( _runStepPanel != null )
				{
					_runStepPanel.Capabilities = _caps;

					if( _runStepPanel is TreatmentSettingsPanel )
					{
						TreatmentSettingsPanel tsPanel = (TreatmentSettingsPanel) _runStepPanel;

						tsPanel.SetMaxPIP( _maxPIP );
						tsPanel.SetMaxAIP( _maxAIP );
					}
					else if( _runStepPanel is ProcessStepSettingsPanel )
					{
						ProcessStepSettingsPanel psPanel = (ProcessStepSettingsPanel) _runStepPanel;

						psPanel.Plate = _plate;
						psPanel.InstrumentModel = Global.Instrument.InstrumentModel;
						psPanel.TreatmentPanel.SetMaxPIP( _maxPIP );
						psPanel.TreatmentPanel.SetMaxAIP( _maxAIP );

						// Samples already chosen by the caller are carried into the new process
						// step's plate selection.
						if( SelectedSamples != null && SelectedSamples.Count > 0 )
						{
							psPanel.PlateControl.Select( SelectedSamples );
							psPanel.PlateControl.AddSelectedSamples();
						}

					}

					// Same warning rules as in SetObject, applied to the freshly built panel.
					if( _plate != null )
					{
						// update info text

						string infoText = string.Empty;

						if( _maxPIP < _caps.MaxPeakIncidentPower || _maxAIP < _caps.MaxAverageIncidentPower )
						{
							pictureBoxInfo.BackgroundImage = Properties.Resources.warning;
							infoText = "Plate Definition Restrictions: Max PIP = " + _maxPIP.ToString() + "W, Max AIP = " + _maxAIP.ToString() + "W";
						}

						if( _plate.Definition.DitherMaximumXYDistance == (decimal) 0.0 && _plate.Definition.DitherMaximumXYVelocity == (decimal) 0.0 )
						{
							if( string.IsNullOrEmpty( infoText ) )
								infoText = "Plate Definition Restrictions: No XY-Dithering Allowed";
							else
								infoText += ", No XY-Dithering Allowed";
						}

						if( _plate.Definition.DitherMaximumZDistance == (decimal) 0.0 && _plate.Definition.DitherMaximumZVelocity == (decimal) 0.0 )
						{
							if( string.IsNullOrEmpty( infoText ) )
								infoText = "Plate Definition Restrictions: No Z-Dithering Allowed";
							else
								infoText += ", No Z-Dithering Allowed";
						}

						labelInfo.Text = infoText;

						if( string.IsNullOrEmpty( infoText ) )
						{
							tableStep.RowStyles[ 1 ] = new RowStyle( System.Windows.Forms.SizeType.Absolute, 0.0f );
							panelInfo.Visible = false;
						}
						else
						{
							panelInfo.Visible = true;
							tableStep.RowStyles[ 1 ] = new RowStyle( System.Windows.Forms.SizeType.Absolute, 24.0f );
						}
					}

					_runStepPanel.Dock = DockStyle.Fill;
					_runStepPanel.Focus();

					panelStep.Controls.Add( _runStepPanel );
				}
			}
		}

		/// <summary>
		/// Hidden from the designer's property grid and marked read-only there, so it is set only
		/// from code.
		/// </summary>
		[ReadOnly( true )]
		[Browsable( false )]
		public bool MultipleSteps
		{
			get { return _multipleSteps; }
			set { _multipleSteps = value; }
		}
	}
}
