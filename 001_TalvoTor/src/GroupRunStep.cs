/*
 * Models a run step that holds an ordered list of child steps and repeats them Iterations times.
 * Navigation finds a step by identifier, descends into nested groups and wraps back to the first
 * child while loops remain. Copy is shallow, Clone keeps the identifier and GetDuplicate issues a
 * new one, and both rebuild the child list recursively. Equality and hashing cover Iterations, the
 * identifier and the children in order, while durations are summed from the children and scaled by
 * Iterations.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Utilities;
using System.Linq;
using System.Xml;
using TalvoTor.Properties;

namespace TalvoTor
{
    public class GroupRunStep : RunStep
    {
        public GroupRunStep() : base()
        {
            Type = RunStepType.Group;
        }

        /// <summary>
        /// Only the children are removed; Iterations and the identifier stay as they were.
        /// </summary>
        public void Clear()
        {
            _steps.Clear();
        }

        public override RunStepSettingsPanel CreateSettingsPanel()
        {
            return new RepeatStepSettingsPanel();
        }

        /// <summary>
        /// For Iterations 3 this builds "(Iterations=3)".
        /// </summary>
        public override string GetPropertiesString()
        {
            string propertiesString = string.Empty;

            propertiesString = propertiesString + "(";
            propertiesString = propertiesString + "Iterations=" + Iterations.ToString();
            propertiesString = propertiesString + ")";

            return propertiesString;
        }

        public int GetTotalDurationSeconds()
        {
            return Duration; // duration in seconds
        }

        public RunStep GetNextStep(RunStep currentStep, int currentLoop)
        {
            return GetNextStep(currentStep.UniqueIdentifier, currentLoop);
        }

        /// <summary>
        /// Scans the direct children in order; a match returns its successor, and a non-matching
        /// child group is searched recursively. For children A, B, C with Iterations 2: current B
        /// gives C, current C at loop 1 wraps to A, and current C at loop 2 gives null.
        /// </summary>
        public RunStep GetNextStep(Guid guiid, int currentLoop)
        {
            RunStep nextChildStep = null;

            int i = 0;
            bool bFound = false;

            while ((bFound == false) && (i < _steps.Count))
            {
                RunStep step = _steps[i];
                if (step.IsSameObject(guiid))
                {
                    bFound = true;

                    // If the child is in a group - must check to see if it needs to loop
                    if (step is GroupRunStep)
                    {
                        GroupRunStep group = step as GroupRunStep;
                        // A matched child that is itself a group with loops left restarts at its
                        // own first step instead of moving on to the next sibling.
                        if (currentLoop < group.Iterations)
                        {
                            nextChildStep = group.Steps[0];
                            return nextChildStep;
                        }
                    }

                    // Try to get the next child step
                    if (i < Steps.Count - 1)
                        nextChildStep = _steps[i + 1];
                    else if (currentLoop < Iterations)
                        nextChildStep = _steps[0];

                    return nextChildStep;
                }
                else if (step is GroupRunStep)
                {
                    GroupRunStep group = step as GroupRunStep;
                    // Nested groups are always searched with loop 0, so their own wrap test is 0 <
                    // Iterations. A null result just continues the scan of this level.
                    nextChildStep = group.GetNextStep(guiid, 0);
                    if (nextChildStep != null)
                        return nextChildStep;
                }

                i++;
            }

            // Null here means the identifier was not found anywhere below this group.
            return nextChildStep;
        }

        /// <summary>
        /// Logs a null group and then asserts. An empty group yields null.
        /// </summary>
        public RunStep GetFirstGroupStep(GroupRunStep group)
        {
            if (group == null)
                Global.Logger.LogError("GetFirstGroupStep", "group is null");

            System.Diagnostics.Trace.Assert(group != null);

            if (group.Steps.Count > 0)
            {
                return group.Steps[0]; ;
            }
            else
                return null;
        }

        /// <summary>
        /// Looks only at the direct children of group, never nested ones. It returns null when
        /// currentStep is the last child or is not among them.
        /// </summary>
        public RunStep GetNextGroupStep(GroupRunStep group, RunStep currentStep)
        {
            if (group == null)
                Global.Logger.LogError("GetNextGroupStep", "group or currentStep is null");

            System.Diagnostics.Trace.Assert(group != null && currentStep != null);

            RunStep nextStep = null;

            int i = 0;
            bool bFound = false;

            while ((bFound == false) && (i < group.Steps.Count))
            {
                RunStep step = group.Steps[i];
                // When a match is found, i is not advanced, so the loop ends on bFound with i
                // still pointing at the match.
                if (currentStep.IsSameObject(step))
                {
                    bFound = true;
                    if (i < group.Steps.Count - 1)
                    {
                        nextStep = group.Steps[i + 1];
                    }
                }
                else
                    i++;
            }

            return nextStep;
        }

        public override Image GetTreeImage()
        {
            return Resources.loop_tree;
        }

        public override Image GetLabelImage()
        {
            return Resources.loop_small;
        }

        public override RunStep Copy()
        {
            // MemberwiseClone is shallow, so reference-typed fields, the child collection among
            // them, are shared with the original rather than copied.
            var newObject = (GroupRunStep)MemberwiseClone();
            return newObject;
        }

        /// <summary>
        /// Only another GroupRunStep is copied: base properties, Iterations, the step type and an
        /// instrument step's type and parameters, without its children. For a null or other step
        /// nothing changes, because a null reference never passes the is test.
        /// </summary>
        public override void CopyProperties(RunStep step)
        {
            if (step == null)
                Global.Logger.LogError("GroupRunStep.CopyProperties()", "step is null");

            if (step is GroupRunStep)
            {
                base.CopyProperties(step);
                GroupRunStep stepToCopy = step as GroupRunStep;
                Iterations = stepToCopy.Iterations;
                Type = stepToCopy.Type;
                if (stepToCopy.InstrumentStep != null)
                {
                    InstrumentStepType = stepToCopy.InstrumentStepType;
                    Parameter = stepToCopy.Parameter;
                }
            }
        }

        /// <summary>
        /// The new identifier and recursively duplicated children make this a separate step, so it
        /// never passes the UniqueIdentifier comparison in Equals against its source.
        /// </summary>
        public override RunStep GetDuplicate()
        {
            var newObject = new GroupRunStep();
            newObject.CopyProperties(this);
            newObject.UniqueIdentifier = Guid.NewGuid();

            foreach (RunStep step in Steps)
            {
                var member = step.GetDuplicate();
                newObject.Steps.Add(member);
            }

            return newObject;
        }

        /// <summary>
        /// Keeps the same identifier and clones each child recursively, so the result can compare
        /// equal to the original.
        /// </summary>
        public override RunStep Clone()
        {
            var newObject = new GroupRunStep();
            newObject.CopyProperties(this);
            newObject.UniqueIdentifier = UniqueIdentifier;

            foreach (RunStep step in Steps)
            {
                var member = step.Clone();
                newObject.Steps.Add(member);
            }

            return newObject;
        }

        [XmlAttribute(AttributeName = "Type")]
        public override string TypeString
        {
            // Steps of type Other report their instrument step's type, or "unknown" when there is
            // none. Other steps report "Repeat" when Iterations is above 1, otherwise "Group".
            get
            {
                if (Type == RunStepType.Other)
                {
                    string type = "unknown";
                    
                    if (InstrumentStep != null)
                        type = InstrumentStep.Type;

                    if (type == "SampleProcessingStep")
                    {

                    }
                    return type;
                }
                else if (Iterations > 1)
                    return "Repeat";
                else
                    return "Group";
            }
            
        }

        /// <summary>
        /// Beyond base equality, both sides must have the same child count, Iterations and
        /// UniqueIdentifier, and then pairwise-equal children in the same order.
        /// </summary>
        public override bool Equals(Object o)
        {
            if (o == null)
            {
                return false;
            }
            else
            {
                bool retCode = base.Equals(o);

                if (retCode)
                {
                    GroupRunStep s = o as GroupRunStep;
                    if (Steps.Count != s.Steps.Count)
                        return false;

                    retCode = (Iterations.Equals(s.Iterations));
                    retCode &= (UniqueIdentifier.Equals(s.UniqueIdentifier));
                    if (!retCode)
                        return false;

                    for (int c = 0; c < Steps.Count; c++)
                    {
                        var item = Steps[c];
                        var other = s.Steps[c];
                        retCode = item.Equals(other);
                        if (!retCode) return false;
                    }
                }

                return retCode;
            }
        }

        public override int GetHashCode()
        {
            // Sums the base hash, the Iterations hash and a hash of the children array.
            return base.GetHashCode() + Iterations.GetHashCode() + CollectionUtils.GetHashCode(Steps.ToArray());
        }

        /// <summary>
        /// Each of these list builders passes one step kind and each direct child to
        /// AddRunStepToList, which fills the new list.
        /// </summary>
        public RunStepList GetTreatmentRunStepList()
        {
            RunStepList list = new RunStepList();

            foreach (RunStep step in Steps)
                AddRunStepToList(RunStepType.Treatment, list, step);

            return list;
        }

        public RunStepList GetDelayRunStepList()
        {
            RunStepList list = new RunStepList();

            foreach (RunStep step in Steps)
                AddRunStepToList(RunStepType.Delay, list, step);

            return list;
        }

        public RunStepList GetMessagePromptRunStepList()
        {
            RunStepList list = new RunStepList();

            foreach (RunStep step in Steps)
                AddRunStepToList(RunStepType.MessagePrompt, list, step);

            return list;
        }

        public RunStepList GetPlateRunStepList()
        {
            RunStepList list = new RunStepList();

            // Plate steps are selected by RunStepType.Process.
            foreach (RunStep step in Steps)
                AddRunStepToList(RunStepType.Process, list, step);

            return list;
        }

        public RunStepList GetGroupRunStepList()
        {
            RunStepList list = new RunStepList();

            foreach (RunStep step in Steps)
                AddRunStepToList(RunStepType.Group, list, step);

            return list;
        }


        /// <summary>
        /// Children's totals are summed, then multiplied only when Iterations exceeds 1. Children
        /// of 30 and 45 seconds with Iterations 3 give 225, while Iterations 0 or 1 leave 75.
        /// </summary>
        public override int GetTotalDuration()
        {
            int total = 0;
            foreach (RunStep step in _steps)
                total += step.GetTotalDuration();

            if (Iterations > 1)
                total = total * Iterations;

            return total; // duration in seconds
        }

        /// <summary>
        /// Caches the recursively computed total in _totalDuration.
        /// </summary>
        public override void UpdateTotalDuration()
        {
            _totalDuration = GetTotalDuration();
        }
    }
}
