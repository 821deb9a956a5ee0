/*
 * Lets the user add, insert or edit one method step. Init fills the step-type combo from the
 * script factory's list, filtered by the instrument's capabilities and by the parent step. Picking
 * a type swaps the matching settings panel into the properties group box. SetObject loads an
 * existing step and locks the type. GetObject returns either the kept instrument-specific step or
 * the step built by the hosted panel, and the caller reads GetInsertBefore for placement.
 */
using System.Windows.Forms;
using System.Diagnostics;
using Telerik.WinControls.Enumerations;

namespace TalvoTor
{
    public partial class MethodStepForm : Form
    {
        #region Private Members

        #region Designer Members
        private CenteredLayoutPanel centeredLayoutPanel1;
        private Telerik.WinControls.UI.RadButton radButtonOK;
        private Telerik.WinControls.UI.RadButton radButtonCancel;
        private Telerik.WinControls.UI.RadGroupBox radGroupBoxProperties;
        private Telerik.WinControls.UI.RadLabel radLabelSteps;
        private Telerik.WinControls.UI.RadRadioButton radRadioButtonAfter;
        private Telerik.WinControls.UI.RadRadioButton radRadioButtonBefore;
        private Telerik.WinControls.UI.RadLabel radLabelInsert;
        private System.Windows.Forms.ComboBox comboBoxStepTypes;
        private Telerik.WinControls.UI.RadLabel radLabel1;

        /// <summary>
        /// Releases the designer's component container before the base form disposes its own
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        #endregion Designer Members
        #endregion Private Members


        #region Private Members

        /// <summary>
        /// Maps each built-in step type name, matching the combo entries, to its description text.
        /// Dictionary.Add throws on a duplicate key, so Init must run only once per instance.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> _stepEntries
            = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Instrument-specific step being edited through its own editor. While it is non-null,
        /// GetObject returns it as is instead of asking a settings panel. Choosing a built-in type
        /// clears it.
        /// </summary>
        protected RunStep _thisRunStep = null;
        /// <summary>
        /// Decides whether SampleProcessingStep is offered and which types are removed in Init. It
        /// is also handed to the Treatment settings panels.
        /// </summary>
        protected Capabilities _caps = null;
        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// Top-level use: with no parent step, instruments with motion default to
        /// SampleProcessingStep.
        /// </summary>
        public MethodStepForm(Capabilities caps)
        {
            Init(caps, null);
        }


        /// <summary>
        /// parentStep is the step the new one will sit under. Only its InstrumentStepType is
        /// checked.
        /// </summary>
        public MethodStepForm(Capabilities caps, RunStep parentStep)
        {
            Init(caps, parentStep);
        }


        /// <summary>
        /// Shared by both constructors. InitializeComponent must come first because everything
        /// after it touches the designer controls.
        /// </summary>
        protected void Init(Capabilities caps, RunStep parentStep)
        {
            InitializeComponent();

            _caps = caps;

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("A treatment step specifies that a treatment is to be performed ");
            strBuilder.Append("using the instrument. A treatment has four parameters: duration, ie. ");
            strBuilder.Append("the amount of time the treatment is to be performed; Peak Power, the ");
            strBuilder.Append("peak power level to apply to a burst; cycles per burst, the number of pulses ");
            strBuilder.Append("of sound to apply to the sample during a powered period; and the duty ");
            strBuilder.Append("factor, the percentage of the run time that ultrasound is applied to the sample");
            _stepEntries.Add("Treatment", strBuilder.ToString());

            // Clears the builder so each description starts empty rather than appending to the
            // previous one.
            strBuilder.Remove(0, strBuilder.Length);
            strBuilder.Append("A delay step introduces a fixed time delay into a method. This is useful when one ");
            strBuilder.Append("wants the sample to settle between two different treatment steps. The delay is specified in seconds.");
            _stepEntries.Add("Delay", strBuilder.ToString());

            strBuilder.Remove(0, strBuilder.Length);
            strBuilder.Append("A message prompt step displays a specified message on the screen and pauses execution of the method until ");
            strBuilder.Append("the operator clicks Ok or Cancel. This is used to give an operator instructions for something they must do.");
            _stepEntries.Add("Prompt", strBuilder.ToString());

            strBuilder.Remove(0, strBuilder.Length);
            strBuilder.Append("A repeat step is a container step that allows the containted steps to be iterated through by the specified ");
            strBuilder.Append("number of iterations.");
            _stepEntries.Add("Repeat", strBuilder.ToString());

            // Method, Script and ExampleStep are never offered. SampleProcessingStep is offered
            // only when the instrument has motion.
            foreach (string steptype in ScriptEngine.ScriptFactory.StepTypeList)
            {
                if (steptype != "Method" && steptype != "Script" && steptype != "ExampleStep")
                {
                    if (!_caps.HasMotion && steptype == "SampleProcessingStep")
                        continue;

                    comboBoxStepTypes.Items.Add(steptype);
                }
            }
            // With motion and no parent, SampleProcessingStep is preselected and Treatment is
            // removed from the list. Otherwise Treatment is preselected. Under a
            // SampleProcessingStep parent, SampleProcessingStep itself is removed so it cannot be
            // chosen as a child of one.
            if (_caps.HasMotion && parentStep == null)
            {
                if (comboBoxStepTypes.Items.Contains("Treatment"))
                    comboBoxStepTypes.Items.Remove("Treatment");
                comboBoxStepTypes.SelectedItem = "SampleProcessingStep";
            }
            else
            {
                if (parentStep != null && parentStep.InstrumentStepType == "SampleProcessingStep")
                {
                    if (comboBoxStepTypes.Items.Contains("SampleProcessingStep"))
                        comboBoxStepTypes.Items.Remove("SampleProcessingStep");
                }
                comboBoxStepTypes.SelectedItem = "Treatment";
            }

            radGroupBoxProperties.Focus();
        }

        
        /// <summary>
        /// Step kinds are handled in three ways. Other selects its instrument type and keeps the
        /// step object. Group maps to Repeat. Everything else selects its TypeString. The combo is
        /// then disabled so the type cannot change while editing.
        /// </summary>
        public void SetObject(RunStep step)
        {
            UserControl ctrlCustom = null;
            if (step.Type == RunStep.RunStepType.Other)
            {
                comboBoxStepTypes.SelectedItem = step.InstrumentStepType;
                _thisRunStep = step;

                if (step.InstrumentStep != null)
                    ctrlCustom = step.InstrumentStep.editControl();
            }
            else if (step.Type == RunStep.RunStepType.Group)
                comboBoxStepTypes.SelectedItem = "Repeat";
            else
                comboBoxStepTypes.SelectedItem = step.TypeString;

            comboBoxStepTypes.Enabled = false;
            // Changing the selection above may already have built a fresh panel, so the group box
            // is emptied before the editor for this step is added.
            if (radGroupBoxProperties.Controls.Count > 0)
                radGroupBoxProperties.Controls.Clear();
            // The step's own edit control is hosted directly. _thisRunStep stays set, so GetObject
            // hands back this same step object.
            if (ctrlCustom != null) // custom editor
            {
                radGroupBoxProperties.Controls.Add(ctrlCustom);
                ctrlCustom.Dock = DockStyle.Fill;
                ctrlCustom.Focus();
            }
            else // standard runstep editor
            {
                // Capabilities are set before Init, and the panel is then loaded from the step.
                // Clearing _thisRunStep makes GetObject read the result back from the panel. This
                // also covers an Other step that has no InstrumentStep.
                RunStepSettingsPanel panel = step.CreateSettingsPanel();
                if (panel != null)
                {
                    panel.Capabilities = _caps;
                    panel.Init();
                    panel.SetObject(step);
                    radGroupBoxProperties.Controls.Add(panel);
                    panel.Dock = DockStyle.Fill;
                    panel.Focus();
                }
                _thisRunStep = null;
            }
        }

        
        /// <summary>
        /// Precondition: the group box holds at least one control. When no instrument step is kept,
        /// the first control must be a RunStepSettingsPanel, whose GetObject builds the returned
        /// step.
        /// </summary>
        public RunStep GetObject()
        {
            Trace.Assert(radGroupBoxProperties.Controls[0] is RunStepSettingsPanel ||
                         radGroupBoxProperties.Controls[0] is UserControl);
            if (_thisRunStep != null)
                return _thisRunStep;
            else
            {
                RunStepSettingsPanel panel =
                    radGroupBoxProperties.Controls[0] as RunStepSettingsPanel;
                RunStep step = panel.GetObject();
                return step;
            }
        }


        /// <summary>
        /// Shows or hides the four insert-position controls together.
        /// </summary>
        public void ShowInsertControls(bool bShow)
        {
            radLabelInsert.Visible = bShow;
            radRadioButtonBefore.Visible = bShow;
            radRadioButtonAfter.Visible = bShow;
            radLabelSteps.Visible = bShow;
        }


        /// <summary>
        /// Insert mode shows the before/after choice. Add mode hides it. Both set the window title.
        /// </summary>
        public void SetInsertMode(bool bInsertMode)
        {
            ShowInsertControls(bInsertMode);

            if (bInsertMode)
                this.Text = "Insert Method Step";
            else
                this.Text = "Add Method Step";
        }

        /// <summary>
        /// Only the title changes here; the visibility of the insert controls is left as it was.
        /// </summary>
        public void SetEditMode()
        {
            this.Text = "Edit Method Step";
        }


        /// <summary>
        /// Returns true only when Before is On. Any other state, including neither button being
        /// checked, means after.
        /// </summary>
        public bool GetInsertBefore()
        {
            bool bIsBefore = false;
            if (radRadioButtonBefore.ToggleState == ToggleState.On)
                bIsBefore = true;

            return bIsBefore;
        }


        /// <summary>
        /// Removing an item that is not in the list does nothing, so this can be called more than
        /// once.
        /// </summary>
        public void RemoveRepeatOption()
        {
            comboBoxStepTypes.Items.Remove("Repeat");
        }
        #endregion Public Methods


        #region Private Methods

        #region Event Handlers
        /// <summary>
        /// When raised off the UI thread, the handler requeues itself on the form's thread and
        /// returns.
        /// </summary>
        private void comboBoxStepTypes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SelectedIndexChangedDelegate(comboBoxStepTypes_SelectedIndexChanged));
                return;
            }
            // The cast gives null when nothing is selected, which falls through to the default
            // case.
            string steptype = (string)comboBoxStepTypes.SelectedItem;

            //remove the old group box entries
            for (int i = radGroupBoxProperties.Controls.Count - 1; i >= 0; i--)
            {
                System.Windows.Forms.Control control = radGroupBoxProperties.Controls[i];
                radGroupBoxProperties.Controls.Remove(control);
                control.Dispose();
            }
            
            UserControl ctrlCustom = null;

            RunStepSettingsPanel panel = null;
            // The four built-in types get a panel. An instrument-specific type gets a new step
            // kept in _thisRunStep and hosts that step's own edit control.
            switch (steptype)
            {
                case "Treatment":
                    panel = new TreatmentSettingsPanel();
                    // Only the Treatment panel receives the capabilities before Init.
                    panel.Capabilities = _caps;
                    _thisRunStep = null;
                    break;
                case "Delay":
                    panel = new DelaySettingsPanel();
                    _thisRunStep = null;
                    break;
                case "Prompt":
                    panel = new MessagePromptSettingsPanel();
                    _thisRunStep = null;
                    break;
                case "Repeat":
                    panel = new RepeatStepSettingsPanel();
                    _thisRunStep = null;
                    break;
                default:
                    ScriptEngine.ScriptStep instStep = steptype == null ? null : ScriptEngine.ScriptFactory.Create(steptype);
                    if (instStep != null)
                    {
                        _thisRunStep = new GroupRunStep { Type = RunStep.RunStepType.Other, InstrumentStep = instStep };
                        ctrlCustom = instStep.editControl();
                        ctrlCustom.Dock = DockStyle.Fill;
                    }
                    break;
            }
            if (panel != null)
            {
                // The panel is initialised and docked to fill the group box before it is added.
                panel.Init();
                panel.Dock = DockStyle.Fill;
                panel.Focus();
                radGroupBoxProperties.Controls.Add(panel);
            }
            else if (ctrlCustom != null)
            {
                radGroupBoxProperties.Controls.Add(ctrlCustom);
            }
        }


        /// <summary>
        /// Returns Cancel to the caller, which then should not read GetObject.
        /// </summary>
        private void radButtonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion Event Handlers

        #endregion Private Methods
    }
}
