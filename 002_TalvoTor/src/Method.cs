/*
 * Defines a script step that opens a method with a minimum and a maximum temperature. It reads
 * them from script text, shows them in a pair of numeric boxes on the shared script edit tab, and
 * writes them back out. Each constructor runs Init, which sets the command word and step family
 * and may build the edit controls into static fields, then assigns the temperatures. Before a run,
 * PreRun defers to the base step and then consults one instrument held in a static field, which
 * SetInstrumentControl must have set beforehand.
 */
namespace TalvoTor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Method Command Class
    /// </summary>
    public class Method : InstrumentMethod
    {
        /// <summary>
        /// Time parameter.
        /// </summary>
        protected static ValueType Time = default(DateTime);

        /// <summary>
        /// The instrument control.
        /// </summary>
        protected static JalreNo theInstrument;

        /// <summary>
        /// The method edit page.
        /// </summary>
        private static TabPage MethodEditPage;

        /// <summary>
        /// The minimum temperature value.
        /// </summary>
        private static NumericUpDown MinTemperatureValue;

        /// <summary>
        /// The minimum temperature label.
        /// </summary>
        private static Label MinTemperatureLabel;

        /// <summary>
        /// The maximum temperature value.
        /// </summary>
        private static NumericUpDown MaxTemperatureValue;

        /// <summary>
        /// The maximum temperature label.
        /// </summary>
        private static Label MaxTemperatureLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Method"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the script method
        /// </param>
        /// <param name="minTemp">
        /// The minimum temperature
        /// </param>
        /// <param name="maxTemp">
        /// The maximum temperature
        /// </param>
        public Method(string name, double minTemp, double maxTemp)
            : base(name)
        {
            // Init runs before the temperatures are set and does not touch MinTemperature or
            // MaxTemperature, so the values passed in are what the step holds.
            this.Init();
            this.MinTemperature = minTemp;
            this.MaxTemperature = maxTemp;
        }

        /// <summary>
        /// Defaults to a 5 to 25 range, unlike Create, which builds steps with a 0 to 20 range.
        /// </summary>
        public Method(string name) : base(name)
        {
            this.Init();
            this.MinTemperature = 5;
            this.MaxTemperature = 25;
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        public void Init()
        {
            this._cmd = "Method";
            this.Family = ScriptEngine.StepFamily.METHOD;

            // Controls are built and added to the script edit tab only while MethodEditPage is
            // null; they live in static fields, so every Method instance reads and writes the same
            // boxes.
            if (MethodEditPage == null)
            {
                MinTemperatureValue = new NumericUpDown();
                MinTemperatureLabel = new Label();
                MaxTemperatureValue = new NumericUpDown();
                MaxTemperatureLabel = new Label();
                // Layout is suspended and both numeric boxes enter BeginInit so that the
                // properties set below, such as Value against Minimum and Maximum, are applied as
                // a batch; ResumeLayout, PerformLayout and EndInit close this block.
                ScriptEngine.Script.scriptEditTab.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(MinTemperatureValue)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(MaxTemperatureValue)).BeginInit();

                ScriptEngine.Script.scriptEditTab.Controls.Add(MinTemperatureValue);
                ScriptEngine.Script.scriptEditTab.Controls.Add(MinTemperatureLabel);
                ScriptEngine.Script.scriptEditTab.Controls.Add(MaxTemperatureValue);
                ScriptEngine.Script.scriptEditTab.Controls.Add(MaxTemperatureLabel);
                //
                // MinTemperatureValue
                //
                MinTemperatureValue.DecimalPlaces = 1;
                // These decimals use the decimal(int[]) bit layout, where the first three elements
                // hold the integer digits and the fourth carries the sign and the scale that
                // divides them.
                MinTemperatureValue.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
                MinTemperatureValue.Location = new Point(147, 73);
                MinTemperatureValue.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
                MinTemperatureValue.Minimum = new decimal(new int[] { 100, 0, 0, -2147352576 });
                MinTemperatureValue.Name = "MinTemperatureValue";
                MinTemperatureValue.Size = new Size(120, 20);
                MinTemperatureValue.TabIndex = 7;
                MinTemperatureValue.TextAlign = HorizontalAlignment.Right;
                MinTemperatureValue.Value = new decimal(new int[] { 5, 0, 0, 131072 });
                //
                // MinTemperatureLabel
                //
                MinTemperatureLabel.AutoSize = true;
                MinTemperatureLabel.Location = new Point(27, 75);
                MinTemperatureLabel.Name = "MinTemperatureLabel";
                MinTemperatureLabel.Size = new Size(46, 13);
                MinTemperatureLabel.TabIndex = 6;
                MinTemperatureLabel.Text = "MinTemperature";
                //
                // MaxTemperatureValue
                //
                MaxTemperatureValue.DecimalPlaces = 1;
                MaxTemperatureValue.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
                MaxTemperatureValue.Location = new Point(147, 98);
                MaxTemperatureValue.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
                MaxTemperatureValue.Minimum = new decimal(new int[] { 100, 0, 0, -2147352576 });
                MaxTemperatureValue.Name = "MaxTemperatureValue";
                MaxTemperatureValue.Size = new Size(120, 20);
                MaxTemperatureValue.TabIndex = 7;
                MaxTemperatureValue.TextAlign = HorizontalAlignment.Right;
                MaxTemperatureValue.Value = new decimal(new int[] { 5, 0, 0, 131072 });
                //
                // MaxTemperatureLabel
                //
                MaxTemperatureLabel.AutoSize = true;
                MaxTemperatureLabel.Location = new Point(27, 100);
                MaxTemperatureLabel.Name = "MaxTemperatureLabel";
                MaxTemperatureLabel.Size = new Size(46, 13);
                MaxTemperatureLabel.TabIndex = 6;
                MaxTemperatureLabel.Text = "MaxTemperature";
                // ResumeLayout(false) followed by PerformLayout gives one layout pass now that all
                // four controls are on the tab.
                ScriptEngine.Script.scriptEditTab.ResumeLayout(false);
                ScriptEngine.Script.scriptEditTab.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(MinTemperatureValue)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(MaxTemperatureValue)).EndInit();
            }
        }

        /// <inheritdoc />
        public override ScriptEngine.ScriptStep Create(string Name)
        {
            // Steps built through Create start with a 0 to 20 range, not the 5 to 25 of the
            // single-argument constructor.
            return new Method(Name, 0.0, 20.0);
        }

        /// <inheritdoc />
        public override ScriptEngine.genericStepError PreRun(ScriptEngine.StepMode mode)
        {
            ScriptEngine.genericStepError result = ScriptEngine.StepError.NoError;

            _logger.LogInfo("Pre-Run Method: " + this.Name);
            // The base check runs first; any error it returns skips the instrument checks and is
            // returned unchanged.
            result = base.PreRun(mode);

            if (result == ScriptEngine.StepError.NoError)
            {
                // The error code is examined only when the instrument reports that it is not safe
                // to run; otherwise the NoError from the base is returned.
                if (!theInstrument.SafeToEnableRun)
                {
                    var error = theInstrument.InstrumentErrorCode;

                    // The degas case compares the whole code for equality, whereas the later cases
                    // test single flag bits, so a degas error combined with other bits falls
                    // through to those branches.
                    if (error == InstrumentErrorNumber.DECGAS_ERROR)
                    {
                        theInstrument.DegasPump = true;
                    }
                    else if ((error & InstrumentErrorNumber.PUMP_TEMP_ABOVE_MAX_ERROR) == InstrumentErrorNumber.PUMP_TEMP_ABOVE_MAX_ERROR &&
                          !theInstrument.CheckMaxTemperature)
                    {
                        // A high pump temperature is only logged when CheckMaxTemperature is off,
                        // and no error is cleared in this case.
                        _logger.LogWarning("Water temperature out of range, but not checked");
                    }
                    else if ((error & InstrumentErrorNumber.OPERATING_INTERLOCK_ERROR) ==
                      InstrumentErrorNumber.OPERATING_INTERLOCK_ERROR)
                    {
                        // An interlock flag clears the instrument error without logging it.
                        theInstrument.ClearError();
                    }
                    else
                    {
                        _logger.LogError("Instrument not ready to run" + theInstrument.InstrumentError.Message);
                        theInstrument.ClearError();
                    }

                    // Whichever branch ran, the result is read from InstrumentError after the
                    // handling above, so it reflects the state left by ClearError or by the degas
                    // request.
                    result = theInstrument.InstrumentError;
                }
            }
            return result;
        }

        /// <inheritdoc />
        public override void PostRun(ScriptEngine.StepMode mode)
        {
            _logger.LogInfo("Post-Run Method: " + this.Name);
            base.PostRun(mode);
        }

        /// <inheritdoc />
        public override string Display(ScriptEngine.StepFormat format)
        {
            // The base output appears twice, before and after the method line; for example, name
            // Wash, version 3 and temperatures 5 and 25 put "Method Wash version 3(5, 25)" and a
            // newline between the two copies.
            string result = base.Display(format);

            result += _cmd + " " + _name + " version " + _version;
            result += "(" + this.MinTemperature + ", " + this.MaxTemperature + ")\n";
            result += base.Display(format);

            return result;
        }

        /// <inheritdoc />
        public override uint Edit()
        {
            // Relies on Init having built the static boxes; their current values are converted
            // from decimal to double and copied into this step, and the method always returns 0.
            base.Edit();

            decimal tempValue = MinTemperatureValue.Value;
            this.MinTemperature = Convert.ToDouble(tempValue);
            tempValue = MaxTemperatureValue.Value;
            this.MaxTemperature = Convert.ToDouble(tempValue);

            return 0;
        }

        /// <inheritdoc />
        public override ScriptEngine.genericStepError Parse(string text, System.IO.TextReader input)
        {
            ScriptEngine.genericStepError result = ScriptEngine.StepError.ParseError;
            bool Done = false;

            // Lines are read until a Method header is found; unrelated lines before it are
            // consumed, and each comment line overwrites Comment.
            while (!Done)
            {
                // base.Parse splits the line into tokens, which the checks below read.
                result = base.Parse(text, input);
                if (result == ScriptEngine.StepError.NoError)
                {
                    if (tokens[0] == this._cmd && tokens.Length >= 2)
                    {
                        this.Name = tokens[1];

                        // The version is optional: "Method Wash version 3" sets version 3, while
                        // "Method Wash" keeps the current version.
                        if (tokens.Length >= 4 && tokens[2] == "version")
                        {
                            _version = Convert.ToUInt32(tokens[3]);
                        }
                        string line = input.ReadLine();

                        base.Parse(line, input);

                        if (tokens.Length >= 2)
                        {
                            this.MinTemperature = Convert.ToDouble(tokens[0]);
                            this.MaxTemperature = Convert.ToDouble(tokens[1]);
                        }

                        // The returned result comes from parsing a literal brace; the parse result
                        // of the temperature line is ignored.
                        result = base.Parse("{", input);
                        Done = true;
                    }
                    else if (tokens[0] == "//")
                    {
                        // For "// rinse first", the comment becomes "rinse first".
                        this.Comment = String.Join(" ", tokens, 1, tokens.Length - 1);
                    }
                }

                // This read also runs after the header has been handled, so one more line is taken
                // from the input before the loop exits.
                text = input.ReadLine();
            }

            return result;
        }

        /// <summary>
        /// The initialize instrument.
        /// </summary>
        /// <param name="instrument">
        /// The instrument.
        /// </param>
        /// <returns>
        /// The success of initialization.
        /// </returns>
        public static bool SetInstrumentControl(JalreNo instrument)
        {
            // Stores one instrument for all Method steps, and the method returns true
            // unconditionally.
            theInstrument = instrument;

            return true;
        }
    }
}
