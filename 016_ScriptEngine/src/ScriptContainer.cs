#region: File Information
/*******************************************************************************
  Class:ScriptContainer.cs

********************************************************************************
   Description: A Script_container manages a list of ScriptSteps that can also 
	be Script_containers.
*******************************************************************************/
#endregion
using System;
using System.Collections.Generic;
using System.Linq;
using BitFactory.Logging;
using System.Windows.Forms;
using System.IO;
using LoggerExtension;

namespace ScriptEngine
{
	#region: Delegates used for events

	/// <summary>
	///  Script event handler
	/// </summary>
	public delegate genericStepError ScriptHandler(StepState value0, String value1);

	#endregion

	public class ScriptContainer : ScriptStep
	{

		#region: Member data
#pragma warning disable 0169, 0649 
		// Used for ScriptStep event logging
		#region events
		/// <summary>
		///  Script Enter event
		/// </summary>
		public event ScriptHandler enterScript;

		/// <summary>
		///  Script Step event
		/// </summary>
		public event ScriptHandler enterStep;

		/// <summary>
		///  Script Step Exit event
		/// </summary>
		public event ScriptHandler exitStep;

		/// <summary>
		///  Script Step Resume event
		/// </summary>
		public event ScriptHandler resumeStep;

		/// <summary>
		///  Script Pause event
		/// </summary>
		public event ScriptHandler pauseStep;

		/// <summary>
		///  Script Exit event
		/// </summary>
		public event ScriptHandler exitScript;

		/// <summary>
		///  Script Elapsed Time event
		/// </summary>
		public event ScriptHandler elapsedTime;

		/// <summary>
		///  Script recoverable error event
		/// </summary>
		public event ScriptHandler recoverableErrorInScript;

		/// <summary>
		///  Sample entery event
		/// </summary>
		public event ScriptHandler enterSample;

		/// <summary>
		///  Sample exit event
		/// </summary>
		public event ScriptHandler exitSample;

		/// <summary>
		///  Iteration enter event
		/// </summary>
		public event ScriptHandler enterIteration;

		/// <summary>
		///  Iteration exit event
		/// </summary>
		public event ScriptHandler exitIteration;

		#pragma warning restore 0169, 0649
		#endregion

		/// <summary>
		/// Step currently being executed, if any
		/// </summary>
		private static ScriptStep _runningStep = null;

		/// <summary>
		/// The collection of script steps
		/// </summary>
		protected LinkedList<ScriptStep> _TheBlock = null;

		/// <summary>
		/// th current node;
		/// </summary>
		protected LinkedListNode<ScriptStep> _currentNode = null;

		/// <summary>
		/// Block name
		/// </summary>
		protected string _name = null;

		protected static ScriptStep _currentStep = null;

		/// <summary>
		/// Number of iterations of a block to run
		/// </summary>
		protected uint _iterations;

		/// <summary>
		/// Completed number of iterations
		/// </summary>
		protected uint _completedIterations;

		/// <summary>
		/// Indent level to improve presentation of nested blocks
		/// </summary>
		protected static uint _indentLevel = 0;
		#endregion

  
		#region: * Public facing

		#region: Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ScriptContainer(String name, String type)
			: base(type)
		{
			_name = name;
			_TheBlock = new LinkedList<ScriptStep>();
			_currentNode = _TheBlock.First;
			_iterations = 1;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ScriptContainer(String name)
			: base("Container")
		{
			_name = name;
			_TheBlock = new LinkedList<ScriptStep>();
			_currentNode = _TheBlock.First;
			_iterations = 1;     
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ScriptContainer()
			: base("Container")
		{
			_TheBlock = new LinkedList<ScriptStep>();
			_currentNode = _TheBlock.First;
			_iterations = 1;     
		}

		#endregion

		#region: Create instance

		/// <summary>
		/// Create instance
		/// </summary>
		public override ScriptStep Create(string Name)
		{
			ScriptStep node = new ScriptContainer(Name);
			return node;
		}

		#endregion

		#region: Run instance

		/// <summary>
		/// Run instance
		/// </summary>
		 public override genericStepError Run(StepMode mode)
        {
            genericStepError err = StepError.NoError;
            _currentStep = null;

			LinkedListNode<ScriptStep> node = _TheBlock.First;

			String strStepID = null;
			try 
			{
                _logger.LogInfo("ScriptContainer::Run(): Started " + _name);
                PauseInit();

				if (_ancestor != null)
				{
					// Tell the ancestor we are running a new step
                    strStepID = UniqueIdentifier.ToString();
                    (_ancestor as Script).raise_enterStep(StepState.EnterStep, strStepID);
				}

				if (_TheBlock.First != null)
				{
					node = _TheBlock.First;
					while (node != null && err == StepError.NoError)
					{
						RunningStep = null;
						_currentStep = node.Value as ScriptStep;
						if (_currentStep == null)
						{
							err = StepError.InvalidStep;
							return err;
						}

						err = CheckForPauseOrAbort();
						if (err != StepError.NoError)
						{
							return err;
						}

						ScriptContainer container = _currentStep as ScriptContainer;
						if (container == null)
						{
							RunningStep = _currentStep;
						}

						strStepID = _currentStep.UniqueIdentifier.ToString();
						if (_ancestor != null)
						{
							// Tell the ancestor we are running a new step
							(_ancestor as Script).raise_enterStep(StepState.EnterStep, strStepID);
						}
						else
						{
							_logger.LogWarning("ScriptContainer::Run(): Unable to access parent of step " +
								_currentStep.Display(StepFormat.UnCommentedText));
						}

						_logger.LogInfo("ScriptContainer::Run(): Run Step " + CurrentStep.Display(StepFormat.UnCommentedText));
						_currentStep.PauseInit();
						err = _currentStep.Run(mode);
						RunningStep = null;
						if (_ancestor != null)
						{
							//Tell the parent that the step completed
							(_ancestor as Script).raise_exitStep(StepState.ExitStep, strStepID);
						}
						else
						{
							_logger.LogWarning("ScriptContainer::Run(): Unable to access parent of step " +
								strStepID);
						}

						if (_currentStep != null)
						{
							_logger.LogInfo("ScriptContainer::Run(): Completed Step " + _currentStep.Display(StepFormat.UnCommentedText));
						}
						node = node.Next;
					}
				}
				else
				{
					_logger.LogInfo("ScriptContainer::Run(): Script is empty");
				}

				if (_ancestor == null && node != null)
				{
					_logger.LogWarning("ScriptContainer::Run(): Unable to access parent of step " +
						node.Value.Display(StepFormat.UnCommentedText));
				}
			}
			catch (Exception exp)
			{
				_logger.LogError("ScriptContainer::Run() Exception: " + exp.Message);
				err = StepError.ApplicationError;
			}
			if ((_ancestor != null) && (this == _ancestor))
			{
                RunningStep = null;
				_currentStep = null;

			}

			return err;
		}

		#endregion

		#region: Display instance

		/// <summary>
		/// Display instance
		/// </summary>
		public override string Display(StepFormat format)
		{
			LinkedListNode<ScriptStep> itr;
			String displayString = "\n" + _indent + "{" + "\n";
			// Increase indent at the beginning of a block
			_indentLevel = _indentLevel + 1;;
			_indent += "    ";

			itr = _TheBlock.First;
			itr = _TheBlock.First;
			while (itr != null)
			{
				displayString += (_indent + itr.Value.Display(format));
				itr = itr.Next;
			}
			// Decrease indent at the end of a block
			_indentLevel = _indentLevel - 1;
			_indent = _indent.Substring(0, _indent.Length - 4);
			displayString += _indent + "}\n";

			return displayString;
		}

		#endregion

		#region: Edit

		/// <summary>
		/// A block has no content of its own to edit
		/// </summary>
		public override UInt32 Edit()
		{
			UInt32 err = 0;
			return err;
		}

		#endregion

		#region: editTab

		/// <summary>
		/// A block has no edit page
		/// </summary>
		public override TabPage editTab()
		{
			return null;
		}

		#endregion

		#region: editControl

		/// <summary>
		/// A block has no edit control
		/// </summary>
		public override UserControl editControl()
		{
			return null;
		}

		#endregion

		#region: Parse

		/// <summary>
		/// Parse the steps of a block until its closing brace
		/// </summary>
		public override genericStepError Parse(string text, TextReader input)
		{
			return ParseAsScriptContainer(text, input);
		}

		public genericStepError ParseAsScriptContainer(string text, TextReader input)
		{
			string keyword = text;
			string comment = null;
			string line;

			while (keyword != "}")
			{
				line = input.ReadLine();
				if (line == null)
				{
					break;
				}

				ScriptStep step = null;
				tokens = line.Split(WhiteSpace, StringSplitOptions.RemoveEmptyEntries);

				// Skip leading empty tokens
				int firstToken = 0;
				bool foundToken = false;
				foreach (string token in tokens)
				{
					_logger.LogInfo(token);
					if (!foundToken && (token == " " || token == "" || token == string.Empty))
					{
						firstToken++;
						continue;
					}
					foundToken = true;
				}

				if (firstToken >= tokens.Length)
				{
					continue;
				}

				keyword = tokens[firstToken];
				if (keyword == string.Empty || keyword == "{" || keyword == "}")
				{
					continue;
				}

				if (keyword == "//")
				{
					comment = string.Join(" ", tokens, firstToken + 1, tokens.Length - firstToken - 1);
				}
				else
				{
					step = ScriptFactory.Create(keyword);
					if (step != null)
					{
						Add(step);
						step.Parse(line, input);
						if (comment != null)
						{
							step.Comment = comment;
							comment = null;
						}
					}
				}
			}

			return StepError.NoError;
		}

		#endregion

		#region: Duration instance property

		public override double Duration
		{
			/// <summary>
			/// Get the duration of a block
			/// </summary>
			get
			{
				_duration = 0;

				LinkedListNode<ScriptStep> itr;

				itr = _TheBlock.First;
				itr = _TheBlock.First;
				while (itr != null)
				{
					_duration += itr.Value.Duration;
					itr = itr.Next;
				}

				return _duration;
			}
		}

		#endregion

		#region: RunningStep property

		public static ScriptStep RunningStep
		{
			get { return _runningStep; }
			set { _runningStep = value; }
		}

		#endregion

		#region: Size property

		/// <summary>
		/// The Size of the ScriptStep block
		/// </summary>
		public int Size
		{
			get { return _TheBlock.Count; }
		}

		#endregion
		#region: First property

		/// <summary>
		/// Returns a node in _TheBlock
		/// </summary>
		public LinkedListNode<ScriptStep> First
		{
			get
			{
				return _TheBlock.First;
			}
		}

		#endregion

		#region: Last property

		/// <summary>
		/// Returns a node in _TheBlock
		/// </summary>
		public LinkedListNode<ScriptStep> Last
		{
			get
			{
				return _TheBlock.Last;
			}
		}

		#endregion

		#region: Next property

		/// <summary>
		/// Returns a node in _TheBlock
		/// </summary>
		public LinkedListNode<ScriptStep> Next
		{
			get
			{
				if (_currentNode == null)
				{
					_currentNode = _TheBlock.First;
				}

				return _currentNode == null ? null : _currentNode.Next;
			}
		}

		#endregion

		#region: Previous property

		/// <summary>
		/// Returns a node in _TheBlock
		/// </summary>
		public LinkedListNode<ScriptStep> Previous
		{
			get
			{
				if (_currentNode == null)
				{
					_currentNode = _TheBlock.Last;
				}
				return _currentNode == null ? null : _currentNode.Previous;
			}
		}

		#endregion

		#region: CurrentStep property

		/// <summary>
		/// Retrieves the step currently being processed
		/// </summary>
		public static ScriptStep CurrentStep
		{
			get { return _currentStep; }
		}

		#endregion

		#region: Add instance

		/// <summary>
		/// Add after the insertPoint in a ScriptStep block
		/// </summary>
		public LinkedListNode<ScriptStep> Add(LinkedListNode<ScriptStep> insertPoint, ScriptStep node)
		{
			node.SetAncestor(this);
			node.SetParent(this);
			if (_ancestor is Script) (_ancestor as Script).AddStepType(node);
			if (insertPoint == null)
			{
				_TheBlock.AddFirst(node);
				return _TheBlock.First;
			}
			else
			{
				_TheBlock.AddAfter(insertPoint, node);
				return insertPoint.Next;
			}
		}

		/// <summary>
		/// Add at the end of a ScriptStep block
		/// </summary>
		public LinkedListNode<ScriptStep> Add(ScriptStep node)
		{
			return Add(_TheBlock.Last, node);
		}

		#endregion

		#region: Insert instance

		/// <summary>
		/// Insert instance
		/// </summary>
		public LinkedListNode<ScriptStep> Insert(LinkedListNode<ScriptStep> insertPoint, ScriptStep node)
		{
			node.SetAncestor(this);
			node.SetParent(this);
			if (_ancestor is Script) (_ancestor as Script).AddStepType(node);
			if (insertPoint == null)
			{
				_TheBlock.AddFirst(node);
				return _TheBlock.First;
			}
			else
			{
				_TheBlock.AddBefore(insertPoint, node);
				return insertPoint;
			}
		}

		#endregion

        #region: clear

		/// <summary>
		/// The virtual function to remove all ScriptStep elements from a block
		/// </summary>
		public virtual void Clear() 
		{
            _TheBlock.Clear();
			Comment = null;
		}

        #endregion

		#region: Remove instance

		/// <summary>
		/// Remove instance
		/// </summary>
		public LinkedListNode<ScriptStep> Remove(LinkedListNode<ScriptStep> removePoint)
		{
			if (removePoint == null)
			{
				return null;
			}
			else
			{
				LinkedListNode<ScriptStep> next = removePoint.Next;
				_TheBlock.Remove(removePoint);
				return next;
			}
		}

		#endregion

		#region: Name instance

		/// <summary>
		///  Retrieve Script name
		/// </summary>
		public string Name
		{
			get { return _name; }

			set { _name = value; }
		}

		#endregion

		#region: Iterations instance

		/// <summary>
		/// Retrieves the number of iterations of a block
		/// </summary>
		public virtual uint Iterations
		{
			get { 
				return _iterations;
			}
			set {
				_iterations = value;
			}
		}

		#endregion

		#region: CompletedIterations instance

		/// <summary>
		/// Retrieves the number of completed iterations of a block
		/// </summary>

		public virtual uint CompletedIterations
		{
			get { 
				return _completedIterations;
			}
			set {
				_completedIterations = value;
			}
		}

		#endregion

		#region: raise recoverable error handler
		/// <summary>
		///  Raise event that a error has been recovered
		/// </summary>
		public void raiseRecoverableError()
		{
			// Tell the script that containes the step
			if (_ancestor != null)
			{
                (_ancestor as ScriptContainer).raise_recoverableErrorInScript(StepState.Error, _recoverableError.Message);
				_logger.LogError("raiseRecoverableError: " + _recoverableError.Message);

			}
		}

		#endregion

		#region: raise elapsed time handler

		/// <summary>
		///  Raise event that indicates time has elapsed
		/// </summary>
		public void raiseElapsedTime(double timeRemaining)
		{
			// Tell the script that containes the step
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_elapsedTime(StepState.ElapsedTimeUpdate,
					Convert.ToString(timeRemaining));
			}
		}

		#endregion

		#region: on resume event handler

		/// <summary>
		///  Raise a event indicating a StepResume - used to synchronize GUI state
		/// </summary>
		public void OnResumeStep()
		{
			// Tell the ancestor that the step has been resumed
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_resumeStep(StepState.ResumeStep,
					UniqueIdentifier.ToString());

                if (_recoverableError != null)
                {
                    _logger.LogError("ScriptContainer::OnResumeStep: " + _recoverableError.Message);
                }
			}
		}

		#endregion

		#region: on Pause event handler

		/// <summary>
		///  Raise a event indicating a StepPaused - used to synchronize GUI state
		/// </summary>
		public void OnPauseStep()
		{
			// Tell the ancestor that the step has been paused
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_pauseStep(StepState.PauseStep,
					UniqueIdentifier.ToString());

                if (_recoverableError != null)
                {
                    _logger.LogError("ScriptContainer::OnPauseStep: " + _recoverableError.Message);
                }
			}
		}

		#endregion

		#region: on Abort event handler

		/// <summary>
		///  Raise a event indicating a StepAborted - used to synchronize GUI state
		/// </summary>
		public void OnAbortStep()
		{
			// Tell the ancestor that the step has been aborted
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_exitStep(StepState.Aborted,
					UniqueIdentifier.ToString());
			}
		}

		#endregion

		#region: on enter sample event handler

		/// <summary>
		/// Raise sample entered event
		/// </summary>
		/// <param name="sample"></param>
		public void OnEnterSample(string sample)
		{
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_enterSample(StepState.EnterStep,
                    sample);
			}

		}
		#endregion

		#region: on exit sample event handler

		/// <summary>
		/// Raise sample exit event
		/// </summary>
		/// <param name="sample"></param>
		public void OnExitSample(string sample)
		{
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_exitSample(StepState.ExitStep,
					sample);
			}

		}
		#endregion

		#region: on enter iteration event handler

		/// <summary>
		/// Raise iteration entered event
		/// </summary>
		public void OnEnterIteration()
		{
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_enterIteration(StepState.EnterStep,
					UniqueIdentifier.ToString());
			}

		}
		#endregion

		#region: on exit iteration event handler

		/// <summary>
		/// Raise iteration exit event
		/// </summary>
		public void OnExitIteration()
		{
			if (_ancestor != null)
			{
				(_ancestor as ScriptContainer).raise_exitIteration(StepState.ExitStep,
					UniqueIdentifier.ToString());
			}

		}
		#endregion
		#endregion

		#region: *Virtual
                
		#region: raise enter script event handler

		/// <summary>
		///  Enter Script event
		/// </summary>
		protected genericStepError raise_enterScript(StepState value0, String value1)
		{
			ScriptHandler handler = enterScript;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}
		#endregion

		#region: raise enter step event handler

		/// <summary>
		///  Enter script step event
		/// </summary>
		protected genericStepError raise_enterStep(StepState value0, String value1)
		{
			ScriptHandler handler = enterStep;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise exit step event handler

		/// <summary>
		///  Exit step event
		/// </summary>
		protected genericStepError raise_exitStep(StepState value0, String value1)
		{
			ScriptHandler handler = exitStep;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise resume step event handler

		/// <summary>
		///  Resume event
		/// </summary>
		protected genericStepError raise_resumeStep(StepState value0, String value1)
		{
			ScriptHandler handler = resumeStep;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise pause step event handler

		/// <summary>
		///  Pause script event
		/// </summary>
		protected genericStepError raise_pauseStep(StepState value0, String value1)
		{
			ScriptHandler handler = pauseStep;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise exit script event handler

		/// <summary>
		///  Exit scrip event
		/// </summary>
		protected genericStepError raise_exitScript(StepState value0, String value1)
		{
			ScriptHandler handler = exitScript;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise elapsed time event handler

		/// <summary>
		///  Time has elapsed
		/// </summary>
		protected genericStepError raise_elapsedTime(StepState value0, String value1)
		{
			ScriptHandler handler = elapsedTime;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise recoverable error event handler

		/// <summary>
		/// Recoverable error event
		/// </summary>
		protected genericStepError raise_recoverableErrorInScript(StepState value0, String value1)
		{
			ScriptHandler handler = recoverableErrorInScript;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise enter sample event handler

		/// <summary>
		///  Sample entered event
		/// </summary>
		protected genericStepError raise_enterSample(StepState value0, String value1)
		{
			ScriptHandler handler = enterSample;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise exit sample event handler

		/// <summary>
		///  Sample exit event
		/// </summary>
		protected genericStepError raise_exitSample(StepState value0, String value1)
		{
			ScriptHandler handler = exitSample;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise iteration handler event handler

		/// <summary>
		///  Iteration entered event
		/// </summary>
		protected genericStepError raise_enterIteration(StepState value0, String value1)
		{
			ScriptHandler handler = enterIteration;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#region: raise exit iteration event handler

		/// <summary>
		///  Iteration event
		/// </summary>
		protected genericStepError raise_exitIteration(StepState value0, String value1)
		{
			ScriptHandler handler = exitIteration;

			// Event will be null if there are no subscribers 
			if (handler != null)
			{
				return handler(value0, value1);
			}

			return null;
		}

		#endregion

		#endregion
	}
}
