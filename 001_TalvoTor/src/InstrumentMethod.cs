/*
 * Represents a runnable method for the ultrasonic instrument as a script container. It holds the
 * temperature limits, the resume window and a response action for each fault, and builds its child
 * steps from an XmlMethod, a LabViewMethod or a version 1–4 text file. During a run, CheckPoint
 * reads the instrument's error bits through CheckForErrors and passes any fault to
 * TakeActionOnError. That method picks a fault-specific action, which sets the static
 * ScriptStep.Pause, Abort and RecoverableError flags shared with the rest of the engine. Each
 * action also decides whether _shouldAutoResume is armed, and while paused, WhilePausedAction
 * calls CheckForResume to clear Pause once the fault has gone.
 */
using BitFactory.Logging;
using ScriptEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Utilities;

namespace TalvoTor
{
	public class InstrumentMethod : Script
	{
		#region Static Methods

		/// <summary>
		/// Built lazily on first read and then kept for the process. The display strings must stay
		/// identical to the keys of NameToActionTable so that a name shown to the user maps back to
		/// the same action.
		/// </summary>
		public static Hashtable ActionToNameTable
		{
			get
			{
				if( _actionsTable == null )
				{
					_actionsTable = new Hashtable();
					_actionsTable.Add( ResponseAction.CompletePause, "Complete then Pause" );
					_actionsTable.Add( ResponseAction.Pause, "Pause" );
					_actionsTable.Add( ResponseAction.Abort, "Abort" );
					_actionsTable.Add( ResponseAction.CompleteAbort, "Complete then Abort" );
					_actionsTable.Add( ResponseAction.Ignore, "Ignore" );
				}

				return _actionsTable;
			}
		}

		/// <summary>
		/// Parse uses this table to turn the action name in a method file into a ResponseAction. An
		/// unknown name makes the Hashtable indexer return null, and casting that null to the enum
		/// throws inside Parse's try block, where the error is logged.
		/// </summary>
		public static Hashtable NameToActionTable
		{
			get
			{
				if( _actionNamesTable == null )
				{
					_actionNamesTable = new Hashtable();
					_actionNamesTable.Add( "Pause", ResponseAction.Pause );
					_actionNamesTable.Add( "Abort", ResponseAction.Abort );
					_actionNamesTable.Add( "Complete then Pause", ResponseAction.CompletePause );
					_actionNamesTable.Add( "Complete then Abort", ResponseAction.CompleteAbort );
					_actionNamesTable.Add( "Ignore", ResponseAction.Ignore );
				}

				return _actionNamesTable;
			}
		}
		#endregion Static Methods

		#region Statics

		private static Hashtable _actionsTable = null;
		private static Hashtable _actionNamesTable = null;

		#endregion Statics

		#region Construction

		/// <summary>
		/// Every setting takes the defaults from Init, and the method has no steps until CopyFrom,
		/// Parse or an Insert call fills it.
		/// </summary>
		public InstrumentMethod() : this( string.Empty ) { }

		public InstrumentMethod( string name )
	  : base( "Method" )
		{
			Init();
			this.Name = name;
		}

		/// <summary>
		/// The setpoint is not passed in; it is derived from the two limits by
		/// XmlMethod.GetTemperatureSetpoint, replacing Init's default of 20.
		/// </summary>
		public InstrumentMethod( string name, double minTemp, double maxTemp )
	  : base( "Method" )
		{
			Init();
			this.Name = name;
			this.MinTemperature = minTemp;
			this.MaxTemperature = maxTemp;
			this.TemperatureSetpoint = XmlMethod.GetTemperatureSetpoint( minTemp, maxTemp );
		}

		/// <summary>
		/// Copies the settings of another method instance.
		/// </summary>
		/// <param name="src"></param>
		public InstrumentMethod( ref InstrumentMethod src )
	  : base( src.Name )
		{
			// Init runs first, so any setting not copied below keeps its default.
			// ShowRecoverableErrors, for example, stays true whatever src holds, and no child
			// steps of src are copied.
			this.Init();
			this.MinTemperature = src.MinTemperature;
			this.MaxTemperature = src.MaxTemperature;
			this.TemperatureSetpoint = src.TemperatureSetpoint;
			this.MinTemperatureResumeValue = src.MinTemperatureResumeValue;
			this.MaxTemperatureResumeValue = src.MaxTemperatureResumeValue;
			this.MinTemperatureAction = src.MinTemperatureAction;
			this.MaxTemperatureAction = src.MaxTemperatureAction;
			this.CheckMinTemperature = src.CheckMinTemperature;
			this.CheckMaxTemperature = src.CheckMaxTemperature;
			this.CheckDegasStatus = src.CheckDegasStatus;
			this.ResumeWhenSafe = src.ResumeWhenSafe;
			this.PlateFilename = src.PlateFilename;
		}

		/// <summary>
		/// Constructs an instrument method from a LabViewMethod.
		/// </summary>
		/// <param name="method"></param>
		public InstrumentMethod( LabViewMethod method )
	  : base( Path.GetFileNameWithoutExtension( method.Name ) )
		{
			// The whole method takes the temperature limits of the first cell, so Cells must hold
			// at least one entry or the indexer throws. Every cell then becomes one
			// SampleProcessingStep, and a cell the factory cannot build is skipped.
			Init();
			this.MinTemperature = method.Cells[ 0 ].MinTemp;
			this.MaxTemperature = method.Cells[ 0 ].MaxTemp;
			this.TemperatureSetpoint = XmlMethod.GetTemperatureSetpoint( MinTemperature, MaxTemperature );

			for( int i = 0; i < method.Cells.Length; ++i )
			{
				ScriptStep instStep = ScriptFactory.Create( "SampleProcessingStep", ( TaldarixInitializer )method.Cells[ i ] );
				if( instStep != null ) Add( instStep );
			}
		}

		protected void Init()
		{
			// Init resets the command word and the file format version that Display writes, so
			// version 4 is the layout any re-saved method uses.
			_cmd = "Method";
			_version = 4;
			Family = StepFamily.Container;
			// Defaults give an operating range of 5 to 25 and a resume window 0.5 inside each
			// limit. With these values, a bath at 5.2 with the unregulated bit set is still
			// outside the window (5.2 < 5.5), so CheckForErrors reports TempUnregulated.
			this.MinTemperature = 5.0;
			this.MaxTemperature = 25.0;
			this.TemperatureSetpoint = 20.0;
			this.MinTemperatureResumeValue = 5.5;
			this.MaxTemperatureResumeValue = 24.5;
			// Both limit actions default to Ignore, so unless a source method says otherwise,
			// WaterTempTooHighAction and WaterTempTooLowAction clear the fault and return NoError.
			this.MinTemperatureAction = this.MaxTemperatureAction = ResponseAction.Ignore;
			this.CheckMinTemperature = true;
			this.CheckMaxTemperature = true;
			this.CheckDegasStatus = true;
			this.ShowRecoverableErrors = true;
			this.ResumeWhenSafe = true;
			this.PlateFilename = string.Empty;
		}

		/// <summary>
		/// Populates the instance with the current steps in the method element.
		/// </summary>
		/// <param name="src"></param>
		public void CopyFrom( XmlMethod src )
		{
			try
			{
				// Init and Clear come before the null check, so a null source leaves a method with
				// default settings and no steps rather than stale content. _totalSeconds is not
				// reset here, so repeated copies keep adding to it.
				Init();
				this.Clear();

				if( src == null ) return;

				MinTemperature = Convert.ToDouble( src.MinTemperature );
				MaxTemperature = Convert.ToDouble( src.MaxTemperature );
				TemperatureSetpoint = Convert.ToDouble( src.TemperatureSetpoint );
				MinTemperatureResumeValue = Convert.ToDouble( src.MinTemperatureResumeValue );
				MaxTemperatureResumeValue = Convert.ToDouble( src.MaxTemperatureResumeValue );
				MinTemperatureAction = src.MinTemperatureAction;
				MaxTemperatureAction = src.MaxTemperatureAction;
				CheckMinTemperature = src.CheckMinTemperature;
				CheckMaxTemperature = src.CheckMaxTemperature;
				CheckDegasStatus = src.CheckDegasStatus;
				ResumeWhenSafe = src.ResumeWhenSafe;
				PlateFilename = src.PlateFilename;
				Name = src.Name;

				ScriptEngine.ScriptStep step = null;

				// Steps are walked backwards and each is inserted at the head of the list, so the
				// final order matches src.Steps. For A, B, C the list becomes C, then B C, then A
				// B C.
				for( int i = src.Steps.Count - 1; i >= 0; --i )
				{
					RunStep rStep = src.Steps[ i ];

					if( rStep is GroupRunStep )
					{
						// Group steps are built recursively with their children, and each built
						// step is linked back to its RunStep through InstrumentStep.
						InsertGroupStep( this, ( GroupRunStep )rStep );
					}
					else if( rStep != null )
					{
						step = ScriptFactory.Create( rStep.TypeString );
						// A type the factory does not know is skipped silently, so the method can
						// hold fewer steps than the source.
						if( step == null ) continue;

						InitStepFromRunStep( step, rStep );
						Insert( First, step );
						rStep.InstrumentStep = step;
					}
				}
			}
			catch( System.Exception exc )
			{
				// Any exception stops the copy part way, leaving the settings and the steps
				// inserted so far in place; the failure is only logged.
				Global.Logger.LogError( "Failed to initialize from source method: " + exc.Message );
			}
		}

		/// <summary>
		/// Inserts a step, usually Treatment, into the already created execution list.
		/// </summary>
		protected ScriptStep InsertInstrumentStep( ScriptContainer script, LinkedListNode< ScriptStep > insertionPoint, RunStep step )
		{
			// Unlike InitStepFromRunStep, this creates the step itself and places it at
			// insertionPoint. It returns null when creation fails, and it returns a step that was
			// never inserted when a later conversion step throws.
			ScriptStep instStep = null;

			try
			{
				Trace.Assert( step != null );

				string stepType = step.TypeString;
				// Run step type names are mapped to script factory names: "Process" becomes
				// SampleProcessingStep, and a "Group" of any type other than Other becomes a
				// Repeat loop.
				if( stepType.CompareTo( "Process" ) == 0 ) stepType = "SampleProcessingStep";
				if( stepType.CompareTo( "Group" ) == 0 && step.Type != RunStep.RunStepType.Other ) stepType = "Repeat";
				instStep = ScriptFactory.Create( stepType );
				Trace.Assert( instStep != null );
				instStep.UniqueIdentifier = step.UniqueIdentifier;

				switch( step.Type )
				{
					case RunStep.RunStepType.Delay:
						{
							DelayRunStep delayStep = ( DelayRunStep )step;
							Delay delay = ( Delay )instStep;
							delay.Duration = Convert.ToUInt32( delayStep.Duration );
							// Each delay and treatment converted here adds its duration to the
							// method's running total; a negative duration makes the conversion
							// throw, and the step is not inserted.
							_totalSeconds += delay.Duration;
						}
						break;

					case RunStep.RunStepType.Group:
						{
							GroupRunStep group = ( GroupRunStep )step;

							// A group with zero or fewer iterations leaves the loop at its factory
							// default; otherwise the factory's Repeat step must be a CountingLoop
							// for the cast to succeed.
							if( group.Iterations > 0 )
							{
								CountingLoop countingLoop = ( CountingLoop )instStep;
								countingLoop.Iterations = Convert.ToUInt32( group.Iterations );
							}
						}
						break;

					case RunStep.RunStepType.MessagePrompt:
						{
							Prompt promptStep = ( Prompt )instStep;
							MessagePromptRunStep message = ( MessagePromptRunStep )step;
							// Each prompt step gets its own MessageForm carrying the run step's
							// text, and the same text is stored as the step's Content.
							MessageForm form = new MessageForm();
							form.Text = "Message Prompt";
							form.Message = message.Message;
							promptStep.SetForm( form );
							promptStep.Content = message.Message;
						}
						break;

					case RunStep.RunStepType.Treatment:
						{
							TreatmentStep treatStep = ( TreatmentStep )instStep;
							TreatmentRunStep treatment = ( TreatmentRunStep )step;
							treatStep.Duration = Convert.ToDouble( treatment.Duration );
							treatStep.CyclesPerBurst = Convert.ToUInt32( treatment.CyclesPerBurst );
							treatStep.DutyFactor = ( double )Convert.ToDouble( treatment.DutyFactor );
							treatStep.Intensity = Convert.ToDouble( treatment.Intensity );
							_totalSeconds += treatStep.Duration;
						}
						break;

					case RunStep.RunStepType.Other:
						{
							// For Other steps the freshly created factory step is discarded and
							// the run step's existing instrument step is inserted instead, so
							// InstrumentStep must already be set.
							instStep = step.InstrumentStep;
							step.InstrumentStep.UniqueIdentifier = step.UniqueIdentifier;
						}
						break;


					case RunStep.RunStepType.Process:
						instStep.CopyFrom( step );
						break;
				}

				script.Insert( insertionPoint, instStep );
				step.InstrumentStep = instStep;
			}
			catch( System.Exception exc )
			{
				Global.Logger.LogError( "Creation of the ScriptStep object from RunStep object failed: " + exc.Message );
			}

			return instStep;
		}

		/// <summary>
		/// Fills an already created step from a run step without inserting it; callers choose the
		/// factory type and the list position. Null arguments do nothing, and a failed conversion
		/// is logged while keeping whatever fields were set before the exception.
		/// </summary>
		public void InitStepFromRunStep( ScriptStep instStep, RunStep runStep )
		{
			if( instStep == null || runStep == null ) return;

			try
			{
				string stepType = runStep.TypeString;
				if( stepType.CompareTo( "Process" ) == 0 ) stepType = "SampleProcessingStep";
				if( stepType.CompareTo( "Group" ) == 0 && runStep.Type != RunStep.RunStepType.Other && runStep.Type != RunStep.RunStepType.Process ) stepType = "Repeat";
				// The identifier is copied first, so it survives even when a later conversion
				// throws.
				instStep.UniqueIdentifier = runStep.UniqueIdentifier;

				switch( runStep.Type )
				{
					case RunStep.RunStepType.Delay:
						{
							DelayRunStep delayStep = ( DelayRunStep )runStep;
							Delay delay = ( Delay )instStep;
							delay.Duration = Convert.ToUInt32( delayStep.Duration );
							// As in InsertInstrumentStep, durations accumulate into _totalSeconds,
							// so converting the same run steps twice counts them twice.
							_totalSeconds += delay.Duration;
						}
						break;

					case RunStep.RunStepType.Group:
						{
							GroupRunStep group = ( GroupRunStep )runStep;

							if( group.Iterations > 0 )
							{
								CountingLoop countingLoop = ( CountingLoop )instStep;
								countingLoop.Iterations = Convert.ToUInt32( group.Iterations );
							}
						}
						break;

					case RunStep.RunStepType.MessagePrompt:
						{
							Prompt promptStep = ( Prompt )instStep;
							MessagePromptRunStep message = ( MessagePromptRunStep )runStep;
							MessageForm form = new MessageForm();
							form.Text = "Message Prompt";
							form.Message = message.Message;
							promptStep.SetForm( form );
							promptStep.Content = message.Message;
						}
						break;

					case RunStep.RunStepType.Treatment:
						{
							TreatmentStep treatStep = ( TreatmentStep )instStep;
							TreatmentRunStep treatment = ( TreatmentRunStep )runStep;

							treatStep.Duration = Convert.ToDouble( treatment.Duration );
							treatStep.CyclesPerBurst = Convert.ToUInt32( treatment.CyclesPerBurst );
							treatStep.DutyFactor = ( double )Convert.ToDouble( treatment.DutyFactor );
							treatStep.Intensity = Convert.ToDouble( treatment.Intensity );
							_totalSeconds += treatStep.Duration;
						}
						break;

					case RunStep.RunStepType.Other:
						{
							// Other steps carry their own instrument step; its identifier is
							// synchronised and a new step made for it takes its parameters. A missing
							// one is tolerated.
							if( runStep.InstrumentStep != null ) runStep.InstrumentStep.UniqueIdentifier = runStep.UniqueIdentifier;
							if( runStep.InstrumentStep != null && instStep != runStep.InstrumentStep ) instStep.Parse( runStep.InstrumentStepType + runStep.Parameter, new StringReader( " " ) );
						}
						break;


					case RunStep.RunStepType.Process:
						// Process steps copy all their settings through the step's own CopyFrom
						// rather than field by field here.
						instStep.CopyFrom( runStep );
						break;
				}
			}
			catch( System.Exception exc )
			{
				Global.Logger.LogError( "Initialization of the ScriptStep object from RunStep object failed: " + exc.Message );
			}
		}

		/// <summary>
		/// Builds the group's own step, puts it at the head of instGroup, then fills it recursively
		/// with the group's children in reverse order, so they end up in source order just as in
		/// CopyFrom. An unknown group type adds nothing.
		/// </summary>
		public void InsertGroupStep( ScriptContainer instGroup, GroupRunStep group )
		{
			string stepType = group.TypeString;
			if( stepType.CompareTo( "Process" ) == 0 ) stepType = "SampleProcessingStep";
			if( stepType.CompareTo( "Group" ) == 0 && group.Type != RunStep.RunStepType.Other ) stepType = "Repeat";
			ScriptStep instStep = ScriptFactory.Create( stepType );
			if( instStep == null ) return;

			InitStepFromRunStep( instStep, group );
			instGroup.Insert( instGroup.First, instStep );
			group.InstrumentStep = instStep;

			for( int i = group.Steps.Count - 1; i >= 0; --i )
			{
				RunStep step = group.Steps[ i ];

				if( step is GroupRunStep )
				{
					// A nested group is inserted into the new group step, so that step must be a
					// ScriptContainer for the cast to succeed.
					InsertGroupStep( ( ScriptContainer )instStep, ( GroupRunStep )step );
				}
				else if( step != null )
				{
					ScriptContainer subGroup = instStep as ScriptContainer;
					stepType = step.TypeString;
					ScriptStep instStep2 = ScriptFactory.Create( stepType );
					if( instStep2 == null ) return;

					InitStepFromRunStep( instStep2, step );
					subGroup.Insert( subGroup.First, instStep2 );
					step.InstrumentStep = instStep2;
				}
			}
		}

		/// <summary>
		/// The factory override returns a new method with Init's defaults and no steps.
		/// </summary>
		public override ScriptStep Create( string Name )
		{
			return new InstrumentMethod( Name );
		}

		/// <summary>
		/// _indent and _indentLevel are instance state, so each call indents its children four
		/// spaces deeper and then restores the previous indent. With an empty indent, a method with
		/// one child gives "{\n", four spaces plus the child's text, then "}\n".
		/// </summary>
		public virtual string DisplaySteps( StepFormat format )
		{
			string str = _indent + "{\n";
			++_indentLevel;
			_indent += "    "; // Increase indentation by 4 spaces.

			for( LinkedListNode< ScriptStep > node = _TheBlock.First; node != null; node = node.Next )
			{
				str += _indent + node.Value.Display( format );
			}

			--_indentLevel;
			_indent = _indent.Substring( 0, _indent.Length - 4 ); // Crude way of unindenting 4 characters.
			str += _indent + "}\n";

			return str;
		}

		/// <summary>
		/// Tell copies of this container step how to format itself
		/// </summary>
		/// <returns>formatted string describing this container</returns>
		public override string Display( StepFormat format )
		{
			string tmp = "";

			tmp += _cmd;
			tmp += " " + _name;
			tmp += " version ";
			tmp += _version;
			tmp += "(";
			tmp += MinTemperature;
			tmp += ", " + MaxTemperature;
			tmp += ", " + TemperatureSetpoint;
			tmp += ")\n";

			tmp += "\tOperating_Temperature_Range (";
			tmp += MinTemperature;
			tmp += ", " + MaxTemperature;
			tmp += "), Response_Action (";
			// Only the maximum temperature action is written; Parse assigns the one stored action
			// to both the minimum and the maximum.
			tmp += MaxTemperatureAction;
			tmp += ")\n";

			tmp += "\tResume_Temperature_Range (";
			tmp += MinTemperatureResumeValue;
			tmp += ", " + MaxTemperatureResumeValue;
			tmp += "), ResumeWhenSafe (";
			tmp += ResumeWhenSafe;
			tmp += ")\n";
			tmp += DisplaySteps( format );
			return tmp;
		}

		public override uint Edit()
		{
			return 0;
		}

		/// <summary>
		/// Get the tab page for this type of step
		/// </summary>
		/// <returns>an appropriate tab page</returns>
		public override TabPage editTab()
		{
			return base.editTab();
		}

		public override genericStepError Parse( string text, TextReader input )
		{
			// Starts as ParseError and becomes NoError only through ParseAsScriptContainer, so a
			// file with no "Method" header line never parses successfully.
			genericStepError status = StepError.ParseError;

			do
			{
				// Top level container must be a Script
				tokens = text.Split( ScriptStep.WhiteSpace, StringSplitOptions.RemoveEmptyEntries );
				// A line with no tokens returns ParseError immediately, whatever an earlier
				// container parse returned.
				if( tokens.Length <= 0 ) return status;

				if( tokens[ 0 ] == _cmd )
				{
					// Name
					if( tokens.Length > 2 ) Name = tokens[ 1 ];

					// Parse the version
					if( tokens.Length > 2 && tokens[ 2 ] == "version" )
					{

						// Get the version
						if( tokens.Length > 3 )
						{
							// The version conversion is outside the try block, so a non-numeric
							// version throws out of Parse to the caller.
							_version = Convert.ToUInt32( tokens[ 3 ] );

							try
							{
								// Get the operating temperature range and resume temperature range
								switch( _version )
								{
									case 1:
										// Version 1 keeps both limits on the header line itself
										// and derives the setpoint from them.
										this.MinTemperature = Convert.ToDouble( tokens[ 4 ] );
										this.MaxTemperature = Convert.ToDouble( tokens[ 5 ] );
										this.TemperatureSetpoint = XmlMethod.GetTemperatureSetpoint( MinTemperature, MaxTemperature );
										break;

									case 2:
										// Versions 2 and 3 read two more lines, the operating
										// range line and the resume line, through ParseTokens,
										// which refills tokens, and derive the setpoint from the
										// limits.
										ParseTokens( input.ReadLine(), input );
										this.MinTemperature = Convert.ToDouble( tokens[ 1 ] );
										this.MaxTemperature = Convert.ToDouble( tokens[ 2 ] );
										this.TemperatureSetpoint = XmlMethod.GetTemperatureSetpoint( MinTemperature, MaxTemperature );
										// The file stores one action, so the maximum temperature
										// action always mirrors the minimum one.
										MinTemperatureAction = ( ResponseAction )NameToActionTable[ tokens[ 4 ] ];
										MaxTemperatureAction = MinTemperatureAction;

										ParseTokens( input.ReadLine(), input ); // "Resume_Temperature_Range (" . . .
										MinTemperatureResumeValue = Convert.ToDouble( tokens[ 1 ] );
										MaxTemperatureResumeValue = Convert.ToDouble( tokens[ 2 ] );
										ResumeWhenSafe = Convert.ToBoolean( tokens[ 4 ] );
										break;

									case 3:
										ParseTokens( input.ReadLine(), input );
										this.MinTemperature = Convert.ToDouble( tokens[ 1 ] );
										this.MaxTemperature = Convert.ToDouble( tokens[ 2 ] );
										this.TemperatureSetpoint = XmlMethod.GetTemperatureSetpoint( MinTemperature, MaxTemperature );
										MinTemperatureAction = ( ResponseAction )NameToActionTable[ tokens[ 4 ] ];
										MaxTemperatureAction = MinTemperatureAction;

										ParseTokens( input.ReadLine(), input ); // "Resume_Temperature_Range (" . . .
										MinTemperatureResumeValue = Convert.ToDouble( tokens[ 1 ] );
										MaxTemperatureResumeValue = Convert.ToDouble( tokens[ 2 ] );
										ResumeWhenSafe = Convert.ToBoolean( tokens[ 4 ] );
										break;

									case 4:
										ParseTokens( input.ReadLine(), input );
										this.MinTemperature = Convert.ToDouble( tokens[ 1 ] );
										this.MaxTemperature = Convert.ToDouble( tokens[ 2 ] );
										// Only version 4 reads the setpoint from the file instead
										// of deriving it.
										this.TemperatureSetpoint = Convert.ToDouble( tokens[ 3 ] );
										MinTemperatureAction = ( ResponseAction )NameToActionTable[ tokens[ 4 ] ];
										MaxTemperatureAction = MinTemperatureAction;

										ParseTokens( input.ReadLine(), input ); // "Resume_Temperature_Range (" . . .
										MinTemperatureResumeValue = Convert.ToDouble( tokens[ 1 ] );
										MaxTemperatureResumeValue = Convert.ToDouble( tokens[ 2 ] );
										ResumeWhenSafe = Convert.ToBoolean( tokens[ 4 ] );
										break;
								}
							}
							catch( System.Exception exc )
							{
								// A bad value stops the reading of settings part way but not the
								// parse: the fields set so far are kept, and the step block is
								// still read below.
								Global.Logger.LogError( "Can't parse insturment method: " + exc.Message );
							}
						}
					}

					// Reads the child steps that follow; a version not handled by the switch
					// reaches this with default settings.
					status = ParseAsScriptContainer( "{", input );
				}
				else if( tokens[ 0 ] == "//" )
				{
					// A comment line sets Comment, and a later comment line replaces an earlier
					// one.
					this.Comment = string.Join( " ", tokens, 1, tokens.Length - 1 );
				}

				text = input.ReadLine();
			}
			while( text != null );

			return status;
		}

		/// <summary>
		/// Only called if this step is the start point for a run
		/// </summary>
		/// <returns>StepError</returns>
		public override genericStepError PreRun( StepMode mode )
		{
			return base.PreRun( mode );
		}

		public override void PostRun( StepMode mode )
		{
			base.PostRun( mode );
		}

		protected override genericStepError PauseAction()
		{
			return base.PauseAction();
		}

		//-----------------------------------------------------------------------------
		protected override genericStepError WhilePausedAction()
		{
			// Amend for this instrument
			Global.Instrument.IssueRTCommand();

			// When the instrument still reports an error, the automatic resume check runs only if
			// the pause was not made by the user (UserAction is neither "Aborted" nor "Paused")
			// and Pause is still set. With no instrument error, this returns NoError and leaves
			// Pause unchanged.
			genericStepError status = Global.Instrument.InstrumentError;

			if( status != StepError.NoError )
			{
				if( TreatmentStep.UserAction != "Aborted" && TreatmentStep.UserAction != "Paused" )
					if( ScriptStep.Pause ) status = CheckForResume();
			}

			return status;
		}

		protected override genericStepError ResumeAction()
		{
			return base.ResumeAction();
		}

		#endregion Construction

		#region Properties

		public virtual InstrumentControl Instrument
		{
			get; set;
		}
		/// <summary>
		/// Minimum temperature of the bath
		/// </summary>
		public double MinTemperature
		{
			get; set;
		}

		/// <summary>
		/// Maximum temperature of the bath
		/// </summary>
		public double MaxTemperature
		{
			get; set;
		}

		/// <summary>
		/// Setpoint temperature to use in the bath
		/// </summary>
		public double TemperatureSetpoint
		{
			get; set;
		}

		/// <summary>
		/// The minimum temperature at which treatement can continue.
		/// </summary>
		public double MinTemperatureResumeValue
		{
			get; set;
		}

		/// <summary>
		/// The maximum temperature at which treatment can continue.
		/// </summary>
		public double MaxTemperatureResumeValue
		{
			get; set;
		}

		/// <summary>
		/// Prescribed action for water temperature falling below minimum temperature operation limit.
		/// </summary>
		public ResponseAction MinTemperatureAction
		{
			get; set;
		}

		/// <summary>
		/// Prescribed action for water temperature rising above maximum temperature operation limit.
		/// </summary>
		public ResponseAction MaxTemperatureAction
		{
			get; set;
		}

		/// <summary>
		/// Whether to run self-test to check for low water temperature error.
		/// </summary>
		public bool CheckMinTemperature
		{
			get; set;
		}

		/// <summary>
		/// Whether to run self-test to check for high water temperature errors.
		/// </summary>
		public bool CheckMaxTemperature
		{
			get; set;
		}

		/// <summary>
		/// Whether to run self-test to inspect water volume/level and device vacuum status.
		/// </summary>
		public bool CheckDegasStatus
		{
			get; set;
		}

		/// <summary>
		/// Whether to display recoverable errors.
		/// </summary>
		public bool ShowRecoverableErrors
		{
			get; set;
		}

		/// <summary>
		/// If protocol is paused due to a recoverable error, this property indicates
		/// whether the protocol is to be resumed automatically once the error condition has abated.
		/// </summary>
		public bool ResumeWhenSafe
		{
			get; set;
		}

		public string PlateFilename
		{
			get; set;
		}

		public virtual double PeakIncidentPower
		{
			get; set;
		}

		public virtual double AverageIncidentPower
		{
			get; set;
		}

		public double TotalSeconds
		{
			get
			{
				// Sum of the delay and treatment durations added while converting run steps;
				// neither Init nor CopyFrom resets it.
				return _totalSeconds;
			}
			set
			{
				_totalSeconds = value;
			}
		}

		public double TotalTreatmentTime
		{
			get
			{
				return _totalTreatmentTime;
			}
			set
			{
				_totalTreatmentTime = value;
			}
		}


		public double TotalElapsedTime
		{
			get
			{
				return _totalElapsedTime;
			}
			set
			{
				_totalElapsedTime = value;
			}
		}

		#region Static

		/// <summary>
		/// Get/set the control model to use.
		/// </summary>
		public static string Model
		{
			get; set;
		}

		public static double MaxPeakIncidentPower
		{
			get; set;
		}

		public static double MaxAverageIncidentPower
		{
			get; set;
		}

		public static double MaxDutyFactor
		{
			get; set;
		}

		public static uint MaxCyclesPerBurst
		{
			get; set;
		}

		public static TransducerTypeEnum TransducerType
		{
			get; set;
		}

		public static bool HasMotion
		{
			get; set;
		}

		public static bool HasShuttle
		{
			get; set;
		}

		public static bool RequiresTemperatureControl
		{
			get; set;
		}

		#endregion Static

		#endregion Properties

		public static string GetNameFromPath( string fullPath )
		{
			// Takes the text after the last backslash and removes every occurrence of the script
			// extension, matching case exactly. For example, "c:\\m\\run1" followed by that
			// extension gives "run1".
			string name = fullPath;
			int slash = name.LastIndexOf( Path.DirectorySeparatorChar );
			if( slash >= 0 ) name = name.Substring( slash + 1 );
			name = name.Replace( SystemSettings.FILE_EXTENSION.SCRIPT_FILE_EXTENSION, "" );
			return name;
		}

		public static InstrumentMethod CreateFromFile( string fullPath )
		{
			if( string.IsNullOrEmpty( fullPath ) ) return null;
			// The whole path is lower-cased first, so the method name taken from it is lower case
			// too.
			fullPath = fullPath.Trim().ToLower();

			try
			{
				// Check to make sure the file exists
				FileInfo fileInfo = new FileInfo( fullPath );

				if( fileInfo.Exists )
				{
					string name = GetNameFromPath( fullPath );
					InstrumentMethod method = new InstrumentMethod( name );

					// Only ".txt" files are parsed; any other existing file, or a missing one,
					// gives null.
					if( fullPath.EndsWith( ".txt" ) )
					{
						StreamReader Input = new StreamReader( fullPath );

						try
						{
							// Load the header
							string header = Input.ReadLine();

							// Load the file to the instrument method
							genericStepError status = method.Parse( header, Input );

							// Any parse status other than NoError drops the partly built method,
							// and the reader is disposed in the finally block either way.
							if( status == StepError.NoError )
							{
								return method;
							}
							// Don't do anything if an error has occurred. Just return null.
						}
						finally
						{
							if( Input != null ) Input.Dispose();
						}
					}
				}
			}
			catch( System.Exception exc )
			{
				string tmpMsg = string.Format(
				   "InstrumentMethod.CreateFromFile(): Failed to read method data from file {0}: {1}",
				   fullPath,
				   exc.Message );

				Global.Logger.LogError( tmpMsg );
			}

			return null;
		}

		public override genericStepError CheckForResume()
		{
			// Clears the shared Pause flag only when no fault is found, the instrument reports the
			// last error code as safe to run, ResumeWhenSafe is on, and the action that paused
			// armed _shouldAutoResume. Otherwise Pause stays as it is and the status is returned.
			genericStepError status = StepError.NoError;

			try
			{
				status = CheckForErrors();

				if( status == StepError.NoError && Global.Instrument.IsSafeToRun( Global.Instrument.LastErrorCode ) )
				{
					if( ResumeWhenSafe && _shouldAutoResume ) ScriptStep.Pause = false;
				}
			}
			catch( System.Exception exc )
			{
				Global.Logger.LogError( "InstrumentMethod.CheckForResume()", exc.Message );
				// An exception leaves Pause untouched and reports ApplicationError.
				status = StepError.ApplicationError;
			}

			return status;
		}

		/// <summary>
		/// Takes the actions prescribed by the method after compiling a description of the detected
		/// error(s) if any are found.
		/// </summary>
		/// <returns>Returns error condition.</returns>
		public virtual genericStepError CheckForErrors()
		{
			genericStepError status = StepError.NoError;
			// Each fault below is read as a flag of the instrument's last error code.
			uint errorCode = Global.Instrument.LastErrorCodeNumber;

			bool notDegassed = Global.IsSet( errorCode, ( uint )InstSysErrors.deBubblerOrVacuumFault );
			bool tempControlCommunicationError = Global.IsSet( errorCode, ( uint )InstSysErrors.mcTemperatureControlCommunicationsFault );
			bool tooCold = Global.IsSet( errorCode, ( uint )InstSysErrors.ppTemperatureLow );
			bool tooHot = Global.IsSet( errorCode, ( uint )InstSysErrors.ppTemperatureHigh );
			bool unregulated = Global.IsSet( errorCode, ( uint )InstSysErrors.ppTemperatureOutOfRange );

			// A check runs only when both the instrument-wide option and this method's option are
			// on.
			bool checkOption1 = Global.Instrument.CheckDegasStatus && CheckDegasStatus;
			bool checkOption2 = Global.Instrument.CheckMaxTemperature && CheckMaxTemperature;
			bool checkOption3 = Global.Instrument.CheckMinTemperature && CheckMinTemperature;

			// Faults are ranked: degas, temperature control link, too cold, too hot, unregulated,
			// then any other unsafe code. Only the first one found is reported; when both the cold
			// and hot flags are set with both checks on, the result is WaterTempTooLow.
			if( Global.Instrument.Capabilities.RequiresDegas )
			{
				if( checkOption1 && notDegassed ) status = InstrumentErrorClass.WaterNotDegassed;
			}

			if( status == StepError.NoError )
			{
				if( tempControlCommunicationError && Global.Instrument.Capabilities.RequiresTemperatureControl ) status = InstrumentErrorClass.TempControlFault;
			}

			if( status == StepError.NoError )
			{
				if( checkOption3 && tooCold ) status = InstrumentErrorClass.WaterTempTooLow;
				else if( checkOption2 && tooHot ) status = InstrumentErrorClass.WaterTempTooHigh;
			}

			if( status == StepError.NoError )
			{
				// Unregulated temperature counts only when the bath is outside the resume window.
				// With a maximum resume value of 24.5, a bath at 24.8 reports TempUnregulated,
				// while one at 24.0 falls through to the general safety check.
				if( unregulated && Global.Instrument.Capabilities.RequiresTemperatureControl )
				{
					bool lowTemp = checkOption3 && Global.Instrument.BathTemperature < MinTemperatureResumeValue;
					bool highTemp = checkOption2 && Global.Instrument.BathTemperature > MaxTemperatureResumeValue;
					if( lowTemp || highTemp ) status = InstrumentErrorClass.TempUnregulated;
				}
			}

			if( status == StepError.NoError )
			{
				// Any other code the instrument treats as unsafe is passed through as its own
				// error; only the specific faults above are logged as warnings.
				if( !Global.Instrument.IsSafeToRun( Global.Instrument.LastErrorCode ) ) status = Global.Instrument.LastInstrumentError;
			}
			else _logger.LogWarning( "Received error " + status.Message );

			return status;
		}

		/// <summary>
		/// Checks whether any conditions exist that should prompt actions.
		/// </summary>
		public override genericStepError CheckPoint( ScriptStep step )
		{
			// A null step is rejected before the instrument is consulted.
			if( step == null )
			{
				return StepError.InvalidStep;
			}

			genericStepError status = Global.Instrument.InstrumentError;
			// Faults found here go to TakeActionOnError, which may set Pause or Abort and returns
			// either the fault or NoError when the fault is ignored.
			status = CheckForErrors();

			if( status != StepError.NoError )
			{
				status = TakeActionOnError( status, step );
			}

			return status;
		}

		public virtual genericStepError TakeActionOnError( genericStepError error, ScriptStep step )
		{
			genericStepError status = StepError.NoError;
			// Auto-resume is disarmed at the start of every decision, so only an action method
			// that sets it again allows CheckForResume to restart the run.
			_shouldAutoResume = false;

			if( error == null ) return status;
			else if( error.Contains( InstrumentErrorClass.StopSwitchPressed ) || error.Message.Contains("Stop Switch Is Pressed") )
			{
				_logger.LogWarning( "The Stop Switch was pressed" );
				status = StopSwitchPressedAction();
				return status;
			}
			else
			{
				_logger.LogWarning( "TakeActionOnError: Recieved error " + error.Message );

				// Ignore errors if the script is running and the step is not a treatment
				if( step.Type.Contains( "Script" ) || step.Type.Contains("Repeat") )
				{
					if( ScriptContainer.CurrentStep == null ) return status;
					if( !ScriptContainer.CurrentStep.Type.Contains( "Treatment" ) && !ScriptContainer.CurrentStep.Type.Contains( "SampleProcessingStep" ) ) return status;
				}
				else if( !step.Type.Contains( "Treatment" ) ) return status;

				// The degas and temperature-control faults are dispatched only when the instrument
				// has that capability; the degas fault also needs the instrument's degas check to
				// be on.
				bool checkDegas = Global.Instrument.Capabilities.RequiresDegas && Global.Instrument.CheckDegasStatus;
				bool checkTempControl = Global.Instrument.Capabilities.RequiresTemperatureControl;

				if( checkDegas && error.Contains( InstrumentErrorClass.WaterNotDegassed ) )
				{
					status = WaterNotDegassedAction();
				}
				else if( checkTempControl && error.Contains( InstrumentErrorClass.TempControlFault ) )
				{
					status = TempControlFaultAction();
				}
				else if( error.Contains( InstrumentErrorClass.WaterTempTooHigh ) )
				{
					status = WaterTempTooHighAction();
				}
				else if( error.Contains( InstrumentErrorClass.WaterTempTooLow ) )
				{
					status = WaterTempTooLowAction();
				}
				else if( error.Contains( InstrumentErrorClass.TempUnregulated ) )
				{
					status = TempUnregulatedAction();
				}
				else
				{
					// An unrecognised fault pauses the run through PauseOnError without arming
					// auto-resume, and the fault itself is returned.
					status = error;
					_actionTaken = ResponseAction.Pause;
					PauseOnError( error );
				}
			}

			return status;
		}

		public virtual genericStepError TempControlFaultAction()
		{
			// A temperature control link fault pauses the run without arming auto-resume, so
			// CheckForResume leaves Pause set.
			genericStepError status = InstrumentErrorClass.TempControlFault;
			ScriptStep.RecoverableError = InstrumentErrorClass.TempControlFault;
			_actionTaken = ResponseAction.Pause;
			ScriptStep.Pause = true;
			return status;
		}

		public virtual genericStepError TempUnregulatedAction()
		{
			// An unregulated temperature pauses the run and arms auto-resume, so the run restarts
			// once CheckForErrors finds the bath back inside the resume window.
			genericStepError status = InstrumentErrorClass.TempUnregulated;
			ScriptStep.RecoverableError = InstrumentErrorClass.TempUnregulated;
			_actionTaken = ResponseAction.Pause;
			ScriptStep.Pause = true;
			_shouldAutoResume = true;
			return status;
		}

		public virtual genericStepError WaterTempTooHighAction()
		{
			genericStepError status = InstrumentErrorClass.WaterTempTooHigh;
			ScriptStep.RecoverableError = InstrumentErrorClass.WaterTempTooHigh;
			// If the script is running, take action based on the setting that is enabled, MaxTemperatureAction or ResponseAction
			if( ScriptContainer.RunningStep != null )
			{
				if( MaxTemperatureAction == ResponseAction.Pause )
				{
					_actionTaken = ResponseAction.Pause;
					ScriptStep.Pause = true;
					_shouldAutoResume = true;
				}
				else if( MaxTemperatureAction == ResponseAction.Abort )
				{
					_actionTaken = ResponseAction.Abort;
					ScriptStep.Abort = true;
				}
				else
				{
					_actionTaken = ResponseAction.Ignore;
					// Ignoring clears the recoverable error set above and reports NoError, so
					// CheckPoint lets the run continue.
					ScriptStep.RecoverableError = null;
					status = StepError.NoError;
				}
			}
			else
			{
				// If the script isn't running, do a non-Complete action
				if( MaxTemperatureAction == ResponseAction.CompletePause ||
					MaxTemperatureAction == ResponseAction.Pause )
				{
					_actionTaken = ResponseAction.Pause;
					ScriptStep.Pause = true;
					_shouldAutoResume = true;
				}
				else if( MaxTemperatureAction == ResponseAction.CompleteAbort ||
					MaxTemperatureAction == ResponseAction.Abort )
				{
					_actionTaken = ResponseAction.Abort;
					ScriptStep.Abort = true;
				}
				else
				{
					_actionTaken = ResponseAction.Ignore;
					ScriptStep.RecoverableError = null;
					status = StepError.NoError;
				}
			}

			return status;
		}

		public virtual genericStepError WaterTempTooLowAction()
		{
			genericStepError status = InstrumentErrorClass.WaterTempTooLow;
			ScriptStep.RecoverableError = InstrumentErrorClass.WaterTempTooLow;

			// If the script is running, take action based on the setting that is enabled, MinTemperatueAction or ResponseAction
			if( ScriptContainer.RunningStep != null )
			{
				if( MinTemperatureAction == ResponseAction.Pause )
				{
					_actionTaken = ResponseAction.Pause;
					ScriptStep.Pause = true;
					_shouldAutoResume = true;
				}
				else if( MinTemperatureAction == ResponseAction.Abort )
				{
					_actionTaken = ResponseAction.Abort;
					ScriptStep.Abort = true;
				}
				else
				{
					_actionTaken = ResponseAction.Ignore;
					ScriptStep.RecoverableError = null;
					status = StepError.NoError;
				}
			}
			else
			{
				// If the script isn't running, do a non-Complete action
				if( MinTemperatureAction == ResponseAction.CompletePause ||
					MinTemperatureAction == ResponseAction.Pause )
				{
					_actionTaken = ResponseAction.Pause;
					ScriptStep.Pause = true;
					_shouldAutoResume = true;
				}
				else if( MinTemperatureAction == ResponseAction.CompleteAbort ||
					MinTemperatureAction == ResponseAction.Abort )
				{
					_actionTaken = ResponseAction.Abort;
					ScriptStep.Abort = true;
				}
				else
				{
					_actionTaken = ResponseAction.Ignore;
					ScriptStep.RecoverableError = null;
					status = StepError.NoError;
				}
			}

			return status;
		}

		public virtual genericStepError WaterNotDegassedAction()
		{
			// A degas fault always pauses and arms auto-resume, whatever the method's response
			// settings are.
			genericStepError status = InstrumentErrorClass.WaterNotDegassed;
			ScriptStep.RecoverableError = InstrumentErrorClass.WaterNotDegassed;
			ScriptStep.Pause = true;
			_actionTaken = ResponseAction.Pause;
			_shouldAutoResume = true;
			return status;
		}

		public virtual genericStepError StopSwitchPressedAction()
		{
			// The stop switch pauses without arming auto-resume. Setting UserAction to "Paused"
			// also stops WhilePausedAction from calling CheckForResume, so the run stays paused by
			// this code.
			genericStepError status = InstrumentErrorClass.StopSwitchPressed;
			ScriptStep.RecoverableError = InstrumentErrorClass.StopSwitchPressed;
			_actionTaken = ResponseAction.Pause;
			ScriptStep.Pause = true;
			TreatmentStep.UserAction = "Paused";
			return status;
		}

		protected bool _checkSetpoint = false;
		/// <summary>
		/// Armed by the pause actions whose fault can clear by itself; read by CheckForResume and
		/// reset by TakeActionOnError.
		/// </summary>
		protected bool _shouldAutoResume = false;
		protected static DateTime Time = new DateTime();
		/// <summary>
		/// Records the last response chosen; it is written only by the fault actions and
		/// TakeActionOnError.
		/// </summary>
		protected ResponseAction _actionTaken = ResponseAction.Ignore;

		protected double _totalSeconds = 0.0;
		protected double _totalTreatmentTime = 0.0;
		protected double _totalElapsedTime = 0.0;
	}

}
