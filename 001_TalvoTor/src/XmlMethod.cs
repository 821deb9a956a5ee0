/*
 * Holds one treatment method (temperature limits, warning and resume values, alarm actions, check
 * flags, plate file and a tree of run steps under one root GroupRunStep) and moves it between
 * memory and disk. Loading goes through CreateFromFile, which reads the XML and looks at the root
 * element: a Method root goes to the native serializer, and an LVData root goes to the legacy
 * serializer and is converted by the LabViewMethod constructor. CreateFromFile then normalizes the
 * temperature fields and sets FullName to the file's path. Instrument scripts come in through the
 * InstrumentMethod constructor, which walks the script's linked list and builds matching run steps
 * recursively. Name, FileFolder and FullName are kept in step by their setters, each rebuilding
 * the others from the method files folder. WriteToFile serializes the whole object back using the
 * same extra step types that loading uses.
 */
#define TRACE

namespace TalvoTor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using Utilities;
    using ScriptEngine;
    using BitFactory.Logging;

    /// <summary>
    /// The type is serialized under the name Method, which is the root element name CreateFromFile
    /// looks for when it picks the native format.
    /// </summary>
    [XmlType(TypeName = "Method")]
    public  class XmlMethod
    {
        /// <summary>
        /// Extra types handed to every XmlSerializer here and to XmlUtils.SerializeToFile, so that
        /// derived step classes stored in the step lists can be written and read back; a step class
        /// missing from this array cannot be serialized inside the tree.
        /// </summary>
        public static Type[] possibleXMLTypes = new Type[] { typeof(TreatmentRunStep),
                                                                typeof(DelayRunStep),
                                                                typeof(MessagePromptRunStep),
                                                                typeof(GroupRunStep),
                                                                typeof(ProcessRunStep),
                                                                typeof(RunStep),
                                                                typeof(RunStepList),
                                                                typeof(PlateDefinition) };

        /// <summary>
        /// _name, _fileFolder and _fullName stay consistent only through the Name, FileFolder and
        /// FullName setters; code that writes one of these fields directly must set the others
        /// itself, as InitializeFrom does.
        /// </summary>
        private string _name = String.Empty;
        private string _fileFolder = String.Empty;
        private string _fullName = String.Empty;
        /// <summary>
        /// Set when the object is constructed; loading, copying and InitializeFrom overwrite it
        /// with the stored value.
        /// </summary>
        private DateTime _createdOn = DateTime.Now;
        private string _createdBy = String.Empty;
        /// <summary>
        /// DateTime.MinValue marks a method that has never run or never been edited;
        /// GetPropertiesString prints Never for a LastRunOn of this value.
        /// </summary>
        private DateTime _lastRunOn = DateTime.MinValue;
        private DateTime _lastEditedOn = DateTime.MinValue;
        private string _lastEditedBy = String.Empty;
        private string _creationNotes = String.Empty;
        private string _runNotes = String.Empty;
        private bool _locked = false;
        /// <summary>
        /// The field defaults use 5 and 25 degrees, but the parameterless and legacy constructors
        /// replace the warning and resume values with 5.5 and 24.5.
        /// </summary>
        private decimal _temperatureMin = 5M;
        private decimal _temperatureMax = 25M;
        private decimal _temperatureSetpoint = 20M;
        private decimal _temperatureMinWarning = 5M;
        private decimal _temperatureMaxWarning = 25M;
        private decimal _temperatureMinResume = 5M;
        private decimal _temperatureMaxResume = 25M;
        /// <summary>
        /// Message of the last failed write; WriteToFile clears it first and reports success by
        /// checking that it is still empty afterwards.
        /// </summary>
        private string _error = String.Empty;
        private RunStep _currentStep = null;
        private string _historyPath;
        /// <summary>
        /// Responses to crossing the hard limits and the warning values; all four start as Pause.
        /// </summary>
        private ResponseAction _tempMinAction = ResponseAction.Pause;
        private ResponseAction _tempMaxAction = ResponseAction.Pause;
        private ResponseAction _tempMinWAction = ResponseAction.Pause;
        private ResponseAction _tempMaxWAction = ResponseAction.Pause;
        /// <summary>
        /// The check flags start false here and are set to true by the parameterless and legacy
        /// constructors.
        /// </summary>
        private bool _checkMinTemp;
        private bool _checkMaxTemp;
        private bool _resumeWhenSafe;
        private bool _checkDegasStatus;
        /// <summary>
        /// Empty by default, which keeps the Plate element out of the saved XML through
        /// ShouldSerializePlateFilename.
        /// </summary>
        private string _plateFilename = String.Empty;
        /// <summary>
        /// Empty on files saved without an InstrumentModel element; CreateFromFile treats that as a
        /// file whose temperature alarm fields must be rebuilt, and WriteToFile checks its leading
        /// letters.
        /// </summary>
        private string _instrumentModel = String.Empty;
        private string _ApplicationName;
        private string _ApplicationVersion;

        // Steps
        private GroupRunStep _steps = new GroupRunStep();
        /// <summary>
        /// Both serializers are created on first use and then reused for every load: _xmlSerializer
        /// reads native Method files and _lvSerializer reads legacy LVData files.
        /// </summary>
        private static XmlSerializer _xmlSerializer = null;
        private static XmlSerializer _lvSerializer = null;

        /// <summary>
        /// Plain holders with no logic in this class; InitializeFrom and Clone do not copy them.
        /// </summary>
        public RunStep CurrentStep { get => _currentStep; set => _currentStep = value; }
        public string HistoryPath { get => _historyPath; set => _historyPath = value; }
        /// <summary>
        /// Written as a Plate element; this setter only stores the name, while SetPlateFilename
        /// also pushes it onto the process steps.
        /// </summary>
        [XmlElement("Plate")]
        public string PlateFilename
        {
            get
            {
                return _plateFilename;
            }
            set
            {
                _plateFilename = value;
            }
        }
        /// <summary>
        /// XmlSerializer calls a ShouldSerialize method named after a property to decide whether to
        /// write that property, so a null or empty plate name produces no Plate element.
        /// </summary>
        public bool ShouldSerializePlateFilename()
        {
            return !String.IsNullOrEmpty(_plateFilename);
        }
        [XmlElement("InstrumentModel")]
        public string InstrumentModel
        {
            get
            {
                return _instrumentModel;
            }
            set
            {
                _instrumentModel = value;
            }
        }
        /// <summary>
        /// XmlIgnore keeps this static accessor out of the data. The getter builds the serializer
        /// for this type with possibleXMLTypes on first use; a serializer assigned through the
        /// setter is used as given, without the handlers attached below.
        /// </summary>
        [XmlIgnore]
        public static XmlSerializer XmlSerializer
        {
            get
            {
                if (_xmlSerializer == null)
                {
                    _xmlSerializer = new XmlSerializer(typeof(XmlMethod), possibleXMLTypes);
                    // The handlers are attached only at the moment the serializer is built, so
                    // each is attached exactly once.
                    _xmlSerializer.UnknownNode += XmlSerializer_UnknownNode;
                    _xmlSerializer.UnknownElement += XmlSerializer_UnknownElement;
                    _xmlSerializer.UnknownAttribute += XmlSerializer_UnknownAttribute;
                    _xmlSerializer.UnreferencedObject += XmlSerializer_UnreferencedObject;
                }
                return _xmlSerializer;
            }
            set
            {
                _xmlSerializer = value;
            }
        }

        /// <summary>
        /// Stamped by WriteToFile from the running application's product name and version;
        /// InitializeFrom and Clone do not copy these values, and Equals does not compare them.
        /// </summary>
        [XmlElement("ApplicationName")]
        public string ApplicationName { get => _ApplicationName; set => _ApplicationName = value; }
        [XmlElement("ApplicationVersion")]
        public string ApplicationVersion { get => _ApplicationVersion; set => _ApplicationVersion = value; }

        /// <summary>
        /// Stores the plate name and assigns it to every ProcessRunStep in the tree, so it must run
        /// after the step tree is in place; replacing the steps later needs another call. Example:
        /// for a top-level group holding two process steps and a delay, both process steps get the
        /// name and the delay is untouched.
        /// </summary>
        public void SetPlateFilename(string plateFilename)
        {
            _plateFilename = plateFilename;
            for (int i = 0; i < this.Steps.Count; i++)
                SetPlateFilename(this.Steps[i], _plateFilename);
        }

        /// <summary>
        /// Recursive walk: a process step takes the name, a group passes it down to each child, and
        /// any other step type is left alone.
        /// </summary>
        private void SetPlateFilename(RunStep step, string plateFilename)
        {
            if (step is ProcessRunStep)
            {
                ProcessRunStep process = step as ProcessRunStep;
                process.PlateFilename = plateFilename;
            }
            else if (step is GroupRunStep)
            {
                GroupRunStep group = step as GroupRunStep;
                for (int i = 0; i < group.Steps.Count; i++)
                    SetPlateFilename(group.Steps[i], plateFilename);
            }
        }

        // static functions
        public static bool IsValidMethodFilename(string methodName)
        {
            // A null or empty name is rejected before any string work.
            if (String.IsNullOrEmpty(methodName))
                return false;

            // The tests below run on this trimmed, lowercased copy.
            string name = methodName.Trim().ToLower();

            // All three conditions are required: the extension must appear somewhere after the
            // first character, the name must pass Global.IsValidFilename, and the name must begin
            // with the method files folder string.
            bool extensionValid = (name.LastIndexOf(SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION) > 0);
            if (extensionValid && Global.IsValidFilename(name) && name.IndexOf(SystemSettings.Only.MethodFilesFolder) == 0)
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Takes the text after the last backslash and removes every occurrence of the method
        /// extension. Example: a path ending in Sub\Foo plus the extension yields Foo; a name with
        /// no backslash only loses the extension.
        /// </summary>
        public static string GetNameFromPath(string fullPath)
        {
            string name = fullPath;
            int lastBackslashPosition = name.LastIndexOf(Path.DirectorySeparatorChar);
            if (lastBackslashPosition >= 0)
                name = name.Substring(lastBackslashPosition + 1);
            name = name.Replace(SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION, "");
            return name;
        }
        
        /// <summary>
        /// Removes the method folder prefix and the extension, then keeps what comes before the
        /// last backslash, which is the subfolder relative to the method folder. Example: the
        /// method folder followed by \A\B\Foo and the extension becomes A\B\Foo and returns A\B. A
        /// file directly in the method folder returns an empty string, and a path outside that
        /// folder returns its whole directory part.
        /// </summary>
        public static string GetFolderFromPath(string fullPath)
        {
            string folder = fullPath;
            folder = folder.Replace(SystemSettings.Only.MethodFilesFolder + Path.DirectorySeparatorChar, "");
            folder = folder.Replace(SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION, "");

            int lastBackslashPosition = folder.LastIndexOf(Path.DirectorySeparatorChar);
            if (lastBackslashPosition >= 0)
                folder = folder.Substring(0, lastBackslashPosition);
            else
                folder = "";

            return folder;            
        }

        /// <summary>
        /// Inverse of the two helpers above: joins the method folder, the optional subfolder, the
        /// name and the extension, and adds a backslash after the subfolder only when one is given.
        /// Example: name Foo with subfolder A gives the method folder followed by \A\Foo and the
        /// extension.
        /// </summary>
        public static string GetPathFromNameAndFolder(string name, string subFolder)
        {
            string path = 
                SystemSettings.Only.MethodFilesFolder + Path.DirectorySeparatorChar +
                (String.IsNullOrEmpty(subFolder) ? "" : subFolder + Path.DirectorySeparatorChar) +
                name + 
                SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION;
            return path;
        }

        /// <summary>
        /// Name and folder are derived here. The three fields are cleared first, so null, empty or
        /// unusable input leaves all of them empty.
        /// </summary>
        [XmlElement("FullName")]
        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                _name = "";
                _fileFolder = "";
                _fullName = "";

                try
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        string path = value.Trim();

                        // The FileInfo is built only so that its constructor rejects malformed
                        // paths; the three exceptions caught below come from that check and leave
                        // the fields cleared.
                        FileInfo info = new FileInfo(path);

                        // These fields are written directly instead of through Name and
                        // FileFolder, because those setters call back into this one.
                        _name = GetNameFromPath(path);
                        _fileFolder = GetFolderFromPath(path);
                        _fullName = path;
                    }
                }
                catch (ArgumentException) { }
                catch (PathTooLongException) { }
                catch (NotSupportedException) { }
            }
        }

        // Constructors
        public XmlMethod()
        {
            // The root group runs its steps once; the steps themselves are added later by loading
            // or editing.
            _steps.Iterations = 1;
            
            // Assigning Name here also sets FullName through the setters, which is why _fileFolder
            // and _fullName are reset to empty just below: a new method has no file path until it
            // is named or loaded.
            Name = "";
            CreationNotes = "";
            RunNotes = "";
            LastRunOn = DateTime.MinValue;
            LastEditedOn = DateTime.MinValue;
            LastEditedBy = "";
            CreatedBy = "";
            Locked = false;

            _fileFolder = "";
            _fullName = "";

            // Defaults for instruments without temperature control: limits of 5 and 25 with a
            // setpoint of 20, and warning and resume values half a degree inside the limits.
            MinTemperature = 5M;
            MaxTemperature = 25M;
            TemperatureSetpoint = 20M;

            MinTemperatureWarningValue = 5.5M;
            MaxTemperatureWarningValue = 24.5M;
            MinTemperatureResumeValue = 5.5M;
            MaxTemperatureResumeValue = 24.5M;

            // 20 +/- 2 if temperature control needed
            if (Global.Instrument != null && Global.Instrument.Capabilities.RequiresTemperatureControl)
            {
                // Instruments that need temperature control get a narrower 18 to 22 band, with
                // warning and resume values again half a degree inside it.
                MinTemperature = 18M;
                MaxTemperature = 22M;
                MinTemperatureWarningValue = 18.5M;
                MaxTemperatureWarningValue = 21.5M;
                MinTemperatureResumeValue = 18.5M;
                MaxTemperatureResumeValue = 21.5M;
            }

            MinTemperatureAction = ResponseAction.Pause;
            MaxTemperatureAction = ResponseAction.Pause;
            MinTemperatureWarningValueAction = ResponseAction.Pause;
            MaxTemperatureWarningValueAction = ResponseAction.Pause;

            CheckDegasStatus = true;
            CheckMinTemperature = true;
            CheckMaxTemperature = true;
            ResumeWhenSafe = true;
        }
        
        /// <summary>
        /// Loads the file into this instance. If loading returns null, a default method is used
        /// instead, taking the path only when Global.IsValidFilename accepts it. Either way the
        /// result is copied in through InitializeFrom, so a missing or unreadable file still gives
        /// a usable method, named after the path or Untitled.
        /// </summary>
        public XmlMethod(string fullPath)
        {
            XmlMethod method = XmlMethod.CreateFromFile(fullPath);
            if (method == null)
            {
                method = new XmlMethod();
                if (Global.IsValidFilename(fullPath))
                {
                    method.FullName = fullPath;
                }
            }

            InitializeFrom(method);
        }

        /// <summary>
        /// Copies the stored settings from another method into this one; a null source leaves this
        /// instance unchanged. The source must have a non-null Name.
        /// </summary>
        public void InitializeFrom(XmlMethod method)
        {
            if (method == null)
                return;

            // Name is set first because its setter rebuilds _fullName and _fileFolder; the two
            // direct field assignments that follow then restore the source's exact location. A
            // blank name becomes Untitled.
            if (String.IsNullOrEmpty(method.Name.Trim()))
                Name = "Untitled";
            else
                Name = method.Name.Trim();

            _fileFolder = method.FileFolder;
            _fullName = method.FullName;
            CreationNotes = method.CreationNotes;
            RunNotes = method.RunNotes;
            LastRunOn = method.LastRunOn;
            LastEditedOn = method.LastEditedOn;
            LastEditedBy = method.LastEditedBy;
            CreatedBy = method.CreatedBy;
            CreatedOn = method.CreatedOn;
            Locked = method.Locked;
            // The step tree is taken from the source's CloneSteps, not from the source's
            // GroupSteps property.
            GroupSteps = method.CloneSteps();
            MinTemperature = method.MinTemperature;
            MaxTemperature = method.MaxTemperature;
            TemperatureSetpoint = method.TemperatureSetpoint;
            MaxTemperatureWarningValue = method.MaxTemperatureWarningValue;
            MinTemperatureWarningValue = method.MinTemperatureWarningValue;
            MaxTemperatureResumeValue = method.MaxTemperatureResumeValue;
            MinTemperatureResumeValue = method.MinTemperatureResumeValue;
            MaxTemperatureAction = method.MaxTemperatureAction;
            MinTemperatureAction = method.MinTemperatureAction;
            MaxTemperatureWarningValueAction = method.MaxTemperatureWarningValueAction;
            MinTemperatureWarningValueAction = method.MinTemperatureWarningValueAction;
            InstrumentModel = method.InstrumentModel;
            CheckDegasStatus = method.CheckDegasStatus;
            CheckMinTemperature = method.CheckMinTemperature;
            CheckMaxTemperature = method.CheckMaxTemperature;
            ResumeWhenSafe = method.ResumeWhenSafe;
            // Runs last so that the plate name reaches the process steps of the tree assigned
            // above.
            SetPlateFilename(method.PlateFilename);
        }

        /// <summary>
        /// Copy constructor; a null argument is logged and replaced by a default method, so the new
        /// instance is always initialized.
        /// </summary>
        public XmlMethod(XmlMethod method)
        {
            if (method == null)
            {
                Global.Logger.LogError("Method.Method(Method method)", "method argument is null");
                method = new XmlMethod();
            }

            InitializeFrom(method);
        }

        /// <summary>
        /// Builds a method from legacy data. It uses the same defaults as the parameterless
        /// constructor, takes DefaultMethod as the name when the legacy name is empty, and adds one
        /// step group per legacy cell. InstrumentModel stays empty, so CreateFromFile then applies
        /// its temperature defaults to the result.
        /// </summary>
        public XmlMethod(LabViewMethod method)
        {
            if (method == null)
            {
                Global.Logger.LogError("Method.Method(LabViewMethod method)", "method argument is null");
            }

            // Trace methods are compiled only when TRACE is defined, which the #define at the top
            // of the file ensures, so this assertion stays in every build of this file.
            Trace.Assert(method != null);

            // Initialize the method

            _fileFolder = "";
            _fullName = "";

            // Setting Name rebuilds FullName as a path in the root of the method folder, because
            // _fileFolder was emptied just above.
            if (string.IsNullOrEmpty(method.Name))
                Name = "DefaultMethod";
            else
                Name = method.Name;

            _steps.Iterations = 1;

            CreationNotes = "";
            RunNotes = "";
            LastRunOn = DateTime.MinValue;
            LastEditedOn = DateTime.MinValue;
            LastEditedBy = "";
            CreatedBy = "";
            Locked = false;

            MinTemperature = 5M;
            MaxTemperature = 25M;
            TemperatureSetpoint = 20M;

            MinTemperatureWarningValue = 5.5M;
            MaxTemperatureWarningValue = 24.5M;
            MinTemperatureResumeValue = 5.5M;
            MaxTemperatureResumeValue = 24.5M;

            // 20 +/- 2 if temperature control needed
            if (Global.Instrument != null && Global.Instrument.Capabilities.RequiresTemperatureControl)
            {
                MinTemperature = 18M;
                MaxTemperature = 22M;
                MinTemperatureWarningValue = 18.5M;
                MaxTemperatureWarningValue = 21.5M;
                MinTemperatureResumeValue = 18.5M;
                MaxTemperatureResumeValue = 21.5M;
            }

            MinTemperatureAction = ResponseAction.Pause;
            MaxTemperatureAction = ResponseAction.Pause;
            MinTemperatureWarningValueAction = ResponseAction.Pause;
            MaxTemperatureWarningValueAction = ResponseAction.Pause;

            CheckDegasStatus = true;
            CheckMinTemperature = true;
            CheckMaxTemperature = true;
            ResumeWhenSafe = true;

            // Appends the legacy cells to the root group; the legacy data must have a non-null
            // Cells array.
            InsertSampleProcessingSteps(GroupSteps, method);
        }

        /// <summary>
        /// Converts an instrument script into a method. Limits, setpoint, resume values, min and
        /// max actions and flags come from the script, and the warning values and their actions
        /// keep the field defaults. The model comes from the connected instrument when there is
        /// one, and the steps are built from the script's own step list.
        /// </summary>
        public XmlMethod(InstrumentMethod instrumentMethod)
        {
            if (instrumentMethod == null)
            {
                Global.Logger.LogError("Method.Method(InstrumentMethod method)", "method argument is null");
            }
            Trace.Assert(instrumentMethod != null);

            // Initialize the method

            if (String.IsNullOrEmpty(instrumentMethod.Name))
                Name = "DefaultMethod";
            else
                Name = instrumentMethod.Name;

            _fileFolder = "";
            // Places the method in the root of the method folder under its name; nothing is
            // written to disk here.
            _fullName = GetPathFromNameAndFolder(Name, "");

            MinTemperature = (decimal)instrumentMethod.MinTemperature;
            MaxTemperature = (decimal)instrumentMethod.MaxTemperature;
            TemperatureSetpoint = (decimal)instrumentMethod.TemperatureSetpoint;
            MaxTemperatureResumeValue = (decimal)instrumentMethod.MaxTemperatureResumeValue;
            MinTemperatureResumeValue = (decimal)instrumentMethod.MinTemperatureResumeValue;
            MaxTemperatureAction = instrumentMethod.MaxTemperatureAction;
            MinTemperatureAction = instrumentMethod.MinTemperatureAction;
            CheckDegasStatus = instrumentMethod.CheckDegasStatus;
            CheckMinTemperature = instrumentMethod.CheckMinTemperature;
            CheckMaxTemperature = instrumentMethod.CheckMaxTemperature;
            ResumeWhenSafe = instrumentMethod.ResumeWhenSafe;
            // With no instrument connected, InstrumentModel stays empty, which is the value
            // CreateFromFile treats as a file needing temperature defaults.
            if (Global.Instrument != null)
                InstrumentModel = Global.Instrument.InstrumentModel;
            PlateFilename = instrumentMethod.PlateFilename;

            InsertStepsFromScriptContainer(GroupSteps, instrumentMethod);
        }

        /// <summary>
        /// Walks the container's linked list from First through Next and converts each script step
        /// in order. InsertRunStep calls back here for nested containers, so the run step tree
        /// follows the script tree. A null group or container does nothing.
        /// </summary>
        protected void InsertStepsFromScriptContainer( GroupRunStep group, ScriptContainer method)
        {
            if(group == null || method == null)
            {
                return;
            }

            try
            {

                LinkedListNode<ScriptStep> it = method.First;

                while (it != null)
                {
                    ScriptStep step = it.Value;
                    InsertRunStep(group, step);
                    it = it.Next;
                }
            }
            catch (Exception)
            {
                // An exception from any step stops the walk for this container and is logged with
                // its name; run steps already added stay in the group.
                Global.Logger.LogError("Cannot insert steps from script container " + method.Name);
            }
        }

        /// <summary>
        /// Creates one run step for a script step and appends it to the group before filling it in,
        /// so a failure while copying fields leaves a partly filled step in the group.
        /// </summary>
        protected void InsertRunStep( GroupRunStep group, ScriptStep step)
        {
            if (group == null || step == null)
            {
                return;
            }

            try
            {
                // The run step class is chosen from the script step's type string; a null result
                // means there is no matching run step, and the script step is skipped.
                RunStep runStep = InstrumentControl.CreateRunStep(step.Type);

                if (runStep != null)
                {
                    // Links the run step back to the script step it came from.
                    runStep.InstrumentStep = step;
                    group.Steps.Add(runStep);

                    // A nested container is expanded into the new run step's own list, which
                    // requires that run step to be a GroupRunStep; otherwise the cast throws and
                    // the exception is logged below.
                    if (step is ScriptContainer)
                        InsertStepsFromScriptContainer((GroupRunStep) runStep, (ScriptContainer) step);

                    // Type-specific fields are copied by casting both sides, so each run step type
                    // must pair with the script class used in its case: Group with CountingLoop,
                    // Delay with Delay, MessagePrompt with Prompt, and Treatment with
                    // TreatmentStep. Process steps copy themselves through CopyTo, and any other
                    // type keeps only the linked script step.
                    switch (runStep.Type)
                    {
                        case RunStep.RunStepType.Group:
                        {
                            var innerStep = (CountingLoop)step;
                            var innerRunStep = (GroupRunStep)runStep;
                            innerRunStep.Iterations = (int)innerStep.Iterations;
                            break;
                        }
                        case RunStep.RunStepType.Delay:
                        {
                            var innerStep = (Delay)step;
                            var innerRunStep = (DelayRunStep)runStep;
                            innerRunStep.Duration = (int)innerStep.Duration;
                            break;
                        }
                        case RunStep.RunStepType.MessagePrompt:
                        {
                            var innerStep = (Prompt)step;
                            var innerRunStep = (MessagePromptRunStep)runStep;
                            innerRunStep.Message = innerStep.Content;
                            break;
                        }
                        case RunStep.RunStepType.Treatment:
                        {
                            var innerStep = (TreatmentStep)step;
                            var innerRunStep = (TreatmentRunStep)runStep;
                            innerRunStep.Duration = (int)innerStep.Duration;
                            innerRunStep.CyclesPerBurst = (int)innerStep.CyclesPerBurst;
                            innerRunStep.DutyFactor = (decimal)innerStep.DutyFactor;
                            innerRunStep.Intensity = (decimal)innerStep.Intensity;
                            break;
                        }
                        case RunStep.RunStepType.Process:
                        {
                            step.CopyTo(runStep);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged as information and caught here, so the caller's loop goes on
                // with the sibling steps.
                Global.Logger.LogInfo("Creation of the RunStep object from ScriptStep object failed: " + e.Message);
            }
        }

        /// <summary>
        /// Turns each non-null legacy cell into a SampleProcessingStep group that holds one
        /// Treatment step, whose intensity, cycles, duration and duty come from the cell, appending
        /// the groups in cell order. A cell is skipped when either the run step or its script step
        /// cannot be created, or when group is null.
        /// </summary>
        public void InsertSampleProcessingSteps(GroupRunStep group, LabViewMethod lvMethod)
        {
            if (lvMethod == null)
                return;

            if (lvMethod.Cells.Length > 0)
            {
                for (int i = 0; i < lvMethod.Cells.Length; i++)
                {
                    var cell = lvMethod.Cells[i];
                    if (cell != null)
                    {
                        RunStep step = InstrumentControl.CreateRunStep("SampleProcessingStep");
                        if(step != null)
                            step.InstrumentStep = ScriptFactory.Create("SampleProcessingStep", cell);

                        if (step != null && group != null && step.InstrumentStep != null)
                        {
                            // The SampleProcessingStep run step must be a GroupRunStep for the
                            // cast below, because the treatment becomes its only child.
                            var treatStep = (TreatmentRunStep)InstrumentControl.CreateRunStep("Treatment");
                            treatStep.Intensity = Convert.ToDecimal(cell.Intensity);
                            treatStep.CyclesPerBurst = Convert.ToInt32(cell.Cycles);
                            treatStep.Duration = Convert.ToInt32(cell.Time);
                            treatStep.DutyFactor = Convert.ToDecimal(cell.Duty);
                            var sampleGroup = (GroupRunStep)step;
                            sampleGroup.Steps.Add(treatStep);
                            group.Steps.Add(step);
                        }
                    }
                }
            }
        }

        // Member Functions
        public void Clear()
        {
            // Empties the root group's steps; settings, name and path are kept.
            _steps.Clear();
        }

        /// <summary>
        /// Builds a copy with the parameterless constructor and then runs the initializer's setters
        /// in the listed order. Name is set before FileFolder and each setter rebuilds FullName, so
        /// the copy's path comes from its name and folder. Example: Name Foo and then FileFolder A
        /// give the method folder followed by \A\Foo and the extension. A null source returns null.
        /// </summary>
        public static XmlMethod Clone(XmlMethod method)
        {
            if (method == null)
                return null;

            XmlMethod clone = new XmlMethod 
            {
                Name = method.Name,
                FileFolder = method.FileFolder,
                CreationNotes = method.CreationNotes,
                RunNotes = method.RunNotes,
                MinTemperature = method.MinTemperature,
                MaxTemperature = method.MaxTemperature,
                TemperatureSetpoint = method.TemperatureSetpoint,
                LastRunOn = method.LastRunOn,
                LastEditedOn = method.LastEditedOn,
                LastEditedBy = method.LastEditedBy,
                CreatedBy = method.CreatedBy,
                CreatedOn = method.CreatedOn,
                Locked = method.Locked,
                GroupSteps = method.CloneSteps(),
                MaxTemperatureWarningValue = method.MaxTemperatureWarningValue,
                MinTemperatureWarningValue = method.MinTemperatureWarningValue,
                MaxTemperatureResumeValue = method.MaxTemperatureResumeValue,
                MinTemperatureResumeValue = method.MinTemperatureResumeValue,
                MaxTemperatureWarningValueAction = method.MaxTemperatureWarningValueAction,
                MinTemperatureWarningValueAction = method.MinTemperatureWarningValueAction,
                CheckMaxTemperature = method.CheckMaxTemperature,
                CheckMinTemperature = method.CheckMinTemperature,
                CheckDegasStatus = method.CheckDegasStatus,
                ResumeWhenSafe = method.ResumeWhenSafe,
                InstrumentModel = method.InstrumentModel,
                PlateFilename = method.PlateFilename
            };
            return clone;
        }

        /// <summary>
        /// Reads a method file in either format. Returns null when the file is missing, unreadable
        /// or malformed, or when its root element is not recognized; failures are logged, but an
        /// unrecognized root is not.
        /// </summary>
        public static XmlMethod CreateFromFile(FileInfo info)
        {
            if (info == null)
                return null;

            XmlMethod method = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                // Setting XmlResolver to null stops the document from fetching external resources
                // such as DTDs or entities while it loads.
                doc.XmlResolver = null;

                string name = GetNameFromPath(info.FullName);
                string fileRoot = GetFolderFromPath(info.FullName);
                string folder = fileRoot.Trim();
                if (!String.IsNullOrEmpty(folder))
                    folder += Path.DirectorySeparatorChar;


                doc.Load(info.FullName);

                // The loaded document's text goes through FixXml and is parsed again by an
                // XmlReader, which is what the serializers read from.
                string textFormat = FixXml(doc.InnerXml);

                // Load Method from XML
                using (XmlReader xr = XmlReader.Create(new StringReader(textFormat)))
                {
                    // MoveToContent skips the declaration and any leading whitespace or comments,
                    // so Name then holds the root element's name, which selects the format.
                    xr.MoveToContent();
                    // A Method root is the native format and is read by the shared serializer.
                    if (xr.Name == "Method")
                    {
                        // Parse the protocol XML
                        method = (XmlMethod)(XmlSerializer.Deserialize(xr));
                    }
                    else if (xr.Name == "LVData")
                    {
                        // lv Method
                        if(_lvSerializer == null)
                        {
                            // The legacy serializer is built once, on first need, and gets the
                            // same no-op handlers.
                            _lvSerializer = new XmlSerializer(typeof(LVDataRootType));
                            _lvSerializer.UnknownNode += XmlSerializer_UnknownNode;
                            _lvSerializer.UnknownElement += XmlSerializer_UnknownElement;
                            _lvSerializer.UnknownAttribute += XmlSerializer_UnknownAttribute;
                            _lvSerializer.UnreferencedObject += XmlSerializer_UnreferencedObject;
                        }
                        LVDataRootType LVData = (LVDataRootType) _lvSerializer.Deserialize(xr);
                        if (LVData != null)
                        {
                            LabViewMethod lvMeth = new LabViewMethod(LVData);
                            // Only a legacy method that reports IsLoaded is converted; its raw and
                            // formatted XML text are attached before the conversion constructor
                            // runs.
                            if (lvMeth.IsLoaded)
                            {
                                lvMeth.Text = doc.InnerXml;
                                lvMeth.FormattedText = Global.GetFormattedText(doc);
                                method = new XmlMethod(lvMeth);
                            }
                        }
                    }
                    xr.Close();
                }

                if (method != null)
                {
                    // An empty InstrumentModel marks a file saved without that element, including
                    // every converted legacy file. For these files the setpoint is moved to
                    // GetTemperatureSetpoint when it lies within 1 degree of either limit, and the
                    // alarm settings are rebuilt from the limits.
                    if (String.IsNullOrEmpty(method.InstrumentModel))
                    {
                        // Initialize max/min warning temperature and resume temperature to "default" values.
                        if (method.TemperatureSetpoint > (method.MaxTemperature - 1.0M) ||
                            method.TemperatureSetpoint < (method.MinTemperature + 1.0M))
                            method.TemperatureSetpoint =
                                (decimal)GetTemperatureSetpoint((double)method.MinTemperature, (double)method.MaxTemperature);
                        method.MaxTemperatureAction = ResponseAction.Pause;
                        method.MinTemperatureAction = ResponseAction.Pause;
                        // Resume and warning values are placed half a degree inside the limits.
                        // Example: limits of 18 and 22 give 21.5 and 18.5; a stored setpoint of
                        // 21.5 is above 22 minus 1, so it becomes GetTemperatureSetpoint(18, 22),
                        // which is 20.
                        method.MaxTemperatureResumeValue = method.MaxTemperature - 0.5M;
                        method.MinTemperatureResumeValue = method.MinTemperature + 0.5M;
                        method.MaxTemperatureWarningValue = method.MaxTemperatureResumeValue;
                        method.MinTemperatureWarningValue = method.MinTemperatureResumeValue;
                        method.CheckMaxTemperature = true;
                        method.CheckMinTemperature = true;
                        method.CheckDegasStatus = true;
                        method.ResumeWhenSafe = true;
                    }

                    // The file's own location overrides any FullName or Name stored inside it, so
                    // a moved or renamed file loads with its current path.
                    method.FullName = info.FullName;

                    // Deprecated response actions are fixed here:
                    if (method.MaxTemperatureAction == ResponseAction.CompletePause)
                        method.MaxTemperatureAction = ResponseAction.Pause;
                    else if (method.MaxTemperatureAction == ResponseAction.CompleteAbort)
                        method.MaxTemperatureAction = ResponseAction.Abort;

                    // Only the hard limit actions are remapped here; the warning value actions are
                    // kept as read.
                    if (method.MinTemperatureAction == ResponseAction.CompletePause)
                        method.MinTemperatureAction = ResponseAction.Pause;
                    else if (method.MinTemperatureAction == ResponseAction.CompleteAbort)
                        method.MinTemperatureAction = ResponseAction.Abort;
                }
            }
            catch (Exception e)
            {
                // An exception after deserialization still returns the partly processed method,
                // while an exception before it returns null.
                string msg = string.Format("Failed to create method from file {0}: {1}", info.FullName, e.Message);
                Global.Logger.LogError(msg);
            }
            return method;
        }

        /// <summary>
        /// The four serializer event handlers do nothing, so unknown nodes, elements and
        /// attributes, and unreferenced objects, are passed over and deserialization carries on.
        /// </summary>
        private static void XmlSerializer_UnreferencedObject(object sender, UnreferencedObjectEventArgs e)
        {
        }

        private static void XmlSerializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
        }

        private static void XmlSerializer_UnknownElement(object sender, XmlElementEventArgs e)
        {
        }

        private static void XmlSerializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
        }

        /// <summary>
        /// Returns null, with no log entry, for a null, empty or invalid path before any loading.
        /// </summary>
        public static XmlMethod CreateFromFile(string fullPath)
        {
            if (String.IsNullOrEmpty(fullPath) || !Global.IsValidFilename(fullPath))
                return null;

            return CreateFromFile(new FileInfo(fullPath));
        }

        /// <summary>
        /// Identical to CreateFromFile and performs a full load.
        /// </summary>
        public static XmlMethod PreloadFromFile(FileInfo info)
        {
            return CreateFromFile(info);
        }

        /// <summary>
        /// Returns the text unchanged; CreateFromFile passes every file's XML through it before
        /// deserializing.
        /// </summary>
        public static string FixXml(string xml)
        {
            return xml;
        }

        /// <summary>
        /// Setting Name rebuilds FullName from the new name and the current folder, and the
        /// FullName setter then derives _name and _fileFolder again from that path. Example: with
        /// an empty folder, setting Name to A\Foo stores Foo as the name and A as the folder. The
        /// Name attribute read from XML goes through the same path.
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                FullName = GetPathFromNameAndFolder(_name, _fileFolder);
            }
        }

        /// <summary>
        /// Lowercased key made of folder and name, for comparing methods without regard to case.
        /// </summary>
        public string UniqueName
        {
            get
            {
                return GetUniqueName(Name, _fileFolder);
            }
        }

        public static string GetUniqueName(string methodName)
        {
            return GetUniqueName(methodName, "");
        }

        /// <summary>
        /// Returns null for an empty name, the lowercased name alone when there is no subfolder, or
        /// subfolder\name in lowercase. Example: Foo in Sub gives sub\foo.
        /// </summary>
        public static string GetUniqueName(string methodName, string subfolder)
        {
            if (String.IsNullOrEmpty(methodName))
                return null;

            else if (String.IsNullOrEmpty(subfolder))
                return methodName.ToLower();
            else
                return String.Format(@"{0}\{1}", subfolder.ToLower(), methodName.ToLower());
        }

        [XmlAttribute(AttributeName = "CreationNotes")]
        public string CreationNotes
        {
            get
            {
                return _creationNotes;
            }
            set
            {
                _creationNotes = value;
            }
        }

        [XmlAttribute(AttributeName = "TemperatureSetpoint")]
        public decimal TemperatureSetpoint
        {
            get
            {
                return _temperatureSetpoint;
            }
            set
            {
                _temperatureSetpoint = value;
            }
        }

        /// <summary>
        /// MinTemperature and MinimumTemperature read and write the same field; only
        /// MinimumTemperature is stored in the XML, under that attribute name.
        /// </summary>
        [XmlIgnore]
        public decimal MinTemperature
        {
            get
            {
                return _temperatureMin;
            }
            set
            {
                _temperatureMin = value;
            }
        }

        [XmlAttribute(AttributeName = "MinimumTemperature")]
        public decimal MinimumTemperature
        {
            get
            {
                return _temperatureMin;
            }
            set
            {
                _temperatureMin = value;
            }
        }

        [XmlAttribute(AttributeName = "MinTemperatureAction")]
        public ResponseAction MinTemperatureAction
        {
            get
            {
                return _tempMinAction;
            }
            set
            {
                _tempMinAction = value;
            }
        }

        [XmlAttribute(AttributeName = "MinTemperatureWarningValue")]
        public decimal MinTemperatureWarningValue
        {
            get
            {
                return _temperatureMinWarning;
            }
            set
            {
                _temperatureMinWarning = value;
            }
        }

        [XmlAttribute(AttributeName = "MinTemperatureWarningValueAction")]
        public ResponseAction MinTemperatureWarningValueAction
        {
            get
            {
                return _tempMinWAction;
            }
            set
            {
                _tempMinWAction = value;
            }
        }

        [XmlAttribute(AttributeName = "MinTemperatureResumeValue")]
        public decimal MinTemperatureResumeValue
        {
            get
            {
                return _temperatureMinResume;
            }
            set
            {
                _temperatureMinResume = value;
            }
        }

        /// <summary>
        /// MaxTemperature and MaximumTemperature share one field; only MaximumTemperature is stored
        /// in the XML.
        /// </summary>
        [XmlIgnore]
        public decimal MaxTemperature
        {
            get
            {
                return _temperatureMax;
            }
            set
            {
                _temperatureMax = value;
            }
        }

        [XmlAttribute(AttributeName = "MaximumTemperature")]
        public decimal MaximumTemperature
        {
            get
            {
                return _temperatureMax;
            }
            set
            {
                _temperatureMax = value;
            }
        }

        [XmlAttribute(AttributeName = "MaxTemperatureAction")]
        public ResponseAction MaxTemperatureAction
        {
            get
            {
                return _tempMaxAction;
            }
            set
            {
                _tempMaxAction = value;
            }
        }

        [XmlAttribute(AttributeName = "MaxTemperatureWarningValue")]
        public decimal MaxTemperatureWarningValue
        {
            get
            {
                return _temperatureMaxWarning;
            }
            set
            {
                _temperatureMaxWarning = value;
            }
        }

        /// <summary>
        /// The attribute name given here is the exact text that files are read from and written
        /// with, so existing files depend on it staying as written.
        /// </summary>
        [XmlAttribute(AttributeName = "MaxTemperatureWarningValueActon")]
        public ResponseAction MaxTemperatureWarningValueAction
        {
            get
            {
                return _tempMaxWAction;
            }
            set
            {
                _tempMaxWAction = value;
            }
        }

        [XmlAttribute(AttributeName = "MaxTemperatureResumeValue")]
        public decimal MaxTemperatureResumeValue
        {
            get
            {
                return _temperatureMaxResume;
            }
            set
            {
                _temperatureMaxResume = value;
            }
        }

        [XmlAttribute(AttributeName = "CheckMinTemperature")]
        public bool CheckMinTemperature { get => _checkMinTemp; set => _checkMinTemp = value; }

        [XmlAttribute(AttributeName = "CheckMaxTemperature")]
        public bool CheckMaxTemperature { get => _checkMaxTemp; set => _checkMaxTemp = value; }

        [XmlAttribute(AttributeName = "ResumeWhenSafe")]
        public bool ResumeWhenSafe { get => _resumeWhenSafe; set => _resumeWhenSafe = value; }

        [XmlAttribute(AttributeName = "CheckDegasStatus")]
        public bool CheckDegasStatus { get => _checkDegasStatus; set => _checkDegasStatus = value; }

        [XmlAttribute(AttributeName = "CreatedBy")]
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                _createdBy = value;
            }
        }

        [XmlAttribute(AttributeName = "CreatedOn")]
        public DateTime CreatedOn
        {
            get
            {
                return _createdOn;
            }
            set
            {
                _createdOn = value;
            }
        }

        [XmlAttribute(AttributeName = "LastRunOn")]
        public DateTime LastRunOn
        {
            get
            {
                return _lastRunOn;
            }
            set
            {
                _lastRunOn = value;
            }
        }

        [XmlAttribute(AttributeName = "LastEditedOn")]
        public DateTime LastEditedOn
        {
            get
            {
                return _lastEditedOn;
            }
            set
            {
                _lastEditedOn = value;
            }
        }

        [XmlAttribute(AttributeName = "LastEditedBy")]
        public string LastEditedBy
        {
            get
            {
                return _lastEditedBy;
            }
            set
            {
                _lastEditedBy = value;
            }
        }

        [XmlAttribute(AttributeName = "Locked")]
        public bool Locked
        {
            get
            {
                return _locked;
            }
            set
            {
                _locked = value;
            }
        }

        [XmlAttribute(AttributeName = "RunNotes")]
        public string RunNotes
        {
            get
            {
                return _runNotes;
            }
            set
            {
                _runNotes = value;
            }
        }

        /// <summary>
        /// Exposes the root group's list as the Steps element, with one Step item per entry. The
        /// setter keeps the existing list object when there is one, clearing it and passing the new
        /// list to its Add; the new list is adopted only when no list exists.
        /// </summary>
        [XmlArray(ElementName = "Steps")]
        [XmlArrayItem(ElementName = "Step")]
        public RunStepList Steps
        {
            get
            {
                return _steps.Steps;
            }
            set
            {
                if (_steps.Steps != null)
                {
                    _steps.Steps.Clear();
                    _steps.Steps.Add(value);
                }
                else
                    _steps.Steps = value;
            }
        }

        /// <summary>
        /// The root group itself, used for cloning, comparison and step navigation; replacing it
        /// swaps the whole tree, including its Iterations.
        /// </summary>
        public GroupRunStep GroupSteps
        {
            get
            {
                return _steps;
            }
            set
            {
                _steps = value;
            }
        }

        /// <summary>
        /// Not stored in the XML; on load the folder is derived again from FullName. Setting it
        /// rebuilds FullName from the current name and the new folder.
        /// </summary>
        [XmlIgnore]
        public string FileFolder
        {
            get
            {
                return _fileFolder;
            }
            set
            {
                _fileFolder = value;
                FullName = GetPathFromNameAndFolder(_name, _fileFolder);
            }
        }

        // other methods

        public int GetTotalDurationSeconds()
        {
            // The total is recomputed before it is read, so edits made since the last call are
            // included.
            _steps.UpdateTotalDuration();
            return _steps.TotalDuration;
        }

        /// <summary>
        /// The search is done by the root group using the step's id string.
        /// </summary>
        public RunStep FindStep(string guiid)
        {
            return _steps.FindStep(guiid);
        }

        public RunStep GetFirstStep()
        {
            // Returns the first top-level step, or null when the list itself is null; a non-null
            // list must hold at least one step.
            if (_steps.Steps != null)
                return _steps.Steps[0];
            else
                return null;
        }

        public RunStep GetNextStep(RunStep currentStep)
        {
            int loop = 1;

            // A group step is passed on with its Iterations as the loop count and any other step
            // with 1, and the root group works out the next step from that. currentStep must not
            // be null.
            if (currentStep.Type == RunStep.RunStepType.Group)
                loop = ((GroupRunStep)currentStep).Iterations;

            return GetNextStep(currentStep, loop);
        }

        public RunStep GetNextStep(RunStep currentStep, int currentLoop)
        {
            return _steps.GetNextStep(currentStep, currentLoop);
        }
        
        /// <summary>
        /// The Guid form starts from loop 1.
        /// </summary>
        public RunStep GetNextStep(Guid guiid)
        {
            return GetNextStep(guiid, 1);
        }

        public RunStep GetNextStep(Guid guiid, int currentLoop)
        {
            return _steps.GetNextStep(guiid, currentLoop);
        }

        public RunStep GetFirstGroupStep(GroupRunStep group)
        {
            return _steps.GetFirstGroupStep(group);
        }

        public RunStep GetNextGroupStep(GroupRunStep group, RunStep currentStep)
        {
            return _steps.GetNextGroupStep(group, currentStep);
        }

        /// <summary>
        /// Builds a one-line summary of the form (Last Run On: ...; Created On: ...), each date
        /// written as MM/dd/yy, a dash and the short time. A LastRunOn of DateTime.MinValue prints
        /// Never, and the date separator and time format follow the current culture.
        /// </summary>
        public string GetPropertiesString()
        {
            string returnValue = string.Empty;

            returnValue += "(";
            returnValue += "Last Run On: ";
            if (LastRunOn.CompareTo(DateTime.MinValue) == 0)
                returnValue += "Never";
            else
                returnValue += LastRunOn.ToString("MM/dd/yy") + " - " + LastRunOn.ToShortTimeString();

            returnValue += "; ";
            returnValue += "Created On: ";
            returnValue += CreatedOn.ToString("MM/dd/yy") + " - " + CreatedOn.ToShortTimeString();
            returnValue += ")";

            return returnValue;
        }

        /// <summary>
        /// Saves the whole method to the given path and returns true on success; a null or empty
        /// path returns false without touching Error. On failure the message is kept in Error and
        /// logged.
        /// </summary>
        public bool WriteToFile(string filepath)
        {
            if (String.IsNullOrEmpty(filepath))
                return false;

            try
            {
                // Initialize the error string to empty string. It will get filled if file could not be written
                _error = String.Empty;

                // For models whose name starts with E or LE, the plate name is pushed onto all
                // process steps before saving, so the stored steps carry the method's plate.
                if (_instrumentModel.IndexOf("E") == 0 || _instrumentModel.IndexOf("LE") == 0)
                    SetPlateFilename(_plateFilename);

                // Every save stamps the running application's product name and version into the
                // file.
                ApplicationName = System.Windows.Forms.Application.ProductName;
                ApplicationVersion = System.Windows.Forms.Application.ProductVersion;
                // Serialized with the same extra types used for loading, so every step type in the
                // tree must be listed in possibleXMLTypes.
                XmlUtils.SerializeToFile(this, filepath, possibleXMLTypes);
            }
            catch (Exception e)
            {
                _error = String.Format("Failed to write method data to file {0}: {1}", filepath, e.Message);
                Global.Logger.LogError(_error);
            }

            return (_error == String.Empty);
        }

        /// <summary>
        /// Saves to the method's current FullName; a method without a path returns false.
        /// </summary>
        public bool WriteToFile()
        {
            return WriteToFile(_fullName);
        }

        /// <summary>
        /// Clones the root group and casts the result back to GroupRunStep; InitializeFrom and
        /// Clone take their step trees from here.
        /// </summary>
        public GroupRunStep CloneSteps()
        {
            RunStep clone = _steps.Clone();
            return (GroupRunStep)clone;
        }

        // Overrides

        public override bool Equals(object o)
        {
            if (o == null ||            // If the reference is null, it could not be an instance of the same class or any subclass                                    
                o.GetType() != GetType())   // While the above statement is sufficient in itself, but long-hand format is used for clarity. 
            {
                // They are not of the same runtime type
                return false;
            }

            XmlMethod obj = o as XmlMethod;

            // Equality covers the name, creator, creation, run and edit dates, limits, setpoint,
            // resume values, min and max actions, flags, creation notes, lock state and the step
            // tree. Warning values and their actions, run notes, plate name, model and FullName do
            // not take part, and GroupSteps.Equals decides how steps compare.
            if (Name.Equals(obj.Name) &&
                CreatedBy.Equals(obj.CreatedBy) &&
                CreatedOn.Equals(obj.CreatedOn) &&
                MinTemperature.Equals(obj.MinTemperature) &&
                MaxTemperature.Equals(obj.MaxTemperature) &&
                TemperatureSetpoint.Equals(obj.TemperatureSetpoint) &&
                MinTemperatureResumeValue.Equals(obj.MinTemperatureResumeValue) &&
                MaxTemperatureResumeValue.Equals(obj.MaxTemperatureResumeValue) &&
                MaxTemperatureAction.Equals(obj.MaxTemperatureAction) &&
                MinTemperatureAction.Equals(obj.MinTemperatureAction) &&
                ResumeWhenSafe.Equals(obj.ResumeWhenSafe) &&
                CheckMaxTemperature.Equals(obj.CheckMaxTemperature) &&
                CheckMinTemperature.Equals(obj.CheckMinTemperature) &&
                CheckDegasStatus.Equals(obj.CheckDegasStatus) &&
                LastRunOn.Equals(obj.LastRunOn) &&
                LastEditedOn.Equals(obj.LastEditedOn) &&
                CreationNotes.Equals(obj.CreationNotes) &&
                Locked.Equals(obj.Locked) &&
                GroupSteps.Equals(obj.GroupSteps))
            {
                return true; 
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the same fields as Equals one at a time with an early false, plus the plate name;
        /// a null argument returns false. The plate name uses CompareTo, which is a
        /// culture-sensitive string comparison.
        /// </summary>
        public bool IsTheSame(XmlMethod other)
        {
            if (other == null)
                return false;

            if (!Name.Equals(other.Name))
                return false;
            if (!CreatedBy.Equals(other.CreatedBy))
                return false;
            if (!CreatedOn.Equals(other.CreatedOn))
                return false;
            if (!MinTemperature.Equals(other.MinTemperature))
                return false;
            if (!MaxTemperature.Equals(other.MaxTemperature))
                return false;
            if (!TemperatureSetpoint.Equals(other.TemperatureSetpoint))
                return false;
            if (!MinTemperatureResumeValue.Equals(other.MinTemperatureResumeValue))
                return false;
            if (!MaxTemperatureResumeValue.Equals(other.MaxTemperatureResumeValue))
                return false;
            if (!MaxTemperatureAction.Equals(other.MaxTemperatureAction))
                return false;
            if (!MinTemperatureAction.Equals(other.MinTemperatureAction))
                return false;
            if (!ResumeWhenSafe.Equals(other.ResumeWhenSafe))
                return false;
            if (!CheckMaxTemperature.Equals(other.CheckMaxTemperature))
                return false;
            if (!CheckMinTemperature.Equals(other.CheckMinTemperature))
                return false;
            if (!CheckDegasStatus.Equals(other.CheckDegasStatus))
                return false;
            if (!LastRunOn.Equals(other.LastRunOn))
                return false;
            if (!LastEditedOn.Equals(other.LastEditedOn))
                return false;
            if (!CreationNotes.Equals(other.CreationNotes))
                return false;
            if (!Locked.Equals(other.Locked))
                return false;
            if (!GroupSteps.Equals(other.GroupSteps))
                return false;
            if (PlateFilename.CompareTo(other.PlateFilename) != 0)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Sums the hash codes of exactly the fields Equals compares, so methods that are Equal
            // hash alike as long as GroupSteps hashes consistently with its own Equals; the sum
            // wraps on overflow in the default unchecked context.
            return Name.GetHashCode() +
                CreatedBy.GetHashCode() +
                CreatedOn.GetHashCode() +
                MinTemperature.GetHashCode() +
                MaxTemperature.GetHashCode() +
                TemperatureSetpoint.GetHashCode() +
                MinTemperatureResumeValue.GetHashCode() +
                MaxTemperatureResumeValue.GetHashCode() +
                MaxTemperatureAction.GetHashCode() +
                MinTemperatureAction.GetHashCode() +
                ResumeWhenSafe.GetHashCode() +
                CheckMaxTemperature.GetHashCode() +
                CheckMinTemperature.GetHashCode() +
                CheckDegasStatus.GetHashCode() +
                LastRunOn.GetHashCode() +
                LastEditedOn.GetHashCode() +
                CreationNotes.GetHashCode() +
                Locked.GetHashCode() +
                GroupSteps.GetHashCode();
        }

        /// <summary>
        /// Message of the last failed WriteToFile; it is empty after a successful write.
        /// </summary>
        [XmlIgnore]
        public string Error { get { return _error; } }

        /// <summary>
        /// Returns 20 whenever 20 lies strictly between the limits, and the midpoint otherwise.
        /// Examples: 5 and 25 give 20; 20 and 30 give 25, because 20 is not below 20; 30 and 40
        /// give 35.
        /// </summary>
        public static double GetTemperatureSetpoint(double minTemp, double maxTemp)
        {
            if (minTemp < 20.0 && maxTemp > 20.0)
                return 20;

            return minTemp + (maxTemp - minTemp)/2.0;
        }

        /// <summary>
        /// Finds the first numbered Untitled name that has no matching .pro file in the method
        /// folder. suffix starts at 1, so a number is always appended: with Untitled1 and Untitled2
        /// present, the result is Untitled3. A missing folder, or 100000 taken names, falls back to
        /// plain Untitled.
        /// </summary>
        public static string CreateNewMethodName()
        {
            string name = "Untitled";

            string folder = SystemSettings.Only.MethodFilesFolder;
            if (Directory.Exists(folder))
            {
                DirectoryInfo dir = new DirectoryInfo(folder);
                FileInfo[] infos = dir.GetFiles("*" + SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION);

                int suffix = 1;
                int counter = 100000;

                while (counter > 0)
                {
                    string name2 = name;

                    if (suffix > 0)
                        name2 += suffix.ToString();

                    string fullPath = folder + Path.DirectorySeparatorChar + name2 + ".pro";

                    if (!File.Exists(fullPath))
                        return name + suffix.ToString();

                    suffix++;
                    counter--;
                }
            }

            return name;
        }
    }
}
