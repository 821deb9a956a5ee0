/*
 * Defines the run step that pauses a run, adding to the shared RunStep behaviour only its Delay
 * type tag, its settings panel, its two icons and its property text. Duration and every copied or
 * compared value live in the base class, so CopyProperties, Equals and GetHashCode pass straight
 * through to it. The three copy routes differ: Copy clones all fields at once, GetDuplicate builds
 * a fresh step and takes the base properties, and Clone does the same but also carries over
 * UniqueIdentifier.
 */
using System;
using System.Drawing;
using TalvoTor.Properties;

namespace TalvoTor
{
    /// <summary>
    /// RunStep class that represents a delay in the Run.  
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>  Inherits from <see cref="RunStep"/> </item>
    /// <item>  Uses <see cref="DelaySettingsPanel"/> for user input in CreateSettingsPanel</item>
    /// </list>
    /// </remarks>
    public class DelayRunStep : RunStep
    {
        #region Construction

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DelayRunStep()
        {
            // Type is set only here, so GetDuplicate and Clone, which both start from this
            // constructor, always produce steps tagged Delay.
            Type = RunStepType.Delay;
        }

        #endregion

        #region RunStep Implementation

        /// <summary>
        /// Creates the settings panel for the delay run step.
        /// </summary>
        /// <returns> <see cref="DelaySettingsPanel"/> </returns>
        public override RunStepSettingsPanel CreateSettingsPanel()
        {
            return new DelaySettingsPanel();
        }

        /// <summary>
        /// Returns a string listing the properties of this run step.
        /// </summary>
        /// <remarks>  Does not include uniqueIdentifier in the string </remarks>
        /// <returns>String containing the object properties</returns>
        public override string GetPropertiesString()
        {
            // Builds the text piece by piece, so a Duration of 5 gives (Delay Time=5sec), with no
            // space before the unit.
            string ret = string.Empty;
            ret += "(";
            ret += "Delay Time=";
            ret += Duration.ToString();
            ret += "sec";
            ret += ")";

            return ret;
        }

        /// <summary>
        /// Gets the image that is associated with this run step
        /// </summary>
        /// <returns> <see cref="Image"/> of runstep </returns>
        public override Image GetTreeImage()
        {
            return Resources.delay_tree;
        }

        /// <summary>
        /// Gets the image that is associated with this run step
        /// </summary>
        /// <returns> <see cref="Image"/> of runstep </returns>
        public override Image GetLabelImage()
        {
            return Resources.delay_small;
        }

        /// <summary>
        /// Create a new run step with the same properties as this one.
        /// </summary>
        /// <returns> <see cref="RunStep"/> with same properties.  Does not share pointers.</returns>
        public override RunStep Copy()
        {
            // MemberwiseClone copies every field of the object, base-class ones included, so the
            // copy keeps the same UniqueIdentifier and shares any reference-typed field with this
            // step.
            return (DelayRunStep)MemberwiseClone();
        }

        /// <summary>
        /// Updates this <see cref="RunStep"/> with the properties of the passed in step
        /// </summary>
        /// <param name="step">   <see cref="RunStep"/> to copy from </param>
        public override void CopyProperties(RunStep step)
        {
            base.CopyProperties(step);
        }
       
        /// <summary>
        /// Does a deep copy on current run step
        /// </summary>
        /// <returns>Deep copy of current step</returns>
        public override RunStep GetDuplicate()
        {
            // Starts from a new step and copies only what the base CopyProperties takes, so
            // UniqueIdentifier is not taken from this step.
            DelayRunStep step = new DelayRunStep();
            step.CopyProperties(this);
            return step;
        }

        /// <summary>
        /// Do a deep copy of this run step.
        /// </summary>
        /// <returns> <see cref="RunStep"/> deep copy </returns>
        public override RunStep Clone()
        {
            DelayRunStep step = new DelayRunStep();
            step.CopyProperties(this);
            // Unlike GetDuplicate, the identifier is copied too, so the result carries this step's
            // identity as well as its settings.
            step.UniqueIdentifier = this.UniqueIdentifier;
            return step;
        }

        /// <summary>
        /// Equals operator performs equality based on the type of RunStep as well as the properties of the RunStep
        /// </summary>
        /// <remarks>   
        /// <list type="bullet">
        /// <item> Type types equal   </item>
        /// <item> Properties are equal   </item>
        /// </list>
        /// </remarks>
        /// <param name="o"> Other object to compare to</param>
        /// <returns>True if both objects have same properties, false if o is null, o is not of same type, or properties are different.</returns>
        public override  bool Equals(object o)
        {
            // The exact type check means a subclass of DelayRunStep never equals a DelayRunStep,
            // even with the same properties, and the property comparison itself is left to the
            // base class.
            if (o == null || o.GetType() != this.GetType())
            {
                return false;
            }

            DelayRunStep delayRunStep = o as DelayRunStep;
            return base.Equals(delayRunStep);
        }

        /// <summary>
        /// Hashcode that is computed off the members of the run step. 
        /// </summary>
        /// <returns>Hash code of run step</returns>
        public override int GetHashCode()
        {
            // Delegates to the base just as Equals does, so steps that compare equal also get
            // equal hash codes.
            return base.GetHashCode();
        }
        #endregion
    }
}
