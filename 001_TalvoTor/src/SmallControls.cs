/*
 * Small controls the screens host: DecimalTrackBar (a TrackBar with a decimal Value),
 * DigitalDisplayControl (a clock/timer display), WebBrowswerHelpControl (a help viewer),
 * MethodStepEditControl (the compact treatment editor of a step row) and PlateDefinitionControl
 * (the editor of one plate definition).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Utilities;

namespace TalvoTor
{
    /// <summary>
    /// A TrackBar whose Value is read and written as a decimal while the base control keeps an int.
    /// </summary>
    public class DecimalTrackBar : System.Windows.Forms.TrackBar
    {
        public new decimal Value
        {
            get { return base.Value; }
            // The setter truncates toward zero and then clamps to Minimum..Maximum. For example,
            // 7.9 with a range of 0..5 becomes 7 and then 5. A decimal outside the int range
            // throws OverflowException at the cast, before any clamping.
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, (int)value)); }
        }
    }

    public class DigitalDisplayControl : Label
    {
        /// <summary>
        /// DigitColor and DigitText only forward to the Label's ForeColor and Text. The clock and
        /// timer properties below are plain storage that nothing here reads.
        /// </summary>
        public Color DigitColor { get { return ForeColor; } set { ForeColor = value; } }
        public string DigitText { get { return Text; } set { Text = value; } }
        public bool IsClock { get; set; }
        public bool IsTimer { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
        public TimeSpan TimeToRun { get; set; }
    }

    public class WebBrowswerHelpControl : UserControl
    {
    }

    public class MethodStepEditControl : UserControl
    {
        /// <summary>
        /// The up-downs keep the default Minimum of 0. Setting one of the properties below to a
        /// value outside 0..Maximum makes NumericUpDown throw ArgumentOutOfRangeException.
        /// </summary>
        private NumericUpDown upDownPeakPower = new NumericUpDown { Width = 60, Maximum = 10000, DecimalPlaces = 1 };
        private NumericUpDown upDownDutyFactor = new NumericUpDown { Width = 55, Maximum = 100, DecimalPlaces = 1 };
        private NumericUpDown upDownCyclesPerBurst = new NumericUpDown { Width = 60, Maximum = 100000 };
        private NumericUpDown upDownDuration = new NumericUpDown { Width = 70, Maximum = 1000000 };

        /// <summary>
        /// Raised with this control as sender whenever any one of the four up-downs changes, unless
        /// IgnoreValidation is true.
        /// </summary>
        public event ValueChangedDelegate ValueChanged;

        public MethodStepEditControl()
        {
            FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            flow.Controls.AddRange(new Control[] { new Label { Text = "PIP", AutoSize = true }, upDownPeakPower, new Label { Text = "DF", AutoSize = true }, upDownDutyFactor,
                new Label { Text = "CPB", AutoSize = true }, upDownCyclesPerBurst, new Label { Text = "s", AutoSize = true }, upDownDuration });
            Controls.Add(flow);
            Size = new Size(420, 28);
            // The shared handler lets a caller set IgnoreValidation, load values in code and clear
            // it again without raising ValueChanged for each field.
            foreach (NumericUpDown n in new NumericUpDown[] { upDownPeakPower, upDownDutyFactor, upDownCyclesPerBurst, upDownDuration })
                n.ValueChanged += (s, e) => { if (!IgnoreValidation && ValueChanged != null) ValueChanged(this, e); };
        }

        public Capabilities Capabilities { get; set; }
        /// <summary>
        /// While true, edits from the user and from code are both kept silent, because the handler
        /// cannot tell them apart.
        /// </summary>
        public bool IgnoreValidation { get; set; }
        public decimal PeakPower { get { return upDownPeakPower.Value; } set { upDownPeakPower.Value = value; } }
        public decimal DutyFactor { get { return upDownDutyFactor.Value; } set { upDownDutyFactor.Value = value; } }
        /// <summary>
        /// The cast only drops the fraction. With no decimal places set, the value is already
        /// whole.
        /// </summary>
        public int CyclesPerBurst { get { return (int)upDownCyclesPerBurst.Value; } set { upDownCyclesPerBurst.Value = value; } }
        public int Duration { get { return (int)upDownDuration.Value; } set { upDownDuration.Value = value; } }

        public RunStep GetObject()
        {
            TreatmentRunStep step = new TreatmentRunStep();
            // Intensity is PeakPower divided by 50. For example, 500 becomes 10 and 12.5 becomes
            // 0.25.
            step.Intensity = PeakPower / 50M;
            step.DutyFactor = DutyFactor;
            step.CyclesPerBurst = CyclesPerBurst;
            step.Duration = Duration;
            return step;
        }
    }

    /// <summary>
    /// Editing happens on one buffered PlateDefinition that the property grid edits in place.
    /// GetObject hands out a separate copy.
    /// </summary>
    public class PlateDefinitionControl : UserControl
    {
        private TextBox textBoxName = new TextBox { Dock = DockStyle.Top };
        private PropertyGrid gridDefinition = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private PlateDefinition _definition = new PlateDefinition();

        public event VoidDelegate DataChanged;

        public PlateDefinitionControl()
        {
            // Adding the Fill grid first and the Top controls after it puts the label at the very
            // top, the text box under it, and gives the grid the rest of the space.
            Controls.Add(gridDefinition);
            Controls.Add(textBoxName);
            Controls.Add(new Label { Text = "Plate name:", Dock = DockStyle.Top, Height = 18 });
            gridDefinition.SelectedObject = _definition;
            // Edits to the name and edits in the grid both end in the one DataChanged event.
            textBoxName.TextChanged += (s, e) => OnDataChanged();
            gridDefinition.PropertyValueChanged += (s, e) => OnDataChanged();
        }

        void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged();
        }

        public InstrumentControl Instrument { get; set; }

        public string PlateName
        {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        public string CreatedBy
        {
            // Refresh is needed because the grid does not notice changes made to its object from
            // code.
            set { _definition.CreatedBy = value; gridDefinition.Refresh(); }
        }

        public void Reset()
        {
            _definition.Reset();
            gridDefinition.Refresh();
        }

        public void CopyFrom(PlateDefinition definition)
        {
            // Copies into the existing buffer, so the grid's SelectedObject stays the same
            // instance.
            _definition.InitFrom(definition);
            gridDefinition.Refresh();
        }

        public PlateDefinition GetObject()
        {
            PlateDefinition definition = new PlateDefinition(PlateName);
            definition.InitFrom(_definition);
            // Name is set after InitFrom, so the text box's name wins over any name the copy
            // carries.
            definition.Name = PlateName;
            return definition;
        }
    }
}
