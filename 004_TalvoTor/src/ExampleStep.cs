/*
 * Implements a script step that parses a command name followed by a string and an integer, shows
 * them as "(p1, p2)" after the command, and when run pops up a message box repeating the string
 * once per count. Every constructor calls Init, which builds a placeholder tab page and new edit
 * and display controls. The Param1 and Param2 setters refresh the display panel, so that panel
 * must exist before they are assigned.
 */
using System;
using System.IO;
using ScriptEngine;

using System.Windows.Forms;
using System.Drawing;

namespace TalvoTor
{
	public class ExampleStep : ScriptStep
	{
		protected TabPage ExampleEditPage;
		protected Label ExampleLabel;

		protected string _param1 = null;
		protected int _param2 = 0;

		public ExampleStep() : 
			base("ExampleStep")
		{
			Init();
		}
		
		public ExampleStep( string name ) : 
			base( name )
		{
			Init();
		}
		
		public ExampleStep( string name, string param1, int param2 ) : 
			base( name )
		{
			Init();
			_param1 = param1;
			_param2 = param2;
		}
		
		/// <summary>
		/// The copy takes the source's Type as its name, not its name, and copies the fields
		/// directly so no panel refresh happens.
		/// </summary>
		public ExampleStep( ExampleStep theStep ) : 
		base( theStep.Type )
		{
			Init();
			_param1 = theStep._param1;
			_param2 = theStep._param2;
		}

		protected int Init()
		{
			_cmd = "ExampleStep";
			_type = "ExampleStep";
			ExampleEditPage = null;
			InitTabPage();
			_editControl = new ExampleStepEdit( this );

			_displayPanel = new ExampleStepPanel( this );
			return 0;
		}

		private void InitTabPage()
		{
			// Init nulls the page just before calling here, so each Init builds a fresh page.
			if ( ExampleEditPage != null )
				return;
				
			this.ExampleEditPage = new System.Windows.Forms.TabPage();
			this.ExampleLabel = new System.Windows.Forms.Label();

			this.ExampleEditPage.SuspendLayout();

			this.ExampleEditPage.Controls.Add( this.ExampleLabel );
			this.ExampleEditPage.Location = new System.Drawing.Point(4, 22);
			this.ExampleEditPage.Name = "ExampleEditPage";
			this.ExampleEditPage.Size = new System.Drawing.Size(361, 201);
			this.ExampleEditPage.TabIndex = 3;
			this.ExampleEditPage.Text = "ExampleStep";
			this.ExampleEditPage.UseVisualStyleBackColor = true;
			
			this.ExampleLabel.AutoSize = true;
			this.ExampleLabel.Location = new System.Drawing.Point(27, 75);
			this.ExampleLabel.Name = "ExampleLabel";
			this.ExampleLabel.Size = new System.Drawing.Size(46, 13);
			this.ExampleLabel.TabIndex = 6;
			this.ExampleLabel.Text = "Not Implemented Yet" ;

			this.ExampleEditPage.ResumeLayout( false );
			this.ExampleEditPage.PerformLayout();
		}

		public override ScriptStep Create( string Name )
		{
			ScriptStep newStep = new ExampleStep( Name );
			return newStep;
		}

		public override string Display( StepFormat format )
		{
			// Base text comes first, then the command and parameters, e.g. "ExampleStep(abc, 3)\n"
			// for Param1 "abc" and Param2 3.
			string commandText = base.Display( format );

			commandText += _cmd + ParameterList( format ) + "\n";

			return commandText;
		}

		public override string ParameterList( StepFormat format )
		{
			string param2Text = "(" + Param1 + ", " + Param2 + ")";
			
			return param2Text;
		}
		
		public override UserControl editControl()
		{
			// Each call builds a new control and replaces the stored one.
			return (_editControl = new ExampleStepEdit( this ));
		}
		
		public override UserControl DisplayPanel()
		{
			return (_displayPanel = new ExampleStepPanel( this ));
		}
		
		public override uint Edit()
		{
			return 0;
		}
		
		public override TabPage editTab()
		{
			return ExampleEditPage;
		}
	
		public override genericStepError Parse( string text, TextReader input )
		{
			genericStepError error = StepError.ParseError;
			// Tokens are read only after the base parser reports NoError.
			if ( (error = base.Parse( text, input )) == StepError.NoError )
			{			
				// The first token must equal the command, and at least three tokens are needed;
				// any extra tokens are ignored.
				if ( tokens[ 0 ] == _cmd && tokens.Length >= 3 )
				{
					Param1 = Convert.ToString(tokens[1]);
					Param2 = Convert.ToInt32(tokens[2]);
				}
				else
					error = StepError.ParseError;
			}
			return error;
		}
		
		public override genericStepError Run( StepMode mode )
		{
			string longStr = "Example Run :\n";

			// A zero or negative Param2 leaves only the header; Param1 "x" with Param2 2 gives
			// "Example Run :\nx try 0\nx try 1\n".
			for( int p=0; p < Param2 ; p++)
			{
				longStr = longStr + Param1 + " try " + p + "\n";
			}

			MessageBox.Show( longStr );

			return StepError.NoError;
		}

		public override genericStepError PreRun( StepMode mode )
		{
			return StepError.NoError;
		}

		public override void PostRun( StepMode mode )
		{
		}

		protected override genericStepError PauseAction()
		{
			return StepError.NoError;
		}

		protected override genericStepError WhilePausedAction()
		{
			return StepError.NoError;
		}

		protected override genericStepError ResumeAction() 
		{
			return StepError.NoError;
		}
		
		protected void UpdateDisplayPanel()
		{
			// Updates go to whichever panel was stored last, since DisplayPanel replaces it on
			// each call.
			ExampleStepPanel ExampleDisplay = _displayPanel as ExampleStepPanel;
			ExampleDisplay.UpdateObject();
		}

// ACCESSORS 

        public string Param1
        {
            get { return _param1; }
			set
			{
				_param1 = value;
				UpdateDisplayPanel();
			}
        }

        public int Param2
        {
            get { return _param2; }
			set
			{
				_param2 = value;
				UpdateDisplayPanel();
			}
        }
	}
}
