#region: File Information
/*******************************************************************************
  Class:Delay.cs

********************************************************************************
   Description: An implementation of a time delay step 
*******************************************************************************/
#endregion
using System;
using System.Linq;
using BitFactory.Logging;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace ScriptEngine
{
	public class Delay : ScriptStep
	{
		#region:Member data

		private static TabPage  TimeDelayEditPage = null;
		private static Label TimeDelayLabel = null;
		private static NumericUpDown DelayTimeValue = null;
		private static UserControl _timeDelayEditControl = null;
		#endregion


		#region: *Public facing

		#region: constructors

		/// <summary>
		/// Constructor based on another Delay
		/// </summary>
		/// <param name="delay"></param>
		public Delay(Delay delay)
			: base("Delay")
		{
			Duration = delay.Duration;
			Init();
		}

		/// <summary>
		/// Constructor - set the time to delay
		/// </summary>
		/// <param name="delayTimeMsec">time to delay</param>
		public Delay(UInt32 delayTimeMsec)
			: base("Delay")
		{
			Duration = delayTimeMsec;
			Init();
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Delay()
			: base("Delay")
		{
			Duration = 0.0;
			Init();
		}

		public void Init()
		{
			_cmd = "Delay";
			Family = StepFamily.BasicStep;
			// The edit control is copied from the shared static field at the moment Init runs, so
			// a later OverrideEditControl call reaches a step only if its Init runs after that
			// call.
			_editControl = _timeDelayEditControl;
			// The tab page, spinner and label are static and built only on the first Init; every
			// later Delay reuses these same controls, so all Delay steps edit through one page.
			if (TimeDelayEditPage == null)
			{
				TimeDelayEditPage = new TabPage();
				DelayTimeValue = new NumericUpDown();
				TimeDelayLabel = new Label();
				TimeDelayEditPage.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(DelayTimeValue)).BeginInit();

				//TimeDelayEditPage
				TimeDelayEditPage.Controls.Add(DelayTimeValue);
				TimeDelayEditPage.Controls.Add(TimeDelayLabel);
				TimeDelayEditPage.Location = new System.Drawing.Point(4, 22);
				TimeDelayEditPage.Name = "TimeDelayEditPage";
				TimeDelayEditPage.Size = new System.Drawing.Size(361, 201);
				TimeDelayEditPage.TabIndex = 2;
				TimeDelayEditPage.Text = "Time Delay";
				TimeDelayEditPage.UseVisualStyleBackColor = true;

				// DelayTimeValue
				DelayTimeValue.DecimalPlaces = 3;
				// In this decimal constructor the fourth int carries the scale in bits 16 to 23;
				// 65536 sets scale 1, so the step is 0.1.
				DelayTimeValue.Increment = new decimal(new int[] {
																	 1,
																	 0,
																	 0,
																	 65536});
				DelayTimeValue.Location = new System.Drawing.Point(175, 58);
				// Scale 0 here, so the spinner tops out at 1000.
				DelayTimeValue.Maximum = new decimal(new int[] {
																   1000,
																   0,
																   0,
																   0});
				DelayTimeValue.Name = "DelayTimeValue";
				DelayTimeValue.Size = new System.Drawing.Size(120, 20);
				DelayTimeValue.TabIndex = 1;
				DelayTimeValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;

				//TimeDelayLabel
				TimeDelayLabel.AutoSize = true;
				TimeDelayLabel.Location = new System.Drawing.Point(57, 60);
				TimeDelayLabel.Name = "TimeDelayLabel";
				TimeDelayLabel.Size = new System.Drawing.Size(86, 13);
				TimeDelayLabel.TabIndex = 0;
				TimeDelayLabel.Text = "Delay Time (sec)";

				TimeDelayEditPage.ResumeLayout(false);
				TimeDelayEditPage.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(DelayTimeValue)).EndInit();
				
			}
		}

		#endregion

		#region: create instance

		/// <summary>
		/// Create instance
		/// </summary>
		public override ScriptStep Create(string Name)
		{
			// The name is not used; the new step is a default Delay with Duration 0.
			ScriptStep node = new Delay();
			return node;
		}

		#endregion

		#region: Run

		/// <summary>
		/// Wait Duration seconds, not counting time paused; ends early on abort
		/// </summary>
		public override genericStepError Run(StepMode mode)
		{
			genericStepError err = StepError.NoError;
			DateTime start = DateTime.Now;
			double elapsed = 0;
			PauseInit();
			// With Duration 0 the loop body never runs and NoError is returned at once; otherwise
			// it stops when the time is reached or the pause/abort check returns an error.
			while (elapsed < Duration && err == StepError.NoError)
			{
				// Sleeps in slices of at most 100 ms so pause and abort are checked often; the
				// last slice is shorter, e.g. Duration 0.25 and elapsed 0.2 gives (int)50 ms.
				Thread.Sleep((int)Math.Min(100, (Duration - elapsed) * 1000));
				err = CheckForPauseOrAbort();
				// Paused time is subtracted, so time spent paused does not count toward the delay.
				elapsed = (DateTime.Now - start - (TimeSpan)_pauseElapsed).TotalSeconds;
				// Progress goes out only when the parent is a ScriptContainer, which hands it to
				// its ancestor as a string.
				ScriptContainer container = _parent as ScriptContainer;
				if (container != null)
					container.raiseElapsedTime(elapsed);
			}
			return err;
		}

		#endregion

		#region: Display

		/// <summary>
		/// Display to the string method
		/// </summary>
		public override string Display(StepFormat format)
		{
			string displayString = base.Display(format);
			displayString += "Delay(" + Duration + " sec)"+"\n";
			return displayString;
		}

		#endregion

		#region: Edit

		/// <summary>
		/// Read the delay time from the edit page
		/// </summary>
		public override UInt32 Edit()
		{
			UInt32 err;
			Decimal delay = DelayTimeValue.Value;
			// Convert.ToUInt32(double) rounds to a whole number of seconds, half to even: 2.5
			// gives 2 and 2.6 gives 3.
			Duration = Convert.ToUInt32(Convert.ToDouble(delay));
			err = 0;
			return err;
		}

		#endregion

		#region: OverrideEditControl

		/// <summary>
		/// OverrideEditControl
		/// </summary>
		public override genericStepError OverrideEditControl(UserControl newControl)
		{
			// Stored statically, so it affects every Delay whose Init runs afterwards.
			_timeDelayEditControl = newControl;
			return StepError.NoError;
		}

		#endregion

		#region: editTab

		/// <summary>
		/// editTab
		/// </summary>
		public override TabPage editTab()
		{
			return TimeDelayEditPage;
		}

		#endregion

		#region: Parse

		/// <summary>
		/// Parse
		/// </summary>
		public override genericStepError Parse(string text, TextReader input)
		{
			// For "Delay 5" the second token becomes Duration 5; a first token other than "Delay"
			// leaves Duration unchanged. A missing or non-integer second token makes Convert or
			// the index throw.
			String[] strings = text.Split(WhiteSpace, StringSplitOptions.RemoveEmptyEntries);
			if (strings[0] == "Delay")
			{
				Duration = Convert.ToUInt32(strings[1]);
			}
			return StepError.NoError;
		}

		#endregion
		#endregion
	}
}
