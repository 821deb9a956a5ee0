/*
 * Top-level script: a container that carries a name, version, comment and change flags, and runs
 * its block in fixed phases. Run resets the shared pause and abort flags and raises an enter
 * event. It then checks for pause or abort, runs PreRun, runs the block, runs PostRun, and raises
 * a closing event chosen by the final state. Each phase writes its result into _scriptState and
 * _scriptMsg instead of throwing. Load reads a text file under the script data path through Parse,
 * and Save writes Display output with carriage returns added. StepTypeList records the step types
 * this script uses, keyed by type.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using Utilities;

using System.Runtime.InteropServices;
using BitFactory.Logging;
using System.IO;
namespace ScriptEngine
{
		public partial class Script : ScriptContainer
		{
		
		
			/// <summary>
			/// Makes a new list with the same step objects as the source. The version is set after
			/// Init because Init resets it to zero.
			/// </summary>
			public Script(Script script) : base(script._name, "Script")
			{
				_name	= script._name;
				_TheBlock = new System.Collections.Generic.LinkedList<ScriptStep>(script._TheBlock);
				Comment = script.Comment;
				_type   = script._type;
				Init();
				_version= script._version;
			}

			public Script(string name) : base(name, "Script")
			{
				Init();
			}
			
			public void Init()
			{
				// A new script counts as changed and unsaved until Load or Save clears this.
				Changed			= true;
				Saved			= false;
				_cmd			= "Script";
				Family			= StepFamily.Container;
				_version        = 0;
				// The script is its own ancestor, so its enter and exit events are raised on
				// itself.
				_ancestor		= this;

				// Starts a fresh type list holding only this script under its own type.
				StepTypeList = new ListDictionary();
				StepTypeList.Add(Type, this);

				_editControl	= _scriptEditControl;
				// The edit tab and its controls are static and built once, and are shared by every
				// script.
				if(scriptEditTab == null)
				{
					scriptEditTab      = new TabPage();
					scriptName         = new TextBox();
					scriptNameLabel    = new Label();
					scriptInstructionLabel   = new Label();
					//****************************************
					// Defaults for the edit page
					//****************************************
					scriptEditTab.Text = "New Script";
 
					// scriptName
					// 
					scriptName.Location = new System.Drawing.Point(103, 45);
					scriptName.Name = "scriptName";
					scriptName.Size = new System.Drawing.Size(204, 20);
					scriptName.TabIndex = 1;
					// 
					// scriptNameLabel
					// 
					scriptNameLabel.AutoSize = true;
					scriptNameLabel.Location = new System.Drawing.Point(32, 50);
					scriptNameLabel.Name = "scriptNameLabel";
					scriptNameLabel.Size = new System.Drawing.Size(65, 13);
					scriptNameLabel.TabIndex = 0;
					scriptNameLabel.Text = "Script Name";
					// 
					// scriptInstructionLabel
					// 
					scriptInstructionLabel.AutoSize = true;
					scriptInstructionLabel.Location = new System.Drawing.Point(32, 150);
					scriptInstructionLabel.Name = "scriptInstructionLabel";
					scriptInstructionLabel.Size = new System.Drawing.Size(65, 26);
					scriptInstructionLabel.TabIndex = 0;
					scriptInstructionLabel.Text = "Enter a name for the script and an optional comment\n" +
						"\tThen click 'Add Step' to start the Script";

					scriptEditTab.Controls.Add(scriptNameLabel);
					scriptEditTab.Controls.Add(scriptInstructionLabel);
					scriptEditTab.Controls.Add(scriptName);
				}
			}

			public override ScriptStep Create(string Name)
			{
				// Numbering starts at 1 on the first Create. Unnamed scripts become
				// ScriptUnnamed1, ScriptUnnamed2 and so on, across all scripts.
				if(!_instanceDefined)
				{
					_instanceDefined = true;
					Instance = 1;
				}
				if(Name == null)
				{
					Name = "ScriptUnnamed" + Instance++;
				}
				ScriptStep  newStep = new Script(Name);
				
				return newStep;
			}
			static private bool _instanceDefined = false;
			static private uint Instance;

			/// <summary>
			/// Turns a pending abort into the Aborted state and any other error into the Error
			/// state. Either way it logs the message and returns the error, so Run skips every
			/// later phase.
			/// </summary>
			protected genericStepError CheckOnStart(StepMode mode)
			{
				genericStepError        err = StepError.NoError;
				
				try
				{
					err = CheckForPauseOrAbort();
					if(err != StepError.NoError)
					{
						if(err == StepError.Abort)
						{
							_scriptMsg = "Script Aborted: " +  _name;
							_scriptState = StepState.Aborted;
						}
						else
						{
							_scriptMsg = "Script Error (CheckForPauseOrAbort): " +  err.ModuleName + ", " + err.ModuleId + ", " + err.Message;
							_scriptState = StepState.Error;
						}
						_logger.LogError(_scriptMsg);
					}
				}
				catch (Exception e)
				{
					_scriptMsg = "Script Error (CheckForPauseOrAbort() Exception): " +  e.Message;
					_scriptState = StepState.Error;
					_logger.LogError(_scriptMsg);
					err = StepError.ApplicationError;
				}
				return err;
			}

			protected genericStepError ExecutePreRun(StepMode mode)
			{
				genericStepError        err = StepError.NoError;
				try
				{
					err = PreRun(mode);
					if(err != StepError.NoError)
					{
						_scriptMsg      = "Script Error (Pre-Run): " +  err.ModuleName + ", " + err.ModuleId + ", " + err.Message;	
						_scriptState    = StepState.Error;	
						_logger.LogError(_scriptMsg);
					}
				}
				catch(Exception e)
				{
					_scriptMsg      = "Script Error (Pre-Run Exception):" +  e.Message;
					_scriptState    = StepState.Error;
					_logger.LogError(_scriptMsg);
				}
				return err;
			}

			/// <summary>
			/// Runs the block through the container's Run. An abort sets Aborted, other errors set
			/// Error, and success sets ExitScript with "Aborted" or "Completed" depending on the
			/// shared Abort flag.
			/// </summary>
			protected genericStepError ExecuteRun(StepMode mode)
			{
				genericStepError err = StepError.NoError;

				try
				{
					err = base.Run(mode);
					if(err != StepError.NoError)
					{
						if(err == StepError.Abort)
						{
							_scriptMsg = 
								"Script Aborted: " +  _name;
							_scriptState = StepState.Aborted;

						}
						else
						{
							_scriptMsg = "Script Error (Run): " +  err.ModuleName + ", " + err.ModuleId + ", " + err.Message;
							_scriptState = StepState.Error;
						}
						_logger.LogError(_scriptMsg);
					}
					else
					{
						if(Abort)
						{
							_scriptMsg = "Aborted";
						}
						else
						{
							_scriptMsg = "Completed";
						}	
						this._scriptState = StepState.ExitScript;
					}
				}
				catch(Exception e)
				{
					_scriptMsg = "Script Error (Run Exception): " +  e.Message;
					_scriptState = StepState.Error;
					_logger.LogError(_scriptMsg);
				}

				return err;
			}

			/// <summary>
			/// Run calls this whenever the start check passed, even after a failed PreRun. Unless
			/// the state is Error, it replaces the state with ExitScript and resets the message, so
			/// an Aborted run ends as ExitScript with "Aborted".
			/// </summary>
			protected void ExecutePostRun(StepMode mode)
			{
				try
				{
					PostRun(mode);
					if(_scriptState != StepState.Error)
					{
						// ON SUCCESSFUL EXECUTION
						if(Abort)
						{
							_scriptMsg = "Aborted";
						}
						else
						{
							_scriptMsg = "Completed";
						}	
						_scriptState = StepState.ExitScript;
					}
				}
				catch(Exception e)
				{
					_scriptMsg = "Script Error (Post-Run Exception):" +  e.Message;
					_scriptState = StepState.Error;
					_logger.LogError(_scriptMsg);
				}
			}

			
			
			/// <summary>
			/// Sends the event to the ancestor script. EnterScript goes to the enter event;
			/// ExitScript, Idle and Error go to the exit event with that state. Aborted matches no
			/// branch, so a run stopped by the start check raises no closing event.
			/// </summary>
			protected void RaiseEvent(StepState scriptState, string scriptMsg)
			{
				try
				{
					Script ancestor = (Script)_ancestor;
					if(ancestor==null)
					{
						_logger.LogError("RaiseEvent() Error: safe_cast<Script ^>(_ancestor) returned [nullptr]");
						return;
					}

					if (scriptState == StepState.EnterScript)
						ancestor.raise_enterScript(StepState.EnterScript, scriptMsg);
					else if (scriptState == StepState.ExitScript)
						ancestor.raise_exitScript(StepState.ExitScript, scriptMsg);
					else if (scriptState == StepState.Idle)
						ancestor.raise_exitScript(StepState.Idle, scriptMsg);
					else if (scriptState == StepState.Error)
						ancestor.raise_exitScript(StepState.Error, scriptMsg);
				}
				catch(Exception e)
				{
					_logger.LogError("RaiseEvent() Exception: " + e.Message);
				}
			}

			public override genericStepError Run(StepMode mode)
			{
				genericStepError err = StepError.NoError;
	
				// Start setting up to run
				_scriptRunning = true;
				_scriptMsg = "Enter Script: " +  _name;
				_scriptState = StepState.EnterScript;
				// Pause and Abort are static on ScriptStep and shared by all steps, so requests
				// made before this run starts are cleared here.
				ScriptStep.Pause = false;
				ScriptStep.Abort = false;
				
				_logger.LogInfo(_scriptMsg);
				// The enter event is raised before any check, so listeners hear it even when the
				// start check then fails.
				RaiseEvent(_scriptState, _scriptMsg);
				
				//****************************************
				// Script Run
				//****************************************
				err = CheckOnStart(mode);
				if(err == StepError.NoError)
				{
					err = ExecutePreRun(mode);
					if(err == StepError.NoError)
					{
						err = ExecuteRun(mode);
					}
					ExecutePostRun(mode);
				}
				// Raise the done event
				RaiseEvent(_scriptState, _scriptMsg);
				
				_logger.LogInfo("Exit Script: " +  _name);

				_scriptRunning = false;
				return err;
			}

			/// <summary>
			/// Empties the type list too, including this script's own entry that Init added.
			/// </summary>
			public override void Clear()
			{
				base.Clear();
				this.Changed = true;
				this.Saved = false;
				this._version      = 0;
				StepTypeList.Clear();
			}

			public override string Display(StepFormat format)
			{
				string  content = DisplayAsScriptStep(format);
				// Gives the header Parse expects, for example "Script Demo version 3", followed by
				// the block.
				content += _cmd + " " + _name + " version " + _version;
				content += base.Display(format);
				
				return content;
			}

			public override genericStepError Parse(string text, System.IO.TextReader input)
			{
			genericStepError err = StepError.ParseError;
			bool done = false;
	        
				// Skips lines until a "Script name" header. A line starting with "//" replaces the
				// comment, so the last one before the header wins. The loop reads one more line
				// after the block before it stops.
				while(!done)
				{
					err = ParseAsScriptStep(text, input);
					if(err == StepError.NoError)
					{
						if ( tokens[0] == _cmd &&
							tokens.Length >= 2)
						{
							this.Name = tokens[1];

							// The version is optional: "Script Demo" keeps the current version,
							// while "Script Demo version 3" sets it to 3.
							if(tokens.Length >= 4 && tokens[2] == "version")
							{
								_version = Convert.ToUInt32(tokens[3]);
							}

							// Parse the block until the "}"
							err = base.Parse("{", input);
							done = true;
						}
						else
						{
							if(tokens[0] == "//")
							{
								Comment = string.Join(" ", tokens, 1, tokens.Length-1);
							}
						}
					}
					text = input.ReadLine();
				}
				return err;
			}
			
		    public override uint Edit()
			{
				this.Name = scriptName.Text;
				this.Changed = true;
				uint err = 0;
				return err;
			}
			static protected TabPage scriptEditTab = null;
			static private TextBox scriptName = null;
			static private Label scriptNameLabel = null;
			static private Label scriptInstructionLabel = null;

			static private UserControl _scriptEditControl = null;

			public override TabPage editTab()
			{
				TabPage page = scriptEditTab;
				return page;
			}

			public override genericStepError OverrideEditControl(UserControl newControl)
			{
				_scriptEditControl = newControl;
				genericStepError err = StepError.NoError;
				return err;
			}

			public Script Load(string name)
			{
				// ".txt" is added only if the name does not contain it anywhere. For example,
				// "demo" opens "demo.txt" in the script data folder.
				string fullName = Utilities.SystemSettings.GetScriptDataPath() + @"\" + name;
				StreamReader source;
				Script result = null;
				_version = 0;
				_ancestor = this;
					
				if(fullName.IndexOf(".txt") < 0)
					fullName += ".txt";
				try
				{
					source = File.OpenText(fullName);
					string text = source.ReadLine();
					// Parse takes the first line as its header candidate and reads the rest from
					// the same reader.
					Parse(text, source);

					source.Close();
					this.Changed = false;
					this.Saved = true;
					result = this;
				}
				catch (Exception e)
				{
					// On failure the result is null, but any fields that Parse had already filled
					// stay set.
					_logger.LogError("Error trying to Load Script. "+ fullName + " " + e.Message);
					result = null;
				}
				
				DisplayStepTypes();

				return result;
			}
		
			/// <summary>
			/// Returns Display output with a carriage return before each line feed. For "a\nb": 'a'
			/// goes to index 0 and j becomes 1; '\n' is added, CR is inserted at index 1, and j
			/// becomes 3; then 'b' follows, giving "a\r\nb".
			/// </summary>
			public string AddLineFeeds()
			{
				//****************************************
				// Add carriage returns
				// Inserted before line feeds
				//****************************************
				char[]	theCArray = this.Display().ToCharArray();
				string	result;
				int i;
				int j;
				System.Collections.ArrayList theBuffer = new System.Collections.ArrayList(Display().Length);

				i = 0; j = 0;
				while(i < Display().Length)
				{
					theBuffer.Add(theCArray[i]);
					if(theCArray[i] == '\n')
					{
						theBuffer.Insert(j, (char)0xd);
						++j;
					}
					++i;
					++j;
				}
				theCArray = new char[theBuffer.Count];
				for(i = 0; i < theBuffer.Count; i++)
				{
					theCArray[i] = Convert.ToChar(theBuffer[i]);
				}
				result = new String(theCArray);
				return result;
			}

			public genericStepError Save(string inScriptName)
			{
				char[] buf;
				StreamWriter source;
				genericStepError err = StepError.NoError;
				string fullName = Utilities.SystemSettings.GetScriptDataPath() + @"\" + inScriptName + ".txt" ;

				err = StepError.NoError;
				// The version rises before the file is opened, so a failed write still increases
				// it.
				_version = _version + 1;
 
				try
				{
					// CreateText overwrites any existing file of that name.
					source = File.CreateText(fullName);

					string theText = AddLineFeeds();

					buf = theText.ToCharArray();
					source.Write(buf, 0, buf.Length);

					source.Close();
					this.Changed = false;
					this.Saved = true;
				}
				catch (Exception e)
				{
					_logger.LogError("Error trying to save Script. "+ fullName + " " + e.Message);
					err = StepError.CannotWriteFile;
				}
			
				return err;
			}

			public genericStepError Save()
			{
				// Saves under the script's current name, which Edit or Parse may have changed
				// since loading.
				genericStepError err = Save(this._name);
				return err;
			}

			protected uint _version;
			
			public uint Version
			{
				get
				{
					uint result = this._version;
					return result;
				}
			}

			/// <summary>
			/// Marshals the result as a one-byte boolean for native callers.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool IsRunning()
			{
				bool result = this._scriptRunning;
				return result;
			}
			protected StepState _scriptState;
			protected bool _scriptRunning;
			protected string _scriptMsg;

			/// <summary>
			/// Records a step type once. Scripts are left out, and a type already in the list makes
			/// ListDictionary throw, which becomes a warning and a false result.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool AddStepType(ScriptStep newStep)
			{
				bool result = true;
				// Do not add scripts
				if(newStep.Type != "Script")
				{
					_logger.LogInfo("Add step type " + newStep.Type + " to the list of types in this script");
					try
					{
						StepTypeList.Add(newStep.Type, newStep);
					}
					catch(Exception e)
					{
						_logger.LogWarning("Error " + e.Message  + " adding " + newStep.Type + " to StepTypeList");
						result = false;
					}
				}
				return result;
			}
			protected ListDictionary StepTypeList;

			// Editable public elements
			
			
			private bool _changed;
						
			/// <summary>
			/// Set by Init, Clear and Edit, and cleared by a successful Load or Save.
			/// </summary>
			public bool Changed
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					bool result = _changed;
					return result;
				}
				[param: MarshalAs(UnmanagedType.U1)]
				set
				{
					_changed = value;
				}
			}
			
			private bool _saved;
			
			public bool Saved
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					bool result = _saved;
					return result;
				}
				[param: MarshalAs(UnmanagedType.U1)]
				set
				{
					_saved = value;
				}
			}
			}
}
