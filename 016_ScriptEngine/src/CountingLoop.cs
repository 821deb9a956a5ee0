/*
 * Repeat step: a container that runs its block a fixed number of times. The count comes from a
 * "Repeat N times" header through Parse, from the shared edit page through Edit, or from a
 * constructor. Every instance shares one static tab page, one spinner and one instance counter,
 * all created by the first Init. Run walks the count down, checks for pause or abort before each
 * pass, and hands each pass to the container's own Run. Duration scales the block's duration by
 * the count.
 */
using System;
using System.Windows.Forms;
using BitFactory.Logging;
namespace ScriptEngine
{
	public class CountingLoop : ScriptContainer
		{
			/// <summary>
			/// Copies only the iteration count. The name uses the shared counter's value before
			/// Init raises it, so the first loop built is named "CountingLoop0".
			/// </summary>
			public CountingLoop(CountingLoop loop) : base("CountingLoop" + _instance, "Repeat")
			{
				Init();
				this._iterations = loop._iterations;
			}

			public CountingLoop(uint iterations) : base("CountingLoop" + _instance, "Repeat")
			{
				Init();
				this._iterations = iterations;
			}

			public CountingLoop() : base("CountingLoop" + _instance, "Repeat")
			{
				Init();
			}
			
			public void Init()
			{
				// Numbers later instances. Every constructor calls Init, so each new loop, copies
				// included, raises the counter by one.
				_instance       += 1U;
				_cmd            = "Repeat";
				Family			= StepFamily.FlowControl;
				_editControl    = _countingLoopEditControl;
				// A new loop has zero iterations until Parse or Edit sets a count, and Run then
				// executes no pass.
				_iterations     = 0U;
				// The edit controls are static and built only once, so every loop's editTab
				// returns the same page and spinner.
				if(CountingLoopEditPage == null)
				{
					CountingLoopEditPage = new TabPage();
					numberLoopIterations = new System.Windows.Forms.NumericUpDown();
					CountLoopIterLabel = new Label();
					CountingLoopEditPage.SuspendLayout();
					((System.ComponentModel.ISupportInitialize)(numberLoopIterations)).BeginInit();
					
					// 
					// CountingLoopEditPage
					// 
					CountingLoopEditPage.Controls.Add(numberLoopIterations);
					CountingLoopEditPage.Controls.Add(CountLoopIterLabel);
					CountingLoopEditPage.Location = new System.Drawing.Point(4, 22);
					CountingLoopEditPage.Name = "RepeatEditPage";
					CountingLoopEditPage.Padding = new System.Windows.Forms.Padding(3);
					CountingLoopEditPage.Size = new System.Drawing.Size(361, 201);
					CountingLoopEditPage.TabIndex = 0;
					CountingLoopEditPage.Text = "Repeat";
					CountingLoopEditPage.UseVisualStyleBackColor = true;
		 
					numberLoopIterations.Location = new System.Drawing.Point(128, 40);
					// The decimal is built from its low 32 bits, so the spinner accepts 1 to 999
					// and starts at 1.
					numberLoopIterations.Maximum = new decimal(new int[] {
							999,
							0,
							0,
							0});
					numberLoopIterations.Minimum = new decimal(new int[] {
							1,
							0,
							0,
							0});
					numberLoopIterations.Name = "numberLoopIterations";
					numberLoopIterations.Size = new System.Drawing.Size(120, 20);
					numberLoopIterations.TabIndex = 1;
					numberLoopIterations.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
					numberLoopIterations.Value = new decimal(new int[] {
							1,
							0,
							0,
							0});
					CountLoopIterLabel.AutoSize = true;
					CountLoopIterLabel.Location = new System.Drawing.Point(46, 42);
					CountLoopIterLabel.Name = "CountLoopIterLabel";
					CountLoopIterLabel.Size = new System.Drawing.Size(50, 13);
					CountLoopIterLabel.TabIndex = 0;
					CountLoopIterLabel.Text = "Iterations";

					CountingLoopEditPage.ResumeLayout(false);
					CountingLoopEditPage.PerformLayout();
					((System.ComponentModel.ISupportInitialize)(numberLoopIterations)).EndInit();
				}
			}

			public override ScriptStep Create(string Name)
			{
				ScriptStep  newStep = new CountingLoop();
				
				return newStep;
			}

			public override genericStepError Run(StepMode mode)
			{
				genericStepError err = StepError.NoError;
	
				_completedIterations = 0;
				_logger.LogInfo("CountingLoop::Run(): Start Repeat Step");
	
				try
				{
					// Execute the block the number of times
					for(int i=(int)this._iterations; i > 0 && err == StepError.NoError; --i)
					{
						// An abort or pause error returns at once, before the pass is counted or
						// the exit hook runs.
						err = CheckForPauseOrAbort();
						if(err != StepError.NoError)
							return err;
	
						_logger.LogInfo("CountingLoop::Run(): Loop Iteration " + (_iterations - i+1));
	
						OnEnterIteration();
						 
						err = base.Run(mode);
						
						// Counted even when the block returned an error, since the error is only
						// checked by the loop condition afterwards.
						_completedIterations++;
						
						OnExitIteration();
						
					}
				}
				catch(Exception e)
				{
					_logger.LogError("CountingLoop::Run(): Error " + e.Message);
					err = StepError.ApplicationError;
				}
				_logger.LogInfo("CountingLoop::Run(): End Repeat Step");
				return err;
			}

			public override string Display(StepFormat format)
			{
				string content = DisplayAsScriptStep(format);
				// Gives the header in the same form Parse reads, for example "Repeat 5 times",
				// followed by the block's own text.
				content += _cmd + " " + _iterations + " times";
				content += base.Display(format);
				return content;
			}

			public override uint Edit()
			{
				uint err = 0;
				decimal inValue = numberLoopIterations.Value;
				// Reads the shared spinner, so the count is whatever was last entered there, from
				// 1 to 999.
				_iterations = Convert.ToUInt32(inValue);
				err = 0;
				return err;
			}
			static private TabPage CountingLoopEditPage = null;
			static private Label CountLoopIterLabel = null;
			static private NumericUpDown numberLoopIterations = null;

			public override TabPage editTab()
			{
				TabPage page = CountingLoopEditPage;
				return page;
			}

			public override genericStepError OverrideEditControl(UserControl newControl)
			{
				_countingLoopEditControl = newControl;
				genericStepError err = StepError.NoError;
				return err;
			}

			public override genericStepError Parse(string text, System.IO.TextReader input)
			{
			genericStepError err = StepError.ParseError;

				err = ParseAsScriptStep(text, input);
				if(err == StepError.NoError)
				{
					// ParseAsScriptStep fills tokens. A header like "Repeat 5 times" passes; a
					// missing "times" gives ParseError and the block is not read. A count that is
					// not a number makes Convert throw instead.
					if( tokens[0] == _cmd &&
						tokens.Length >= 3 &&
						tokens[2] == "times")
					{
						this._iterations = Convert.ToUInt32(tokens[1]);
					}
					else
					{
						err = StepError.ParseError;
					}
				}

				if(err == StepError.NoError)
				{
					// Parse the block until the "}"
					err = base.Parse("{", input);
				}

				return err;
			}

			public override double Duration
			{
				get
				{
					// Caches one pass of the block. For example, a block of 2.5 repeated 4 times
					// gives 10.
					_duration = base.Duration;
					double duration = _iterations * _duration;
					return duration;
				}
			}

			
			/// <summary>
			/// Shared by all instances and only ever increased.
			/// </summary>
			protected static UInt32 _instance  = 0;
			static private UserControl _countingLoopEditControl = null;
	}
}
