/*
 * Edits message-prompt run steps and shows a message dialog. The settings panel loads a step
 * through SetObject, which calls the base panel first and then copies the step's name and message
 * into the text box. GetObject and ApplyValues read that box back out, either into a new step or
 * into an existing one. When several steps are edited together, the box keeps the shared message
 * only if every selected prompt carries the same one. ApplyText records whether the box holds
 * non-blank text. MessageForm is a separate dialog that displays one message in a label.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using BitFactory.Logging;
using Telerik.WinControls.UI;

namespace TalvoTor
{
    public partial class MessagePromptSettingsPanel : RunStepSettingsPanel
    {
        /// <summary>
        /// Set during multi-step loading: true while every selected prompt step's message matches
        /// the text box.
        /// </summary>
        private bool _sameText;
        private RadPanel radPanel1;
        private RadGroupBox radGroupBoxMessage;
        private RadTextBox radTextBoxMessage;
        /// <summary>
        /// True only while the box holds text that is not blank after trimming.
        /// </summary>
        private bool _applyText;
        private IContainer components = null;

        public MessagePromptSettingsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden from the property grid. It reads and writes the text box directly, so the value
        /// is whatever the box currently shows.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public string Message
        {
            get { return radTextBoxMessage.Text; }
            set { radTextBoxMessage.Text = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public bool ApplyText
        {
            get { return _applyText; }
            set { _applyText = value; }
        }

        public void SetFocus()
        {
            radTextBoxMessage.Focus();
        }

        /// <summary>
        /// Builds a fresh step holding only the current message and a creation time; the panel's
        /// name is not carried over.
        /// </summary>
        public override RunStep GetObject()
        {
            MessagePromptRunStep prompt = new MessagePromptRunStep()
            {
                Message             = Message,
                CreatedOn           = DateTime.Now,
            };

            return prompt; 
        }

        /// <summary>
        /// Copies the box's text onto an existing step. A null step is logged before the assertion
        /// fires.
        /// </summary>
        public void ApplyValues(MessagePromptRunStep prompt)
        {
            if (prompt == null)
                Global.Logger.LogError("MessagePromptSettingsPanel.ApplyValues()", "prompt is null");
            Trace.Assert(prompt != null);
            
            prompt.Message = Message;
        }

        public override void SetObject(RunStep prompt)
        {
            if (prompt == null)
                Global.Logger.LogError("MessagePromptSettingsPanel.SetObject()", "prompt is null");
            Trace.Assert(prompt != null);
            Trace.Assert(prompt is MessagePromptRunStep);

            // The base panel handles the step first, before this panel's own fields are filled.
            base.SetObject(prompt);

            MessagePromptRunStep ps = prompt as MessagePromptRunStep;
            Name = ps.Name;
            Message = ps.Message;
        }

        public override void SetObject(RunStep prompt, RunStepList selectedSteps)
        {
            if (prompt == null)
                Global.Logger.LogError("MessagePromptSettingsPanel.SetObject()", "prompt is null");
            Trace.Assert(prompt != null);
            Trace.Assert(prompt is MessagePromptRunStep);

            base.SetObject(prompt, selectedSteps);

            // Counts the list stored by the base call. With one selected step or none, the panel
            // keeps the plain single-step behaviour.
            bool multiple = _selectedSteps != null && _selectedSteps.Count > 1;

            MessagePromptRunStep pr = prompt as MessagePromptRunStep;
            Name = pr.Name;
            Message = pr.Message;

            if (multiple)
            {
                // Each prompt step is checked against the box, which now holds the primary step's
                // message. Both empty counts as a match, while one empty or different text ends
                // the loop. For example, messages "Load rack", "Load rack", "Close lid" stop at
                // the third step and blank the box. Steps of other types are skipped.
                _sameText = true;
                foreach (RunStep step in selectedSteps)
                {
                    if (step is MessagePromptRunStep)
                    {
                        MessagePromptRunStep mrs = step as MessagePromptRunStep;
                        if (_sameText)
                        {
                            bool stepTextEmpty = string.IsNullOrEmpty(mrs.Message);
                            bool boxTextEmpty = string.IsNullOrEmpty(radTextBoxMessage.Text);

                            if (stepTextEmpty && boxTextEmpty)
                                continue;

                            // The emptiness tests come first, so CompareTo is only reached when
                            // the step's message is not null or empty.
                            if (((stepTextEmpty && !boxTextEmpty) || (!stepTextEmpty && boxTextEmpty) || (mrs.Message.CompareTo(radTextBoxMessage.Text) != 0)))
                            {
                                _sameText  = false;
                                break;
                            }
                        }
                    }
                }

                // Blanking the box shows that the steps disagree, rather than showing one step's
                // message as if it applied to all.
                if (_sameText == false)
                    radTextBoxMessage.Text = string.Empty;
            }
        }

        private delegate void SelectedIndexChangedDelegate(object sender, EventArgs e);
        private delegate void TextChangedDelegate(object sender, EventArgs e);

        private void radTextBoxMessage_TextChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TextChangedDelegate(radTextBoxMessage_TextChanged));
                return;
            }

            if (sender is RadTextBox)
            {
                RadTextBox rtb = sender as RadTextBox;
                // Whitespace-only text counts as empty, so "   " leaves ApplyText false.
                _applyText = ((radTextBoxMessage.Text.Trim()).Length != 0);
            }
        }

        /// <summary>
        /// Releases the designer component container before the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    partial class MessageForm : Form
    {
        private RadPanel buttonPanel;
        private RadLabel radLabelMessage;
        private PictureBox pictureBox1;
        private CenteredLayoutPanel centeredLayoutPanel1;
        private RadButton radButtonCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        public MessageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the Telerik shape on the button panel and, if present, on its second child
        /// element, so both draw with the default outline. The count check avoids an index error
        /// when there is only one child.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            buttonPanel.PanelElement.Shape = null;
            if (buttonPanel.PanelElement.Children.Count > 1)
            {
                buttonPanel.PanelElement.Children[1].Shape = null;
            }
        }

        /// <summary>
        /// Reads and writes the label text directly, so setting it before the form is shown decides
        /// what the operator sees.
        /// </summary>
        public string Message
        {
            get { return radLabelMessage.Text; }
            set { radLabelMessage.Text = value; }
        }
    }
}
