/*
 * A WinForms user control that both builds and runs scripts. The constructor wires a composite
 * logger (timestamped file plus console), registers three step types through AddStep and fills the
 * script list. While editing, StepSelectorList and the StepEditControl tabs are kept in step by
 * index, and the Add Step button appends factory-made steps to theBlock, descending into loop
 * steps through loopStack. Running queues theScript on a thread-pool thread guarded by the
 * runThread lock. The script's exitScript event calls RunScript_Done, which resets the buttons by
 * marshalling property sets onto the UI thread.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using BitFactory.Logging;
using LoggerExtension;
using Utilities;

namespace ScriptEngine
{
    public class ScriptEngineControl : UserControl
    {
        protected Script theScript;

        /// <summary>
        /// Container that receives steps from the Add Step button; it is theScript until a loop
        /// step is added, after which that loop receives the steps.
        /// </summary>
        protected ScriptContainer theBlock;

        /// <summary>
        /// Holds the enclosing containers, pushed each time a loop step becomes theBlock.
        /// </summary>
        protected Stack<ScriptContainer> loopStack;

        /// <summary>
        /// Result of the last theScript.Run; the worker thread writes it and RunScript_Done reads
        /// it, both while holding the runThread lock.
        /// </summary>
        protected genericStepError runState;

        /// <summary>
        /// Used only as the monitor object for Monitor.Enter and Monitor.Exit; no thread is stored
        /// here.
        /// </summary>
        protected object runThread;

        private ComboBox scriptSelector;

        /// <summary>
        /// Directory snapshot from the last script-list rebuild. Its LastWriteTime lets
        /// scriptSelector_Click skip rebuilding, and it is static, so every instance shares it.
        /// </summary>
        private static DirectoryInfo prevDir = null;

        /// <summary>
        /// Index of the last handled script selection, also static. Indices 0 and 1 are the fixed
        /// "Choose a Script" and "Create a New Script" entries.
        /// </summary>
        private static int prevSelection = 0;

        /// <summary>
        /// Matches SetControlPropertyValue so that method can pass itself to Control.Invoke.
        /// </summary>
        public delegate void SetControlValueCallback(Control ctl, string propName, object propValue);

        protected threadedCompositeLogger logger;

        private System.Windows.Forms.TextBox consoleBox;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.Button abortButton;
        private System.Windows.Forms.Button pauseButton;

        protected FeedbackWriter consoleString;
        private System.Windows.Forms.Label StepTitleLabel;
        private System.Windows.Forms.ComboBox StepSelectorList;
        private System.Windows.Forms.TabControl StepEditControl;
        private System.Windows.Forms.TextBox ScriptDisplay;
        private System.Windows.Forms.Label ScriptEditorLabel;
        private System.Windows.Forms.Label scriptNameLabel;
        private System.Windows.Forms.Button addStepButton;
        private System.Windows.Forms.Label commentLabel;
        private System.Windows.Forms.TextBox commentTextBox;
        private System.Windows.Forms.Button saveScriptButton;
        private System.Windows.Forms.Button cancelButton;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set by OverrideEditControl; static, so one value is shared by all instances.
        /// </summary>
        protected static UserControl _editorControl = null;

        /// <summary>
        /// Registers the step with ScriptFactory, adds its edit tab if it has one, and lists its
        /// Type. Tab and list positions line up only while every registered step supplies a tab,
        /// because the two controls are synchronised by index.
        /// </summary>
        public bool AddStep(ScriptStep newStep)
        {
            TabPage page = null;
            ScriptFactory.Add(newStep);
            page = newStep.editTab();
            if (page != null)
            {
                StepEditControl.Controls.Add(page);
            }
            StepSelectorList.Items.Add(newStep.Type);
            return true;
        }

        /// <summary>
        /// Removal uses the editTab and Type of the instance passed in. A newly created instance
        /// removes the registered entries only if those values match.
        /// </summary>
        public bool RemoveStep(ScriptStep newStep)
        {
            ScriptFactory.Remove(newStep);
            StepEditControl.Controls.Remove(newStep.editTab());
            StepSelectorList.Items.Remove(newStep.Type);
            return true;
        }

        public ScriptEngineControl()
        {
            string folderPath = null;
            BitFactory.Logging.TextWriterLogger consoleLogger = null;
            string timeSuffix = null;
            
            BitFactory.Logging.FileLogger scriptLogger = null;
            DirectoryInfo di2 = null;
            FileInfo[] Files = null;

            InitializeComponent();

            // Starts with an empty script that is also the block receiving steps.
            theScript = new Script("");
            theBlock = theScript;

            runState = StepError.NoError;
            runThread = new object();
            loopStack = new Stack<ScriptContainer>();

            folderPath = SystemSettings.Only.LogFilesFolder;

            consoleLogger = new BitFactory.Logging.TextWriterLogger(Console.Out);

            // today's date/time+".log"
            timeSuffix = String.Format("Log{0}_{1:d2}_{2:d2}_{3:d2}_{4:d2}_{5:d2}",
                DateTime.Now.Year,
                DateTime.Now.Month,
                DateTime.Now.Day,
                DateTime.Now.Hour,
                DateTime.Now.Minute,
                DateTime.Now.Second);

            // Joins folderPath, a backslash, "ScriptLog", the time suffix and ".log". The suffix
            // changes each second, so each construction normally gets its own log file.
            scriptLogger = new BitFactory.Logging.FileLogger(folderPath + @"\" + "ScriptLog" +timeSuffix+".log");
            // Every message logged goes to both the script log file and the console.
            // ScriptStep.SetLogger gives the steps the same composite logger.
            logger = new threadedCompositeLogger();
            logger.AddLogger("scriptLogFile", scriptLogger);
            logger.AddLogger("consoleLog", consoleLogger);
            ScriptStep.SetLogger(logger);

            // create the script data path if it does not exist
            if (!Directory.Exists(SystemSettings.GetScriptDataPath()))
            {
                Directory.CreateDirectory(SystemSettings.GetScriptDataPath());
            }
            // This first list comes from *.txt files in the working directory. The
            // scriptSelector_Click call below rebuilds it from the script data path whenever
            // prevDir is still null.
            di2 = new DirectoryInfo("."); ;
            Files = di2.GetFiles("*.txt");
            // These two fixed entries must stay at indices 0 and 1, because the selection handler
            // tests prevSelection against those values.
            scriptSelector.Items.Add("Choose a Script");
            scriptSelector.Items.Add("Create a New Script");
            scriptSelector.Items.AddRange(di2.GetFiles("*.txt"));
            scriptSelector.Text = "Choose a Script";


            // The designer tabs are cleared so only registered steps have tabs. The order of the
            // AddStep calls sets the matching indices 0, 1 and 2 in both the tab control and the
            // list. theScript is registered with the factory, but its tab is added only when a new
            // script is being created.
            StepEditControl.SuspendLayout();
            StepEditControl.Controls.Clear();
            ScriptFactory.Add(theScript);
            AddStep(new CountingLoop());
            AddStep(new Prompt());
            AddStep(new Delay());
            StepEditControl.ResumeLayout(false);

            // Setting SelectedIndex raises StepSelectorList_SelectedIndexChanged, which selects
            // the first tab as well.
            scriptSelector_Click(null, null);
            StepSelectorList.SelectedIndex = 0;
            
        }

        /// <summary>
        /// Unregisters the three step types in the reverse of their registration order and clears
        /// the factory. base.Dispose(true) sits in finally, so it still runs if that cleanup
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (this != null && StepEditControl != null)
                    {
                        RemoveStep(new Delay());
                        RemoveStep(new Prompt());
                        RemoveStep(new CountingLoop());
                    }

                    ScriptFactory.Clear();

                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            this.StepTitleLabel = new System.Windows.Forms.Label();
            this.StepSelectorList = new System.Windows.Forms.ComboBox();
            this.StepEditControl = new System.Windows.Forms.TabControl();
            this.ScriptDisplay = new System.Windows.Forms.TextBox();
            this.ScriptEditorLabel = new System.Windows.Forms.Label();
            this.scriptNameLabel = new System.Windows.Forms.Label();
            this.addStepButton = new System.Windows.Forms.Button();
            this.commentLabel = new System.Windows.Forms.Label();
            this.commentTextBox = new System.Windows.Forms.TextBox();
            this.saveScriptButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.scriptSelector = new System.Windows.Forms.ComboBox();
            this.consoleBox = new System.Windows.Forms.TextBox();
            this.runButton = new System.Windows.Forms.Button();
            this.abortButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // StepTitleLabel
            // 
            this.StepTitleLabel.AutoSize = true;
            this.StepTitleLabel.Location = new System.Drawing.Point(481, 50);
            this.StepTitleLabel.Name = "StepTitleLabel";
            this.StepTitleLabel.Size = new System.Drawing.Size(56, 13);
            this.StepTitleLabel.TabIndex = 0;
            this.StepTitleLabel.Text = "Step Type";
            // 
            // StepSelectorList
            // 
            this.StepSelectorList.AllowDrop = true;
            this.StepSelectorList.FormattingEnabled = true;
            this.StepSelectorList.Location = new System.Drawing.Point(585, 47);
            this.StepSelectorList.Name = "StepSelectorList";
            this.StepSelectorList.Size = new System.Drawing.Size(127, 21);
            this.StepSelectorList.TabIndex = 1;
            this.StepSelectorList.SelectedIndexChanged += new System.EventHandler(this.StepSelectorList_SelectedIndexChanged);
            // 
            // StepEditControl
            // 
            this.StepEditControl.Location = new System.Drawing.Point(398, 73);
            this.StepEditControl.Name = "StepEditControl";
            this.StepEditControl.SelectedIndex = 0;
            this.StepEditControl.Size = new System.Drawing.Size(369, 227);
            this.StepEditControl.TabIndex = 2;
            this.StepEditControl.SelectedIndexChanged += new System.EventHandler(this.StepEditControl_SelectedIndexChanged);
            // 
            // ScriptDisplay
            // 
            this.ScriptDisplay.Location = new System.Drawing.Point(35, 71);
            this.ScriptDisplay.Multiline = true;
            this.ScriptDisplay.Name = "ScriptDisplay";
            this.ScriptDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ScriptDisplay.Size = new System.Drawing.Size(299, 302);
            this.ScriptDisplay.TabIndex = 3;
            this.ScriptDisplay.Text = "Select a step from the Step Type dialog to the right and add it to the script. Co" +
                "ntinue until the Script is complete.";
            // 
            // ScriptEditorLabel
            // 
            this.ScriptEditorLabel.AutoSize = true;
            this.ScriptEditorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ScriptEditorLabel.Location = new System.Drawing.Point(325, 12);
            this.ScriptEditorLabel.Name = "ScriptEditorLabel";
            this.ScriptEditorLabel.Size = new System.Drawing.Size(111, 24);
            this.ScriptEditorLabel.TabIndex = 4;
            this.ScriptEditorLabel.Text = "Script Editor";
            // 
            // scriptNameLabel
            // 
            this.scriptNameLabel.AutoSize = true;
            this.scriptNameLabel.Location = new System.Drawing.Point(32, 50);
            this.scriptNameLabel.Name = "scriptNameLabel";
            this.scriptNameLabel.Size = new System.Drawing.Size(65, 13);
            this.scriptNameLabel.TabIndex = 6;
            this.scriptNameLabel.Text = "Script Name";
            // 
            // addStepButton
            // 
            this.addStepButton.Location = new System.Drawing.Point(398, 358);
            this.addStepButton.Name = "addStepButton";
            this.addStepButton.Size = new System.Drawing.Size(75, 23);
            this.addStepButton.TabIndex = 7;
            this.addStepButton.Text = "Add Step";
            this.addStepButton.UseVisualStyleBackColor = true;
            this.addStepButton.Click += new System.EventHandler(this.addStepButton_Click);
            // 
            // commentLabel
            // 
            this.commentLabel.AutoSize = true;
            this.commentLabel.Location = new System.Drawing.Point(399, 303);
            this.commentLabel.Name = "commentLabel";
            this.commentLabel.Size = new System.Drawing.Size(97, 13);
            this.commentLabel.TabIndex = 8;
            this.commentLabel.Text = "Comment (optional)";
            // 
            // commentTextBox
            // 
            this.commentTextBox.Location = new System.Drawing.Point(398, 319);
            this.commentTextBox.Multiline = true;
            this.commentTextBox.Name = "commentTextBox";
            this.commentTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.commentTextBox.Size = new System.Drawing.Size(361, 33);
            this.commentTextBox.TabIndex = 9;
            this.commentTextBox.Text = "Enter a descriptive comment here";
            // 
            // saveScriptButton
            // 
            this.saveScriptButton.Location = new System.Drawing.Point(711, 414);
            this.saveScriptButton.Name = "saveScriptButton";
            this.saveScriptButton.Size = new System.Drawing.Size(75, 23);
            this.saveScriptButton.TabIndex = 10;
            this.saveScriptButton.Text = "Save";
            this.saveScriptButton.UseVisualStyleBackColor = true;
            this.saveScriptButton.Click += new System.EventHandler(this.saveScriptButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(614, 414);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 11;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // scriptSelector
            // 
            this.scriptSelector.FormattingEnabled = true;
            this.scriptSelector.Location = new System.Drawing.Point(122, 47);
            this.scriptSelector.Name = "scriptSelector";
            this.scriptSelector.Size = new System.Drawing.Size(187, 21);
            this.scriptSelector.TabIndex = 12;
            this.scriptSelector.SelectedIndexChanged += new System.EventHandler(this.scriptSelector_SelectedIndexChanged);
            this.scriptSelector.Click += new System.EventHandler(this.scriptSelector_Click);
            // 
            // consoleBox
            // 
            this.consoleBox.Location = new System.Drawing.Point(846, 95);
            this.consoleBox.Multiline = true;
            this.consoleBox.Name = "consoleBox";
            this.consoleBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.consoleBox.Size = new System.Drawing.Size(203, 257);
            this.consoleBox.TabIndex = 13;
            // 
            // runButton
            // 
            this.runButton.Location = new System.Drawing.Point(44, 414);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(75, 23);
            this.runButton.TabIndex = 14;
            this.runButton.Text = "Run";
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // abortButton
            // 
            this.abortButton.Enabled = false;
            this.abortButton.Location = new System.Drawing.Point(234, 414);
            this.abortButton.Name = "abortButton";
            this.abortButton.Size = new System.Drawing.Size(75, 23);
            this.abortButton.TabIndex = 15;
            this.abortButton.Text = "Abort";
            this.abortButton.UseVisualStyleBackColor = true;
            this.abortButton.Click += new System.EventHandler(this.abortButton_Click);
            // 
            // pauseButton
            // 
            this.pauseButton.Enabled = false;
            this.pauseButton.Location = new System.Drawing.Point(139, 414);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Size = new System.Drawing.Size(75, 23);
            this.pauseButton.TabIndex = 16;
            this.pauseButton.Text = "Pause";
            this.pauseButton.UseVisualStyleBackColor = true;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // ScriptEngineControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pauseButton);
            this.Controls.Add(this.abortButton);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.consoleBox);
            this.Controls.Add(this.scriptSelector);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.saveScriptButton);
            this.Controls.Add(this.commentTextBox);
            this.Controls.Add(this.commentLabel);
            this.Controls.Add(this.addStepButton);
            this.Controls.Add(this.scriptNameLabel);
            this.Controls.Add(this.ScriptEditorLabel);
            this.Controls.Add(this.ScriptDisplay);
            this.Controls.Add(this.StepEditControl);
            this.Controls.Add(this.StepSelectorList);
            this.Controls.Add(this.StepTitleLabel);
            this.Name = "ScriptEngineControl";
            this.Size = new System.Drawing.Size(1120, 461);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The list index is used directly as the tab index; this relies on the registration order
        /// in AddStep.
        /// </summary>
        private void StepSelectorList_SelectedIndexChanged(object sender, EventArgs e)
        {
            StepEditControl.SelectedIndex = StepSelectorList.SelectedIndex;
            StepEditControl.Refresh();
        }

        /// <summary>
        /// Works in two modes. When the script's own tab is selected, it finishes creating the
        /// script; otherwise it builds a step of the type named in StepSelectorList.
        /// </summary>
        private void addStepButton_Click(object sender, EventArgs e)
        {
            ScriptStep step = null;
            step = null;

            if (StepEditControl.SelectedIndex == StepEditControl.Controls.IndexOf(theScript.editTab()))
            {
                theBlock = theScript;
                // The script is finished: it reads its edit tab, takes any comment, loses its tab
                // and is added to the script list by name.
                theScript.Edit();
                step = null ;
                // First record the comment if any
                if (commentTextBox.Text != null && commentTextBox.Text.Length > 0)
                {
                    theScript.Comment = commentTextBox.Text;
                    commentTextBox.Text = "";
                }

                StepEditControl.Controls.Remove(theScript.editTab());
                StepEditControl.SelectedIndex = 0;
                scriptSelector.Items.Add(theScript.Name);
                // Selecting the name raises scriptSelector_SelectedIndexChanged. Because
                // prevSelection is then 1, that handler does not reload the script from a file.
                scriptSelector.SelectedItem = theScript.Name;
                addStepButton.Text = "Add Step";
            }
            else if (StepSelectorList.Text != string.Empty)
            {
                // A null result means the factory does not know this type name, so nothing is
                // added.
                step = ScriptFactory.Create(StepSelectorList.Text);
                if (step != null)
                {
                    step.Edit();
                    if (commentTextBox.Text != null && commentTextBox.Text.Length > 0)
                    {
                        step.Comment = commentTextBox.Text;
                        commentTextBox.Text = "";
                    }
                    logger.LogInfo("Add " + StepSelectorList.Text + " step to script");
                    logger.LogInfo(step.Display());
                    theBlock.Add(step);
                    // After this, later steps go into the new loop, and the enclosing block is
                    // kept on loopStack.
                    if (step.Family == StepFamily.ForLoop || step.Family == StepFamily.WhileLoop)
                    {
                        loopStack.Push(theBlock);
                        theBlock = (ScriptContainer)step;
                        step = null;
                    }
                }
            }
            // Both modes refresh the text view of the whole script.
            ScriptDisplay.Text = theScript.AddLineFeeds();
        }

        private void saveScriptButton_Click(object sender, EventArgs e)
        {
            theScript.Save();
            logger.LogInfo("Save Script " + theScript.Name);
        }

        private void StepEditControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard is needed because, while a script is being created, its tab makes the tab
            // count one higher than the list count. For example, selecting tab 3 when the list has
            // 3 items changes nothing.
            if (StepEditControl.SelectedIndex < StepSelectorList.Items.Count)
            {
                StepSelectorList.SelectedIndex = StepEditControl.SelectedIndex;
                logger.LogInfo("Switch Step to Type " + StepSelectorList.Text);
            }
        }

        /// <summary>
        /// Returns NoError right away, not the script's result. The real outcome lands in runState
        /// and is read back by RunScript_Done. The lock is held only while queueing, and the 50 ms
        /// sleep gives the worker a chance to start.
        /// </summary>
        public genericStepError Run()
        {
            genericStepError result = null;
            WaitCallback methodWorker = null;
            methodWorker = null;
            result = StepError.NoError;
            Monitor.Enter(runThread);
            methodWorker = new WaitCallback(Run);

            ThreadPool.QueueUserWorkItem(methodWorker, "RunScriptThread");
            Monitor.Exit(runThread);
            Thread.Sleep(50);
            return result;
        }

        /// <summary>
        /// Runs on a pool thread. Naming a thread that already has a name throws
        /// InvalidOperationException, which is ignored for reused pool threads. The lock is held
        /// for the whole run, and any exception is logged instead of being thrown.
        /// </summary>
        protected void Run(object state)
        {
            Exception ex = null;
            // set the thread name
            try { Thread.CurrentThread.Name = "Method " + theScript.Name; } catch (InvalidOperationException) { }
            Monitor.Enter(runThread);
            try
            {
                runState = theScript.Run();
            }
            catch (Exception e)
            {
                ex = e;
                logger.LogError("Error " + ex.Message + " running Method " + theScript.Name);
            }
            Monitor.Exit(runThread);
        }

        private void scriptSelector_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Also ends the re-entrant call raised when a Cancel below restores the old index.
            if (scriptSelector.SelectedIndex == prevSelection)
            {
                // No change in selection
                return;
            }
            logger.LogInfo("Script " + scriptSelector.Text + " was selected by user");

            // The unsaved prompt appears only when leaving a real script file (index 2 or higher),
            // not one of the two fixed entries.
            if (theScript.Changed && prevSelection > 1)
            {
                logger.LogWarning("Previous Script " + scriptSelector.Items[prevSelection] + " was not saved");
                DialogResult dr = MessageBox.Show("Script has not been saved", "ScriptEngine", MessageBoxButtons.OKCancel);
                if (dr == DialogResult.Cancel)
                {
                    // Restoring the index raises this handler again, and that call returns at once
                    // because the index now equals prevSelection.
                    scriptSelector.SelectedIndex = prevSelection;
                    logger.LogWarning("Abort attempt to change script");
                    return;
                }
                // otherwise we want to junk the current (unsaved) script
                if (!theScript.Saved)
                {
                    scriptSelector.Items.Remove(theScript.Name);
                    logger.LogWarning("The Contents of Script " + scriptSelector.Items[prevSelection] + " were deleted");
                }
            }
            // Puts the script's own tab on screen and relabels the button. The next Add Step click
            // then takes the script-finishing branch.
            if (scriptSelector.Text == "Create a New Script")
            {
                theScript.Clear();
                StepEditControl.Controls.Add(theScript.editTab());
                StepEditControl.SelectedIndex = StepEditControl.Controls.IndexOf(theScript.editTab());
                addStepButton.Text = "Create Script";
                logger.LogInfo("Create a new Script");
            }
            else if (scriptSelector.Text != "Choose a Script" && prevSelection != 1)
            {
                theScript.Clear();
                logger.LogInfo("Load Script " + scriptSelector.Text);
                theScript.Load(scriptSelector.Text);
            }
            ScriptDisplay.Text = theScript.AddLineFeeds();
            prevSelection = scriptSelector.SelectedIndex;
        }

        /// <summary>
        /// Rebuilds the list from the script data path only when that directory's LastWriteTime
        /// differs from the saved snapshot. The first call, with prevDir null, always rebuilds.
        /// </summary>
        private void scriptSelector_Click(object sender, EventArgs e)
        {
            DirectoryInfo di = null;
            DateTime currentTime;
            FileInfo[] Files = null;

            di = new DirectoryInfo(SystemSettings.GetScriptDataPath());
            if (prevDir != null)
            {
                currentTime = prevDir.LastWriteTime;
                if (di.LastWriteTime == currentTime)
                    return;
            }
            Files = di.GetFiles("*.txt");
            scriptSelector.Items.Clear();
            scriptSelector.Items.Add("Choose a Script");
            scriptSelector.Items.Add("Create a New Script");
            scriptSelector.Items.AddRange(di.GetFiles("*.txt"));
            scriptSelector.Refresh();
            prevDir = di;
        }

        public Script CurrentScript
        {
            get { return theScript; }
            set { theScript = value; }
        }

        /// <summary>
        /// The setter appends ".txt" unless it appears after the first character, so "Test" becomes
        /// "Test.txt". It selects the first item whose text equals the result. With no match, index
        /// stays 0 and "Choose a Script" is selected.
        /// </summary>
        public string CurrentScriptName
        {
            get { return theScript.Name; }
            set
            {
                int index = 0;
                if (value.IndexOf(".txt") < 1)
                {
                    value += ".txt";
                }
                // search the Methods list box for the selected Script Name
                for (int i = 0; i < scriptSelector.Items.Count; i++)
                {
                    string testMethod = scriptSelector.Items[i].ToString();
                    if (testMethod == value)
                    {
                        index = i;
                        break;
                    }
                }
                if (index >= 0 && index < scriptSelector.Items.Count)
                {
                    scriptSelector.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Adds the caller's logger under the fixed key "parentLogger" and returns the composite so
        /// the caller can log through it.
        /// </summary>
        public BitFactory.Logging.Logger AddLogger(BitFactory.Logging.Logger aLogger)
        {
            logger.AddLogger("parentLogger", aLogger);
            return logger;
        }

        //---------------------------------------------------
        // SafeControlUpdate
        //---------------------------------------------------
        // Synopsis : 
        //    This method is used when a thread 
        //    needs to update a property of a control
        private void SetControlPropertyValue(Control ctl, string propName, object propValue)
        {
            object[] myControl = null;
            // get text Property of Control
            PropertyInfo[] properties;
            PropertyInfo theProperty;
            Type t;
            PropertyInfo[] PropertyInfo1;

            myControl = null;
            t = null;
            properties = null;
            theProperty = null;
            PropertyInfo1 = null;

            // On a non-UI thread, the call re-runs itself through Control.Invoke with the same
            // arguments and waits for it. On the UI thread, it sets every public property whose
            // name matches case-insensitively, so "enabled" sets Enabled. If nothing matches,
            // nothing changes.
            if (ctl.InvokeRequired)
            {
                SetControlValueCallback d = new SetControlValueCallback(SetControlPropertyValue);
                myControl = new object[] { ctl, propName, propValue };
                ctl.Invoke(d, myControl);
            }
            else
            {
                t = ctl.GetType();
                properties = t.GetProperties();
                // find property
                PropertyInfo1 = properties;
                for (int idx = 0, loopTo = PropertyInfo1.Length - 1; idx <= loopTo; idx++)
                {
                    theProperty = PropertyInfo1[idx];
                    if (theProperty.Name.ToUpper() == propName.ToUpper())
                    {
                        theProperty.SetValue(ctl, propValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the static Abort flag, enables Pause and Abort, and subscribes RunScript_Done
        /// before starting, so each run adds one handler, which RunScript_Done removes.
        /// </summary>
        private void runButton_Click(object sender, EventArgs e)
        {
            if (theScript != null)
            {
                ScriptStep.Abort = false;
                pauseButton.Enabled = true;
                abortButton.Enabled = true;
                this.Refresh();
                CurrentScript.exitScript += new ScriptHandler(RunScript_Done);
                this.Run();
            }
        }

        /// <summary>
        /// May be called off the UI thread, which is why the buttons are changed through
        /// SetControlPropertyValue. The new delegate used for removal matches the subscribed one by
        /// target and method.
        /// </summary>
        private genericStepError RunScript_Done(StepState State, string description)
        {
            genericStepError result = null;
            SetControlPropertyValue(pauseButton, "Text", "Pause");
            SetControlPropertyValue(pauseButton, "Enabled", false);

            SetControlPropertyValue(abortButton, "Enabled", false);
            // Method is done
            CurrentScript.exitScript -= new ScriptHandler(RunScript_Done);
            Monitor.Enter(runThread);
            result = runState;
            Monitor.Exit(runThread);
            return result;
        }

        /// <summary>
        /// Abort is a static flag on ScriptStep that every step instance sees, and the pause label
        /// is reset for the next run.
        /// </summary>
        private void abortButton_Click(object sender, EventArgs e)
        {
            pauseButton.Text = "Pause";
            ScriptStep.Abort = true;
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            // The label shows the action of the next click: while paused it reads "Resume", and
            // the flag is flipped after the label changes.
            if (ScriptStep.Pause)
            {
                pauseButton.Text = "Pause";
            }
            else
            {
                pauseButton.Text = "Resume";
            }
            pauseButton.Refresh();
            ScriptStep.Pause = ScriptStep.Pause ? false : true;
        }

        /// <summary>
        /// Stores the control in the shared static field and always returns 0.
        /// </summary>
        public int OverrideEditControl(UserControl newControl)
        {
            _editorControl = newControl;
            return 0;
        }

        public void Edit()
        {
            return;
        }
    }
}
