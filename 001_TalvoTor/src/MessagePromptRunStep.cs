/*
 * Represents a run-program step that shows the operator a message, holding the text and an
 * ApplyText flag. GetDuplicate and Clone both build a fresh step and pull settings through
 * CopyProperties, and Message is copied only when the flag is set. Clone then also takes over
 * UniqueIdentifier, while Copy is a plain memberwise copy. Equals and GetHashCode combine the base
 * settings with the flag and the message.
 */
using System;
using System.Drawing;
using TalvoTor.Properties;
using System.Xml.Serialization;
using LoggerExtension;

namespace TalvoTor
{
    [Serializable()]
    public class MessagePromptRunStep : RunStep
    {
        /// <summary>
        /// Starts as an empty string rather than null, so a newly built step can call methods on
        /// Message in GetPropertiesString, Equals and GetHashCode.
        /// </summary>
        private string _message = string.Empty;

        public MessagePromptRunStep()
        {
            Type = RunStepType.MessagePrompt;
            // New steps start with the flag on, and CopyProperties later overwrites it from the
            // source step.
            ApplyText = true;
        }

        /// <summary>
        /// apply the text to the program to allow the message to pop up
        /// </summary>
        public bool ApplyText { get; set; }

        /// <summary>
        /// Method to create settings panel for this run step.
        /// </summary>
        /// <returns>Returns RunStepSettingsPanel</returns>
        public override RunStepSettingsPanel CreateSettingsPanel() 
        {
            return new MessagePromptSettingsPanel();
        }

        public override string GetPropertiesString()
        {
            var properties = string.Empty;
            properties += "(";
            properties += "Message=";
            // For a message of "Add buffer", this yields "(Message=Add buffer)".
            properties += Message.ToString();
            properties += ")";
            return properties;
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <returns>Message step tree image</returns>
        public override Image GetTreeImage()
        {
            return Resources.message_tree;
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <returns>Message step label image</returns>
        public override Image GetLabelImage()
        {
            return Resources.message_small;
        }

        /// <summary>
        /// Creates a shallow copy of this step.
        /// </summary>
        /// <returns>A copy of current step.</returns>
        public override RunStep Copy()
        {
            // Unlike GetDuplicate, every field value is carried over as-is, including the same
            // UniqueIdentifier.
            return (MessagePromptRunStep)(MemberwiseClone());
        }

        /// <summary>
        /// Copies the settings from the specified step.
        /// </summary>
        /// <param name="step">Run step to copy the settings from</param>
        public override void CopyProperties(RunStep step)
        {
            base.CopyProperties(step);
            if (step is MessagePromptRunStep)
            {
                var mpStep = step as MessagePromptRunStep;
                ApplyText = mpStep.ApplyText;
                // When the source's flag is false, this step keeps its own message. A fresh
                // duplicate therefore keeps the empty string.
                if (ApplyText) { Message = mpStep.Message; }
            }
        } 

        public override RunStep GetDuplicate()
        {
            var step = new MessagePromptRunStep();
            // No identifier is assigned here, whereas Clone sets it afterwards.
            step.CopyProperties(this);
            return step;
        }
        
        /// <summary>
        /// Returns a new RunStep with the same identifier.
        /// </summary>
        /// <returns>A copy of current step</returns>
        public override RunStep Clone()
        {
            var step = new MessagePromptRunStep();
            step.CopyProperties(this);
            // Set after CopyProperties so the clone ends with the source's identifier.
            step.UniqueIdentifier = UniqueIdentifier;

            return step;
        }

        #region Properties

        [XmlAttribute(AttributeName = "Message")]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
        #endregion

        #region Object Overrides
        /// <summary>
        /// Returns true if the settings of the specified object match those of this object.
        /// </summary>
        public override bool Equals(object o)
        {
            // The exact-type check means an instance of a subclass never equals this step, even
            // with matching settings.
            if (o == null || o.GetType() != GetType())
            {
                return false;
            }

            var program = o as MessagePromptRunStep;
            return (base.Equals(program) &&
                    ApplyText.Equals(program.ApplyText) &&
                    Message.Equals(program.Message));

        }

        /// <summary>
        /// Returns hash for this class.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // Steps that are equal share the flag and message, so their sums match as long as the
            // base hash agrees with base equality.
            return base.GetHashCode() + ApplyText.GetHashCode() + Message.GetHashCode();
        }
        #endregion
    }
}
