namespace TalvoTor
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using ScriptEngine;
    using WelriNia;
    using Utilities;
    using TalvoTor.Properties;


    /// <summary>
    /// This is the the process step that runs the treatment over multiple 
    /// samples.
    /// </summary>
    public class SampleProcessingStep : ScriptContainer, TaldarixInitializer
    {
        #region Data Members

        /// <summary>
        /// Events call these methods when the current sample changes 
        /// </summary>
        public event StringDelegate CurrentSampleEvent;

        /// <summary>
        /// Keeps track of the tab page.
        /// </summary>
        static protected TabPage SampleProcessingStepEditPage = null;

        /// <summary>
        /// Tells if the step is running.
        /// </summary>
        protected bool _running;

        /// <summary>
        /// The XY dither speed.
        /// </summary>
        protected double _ditherXYSpeed;

        /// <summary>
        /// The Z dither speed.
        /// </summary>
        protected double _ditherZSpeed;

        /// <summary>
        /// The dither time that is left, in seconds.
        /// </summary>
        protected double _ditherTimeRemaining;

        /// <summary>
        /// The time the last dither was started.
        /// </summary>
        protected DateTime _ditherStartTime;

        //  Plate Definition variables
        /// <summary>
        ///  A list of Samples (wells) to be visiting
        /// </summary>
        public List<string> SampleList = null;

        /// <summary>
        /// The currently used plate.
        /// </summary>
        protected TransducerPlateDefinition _plateDefinition = null;
        
        /// <summary>
        /// The list of available plates.
        /// </summary>
        protected PlateCollection _plateList = null;

        /// <summary>
        /// The name of the loaded plate.
        /// </summary>
        protected string _plateName = "";
        
        /// <summary>
        /// The name of the first sample (well).
        /// </summary>
        protected string _strtWell = "a1";
        
        /// <summary>
        /// The name of the last sample (well).
        /// </summary>
        protected string _stopWell = "a1";
        
        /// <summary>
        /// The row of the first sample (well).
        /// </summary>
        protected int _strtRow = 0;
        
        /// <summary>
        /// The column of the first sample (well).
        /// </summary>
        protected int _strtCol = 0;
        /// <summary>
        /// The row of the last sample (well).
        /// </summary>
        protected int _stopRow = 0;
        /// <summary>
        /// The column of the last sample (well).
        /// </summary>
        protected int _stopCol = 0;
        /// <summary>
        /// The traversal pattern to get from one well to the next.
        /// </summary>
        protected TraversalMode _mode = TraversalMode.RasterTraversal;

        //  Motion variables

        /// <summary>
        /// The motion controller to use to move the plate.
        /// </summary>
        protected MotionController _theMotionController = null;

        /// <summary>
        /// The instrument control that this is associated with.
        /// </summary>
        protected InstrumentControl _theInstrumentControl = null;

        /// <summary>
        /// The transducer type that is selected.
        /// </summary>
        protected TransducerTypeEnum _transducerType = TransducerTypeEnum.cup_horn;

        //  Treatment Variables
        // Use these variables to dither the transducer over a sample.  This can
        // happen when a single sample (well) is processed.  It is not relevante
        // if a block of samples  (wells) is processed.
        /// <summary>
        /// The elapsed time that the transducer has been dithered.
        /// </summary>
        protected TimeSpan _ditherElapsed = new TimeSpan(0);
        /// <summary>
        ///  Count of number of active dithering commands (XY or Z or both)
        /// </summary>
        protected int _ditherActive = 0;
        /// <summary>
        ///  Tells if the dithering is paused or not.
        /// </summary>
        protected bool _ditherPaused = false;
        /// <summary>
        /// The current goal position.
        /// </summary>
        protected MotionPoint _currentGoal = null;
        /// <summary>
        /// Tells if the motion controller is in motion or not.
        /// </summary>
        protected bool _inMotion = false;
        /// <summary>
        /// Tells if the first or last well has changed.
        /// </summary>
        protected bool _numWellsChanged = true;
        /// <summary>
        /// Tells if the motion is paused or not.
        /// </summary>
        protected bool _motionPaused = false;
        /// <summary>
        /// Tells if the sample list should be built from the first and last wells.
        /// </summary>
        protected bool _shouldBuildSamplesList = true;
        #endregion

        /// <summary>
        /// A constructor.
        /// </summary>
        public SampleProcessingStep()
            : base("SampleProcessingStep")
        {
            Init();
        }

        /// <summary>
        /// A constructor.
        /// </summary>
        /// <param name="name">The step name.  This can differ from the "type" in some cases.</param>
        public SampleProcessingStep(string name)
            : base(name)
        {
            Init();
        }

        /// <summary>
        /// A constructor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="theControl"></param>
        public SampleProcessingStep(string name, InstrumentControl theControl)
            : base(name)
        {
            Init();
            // InstrumentControl is the master variable.  It calls MotionControl
            // and TransducerType setters in the private.
            InstrumentControl = theControl;
        }

        /// <summary>
        /// A constructor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="plateName"></param>
        public SampleProcessingStep(string name, string plateName)
            : base(name)
        {
            Init();
            _plateName = plateName;
        }

        /// <summary>
        /// An obsolete copy constructor.
        /// </summary>
        /// <param name="theStep"></param>
        public SampleProcessingStep(SampleProcessingStep theStep)
            : base(theStep.Type)
        {
            Init();
            CopyFrom(theStep);
        }

        public SampleProcessingStep(InstrumentControl theInstrument)
            : base("SampleProcessingStep")
        {
            Init();
            InstrumentControl = theInstrument;
        }

        /// <summary>
        /// The constructor that makes SampleProcessing from a LabViewCell.
        /// </summary>
        /// <param name="lvMethod">The full method so we can trace local variables.</param>
        /// <param name="lvCell">The specific method.</param>
        public SampleProcessingStep(LabViewMethod lvMethod, LabViewCell lvCell)
        {
            if (lvMethod == null || lvCell == null) return;
            Init();
            this.PlateName = Path.GetFileNameWithoutExtension(lvMethod.WellPlate);
            this.FirstWell = lvCell.Col + lvCell.Row;  // e.g. "a3"
            this.LastWell = this.FirstWell;

            this.DitherXOffset = lvCell.XYDRad;
            this.DitherXYDwell = lvCell.XYDDwell;
            this.DitherXYSpeed = lvCell.XYDVel;
            this.DitherYOffset = lvCell.XYDRad;
            this.DitherZDwell = lvCell.ZDDwell;
            this.DitherZOffset = lvCell.ZDAmpl;
            this.DitherZSpeed = lvCell.ZDVel;

            this.ZOffset = lvCell.ZOffset;

            // Create the underlying treatment step from the LabViewCell directly.
            ScriptEngine.ScriptStep treatmentStep = ScriptFactory.Create("Treatment",lvCell);
            if (treatmentStep != null) this.Add(treatmentStep);

            // Iterate through the cells looking for this particular cell, then determine
            // if there are more cells with the same parameters following it.
            int start;
            for (start=0; start < lvMethod.Cells.Length; start++)
            {
                if (lvMethod.Cells[start] == lvCell) break;
            }
            if (!(start < lvMethod.Cells.Length)) return;

            // Check for duplication of cells and add this well if it is a duplicate.
            // Assume there are no wells that we need to skip over that have the same parameters.
            LabViewCell priorCell = null;
            if (start > 0)
            {
                priorCell = lvMethod.Cells[start - 1];
                if ( (priorCell.Intensity == lvCell.Intensity) && 
                     (priorCell.Cycles == lvCell.Cycles) &&
                     (priorCell.Duty == lvCell.Duty) && 
                     (priorCell.Time == lvCell.Time) ) throw new Exception("This cell is already incorporated in a previous SampleProcessingStep");
            }

            for (start = start + 1; start < lvMethod.Cells.Length; start++)
            {
                LabViewCell nextCell = lvMethod.Cells[start];

                if ((nextCell.Intensity == lvCell.Intensity) &&
                    (nextCell.Duty == lvCell.Duty) &&
                    (nextCell.Cycles == lvCell.Cycles) &&
                    (nextCell.Time == lvCell.Time))
                {
                    if ((SampleList == null) || (ProcessingPattern != ProcessingMode.RandomProcessing))
                    {
                        ProcessingPattern = ProcessingMode.RandomProcessing;
                        if (SampleList == null) SampleList = new List<string>();
                        else SampleList.Clear();
                        SampleList.Add(lvCell.Col + lvCell.Row);
                    }
                    // If the list is not empty, we are now dealing with random processing, 
                    // so append the well and keep going.
                    SampleList.Add(nextCell.Col + nextCell.Row);
                }
                else
                {
                    // As soon as the settings don't match any more, we are done.
                    return;
                }
            }   // End of for loop
        }

        #region Copy Functions
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            if (obj == null) return;

            if (obj is ProcessRunStep)
            {
                ProcessRunStep step = obj as ProcessRunStep;

                //  Copy sample list
                if (this.SampleList == null) this.SampleList = new List<string>();
                else this.SampleList.Clear();

                for (int i = 0; i < step.Samples.Count; i++)
                {
                    this.SampleList.Add(step.Samples[i].Label);
                }
                _shouldBuildSamplesList = false;
                this.PlateName = step.PlateFilename;

                //  Copy dither parameters
                this.ZOffset = (double)step.zOffset;
                this.DitherXOffset = (double)step.xDither;
                this.DitherYOffset = (double)step.yDither;
                this.DitherXYSpeed= (double)step.xyDitherSpeed;
                this.DitherXYDwell = (double)step.xyDwellTime;
                this.DitherZOffset = (double)step.zDither;
                this.DitherZSpeed = (double)step.zDitherSpeed;
                this.DitherZDwell = (double)step.zDwellTime;
            }
        }

        /// <summary>
        /// Obsolete copy functoin.
        /// </summary>
        /// <param name="origStep"></param>
        public void CopyFrom(SampleProcessingStep origStep)
        {
            if (origStep == null) return;
            _plateName = origStep._plateName;
            _plateDefinition = new TransducerPlateDefinition(origStep._plateName);

            //  Copy processing method pattern
            this.ProcessingPattern = origStep.ProcessingPattern;

            //  Copy the traversal pattern
            this.TraversalPattern = origStep.TraversalPattern;
            
            //  Copy sample list
            this.FirstWell = origStep.FirstWell;
            this.LastWell = origStep.LastWell;
            
            //  Copy the Z offset
            this.ZOffset = origStep.ZOffset ;

            // Copy the instrument
            this.InstrumentControl = origStep.InstrumentControl;
            this.TransducerType = origStep.TransducerType;

            // Copy the sample list
            this.SampleList = origStep.SampleList;
            if ((this.ProcessingPattern == ProcessingMode.BoundingBox)
             || (this.ProcessingPattern == ProcessingMode.Sequential)) 
            {
                                    BuildSampleList();
            }

            ScriptContainer sc = origStep;
            // Add the containers
            if ( sc.First != null )
            {
                LinkedListNode<ScriptStep> node = sc.First;
                while (node != null)
                {
                    ScriptStep s = node.Value;
                    this.Add(s);
                    node = sc.Next;
                }
            }
        }

        /// <summary>
        /// Copy your data into the specified object. This is used
        /// by the "Update ProcessRun" object.
        /// </summary>
        /// <param name="obj"></param>
        public override void CopyTo(object obj) 
        {
            if (obj is ProcessRunStep) 
            {
                ProcessRunStep step = obj as ProcessRunStep;

                //  Copy duration
                step.Duration = (int)Duration;

                //  Copy dither parameters
                step.zOffset = (decimal)this.ZOffset;
                step.xDither = (decimal)this.DitherXOffset; 
                step.yDither = (decimal)this.DitherYOffset;
                step.xyDitherSpeed = (decimal)this.DitherXYSpeed;
                step.xyDwellTime = (decimal)this.DitherXYDwell;
                step.zDither = (decimal)this.DitherZOffset;
                step.zDitherSpeed =(decimal)this.DitherZSpeed;
                step.zDwellTime = (decimal)this.DitherZDwell;

                //  Copy sample list
                step.Samples.Clear(); 
                foreach (string s in this.SampleList) 
                {
                    step.Samples.Add(new Sample(s));
                }

                //  Copy plate name
                step.PlateFilename = this.PlateName;
            }
        }
        #endregion

        protected int Init()
        {
            _cmd = "SampleProcessingStep";
            _type = "SampleProcessingStep";
            this.Family = StepFamily.StepFamily_Process;
            this.Icon[0] = Resources.plate_treatment;
            this.Icon[1] = Resources.plate_treatment1;

            _plateName = "No.plate";
            _plateDefinition = null;

            SampleList = new List<string>();
            ProcessingPattern = ProcessingMode.Sequential;
            TraversalPattern = TraversalMode.RasterTraversal;

            // Assume cup horn if _theInstrumentControl is not set.
            if (_theInstrumentControl != null)
                TransducerType = _theInstrumentControl.TransducerType;
            else TransducerType = TransducerTypeEnum.cup_horn;

            LineTransducerAxis = 1;
            ZOffset = 0;
            
            DitherXOffset = 0;
            DitherYOffset = 0;
            DitherZOffset = 0;

            DitherXYDwell = 0;
            DitherZDwell = 0;

            _ditherXYSpeed = 0;
            _ditherZSpeed = 0;

            _ditherActive = 0;

            _shouldBuildSamplesList = true;

            _inMotion = false;
            _running = false;
            return 0;
        }

        public override ScriptStep Create(string Name)
        {
            // Give the new step the current instrument control object.  This means
            // that undo's will also restore the instrument.
            return new SampleProcessingStep(Name, this.InstrumentControl) { PlateList = this.PlateList };
        }

        public override ScriptStep Create(TaldarixInitializer initValue)
        {
            LabViewCell cell;
            switch (initValue.GetType().ToString())
            {
                case "TalvoTor.LabViewCell":
                    cell = initValue as LabViewCell;
                    SampleProcessingStep spstep = new SampleProcessingStep(cell.ParentMethod, cell);
                    // Give the new step the current instrument control object.
                    // This means that undo's will also restore the instrument
                    spstep.InstrumentControl = this.InstrumentControl;
                    return spstep;
                case "TalvoTor.InstrumentControl":
                case "TalvoTor.JalreNo":
                    InstrumentControl instrument = initValue as InstrumentControl;
                    return new SampleProcessingStep(instrument);
                case "TalvoTor.SampleProcessingStep":
                    SampleProcessingStep sampleStep = initValue as SampleProcessingStep;
                    return new SampleProcessingStep(sampleStep);
            }
            return null;
        }

        public object Create(string name, TaldarixInitializer init)
        {
            return Create(init);
        }

        public override string Display(StepFormat format)
        {
            string command = this.DisplayHeader(format);
            command += _cmd + ParameterList(format) + "\n";
            command += base.Display(format);
            return command;
        }

        public override string ParameterList(StepFormat format)
        {
            string quoteq = new string(new char[] { '\"' });
            string q = "(" + quoteq + _plateName + quoteq + ", " + ProcessingPattern.ToString() + ", ";
            switch (ProcessingPattern)
            {
                case ProcessingMode.Sequential:
                case ProcessingMode.BoundingBox:
                    q += TraversalPattern.ToString() + ", " + FirstWell + ", " + LastWell + ", ";
                    break;
                case ProcessingMode.RandomProcessing:
                    q += "Samples { ";
                    int i = 0;
                    foreach (string s in SampleList)
                    {
                        q += s;
                        i++;
                        if (i < SampleList.Count) q += ", ";
                    }
                    q += " }, ";
                    break;
                case ProcessingMode.ContinuousProcessing:
                default:
                    break;
            }
            q += ZOffset.ToString() + ", " + DitherXOffset.ToString() + ", " + DitherYOffset.ToString() + ", ";
            q += DitherXYDwell.ToString() + ", " + DitherXYSpeed.ToString() + ", ";
            q += DitherZOffset.ToString() + ", " + DitherZDwell.ToString() + ", " + DitherZSpeed.ToString();
            q += " )";

            return q;
        }

        /// <summary>
        /// In the original SampleTreatment step the editControl is the main
        /// Tabpage.  In the SampleProcessingEditor control there is one tab
        /// page for each filter type and the initial conditions for each.
        /// </summary>
        /// <returns></returns>
        public override UserControl editControl()
        {
            return _editControl = new SampleProcessingEditor(this);
        }

        public override UserControl DisplayPanel()
        {
            return _displayPanel = new SampleProcessingPanel(this);
        }

        /// <summary>
        /// The edit function does nothing and returns 0.
        /// </summary>
        /// <returns></returns>
        public override uint Edit()
        {
            return 0;
        }

        public override TabPage editTab()
        {
            return SampleProcessingStepEditPage;
        }

        public override genericStepError Parse(string text, TextReader input)
        {
            genericStepError theError = StepError.ParseError;
            int tokenIndex = 1;
            ParseTokens(text, input);
            PlateName = tokens[tokenIndex];
            tokenIndex++;
            ProcessingPattern = (ProcessingMode)Enum.Parse(typeof(ProcessingMode), tokens[tokenIndex], true);
            tokenIndex++;
            //  If in sequential processing mode, then process the sampleList
            switch (ProcessingPattern)
            {
                case ProcessingMode.Sequential:
                case ProcessingMode.BoundingBox:
                    TraversalPattern = (TraversalMode)Enum.Parse(typeof(TraversalMode), tokens[tokenIndex], true);
                    tokenIndex++;

                    FirstWell = tokens[tokenIndex];
                    tokenIndex++;

                    LastWell = tokens[tokenIndex];
                    tokenIndex++;

                    BuildSampleList();

                    break;
                case ProcessingMode.RandomProcessing:
                    if (tokens[tokenIndex] == "Samples") tokenIndex++;
                    if (tokens[tokenIndex].Contains("{"))
                    {
                        char[] c = { '{' };
                        if (tokens[tokenIndex].Length > 1)
                            tokens[tokenIndex].TrimEnd(c).TrimStart(c);
                        else tokenIndex++;
                    }
                    SampleList = new List<string>();
                    bool done = false;
                    while ((tokenIndex < tokens.Length) && !done)
                    {
                        if (tokens[tokenIndex].Contains("}"))
                        {
                            done = true;
                            char[] c = { ')' };
                            if (tokens[tokenIndex].Length == 1)
                            {
                                tokenIndex++;
                                break;
                            }
                            tokens[tokenIndex].TrimEnd(c).TrimStart(c);
                        }
                        SampleList.Add(tokens[tokenIndex]);
                        tokenIndex++;
                    }
                    break;
                case ProcessingMode.ContinuousProcessing:
                    break;
            }
            ZOffset = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherXOffset = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherYOffset = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherXYDwell = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherXYSpeed = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherZOffset = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherZDwell = Convert.ToDouble(tokens[tokenIndex]);
            tokenIndex++;

            DitherZSpeed = Convert.ToDouble(tokens[tokenIndex]);

            theError = base.Parse(text, input);
            return theError;
        }

        #region Running functions

        public bool Running
        {
            get { return this._running; }
        }

        /// <summary>
        ///  Execute method in this step
        /// </summary>
        /// <param name="mode">The step mode</param>
        /// <returns></returns>
        public override genericStepError Run(StepMode mode)
        {
            genericStepError theError = StepError.NoError;

            bool bRotatedPlate = false;

            if ((_plateDefinition == null) || string.IsNullOrEmpty(_plateDefinition.Name))
                return SampleProcessingError.InvalidPlate;
            if ((SampleList.Count == 0) && (_shouldBuildSamplesList)) 
            {
                if (!BuildSampleList()) 
                {
                    return SampleProcessingError.UnknownLayout;
                }
            }

            if (SampleList.Count == 0) return StepError.NoError;
            _running = true;

            foreach (string s in SampleList)
            {
                // The sample is the sample name, e.g. "a1"

                theError = CheckForPauseOrAbort();
                _logger.LogError("SampleProcessingStep: Error" + _theMotionController.Error + " cannot start");
                if (theError != StepError.NoError)
                {
                    _running = false;
                    return theError;
                }

                if (CurrentSampleEvent != null)
                {
                    CurrentSampleEvent(this, new StringEventArg(s));
                }

                // Implement walk away mode here.
                if (_theMotionController == null || _theInstrumentControl.SimulateInstrument)
                {
                    // This section shoots a motion start and complete event.
                    // Two purposes - one is to tell IMS that we are walking away then back.
                    // The other is to tell IMS that we are done walking away so he will return
                    // to his place in the motion queue.
                    _theMotionController.Status |= MotionStatus.InMotion;
                    _theInstrumentControl.RaiseMotionStartEvent();
                    System.Threading.Thread.Sleep(1000);
                    _theMotionController.Status &= ~MotionStatus.InMotion;
                    _theInstrumentControl.RaiseMotionCompleteEvent();

                    // Treatment on the fly mode
                    bRotatedPlate = DitherXOffset != 0 || DitherYOffset != 0 || DitherZOffset != 0;
                    if (bRotatedPlate) _theMotionController.Status |= (MotionStatus.RotatedPlateWalkaway);
                    // BASS treatment.  no motion so you can't be at an embedded goal coordinate.
                    OnEnterSample(s);

                    // Treat the sample using the Treatment code    
                    theError = base.Run(mode);

                    OnExitSample(s);

                    if (bRotatedPlate)
                    {

                        // ready to move back.
                        _theMotionController.Status &= ~MotionStatus.RotatedPlateWalkaway;
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
                else
                {   // Only move and do motion delays if we are actually running.

                    //  Convert the current row and column to a goal x and y
                    MotionPoint offset = _plateDefinition.Offset(s);

                    //  Move to the bottom of the vial.
                    _currentGoal = _theMotionController.PointList["Center Position"];
                    _currentGoal += offset;
                    _currentGoal[2] += ZOffset;

                    if (!_theMotionController.IsSafeToMove)
                    {
                        PauseOnError(InstrumentErrorClass.MotionError);
                        theError = CheckForPauseOrAbort();
                        _logger.LogError("SampleProcessingStep: Error" + _theMotionController.Error + " cannot Move");
                        if (theError != StepError.NoError)
                        {
                            _inMotion = false;
                            _running = false;
                            return theError;
                        }
                    }

                    _inMotion = true;
                    MotionError move_err = 0;

                    if ((move_err = _theMotionController.Move(_currentGoal, ExecutionMode.Asynchronous)) != 0)
                    {
                        if (move_err != MotionError.IllegalMoveDuringCommOutage)
                        {
                            _logger.LogError("SampleProcessingStep: Error" + move_err + " in Move");
                            _inMotion = false;
                            _running = false;
                            return SampleProcessingError.MoveFailed;
                        }
                    }

                    //  Wait until the motion has started before continuing
                    WaitForMoveToStart();

                    //  Wait until motion has been completed before continuing
                    WaitForMoveComplete();

                    _inMotion = false;

                    // check for motion error
                    if (_theMotionController.Status == 0 && _theMotionController.Error == MotionError.NoError)
                    {
                        // motion OK
                        // Convert from mm to motion feedback units (variables are in default motion control units). 
                        if (DitherXOffset != 0 || DitherYOffset != 0 || DitherZOffset != 0)
                        {
                            _ditherElapsed = new TimeSpan(0);
                            StartDither(_currentGoal);
                            _theMotionController.Status |= (MotionStatus.Dithering);
                        }

                        _theInstrumentControl.DoorLight = false;

                        // Treat the sample using the Treatment code    
                        // Can push Pause button here which allows the Treatment step to 
                        // stop treatment and wait.
                        OnEnterSample(s);
                        theError = base.Run(mode);
                        OnExitSample(s);

                        WaitDitherComplete();

                        if (DitherXOffset != 0 || DitherYOffset != 0 || DitherZOffset != 0)
                        {
                            // If not stopped gracefully
                            _theMotionController.Status &= ~MotionStatus.Dithering;
                        }
                    }
                    else
                    {
                        _logger.LogError("SampleProcessingStep: Error" + _theMotionController.Error + " post Move");
                        if (Abort)
                        {
                            _theMotionController.Abort();
                            theError = StepError.Abort;
                        }
                        if (_theMotionController.Error != MotionError.NoError)
                            theError = new genericStepError(SampleProcessingError.MoveFailed, _theMotionController.LastError);
                    }

                }

                if (theError != StepError.NoError)
                {
                    _logger.LogError("SampleProcessingStep: Error" + theError + " post Move");
                    _running = false;
                    return theError;
                }

            }
            _running = false;
            return theError;
        }

        public override genericStepError PreRun(StepMode mode)
        {
            _inMotion = false;
            _ditherActive = 0;
            _theInstrumentControl.DoorLight = false;
            return StepError.NoError;
        }

        public override void PostRun(StepMode mode)
        {
            _inMotion = false;
            _ditherActive = 0;
            do
            {
                _theInstrumentControl.DoorLight = true;
            } while (!_theInstrumentControl.DoorLight);
        }

        protected override genericStepError PauseAction()
        {
            genericStepError theError = StepError.NoError;
            _logger.LogStatus("SampleProcessingStep: PauseAction");

            if (_inMotion)
            {
                _motionPaused = true;
                _logger.LogStatus("SampleProcessingStep.PauseAction: Pause with Error " + theError.Message);
                _logger.LogStatus("SampleProcessingStep.PauseAction: Pause Motion");
                _theMotionController.Pause();       // tell instrument to pause also.
            }

            if (_ditherActive > 0)
            {
                _ditherPaused = true;
                StopDither();
            }
            theError += base.PauseParent();
            do
            {
                _theInstrumentControl.DoorLight = true;
            } while (_theInstrumentControl.DoorLight == false);

            _logger.LogStatus("SampleProcessingStep: PauseAction Complete");
            return theError;
        }
    
        protected override genericStepError WhilePausedAction()
        {
            return base.WhilePausedAction();
        }
        
        protected override genericStepError ResumeAction()
        {
            genericStepError theError = StepError.NoError;
            _logger.LogStatus("SampleProcessingStep: ResumeAction");
            _theInstrumentControl.DoorLight = false;
            _theInstrumentControl.DoorLight = false;

            _logger.LogStatus("SampleProcessingStep.ResumeAction: Resuming Parent");
            theError += base.ResumeParent();
            _logger.LogStatus("SampleProcessingStep.ResumeAction: Done Resuming Parent");

            if (_inMotion && _motionPaused)
            {
                _motionPaused = false;
                _theInstrumentControl.DoorLight = false;
                _logger.LogStatus("SampleProcessingStep.ResumeAction: Restart Motion");
                _theMotionController.Resume(ExecutionMode.Asynchronous);

                if ((theError = WaitForMoveToStart()) != StepError.NoError) return theError;
                _logger.LogStatus("SampleProcessingStep.ResumeAction: Motion Restarted");
            }

            if (_ditherPaused)
            {
                if ((_theMotionController.Status & MotionStatus.GlobalPause) == MotionStatus.GlobalPause)
                {
                    _logger.LogStatus("SampleProcessingStep.ResumeAction: Resume Motion");
                    _theMotionController.Resume();
                }

                _logger.LogStatus("SampleProcessingStep.ResumeAction: Restart Dither");

                // added to handle case where dither continues into pause settle time after being ended externally e.g. transducer z limit exceeded
                // on transducer not detected error
                _theMotionController.Move(_currentGoal, ExecutionMode.Asynchronous);
                WaitForMoveToStart();
                WaitForMoveComplete();

                StartDither(_currentGoal);
                _logger.LogStatus("SampleProcessingStep.ResumeAction: Dither Started");
            }
            _logger.LogStatus("SampleProcessingStep: ResumeAction Complete");
            return theError;
        }

        #endregion

        #region accessor methods
        public override double Duration
        {
            get
            {
                try
                {
                    switch (ProcessingPattern)
                    {
                        case ProcessingMode.Sequential:
                        case ProcessingMode.BoundingBox:
                            if (SampleList != null) _duration = base.Duration * SampleList.Count;
                            else _duration = 0;
                            break;
                        case ProcessingMode.ContinuousProcessing:
                            _duration = 0;
                            break;
                        case ProcessingMode.RandomProcessing:
                            if (SampleList != null) _duration = base.Duration * SampleList.Count;
                            break;
                        default:
                            _duration = 0;
                            break;
                    }
                }
                catch (Exception)
                {
                }
                return _duration;
            }
        }

        public override uint Iterations
        {
            get
            {
                if ((SampleList == null) || ((SampleList != null) && (SampleList.Count == 0)) || _numWellsChanged)
                {
                    // Ensure the array is correctly updated.
                    if ((ProcessingPattern == ProcessingMode.BoundingBox) || (ProcessingPattern == ProcessingMode.Sequential))                    
                                            BuildSampleList();
                    _numWellsChanged = false;
                }
                if ((SampleList != null) && (SampleList.Count > 0)) return (uint)SampleList.Count;
                else return 1;
            }
        }

        /// <summary>
        /// Wait for move to start.  This is only needed in nested loops.  In each iteration of a single Move, this is not needed.
        /// </summary>
        /// <returns></returns>
        protected genericStepError WaitForMoveToStart()
        {
            genericStepError theError = StepError.NoError;
            int retryCount = 200;

            _logger.LogStatus("SampleProcessingStep.WaitForMoveToStart:");

            while ((_theMotionController.Status & MotionStatus.InMotion) != MotionStatus.InMotion && retryCount > 0)
            {
                if ( (_theMotionController.Status & MotionStatus.GlobalPause) == MotionStatus.GlobalPause)
                {
                    _logger.LogStatus("Motion is paused. MotionStatus is " + _theMotionController.Status);
                    _logger.LogStatus("WaitForMoveToStart pause on error " + _theMotionController.Error);
                    PauseOnError(InstrumentErrorClass.MotionError);
                }
                if ((theError = CheckForPauseOrAbort()) != StepError.NoError)
                {
                    _logger.LogError("WaitForMoveToStart exit with error " + theError.Message);
                    return theError;
                }

                Thread.Sleep(50);
                retryCount--;
            }
            if (retryCount == 0)
            {
                _logger.LogError("WaitForMotion failed after 200 tries");
                return InstrumentErrorClass.MotionError;
            }
            else return StepError.NoError;
        }

        /// <summary>
        /// Wait for move to complete
        /// </summary>
        /// <returns></returns>
        protected genericStepError WaitForMoveComplete()
        {
            genericStepError theError = StepError.NoError;

            _logger.LogStatus("SampleProcessingStep.WaitForMoveComplete:");
            while (!_theMotionController.MoveComplete || (_theMotionController.Status & MotionStatus.InMotion) == MotionStatus.InMotion
                || (_theMotionController.Status & MotionStatus.GlobalPause) == MotionStatus.GlobalPause)
            {
                // Check for pause or abort of the running motion controller motion.  Note that
                // we need to query the instrument and ask it for the motion controller motion start, not what if finished.
                if ((_theMotionController.Status & MotionStatus.GlobalPause) == MotionStatus.GlobalPause)
                {
                    _logger.LogStatus("WaitForMoveComplete: Motion is paused. MotionStatus is " + _theMotionController.Status);
                    _logger.LogStatus("WaitForMoveComplete: pause on error " + _theMotionController.Error);
                    PauseOnError(InstrumentErrorClass.MotionError);
                }

                if ((theError = CheckForPauseOrAbort()) != StepError.NoError)
                {
                    _logger.LogError("WaitForMoveComplete: exit with error " + theError.Message);
                    return theError;
                }
                Thread.Sleep(50);
            }
            return theError;
        }
        #endregion

        #region Motion Accessors

        public PlateCollection PlateList
        {
            get { return _plateList; }
            set { _plateList = value; }
        }

        public TransducerPlateDefinition PlateInUse
        {
            get { return _plateDefinition; }
            set { _plateDefinition = value; }
        }

        public string PlateName
        {      
            get { return _plateName; }
            set 
            {
                _plateName = value;
                _plateDefinition = new TransducerPlateDefinition(_plateName, TransducerType, LineTransducerAxis);
            }
        }

        public string FirstWell
        {   get { return _strtWell; }
            set 
            { 
                _strtWell = value; 
                _plateDefinition.ToRowColumn(_strtWell, out _strtRow, out _strtCol );
                _numWellsChanged = true;                
            }
        }

        public string LastWell
        {
            get { return _stopWell; }
            set 
            { 
                _stopWell = value; 
                _plateDefinition.ToRowColumn(_stopWell, out _stopRow, out _stopCol );
                _numWellsChanged = true;
            }
        }

        public double ZOffset { get; set; }

        public double DitherXOffset { get; set; }

        public double DitherYOffset { get; set; }

        public double DitherXYDwell { set; get; }

        public double DitherXYSpeed {
            get { return _ditherXYSpeed; }
            set { 
                if (value <= 0) return;
                if ((this.PlateInUse != null) && (value > this.PlateInUse.VRdithmax)) return;
                _ditherXYSpeed = value; }
        }

        public double DitherZOffset { set; get; } 
        
        public double DitherZDwell { set; get; }

        public double DitherZSpeed {
            get { return _ditherZSpeed; }
            set
            {
                if (this.PlateInUse != null)
                {
                    double max_speed = this.PlateInUse.VZdithmax;
                    if (max_speed == 0 && _theMotionController != null)
                        max_speed = _theMotionController.VelocityCommand[2];

                    if (_ditherZSpeed <= 0 || _ditherZSpeed > max_speed)
                        _ditherZSpeed = max_speed;

                    if (value > max_speed)
                        return;
                }
                
                if (value <= 0)
                    return;

                _ditherZSpeed = value;
            }
        }

        public MotionController MotionController
        {
            get { return _theMotionController; }
            set 
            { 
                _theMotionController = value;

                if (_theMotionController == null) return;
                
                if (_ditherXYSpeed == 0)
                {
                    _ditherXYSpeed = _theMotionController.VelocityCommand[0];
                }
                if (_ditherZSpeed == 0)
                {
                    _ditherZSpeed = _theMotionController.VelocityCommand[2];
                }
            }
        }

        public InstrumentControl InstrumentControl 
        {
            get { return _theInstrumentControl; }
            set 
            { 
                _theInstrumentControl = value;
                if (_theInstrumentControl != null)
                {
                    this.MotionController = _theInstrumentControl.MotionController;
                    this.TransducerType = _theInstrumentControl.TransducerType;
                }
            }
        }

        public TransducerTypeEnum TransducerType {
            get { return _transducerType; }
            set
            {
                _transducerType = value;
                if (_plateDefinition != null) _plateDefinition.TransducerType = value;
            }
        }

        public int LineTransducerAxis { get; set; }

        public TraversalMode TraversalPattern {
            get { return _mode; }
            set { _mode = value; }
        }

        public ProcessingMode ProcessingPattern { get; set; }

        #endregion

        #region Motion Functions

        /// <summary>
        ///  Build the sample list, given the start and stop cells
        /// </summary>
        /// <returns>Always returns true</returns>
        private bool BuildSampleList()
        {
            try 
            { 
                int currentRow = _strtRow;
                int currentCol = _strtCol;
                int startCol = _strtCol;
                int endCol = _stopCol;
                int delta = 1;
                int firstCol = 0;
                int maxCol = _plateDefinition.Columns;

                if (TransducerType == TransducerTypeEnum.line_transducer)
                {
                    maxCol = 1;
                    _strtCol = 0;
                    _stopCol = 0;
                } 

                // If in box mode, use only the large rectangle
                if (ProcessingPattern == ProcessingMode.BoundingBox)
                {
                    firstCol = _strtCol;
                    maxCol = _stopCol + 1;
                }

                //  Empty the list, then rebuild it
                SampleList.Clear();
                for (currentRow = _strtRow; currentRow <= _stopRow; currentRow++)
                {
                    if (currentRow == _strtRow) startCol = _strtCol;
                    else startCol = firstCol;

                    if (currentRow == _stopRow)
                    {
                        // reverse the direction of traversal if it is serpentine
                        if (delta > 0)  // raster first
                            endCol = _stopCol + 1;
                        else
                        {
                            if (ProcessingPattern == ProcessingMode.BoundingBox)
                                endCol = firstCol - 1;
                            else endCol = _stopCol - 1;
                            startCol = maxCol - 1;
                        }
                    }
                    else
                    {
                        endCol = maxCol;
                        
                        // reverse the direction of traversal if it is serpentine
                        if (delta < 0) // serpentine first, ok
                        {
                            int bob = endCol - 1;
                            endCol = startCol - 1;
                            startCol = bob;
                        }
                    }

                    currentCol = startCol;

                    while (currentCol != endCol)
                    {
                        SampleList.Add(_plateDefinition.ToWell(currentRow, currentCol));
                        currentCol += delta;
                    }

                    // reverse direction.
                    if ((TraversalPattern & TraversalMode.SerpentineTraversal) == TraversalMode.SerpentineTraversal)
                    {
                        delta = -delta;
                    }
                }
            }   // end try
            catch (Exception) { }

            return true ;
        }

        /// <summary>
        /// Start the dither action.  AT this point, the current goal is the current position.
        /// </summary>
        /// <param name="goal"></param>
        /// <returns></returns>
        public bool StartDither(MotionPoint goal)
        {
            this.SetupXYDither();
            this.SetupZDither();

            // Convert from mm to motion feedback units.  Variables are in default motion control units
            // XVIAL - x destination
            double pos = goal[0] * _theMotionController.UnitScaleFactor(0, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("XVIAL", pos);


            // YVIAL - y destination
            pos = goal[1] * _theMotionController.UnitScaleFactor(1, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("YVIAL", pos);

            // ZVIAL - z destination
            pos = goal[2] * _theMotionController.UnitScaleFactor(2, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("ZVIAL", pos);


            // ZSRCE - current motion position
            pos = goal[3] * _theMotionController.UnitScaleFactor(3, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("ZSRCE", pos); 



            _ditherTimeRemaining = base.Duration - _ditherElapsed.TotalSeconds;

            if (_ditherTimeRemaining > 0)
            {
                double time_in_ms = _ditherTimeRemaining * 1000;
                _theMotionController.SetVariable("DURMS", time_in_ms);

                _ditherActive++;
                _ditherStartTime = DateTime.Now;
                return _theMotionController.ExecuteProgram("PROC",  (short) ProgramSelect.PROC);
            }
            else
                return false;
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool SetupXYDither()
        {
            // Convert from mm to motion feedback units.  Variables are in default motion control units; 
            // VRDITH - velocity
            double pos = DitherXYSpeed * _theMotionController.UnitScaleFactor(0, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("VRDITH", pos);

            // XDITH - x amplitude
            pos = DitherXOffset * _theMotionController.UnitScaleFactor(0, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("XDITH", pos);
          

            // YDITH - y amplitude
            pos = DitherYOffset * _theMotionController.UnitScaleFactor(1, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("YDITH", pos);

            double max_amp = DitherXOffset;
            if (DitherYOffset > DitherXOffset)
                max_amp = DitherYOffset;
            // RDITH - cumulative xy amplitude
            pos = max_amp * _theMotionController.UnitScaleFactor(0, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("RDITH", pos);
                        
            // REXIT - flag to break out of dither loop early
            _theMotionController.SetVariable("REXIT", 0.0);

            // RDWELL - dwell at each edge of dither
            _theMotionController.SetVariable("RDWELL", DitherXYDwell * 1000);

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool RunXYDither()
        {
            SetupXYDither();
            return _theMotionController.ExecuteProgram("RDITHER", (short)ProgramSelect.RDITHER);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool WaitDitherComplete()
        {
            _logger.LogStatus("SampleProcessingStep: Enter WaitDitherComplete");

            while (_theMotionController.ExecutingProgram())
                Thread.Sleep(100);

            _logger.LogStatus("SampleProcessingStep: Exit WaitDitherComplete");
            return true;
        }

        /// <summary>
        /// Collect up what was elapsed since last dither started because we are trying to do some kind
        /// of accumulated dwell.
        /// </summary>
        /// <returns></returns>
        protected TimeSpan getDitherElapsed()
        {
            _ditherElapsed = _ditherElapsed.Add(DateTime.Now.Subtract(_ditherStartTime));
            return _ditherElapsed;
        }
       
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool StopDither()
        {
            _ditherElapsed = getDitherElapsed();

            // set exit flags
            bool done = _theMotionController.SetVariable("REXIT", 1.0);
            done = _theMotionController.SetVariable("ZEXIT", 1.0);
            done = _theMotionController.SetVariable("DURMS", 0.0);
            if (!done)
                return false;

            _theMotionController.Stop((short)MotionController.ProfileSelect.Program);
            _theMotionController.HaltProgramExecution((short)ProgramSelect.PROC);
            _theMotionController.HaltProgramExecution((short)ProgramSelect.RDITHER);
            _theMotionController.HaltProgramExecution((short)ProgramSelect.ZDITHER);

            if (_ditherActive > 0)
                _ditherActive--;

            return WaitDitherComplete();
        }

        public bool StopXYDither()
        {
            _ditherElapsed = getDitherElapsed();

            // set exit flags
            bool done = _theMotionController.SetVariable("REXIT", 1.0);
            
            if (!done)
                return false;

            if (_ditherActive > 0)
                _ditherActive--;

            return WaitDitherComplete();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool SetupZDither()
        {
            double pos = DitherZSpeed * _theMotionController.UnitScaleFactor(2, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("VZDITH", pos);

            pos = DitherZOffset * _theMotionController.UnitScaleFactor(2, PositionFeedbackUnits.Cycles);
            _theMotionController.SetVariable("ZDITH", pos);

            _theMotionController.SetVariable("ZEXIT", 0.0);

            _theMotionController.SetVariable("ZDWELL", DitherZDwell * 1000);

            return true;
        }

        public bool RunZDither()
        {
            SetupZDither();
            return _theMotionController.ExecuteProgram("ZDITHER", (short)ProgramSelect.ZDITHER);
        }

        public bool StopZDither()
        {
            _ditherElapsed = getDitherElapsed();

            // set exit flags
            bool done = _theMotionController.SetVariable("ZEXIT", 1.0);

            if (!done)
                return false;

            if (_ditherActive > 0)
                _ditherActive--;

            return WaitDitherComplete();
        }

        #endregion
    }
}
