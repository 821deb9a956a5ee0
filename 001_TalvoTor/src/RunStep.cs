/*
 * Models one node in a tree of instrument run steps and how it is saved to XML, plus a small
 * designer component, HistoryStepsPanel, that owns a disposable container. Each RunStep holds its
 * children in a RunStepList, whose ListChanged event it listens to, and a ParentStep link used to
 * walk upward to enclosing group and process steps. A cached total duration (Duration times
 * Iterations) is refreshed whenever Duration is set, the child list changes or UpdateTotalDuration
 * is called. The Parameter string and InstrumentStepType together build and configure a
 * ScriptStep. CompletedIterations and CompletedSteps track progress during a run, and Reset clears
 * them across the whole subtree.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using Utilities;
using ScriptEngine;

namespace TalvoTor
{
    /// <summary>
    /// Follows the designer pattern: components is created in InitializeComponent and disposed only
    /// on an explicit Dispose(true), not from a finalizer.
    /// </summary>
    class HistoryStepsPanel : System.ComponentModel.Component
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components = null;

        public HistoryStepsPanel()
        {
            InitializeComponent();
        }

        public HistoryStepsPanel(System.ComponentModel.IContainer container)
        {
            // Adding this to the container means the component is disposed along with the
            // container.
            container.Add(this);

            InitializeComponent();
        }
    }

    public class RunStep : TaldarixInitializer
    {
        public enum RunStepType
        {
            Treatment,
            Delay,
            MessagePrompt,
            Group,
            Other,
            Process
        }

        /// <summary>
        /// No XmlIgnore and no attribute mapping, so the Type property is written by the
        /// XmlSerializer as a child element, while TypeString supplies the Type attribute text.
        /// </summary>
        RunStepType _type;

        // Our properties
        protected string _name = string.Empty;
        protected string _createdBy = string.Empty;
        protected DateTime _createdOn = DateTime.Now;
        protected int _durationSeconds = 0;
        /// <summary>
        /// Cache behind TotalDuration; the Iterations setter does not refresh it, so call
        /// UpdateTotalDuration after changing Iterations.
        /// </summary>
        protected int _totalDuration = 0;
        protected Guid _uniqueIdentifier = Guid.Empty;
        protected string _instrumentStepType;
        /// <summary>
        /// Zero and one both mean a single pass in GetTotalDuration, but IsLoop is only true above
        /// one.
        /// </summary>
        protected int _iterations = 0;
        protected bool _applyDuration = false;

        // The instrument step
        protected ScriptStep _instrumentStep = null;

        // The parameter for the instrument step, gets stored in XML
        protected string _parameter = "";

        // Flag to keep track of whether the parameter list has been set for the instrument step
        protected bool _parameterListSet = false;

        // Our steps if it is a group
        protected RunStepList _steps = new RunStepList();

        // Our parent step
        protected RunStep _parentStep = null;

        // Whether the step is running
        protected bool _running = false;

        // Completed iterations
        protected int _completedIterations = 0;

        // Completed steps
        protected int _completedSteps = 0;

        // User data attached to the step
        protected object _tag = null;

        /// <summary>
        /// Every new step gets a fresh Guid, so two steps built with this constructor never match
        /// in IsSameObject or Equals.
        /// </summary>
        public RunStep()
        {
            // Create a unique id for our step
            UniqueIdentifier = Guid.NewGuid();

            // Listen for changes to the steps
            _steps.ListChanged += new ListChangedHander(OnStepsChanged);

            // Overrides the field's false default so that CopyProperties carries Duration across
            // by default.
            ApplyDuration = true;
        }

        /// <summary>
        /// Example: Duration 30 and Iterations 4 give 120; with Iterations 0 or 1 the result stays
        /// 30. Child steps are not included here, only this step's own values.
        /// </summary>
        public virtual int GetTotalDuration()
        {
            int duration = Duration;

            // If iterations greater than 1, multiply by the iterations value
            if (Iterations > 1) duration *= Iterations;

            return duration;
        }

        public virtual void UpdateTotalDuration()
        {
            _totalDuration = GetTotalDuration();
        }

        /// <summary>
        /// With the base GetTotalDuration this recomputes the same number after any list change,
        /// because children are ignored; it only differs for subclasses that override
        /// GetTotalDuration.
        /// </summary>
        protected virtual void OnStepsChanged()
        {
            _totalDuration = GetTotalDuration();
        }

        [XmlIgnore]
        public virtual int TotalDuration
        {
            get { return _totalDuration; }
        }

        [XmlAttribute(AttributeName = "Iterations")]
        public virtual int Iterations
        {
            get { return _iterations; }
            set { _iterations = value; }
        }

        // Our steps if it is a group
        [XmlArray(ElementName = "Steps"), XmlArrayItem(ElementName = "Step")]
        public RunStepList Steps
        {
            get { return _steps; }
            // Keeps the same list object, and with it the ListChanged subscription from the
            // constructor, by clearing it and handing the incoming list to Add.
            set
            {
                if (_steps != null)
                {
                    _steps.Clear();
                    _steps.Add(value);
                }
                else _steps = value;
            }
        }
        /// <summary>
        /// XmlSerializer calls this ShouldSerialize method by naming convention, so an empty Steps
        /// element is left out of the XML.
        /// </summary>
        public bool ShouldSerializeSteps()
        {
            return (_steps != null && _steps.Count > 0 && _steps.Steps != null && _steps.Steps.Count > 0);
        }

        [XmlIgnore]
        public bool ApplyDuration
        {
            get { return _applyDuration; }
            set { _applyDuration = value; }
        }

        [XmlIgnore]
        public RunStep ParentStep
        {
            get { return _parentStep; }
            set { _parentStep = value; }
        }

        [XmlIgnore]
        public ProcessRunStep ProcessStep
        {
            // Returns this step if it is a process step, otherwise the nearest ProcessRunStep
            // ancestor, or null when none exists.
            get
            {
                if (this is ProcessRunStep) return (ProcessRunStep)this;

                RunStep parent = ParentStep;

                while (parent != null)
                {
                    if (parent is ProcessRunStep)
                        return parent as ProcessRunStep;

                    parent = parent.ParentStep;
                }

                return null;
            }
        }

        [XmlIgnore]
        public bool Running
        {
            get { return _running; }
            set { _running = value; }
        }

        [XmlIgnore]
        public bool IsInsideProcessStep
        {
            // Unlike ProcessStep, this starts at the parent, so a ProcessRunStep on its own
            // reports false.
            get
            {
                RunStep parent = ParentStep;

                while (parent != null)
                {
                    if (parent is ProcessRunStep) return true;

                    parent = parent.ParentStep;
                }

                return false;
            }
        }

        [XmlIgnore]
        public bool IsInsideGroupRunStep
        {
            get
            {
                RunStep parent = ParentStep;

                while (parent != null)
                {
                    if (parent is GroupRunStep) return true;
                    parent = parent.ParentStep;
                }

                return false;
            }
        }

        [XmlIgnore]
        public virtual int CompletedIterations
        {
            get { return _completedIterations; }
            set { _completedIterations = value; }
        }

        [XmlIgnore]
        public virtual int CompletedSteps
        {
            get { return _completedSteps; }
            set { _completedSteps = value; }
        }

        [XmlIgnore]
        public bool HasSteps
        {
            get { return _steps != null && _steps.Count > 0; }
        }

        [XmlIgnore]
        public bool IsLoop
        {
            get { return Iterations > 1; }
        }

        [XmlIgnore]
        public bool IsGroup
        {
            get { return HasSteps; }
        }

        [XmlIgnore]
        public virtual bool IsCompleted
        {
            // With the defaults (Iterations 0, no children, both counters 0) this is already true
            // before the step runs.
            get { return AllIterationsCompleted && AllStepsCompleted; } 
        }

        [XmlIgnore]
        public bool AllIterationsCompleted
        {
            get { return (Iterations == CompletedIterations); }
        }

        [XmlIgnore]
        public bool AllStepsCompleted
        {
            get { return _steps.Count == CompletedSteps; }
        }

        /// <summary>
        /// Depth-first search that returns the first match; it only descends into children of steps
        /// that are GroupRunStep. The text must be in Guid.ToString's lowercase hyphenated form,
        /// because the comparison is an exact, case-sensitive string match.
        /// </summary>
        public RunStep GetStep(RunStepList steps, string guiid)
        {
            RunStep foundStep = null;

            for (int i = 0; i <= steps.Count - 1; i++)
            {
                RunStep step = (RunStep)steps[i];
                if (step.IsSameObject(guiid))
                {
                    return step;
                }

                if (step is GroupRunStep)
                {
                    GroupRunStep groupStep = (GroupRunStep)step;
                    foundStep = GetStep(groupStep.Steps, guiid);
                    if (foundStep != null) return foundStep;
                }
            }
            return null;
        }

        public RunStep FindStep(string guiid)
        {
            // Searches only the descendants, so passing this step's own Id returns null.
            return GetStep(_steps, guiid);
        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public virtual RunStepType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XmlAttribute(AttributeName = "Type")]
        public virtual string TypeString
        {
            get
            {
                string typeName = string.Empty;

                // MessagePrompt is written as "Prompt", not as its enum name.
                switch (Type)
                {
                    case RunStepType.Treatment:
                        typeName = "Treatment";
                        break;
                    case RunStepType.Delay:
                        typeName = "Delay";
                        break;
                    case RunStepType.MessagePrompt:
                        typeName = "Prompt";
                        break;
                    case RunStepType.Group:
                        typeName = "Group";
                        break;
                    case RunStepType.Process:
                        typeName = "Process";
                        break;
                    case RunStepType.Other:
                        // For Other, the live ScriptStep's Type wins, then the stored
                        // InstrumentStepType, and "Unknown" is used only when both are null.
                        if (InstrumentStep != null)
                        {
                            typeName = InstrumentStep.Type;
                        }
                        else if (InstrumentStepType != null)
                        {
                            typeName = InstrumentStepType;
                        }
                        else
                        {
                            typeName = "Unknown";
                        }
                        break;
                    default:
                        typeName = string.Empty;
                        break;
                }

                return typeName;
            }
        }

        [XmlAttribute(AttributeName = "CreatedOn")]
        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set { _createdOn = value; }
        }

        [XmlAttribute(AttributeName = "CreatedBy")]
        public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        // Duration in seconds
        [XmlAttribute(AttributeName = "Duration")]
        public virtual int Duration
        {
            get { return _durationSeconds; }
            // Setting Duration refreshes the cached total using the current Iterations.
            set
            { 
                _durationSeconds = value;
                _totalDuration = GetTotalDuration();
            }
        }

        public virtual string GetPropertiesString()
        {
            return string.Empty;
        }

        public virtual Image GetTreeImage()
        {
            return null;
        }

        public virtual Image GetLabelImage()
        {
            return null;
        }

        public Guid UniqueIdentifier
        {
            get { return _uniqueIdentifier; }
            set { _uniqueIdentifier = value; }
        }

        [XmlIgnore]
        public string Id
        {
            get { return _uniqueIdentifier.ToString(); }
        }

        // Creates a deep copy of the step
        public virtual RunStep Copy()
        {
            return null;
        }

        // Copies properties to our current step
        public virtual void CopyProperties(RunStep step)
        {
            // The unique id, Iterations, instrument step and children are not copied.
            Name = step.Name;
            CreatedBy = step.CreatedBy;
            CreatedOn = step.CreatedOn;
            ApplyDuration = step.ApplyDuration;

            // Duration is copied only when the source applies it; otherwise this step keeps its
            // own Duration and cached total.
            if (step.ApplyDuration)
                Duration = step.Duration;
        }

        // Creates a duplicate step with new id
        public virtual RunStep GetDuplicate()
        {
            return null;
        }

        public virtual RunStep Clone()
        {
            return null;
        }

        // Checks to see if the steps refers to the same object (has the same guid)
        public bool IsSameObject(RunStep step)
        {
            // CompareTo returns zero only for identical Guids; step must not be null.
            if (UniqueIdentifier.CompareTo(step.UniqueIdentifier) == 0)
                return true;
            else
                return false;
        }

        public bool IsSameObject(Guid guiid)
        {
            if (UniqueIdentifier.CompareTo(guiid) == 0)
                return true;
            else
                return false;
        }

        public bool IsSameObject(string guiid)
        {
            // Guid.ToString uses the same format as Id, so a value taken from Id always matches
            // its own step.
            return UniqueIdentifier.ToString().Equals(guiid);
        }

        public override bool Equals(object o)
        {
            // Requires the exact same runtime type, so a base RunStep never equals a subclass
            // instance, even with the same id.
            if (o == null || o.GetType() != GetType())
            {
                return false;
            }

            RunStep e = o as RunStep;

            return UniqueIdentifier.Equals(e.UniqueIdentifier) &&
                   Name.Equals(e.Name) &&
                   Type.Equals(e.Type) &&
                   Duration.Equals(e.Duration) &&
                   Iterations.Equals(e.Iterations);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode() + Type.GetHashCode() + CreatedBy.GetHashCode() + UniqueIdentifier.GetHashCode();
        }

        [XmlIgnore]
        public ScriptStep InstrumentStep
        {
            get { return _instrumentStep; }
            set 
            { 
                _instrumentStep = value;
                if (_instrumentStep != null)
                {
                    // Records the type so TypeString and later Parameter calls work even if the
                    // ScriptStep is replaced.
                    _instrumentStepType = _instrumentStep.Type;

                    // Only apply the parameters once...
                    if (_parameterListSet == false && _parameter.Length > 0)
                    {
                        StringReader sReader = new StringReader(" ");
                        // Parse receives the type name joined directly to the stored parameter
                        // text, together with a reader over a single space.
                        _instrumentStep.Parse(_instrumentStepType + _parameter, sReader);
                        _parameterListSet = true;
                    }
                }
            }
        }

        [XmlAttribute(AttributeName = "InstrumentStepType")]
        public virtual string InstrumentStepType
        {
            get { return _instrumentStepType; }
            set { _instrumentStepType = value; }
        }

        [XmlAttribute(AttributeName = "Parameter")]
        public string Parameter
        {
            get
            {
                // The value saved to XML comes from the live ScriptStep's ParameterList, not from
                // _parameter, so a step without a ScriptStep writes an empty string.
                string s = "";
                if (InstrumentStep != null)
                {
                    s = InstrumentStep.ParameterList();
                }

                return s;
            }
            set 
            { 
                _parameter = value;

                // When no ScriptStep exists yet but the type is known, the step is created through
                // ScriptFactory and the InstrumentStep setter applies the stored text. If the type
                // is still null, the text is only stored until a ScriptStep is assigned.
                if (InstrumentStep == null && InstrumentStepType != null)
                {
                    InstrumentStep = ScriptFactory.Create(InstrumentStepType);
                }
                else if (InstrumentStep != null && _parameter != null)
                {
                    // Once a ScriptStep exists, every new value is parsed into it straight away.
                    StringReader sReader = new StringReader(" ");
                    InstrumentStep.Parse(_instrumentStepType + _parameter, sReader);
                }
            }
        }

        public virtual RunStepSettingsPanel CreateSettingsPanel()
        {
            return new RunStepSettingsPanel();
        }

        public virtual RunningStepPanel CreateRunningStepPanel()
        {
            return new RunningStepPanel();
        }

        public object Tag   // property
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public object Create(string name, TaldarixInitializer init)
        {
            return null;
        }

        protected void AddRunStepToList(RunStepType type, RunStepList list, RunStep step)
        {
            // Pre-order walk: a matching step is added before its children, and it descends into
            // any step that has children, not only group steps.
            if (step.Type == type) list.Add(step);
            if (step.Steps != null && step.Steps.Count > 0)
            {
                foreach(RunStep runStep in step.Steps)
                    AddRunStepToList(type, list, runStep);
            }
        }

        // Returns a RunStepList object collection of the steps of the given type
        public RunStepList GetTypedRunStepList(RunStepType type)
        {
            RunStepList typedSteps = new RunStepList();
            // Starts from the children, so this step itself is never in the result even if its
            // type matches.
            foreach (RunStep s in Steps)
                AddRunStepToList(type, typedSteps, s);
            return typedSteps;
        }

        public virtual void Reset(RunStep step)
        {
            if (step == null)
                return;

            // Clears descendants first, then the step's own counters, so the whole subtree reads
            // as not started; IsGroup is true whenever the step has children.
            if (step.IsGroup)
            {
                foreach (RunStep s in step.Steps)
                    Reset(s);
            }

            step.CompletedIterations = 0;
            step.CompletedSteps = 0;
        }

        public virtual void Reset()
        {
            Reset(this);
        }
    }
}
