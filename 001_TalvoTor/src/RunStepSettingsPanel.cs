/*
 * Base of the step editors that MethodStepForm and MotionMethodStepForm host: setting
 * Capabilities initialises the panel for the instrument's limits, SetObject loads a step (and the
 * other selected steps), GetObject builds the edited step.
 */
using System.Windows.Forms;

namespace TalvoTor
{
    /// <summary>
    /// Base editor: a host sets Capabilities, loads a step with SetObject and reads the result with
    /// GetObject. Subclasses override these to map step fields onto their own controls.
    /// </summary>
    public class RunStepSettingsPanel : UserControl
    {
        protected Capabilities _caps = null;
        protected RunStep _step = null;
        protected RunStepList _selectedSteps = null;

        public Capabilities Capabilities
        {
            get { return _caps; }
            // Init runs on every assignment, null included, so a subclass can set itself up for
            // the new limits at once.
            set { _caps = value; Init(); }
        }

        public virtual void Init()
        {
        }

        public virtual void SetObject(RunStep step)
        {
            _step = step;
        }

        public virtual void SetObject(RunStep step, RunStepList selectedSteps)
        {
            // This goes through the virtual single-argument overload, so a subclass override loads
            // the step before the selection is stored.
            SetObject(step);
            _selectedSteps = selectedSteps;
        }

        public virtual RunStep GetObject()
        {
            // The base returns the loaded instance itself, unchanged.
            return _step;
        }
    }

    /// <summary>
    /// Edits a delay step's duration in seconds.
    /// </summary>
    public class DelaySettingsPanel : RunStepSettingsPanel
    {
        private Label labelDelay = new Label { Text = "Delay (seconds):", Location = new System.Drawing.Point(10, 12), AutoSize = true };
        private NumericUpDown upDownDelay = new NumericUpDown { Location = new System.Drawing.Point(130, 10), Maximum = 86400 };

        public DelaySettingsPanel()
        {
            Size = new System.Drawing.Size(400, 60);
            Controls.Add(labelDelay);
            Controls.Add(upDownDelay);
        }

        public override void SetObject(RunStep step)
        {
            base.SetObject(step);
            // NumericUpDown throws if a Duration outside 0 to 86400 is assigned to Value.
            if (step != null)
                upDownDelay.Value = step.Duration;
        }

        public override RunStep GetObject()
        {
            // A fresh DelayRunStep is built. When a step was loaded, its properties are copied
            // first and Duration is then overwritten. With no loaded step, only Duration is set.
            // With no decimal places, 12 in the box becomes Duration 12.
            DelayRunStep step = new DelayRunStep();
            if (_step != null)
                step.CopyProperties(_step);
            step.Duration = (int)upDownDelay.Value;
            return step;
        }
    }

    /// <summary>
    /// Edits a repeat group's number of iterations.
    /// </summary>
    public class RepeatStepSettingsPanel : RunStepSettingsPanel
    {
        private Label labelRepeat = new Label { Text = "Iterations:", Location = new System.Drawing.Point(10, 12), AutoSize = true };
        private NumericUpDown upDownRepeat = new NumericUpDown { Location = new System.Drawing.Point(130, 10), Minimum = 1, Maximum = 10000 };

        public RepeatStepSettingsPanel()
        {
            Size = new System.Drawing.Size(400, 60);
            Controls.Add(labelRepeat);
            Controls.Add(upDownRepeat);
        }

        public override void SetObject(RunStep step)
        {
            base.SetObject(step);
            if (step != null)
                upDownRepeat.Value = System.Math.Max(1, step.Iterations);
        }

        public override RunStep GetObject()
        {
            GroupRunStep step = _step as GroupRunStep;
            // The loaded group is cloned, so the original step is untouched until the caller uses
            // the result. A null or non-group step yields a new GroupRunStep.
            step = step != null ? (GroupRunStep)step.Clone() : new GroupRunStep();
            step.Iterations = (int)upDownRepeat.Value;
            return step;
        }
    }

    /// <summary>
    /// A process step: the wells picked on the plate (in the order of the traversal pattern) and
    /// the treatment applied to each. The plate control edits a working copy of the step.
    /// </summary>
    public class ProcessStepSettingsPanel : RunStepSettingsPanel
    {
        private PlateControl plateControl = new PlateControl();
        private TreatmentSettingsPanel treatmentPanel = new TreatmentSettingsPanel();
        /// <summary>
        /// This is the working copy that the plate control edits. It is replaced in SetObject, and
        /// GetObject returns it.
        /// </summary>
        private ProcessRunStep _process = new ProcessRunStep();

        public ProcessStepSettingsPanel(RunStepList allSteps)
        {
            Size = new System.Drawing.Size(1160, 560);
            treatmentPanel.Dock = DockStyle.Right;
            treatmentPanel.Width = 670;
            plateControl.Dock = DockStyle.Fill;
            Controls.Add(plateControl);
            Controls.Add(treatmentPanel);
            if (Global.Instrument != null)
                plateControl.PlateCollection = Global.Instrument.PlateCollection;
            plateControl.AllSteps = allSteps;
            // The plate control sees the working copy as its only selected step.
            plateControl.SelectedSteps = new RunStepList { _process };
            // The lambda reads the _process field when it runs, so after SetObject swaps the copy,
            // plate changes still reach the current one.
            plateControl.PlateChanged += () => _process.Plate = plateControl.Plate;
        }

        public Plate Plate
        {
            // A null plate is ignored, so the previously shown plate stays.
            set { if (value != null) { plateControl.Plate = value; _process.Plate = value; } }
        }

        public string InstrumentModel
        {
            set { plateControl.InstrumentModel = value; }
        }

        public PlateControl PlateControl
        {
            get { return plateControl; }
        }

        public TreatmentSettingsPanel TreatmentPanel
        {
            get { return treatmentPanel; }
        }

        public override void Init()
        {
            // The treatment editor gets the same limits whenever Capabilities is set.
            treatmentPanel.Capabilities = _caps;
        }

        public override void SetObject(RunStep step)
        {
            base.SetObject(step);
            ProcessRunStep process = step as ProcessRunStep;
            if (process == null)
                return;
            // The selection list is rebuilt because the earlier list still holds the previous
            // copy.
            _process = (ProcessRunStep)process.Clone();
            plateControl.SelectedSteps = new RunStepList { _process };
            Plate plate = process.Plate;
            // Without an in-memory plate, the plate is loaded from PlateFilename if that file
            // exists. Otherwise it stays null and the setter keeps the current plate.
            if (plate == null && System.IO.File.Exists(process.PlateFilename))
                plate = Plate.CreateFromFile(process.PlateFilename);
            Plate = plate;
            plateControl.ShowSamplesForSelectedSteps();
            // Each TreatmentRunStep child of the loaded step is passed in, so if there are
            // several, the last one is what the panel shows.
            foreach (RunStep child in process.Steps)
                if (child is TreatmentRunStep)
                    treatmentPanel.SetObject(child);
        }

        public override RunStep GetObject()
        {
            // The children are replaced by exactly one treatment step. Each call returns the same
            // working-copy instance.
            _process.Steps.Clear();
            _process.Steps.Add(treatmentPanel.GetObject());
            return _process;
        }
    }
}
