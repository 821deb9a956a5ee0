/*
 * Drives the method panel: it fills a pop-up grid with the saved methods for the current
 * instrument model and builds a stack of step panels for the chosen method. It also shows the
 * method's temperature limits and notes, and during a run turns progress callbacks into
 * remaining-time, remaining-repeat and sample-status displays. LoadStepsFromMethod is the central
 * entry point. It clears and refills the step-keyed and sample-keyed dictionaries that
 * SetStepRunning, SetStepCompleted, UpdateStepElapsedTime and UpdateStepPanelDuration later read
 * and update, so it must run before any run callbacks arrive. Static helpers reach the live panel
 * through the Instance field, and login state decides which create and edit buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using ScriptEngine;
using Utilities;

namespace TalvoTor
{
    public partial class MethodPanel : UserControl
    {
        #region Constructors
        /// <summary>
        /// Builds the designer controls and publishes this panel as the static Instance, so the
        /// latest constructed panel is the one that stepPanel_StepClicked and SaveMethod update.
        /// </summary>
        public MethodPanel()
        {
            InitializeComponent();
            Instance = this;
        }
        #endregion

        #region Delegates and Events
        /// <summary>
        /// StepsLoaded is raised by LoadStepsFromMethod with true after a method's panels are
        /// built, and with false only on its early path where no method ends up loaded.
        /// </summary>
        public delegate void StepsLoadedHandler(bool bLoaded);        
        public event StepsLoadedHandler StepsLoaded = null;
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFull;
        private Telerik.WinControls.UI.RadPanel panelMethod;
        private Telerik.WinControls.UI.RadButton radButtonDropDown;
        private Telerik.WinControls.UI.RadButton radButtonChangeMethod;
        private Telerik.WinControls.UI.RadButton radButtonNewMethod;
        private Telerik.WinControls.UI.RadTextBox radTextBoxMethodName;
        private Telerik.WinControls.UI.RadLabel radLabelName;
        private Telerik.WinControls.UI.RadLabel radLabelTotalDuration;
        private Telerik.WinControls.UI.RadTabStrip radTabStripNotes;
        private Telerik.WinControls.UI.TabItem tabItemCreationNotes;
        private Telerik.WinControls.UI.TabItem tabItemRunNotes;
        private Telerik.WinControls.Themes.Office2007SilverTheme office2007SilverTheme1;
        private Telerik.WinControls.UI.RadTextBox radTextBoxCreationNotes;
        private Telerik.WinControls.UI.RadTextBox radTextBoxRunNotes;
        private Telerik.WinControls.Themes.MiscellaneousTheme miscellaneousTheme1;
        private Telerik.WinControls.UI.RadLabel radLabelTimeStatic;
        private Telerik.WinControls.UI.RadButton radButtonNotes;
        private Telerik.WinControls.UI.RadLabel radLabelNotes;
        private Telerik.WinControls.UI.RadPanel radPanelRunInfo;
        private Telerik.WinControls.UI.RadPanel radPanelCreationInfo;
        private Telerik.WinControls.Themes.BreezeExtendedTheme breezeExtendedTheme1;
        private Telerik.WinControls.Themes.Windows7Theme windows7Theme1;
        private Telerik.WinControls.Themes.VistaTheme vistaTheme1;
        private CenteredLayoutPanel panelTemp;
        /// <summary>
        /// Holds every step panel; LoadStepsFromMethod adds them from the last step to the first,
        /// so the highest control index holds the first step and loops that run from Count-1 down
        /// to 0 see the steps in method order.
        /// </summary>
        private Telerik.WinControls.UI.RadPanel radPanelSteps;
        private Telerik.WinControls.UI.RadLabel radLabelTemperatureRange;
        private Telerik.WinControls.UI.RadLabel radLabelTempSetpoint;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private System.Windows.Forms.Panel panelSetpoint;
        private System.Windows.Forms.Panel panelMinTemp;
        private System.Windows.Forms.Panel panelMaxTemp;
        private System.Windows.Forms.Button buttonShowAllSamples;
        private System.Windows.Forms.Label labelWarning;
        private System.Windows.Forms.Label labelMinTemp;
        private System.Windows.Forms.Label labelSetpoint;
        private System.Windows.Forms.Label labelMaxTemp;
        #endregion

        #region Private Data
        /// <summary>
        /// Created lazily by InitializeMethodsGrid the first time PreloadExistingMethods finds at
        /// least one saved method; it stays null while the collection is empty.
        /// </summary>
        private DataGridView _savedMethodsDataGrid = null;
        /// <summary>
        /// Either assigned from outside through MethodsPopup or created as a plain Panel by
        /// InitializeMethodsGrid; the drop-down button shows it and the grid handlers hide it
        /// again.
        /// </summary>
        private Control _methodsPopup = null;
        private RunStep _currentStep = null;
        private RunningStepPanel _currentStepPanel = null;
        private string _currentMethodFolder = string.Empty;
        private string _methodErrors = string.Empty;
        private RunningStepPanel _lastSelectedStep = null;
        private PlateControl _plateControl = null;
        /// <summary>
        /// Current indentation level while SetupPanelFromGroupRunStep recurses; each child is built
        /// at one level deeper and the level is restored afterwards, so it returns to its start
        /// value once a group is done.
        /// </summary>
        public int _depth = 0;
        /// <summary>
        /// Set by the InstrumentModel setter from the first letters of the model string; only the
        /// _E_ and _LE_ flags are read in this file, to decide whether sample dictionaries and
        /// plate updates are used.
        /// </summary>
        private bool _M_Instrument = false;
        private bool _S_Instrument = false;
        private bool _E_Instrument = false;
        private bool _LE_Instrument = false;
        private bool _F_Instrument = false;
        /// <summary>
        /// Label of the sample whose treatments AddTreatmentsToDictionaries is currently counting;
        /// empty outside a process step, so treatment steps outside any process are not counted.
        /// </summary>
        private string _currentSample = string.Empty;
        /// <summary>
        /// One-shot switch: ShowMethodErrorsMessage clears it before opening the editor, and the
        /// next ShowEditWarningMessage call resets it to true and skips its dialog.
        /// </summary>
        private bool _showEditWarning = true;
        private string _instrumentModel = string.Empty;
        /// <summary>
        /// When true and the popup is a MethodOpenForm, listing and opening methods are handed to
        /// that form instead of the built-in grid.
        /// </summary>
        private bool _useMethodOpenForm = false;
        /// <summary>
        /// Lookup of step and panel by step Id, filled by AddStepPanelToDictionaries; a duplicate
        /// Id overwrites the earlier entry, so the last panel built for that Id wins.
        /// </summary>
        private Dictionary<string, RunStep> _dicStepIdToStep = new Dictionary<string, RunStep>();
        private Dictionary<string, RunningStepPanel> _dicStepIdToStepPanel = new Dictionary<string, RunningStepPanel>();
        /// <summary>
        /// Per step Id, seconds elapsed in the running pass and seconds already finished;
        /// UpdateStepPanelDuration computes remaining = TotalDuration - finished - elapsed from
        /// them.
        /// </summary>
        private Dictionary<string, double> _dicStepIdToElapsedTime = new Dictionary<string, double>();
        private Dictionary<string, double> _dicStepIdToTreatmentTime = new Dictionary<string, double>();
        private Dictionary<string, int> _dicStepIdToCompletedIterations = new Dictionary<string, int>();
        /// <summary>
        /// Per step Id, how many more times the step will execute in the whole run, counted by
        /// CountStepOccurances and decreased by SetStepCompleted; zero or less means the step is
        /// done.
        /// </summary>
        private Dictionary<string, int> _dicStepIdToStepOccurances = new Dictionary<string, int>();
        /// <summary>
        /// Per sample label: remaining visits by a process step, remaining treatment steps, and the
        /// current status, built only for models whose flags _E_Instrument or _LE_Instrument are
        /// set.
        /// </summary>
        private Dictionary<string, int> _dicSampleIdToSampleOccurances = new Dictionary<string, int>();
        private Dictionary<string, int> _dicSampleIdToSampleTreatments = new Dictionary<string, int>();
        private Dictionary<string, SampleTreatmentStatus> _dicSampleIdToTreatmentStatus = new Dictionary<string, SampleTreatmentStatus>();
        /// <summary>
        /// Column and direction of the last header click; the defaults (column 0, None) make
        /// PreloadExistingMethods sort by Name ascending.
        /// </summary>
        private int _sortedColumnIndex = 0;
        private SortOrder _sortOrder = SortOrder.None;
        private ProcessRunStep _currentProcessRunStep = null;
        private PictureBox _sequencePictureBox = null;
        #endregion

        #region Protected Member
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Public Interface

        public bool Initialized = false;
        /// <summary>
        /// Most recently constructed panel; the static step-click handler and SaveMethod go through
        /// it, so they expect a panel to exist.
        /// </summary>
        public static MethodPanel Instance = null;
        /// <summary>
        /// Power limits handed to new step panels on motion instruments; LoadStepsFromMethod lowers
        /// them to the plate's limits before it builds any panels.
        /// </summary>
        public static double MaxPIP = 500.0;
        public static double MaxAIP = 250.0;
        
        #region Step Interactions
        /// <summary>
        /// Walks backwards because each Remove shifts the later indices down; every removed panel
        /// is also disposed, so callers must not keep references to old panels.
        /// </summary>
        public void ClearStepPanels()
        {
            for (int ndx = this.radPanelSteps.Controls.Count - 1; ndx >= 0; ndx--)
            {
                Control c = this.radPanelSteps.Controls[ndx];
                if (c == null)
                    continue;
                this.radPanelSteps.Controls.Remove(c);
                c.Dispose();
            }
        }

        /// <summary>
        /// Linear search by object identity through a given control collection; unlike the
        /// dictionary overload it works on any collection and logs an error when nothing matches.
        /// </summary>
        public static RunningStepPanel GetAssociatedStepPanel(Control.ControlCollection controls, RunStep step)
        {
            Debug.Assert(step != null);
            RunningStepPanel stepPanel = null;
            foreach (Control c in controls)
            {
                if (c is RunningStepPanel)
                {
                    stepPanel = c as RunningStepPanel;
                    if (stepPanel.Step != null && stepPanel.Step.IsSameObject(step))
                        return stepPanel;
                }
            }
            Global.Logger.LogError("MethodPanel.GetAssociatedStepPanel()", "stepPanel is null");
            return null;
        }

        /// <summary>
        /// Constant-time lookup by step Id in the panel dictionary; a null step or an Id that is
        /// not registered gives null.
        /// </summary>
        public RunningStepPanel GetAssociatedStepPanel(RunStep step)
        {
            if (step == null)
                return null;
            string id = step.Id;
            if (_dicStepIdToStepPanel.ContainsKey(id))
                return _dicStepIdToStepPanel[id];
            return null;
        }

        public RunStep GetAssociatedStep(string id)
        {
            if (_dicStepIdToStep.ContainsKey(id))
                return _dicStepIdToStep[id];
            return null;
        }

        /// <summary>
        /// Registers a panel under its step Id and zeroes that step's elapsed time, finished time
        /// and completed iterations, so a rebuilt panel starts with no progress; step occurrence
        /// counts are left to CountStepOccurances.
        /// </summary>
        private void AddStepPanelToDictionaries(RunningStepPanel stepPanel)
        {
            if (stepPanel == null || stepPanel.Step == null)
                return;
            RunStep step = stepPanel.Step;
            string id = step.Id;
            if (_dicStepIdToStepPanel.ContainsKey(id))
                _dicStepIdToStepPanel[id] = stepPanel;
            else
                _dicStepIdToStepPanel.Add(id, stepPanel);
            if (_dicStepIdToStep.ContainsKey(id))
                _dicStepIdToStep[id] = step;
            else
                _dicStepIdToStep.Add(id, step);
            if (_dicStepIdToElapsedTime.ContainsKey(id))
                _dicStepIdToElapsedTime[id] = 0.0;
            else
                _dicStepIdToElapsedTime.Add(id, 0.0);
            if (_dicStepIdToTreatmentTime.ContainsKey(id))
                _dicStepIdToTreatmentTime[id] = 0.0;
            else
                _dicStepIdToTreatmentTime.Add(id, 0.0);
            if (_dicStepIdToCompletedIterations.ContainsKey(id))
                _dicStepIdToCompletedIterations[id] = 0;
            else
                _dicStepIdToCompletedIterations.Add(id, 0);
        }

        /// <summary>
        /// Builds the panels for one group in reverse: end marker first, then the children from
        /// last to first, then the begin panel. Because later additions get higher indices, a
        /// descending index scan reads begin, children in order, end. It returns the begin panel,
        /// which is the only panel of the group registered under the group's Id.
        /// </summary>
        private RunningStepPanel SetupPanelFromGroupRunStep(GroupRunStep step)
        {
            RunningStepPanel panel = null;
            RunningStepPanel endGroupPanel = null;
            Trace.Assert(step != null);
            GroupRunStep group = step;

            // The end marker is built before the children so the begin panel can be paired with it
            // later through SetupBeginGroupPanel.
            panel = SetupEndGroupPanel();
            panel.IndentLabel(true, _depth);
            panel.StepClicked += new RunningStepPanel.StepClickHandler(stepPanel_StepClicked);
            endGroupPanel = panel;
            this.radPanelSteps.Controls.Add(panel);

            List<RunningStepPanel> childPanels = new List<RunningStepPanel>();
            // Children are taken from last to first so that after all additions the first child
            // sits at the higher index, next to the begin panel.
            for (int ndx = group.Steps.Count - 1; ndx >= 0; ndx--)
            {
                // Raised for each child and lowered after it, so a child of a nested group gets
                // two levels of indentation, and so on.
                _depth++;
                RunStep child = group.Steps[ndx];
                child.ParentStep = group;
                // A nested group recurses and returns its own begin panel, already registered;
                // plain children are registered here.
                if (child is GroupRunStep)
                    panel = SetupPanelFromGroupRunStep((GroupRunStep)child);
                else
                {
                    panel = SetupPanelFromGroupStep(child, this.radPanelSteps.Width);
                    panel.IndentLabel(true, _depth);
                    panel.StepClicked += new RunningStepPanel.StepClickHandler(stepPanel_StepClicked);
                    AddStepPanelToDictionaries(panel);
                }
                panel.IsMovable = false;
                panel.IsEditable = false;
                panel.IsDeletable = false;
                panel.IsSelectable = true;
                _depth--;
                childPanels.Add(panel);
                this.radPanelSteps.Controls.Add(panel);
            }

            panel = SetupBeginGroupPanel(group, endGroupPanel, this.radPanelSteps.Width);
            panel.StepClicked += new RunningStepPanel.StepClickHandler(stepPanel_StepClicked);
            panel.IndentLabel(true, _depth);
            panel.IsEditable = false;
            panel.IsDeletable = false;
            panel.IsMovable = false;
            panel.IsSelectable = true;
            // A process step is reset to the not-yet-run state, with its samples marked inserted
            // only, and its total is recomputed before the panel refreshes its display.
            if (panel.Step is ProcessRunStep)
            {
                ProcessRunStep process = panel.Step as ProcessRunStep;
                process.SetSamplesPaused(false);
                process.SetSamplesActive(false);
                process.SetSamplesTreated(false);
                process.SetSamplesCompleted(false);
                process.SetSamplesInserted(true);
                process.UpdateTotalDuration();
                panel.UpdateObject();
            }
            // Done after the begin panel exists, since children point to it as their parent panel.
            for (int ndx = childPanels.Count - 1; ndx >= 0; ndx--)
                childPanels[ndx].ParentPanel = panel;
            AddStepPanelToDictionaries(panel);
            this.radPanelSteps.Controls.Add(panel);
            return panel;
        }

        /// <summary>
        /// Creates the begin panel, sets the text shown as duration and labels the end marker, then
        /// links the two panels as partners in both directions. A process shows its total in
        /// seconds, for example "90 sec" after UpdateTotalDuration. A repeat with Iterations 3
        /// shows "3", and any other group shows seconds labelled "End Group".
        /// </summary>
        public static RunningStepPanel SetupBeginGroupPanel(GroupRunStep group, RunningStepPanel endGroupPanel, int panelWidth)
        {
            RunningStepPanel retval = new RunningStepPanel();
            retval.Capabilities = Global.Instrument.Capabilities;
            retval.SetObject(group, panelWidth);
            retval.Duration = group.Duration.ToString();

            if (group is ProcessRunStep)
            {
                endGroupPanel.Label = "End Process";
                group.UpdateTotalDuration();
                retval.Duration = group.Duration.ToString() + " sec";
            }
            else if (group.Iterations > 1)
            {
                retval.Duration = group.Iterations.ToString();
                endGroupPanel.Label = "End Repeat";
            }
            else
            {
                retval.Duration = group.Duration.ToString() + " sec";
                endGroupPanel.Label = "End Group";
            }

            retval.PartnerPanel = endGroupPanel;
            endGroupPanel.PartnerPanel = retval;
            return retval;
        }
        /// <summary>
        /// Same as SetupPanelFromStep but subscribes the click handler once more on a non-null
        /// result.
        /// </summary>
        public static RunningStepPanel SetupPanelFromGroupStep(RunStep step, int panelWidth)
        {
            RunningStepPanel panel = SetupPanelFromStep(step, panelWidth);
            if (panel != null)
                panel.StepClicked += new RunningStepPanel.StepClickHandler(stepPanel_StepClicked);
            return panel;
        }
        /// <summary>
        /// Makes a panel for any step, copying the instrument's capabilities; power limits are
        /// copied only when the instrument has motion, so the static MaxPIP and MaxAIP must be set
        /// before this is called.
        /// </summary>
        public static RunningStepPanel SetupPanelFromStep(RunStep step, int panelWidth)
        {
            RunningStepPanel panel = new RunningStepPanel();
            panel.Capabilities = Global.Instrument.Capabilities;
            if (Global.Instrument.Capabilities.HasMotion)
            {
                panel.MaxPIP = MaxPIP;
                panel.MaxAIP = MaxAIP;
            }
            panel.SetObject(step, panelWidth);
            panel.StepClicked += new RunningStepPanel.StepClickHandler(stepPanel_StepClicked);
            return panel;
        }
        /// <summary>
        /// End markers are plain panels with no step set through SetObject, so click and selection
        /// code takes the step from the partner begin panel; they are 26 pixels high and cannot be
        /// moved, edited or deleted.
        /// </summary>
        public static RunningStepPanel SetupEndGroupPanel()
        {
            return new RunningStepPanel()
            {
                LabelImage = TalvoTor.Properties.Resources.loop_connector,
                Height = 26,
                LoopTopVisible = true,
                IsEditable = false,
                IsDeletable = false,
                IsMovable = false,
                IsSelectable = true,
                Dock = DockStyle.Top
            };
        }
        #endregion

        #region UserControl Stuff
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.radButtonDropDown.ButtonElement.Shape = null;
        }
        #endregion

        #region Methods and Functions
        /// <summary>
        /// Call once after construction: makes the method name read-only, makes the total duration
        /// bold and sets the create and edit buttons for the current login.
        /// </summary>
        public void Initialize()
        {
            this.radTextBoxMethodName.ReadOnly = true;
            DurationLabelBold = true;

            OnLoginChanged();
        }
        
        /// <summary>
        /// Method selection is locked while the instrument is not idle, and the total duration
        /// becomes bold during the run; button rights are then re-evaluated.
        /// </summary>
        public void SetRunningMode(RunningMode mode)
        {
            if (mode == RunningMode.Idle)
            {
                radButtonDropDown.Enabled = true;
                DurationLabelBold = false;
            }
            else
            {
                radButtonDropDown.Enabled = false;
                DurationLabelBold = true;
            }
            EnableMethodButtons();
        }
        /// <summary>
        /// Builds the saved-methods grid only once. The column Names here are the keys that
        /// PreloadExistingMethods and the mouse handler use to read cells, so renaming one breaks
        /// those lookups.
        /// </summary>
        void InitializeMethodsGrid()
        {
            if (_savedMethodsDataGrid != null)
                return;

            _savedMethodsDataGrid = new DataGridView();

            _savedMethodsDataGrid.AutoGenerateColumns = false;
            _savedMethodsDataGrid.Dock = DockStyle.Fill;
            _savedMethodsDataGrid.RowHeadersVisible = false;
            _savedMethodsDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _savedMethodsDataGrid.BackgroundColor = Color.FromArgb(199, 205, 214);
            _savedMethodsDataGrid.DefaultCellStyle.BackColor = Color.FromArgb(246, 250, 255);
            _savedMethodsDataGrid.DefaultCellStyle.SelectionBackColor = Color.NavajoWhite;
            _savedMethodsDataGrid.DefaultCellStyle.SelectionForeColor = Color.Black;
            _savedMethodsDataGrid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(232, 236, 242);
            _savedMethodsDataGrid.Visible = false;
            _savedMethodsDataGrid.ScrollBars = ScrollBars.Both;

            // Column Name is the cell key and DataPropertyName is not used for binding here, since
            // AutoGenerateColumns is off and rows are filled by hand.
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.Name = "Name";
            col.DataPropertyName = "Name";
            col.Width = 200;
            _savedMethodsDataGrid.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.Name = "Folder";
            col.DataPropertyName = "Folder";
            col.Width = 200;
            _savedMethodsDataGrid.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.Name = "Last Run On";
            col.DataPropertyName = "LastRunOn";
            col.Width = 200;
            _savedMethodsDataGrid.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.Name = "Created By";
            col.DataPropertyName = "CreatedBy";
            col.Width = 100;
            _savedMethodsDataGrid.Columns.Add(col);

            col = new DataGridViewTextBoxColumn();
            col.Name = "Created On";
            col.DataPropertyName = "CreatedOn";
            col.Width = 200;
            _savedMethodsDataGrid.Columns.Add(col);

            _savedMethodsDataGrid.KeyPress += new KeyPressEventHandler(_savedMethodsDataGrid_KeyPress);
            _savedMethodsDataGrid.MouseDown += new MouseEventHandler(_savedMethodsDataGrid_MouseDown);
            _savedMethodsDataGrid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(_savedMethodsDataGrid_ColumnHeaderMouseClick);
            _savedMethodsDataGrid.ColumnHeaderCellChanged += new DataGridViewColumnEventHandler(_savedMethodsDataGrid_ColumnHeaderCellChanged);

            // A popup set earlier through MethodsPopup is kept; only when none exists is a hidden
            // Panel created as a child of this control.
            if (_methodsPopup == null)
            {
                _methodsPopup = new Panel();
                _methodsPopup.Visible = false;
                _methodsPopup.Parent = this;
                Controls.Add(_methodsPopup);
            }

            _methodsPopup.Controls.Add(_savedMethodsDataGrid);
            // Index 0 puts the grid at the front of the popup's z-order.
            _methodsPopup.Controls.SetChildIndex(_savedMethodsDataGrid, 0);

            _savedMethodsDataGrid.Parent = _methodsPopup;
            _currentMethodFolder = string.Empty;
        }

        void _savedMethodsDataGrid_ColumnHeaderCellChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        /// <summary>
        /// Saves the clicked column and its current sort glyph so PreloadExistingMethods can apply
        /// the same sort after it refills the rows.
        /// </summary>
        void _savedMethodsDataGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            _sortedColumnIndex = e.ColumnIndex;
            _sortOrder = _savedMethodsDataGrid.Columns[_sortedColumnIndex].HeaderCell.SortGlyphDirection;
        }
        #endregion
        
        #region Method Management Operations
        /// <summary>
        /// Reloads the list and then the last entry of the sorted collection; nothing happens
        /// without an instrument.
        /// </summary>
        public void LoadMethods()
        {
            if (Global.Instrument == null)
                return;
            // Setting null clears the step panels and name box but leaves the instrument's loaded
            // method as it is; see the LoadedMethod setter.
            LoadedMethod = null;
            PreloadExistingMethods();
            LoadLastRunMethod();
        }

        /// <summary>
        /// Refills the grid from the instrument's method collection for the current model,
        /// preloading the collection when it is empty. It sizes the popup, reapplies the saved sort
        /// and selects the row of the loaded method. With no saved methods the grid is hidden and
        /// the popup shrinks to 377 by 90.
        /// </summary>
        public void PreloadExistingMethods()
        {
            if (_useMethodOpenForm)
                if (_methodsPopup != null && _methodsPopup is MethodOpenForm)
                {
                    MethodOpenForm methodFormSelect = _methodsPopup as MethodOpenForm;
                    methodFormSelect.PreloadExistingMethods();
                    return;
                }

            // Preload runs only when the collection is empty, so a filled collection is not
            // re-read here.
            if (Global.Instrument.MethodCollection.Count == 0)
                Global.Instrument.MethodCollection.Preload();

            int numMethods = Global.Instrument.MethodCollection.Count;

            if (_savedMethodsDataGrid != null)
                _savedMethodsDataGrid.Rows.Clear();

            if (numMethods > 0)
            {
                if (_savedMethodsDataGrid == null)
                    InitializeMethodsGrid();

                // Writes the backing field, not the InstrumentModel property, so the model prefix
                // flags are not recomputed by this call.
                _instrumentModel = Global.Instrument.InstrumentModel;
                FileInfoObject[] methods = Global.Instrument.MethodCollection.GetAll(_instrumentModel);
                foreach (FileInfoObject method in methods)
                {
                    FileInfoObject theMethod = method;
                    int index = _savedMethodsDataGrid.Rows.Add();
                    string methodName = (string)theMethod.Properties["Name"];
                    string methodFolder = (string)theMethod.Properties["Folder"];
                    DateTime lastUsedOn = (DateTime)theMethod.Properties["LastUsedOn"];
                    string createdBy = (string)theMethod.Properties["CreatedBy"];
                    DateTime createdOn = (DateTime)theMethod.Properties["CreatedOn"];
                    string nameAndTempFolder = methodName;

                    if (!string.IsNullOrEmpty(methodFolder))
                        nameAndTempFolder = methodFolder + "\\" + methodName;

                    _savedMethodsDataGrid.Rows[index].Selected = false;
                    _savedMethodsDataGrid.Rows[index].Cells["Name"].Value = methodName;
                    _savedMethodsDataGrid.Rows[index].Cells["Folder"].Value = methodFolder;
                    // DateTime.MinValue marks a method that was never run or has no creation date;
                    // those cells are left empty instead of showing year 1.
                    if (lastUsedOn == DateTime.MinValue)
                        _savedMethodsDataGrid.Rows[index].Cells["Last Run On"].Value = null;
                    else
                        _savedMethodsDataGrid.Rows[index].Cells["Last Run On"].Value = lastUsedOn;
                    _savedMethodsDataGrid.Rows[index].Cells["Created By"].Value = createdBy;
                    if (createdOn == DateTime.MinValue)
                        _savedMethodsDataGrid.Rows[index].Cells["Created On"].Value = null;
                    else
                        _savedMethodsDataGrid.Rows[index].Cells["Created On"].Value = createdOn;
                    // The row Tag keeps the file object so the matching row for the loaded method
                    // can be found by full path below.
                    _savedMethodsDataGrid.Rows[index].Tag = theMethod;
                }

                if (Global.Instrument.MethodCollection.Sorted.Length > 0)
                    _savedMethodsDataGrid.Columns["Last Run On"].Width = 200;

                if (_methodsPopup != null)
                {
                    // Width is the sum of four columns plus 20; with the default widths that is
                    // 200 + 200 + 200 + 200 + 20 = 820, and the Created By column is not counted.
                    _methodsPopup.Width = _savedMethodsDataGrid.Columns["Name"].Width + _savedMethodsDataGrid.Columns["Folder"].Width + _savedMethodsDataGrid.Columns["Last Run On"].Width + _savedMethodsDataGrid.Columns["Created On"].Width + 20;
                    _methodsPopup.Height = 357;
                }

                // Any direction other than Descending, including None, sorts ascending.
                DataGridViewColumn column = _savedMethodsDataGrid.Columns[_sortedColumnIndex];
                ListSortDirection direction = _sortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                _savedMethodsDataGrid.Sort(column, direction);

                // Path comparison is exact and case-sensitive, and only the first matching row is
                // selected.
                if (LoadedMethod != null)
                {
                    _savedMethodsDataGrid.ClearSelection();
                    foreach (DataGridViewRow row in _savedMethodsDataGrid.Rows)
                    {
                        FileInfoObject method = (FileInfoObject)row.Tag;

                        if (method == null)
                            continue;

                        string fullName = method.FileInfo.FullName;

                        if (LoadedMethod.FullName.CompareTo(fullName) == 0)
                        {
                            row.Selected = true;
                            break;
                        }
                    }
                }

                _savedMethodsDataGrid.Visible = true;
            }
            else
            {
                if (_savedMethodsDataGrid != null)
                    _savedMethodsDataGrid.Visible = false;

                if (_methodsPopup != null)
                {
                    _methodsPopup.Width = 377;
                    _methodsPopup.Height = 90;
                }
            }
        }

        /// <summary>
        /// Loads the last element of the sorted array returned for the current model, and only when
        /// the sorted list is not empty; a file that cannot be parsed is skipped without a message.
        /// </summary>
        public void LoadLastRunMethod()
        {
            if (Global.Instrument.MethodCollection.Sorted.Length > 0)
            {
                FileInfoObject[] methods = Global.Instrument.MethodCollection.GetSorted(Global.Instrument.InstrumentModel);
                if (methods != null)
                {
                    if (methods.Length > 0)
                    {
                        // The last entry of GetSorted is taken as the one to open.
                        FileInfoObject theMethod = methods[methods.Length - 1];
                        XmlMethod method = XmlMethod.CreateFromFile(theMethod.FileInfo.FullName);
                        if (method != null)
                            LoadStepsFromMethod(method);
                    }
                }
            }
        }

        /// <summary>
        /// Offers to open the editor so invalid settings can be corrected; the default button is
        /// No.
        /// </summary>
        public void ShowMethodErrorsMessage(string methodErrors)
        {
            string msg = string.Empty;

            if (!string.IsNullOrEmpty(methodErrors))
                msg = msg + methodErrors + "\r\n";

            msg = msg + "Sonolab can switch to Edit screen and try to automatically correct invalid method settings such as invalid temperature values.\r\n\r\n" +
                "Press \"Yes\" to continue to the Edit screen or \"No\" to keep the current method settings unchanged.";
            DialogResult userResponse = MessageBox.Show(msg, "Sonolab 7", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2);
            // Clearing the warning switch makes the editor's next ShowEditWarningMessage call
            // return true at once instead of asking a second time.
            if (userResponse == DialogResult.Yes)
            {
                _showEditWarning = false;
                radButtonChangeMethod_Click(null, null);
            }
        }

        /// <summary>
        /// With no stored errors the edit may go ahead; otherwise the stored errors are shown.
        /// </summary>
        public bool ShowEditWarningMessage()
        {
            if (string.IsNullOrEmpty(_methodErrors))
                return true;
            return ShowEditWarningMessage(_methodErrors);
        }

        /// <summary>
        /// Returns true when the user accepts automatic correction. It also returns true, without a
        /// dialog, when ShowMethodErrorsMessage has just cleared the switch. On motion instruments
        /// the text also says that dither settings are not corrected.
        /// </summary>
        public bool ShowEditWarningMessage(string methodErrors)
        {
            // The suppression lasts for one call only, because the switch is turned back on here.
            if (!_showEditWarning)
            {
                _showEditWarning = true;
                return true;
            }

            string msg = methodErrors + "\r\nSonolab will try to automatically correct invalid method settings such as invalid temperature values. Power settings ";
            if (Global.Instrument.Capabilities.HasMotion)
                msg = msg + "and dither settings ";
            msg = msg + "will not be auto-corrected";

            return (MessageBox.Show(msg, "SonoLab 7", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK);
        }

        /// <summary>
        /// Main load path. It checks the method with GoodToRun, resets its run state and clears all
        /// step and sample dictionaries, then sets the power limits and builds one panel tree per
        /// top-level step, counting how often each step will execute. Finally it fills the info
        /// texts and notes, builds the sample dictionaries for E and LE models, and raises
        /// StepsLoaded. Any previous run progress is lost.
        /// </summary>
        public void LoadStepsFromMethod(XmlMethod method)
        {
            if (method == null)
                return;

            // Layout is suspended while dozens of panels may be added; both exit paths resume it.
            this.SuspendLayout();
            _methodErrors = string.Empty;
            // GoodToRun writes its messages into _methodErrors, which the warning label click and
            // ShowEditWarningMessage later show.
            bool isGoodMethod = Global.Instrument.GoodToRun(method, ref _methodErrors);
            labelWarning.Visible = !isGoodMethod;

            labelMinTemp.Text = method.MinTemperature.ToString("F1");
            labelMaxTemp.Text = method.MaxTemperature.ToString("F1");
            labelSetpoint.Text = method.TemperatureSetpoint.ToString("F1");

            // The method object may have been run before, so its counters and run notes are reset
            // to start fresh.
            method.GroupSteps.Running = false;
            method.GroupSteps.CompletedIterations = 0;
            method.GroupSteps.CompletedSteps = 0;
            method.RunNotes = string.Empty;
            method.CheckDegasStatus = true;
            method.CheckMaxTemperature = true;
            method.CheckMinTemperature = true;

            // Assigned before the note boxes are filled, so radTextBoxRunNotes_TextChanged writes
            // the emptied run notes into this method.
            LoadedMethod = method;
            if (LoadedMethod == null)
            {
                if (StepsLoaded != null)
                    StepsLoaded(false);
                this.ResumeLayout(false);
                return;
            }

            // Old panels and every dictionary are cleared together, so no Id can refer to a
            // disposed panel or carry progress from the previous method.
            ClearStepPanels();
            _dicStepIdToStepPanel.Clear();
            _dicStepIdToStep.Clear();
            _dicStepIdToElapsedTime.Clear();
            _dicStepIdToTreatmentTime.Clear();
            _dicStepIdToCompletedIterations.Clear();
            _dicStepIdToStepOccurances.Clear();
            _dicSampleIdToSampleOccurances.Clear();
            _dicSampleIdToSampleTreatments.Clear();
            _dicSampleIdToTreatmentStatus.Clear();

            // The method's root group gets only timing entries, no panel; UpdateStepPanelDuration
            // uses them to drive the total duration label.
            _dicStepIdToElapsedTime.Add(method.GroupSteps.Id, 0.0);
            _dicStepIdToTreatmentTime.Add(method.GroupSteps.Id, 0.0);

            // On motion instruments each limit is the lower of the plate's and the instrument's;
            // for example a plate MaxPIP of 400 against an instrument maximum of 500 gives 400. If
            // the plate file cannot be read, the previous limits stay.
            Plate plate = null;
            if (Global.Instrument.Capabilities.HasMotion)
            {
                plate = Plate.CreateFromFile(method.PlateFilename);
                if (plate != null)
                {
                    MaxPIP = Math.Min((double)plate.Definition.MaxPIP, Global.Instrument.Capabilities.MaxPeakIncidentPower);
                    MaxAIP = Math.Min((double)plate.Definition.MaxAIP, Global.Instrument.Capabilities.MaxAverageIncidentPower);
                }
            }
            else
            {
                MaxPIP = Global.Instrument.Capabilities.MaxPeakIncidentPower;
                MaxAIP = Global.Instrument.Capabilities.MaxAverageIncidentPower;
            }

            if (Global.Instrument.Capabilities.RequiresTemperatureControl)
            {
                panelSetpoint.Enabled = true;
                panelSetpoint.Visible = true;
            }
            else
            {
                panelSetpoint.Enabled = false;
                panelSetpoint.Visible = false;
            }

            this.radTextBoxMethodName.Text = method.Name;
            this.radTextBoxCreationNotes.Text = method.CreationNotes;
            this.radTextBoxRunNotes.Text = method.RunNotes;

            // Top-level steps are taken from last to first so that the first step ends with the
            // highest control index, the same order SetupPanelFromGroupRunStep uses inside groups.
            for (int ndx = method.Steps.Count - 1; ndx >= 0; ndx--)
            {
                RunStep step = method.Steps[ndx];
                // Every top-level step points to the method's root group, which is how elapsed and
                // finished time climb up to the total duration label.
                step.ParentStep = method.GroupSteps;
                step.Running = false;
                step.CompletedIterations = 0;
                step.CompletedSteps = 0;

                RunningStepPanel panel = null;
                Trace.Assert(step != null);
                if (step is GroupRunStep)
                {
                    if (step is ProcessRunStep)
                    {
                        ProcessRunStep process = step as ProcessRunStep;
                        process.CompletedSamples = 0;
                        process.Plate = plate;
                    }

                    panel = SetupPanelFromGroupRunStep((GroupRunStep)step);
                }
                else
                {
                    panel = SetupPanelFromStep(step, this.radPanelSteps.Width);
                    panel.IsMovable = false;
                    panel.IsEditable = false;
                    panel.IsDeletable = false;
                    panel.IsSelectable = true;
                    panel.StepClicked += new RunningStepPanel.StepClickHandler(stepPanel_StepClicked);
                    this.radPanelSteps.Controls.Add(panel);
                    AddStepPanelToDictionaries(panel);
                }
                this.radPanelSteps.Text = string.Empty;
                // Counts for the whole subtree how many times each step Id will run;
                // SetStepCompleted counts these down during the run.
                CountStepOccurances(step);
            }

            // A negative total is ignored by the DurationLabelText setter, so the label keeps its
            // previous text.
            DurationLabelText = method.GetTotalDurationSeconds();

            this.radLabelNotes.Visible = true;
            this.radButtonNotes.Visible = true;
            this.radLabelTotalDuration.Visible = true;
            this.radLabelTimeStatic.Visible = true;

            // Dates are shown as MM/dd/yy; the never-run marker DateTime.MinValue is shown as
            // text, and the edit date is added only when it is later than MinValue.
            if (method.LastRunOn == DateTime.MinValue)
                this.radPanelRunInfo.Text = "Last Run: Not Run Yet";
            else
                this.radPanelRunInfo.Text = "Last Run: " + method.LastRunOn.ToString("MM/dd/yy");
            this.radPanelCreationInfo.Text = "Created: " + method.CreatedOn.ToString("MM/dd/yy");
            if (method.CreatedBy.Length > 0)
                this.radPanelCreationInfo.Text = this.radPanelCreationInfo.Text + "  by " + method.CreatedBy;
            if (method.LastEditedOn.CompareTo(DateTime.MinValue) > 0)
                this.radPanelRunInfo.Text = this.radPanelRunInfo.Text + "  | Last Edited: " + method.LastEditedOn.ToString("MM/dd/yy");
            if (method.LastEditedBy.Length > 0)
                this.radPanelRunInfo.Text = this.radPanelRunInfo.Text + "  by " + method.LastEditedBy;


            this.radTabStripNotes.SelectedTab = this.tabItemCreationNotes;
            ShowMethodNote(Utilities.SystemSettings.Only.ShowMethodNotes);
            // Sample counters are built only for models whose flags _E_Instrument or
            // _LE_Instrument are set; _currentSample is emptied first so treatments are counted
            // per sample from a clean start.
            if (_E_Instrument || _LE_Instrument)
            {
                _currentSample = string.Empty;
                AddTreatmentsToDictionaries(method.GroupSteps);
                AddSamplesToDictionaries(method.GroupSteps);
            }
            EnableMethodButtons();
            this.ResumeLayout(true);

            // Raised after ResumeLayout so handlers see the finished layout.
            if (StepsLoaded != null)
                StepsLoaded(true);

        }

        public string StepsPanelText
        {
            get
            {
                return this.radPanelSteps.Text;
            }
            set
            {
                this.radPanelSteps.Text = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setting the step also looks up its panel by Id; steps of type Other have no panel, and a
        /// missing panel for any other type is logged and asserted in debug builds.
        /// </summary>
        [Browsable(false)][ReadOnly(true)]
        public RunStep CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                _currentStep = value;
                if (_currentStep == null)
                    _currentStepPanel = null;
                else if (_currentStep.Type == RunStep.RunStepType.Other)
                    _currentStepPanel = null;
                else
                {
                    _currentStepPanel = GetAssociatedStepPanel(_currentStep);
                    if (_currentStepPanel == null)
                        Global.Logger.LogError("CurrentStep", string.Format("Current step: {0}", _currentStep.Type));
                    Debug.Assert(_currentStepPanel != null);
                }
            }
        }

        [Browsable(false)][ReadOnly(true)]
        public PlateControl PlateControl
        {
            get
            {
                return _plateControl;
            }
            set
            {
                _plateControl = value;
            }
        }

        [Browsable(false)][ReadOnly(true)]
        public ProcessRunStep CurrentProcessRunStep
        {
            get
            {
                return _currentProcessRunStep;
            }
            set
            {
                _currentProcessRunStep = value;
            }
        }

        [Browsable(false)][ReadOnly(true)]
        public PictureBox SequencePictureBox
        {
            get
            {
                return _sequencePictureBox;
            }
            set
            {
                _sequencePictureBox = value;
            }
        }

        /// <summary>
        /// A change to a new, non-empty model sets the prefix flags and updates the temperature
        /// area. Without an instrument, the setpoint is shown only for models starting with "M".
        /// With one, visibility and the min and max labels come from the instrument's capabilities,
        /// and the setpoint text is set to "20".
        /// </summary>
        [Browsable(false)][ReadOnly(true)]
        public string InstrumentModel
        {
            get
            {
                return _instrumentModel;
            }
            set
            {
                string previousModel = _instrumentModel;
                _instrumentModel = value;
                // Setting the same model again, or an empty one, changes only the stored value and
                // leaves flags and labels as they were.
                if (!string.IsNullOrEmpty(value) && previousModel.CompareTo(value) != 0)
                {
                    // The flags test only position 0: a model starting with "LE" sets
                    // _LE_Instrument but not _E_Instrument, because "E" is then found at index 1.
                    _M_Instrument = _instrumentModel.IndexOf("M") == 0;
                    _S_Instrument = _instrumentModel.IndexOf("S") == 0;
                    _E_Instrument = _instrumentModel.IndexOf("E") == 0;
                    _LE_Instrument = _instrumentModel.IndexOf("LE") == 0;
                    _F_Instrument = _instrumentModel.IndexOf("F") == 0;
                    if (Global.Instrument == null)
                    {
                        panelSetpoint.Visible = _M_Instrument;
                    }
                    else
                    {
                        buttonShowAllSamples.Visible = Global.Instrument.Capabilities.HasMotion;
                        panelSetpoint.Visible = Global.Instrument.Capabilities.RequiresTemperatureControl;
                        labelMinTemp.Text = Global.Instrument.Capabilities.MinTemperature.ToString("F1");
                        labelMaxTemp.Text = Global.Instrument.Capabilities.MaxTemperature.ToString("F1");
                        labelSetpoint.Text = "20";
                    }
                }
            }
        }

        /// <summary>
        /// Stored in the instrument, not in this panel, so other screens that read the instrument
        /// see the same method; without an instrument it reads as null and writes are dropped.
        /// </summary>
        [Browsable(false)][ReadOnly(true)]
        public XmlMethod LoadedMethod
        {
            get
            {
                if (Global.Instrument != null)
                    return Global.Instrument.LoadedMethod;
                else
                    return null;
            }
            set
            {
                if (value != null)
                {
                    if (Global.Instrument != null)
                    {
                        // The method is stamped with the instrument's current model before it is
                        // stored.
                        value.InstrumentModel = Global.Instrument.InstrumentModel;
                        Global.Instrument.LoadedMethod = value;
                    }
                }
                else
                {
                    // A null value clears only this panel's display; the instrument keeps its
                    // method.
                    ClearStepPanels();
                    this.radTextBoxMethodName.Text = String.Empty;
                }
            }
        }
        /// <summary>
        /// Copies the edited name and creation notes back into the loaded method and returns it; a
        /// method must be loaded, since LoadedMethod is used without a null check.
        /// </summary>
        public XmlMethod GetObject()
        {
            LoadedMethod.Name = this.radTextBoxMethodName.Text;
            LoadedMethod.CreationNotes = this.radTextBoxCreationNotes.Text;
            return LoadedMethod;
        }

        /// <summary>
        /// Write-only; values below zero are ignored, so remaining-time updates that come out
        /// negative leave the last shown value.
        /// </summary>
        public int DurationLabelText
        {
            set
            {
                if (value >= 0)
                    this.radLabelTotalDuration.Text = Utilities.HelpUtility.TimeFormat(value, true);
            }
        }
        
        /// <summary>
        /// Each change builds a new Font from the current one, switching only between bold and
        /// regular.
        /// </summary>
        public bool DurationLabelBold
        {
            get
            {
                return this.radLabelTotalDuration.Font.Bold;
            }
            set
            {
                Font existingFont = this.radLabelTotalDuration.Font;
                Font newFont = null;
                if (value == true)
                    newFont = new Font(existingFont, FontStyle.Bold);
                else
                    newFont = new Font(existingFont, FontStyle.Regular);
                this.radLabelTotalDuration.Font = newFont;
            }
        }

        /// <summary>
        /// Read 0 and ignore writes when no method is loaded.
        /// </summary>
        public decimal MinimumTemperature
        {
            get 
            {
                if (LoadedMethod != null)
                    return LoadedMethod.MinTemperature;
                return 0;
            }
            set 
            {
                if (LoadedMethod != null)
                    LoadedMethod.MinTemperature = value; 
            }
        }

        public decimal MaximumTemperature
        {
            get 
            {
                if (LoadedMethod != null)
                    return LoadedMethod.MaxTemperature;
                return 0;
            }
            set
            {
                if (LoadedMethod != null)
                    LoadedMethod.MaxTemperature = value;
            }
        }
        #endregion

        /// <summary>
        /// Lets the owner supply the popup before InitializeMethodsGrid runs; null values are
        /// ignored.
        /// </summary>
        public Control MethodsPopup
        {
            get
            {
                return _methodsPopup;
            }
            set
            {
                if (value != null && value != null)
                {
                    _methodsPopup = value;
                }
            }
        }

        public void SetMultiNotesVisible(bool bVisible)
        {
            this.radTabStripNotes.Visible = bVisible;
        }

        /// <summary>
        /// Row 0 of the outer layout holds the method info; ShowMethodNote uses 200 with notes and
        /// 110 without.
        /// </summary>
        public void SetMethodInfoHeight(int height)
        {
            this.tableLayoutPanelFull.SuspendLayout();
            this.tableLayoutPanelFull.RowStyles[0].Height = (float)height;
            this.tableLayoutPanelFull.ResumeLayout();
        }

        #region Private Member
        /// <summary>
        /// Switches the notes tabs and the height of the info area together, with a matching button
        /// image and tooltip.
        /// </summary>
        private void ShowMethodNote(bool show)
        {
            if (show)
            {
                this.radButtonNotes.Image = TalvoTor.Properties.Resources.roll_up;
                this.radButtonNotes.ButtonElement.ToolTipText = "Hide the method notes";
                SetMultiNotesVisible(true);
                SetMethodInfoHeight(200);
            }
            else
            {
                this.radButtonNotes.Image = TalvoTor.Properties.Resources.drop_down;
                this.radButtonNotes.ButtonElement.ToolTipText = "Show the method notes";
                SetMultiNotesVisible(false);
                SetMethodInfoHeight(110);
            }
        }

        /// <summary>
        /// Opens the method list. Calls from other threads are re-posted to the UI thread. With the
        /// open-form option the form is placed below the method name box and shown modally.
        /// Otherwise the popup is shown, brought to front and given mouse capture, so the next
        /// click reaches the popup or grid handlers, which hide it again.
        /// </summary>
        private void radButtonDropDown_Click(object sender, EventArgs e)
        {
            if (_methodsPopup == null)
                Global.Logger.LogError("radButtonDropDown_Click()", "_methodsPopup is null");
            Trace.Assert(_methodsPopup != null);
            // BeginInvoke re-posts the click with the same sender and args on the UI thread and
            // this call returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ClickDelegate(radButtonDropDown_Click));
                return;
            }
            
            if (_useMethodOpenForm)
            {
                if (_methodsPopup != null && _methodsPopup is MethodOpenForm)
                {
                    MethodOpenForm methodFormSelect = _methodsPopup as MethodOpenForm;
                    // The position is derived from the name box's bounds, with the form's top set
                    // to that point plus the box height plus 2 pixels.
                    Rectangle rect = this.radTextBoxMethodName.Bounds;
                    Point pt = new Point(rect.Left, rect.Top);
                    Point screenPoint = this.radTextBoxMethodName.PointToScreen(pt);
                    Point formPoint = this.PointToClient(screenPoint);
                    methodFormSelect.Left = formPoint.X;
                    methodFormSelect.Top = formPoint.Y + rect.Height + 2;
                    methodFormSelect.ShowDialog();
                }
                return;
            }

            // The grid is shown only when it has rows; an empty collection leaves only the popup
            // panel visible.
            if (_savedMethodsDataGrid != null && _savedMethodsDataGrid.Rows.Count > 0)
                _savedMethodsDataGrid.Visible = true;

            _methodsPopup.Visible = true;
            _methodsPopup.Focus();
            // Capture routes the next mouse press to the popup or grid, so a click anywhere closes
            // it through the MouseDown handlers.
            _methodsPopup.Capture = true;
            _methodsPopup.BringToFront();

            if (_savedMethodsDataGrid != null && _savedMethodsDataGrid.Visible)
            {
                _savedMethodsDataGrid.Capture = true;
                _savedMethodsDataGrid.Focus();
                _savedMethodsDataGrid.BringToFront();
            }
        }

        /// <summary>
        /// Checks a name before saving. The full path is the method folder, a backslash, the name
        /// and the method extension. A name that is not yet in the collection always passes. An
        /// existing name is refused while a run is using that same file, compared without case, and
        /// when login is on and the user is not an administrator.
        /// </summary>
        public static bool ValidateMethodName(string newMethodName)
        {
            string newFullName = System.IO.Path.IsPathRooted(newMethodName) ? newMethodName : Utilities.SystemSettings.Only.MethodFilesFolder + @"\" + newMethodName + Utilities.SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION;

            // Will the save overwrite a file?
            if (Global.Instrument.MethodCollection.Table.ContainsKey(newFullName))
            {
                // Will the save overwrite the file for the method that's running?
                if (Global.Instrument.RunningMode != RunningMode.Idle && newFullName.ToLower().Equals(Global.Instrument.LoadedMethod.FullName.ToLower()))
                {
                    // Overwriting the file of the running method is refused and the user is told
                    // why.
                    System.Windows.Forms.MessageBox.Show("Failed to save the method name since the method name is the same as the running method.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // do we have authorization to overwrite this method?
                if (Global.Instrument.LoginEnabled && !Global.Instrument.IsUserInRole(User.Role.Administrator, true))
                {
                    // Only an administrator may overwrite an existing method when login is
                    // enabled.
                    System.Windows.Forms.MessageBox.Show("You do not have the privilege to overwrite an existing method.", "SonoLab 7", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves over an existing file or adds a new one, chosen by whether the full path is
        /// already in the collection. After a successful save while idle or in Update mode, the
        /// list is refilled and the method is re-read from disk. That way the panel shows what was
        /// written, not the editor's object.
        /// </summary>
        public static bool SaveMethod(XmlMethod method)
        {
            if (Global.Instrument == null)
                return false;

            bool bSaved = false;

            // The collection table is keyed by full path, so the same path must be used for Save
            // and Add.
            if (Global.Instrument.MethodCollection.Table.ContainsKey(method.FullName))
                bSaved = Global.Instrument.MethodCollection.Save(method);
            else
                bSaved = Global.Instrument.MethodCollection.Add(method);
            // During a run the display is left untouched, because reloading would clear all run
            // progress.
            if (bSaved && (Global.Instrument.RunningMode == RunningMode.Idle || Global.Instrument.RunningMode == RunningMode.Update))
            {
                Instance.PreloadExistingMethods();
                method = XmlMethod.CreateFromFile(method.FullName);
                if (method != null && Instance != null)
                    Instance.LoadStepsFromMethod(method);
            }
            return bSaved;
        }

        /// <summary>
        /// A new method is shown only while idle; during a run the call does nothing.
        /// </summary>
        public void LoadNewMethod(XmlMethod newMethod)
        {
            if (Global.Instrument.RunningMode == RunningMode.Idle)
                LoadStepsFromMethod(newMethod);
        }

        /// <summary>
        /// Opens an empty method editor after checking rights; with login enabled only
        /// administrators may create methods. The editor grows to 1120 by 680 on screens taller
        /// than 1024 pixels, and the using block disposes it after the modal dialog closes.
        /// </summary>
        private void radButtonNewMethod_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ClickDelegate(radButtonNewMethod_Click));
                return;
            }
            
            bool loginOn = Global.Instrument.LoginEnabled;
            bool loggedIn = Global.Instrument.LoginManager.LoggedInUser != null;
            // The second argument is true when no user is logged in.
            if (loginOn && !Global.Instrument.IsUserInRole(User.Role.Administrator, !loggedIn))
            {
                MessageBox.Show("You do not have sufficient rights to create a new method.", "SonoLab 7", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            using (MethodEditForm methodForm = new MethodEditForm())
            {
                if (Screen.PrimaryScreen.Bounds.Height > 1024)
                    methodForm.Size = new Size(1120, 680);
                methodForm.ShowDialog();
            }
            
        }

        /// <summary>
        /// Opens the editor on the loaded method. With login enabled the rights check repeats until
        /// it passes or the user cancels it, showing a warning after every refused attempt.
        /// </summary>
        private void radButtonChangeMethod_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ClickDelegate(radButtonChangeMethod_Click));
                return;
            }
            bool loginOn = Global.Instrument.LoginManager.LoginEnabled;
            bool loggedIn = Global.Instrument.LoginManager.LoggedInUser != null;
            bool canceled = false;
            bool required = false;
            if (loginOn)
            {
                // Each pass asks IsUserInRole again; canceled ends the handler without opening the
                // editor.
                while (!Global.Instrument.IsUserInRole(User.Role.Administrator, !loggedIn, out canceled, out required))
                {
                    if (canceled)
                        return;
                    MessageBox.Show("You do not have sufficient rights to edit an existing method.", "SonoLab 7", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
            using (MethodEditForm methodForm = new MethodEditForm(LoadedMethod))
            {
                if (Screen.PrimaryScreen.Bounds.Height > 1024)
                    methodForm.Size = new Size(1120, 680);
                methodForm.ShowDialog();
            }
        }

        /// <summary>
        /// Toggles the notes area and saves the choice to the settings file at once, so
        /// LoadStepsFromMethod shows the notes the same way next time.
        /// </summary>
        private void radButtonNotes_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ClickDelegate(radButtonNotes_Click));
                return;
            }
            
            if (this.radTabStripNotes.Visible == true)
            {
                Utilities.SystemSettings.Only.ShowMethodNotes = false;
                Utilities.SystemSettings.Only.WriteToFile();
                ShowMethodNote(false);
            }
            else
            {
                Utilities.SystemSettings.Only.ShowMethodNotes = true;
                Utilities.SystemSettings.Only.WriteToFile();
                ShowMethodNote(true);
            }
        }

        /// <summary>
        /// Hides the popup and releases mouse capture when ESC is pressed.
        /// </summary>
        private void _methodsPopup_KeyDown(object sender, KeyPressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new KeyPressedDelegate(_methodsPopup_KeyDown));
                return;
            }
            
            if (e.KeyChar == 27)	// ESC key
            {
                _savedMethodsDataGrid.Capture = false;
                _methodsPopup.Visible = false;
            }
        }

        /// <summary>
        /// ESC closes the popup and releases the grid's mouse capture without loading a method.
        /// </summary>
        private void _savedMethodsDataGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new KeyPressedDelegate(_savedMethodsDataGrid_KeyPress));
                return;
            }
            
            if (e.KeyChar == 27)	// ESC key
            {
                _savedMethodsDataGrid.Capture = false;
                _methodsPopup.Visible = false;
            }
        }

        /// <summary>
        /// Handles the press that follows the grid taking mouse capture. A press outside all rows
        /// and headers closes the popup, and a press on a cell closes it and loads that row's
        /// method. Presses on headers or scroll bars keep it open, so sorting and scrolling still
        /// work.
        /// </summary>
        private void _savedMethodsDataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MouseDownDelegate(_savedMethodsDataGrid_MouseDown));
                return;
            }
            
            if (sender is DataGridView)
            {
                DataGridView dataGrid = sender as DataGridView;
                DataGridView.HitTestInfo pt = dataGrid.HitTest(e.X, e.Y);

                // HitTest type None means the press landed outside the grid's rows and headers,
                // which with capture includes presses outside the popup.
                if (pt.Type == DataGridViewHitTestType.None)
                {
                    dataGrid.Capture = false;
                    _methodsPopup.Visible = false;
                }
                else if (pt.Type == DataGridViewHitTestType.Cell)
                {
                    // The path is rebuilt from the Name and Folder cells, not from the row Tag.
                    string methodName = (string)dataGrid.Rows[pt.RowIndex].Cells["Name"].Value;
                    string methodFolder = (string)dataGrid.Rows[pt.RowIndex].Cells["Folder"].Value;

                    dataGrid.Capture = false;
                    _methodsPopup.Visible = false;
                    string methodFileName = XmlMethod.GetPathFromNameAndFolder(methodName, methodFolder);

                    // Invalid file names and files that cannot be parsed are ignored; the popup is
                    // already closed.
                    if (Global.IsValidFilename(methodFileName))
                    {
                        XmlMethod method = XmlMethod.CreateFromFile(methodFileName);
                        if (method != null)
                        {
                            // A method file with no model takes the panel's current model before
                            // loading.
                            if (string.IsNullOrEmpty(method.InstrumentModel))
                                method.InstrumentModel = this._instrumentModel;

                            LoadStepsFromMethod(method);
                        }
                    }
                }
            }
        }

        private void _methodsPopup_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MouseDownDelegate(_methodsPopup_MouseDown));
                return;
            }
            _methodsPopup.Capture = false;
            _methodsPopup.Visible = false;
        }

        /// <summary>
        /// Turns a run step into an instrument script step and inserts it at the given node. The
        /// step type string picks the factory type, with "Group" mapped to "Repeat" and "Process"
        /// to "SampleProcessingStep", and the unique identifier is copied so the script can be
        /// matched back to the run step. It returns the inserted step.
        /// </summary>
        private ScriptEngine.ScriptStep InsertInstrumentStep(ScriptEngine.ScriptContainer script, LinkedListNode<ScriptEngine.ScriptStep> insertionPoint, RunStep step)
        {
            string typeString = step.TypeString;
            if (typeString.CompareTo("Group") == 0)
                typeString = "Repeat";
            else if (typeString.CompareTo("Process") == 0)
                typeString = "SampleProcessingStep";

            ScriptEngine.ScriptStep newStep = ScriptEngine.ScriptFactory.Create(typeString);
            newStep.UniqueIdentifier = step.UniqueIdentifier;

            switch (step.Type)
            {
                case RunStep.RunStepType.Delay:
                    {
                        DelayRunStep delayStep = step as DelayRunStep;
                        ScriptEngine.Delay instrumentDelayStep = newStep as ScriptEngine.Delay;
                        // Convert.ToUInt32 throws OverflowException for negative values.
                        instrumentDelayStep.Duration = Convert.ToUInt32(delayStep.Duration);
                    }
                    break;

                case RunStep.RunStepType.Group:
                    {
                        GroupRunStep groupStep = step as GroupRunStep;
                        // A group with zero iterations keeps the loop's own iteration setting.
                        if (groupStep.Iterations > 0)
                        {
                            ScriptEngine.CountingLoop instrumentLoop = newStep as ScriptEngine.CountingLoop;
                            instrumentLoop.Iterations = Convert.ToUInt32(groupStep.Iterations);
                        }
                    }
                    break;

                case RunStep.RunStepType.MessagePrompt:
                    {
                        ScriptEngine.Prompt instrumentPromtStep = newStep as ScriptEngine.Prompt;

                        MessagePromptRunStep instMessageRunStep = step as MessagePromptRunStep;
                        // The prompt gets its own message form, titled "Message Prompt", carrying
                        // the step's message.
                        MessageForm msgForm = new MessageForm();
                        msgForm.Text = "Message Prompt";
                        msgForm.Message = instMessageRunStep.Message;
                        instrumentPromtStep.SetForm(msgForm);
                        instrumentPromtStep.Content = instMessageRunStep.Message;

                    }
                    break;
                case RunStep.RunStepType.Treatment:
                    {
                        TreatmentStep instrumentTreatmentStep = newStep as TreatmentStep;

                        TreatmentRunStep treatmentStep = step as TreatmentRunStep;
                        instrumentTreatmentStep.Duration = Convert.ToDouble(treatmentStep.Duration);
                        instrumentTreatmentStep.CyclesPerBurst = Convert.ToUInt32(treatmentStep.CyclesPerBurst);
                        instrumentTreatmentStep.DutyFactor = (double)Convert.ToDouble(treatmentStep.DutyFactor);
                        instrumentTreatmentStep.Intensity = Convert.ToDouble(treatmentStep.Intensity);

                    }
                    break;
                case RunStep.RunStepType.Process:
                    {
                        ProcessRunStep processRunStep = step as ProcessRunStep;
                        newStep.CopyFrom(processRunStep);
                    }
                    break;
                case RunStep.RunStepType.Other:
                    {
                        // A step of type Other brings its own script step, which replaces the
                        // factory result after taking the identifier; without one, the factory
                        // result is inserted.
                        if (step.InstrumentStep != null)
                        {
                            step.InstrumentStep.UniqueIdentifier = step.UniqueIdentifier;
                            newStep = step.InstrumentStep;
                        }
                    }
                    break;
            }
            // The step is inserted at the given node, and the returned step lets callers insert
            // children after it.
            script.Insert(insertionPoint, newStep);

            return newStep;

        }

        /// <summary>
        /// When a device is attached, the loaded method's temperature settings are applied again;
        /// removal does nothing.
        /// </summary>
        public void OnDeviceChanged(bool isRemoved)
        {
            if (isRemoved == false)
            {
                XmlMethod method = LoadedMethod;
                Global.Instrument.SetTemperatureFromMethod(ref method);
            }
        }

        /// <summary>
        /// Every child of the steps panel is expected to be a step panel; clearing also forgets the
        /// last selected step.
        /// </summary>
        public void ClearStepSelections()
        {
            foreach (Control c in this.radPanelSteps.Controls)
            {
                Trace.Assert(c is RunningStepPanel);
                RunningStepPanel stepPanel = c as RunningStepPanel;
                if (stepPanel.Selected == true)
                    stepPanel.SetSelected(false);
            }
            _lastSelectedStep = null;
        }

        /// <summary>
        /// While idle this only records the panel as last selected and does not change its Selected
        /// state. During a run, group steps are skipped and other panels get the given state. End
        /// markers use the step of their partner, and panels with no step are ignored.
        /// </summary>
        public void SelectStep(RunningStepPanel stepPanel, bool bSelected)
        {
            if (stepPanel == null)
                return;
            RunStep runStep = stepPanel.Step;
            if (runStep == null && stepPanel.PartnerPanel != null)
                runStep = stepPanel.PartnerPanel.Step;
            if (runStep == null)
                return;

            if (Global.Instrument.RunningMode == RunningMode.Idle)
            {
                _lastSelectedStep = stepPanel;
            }
            else
            {
                if (runStep is GroupRunStep)
                    return;
                stepPanel.Selected = bSelected;
            }
        }

        /// <summary>
        /// Walks in method order, from the highest index down, and returns true if the first panel
        /// comes before the second. It also returns false when neither panel is found.
        /// </summary>
        private bool StepIsBefore(RunningStepPanel step1Panel, RunningStepPanel step2Panel)
        {
            bool step1Found = false;
            bool step2Found = false;

            for (int ndx = this.radPanelSteps.Controls.Count - 1; ndx >= 0; ndx--)
            {
                Control c = this.radPanelSteps.Controls[ndx];
                Trace.Assert(c is RunningStepPanel);
                RunningStepPanel stepPanel = c as RunningStepPanel;
                if (stepPanel.Equals(step1Panel))
                {
                    step1Found = true;
                    break;
                }
                else if (stepPanel.Equals(step2Panel))
                {
                    step2Found = true;
                    break;
                }
            }
            if (step1Found)
                return true;
            else if (step2Found)
                return false;
            else
                return false;
        }

        /// <summary>
        /// Selects every panel from the earlier of the two to the later, both included, in method
        /// order; for a group these are its begin panel, all children and its end marker.
        /// </summary>
        private void SelectStepRange(RunningStepPanel selStep1Panel, RunningStepPanel selStep2Panel)
        {
            bool match = false;

            if (StepIsBefore(selStep1Panel, selStep2Panel) == true)
            {
                for (int ndx = this.radPanelSteps.Controls.Count - 1; ndx >= 0; ndx--)
                {
                    Control c = this.radPanelSteps.Controls[ndx];
                    Trace.Assert(c is RunningStepPanel);
                    RunningStepPanel stepPanel = c as RunningStepPanel;
                    if (stepPanel.Equals(selStep1Panel))
                        match = true;
                    if (match)
                        SelectStep(stepPanel, true);
                    if (stepPanel.Equals(selStep2Panel))
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int ndx = this.radPanelSteps.Controls.Count - 1; ndx >= 0; ndx--)
                {
                    Control c = this.radPanelSteps.Controls[ndx];
                    Trace.Assert(c is RunningStepPanel);
                    RunningStepPanel stepPanel = c as RunningStepPanel;
                    if (stepPanel.Equals(selStep2Panel))
                        match = true;
                    if (match)
                        SelectStep(stepPanel, true);
                    if (stepPanel.Equals(selStep1Panel))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For a group, selects from its begin panel to its end marker and scrolls the end into
        /// view; for any other step, selects and scrolls to that panel. On E and LE models the
        /// plate then shows the samples of the process containing the step, so _plateControl must
        /// be set there.
        /// </summary>
        private void SelectRelatedPanels(RunStep step)
        {
            RunningStepPanel stepPanel = null;
            if (step is GroupRunStep)
            {
                stepPanel = GetAssociatedStepPanel(step);
                if (stepPanel != null)
                {
                    RunningStepPanel partnerPanel = stepPanel.PartnerPanel;
                    SelectStepRange(stepPanel, partnerPanel);
                    this.radPanelSteps.ScrollControlIntoView(partnerPanel);
                }
            }
            else
            {
                stepPanel = GetAssociatedStepPanel(step);
                if (stepPanel != null)
                {
                    SelectStep(stepPanel, true);
                    this.radPanelSteps.ScrollControlIntoView(stepPanel);
                }
            }
            _lastSelectedStep = stepPanel;
            if (_E_Instrument || _LE_Instrument)
            {
                if (stepPanel != null && stepPanel.Step != null)
                {
                    ProcessRunStep process = stepPanel.Step.ProcessStep;
                    if (process != null)
                    {
                        _plateControl.SelectedSteps = new RunStepList() { process };
                        _plateControl.ShowSamplesForSelectedSteps();
                    }
                }
            }
        }

        /// <summary>
        /// Static because SetupPanelFromStep and related helpers are static; it acts on Instance.
        /// Clicks are ignored during a run and on panels marked not selectable.
        /// </summary>
        private static void stepPanel_StepClicked(RunningStepPanel stepPanel, object clickTarget, MouseEventArgs e)
        {
            if (Global.Instrument.RunningMode != RunningMode.Idle)
                return;
            if (!stepPanel.IsSelectable)
                return;
            // End markers take the step from their partner begin panel.
            RunStep step = stepPanel.Step;
            if (step == null && stepPanel.PartnerPanel != null)
                step = stepPanel.PartnerPanel.Step;
            Instance.ClearStepSelections();
            Instance.SelectRelatedPanels(step);
        }

        /// <summary>
        /// Depth-first collection of the samples of every process step in the subtree.
        /// </summary>
        private void AddSamplesFromStep(SampleList list, RunStep step)
        {
            if (list == null || step == null)
                return;

            if (step is ProcessRunStep)
                list.Add((step as ProcessRunStep).Samples);

            if (step is GroupRunStep)
            {
                GroupRunStep group = step as GroupRunStep;
                for (int ndx = 0; ndx < group.Steps.Count; ndx++)
                {
                    RunStep child = group.Steps[ndx];
                    AddSamplesFromStep(list, child);
                }
            }
        }

        /// <summary>
        /// Puts the samples of every process in the loaded method on the plate. During a run each
        /// sample first takes its status from the status dictionary by label, which exists only for
        /// E and LE models. DoEvents forces the plate to repaint before returning.
        /// </summary>
        public void ShowAllSamples()
        {
            if (LoadedMethod == null)
                return;
            ClearStepSelections();

            SampleList list = new SampleList();
            for (int ndx = 0; ndx < LoadedMethod.Steps.Count; ndx++)
                AddSamplesFromStep(list, LoadedMethod.Steps[ndx]);

            // The indexer throws KeyNotFoundException for a label that has no status entry.
            if (Global.Instrument.RunningMode != RunningMode.Idle)
                foreach (Sample sample in list)
                    sample.Status = _dicSampleIdToTreatmentStatus[sample.Label];

            if (_plateControl != null)
            {
                _plateControl.Reset();
                _plateControl.InsertSamples(list, true);
                _plateControl.Invalidate(true);
                System.Windows.Forms.Application.DoEvents();
            }

        }

        /// <summary>
        /// Like ShowAllSamples, but also adds the samples of the current process a second time with
        /// the extra flag set, so they are drawn apart from the rest; it needs a current step.
        /// </summary>
        public void ShowAllSamples(RunStep currentStep)
        {
            if (LoadedMethod == null || currentStep == null)
                return;
            ClearStepSelections();

            SampleList list = new SampleList();
            for (int ndx = 0; ndx < LoadedMethod.Steps.Count; ndx++)
                AddSamplesFromStep(list, LoadedMethod.Steps[ndx]);

            if (Global.Instrument.RunningMode != RunningMode.Idle)
                foreach (Sample sample in list)
                    sample.Status = _dicSampleIdToTreatmentStatus[sample.Label];

            if (_plateControl != null)
            {
                _plateControl.Reset();
                _plateControl.InsertSamples(list, true);
                if (currentStep is ProcessRunStep)
                    _plateControl.InsertSamples((currentStep as ProcessRunStep).Samples, true, true);
                _plateControl.Invalidate(true);
            }

        }

        /// <summary>
        /// Returns the selected process panels in method order, since the scan runs from the
        /// highest index down.
        /// </summary>
        private List<RunningStepPanel> GetSelectedProcessStepPanels()
        {
            List<RunningStepPanel> panelList = new List<RunningStepPanel>();
            int nRadPanelStepsCount = this.radPanelSteps.Controls.Count;
            for (int ndx = nRadPanelStepsCount - 1; ndx >= 0; ndx--)
            {
                Control c = this.radPanelSteps.Controls[ndx];
                if (c == null)
                    continue;
                if (!(c is RunningStepPanel))
                    continue;
                RunningStepPanel stepPanel = c as RunningStepPanel;
                if (stepPanel.Step != null && stepPanel.Step is ProcessRunStep && stepPanel.Selected)
                    panelList.Add(stepPanel);
            }
            return panelList;
        }

        /// <summary>
        /// Shows on the plate only the samples of the selected process steps; with none selected
        /// the plate is cleared.
        /// </summary>
        public void ShowSamplesForSelectedSteps()
        {
            List<RunningStepPanel> stepPanelList = GetSelectedProcessStepPanels();
            SampleList sampleList = new SampleList();
            for (int ndx = stepPanelList.Count - 1; ndx >= 0; ndx--)
                AddSamplesFromStep(sampleList, stepPanelList[ndx].Step);

            if (_plateControl != null)
            {
                _plateControl.Reset();
                _plateControl.InsertSamples(sampleList, true);
                _plateControl.Invalidate(true);
            }
        }

        /// <summary>
        /// A click on empty panel space clears the selection and, on E and LE models, shows the
        /// samples of all process steps.
        /// </summary>
        private void radPanelSteps_Click(object sender, EventArgs e)
        {
            ClearStepSelections();
            if ((_E_Instrument || _LE_Instrument) && LoadedMethod != null)
            {
                _plateControl.SelectedSteps = LoadedMethod.GroupSteps.GetTypedRunStepList(RunStep.RunStepType.Process);
                _plateControl.ShowSamplesForSelectedSteps();
            }
        }

        /// <summary>
        /// Same action as a click on empty step space; _plateControl must be set for E and LE
        /// models.
        /// </summary>
        private void buttonShowAll_Click(object sender, EventArgs e)
        {
            ClearStepSelections();
            if (_E_Instrument || _LE_Instrument)
            {
                if (LoadedMethod != null)
                {
                    _plateControl.SelectedSteps = LoadedMethod.GroupSteps.GetTypedRunStepList(RunStep.RunStepType.Process);
                    _plateControl.ShowSamplesForSelectedSteps();
                }
            }
        }
        #endregion
        #region Running
        #region Step Status
        /// <summary>
        /// Copies each sample's status from the status dictionary onto the sample before the plate
        /// is redrawn; empty processes are skipped.
        /// </summary>
        private void SetStepSamplesStatus(RunStep step)
        {
            if (step == null || !(step is ProcessRunStep))
                return;
            ProcessRunStep processStep = step as ProcessRunStep;
            if (processStep.Samples.Count == 0)
                return;
            foreach (Sample sample in processStep.Samples)
                sample.SetStatus(_dicSampleIdToTreatmentStatus[sample.Label], true);
        }

        /// <summary>
        /// Called when a step starts. A process pushes sample statuses to the plate and resets its
        /// timers, and a plain step resets its timers. A repeat that already has all its iterations
        /// done is reset to zero, because it is being entered again, for example from an outer
        /// loop. Otherwise the repeat only records its progress. Other groups reset nothing.
        /// </summary>
        public void SetStepRunning(RunStep step)
        {
            if (step == null)
                return;
            RunningStepPanel stepPanel = GetAssociatedStepPanel(step);
            if (stepPanel == null)
                return;
            string id = step.Id;
            if (step is GroupRunStep)
            {
                if(step is ProcessRunStep)
                {
                    SetStepSamplesStatus(step);
                    ShowAllSamples(step);
                    _dicStepIdToElapsedTime[id] = 0.0;
                    _dicStepIdToTreatmentTime[id] = 0.0;
                }
                else if (step.Iterations > 1)
                {
                    // Example: Iterations 3 and CompletedIterations 3 from an earlier pass count
                    // as a fresh start; CompletedIterations 1 is kept as progress.
                    bool isInit = step.CompletedIterations >= step.Iterations;
                    if (isInit)
                    {
                        step.CompletedIterations = 0;
                        _dicStepIdToCompletedIterations[id] = 0;
                        _dicStepIdToTreatmentTime[id] = 0.0;
                        _dicStepIdToElapsedTime[id] = 0.0;
                    }
                    else
                        _dicStepIdToCompletedIterations[id] = step.CompletedIterations;
                }
            }
            else
            {
                _dicStepIdToElapsedTime[id] = 0.0;
                _dicStepIdToTreatmentTime[id] = 0.0;
            }
            step.Running = true;
            UpdateStepPanelDuration(id);
        }

        /// <summary>
        /// Called when a step ends. It records progress, counts down occurrences and refreshes the
        /// panel. For a successful timed plain step it adds the step's duration to the finished
        /// time of every enclosing group up to the method root, so the parents' remaining times
        /// shrink.
        /// </summary>
        public void SetStepCompleted(RunStep step, bool bSuccessful)
        {
            if (step == null)
                return;

            step.Running = false;
            string id = step.Id;
            int treatmentDuration = step.TotalDuration;
            bool treatmentExists = (step is GroupRunStep && step.Iterations > 1);
            bool treatmentIsGroup = (step is GroupRunStep);
            bool treatmentIsProcess = (step is ProcessRunStep);
            bool treatmentIsFinished = (step.CompletedIterations >= step.Iterations);
            // Read before any change; once the count is zero or below, the step is treated as done
            // for the rest of the run.
            bool treatmentDone = (_dicStepIdToStepOccurances[id] <= 0);

            #region Alter the panel display for the timing of the treatment
            // A repeat that has not yet finished all iterations is marked running again, so its
            // panel stays active between iterations.
            if (treatmentExists)
            {
                _dicStepIdToCompletedIterations[id] = step.CompletedIterations;
                if (treatmentIsFinished)
                {
                    if (!treatmentDone)
                        _dicStepIdToStepOccurances[id] = _dicStepIdToStepOccurances[id] - 1;
                }
                else
                    step.Running = true;
            }
            else if (treatmentIsGroup)
            {
                _dicStepIdToElapsedTime[id] = 0.0;
                if (!treatmentDone)
                    _dicStepIdToStepOccurances[id] = _dicStepIdToStepOccurances[id] - 1;
            }
            else if (treatmentDuration > 0)
            {
                // A timed plain step adds its duration once and uses up one occurrence. Steps with
                // zero duration and unsuccessful ones leave their counters as they are.
                if (bSuccessful)
                {
                    if (treatmentDone)
                        _dicStepIdToTreatmentTime[id] = 0;
                    else
                    {
                        _dicStepIdToTreatmentTime[id] = _dicStepIdToTreatmentTime[id] + treatmentDuration;
                        _dicStepIdToStepOccurances[id] = _dicStepIdToStepOccurances[id] - 1;
                    }
                    _dicStepIdToElapsedTime[id] = 0.0;
                }
            }

            UpdateStepPanelDuration(id);
            #endregion

            // Example: a 30-second step inside a process inside the root adds 30 to both
            // ancestors' finished time; the step's own finished time is then reset, since its
            // panel already shows the full or zero time.
            if (bSuccessful && !treatmentIsGroup && treatmentDuration > 0)
            {
                _dicStepIdToElapsedTime[id] = 0.0;
                _dicStepIdToTreatmentTime[id] = 0.0;

                step = step.ParentStep;
                while (step != null)
                {
                    if (step is ProcessRunStep)
                        _dicStepIdToTreatmentTime[step.Id] = _dicStepIdToTreatmentTime[step.Id] + treatmentDuration;
                    else
                        _dicStepIdToTreatmentTime[step.Id] = _dicStepIdToTreatmentTime[step.Id] + treatmentDuration;

                    _dicStepIdToElapsedTime[step.Id] = 0.0;
                    UpdateStepPanelDuration(step.Id);
                    step = step.ParentStep;
                }
            }
        }

        /// <summary>
        /// Sets a group, its end marker and all nested panels active or inactive without
        /// highlighting; the begin panel also gets an explicit false for highlighting.
        /// </summary>
        public void SetGroupStepsActive(GroupRunStep group, bool bActive)
        {
            if (group == null)
                return;
            RunningStepPanel stepPanel = GetAssociatedStepPanel(group);
            if (stepPanel == null)
                return;
            bool useHighlighting = false;

            stepPanel.SetActiveWithoutHighlighting(bActive, useHighlighting);

            stepPanel = stepPanel.PartnerPanel;
            if (stepPanel != null)
                stepPanel.SetActiveWithoutHighlighting(bActive);

            foreach (RunStep child in group.Steps)
            {
                if (child is GroupRunStep)
                    SetGroupStepsActive((GroupRunStep)child, bActive);
                else
                {
                    stepPanel = GetAssociatedStepPanel(child);
                    if (stepPanel != null)
                        stepPanel.SetActiveWithoutHighlighting(bActive);
                }
            }
        }

        /// <summary>
        /// Marks a step, its partner panel and its whole subtree as completed; steps without a
        /// panel are skipped but their children are still visited.
        /// </summary>
        public void SetStepPanelCompleted(RunStep step, bool completed)
        {
            if (step == null)
                return;
            RunningStepPanel stepPanel = GetAssociatedStepPanel(step);
            RunningStepPanel partnerPanel = stepPanel != null ? stepPanel.PartnerPanel : null;
            if (stepPanel != null)
                stepPanel.SetCompleted(completed);
            if (partnerPanel != null)
                partnerPanel.SetCompleted(completed);
            foreach (RunStep child in step.Steps)
                SetStepPanelCompleted(child, completed);
        }

        /// <summary>
        /// Deactivates a step subtree but skips steps still running and everything beneath them.
        /// </summary>
        public void SetStepPanelInactive(RunStep step)
        {
            if (step == null || step.Running)
                return;
            RunningStepPanel stepPanel = GetAssociatedStepPanel(step);
            RunningStepPanel partnerPanel = stepPanel != null ? stepPanel.PartnerPanel : null;
            if (stepPanel != null)
                stepPanel.SetActiveWithoutHighlighting(false);
            if (partnerPanel != null)
                partnerPanel.SetActiveWithoutHighlighting(false);
            foreach (RunStep child in step.Steps)
                SetStepPanelInactive(child);
        }

        public void SetStepInactive(RunStep step)
        {
            if (step == null)
                return;
            RunningStepPanel stepPanel = GetAssociatedStepPanel(step);
            if (stepPanel != null)
                stepPanel.SetActiveWithoutHighlighting(false);
        }

        /// <summary>
        /// Clears the active look from every panel, ignoring the run state of the steps.
        /// </summary>
        public void SetAllStepsInactive()
        {
            foreach (Control c in this.radPanelSteps.Controls)
            {
                if (c is RunningStepPanel)
                {
                    RunningStepPanel stepPanel = c as RunningStepPanel;
                    stepPanel.SetActiveWithoutHighlighting(false);
                }
            }
        }

        /// <summary>
        /// Updates the elapsed time of a timed plain step, clamped between 0 and its duration. The
        /// same value is copied to every ancestor up to the method root, so each parent shows
        /// TotalDuration - finished - current elapsed. Group steps and steps with no duration are
        /// ignored.
        /// </summary>
        public void UpdateStepElapsedTime(string id, double elapsedTime)
        {
            RunStep step = GetAssociatedStep(id);
            if (step == null)
                return;
            if (elapsedTime < 0.0)
                elapsedTime = 0.0;
            if (!(step is GroupRunStep) && step.Duration > 0)
            {
                if (elapsedTime > step.Duration)
                    elapsedTime = step.Duration;

                _dicStepIdToElapsedTime[id] = elapsedTime;

                UpdateStepPanelDuration(id);

                // Example: 12 seconds into a step whose enclosing process has 40 seconds finished
                // out of 120 shows 120 - 40 - 12 = 68 seconds on the process.
                step = step.ParentStep;
                while (step != null)
                {
                    _dicStepIdToElapsedTime[step.Id] = elapsedTime;
                    UpdateStepPanelDuration(step.Id);
                    step = step.ParentStep;
                }
            }
        }

        /// <summary>
        /// Adds one execution for this step, then counts its children as many times as they will
        /// run: for a process, once per sample per iteration; for other steps, once per iteration,
        /// with at least one pass.
        /// </summary>
        private void CountStepOccurances(RunStep step)
        {
            if (step == null)
                return;
            if (_dicStepIdToStepOccurances.ContainsKey(step.Id))
                _dicStepIdToStepOccurances[step.Id] = _dicStepIdToStepOccurances[step.Id] + 1;
            else
                _dicStepIdToStepOccurances.Add(step.Id, 1);

            // Example: a process with 3 samples and 2 iterations counts each child 3 × 2 = 6
            // times, while the process itself is counted once for each time its parent runs.
            if (step is ProcessRunStep)
            {
                ProcessRunStep process = step as ProcessRunStep;
                foreach (Sample sample in process.Samples)
                {
                    for (int iterations = 0; iterations < Math.Max(process.Iterations, 1); iterations++)
                    {
                        foreach (RunStep child in process.Steps)
                        {
                            RunStep child2 = child;
                            CountStepOccurances(child2);
                        }
                    }
                }
            }
            else
            {
                for (int iterations = 0; iterations < Math.Max(step.Iterations, 1); iterations++)
                {
                    foreach (RunStep child in step.Steps)
                    {
                        RunStep child2 = child;
                        CountStepOccurances(child2);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the display for one step Id. An Id with no panel, such as the method root,
        /// updates the total duration label from the root's timers, which needs a loaded method.
        /// Otherwise the panel shows remaining repeats, seconds or samples, then its look:
        /// completed when done, active when running, and inactive otherwise.
        /// </summary>
        public void UpdateStepPanelDuration(string id)
        {
            if (string.IsNullOrEmpty(id))
                return;

            // Example for the label: total 300, finished 120, elapsed 15 gives 300 - 120 - 15 =
            // 165; a negative result is ignored by DurationLabelText.
            if (!_dicStepIdToStepPanel.ContainsKey(id))
            {
                id = LoadedMethod.GroupSteps.Id;
                if (_dicStepIdToTreatmentTime.ContainsKey(id) && _dicStepIdToElapsedTime.ContainsKey(id))
                {
                    int completed = (int)_dicStepIdToTreatmentTime[id];
                    int total = LoadedMethod.GroupSteps.TotalDuration;
                    int elapsed = (int)_dicStepIdToElapsedTime[id];
                    int remaining = total - completed - elapsed;
                    DurationLabelText = remaining;
                }
            }
            else
            {
                RunningStepPanel stepPanel = _dicStepIdToStepPanel[id];
                RunStep step = stepPanel.Step;
                if (step == null)
                    return;

                bool treatmentDone = (_dicStepIdToStepOccurances[id] <= 0);
                bool treatmentIsFinished = (step.CompletedIterations >= step.Iterations);
                bool treatmentExists = (step is GroupRunStep && step.Iterations > 1);
                bool treatmentIsProcess = (step is ProcessRunStep);
                bool treatmentIsGroup = (step is GroupRunStep);

                // Repeats show iterations left: 0 when done, the full count when all iterations of
                // this pass are finished but more occurrences remain, and otherwise Iterations -
                // CompletedIterations - 1, never below 0.
                if (treatmentExists)
                {
                    int iterations = step.Iterations;
                    int completedIteratons = step.CompletedIterations;
                    int numIterLeft = iterations - completedIteratons - 1;  // Subtract one here, because this iteration has not yet completed
                    if (numIterLeft < 0)
                        numIterLeft = 0;

                    if (treatmentDone)              // Done!
                        stepPanel.Duration = "0";
                    else if (treatmentIsFinished)   // Final iteration
                        stepPanel.Duration = iterations.ToString();
                    else
                        stepPanel.Duration = numIterLeft.ToString(); // The "normal" case.
                }
                else
                {
                    // Example: total 60, finished 0, elapsed 22.6 gives 37.4, rounded to 37 and
                    // shown as "37 sec".
                    double elapsed = _dicStepIdToElapsedTime[id];
                    double total = (double)step.TotalDuration;
                    double completed = _dicStepIdToTreatmentTime[id];
                    double remaining = total - completed - elapsed;
                    if (remaining < 0.0) remaining = 0.0;
                    int remainingSecs = (int)Math.Round(remaining);


                    // A done step shows 0, and a step that is not running shows its full total,
                    // whatever the timers hold.
                    if (treatmentDone)
                        remainingSecs = 0;
                    else if (!step.Running)
                        remainingSecs = (int)total;


                    string duration = remainingSecs.ToString() + " sec";
                    // For a process the end marker shows samples left; in Run mode the sample
                    // being treated is already subtracted, so 5 samples with 2 completed while
                    // running shows 2.
                    if (treatmentIsProcess)
                    {
                        ProcessRunStep process = ((step) as ProcessRunStep);
                        int remainingSamples = process.Samples.Count - process.CompletedSamples;

                        if (Global.Instrument.RunningMode == RunningMode.Run && process.Running)
                            remainingSamples--;
                        if (remainingSamples < 0) remainingSamples = 0;

                        if (treatmentDone)
                            remainingSamples = 0;

                        if (stepPanel.PartnerPanel != null)
                        {
                            string samplesText = string.Empty;
                            // Dividing by 10.0 gives exactly 0.1 only for one sample, which
                            // selects the singular "1 sample".
                            double remainderCheck = (remainingSamples / 10.0);
                            if (remainderCheck == 0.1)
                                samplesText = remainingSamples.ToString() + " sample";
                            else
                                samplesText = remainingSamples.ToString() + " samples";
                            stepPanel.PartnerPanel.Duration = samplesText;
                        }
                    }

                    stepPanel.Duration = duration;
                }


                // Done steps mark their whole subtree completed; a running plain step is
                // highlighted and scrolled into view, while a running group lights its begin and
                // end panels without highlight.
                if (treatmentDone)
                {
                    SetStepPanelCompleted(step, true);
                }
                else if (step.Running)
                {
                    if (!treatmentIsGroup)
                    {
                        stepPanel.SetActive(true);
                        this.radPanelSteps.ScrollControlIntoView(stepPanel);
                    }
                    else
                    {
                        stepPanel.SetActiveWithoutHighlighting(true, false);
                        stepPanel = stepPanel.PartnerPanel;
                        if (stepPanel != null)
                            stepPanel.SetActiveWithoutHighlighting(true, false);
                    }
                }
                else
                    SetStepPanelInactive(step);
            }
        }

        /// <summary>
        /// An Id that was never counted reports complete, so unknown steps never hold up a caller.
        /// </summary>
        public bool IsStepComplete(string id)
        {
            if (_dicStepIdToStepOccurances.ContainsKey(id))
                return _dicStepIdToStepOccurances[id] <= 0;
            return true;
        }

        /// <summary>
        /// Returns the executions left for the step, or 0 for an Id that was never counted.
        /// </summary>
        public int GetStepCountdown(string id)
        {
            if (_dicStepIdToStepOccurances.ContainsKey(id))
                return _dicStepIdToStepOccurances[id];
            return 0;
        }

        /// <summary>
        /// A mouse click on empty step space behaves like radPanelSteps_Click.
        /// </summary>
        private void radPanelSteps_MouseClick(object sender, MouseEventArgs e)
        {
            ClearStepSelections();
            if ((_E_Instrument || _LE_Instrument) && LoadedMethod != null)
            {
                _plateControl.SelectedSteps = LoadedMethod.GroupSteps.GetTypedRunStepList(RunStep.RunStepType.Process);
                _plateControl.ShowSamplesForSelectedSteps();
            }
        }

        /// <summary>
        /// Collects samples from every process in the subtree, skipping processes without samples;
        /// unlike AddSamplesFromStep it descends through the children of any step.
        /// </summary>
        private void GetSamplesFromStep(SampleList list, RunStep step)
        {
            if (list == null || step == null)
                return;

            if (step is ProcessRunStep)
            {
                ProcessRunStep processStep = step as ProcessRunStep;
                if (processStep.Samples.Count > 0)
                    list.Add(processStep.Samples);
            }
            if (step.Steps.Count > 0)
            {
                for (int ndx = 0; ndx < step.Steps.Count; ndx++)
                {
                    RunStep stepRef = step.Steps[ndx];
                    GetSamplesFromStep(list, stepRef);
                }
            }
        }

        /// <summary>
        /// Counts for each sample label how many times a process will visit it, scaled by the
        /// iterations of every enclosing step, and gives each new label the status None. It returns
        /// the number of distinct labels.
        /// </summary>
        private int AddSamplesToDictionaries(RunStep step)
        {
            if (step == null)
                return 0;

            // A step with 0 or 1 iterations runs once, so it counts as one pass.
            int iterations = Math.Max(step.Iterations, 1);

            if (step is ProcessRunStep)
            {
                ProcessRunStep process = step as ProcessRunStep;
                if (process.Samples.Count > 0)
                {
                    foreach (Sample sample in process.Samples)
                    {
                        string sampleId = sample.Label;
                        if (_dicSampleIdToSampleOccurances.ContainsKey(sampleId))
                            _dicSampleIdToSampleOccurances[sampleId] = _dicSampleIdToSampleOccurances[sampleId] + iterations;
                        else
                            _dicSampleIdToSampleOccurances.Add(sampleId, iterations);
                    }
                }
            }
            // Children are visited once per iteration, which multiplies nested counts; for example
            // a process with samples A and B and 2 iterations inside a repeat of 3 gives A and B 3
            // × 2 = 6 each.
            for (int ndx = 0; ndx < iterations; ndx++)
            {
                foreach (RunStep child in step.Steps)
                {
                    AddSamplesToDictionaries(child);
                }
            }
            // Existing statuses are kept, so only labels seen for the first time start at None.
            foreach (KeyValuePair<string, int> kvp in _dicSampleIdToSampleOccurances)
            {
                if (!_dicSampleIdToTreatmentStatus.ContainsKey(kvp.Key))
                    _dicSampleIdToTreatmentStatus.Add(kvp.Key, SampleTreatmentStatus.None);
            }
            return _dicSampleIdToSampleOccurances.Keys.Count;
        }

        /// <summary>
        /// Counts for each sample label how many treatment steps will run on it. Each process sets
        /// the current sample in turn and walks its children once per iteration. Example: samples A
        /// and B, 2 iterations and two treatment children give A and B 2 × 2 = 4 each, or 12 each
        /// inside a repeat of 3.
        /// </summary>
        private void AddTreatmentsToDictionaries(RunStep step)
        {
            if (step == null)
                return;

            if (step is TreatmentRunStep)
            {
                // Treatment steps reached while no sample is current are not counted.
                if (!string.IsNullOrEmpty(_currentSample))
                {
                    if (_dicSampleIdToSampleTreatments.ContainsKey(_currentSample))
                        _dicSampleIdToSampleTreatments[_currentSample] = _dicSampleIdToSampleTreatments[_currentSample] + 1;
                    else
                        _dicSampleIdToSampleTreatments[_currentSample] = 1;
                }
            }

            if (step is ProcessRunStep)
            {
                ProcessRunStep process = step as ProcessRunStep;
                foreach (Sample sample in process.Samples)
                {
                    _currentSample = sample.Label;

                    for (int ndx = 0; ndx < Math.Max(process.Iterations, 1); ndx++)
                    {
                        foreach (RunStep child in process.Steps)
                        {
                            RunStep child2 = child;
                            AddTreatmentsToDictionaries(child2);
                        }
                    }
                }
                // Cleared after the last sample, so treatment steps after this process are not
                // counted for it.
                _currentSample = string.Empty;
            }
            else
            {
                for (int ndx = 0; ndx < Math.Max(step.Iterations, 1); ndx++)
                {
                    foreach (RunStep child in step.Steps)
                    {
                        RunStep child2 = child;
                        AddTreatmentsToDictionaries(child2);
                    }
                }
            }
        }

        /// <summary>
        /// Called when a sample leaves a treatment step. Outside Abort its treatment count goes
        /// down by one. Its status becomes Treated unless it is Aborted, and once the count reaches
        /// zero it becomes Completed. The label must have treatment and status entries or the
        /// indexers throw KeyNotFoundException.
        /// </summary>
        public void OnExitSampleTreatment(string sampleId)
        {
            if (Global.Instrument.RunningMode != RunningMode.Abort)
            {
                _dicSampleIdToSampleTreatments[sampleId] = _dicSampleIdToSampleTreatments[sampleId] - 1;
            }

            if (_dicSampleIdToTreatmentStatus[sampleId] != SampleTreatmentStatus.Aborted)
                _dicSampleIdToTreatmentStatus[sampleId] = SampleTreatmentStatus.Treated;
            // Clamped at 0, so any count at or below zero, as after the fourth of 4 treatments,
            // sets Completed even for an aborted sample.
            int countdown = Math.Max(0, _dicSampleIdToSampleTreatments[sampleId]);
            if (countdown == 0)
                _dicSampleIdToTreatmentStatus[sampleId] = SampleTreatmentStatus.Completed;
        }

        /// <summary>
        /// Counts down the remaining process visits for a sample, except in Abort; the label must
        /// already be in the dictionary.
        /// </summary>
        public void OnExitSample(string sampleId)
        {
            if (Global.Instrument.RunningMode != RunningMode.Abort)
            {
                _dicSampleIdToSampleOccurances[sampleId] = _dicSampleIdToSampleOccurances[sampleId] - 1;
            }
        }

        /// <summary>
        /// Returns 0 for a sample with no counted treatments.
        /// </summary>
        public int SampleTreatmentsLeft(string sampleId)
        {
            if (_dicSampleIdToSampleTreatments.ContainsKey(sampleId))
                return _dicSampleIdToSampleTreatments[sampleId];
            return 0;
        }

        public int SampleOccurancesLeft(string sampleId)
        {
            if (_dicSampleIdToSampleOccurances.ContainsKey(sampleId))
                return _dicSampleIdToSampleOccurances[sampleId];
            return 0;
        }

        /// <summary>
        /// Unknown labels report None.
        /// </summary>
        public SampleTreatmentStatus GetSampleTreatementStatus(string sampleId)
        {
            if (_dicSampleIdToTreatmentStatus.ContainsKey(sampleId))
                return _dicSampleIdToTreatmentStatus[sampleId];
            return SampleTreatmentStatus.None;
        }

        /// <summary>
        /// Ignored in Abort mode, so statuses stay as they were when the abort began; unknown
        /// labels are added.
        /// </summary>
        public void SetSampleTreatmentStatus(string sampleId, SampleTreatmentStatus status)
        {
            if (Global.Instrument.RunningMode != RunningMode.Abort)
            {
                if (_dicSampleIdToTreatmentStatus.ContainsKey(sampleId))
                    _dicSampleIdToTreatmentStatus[sampleId] = status;
                else
                    _dicSampleIdToTreatmentStatus.Add(sampleId, status);
            }
        }

        public void OnExitMethod()
        {
        }

        /// <summary>
        /// Keeps the loaded method's run notes in step with the text box, including when
        /// LoadStepsFromMethod fills the box.
        /// </summary>
        private void radTextBoxRunNotes_TextChanged(object sender, EventArgs e)
        {
            if (LoadedMethod != null)
                LoadedMethod.RunNotes = radTextBoxRunNotes.Text;
        }

        /// <summary>
        /// Sets the create and edit buttons on the UI thread. Without an instrument both are off.
        /// With login enabled, a logged-in administrator may create, and may edit when a method is
        /// loaded and its name box is not empty; a logged-out user gets neither. With login
        /// disabled, creating is always allowed and editing needs a loaded, named method.
        /// </summary>
        public void EnableMethodButtons()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(EnableMethodButtons));
                return;
            }
            if (Global.Instrument == null)
            {
                this.radButtonNewMethod.Enabled = false;
                this.radButtonChangeMethod.Enabled = false;
                return;
            }
            bool logoutOn = Global.Instrument.LoginManager.LoginEnabled;
            bool methodLoaded = LoadedMethod != null;
            bool methodNameNotEmpty = !String.IsNullOrEmpty(this.radTextBoxMethodName.Text);
            User loggedInUser = Global.Instrument.LoginManager.LoggedInUser;
            if (logoutOn)
            {
                if (loggedInUser != null)
                {
                    bool isAdmin = Global.Instrument.LoginManager.IsUserInRole(User.Role.Administrator);
                    this.radButtonNewMethod.Enabled = isAdmin;
                    this.radButtonChangeMethod.Enabled = isAdmin && methodLoaded && methodNameNotEmpty;
                }
                else
                {
                    this.radButtonNewMethod.Enabled = false;
                    this.radButtonChangeMethod.Enabled = false;
                }
            }
            else
            {
                this.radButtonNewMethod.Enabled = true;
                this.radButtonChangeMethod.Enabled = methodLoaded && methodNameNotEmpty;
            }

        }

        /// <summary>
        /// Entry point for login changes from any thread; it re-posts to the UI thread and
        /// re-evaluates the button rights.
        /// </summary>
        public void OnLoginChanged()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(OnLoginChanged));
                return;
            }
            EnableMethodButtons();
        }

        /// <summary>
        /// The warning label is visible only when GoodToRun failed, so clicking it shows the stored
        /// errors and offers to open the editor.
        /// </summary>
        private void labelWarning_Click(object sender, EventArgs e)
        {
            ShowMethodErrorsMessage(_methodErrors);
        }
 
        #endregion
        #endregion

        #endregion
    }
}
