/*
 * Draws a sample plate as a row-major grid of wells inside panelPlate. It keeps each well's
 * selection, insertion and run-status flags, and turns mouse, key, menu and toolbar input into
 * changes to the samples of the selected process steps. Assigning Plate or InstrumentModel
 * rebuilds everything in a fixed order: the All label, row headers, column headers, then the
 * Sample objects and their RoundButtons, which are then laid out. Each well's label is built from
 * its column and row header texts. The buttons always hold the geometry used for hit testing and
 * drawing, but they sit on the panel only when UseButtons is true; otherwise panelPlate_Paint
 * draws the wells itself. Edits go to the ProcessRunSteps in SelectedSteps, and
 * ShowSamplesForSelectedSteps then clears every flag and re-inserts the steps' samples, so the
 * steps hold the lasting state; a pool thread can blink the active well about every 500 ms through
 * calls marshalled to the UI thread.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Threading;

using Utilities;

namespace TalvoTor
{
    public partial class PlateControl : UserControl
    {
        /// <summary>
        /// In the designer the constructor returns right after InitializeComponent, so the paint
        /// styles, the visible toolbar, name and legend rows, the default SRLTB pattern and the
        /// _inserted handler are set only at run time. The four Show setters resize table rows and
        /// call ResizePlateLayout, which returns at once while no plate is set.
        /// </summary>
        public PlateControl()
        {
            InitializeComponent();
            
            if (this.DesignMode || Utilities.HelpUtility.DesignMode) { return; }

            SetStyle(ControlStyles.UserPaint|ControlStyles.SupportsTransparentBackColor |ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            ShowButtons = true;
            ShowLegend = true;
            ShowName = true;
            ShowNameDropDownBox = true;
            this.DoubleBuffered = true;
            _traversalPattern = TraversalPattern.SRLTB;
            // Hooks _inserted's ListChanged event to _inserted_ListChanged, which rewrites the
            // sample count box from _inserted.Count.
            _inserted.ListChanged += new ListChangedHander(_inserted_ListChanged);
        }

        /// <summary>
        /// PlateChanged is raised only after the user picks a plate in the combo box; assigning
        /// Plate from code does not raise it.
        /// </summary>
        public event VoidDelegate PlateChanged;
        public event SelectionChangedDelegate SelectionChanged;
        /// <summary>
        /// SamplesChanged is raised after the selected steps' sample lists have been edited or
        /// reordered and the wells redrawn from them.
        /// </summary>
        public event VoidDelegate SamplesChanged;
        /// <summary>
        /// SampleClicked carries a string prefixed "1:" to select or "0:" to unselect, followed by
        /// one well label or by the selected list's text; an empty string is sent when the
        /// selection is cleared in selection-only mode.
        /// </summary>
        public event StringDelegate SampleClicked;
        public event VoidDelegate ShowAllButtonClicked;
        public event VoidDelegate AddButtonClicked;

        /// <summary>
        /// When true, left-clicking an inserted well only toggles its selection and reports it
        /// through SampleClicked, leaving the steps unchanged; clicks on wells that are not
        /// inserted still take the add or remove path.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public bool SelectionModeOnly { get; set; }

        [ReadOnly(true)]
        [Browsable(false)]
        public string PlateName
        {
            get { return textBoxPlate.Text; }
            set { textBoxPlate.Text = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public PlateCollection PlateCollection
        {
            get { return _plateCollection; }
            // Setting the collection rebuilds the plate combo box, whose item indexes become the
            // keys of _dicPlates.
            set { _plateCollection = value; InitializePlatesDropDownList(); }
        }

        public bool ShowButtons
        {
            get { return _buttonsVisible; }
            set { SetButtonsVisible(value); }
        }

        public bool ShowName
        {
            get { return _nameVisible; }
            set { SetNameVisible(value); }
        }

        public bool ShowLegend
        {
            get { return _legendVisible; }
            set { SetLegendVisible(value); }
        }

        public bool ShowNameDropDownBox
        {
            get { return _nameSelectable; }
            set { SetNameSelectable(value); }
        }

        public bool ShowAssigned
        {
            get { return _showAssigned; }
            set { _showAssigned = value; }
        }

        public bool CanSelectSamples
        {
            get { return _canSelectSamples; }
            set { _canSelectSamples = value; }
        }

        /// <summary>
        /// Adds the existing well buttons to panelPlate or removes them; the buttons and their
        /// bounds survive either way, because drawing and hit testing use those bounds. When false,
        /// panelPlate_Paint draws the wells and UpdateSampleButton does nothing.
        /// </summary>
        public bool UseButtons
        {
            get { return _useButtons; }
            set
            {
                _useButtons = value;

                if (!this.DesignMode)
                {
                    if (_useButtons == false)
                    {
                        foreach (KeyValuePair<String, Control> pair in _dicLabelToControl)
                        { panelPlate.Controls.Remove(pair.Value); }
                    }
                    else
                    {
                        foreach (KeyValuePair<String, Control> pair in _dicLabelToControl)
                        { panelPlate.Controls.Add(pair.Value); }
                    }
                }
            }
        }

        /// <summary>
        /// Drag start and end points, in panelPlate client coordinates.
        /// </summary>
        private System.Drawing.Point _startPoint = new Point(0, 0);
        private System.Drawing.Point _endPoint = new Point(0, 0);
        private Plate _plate = null;
        private Rectangle _plateRect = new Rectangle();
        private Rectangle _sampleArea = new Rectangle();
        private SizeF _sampleSize = new SizeF(0.0f, 0.0f);
        /// <summary>
        /// True only while a drag has passed the 10-pixel threshold; paint draws the selection
        /// rectangle only then.
        /// </summary>
        private bool _selection = false;
        private int _rowHeaderWidth = 30;
        private int _colHeaderHeight = 30;
        /// <summary>
        /// The "1" lists hold the left row headers and top column headers, the "2" lists the
        /// matching right and bottom ones; each pair shares text and Tag.
        /// </summary>
        private List<Label> _rowHeaders1 = new List<Label>();
        private List<Label> _colHeaders1 = new List<Label>();
        private List<Label> _rowHeaders2 = new List<Label>();
        private List<Label> _colHeaders2 = new List<Label>();
        /// <summary>
        /// The top-left "All" label, which toggles every well at once.
        /// </summary>
        private Label _labelAll = null;
        /// <summary>
        /// All wells in row-major order: index = row × _columns + column, so on a 12-column plate
        /// the well at row 2, column 3 is at index 27.
        /// </summary>
        private SampleList _samples = new SampleList();
        /// <summary>
        /// _inserted and _selected mirror the Inserted and Selected flags of wells in _samples;
        /// SelectSample and InsertSample change both sides together, and Reset empties both lists.
        /// </summary>
        private SampleList _inserted = new SampleList();
        private SampleList _selected = new SampleList();
        /// <summary>
        /// Filled in CreateSamples; they map a well label to its button and to its Sample, so
        /// callers can address wells by label.
        /// </summary>
        private Dictionary<String, Control> _dicLabelToControl = new Dictionary<String, Control>();
        private Dictionary<String, Sample> _dicLabelToSample = new Dictionary<String, Sample>();
        /// <summary>
        /// Per-step flag stored through SetDrawText and cleared whenever SelectedSteps is replaced.
        /// </summary>
        private Dictionary<RunStep, bool> _dicDrawText = new Dictionary<RunStep, bool>();
        /// <summary>
        /// Number of process steps that include each label; entries are removed at zero, so any
        /// entry means the well belongs to at least one step.
        /// </summary>
        private Dictionary<String, int> _dicLabelToAssigned = new Dictionary<String, int>();
        private RunStepList _selectedSteps = new RunStepList();
        private RunStepList _allSteps = new RunStepList();
        /// <summary>
        /// Grid size used by every index calculation; on an LE instrument _columns is forced to 1.
        /// </summary>
        private int _rows = 0;
        private int _columns = 0;
        private String _instrumentModel = "E220";
        /// <summary>
        /// Set when InstrumentModel begins with "LE"; switches to a one-column grid of full-width
        /// bars with their own images.
        /// </summary>
        private bool _LE_Instrument = false;


        private bool _addOnSelect = true;
        /// <summary>
        /// The well being processed and its button, recorded by SetSampleActive and blinked by
        /// UpdateActiveSampleImage.
        /// </summary>
        private Sample _activeSample = null;
        private RoundButton _activeButton = null;
        private TraversalPattern _traversalPattern = TraversalPattern.None;
        private bool _nameVisible = false;
        private bool _nameSelectable = false;
        private bool _buttonsVisible = false;
        private bool _legendVisible = false;
        private PlateCollection _plateCollection = null;
        /// <summary>
        /// Combo index of the current plate; index 0 is the "Click here to select a plate"
        /// placeholder.
        /// </summary>
        private int _plateIndex = 0;
        /// <summary>
        /// Cleared around programmatic changes to comboBoxPlates.SelectedIndex, so
        /// comboBoxPlates_SelectedIndexChanged does not load a plate from file in response.
        /// </summary>
        private bool _processEvents = true;
        private SequenceForm _traversalPatternForm = new SequenceForm();
        private SequenceFormLE _traversalPatternFormLE = new SequenceFormLE();
        private bool _useButtons = false;
        /// <summary>
        /// Set once a drag passes the threshold and cleared in panelPlate_MouseUp;
        /// panelPlate_MouseClick ignores clicks while it is set.
        /// </summary>
        private bool _mouseDown = false;
        private bool _canSelectSamples = true;
        /// <summary>
        /// Loop flag for the blinking thread; StopActiveSampleThread clears it.
        /// </summary>
        private bool _runUpdateImageThread = false;
        /// <summary>
        /// The active well blinks only while this is true.
        /// </summary>
        private bool _treatmentActive = false;
        private bool _showAssigned = false;
        /// <summary>
        /// Button background images that SetButtonImage picks from according to each well's flags.
        /// </summary>
        private Image _orange = Properties.Resources.ball_orange;
        private Image _yellow = Properties.Resources.ball_yellow;
        private Image _empty = Properties.Resources.ball_gray_empty;
        private Image _empty_selected = Properties.Resources.ball_orange_empty;
        private Image _treated = Properties.Resources.ball_blue;
        private Image _untreated = Properties.Resources.ball_yellow;
        private Image _completed = Properties.Resources.ball_blue_checked;
        private Image _aborted = Properties.Resources.error_icon;
        private Image _paused = Properties.Resources.ball_red;
        private Image _active = Properties.Resources.ball_green_dark2;
        /// <summary>
        /// Normalized drag rectangle in panel coordinates, clipped to the area between the header
        /// labels.
        /// </summary>
        private Rectangle _rcSelection = new Rectangle();
        /// <summary>
        /// Alternates between 3 and 4 while a well is active and is 0 otherwise. DrawSamples paints
        /// dark green on 3 and light green otherwise; with buttons the value indexes imageList1.
        /// </summary>
        private int _activeImgIndex = 3;

        public bool LayoutChanged = false;
        /// <summary>
        /// Keyed by combo item index as returned by Items.Add; the placeholder at index 0 has no
        /// entry.
        /// </summary>
        private Dictionary<Int32, FileInfoObject> _dicPlates = new Dictionary<int, FileInfoObject>();
        /// <summary>
        /// Chosen by UpdateUI for buttonSelect: 0 selects exactly the inserted wells, 1 selects
        /// every well, 2 clears the selection.
        /// </summary>
        private int _selectionMode = 0;


        /// <summary>
        /// A leading Z marks a raster walk (every line scanned the same way) and S a serpentine
        /// walk (direction flips between lines). Next come the scan direction inside a line and
        /// then the direction between lines: LR or RL for columns, TB or BT for rows. A pattern
        /// beginning with LR or RL scans along rows, and one beginning with TB or BT scans down
        /// columns; the helper switches below derive the start corner, increments and mode from
        /// these names.
        /// </summary>
        public enum TraversalPattern
        {
            None,
            ZLRTB,
            ZLRBT,
            ZRLTB,
            ZRLBT,
            ZTBLR,
            ZTBRL,
            ZBTLR,
            ZBTRL,
            SLRTB,
            SLRBT,
            SRLTB,
            SRLBT,
            STBLR,
            STBRL,
            SBTLR,
            SBTRL
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public Plate Plate
        {
            get { return _plate; }
            set
            {
                // Plate is stored before the try, so a failure while building the layout still
                // leaves the new plate assigned.
                Plate oldPlate = _plate;
                _plate = value;

                try
                {
                    if (_plate != null)
                    {
                        PlateName = _plate.Name;
                        _rows = _plate.Rows;
                        _columns = _plate.Columns;
                        // LE plates keep their row count but are drawn as a single column of bars.
                        if (_LE_Instrument) _columns = 1;

                        if (_processEvents)
                        {
                            _plateIndex = 0;

                            // Looks for the plate's name among the combo items, keeping the
                            // placeholder at 0 when nothing matches. The search runs from the end,
                            // so among duplicate names the highest index is chosen.
                            for (int nn = comboBoxPlates.Items.Count - 1; nn >= 0; nn--)
                            {
                                string name = comboBoxPlates.Items[nn].ToString();
                                if (name.CompareTo(value.Name) == 0) { _plateIndex = nn; break; }
                            }

                            if (_plateIndex >= 0 && _plateIndex < comboBoxPlates.Items.Count)
                            {
                                // Events are held off so that selecting the matching item does not
                                // re-enter comboBoxPlates_SelectedIndexChanged and reload the
                                // plate from file.
                                _processEvents = false;
                                comboBoxPlates.SelectedIndex = _plateIndex;
                                _processEvents = true;
                            }
                        }
                    }
                    else
                    {
                        // With no plate the grid falls back to 12 rows by 8 columns and the combo
                        // shows the placeholder; CreateSamples then builds no wells because _plate
                        // is null.
                        _rows = 12;
                        _columns = 8;
                        _processEvents = false;
                        PlateName = string.Empty;
                        comboBoxPlates.SelectedIndex = 0;
                        _processEvents = true;
                    }

                    // Rebuilds headers, wells and buttons from scratch, so all earlier selection,
                    // insertion and status flags are lost.
                    InitializePlateLayout();
                    panelPlate.Invalidate(true);
                    UpdateUI();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "PlateControl.Plate");
                }
            }
        }
        
        [ReadOnly(true)]
        [Browsable(false)]
        public string InstrumentModel
        {
            get { return _instrumentModel; }
            set
            {
                _instrumentModel = value;
                // IndexOf("LE") == 0 means the model text begins with "LE"; for example "LE220"
                // selects the LE layout while "E220" does not.
                _LE_Instrument = !string.IsNullOrEmpty(value) && _instrumentModel.IndexOf("LE") == 0;
                // The grid size is taken again from the current plate, or 12 × 8 with none, so
                // switching the model reshapes a plate that is already shown.
                _rows = (_plate == null) ? 12 : _plate.Rows;
                _columns = (_plate == null) ? 8 : _plate.Columns;
                if (_LE_Instrument) _columns = 1;

                // The layout is rebuilt only for a non-empty model; an empty model just updates
                // the stored sizes.
                if (!string.IsNullOrEmpty(_instrumentModel))
                {
                    InitializePlateLayout();
                    panelPlate.Invalidate(true);
                }
                // Every model change resets the pattern to SRLTB and picks the icon for the new
                // instrument type.
                SetTraversalPattern(TraversalPattern.SRLTB);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public SampleList Inserted
        {
            get { return _inserted; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public SampleList Selected
        {
            get { return _selected; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public SampleList Samples
        {
            get { return _samples; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public bool AddOnSelect
        { 
            get { return _addOnSelect; }
            set { _addOnSelect = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public RunStepList SelectedSteps
        {
            get { return _selectedSteps; }
            // Refills the existing list instead of replacing it and clears the per-step draw-text
            // flags; the wells are not redrawn until ShowSamplesForSelectedSteps runs.
            set
            {
                _selectedSteps.Clear();
                _dicDrawText.Clear();
                _selectedSteps.Add(value);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public RunStepList AllSteps
        {
            get { return _allSteps; }
            // Refills the list and recounts, through SetAssigned, how many process steps use each
            // label.
            set 
            {
                _allSteps.Clear();
                _allSteps.Add(value); 
                SetAssigned();
            }
        }

        public bool TreatmentActive
        {
            get { return _treatmentActive; }
            set { _treatmentActive = value; }
        }

        /// <summary>
        /// Only stores the pattern and updates the toolbar icon; samples are reordered when
        /// ApplyTraversalPattern runs.
        /// </summary>
        public void SetTraversalPattern(TraversalPattern value)
        {
            _traversalPattern = value;
            buttonSequence.BackgroundImage = PlateControl.GetSequenceIcon(_traversalPattern,_LE_Instrument);
        }

        /// <summary>
        /// Inserts or overwrites the flag for the step, so setting it twice keeps the last value.
        /// </summary>
        public void SetDrawText(RunStep step, bool value)
        {
            if (_dicDrawText.ContainsKey(step))
                _dicDrawText[step] = value;
            else
                _dicDrawText.Add(step, value);
        }

        /****************** Sample selection **********************/
        public Sample GetSample(string label)
        {
            // Labels are the ones CreateSamples builds from the column and row header texts; a
            // null, empty or unknown label gives null.
            if (string.IsNullOrEmpty(label)) return null;
            if (_dicLabelToSample.ContainsKey(label)) return _dicLabelToSample[label];
            else return null;
        }

        /// <summary>
        /// Sets each well through SelectSample, which keeps _selected in step with the flags. No
        /// event is raised and the panel is not invalidated, so callers repaint.
        /// </summary>
        public void SelectAll(bool select)
        {
            for (int nn = 0; nn < _samples.Count; nn++)
            {
                SelectSample(_samples[nn], select);
                UpdateSampleButton(_samples[nn]);
            }
        }

        /// <summary>
        /// Adds wells to the selection by matching labels against this plate's own wells, so
        /// samples from a step or another list map onto the plate's objects. Unmatched labels are
        /// skipped and nothing is deselected; SelectionChanged is raised with null sender and
        /// arguments.
        /// </summary>
        public void Select(SampleList samples)
        {
            if (samples == null) return;

            for(int ii = 0; ii < samples.Count; ii++)
            {
                Sample sample = samples[ii];
                Sample sampleInPlate = GetSample(sample.Label);
                if (sampleInPlate != null) SelectSample(sampleInPlate, true);
            }
            if (SelectionChanged != null) SelectionChanged(null, null);
        }

        /// <summary>
        /// Flips every well's selection; raises no event and does not repaint.
        /// </summary>
        public void InvertSelection()
        {
            for (int ii = 0; ii < _samples.Count; ii++)
                SelectSample(_samples[ii], !_samples[ii].Selected);
        }

        /// <summary>
        /// Handles clicks on the All label and on the row and column header labels, toggling a
        /// whole line of wells.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            // Re-posts itself to the UI thread when called from another thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(this.button_Click), new object[] { sender, e });
            }
            else
            {
                if (!_canSelectSamples || _samples.Count == 0) return;

                if (sender == _labelAll)
                {
                    // The All label selects every well, unless every well is already selected, in
                    // which case it clears them all.
                    SelectAll(!(_samples.Count == _selected.Count));
                }
                else
                {
                    Label label = (Label)sender;
                    Point pt = (Point)label.Tag;
                    int rows = _rows;
                    int cols = _columns;
                    int index = 0;

                    // Column headers carry Tag (0, column + 1) and row headers (row + 1, 0). A
                    // column walk starts at that column in row 0 and steps by _columns; a row walk
                    // starts at row × _columns and steps by 1. For example, on a 12-column plate
                    // the header of row 3 covers indexes 24 to 35.
                    if (pt.X == 0)
                    {
                        index = pt.Y - 1;
                        // The new state is the opposite of the line's first well, so a partly
                        // selected line becomes uniform.
                        bool select = !_samples[index].Selected;
                        for (int ii = 0; ii < rows; ii++, index += cols)
                            SelectSample(_samples[index], select);
                    }
                    else if (pt.Y == 0)
                    {
                        index = (pt.X - 1) * cols;
                        bool select = !_samples[index].Selected;
                        for (int ii = 0; ii < cols; ii++, index++)
                            SelectSample(_samples[index], select);
                    }
                }

                panelPlate.Invalidate(_sampleArea, true);
                if (SelectionChanged != null) SelectionChanged(this, null);
            }
            UpdateUI();
        }

        /// <summary>
        /// Clamps a drag point to 2 pixels inside the area bounded by the left and top header
        /// labels and the right and bottom ones, so the selection rectangle stays over the wells.
        /// </summary>
        private Point ClipPoint(Point pt)
        {
            if (pt.X < _rowHeaders1[0].Right) pt.X = _rowHeaders1[0].Right + 2;
            if (pt.Y < _colHeaders1[0].Bottom) pt.Y = _colHeaders1[0].Bottom + 2;
            if (pt.X > _rowHeaders2[0].Location.X - 2) pt.X = _rowHeaders2[0].Location.X - 2;
            if (pt.Y > _colHeaders2[0].Location.Y - 2) pt.Y = _colHeaders2[0].Location.Y - 2;
            return pt;
        }

        /// <summary>
        /// Builds a rectangle with positive size from two corners given in any order; for example,
        /// (100, 50) and (40, 80) give X 40, Y 50, width 60 and height 30.
        /// </summary>
        private Rectangle GetSelectionRectangle(Point p1, Point p2)
        {
            p1 = ClipPoint(p1);
            p2 = ClipPoint(p2);
            Rectangle rect = new Rectangle();

            if (p1.X < p2.X)
            {
                rect.X = p1.X;
                rect.Width = p2.X-p1.X;
            }
            else
            {
                rect.X = p2.X;
                rect.Width = p1.X - p2.X;
            }
            
            if (p1.Y < p2.Y)
            {
                rect.Y = p1.Y;
                rect.Height = p2.Y - p1.Y;
            }
            else
            {
                rect.Y = p2.Y;
                rect.Height = p1.Y - p2.Y;
            }

            return rect;
        }

        public void ResizePlateLayout()
        {
            // Does nothing before a plate exists or in the designer, which is why the Show setters
            // called from the constructor are harmless.
            if (_plate == null || this.DesignMode || Utilities.HelpUtility.DesignMode) return;

            this.Cursor = Cursors.WaitCursor;
            this.SuspendLayout();

            try
            {
                // A header band shrinks to zero when the plate hides those labels; the same width
                // or height is reserved on both sides of the grid.
                if (_plate.RowLabels != null && !_plate.RowLabels.Show)
                {
                    _rowHeaderWidth = 0;
                }
                else
                {
                    _rowHeaderWidth = 24;
                }
                if (_plate.ColLabels != null && !_plate.ColLabels.Show)
                {
                    _colHeaderHeight = 0;
                }
                else
                {
                    _colHeaderHeight = 20;
                }

                _plateRect = panelPlate.ClientRectangle;
                if (_labelAll != null) 
                    _labelAll.SetBounds(_plateRect.X, _plateRect.Y, _rowHeaderWidth, _colHeaderHeight);

                int offset = 2;
                _plateRect.X += offset;
                _plateRect.Y += offset;
                _plateRect.Width -= (offset * 2);
                _plateRect.Height -= (offset * 2);

                // The wells get what remains after a 2-pixel margin and header bands on all four
                // sides. For example, a 318 × 371 client area gives a plate rectangle at (2, 2) of
                // 314 × 367 and, with 24- and 20-pixel headers, a sample area at (26, 22) of 266 ×
                // 327.
                _sampleArea.X = _plateRect.X + _rowHeaderWidth;
                _sampleArea.Y = _plateRect.Y + _colHeaderHeight;
                _sampleArea.Width = _plateRect.Width - (_rowHeaderWidth * 2);
                _sampleArea.Height = _plateRect.Height - (_colHeaderHeight * 2);

                if(_labelAll != null)_labelAll.SetBounds(_plateRect.X, _plateRect.Y, _rowHeaderWidth, _colHeaderHeight);

                Label l1 = null;
                Label l2 = null;

                int rows = _rows;
                // Each row header gets an equal integer share of the sample area's height;
                // leftover pixels stay unused at the bottom.
                int h = _sampleArea.Height / rows;
                int x = _plateRect.X;
                int y = _plateRect.Y + _colHeaderHeight;

                for (int row = 0; row < rows; row++)
                {

                    if(row < _rowHeaders1.Count)l1 = _rowHeaders1[row];
                    if(row < _rowHeaders2.Count)l2 = _rowHeaders2[row];

                    if (l1 != null)l1.SetBounds(x, y + h * row, _rowHeaderWidth, h);
                    // The right header copies the left header's Y, so both sides line up row by
                    // row.
                    if (l2 != null)l2.SetBounds(x + _plateRect.Width - _rowHeaderWidth, l1.Bounds.Y, _rowHeaderWidth, h);
                }

                int cols = _columns;
                // Column headers likewise get equal integer widths, with the top and bottom label
                // of each column sharing x and width.
                int w = _sampleArea.Width / cols;
                x = _plateRect.X + _rowHeaderWidth;
                y = _plateRect.Y;

                for (int col = 0; col < cols; col++)
                {
                    if(col < _colHeaders1.Count) l1 = _colHeaders1[col];
                    if(col < _colHeaders2.Count) l2 = _colHeaders2[col];
                    if (l1 != null) l1.SetBounds(x + w * col, y, w, _colHeaderHeight);
                    if (l2 != null) l2.SetBounds(x + w * col, y + _plateRect.Height - _colHeaderHeight, w, _colHeaderHeight);
                }
                
                // re-position samples within areas
                h = _sampleArea.Height / _rows;
                w = _sampleArea.Width / _columns;

                int xloc = 0;
                int yloc = 0;

                // The cell's longer side gets the slack (xloc or yloc), so that a square well can
                // be centred in a cell that is not square.
                if (h > w)
                    yloc = h - w;  
                else if (w > h)
                    xloc = w - h;
                
                x = _sampleArea.X;
                y = _sampleArea.Y;
                // Wells sit 2 pixels apart on plates with more than 96 wells and 4 pixels apart
                // otherwise.
                int space = _samples.Count > 96 ? 2 : 4;
                int s = Math.Min(h, w) - space;
                int c = 0;
                Sample sample = null;
                Rectangle user = new Rectangle();

                for (int row = 0; row < _rows; row++)
                {
                    x = _sampleArea.X;
                    for (int col = 0; col < _columns; col++)
                    {
                        sample = null;

                        // Cells are filled in row-major order; positions beyond the sample list
                        // are left empty.
                        c = row * (_columns) + col;
                        if (_samples != null && c < _samples.Count) sample = _samples[c];

                        if (sample != null)
                        {
                            if (!_LE_Instrument)
                                user = new Rectangle(x + (xloc/2) + (space/2), y + (yloc/2) + (space/2), s, s);
                            else
                                user = new Rectangle(x, y, w, h);

                            // Continuing the example with 8 rows and 12 columns: cells are 22 wide
                            // and 40 tall, so yloc is 18 and s is 18. The square is then shrunk by
                            // an eighth, 18 − 18/8 = 16 with integer division, and centred in its
                            // cell.
                            int rr = Math.Min(user.Width, user.Height);
                            rr = rr - (rr/8);
                            int xcenter = user.X + (user.Width/2);
                            int ycenter = user.Y + (user.Height/2);

                            // These bounds are set whether or not the buttons are on the panel,
                            // because DrawSamples, SampleFromPoint and drag selection all read the
                            // button bounds as each well's shape.
                            if (!_LE_Instrument)
                            {
                                user.X = xcenter - (rr/2);
                                user.Y = ycenter - (rr/2);
                                user.Width = rr;
                                user.Height = rr;
                            }
                            else
                            {
                                // An LE bar spans the cell's width less 10 pixels on each side,
                                // with the same shrunken height as a round well.
                                user.X = user.X + 10;  // inset button on LE
                                user.Y = ycenter - (rr/2);
                                user.Width -= 20;
                                user.Height = rr;
                            }

                            ((RoundButton)sample.Tag).SetBounds(user.X, user.Y, user.Width, user.Height);
                        }
                        
                        x += w;
                    }
                    
                    y += h;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "PlateControl.ResizePlateLayout()");
            }

            this.ResumeLayout(false);
            this.Cursor = Cursors.Default;
        }
        
        /// <summary>
        /// Replaces the All label and disposes the old one. The label shows only when wells can be
        /// selected, and it also routes key presses to PlateControl_KeyDown.
        /// </summary>
        public void CreateAllControl()
        {
            if (_labelAll != null)
            {
                panelPlate.Controls.Remove(_labelAll);
                _labelAll.Dispose();
            }

            _labelAll = new Label();

            _labelAll.Text = "All";
            _labelAll.TextAlign = ContentAlignment.MiddleCenter;
            _labelAll.BorderStyle = BorderStyle.FixedSingle;
            _labelAll.Visible = _canSelectSamples;
            _labelAll.Click += new EventHandler(this.button_Click);
            _labelAll.KeyDown += PlateControl_KeyDown;
            panelPlate.Controls.Add(_labelAll);
        }

        /// <summary>
        /// Order matters: CreateSamples builds each label from the header texts, so the headers
        /// must exist first, and ResizePlateLayout needs the buttons that CreateSamples makes. The
        /// control is hidden and layout suspended during the rebuild.
        /// </summary>
        public void InitializePlateLayout()
        {
            try
            {
                this.Visible = false;
                this.SuspendLayout();
                CreateAllControl();
                CreateRowHeaders();
                CreateColumnHeaders();
                CreateSamples();

                ResizePlateLayout();

                this.ResumeLayout(false);
                panelPlate.Invalidate(true);
                this.Visible = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, "PlateControl.InitializePlateLayout()");
            }
            
        }

        private void CreateRowHeaders()
        {
            int ii;
            Label l;

            // Old headers are removed and disposed even when no new ones will be created.
            for(ii = 0; ii < _rowHeaders1.Count; ii++)
            {
                l = _rowHeaders1[ii];
                panelPlate.Controls.Remove(l);
                l.Dispose();
            }
            _rowHeaders1.Clear();

            for (ii = 0; ii < _rowHeaders2.Count; ii++)
            {
                l = _rowHeaders2[ii];
                panelPlate.Controls.Remove(l);
                l.Dispose();
            }
            _rowHeaders2.Clear();

            // Stops after clearing when there is no plate or its row labels are hidden, leaving
            // both row header lists empty.
            if (_plate == null || (_plate.RowLabels != null && ! _plate.RowLabels.Show)) return;

            for (int r = 0; r < _rows; r++)
            {
                _rowHeaders1.Add(new Label());
                _rowHeaders2.Add(new Label());
            }

            // Reverse walks the indexes from the last row down. Number text uses index + 1 while
            // alpha text uses the loop count ii, so with 8 reversed rows index 7 shows "A" and
            // index 0 shows "H", while numbers stay 1 to 8 from index 0.
            int startIndex = 0;
            int inc = 1;
            if (_plate.RowLabels.Reverse)
            {
                startIndex = _rows - 1;
                inc = -1;
            }

            int index = startIndex;

            for (ii = 0; ii < _rows; ii++, index += inc)
            {
                Label l1 = _rowHeaders1[index];
                Label l2 = _rowHeaders2[index];

                l1.TextAlign = ContentAlignment.MiddleRight;
                l2.TextAlign = ContentAlignment.MiddleLeft;
                
                l1.BorderStyle = BorderStyle.None;
                l2.BorderStyle = BorderStyle.None;
                l1.Click += new EventHandler(this.button_Click);
                l2.Click += new EventHandler(this.button_Click);

                // Format is compared after ToLower, so "Number" and "ALPHA" match; any other
                // format leaves the text empty.
                if (_plate.RowLabels.Format.ToLower() == "number")
                    l1.Text = l2.Text = (index + 1).ToString();
                else if (_plate.RowLabels.Format.ToLower() == "alpha")
                    l1.Text = l2.Text = new string((char)((Convert.ToInt16('A')) + ii), 1);

                l1.Visible = l2.Visible = true;
                // Tag (row + 1, 0) marks a row header for button_Click; the 0 in Y tells it apart
                // from a column header.
                l1.Tag = new Point(index + 1, 0);
                l2.Tag = new Point(index + 1, 0);
            }

            foreach (Label header in _rowHeaders1)
            { panelPlate.Controls.Add(header); }

            foreach (Label header in _rowHeaders2)
            { panelPlate.Controls.Add(header); }
        }

        /// <summary>
        /// Mirrors CreateRowHeaders for columns, with Tag (0, column + 1), but also stops when
        /// ColLabels is null. With Reverse the indexes run from the last column down, and alpha
        /// text again follows the loop count.
        /// </summary>
        private void CreateColumnHeaders()
        {
            int ii;
            Label l;

            for (ii = 0; ii < _colHeaders1.Count; ii++)
            {
                l = _colHeaders1[ii];
                panelPlate.Controls.Remove(l);
                l.Dispose();
            }
            _colHeaders1.Clear();

            for (ii = 0; ii < _colHeaders2.Count; ii++)
            {
                l = _colHeaders2[ii];
                panelPlate.Controls.Remove(l);
                l.Dispose();
            }
            _colHeaders2.Clear();

            if (_plate == null || (_plate.ColLabels == null || _plate.ColLabels != null && !_plate.ColLabels.Show)) return;
            
            for(int r = 0; r < _columns; r++)
            {
                _colHeaders1.Add(new Label());
                _colHeaders2.Add(new Label());
            }

            int startIndex = _columns - 1;
            int inc = -1;
            if (!_plate.ColLabels.Reverse)
            {
                startIndex = 0;
                inc = 1;
            }

            int index = startIndex;

            for (ii = 0; ii < _columns; ii++, index += inc)
            {
                Label l1 = _colHeaders1[index];
                Label l2 = _colHeaders2[index];

                l1.TextAlign = ContentAlignment.BottomCenter;
                l2.TextAlign = ContentAlignment.TopCenter;

                l1.BorderStyle = BorderStyle.None;
                l2.BorderStyle = BorderStyle.None;
                l1.Click += new EventHandler(this.button_Click);
                l2.Click += new EventHandler(this.button_Click);

                if (_plate.ColLabels.Format.ToLower() == "number")
                    l1.Text = l2.Text = (index + 1).ToString();
                else if (_plate.ColLabels.Format.ToLower() == "alpha")
                    l1.Text = l2.Text = new string((char)((Convert.ToInt16('A')) + ii), 1);

                l1.Visible = l2.Visible = true;
                l1.Tag = new Point(0, index + 1);
                l2.Tag = new Point(0, index + 1);
            }

            foreach (Label header in _colHeaders1)
            { panelPlate.Controls.Add(header); }

            foreach (Label header in _colHeaders2)
            { panelPlate.Controls.Add(header); }
        }

        private void CreateSamples()
        {
            int ii = 0;
            Sample sample;
            Control control;
            // Removes and disposes the previous wells' buttons before the lists and dictionaries
            // are reset.
            while (ii < _samples.Count)
            {
                sample = _samples[ii];
                if (sample != null)
                {
                    control = (Control)sample.Tag;

                    if (control != null)
                    {
                        panelPlate.Controls.Remove(control);
                        control.Dispose();
                    }
                }
                ii++;
            }
            _samples.Reset();
            _inserted.Reset();
            _selected.Reset();

            _dicLabelToSample.Clear();
            _dicLabelToControl.Clear();

            // With no plate the grid stays empty after the reset.
            if (_plate == null) return;

            int numSamples = (_rows * _columns);

            // create samples
            for (ii = 0; ii < numSamples; ii++)
            {
                // Every position gets a Sample first, so that the loop below can index any row and
                // column.
                _samples.Add(new Sample());
            }

            // assign samples locations
            for (int row = 0; row < _rows; row++)
            {
                for (int col = 0; col < _columns; col++)
                {
                    int index = row * _columns + col;
                    sample = _samples[index];
                    sample.Row = row;
                    sample.Column = col;
                    // The label joins the column text and then the row text; for example, column
                    // header "1" and row header "A" give "1A". Duplicate labels overwrite the
                    // dictionary entries, leaving the last well.
                    sample.Label = _colHeaders1[col].Text + _rowHeaders1[row].Text;
                    _dicLabelToSample[sample.Label] = sample;
                    CreateButton(sample);
                }
            }
            // Buttons are added to the panel only when UseButtons is set; otherwise they exist
            // only for their bounds.
            if (_useButtons)
            {
                panelPlate.Controls.AddRange(_dicLabelToControl.Values.ToArray());
            }
        }

        private void sampleButton_MouseUp(object sender, MouseEventArgs e)
        {
            // A right-button release on a well button opens the context menu at the cursor.
            if (!_canSelectSamples || _samples.Count == 0) return;
            if (e.Button == MouseButtons.Right)
                contextMenuStrip1.Show((Control)sender, e.X, e.Y);
        }

        private void sampleButton_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Left clicks on a well button either toggle that well's selection in selection-only mode
        /// or add or remove the whole selection; right clicks open the context menu.
        /// </summary>
        private void sampleButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (!_canSelectSamples || _samples.Count == 0) return;

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                RoundButton button = (RoundButton)sender;
                if (button == null) return;
                Sample sample = (Sample)button.Tag;
                if (sample == null) return;

                if (SelectionModeOnly && sample.Inserted)
                {
                    // single sample selection process
                    string msg = "1:" + sample.Label;  // 1 to select
                    if (sample.Selected)
                    {
                        SelectSample(sample, false);
                        msg = "0:" + sample.Label;    // 0 to unselect
                    }
                    else
                    {
                        SelectSample(sample, true);
                    }

                    if (SampleClicked != null)
                        SampleClicked(this, new StringEventArg(msg));
                }
                else
                {
                    // The clicked well's insertion decides the action for the whole selection. The
                    // well joins the selection if nothing is selected or it was not selected; then
                    // every selected well is added to the selected steps if the clicked one was
                    // not inserted, or removed if it was. For example, with A1 and A2 selected and
                    // not inserted, clicking A3 adds all three.
                    bool insert = !sample.Inserted;
                    
                    if (_selected.Count == 0 || !sample.Selected)
                        SelectSample(sample, true);

                    if (insert)
                        AddSelectedSamples();
                    else
                        DeleteSelectedSamples();
                }
            }
            else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
                contextMenuStrip1.Show((Control)sender, e.Location);
            }

            UpdateUI();
        }

        /// <summary>
        /// Maps y to a row by stepping one row height at a time; points outside the sample area, or
        /// a zero row count, give -1. For example, with the area starting at y 22 and rows 40 high,
        /// y 70 passes 62 and is within 102, so it gives row 1.
        /// </summary>
        private int RowFromPoint(int x, int y)
        {
            if (y < _sampleArea.Y || y > _sampleArea.Bottom || _rows == 0) return -1;

            int h = _sampleArea.Height / _rows;
            int baseline = _sampleArea.Y + h;

            for (int rr = 0; rr < _rows; rr++)
            {
                if (y <= baseline) return rr;
                baseline += h;
            }
            return -1;
        }

        /// <summary>
        /// Maps x to a column the same way, using integer column widths from the sample area's left
        /// edge.
        /// </summary>
        private int ColumnFromPoint(int x, int y)
        {
            if (x < _sampleArea.X || x > _sampleArea.Right || _columns == 0) return -1;

            int w = _sampleArea.Width / _columns;
            int baseline = _sampleArea.X + w;

            for (int cc = 0; cc < _columns; cc++)
            {
                if (x <= baseline) return cc;
                baseline += w;
            }
            return -1;
        }

        /// <summary>
        /// Hit-tests the button bounds, edges included; the first match wins, and a point in the
        /// gap between wells gives null.
        /// </summary>
        private Sample SampleFromPoint(int x, int y)
        {
            for (int ii = 0; ii < _samples.Count; ii++)
            {
                Sample sample = _samples[ii];
                Control button = (Control)sample.Tag;
                if (x >= button.Left && x <= button.Right && y >= button.Top && y <= button.Bottom)
                {
                    return sample;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the whole selection rectangle with orange at alpha 50, then draws a 4-pixel orange
        /// border 2 pixels inside it. The rc argument is overwritten, so only _rcSelection decides
        /// where it is drawn.
        /// </summary>
        protected void DrawSelection(System.Drawing.Graphics g, Rectangle rc)
        {
            rc.X = _rcSelection.X + 2;
            rc.Y = _rcSelection.Y + 2;
            rc.Width = _rcSelection.Width - 4;
            rc.Height = _rcSelection.Height - 4;

            using (Brush b = new SolidBrush(Color.FromArgb(50, Color.Orange)))
            {
                g.FillRectangle(b, _rcSelection);
            }
            
            using (Pen p = new Pen(Color.Orange, 4f))
            {
                g.DrawRectangle(p, rc);
            }
        }

        /// <summary>
        /// Draws a 15-pixel filled triangle in the panel's top-right corner, 4 pixels from the
        /// edges; for a 318-pixel-wide client area its corners are (299, 4), (314, 4) and (314,
        /// 19).
        /// </summary>
        protected void DrawPlateKey(System.Drawing.Graphics g)
        {
            Pen p = new Pen(Color.Black, 1.0f);
            Brush brush = new SolidBrush(Color.DarkGray);
            Point[] pts = new Point[4];
            Point p1 = new Point(0, 0);
            Point p2 = new Point(0, 0);
            Point p3 = new Point(0, 0);
            int height = 15;
            int offset = 4;

            Rectangle rc = panelPlate.ClientRectangle;

            p1.X = rc.X + rc.Width - offset - height;
            p1.Y = rc.Y + offset;
            p2.X = p1.X + height;
            p2.Y = p1.Y;
            p3 = p2;
            p3.Y = p2.Y + height;
            pts[0] = p1;
            pts[1] = p2;
            pts[2] = p3;
            pts[3] = p1;

            g.FillPolygon(brush, pts);
            g.DrawLine(p, p1, p2);
            g.DrawLine(p, p2, p3);
            g.DrawLine(p, p3, p1);

            p.Dispose();
            brush.Dispose();
        }

        private void DrawSamples (System.Drawing.Graphics g)
        {
            Brush br = null;
            Pen p = null;
            Pen gray = new Pen(Color.DarkGray, 2f);
            Pen orange = new Pen(Color.Orange, 2f);
            Pen orange2 = new Pen(Color.Orange, 4f);
            Font smallFont = new Font("Tahoma", 5.0f);
            Font regularFont = new Font("Tahoma", 10.0f);
            // Plates with more than 12 rows use a 5-point font for well text; others use the
            // control's font.
            Font font = _rows > 12 ? smallFont : this.Font;

            Image checkmark_yellow = Properties.Resources.checkmark_yellow_small;
            Image checkmark_green = Properties.Resources.checkmark_green_small;
            Image mark_aborted = Properties.Resources.aborted_white;
            Image ball_yellow = Properties.Resources.ball_yellow;
            Image ball_empty = Properties.Resources.ball_gray_empty;
            Image ball_empty_selected = Properties.Resources.ball_empty_selected;
            Image ball_yellow_selected = Properties.Resources.ball_yellow_selected;
            Image ball_pink = Properties.Resources.ball_pink;
            Image ball_green_dark = Properties.Resources.ball_green_dark;
            Image ball_green_light = Properties.Resources.ball_green_light;
            Image ball_blue = Properties.Resources.ball_blue;
            Image ball_blue_check = Properties.Resources.ball_blue_checked;
            Image status_fail = Properties.Resources.status_fail_large;
            Image assigned = Properties.Resources.treatment_small;

            // On LE instruments every well image is swapped for its bar version, so the drawing
            // below is the same for both layouts.
            if (_LE_Instrument)
            {
                ball_empty = Properties.Resources.line_empty;
                ball_empty_selected = Properties.Resources.line_empty_selected;
                ball_yellow = Properties.Resources.line_yellow_inserted;
                ball_yellow_selected = Properties.Resources.line_yellow_selected;
                ball_pink = Properties.Resources.line_pink;
                ball_green_dark = Properties.Resources.line_green_dark;
                ball_green_light = Properties.Resources.line_green_light;
                ball_blue = Properties.Resources.line_blue;
                ball_blue_check = Properties.Resources.line_blue_checked;
                status_fail = Properties.Resources.line_error;
            }

            for (int ii = 0, nn = _samples.Count; ii < nn; ii++)
            {

                Sample sample = _samples[ii];
                Control button = (Control)_samples[ii].Tag;

                // Wells without a button are skipped, because the button bounds are their only
                // geometry.
                if (button == null) { continue; }

                Rectangle user = button.Bounds;
                p = gray;
                if (Global.Instrument.RunningMode == RunningMode.Idle)
                {
                    if (sample.Inserted) br = Brushes.Yellow;
                    else br = Brushes.WhiteSmoke;
                }
                else
                {
                    if (sample.Completed)
                        br = Brushes.SteelBlue;
                    else if(sample.Aborted)
                        br = Brushes.Red;
                    else if (sample.Paused)
                        br = Brushes.Pink;
                    else if (sample.Active)
                        br = _activeImgIndex == 3 ? Brushes.YellowGreen : Brushes.LightGreen;
                    else if (sample.Treated)
                        br = Brushes.SkyBlue;
                    else if (sample.Inserted)
                        br = Brushes.Yellow;
                    else
                        br = Brushes.WhiteSmoke;
                }

                // The assigned marker is drawn first, centred at its natural size, so a status
                // image drawn afterwards covers it.
                if (_showAssigned)
                {
                    if (_dicLabelToAssigned.ContainsKey(sample.Label) && _dicLabelToAssigned[sample.Label] > 0)
                    {
                        Rectangle rca = new Rectangle();
                        rca.X = user.X + ((user.Width - assigned.Width) / 2);
                        rca.Y = user.Y + ((user.Height - assigned.Height) / 2);
                        rca.Width = assigned.Width;
                        rca.Height = assigned.Height;
                        g.DrawImage(assigned, rca);
                    }
                }

                 // One image per well, in priority order Completed, Aborted, Paused, Active,
                 // Treated, Inserted; a well with none of these flags gets only its outline.
                 // Active alternates dark and light green with _activeImgIndex.
                 if (sample.Completed)
                    g.DrawImage(ball_blue_check, user);
                else if (sample.Aborted)
                    g.DrawImage(status_fail, user);
                else if (sample.Paused)
                    g.DrawImage(ball_pink, user);
                else if (sample.Active)
                    g.DrawImage(_activeImgIndex == 3 ? ball_green_dark : ball_green_light, user);
                else if (sample.Treated)
                    g.DrawImage(ball_blue, user);
                else if (sample.Inserted)
                    g.DrawImage(sample.Selected ? ball_yellow_selected : ball_yellow, user);

                // Round wells get a 4-pixel orange ring when selected, otherwise a gray ring
                // unless completed. LE bars get a square mark at the right end when completed or
                // aborted, and a rectangular outline.
                if (_LE_Instrument == false)
                {
                    if (sample.Selected) g.DrawEllipse(orange2, user);
                    else if (!sample.Completed)
                        g.DrawEllipse(p, user);
                }
                else
                {
                    if (sample.Completed)
                        g.DrawImage(checkmark_yellow, new Rectangle(user.Right - user.Height, user.Top, user.Height, user.Height));
                    else if (sample.Aborted)
                        g.DrawImage(mark_aborted, new Rectangle(user.Right - user.Height, user.Top, user.Height, user.Height));

                    if (sample.Selected) 
                    {
                        g.DrawRectangle(orange2, user);
                    }
                    else
                        g.DrawRectangle(p, user);
                }

                // print plate well text
                bool showText = false;
                // Text is drawn on LE bars that are inserted, completed or aborted, and on other
                // wells that are inserted, not completed and carry button text (the order number
                // from InsertSamples).
                if (_LE_Instrument && (sample.Inserted || sample.Completed || sample.Aborted)) showText = true;
                else if(sample.Inserted && !string.IsNullOrEmpty(button.Text) && !sample.Completed) showText = true;

                if (showText)
                {
                    string s = button.Text;
                    Brush tbr = Brushes.Black;

                    // LE bars without an order number show their label instead, in a 10-point
                    // font, or 5-point on plates with more than 12 rows.
                    if (_LE_Instrument && string.IsNullOrEmpty(s) && (sample.Inserted || sample.Completed || sample.Aborted))
                    {
                        s = sample.Label;
                        font = _rows > 12 ? smallFont : regularFont;
                    }

                    // The text is centred by measuring it and splitting the leftover width and
                    // height evenly.
                    SizeF size = g.MeasureString(s, font);
                    float w = button.Width - size.Width;
                    float h = button.Height - size.Height;
                    float x = button.Location.X + (w / 2);
                    float y = button.Location.Y + (h / 2);
                    g.DrawString(s, font, tbr, x, y);
                }
            }

            gray.Dispose();
            orange.Dispose();
            orange2.Dispose();
            smallFont.Dispose();
            regularFont.Dispose();
        }

        private void PlateControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Insert or numeric + adds the selection to the selected steps, Delete or numeric −
            // removes it; an empty selection does nothing.
            if (e.KeyCode == Keys.Insert || e.KeyCode == Keys.Add)
            {
                if (_selected.Count == 0) return;
                AddSelectedSamples();
            }
            else if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Subtract)
            {
                if (_selected.Count == 0) return;
                DeleteSelectedSamples();
            }
        }

        /********* Indicate sample properties ****************/
        public void SetSamplePaused(String id, bool set)
        {
            // Sets Paused on the well with this label; clearing it also forgets the active well.
            // Nothing is repainted here, so the change shows on the next paint.
            if (string.IsNullOrEmpty(id)) return;

            if (_dicLabelToSample.ContainsKey(id))
            {
                Sample sample = _dicLabelToSample[id];
                if (sample != null)
                {
                    sample.Paused = set;
                    if (!set) _activeSample = null;
                }
            }
        }
        
        /// <summary>
        /// Finds the plate's own well from the sample's Row and Column instead of using the object
        /// passed in, so samples taken from a step list work. For example, row 1, column 2 on a
        /// 12-column plate is index 14; positions outside the grid are ignored.
        /// </summary>
        public void SetSamplePaused(Sample sample, bool set)
        {
            if (sample == null) return;

            int tag = (sample.Row * _columns) + sample.Column;
            if (tag >= 0 && tag < _samples.Count)
            {
                sample = _samples[tag];
                if (sample != null)
                {
                    sample.Paused = set;
                    if (!set) _activeSample = null;
                }
            }
        }

        /// <summary>
        /// Marks the well active and records it and its button for blinking, starting
        /// _activeImgIndex at 4. Clearing forgets the active well and button and resets the index
        /// to 0, whichever well was active.
        /// </summary>
        public void SetSampleActive(String id, bool set)
        {
            if (string.IsNullOrEmpty(id)) return;

            if (_dicLabelToSample.ContainsKey(id))
            {
                Sample sample = _dicLabelToSample[id];
                if (sample != null)
                {
                    sample.Active = set;
                    if (set)
                    {
                        _activeSample = sample;
                        _activeButton = _dicLabelToControl.ContainsKey(sample.Label) ? (RoundButton)_dicLabelToControl[sample.Label] : null;
                        _activeImgIndex = 4;
                    }
                    else
                    {
                        _activeSample = null;
                        _activeButton = null;
                        _activeImgIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the label overload, but finds the plate's well from Row and Column.
        /// </summary>
        public void SetSampleActive(Sample sample, bool set)
        {
            if (sample == null) return;

            int tag = (sample.Row * _columns) + sample.Column;
            if (tag >= 0 && tag < _samples.Count)
            {
                sample = _samples[tag];
                if (sample != null)
                {
                    sample.Active = set;
                    if (set)
                    {
                        _activeSample = sample;
                        _activeButton = _dicLabelToControl.ContainsKey(sample.Label) ? (RoundButton)_dicLabelToControl[sample.Label] : null;
                        _activeImgIndex = 4;
                    }
                    else
                    {
                        _activeSample = null;
                        _activeButton = null;
                        _activeImgIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sets Active on the plate well at each listed sample's row and column and refreshes its
        /// button, without touching the blinking state.
        /// </summary>
        public void SetSamplesActive(SampleList samples, bool set)
        {
            if (samples == null || samples.Count == 0) return;

            for(int ii = 0, nn = samples.Count; ii <= nn; ii++ )
            {
                Sample sample = samples[ii];
                if (sample != null)
                {
                    int tag = (sample.Row * _columns) + sample.Column;
                    if (tag >= 0 && tag < _samples.Count)
                    {
                        Sample sampleInPlate = _samples[tag];
                        if (sampleInPlate != null)
                        {
                            sampleInPlate.Active = set;
                            UpdateSampleButton(sampleInPlate);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only inserted wells change their Completed flag; every button is refreshed and the whole
        /// panel repainted.
        /// </summary>
        public void SetAllSamplesCompleted(bool set)
        {
            for (int nn = 0; nn < _samples.Count; nn++)
            { 
                if(_samples[nn].Inserted) _samples[nn].Completed = set;
                if (_useButtons) UpdateSampleButton(_samples[nn]);
            }
            panelPlate.Invalidate(true);
        }

        /// <summary>
        /// Looks the well up by label and refreshes its button, which has effect only with
        /// UseButtons; the panel itself is not invalidated.
        /// </summary>
        public void SetSampleCompleted(String id, bool set)
        {
            if (string.IsNullOrEmpty(id)) return;

            if (_dicLabelToSample.ContainsKey(id))
            {
                Sample sample = _dicLabelToSample[id];
                if (sample != null)
                {
                    sample.Completed = set;
                    UpdateSampleButton(sample);
                }
            }
        }

        /// <summary>
        /// Finds the plate's well by Row and Column, as in SetSamplePaused, before setting
        /// Completed.
        /// </summary>
        public void SetSampleCompleted(Sample sample, bool set)
        {
            if (sample == null) return;

            int tag = (sample.Row * _columns) + sample.Column;
            if (tag >= 0 && tag < _samples.Count)
            {
                sample = _samples[tag];
                if (sample != null)
                {
                    sample.Completed = set;
                    UpdateSampleButton(sample);
                }
            }
        }

        /// <summary>
        /// Applies Completed to each listed sample's plate well, located by row and column, and
        /// refreshes its button.
        /// </summary>
        public void SetSamplesCompleted(SampleList samples, bool set)
        {
            if (samples == null || samples.Count == 0) return;

            for(int ii = 0, nn = samples.Count; ii <= nn; ii++ )
            {
                Sample sample = samples[ii];
                if (sample != null)
                {
                    int tag = (sample.Row * _columns) + sample.Column;
                    if (tag >= 0 && tag < _samples.Count)
                    {
                        Sample sampleInPlate = _samples[tag];
                        if (sampleInPlate != null)
                        {
                            sampleInPlate.Completed = set;
                            UpdateSampleButton(sampleInPlate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the well up by label and sets Treated, refreshing its button.
        /// </summary>
        public void SetSampleTreated(String id, bool set)
        {
            if (string.IsNullOrEmpty(id)) return;

            if (_dicLabelToSample.ContainsKey(id))
            {
                Sample sample = _dicLabelToSample[id];
                if (sample != null)
                {
                    sample.Treated = set;
                    UpdateSampleButton(sample);
                }
            }
        }

        /// <summary>
        /// Finds the plate's well by Row and Column before setting Treated.
        /// </summary>
        public void SetSampleTreated(Sample sample, bool set)
        {
            if (sample == null) return;

            int tag = (sample.Row * _columns) + sample.Column;
            if (tag >= 0 && tag < _samples.Count)
            {
                sample = _samples[tag];
                if (sample != null)
                {
                    sample.Treated = set;
                    UpdateSampleButton(sample);
                }
            }
        }

        /// <summary>
        /// Applies Treated to each listed sample's plate well, located by row and column.
        /// </summary>
        public void SetSamplesTreated(SampleList samples, bool set)
        {
            if (samples == null || samples.Count == 0) return;

            for(int ii = 0, nn = samples.Count; ii <= nn; ii++ )
            {
                Sample sample = samples[ii];
                if (sample != null)
                {
                    int tag = (sample.Row * _columns) + sample.Column;
                    if (tag >= 0 && tag < _samples.Count)
                    {
                        Sample sampleInPlate = _samples[tag];
                        if (sampleInPlate != null)
                        {
                            sampleInPlate.Treated = set;
                            UpdateSampleButton(sampleInPlate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recounts from scratch: each ProcessRunStep in AllSteps adds one per sample label, so a
        /// well in two steps counts 2. Steps of other kinds are ignored.
        /// </summary>
        public void SetAssigned()
        {
            _dicLabelToAssigned.Clear();
            if (_allSteps == null || _allSteps.Count == 0) return;

            foreach (RunStep step in _allSteps)
            {
                if (step is ProcessRunStep)
                {
                    ProcessRunStep processStep = (ProcessRunStep)step as ProcessRunStep;
                    foreach (Sample sample in processStep.Samples)
                        SetSampleAssigned(sample.Label, true);
                }
            }
        }

        /// <summary>
        /// Raises or lowers the count for a label; a label that reaches zero is removed, and
        /// lowering an absent label does nothing.
        /// </summary>
        public void SetSampleAssigned(String id, bool assigned)
        {
            if (string.IsNullOrEmpty(id)) return;

            if (assigned)
            {
                if (_dicLabelToAssigned.ContainsKey(id))
                    _dicLabelToAssigned[id]++;
                else
                    _dicLabelToAssigned.Add(id, 1);
            }
            else 
            {
                if (_dicLabelToAssigned.ContainsKey(id))
                {
                    _dicLabelToAssigned[id]--;
                    if (_dicLabelToAssigned[id] <= 0) _dicLabelToAssigned.Remove(id);
                }
            }
        }


        /// <summary>
        /// Looks the well up by label and sets Aborted, refreshing its button.
        /// </summary>
        public void SetSampleAborted(String id, bool set)
        {
            if (string.IsNullOrEmpty(id)) return;

            if (_dicLabelToSample.ContainsKey(id))
            {
                Sample sample = _dicLabelToSample[id];
                if (sample != null)
                {
                    sample.Aborted = set;
                    UpdateSampleButton(sample);
                }
            }
        }

        public void UpdateActiveSampleImage()
        {
            // Called from the blinking pool thread, so it re-posts itself to the UI thread and
            // returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(UpdateActiveSampleImage));
                return;
            }

            // Blinks only while a well is active and TreatmentActive is set.
            if (_activeSample == null || !_treatmentActive) return;

            // invert index for blinking
            if (_activeImgIndex == 0) _activeImgIndex = 3;
            // Each tick alternates the index between 3 and 4; starting from 0 the first tick gives
            // 4.
            if (_activeImgIndex == 3) _activeImgIndex = 4; else _activeImgIndex = 3;

            if (_activeButton != null)
            {
                // With buttons the image comes from imageList1 at that index; without them
                // DrawSamples reads the index at paint time.
                if (_useButtons) _activeButton.BackgroundImage = imageList1.Images[_activeImgIndex];
                // Invalidates the region around the active button and then the whole panel, and
                // pumps messages so the new colour shows at once.
                Rectangle rc = _activeButton.RectangleToScreen(_activeButton.Bounds);
                rc = panelPlate.RectangleToClient(rc);
                panelPlate.Invalidate(rc, true);
                panelPlate.Invalidate();
                System.Windows.Forms.Application.DoEvents();
            }
        }

        // traversal pattern methods
        private Point GetStartingPoint(TraversalPattern sequence)
        {
            // Returns the start corner as (column, row), taken from the pattern's directions. With
            // 8 rows and 12 columns, SRLTB starts at (11, 0) and ZLRBT at (0, 7); None gives (0,
            // 0).
            int row = 0;
            int col = 0;

            switch (sequence)
            {
                case (TraversalPattern.ZLRTB): { col = 0; row = 0; } break;
                case (TraversalPattern.ZLRBT): { col = 0; row = _rows - 1; } break;
                case (TraversalPattern.ZRLTB): { col = _columns - 1; row = 0; } break;
                case (TraversalPattern.ZRLBT): { col = _columns - 1; row = _rows - 1; } break;
                case (TraversalPattern.ZTBLR): { col = 0; row = 0; } break;
                case (TraversalPattern.ZTBRL): { col = _columns - 1; row = 0; } break;
                case (TraversalPattern.ZBTLR): { col = 0; row = _rows - 1; } break;
                case (TraversalPattern.ZBTRL): { col = _columns - 1; row = _rows - 1; } break;
                case (TraversalPattern.SLRTB): { col = 0; row = 0; } break;
                case (TraversalPattern.SLRBT): { col = 0; row = _rows - 1; } break;
                case (TraversalPattern.SRLTB): { col = _columns - 1; row = 0; } break;
                case (TraversalPattern.SRLBT): { col = _columns - 1; row = _rows - 1; } break;
                case (TraversalPattern.STBLR): { col = 0; row = 0; } break;
                case (TraversalPattern.STBRL): { col = _columns - 1; row = 0; } break;
                case (TraversalPattern.SBTLR): { col = 0; row = _rows - 1; } break;
                case (TraversalPattern.SBTRL): { col = _columns - 1; row = _rows - 1; } break;
            }

            return new Point(col, row);
        }

        /// <summary>
        /// The row step is −1 for patterns moving bottom to top and +1 otherwise, None included.
        /// </summary>
        private int GetRowIncrement(TraversalPattern sequence)
        {
            int rowInc = 1;

            switch (sequence)
            {
                case (TraversalPattern.ZLRTB): { } break;
                case (TraversalPattern.ZLRBT): { rowInc = -1; } break;
                case (TraversalPattern.ZRLTB): { } break;
                case (TraversalPattern.ZRLBT): { rowInc = -1; } break;
                case (TraversalPattern.ZTBLR): { } break;
                case (TraversalPattern.ZTBRL): { } break;
                case (TraversalPattern.ZBTLR): { rowInc = -1; } break;
                case (TraversalPattern.ZBTRL): { rowInc = -1; } break;
                case (TraversalPattern.SLRTB): { } break;
                case (TraversalPattern.SLRBT): { rowInc = -1; } break;
                case (TraversalPattern.SRLTB): { } break;
                case (TraversalPattern.SRLBT): { rowInc = -1; } break;
                case (TraversalPattern.STBLR): { } break;
                case (TraversalPattern.STBRL): { } break;
                case (TraversalPattern.SBTLR): { rowInc = -1; } break;
                case (TraversalPattern.SBTRL): { rowInc = -1; } break;
            }

            return rowInc;
        }

        /// <summary>
        /// The column step is −1 for patterns moving right to left and +1 otherwise, None included.
        /// </summary>
        private int GetColumnIncrement(TraversalPattern sequence)
        {
            int colInc = 1;

            switch (sequence)
            {
                case (TraversalPattern.ZLRTB): { } break;
                case (TraversalPattern.ZLRBT): { } break;
                case (TraversalPattern.ZRLTB): { colInc = -1; } break;
                case (TraversalPattern.ZRLBT): { colInc = -1; } break;
                case (TraversalPattern.ZTBLR): { } break;
                case (TraversalPattern.ZTBRL): { colInc = -1; } break;
                case (TraversalPattern.ZBTLR): { } break;
                case (TraversalPattern.ZBTRL): { colInc = -1; } break;
                case (TraversalPattern.SLRTB): { } break;
                case (TraversalPattern.SLRBT): { } break;
                case (TraversalPattern.SRLTB): { colInc = -1; } break;
                case (TraversalPattern.SRLBT): { colInc = -1; } break;
                case (TraversalPattern.STBLR): { } break;
                case (TraversalPattern.STBRL): { colInc = -1; } break;
                case (TraversalPattern.SBTLR): { } break;
                case (TraversalPattern.SBTRL): { colInc = -1; } break;
            }

            return colInc;
        }

        /// <summary>
        /// Z patterns are raster and S patterns serpentine; None and any other value count as
        /// raster.
        /// </summary>
        private bool IsRaster(TraversalPattern sequence)
        {
            switch (sequence)
            {
                case (TraversalPattern.ZLRTB): { return true; }
                case (TraversalPattern.ZLRBT): { return true; }
                case (TraversalPattern.ZRLTB): { return true; }
                case (TraversalPattern.ZRLBT): { return true; }
                case (TraversalPattern.ZTBLR): { return true; }
                case (TraversalPattern.ZTBRL): { return true; }
                case (TraversalPattern.ZBTLR): { return true; }
                case (TraversalPattern.ZBTRL): { return true; }
                case (TraversalPattern.SLRTB): { return false; }
                case (TraversalPattern.SLRBT): { return false; }
                case (TraversalPattern.SRLTB): { return false; }
                case (TraversalPattern.SRLBT): { return false; }
                case (TraversalPattern.STBLR): { return false; }
                case (TraversalPattern.STBRL): { return false; }
                case (TraversalPattern.SBTLR): { return false; }
                case (TraversalPattern.SBTRL): { return false; }
            }

            return true;
        }

        /// <summary>
        /// Patterns beginning with LR or RL scan along rows, and those beginning with TB or BT scan
        /// down columns; None counts as by rows.
        /// </summary>
        private bool TraverseByRows(TraversalPattern sequence)
        {
            switch (sequence)
            {
                case (TraversalPattern.ZLRTB): { return true; }
                case (TraversalPattern.ZLRBT): { return true; }
                case (TraversalPattern.ZRLTB): { return true; }
                case (TraversalPattern.ZRLBT): { return true; }
                case (TraversalPattern.ZTBLR): { return false; }
                case (TraversalPattern.ZTBRL): { return false; }
                case (TraversalPattern.ZBTLR): { return false; }
                case (TraversalPattern.ZBTRL): { return false; }
                case (TraversalPattern.SLRTB): { return true; }
                case (TraversalPattern.SLRBT): { return true; }
                case (TraversalPattern.SRLTB): { return true; }
                case (TraversalPattern.SRLBT): { return true; }
                case (TraversalPattern.STBLR): { return false; }
                case (TraversalPattern.STBRL): { return false; }
                case (TraversalPattern.SBTLR): { return false; }
                case (TraversalPattern.SBTRL): { return false; }
            }
            return true;
        }

        /// <summary>
        /// Walks the plate line by line from the start corner, every line in the same direction,
        /// collecting the entries of selected whose labels match and whose Inserted flag is set. It
        /// stops between lines once it has as many entries as selected holds. For example, with one
        /// selected well in row 0 and one in row 1, ZLRTB yields row 0's well first and ZLRBT
        /// yields row 1's first.
        /// </summary>
        private SampleList MakeRasterTraversalSampleList(SampleList selected, Point startingPoint, int rowInc, int colInc, bool traverseByRows)
        {
            SampleList sl = new SampleList();

            try
            {
                if (traverseByRows)
                {
                    int row = startingPoint.Y;
                    for (int ii = 0; ii < _rows; ii++, row += rowInc)
                    {
                        if (sl.Count >= selected.Count) break;
                        int col = startingPoint.X;
                        for (int cc = 0; cc < _columns; cc++, col += colInc)
                        {
                            Sample sample = _samples[ (row * _columns) + col];
                            Sample sample2 = selected.Find(sample.Label);
                            if (sample2 != null && sample2.Inserted) sl.Add(sample2);
                        }
                    }
                }
                else
                {
                    int col = startingPoint.X;
                    for (int cc = 0; cc < _columns; cc++, col += colInc)
                    {
                        if (sl.Count >= selected.Count) break;
                        int row = startingPoint.Y;
                        for (int ii = 0; ii < _rows; ii++, row += rowInc)
                        {
                            Sample sample = _samples[(row * _columns) + col];
                            Sample sample2 = selected.Find(sample.Label);
                            if (sample2 != null && sample2.Inserted) sl.Add(sample2);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
            }

            return sl;
        }

        /// <summary>
        /// Like the raster walk, except that after each line with at least one match the next line
        /// starts from the opposite edge and runs the other way; a line without matches keeps the
        /// direction. For example, SRLTB on 12 columns scans row 0 from column 11 to 0, and if it
        /// found a well, row 1 then runs from 0 to 11.
        /// </summary>
        private SampleList MakeSerpentineTraversalSampleList(SampleList selected, Point startingPoint, int rowInc, int colInc, bool traverseByRows)
        {
            SampleList sl = new SampleList();
            SampleList tmp = new SampleList();

            // An empty or null selection gives an empty list.
            if (selected == null || selected.Count == 0) return sl;

            int col = startingPoint.X;
            int cc1 = colInc;
            int row = startingPoint.Y;
            int rr1 = rowInc;

            try
            {
                if (traverseByRows)
                {
                    int row2 = row;
                    for (int ii = 0; ii < _rows; ii++, row2 += rowInc)
                    {
                        if (sl.Count >= selected.Count) break;
                        tmp.Reset();
                        int col2 = col;
                        for (int cc = 0; cc < _columns; cc++, col2 += colInc)
                        {
                            Sample sample = _samples[(row2 * _columns) + col2];
                            Sample sample2 = selected.Find(sample.Label);
                            if (sample2 != null && sample2.Inserted) tmp.Add(sample2);
                        }

                        if (tmp.Count > 0)
                        {
                            // Flipping between column 0 and the last column works because every
                            // start corner lies on an edge of the grid.
                            col = col == 0 ? _columns - 1 : 0;
                            colInc = colInc > 0 ? -1 : 1;
                            sl.Add(tmp);
                        }
                    }
                }
                else
                {
                    int col2 = col;
                    for (int cc = 0; cc < _columns; cc++, col2 += colInc)
                    {
                        if (sl.Count >= selected.Count) break;
                        tmp.Reset();
                        int row2 = row;
                        for (int ii = 0; ii < _rows; ii++, row2 += rowInc)
                        {
                            Sample sample = _samples[(row2 * _columns) + col2];
                            Sample sample2 = selected.Find(sample.Label);
                            if (sample2 != null && sample2.Inserted) tmp.Add(sample2);
                        }

                        if (tmp.Count > 0)
                        {
                            // The column-wise walk flips between the first and last row in the
                            // same way.
                            row = row == 0 ? _rows - 1 : 0;
                            rowInc = rowInc > 0 ? -1 : 1;
                            sl.Add(tmp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
            }

            return sl;
        }

        private SampleList MakeTraversalSampleList(SampleList selected, TraversalPattern sequence)
        {
            // Turns the pattern into start corner, increments and line order, then picks the
            // raster or serpentine walk.
            Point startingPoint = GetStartingPoint(sequence);
            int rowInc = GetRowIncrement(sequence);
            int colInc = GetColumnIncrement(sequence);
            bool traverseByRows = TraverseByRows(sequence);

            if (IsRaster(sequence))
                return MakeRasterTraversalSampleList(selected, startingPoint, rowInc, colInc, traverseByRows);
            else
                return MakeSerpentineTraversalSampleList(selected, startingPoint, rowInc, colInc, traverseByRows);
        }

        /// <summary>
        /// For each selected ProcessRunStep, gathers the step's own samples whose labels are
        /// currently selected, orders them by the pattern, then removes each from the step and adds
        /// it back in that order; unselected samples are not removed. It then redraws from the
        /// steps and raises SamplesChanged. With pattern None nothing happens, not even a redraw.
        /// </summary>
        public void ApplyTraversalPattern()
        {
            if (_traversalPattern == TraversalPattern.None) return;

            try
            {
                foreach (RunStep step in SelectedSteps)
                {
                    ProcessRunStep processStep = step as ProcessRunStep;

                    if (processStep == null) continue;

                    SampleList all = new SampleList();
                    SampleList final = new SampleList();

                    // The selection is matched to the step by label, so the step's own objects are
                    // reordered rather than the plate's wells.
                    foreach (Sample s in _selected)
                    {
                        Sample t = processStep.Samples.Find(s.Label);
                        if (t != null) all.Add(t);
                    }

                    SampleList sl = MakeTraversalSampleList(all, _traversalPattern);

                    foreach (Sample s in sl)
                    {
                        Sample t = processStep.Samples.Find(s.Label);
                        if (t != null)
                        {
                            final.Add(t);
                            processStep.RemoveSample(t);
                        }
                    }

                    foreach (Sample s in final)
                        processStep.AddSample(s);
                }

                // The redraw resets the plate and clears _selected, so it has to come after the
                // reordering that reads the selection.
                ShowSamplesForSelectedSteps();

                if (SamplesChanged != null) SamplesChanged();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "PlateControl.ApplyTraversalPattern()");
            }
        }

        /// <summary>
        /// Maps a pattern to its picture. Only None, ZLRTB and ZLRBT have LE variants; other
        /// patterns use one image for both instrument types, and unknown values get the None
        /// picture.
        /// </summary>
        public static Image GetSequencePicture(TraversalPattern sequence, bool LE)
        {
            Image img = null;
            switch (sequence)
            {
                case TraversalPattern.None: if (LE) img = Properties.Resources.sequence_none_LE; else img = Properties.Resources.sequence_none; break;
                case TraversalPattern.SLRTB: img = Properties.Resources.sequence_S_LRTB; break;
                case TraversalPattern.SRLTB: img = Properties.Resources.sequence_S_RLTB; break;
                case TraversalPattern.STBLR: img = Properties.Resources.sequence_S_TBLR; break;
                case TraversalPattern.STBRL: img = Properties.Resources.sequence_S_TBRL; break;
                case TraversalPattern.SLRBT: img = Properties.Resources.sequence_S_LRBT; break;
                case TraversalPattern.SRLBT: img = Properties.Resources.sequence_S_RLBT; break;
                case TraversalPattern.SBTLR: img = Properties.Resources.sequence_S_BTLR; break;
                case TraversalPattern.SBTRL: img = Properties.Resources.sequence_S_BTRL; break;
                case TraversalPattern.ZLRTB: if (LE) img = Properties.Resources.sequence_TB_LE; else img = Properties.Resources.sequence_Z_LRTB; break;
                case TraversalPattern.ZRLTB: img = Properties.Resources.sequence_Z_RLTB; break;
                case TraversalPattern.ZTBLR: img = Properties.Resources.sequence_Z_TBLR; break;
                case TraversalPattern.ZTBRL: img = Properties.Resources.sequence_Z_TBRL; break;
                case TraversalPattern.ZLRBT: if (LE) img = Properties.Resources.sequence_BT_LE; else img = Properties.Resources.sequence_Z_LRBT; break;
                case TraversalPattern.ZRLBT: img = Properties.Resources.sequence_Z_RLBT; break;
                case TraversalPattern.ZBTLR: img = Properties.Resources.sequence_Z_BTLR; break;
                case TraversalPattern.ZBTRL: img = Properties.Resources.sequence_Z_BTRL; break;
                default: img = Properties.Resources.sequence_none; break;
            }

            return img;
        }

        /// <summary>
        /// Same mapping as GetSequencePicture but with toolbar icons; the LE variants are the same
        /// images as the pictures.
        /// </summary>
        public static Image GetSequenceIcon(TraversalPattern sequence, bool LE)
        {
            Image img = null;
            switch (sequence)
            {
                case TraversalPattern.None: if (LE) img = Properties.Resources.sequence_none_LE; else img = Properties.Resources.sequence_none; break;
                case TraversalPattern.SLRTB: img = Properties.Resources.icon_sequence_S_LRTB; break;
                case TraversalPattern.SRLTB: img = Properties.Resources.icon_sequence_S_RLTB; break;
                case TraversalPattern.STBLR: img = Properties.Resources.icon_sequence_S_TBLR; break;
                case TraversalPattern.STBRL: img = Properties.Resources.icon_sequence_S_TBRL; break;
                case TraversalPattern.SLRBT: img = Properties.Resources.icon_sequence_S_LRBT; break;
                case TraversalPattern.SRLBT: img = Properties.Resources.icon_sequence_S_RLBT; break;
                case TraversalPattern.SBTLR: img = Properties.Resources.icon_sequence_S_BTLR; break;
                case TraversalPattern.SBTRL: img = Properties.Resources.icon_sequence_S_BTRL; break;
                case TraversalPattern.ZLRTB: if (LE) img = Properties.Resources.sequence_TB_LE; else img = Properties.Resources.icon_sequence_Z_LRTB; break;
                case TraversalPattern.ZRLTB: img = Properties.Resources.icon_sequence_Z_RLTB; break;
                case TraversalPattern.ZTBLR: img = Properties.Resources.icon_sequence_Z_TBLR; break;
                case TraversalPattern.ZTBRL: img = Properties.Resources.icon_sequence_Z_TBRL; break;
                case TraversalPattern.ZLRBT: if (LE) img = Properties.Resources.sequence_BT_LE; else img = Properties.Resources.icon_sequence_Z_LRBT; break;
                case TraversalPattern.ZRLBT: img = Properties.Resources.icon_sequence_Z_RLBT; break;
                case TraversalPattern.ZBTLR: img = Properties.Resources.icon_sequence_Z_BTLR; break;
                case TraversalPattern.ZBTRL: img = Properties.Resources.icon_sequence_Z_BTRL; break;
                default: img = Properties.Resources.sequence_none; break;
            }

            return img;
        }

        private void PlateControl_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void PlateControl_DragOver(object sender, DragEventArgs e)
        {
        }

        public void UpdateUI( )
        {
            if (this.DesignMode || Utilities.HelpUtility.DesignMode) return;

            // Each flag starts from list counts and the loops below narrow it. select stays true
            // only when every selected well is inserted, unselect only when none is, remove2
            // becomes true when at least one is, and selectAll stays true when every inserted well
            // is selected.
            bool select = _selected.Count > 0;
            bool unselect = _selected.Count > 0;
            bool add = _selected.Count > 0;
            bool remove = _inserted.Count > 0;
            bool remove2 = false;
            bool selectAll = _inserted.Count > 0;
            bool unselectAll = _selected.Count == _samples.Count;
            bool removeAll = _inserted.Count == _samples.Count;

            bool stepSelected = (SelectedSteps != null && SelectedSteps.Count > 0);
            
            for(int ii = 0; ii < _selected.Count; ii++)
            {
                Sample s = _selected[ii];
                if (s.Inserted)
                {
                    unselect = false;
                    remove2 = true;
                }
                else
                {
                    select = false;
                }
            }

            for(int ii = 0; ii < _inserted.Count; ii++)
            {
                Sample s = _inserted[ii];
                if (!s.Selected) selectAll = false;
            }

            // Adding is allowed with any selection, unless a step is selected and every selected
            // well is already inserted. Deleting and applying the pattern need at least one
            // selected inserted well. For example, with a step selected and A1 and A2 both
            // inserted and selected, Add is off and Delete is on.
            contextMenuStrip1.Items["menuItemAdd"].Enabled = add && (!select || !stepSelected);
            contextMenuStrip1.Items["menuItemDelete"].Enabled = remove2;
            contextMenuStrip1.Items["menuItemSelect"].Enabled = remove && !selectAll;
            contextMenuStrip1.Items["menuItemClear"].Enabled = add;
            contextMenuStrip1.Items["menuItemApplyTraversalPattern"].Enabled = remove2;

            // Show All is enabled when the selected process steps hold any samples at all.
            int cnt = 0;
            if (SelectedSteps != null)
            {
                foreach (RunStep step in SelectedSteps)
                {
                    ProcessRunStep ps = step as ProcessRunStep;
                    if (ps != null) cnt += ps.Samples.Count;
                }
            }

            buttonShowAll.Enabled = cnt > 0;
            buttonAdd.Enabled = add && (!select || ! stepSelected);
            buttonDelete.Enabled = remove2;
            buttonSelect.Enabled = true;
            buttonSequence.Enabled = remove2;


            // The add wording depends on whether any step is selected.
            if (buttonAdd.Enabled)
            {
                if (! stepSelected)
                {
                    contextMenuStrip1.Items["menuItemAdd"].Text = "Add Samples to New Process Step";
                    buttonAdd.ToolTipText = "Add Samples to New Process Step";
                }
                else
                {
                    contextMenuStrip1.Items["menuItemAdd"].Text = "Add Samples to Selected Steps";
                    buttonAdd.ToolTipText = "Add Samples to Selected Steps";
                }
            }

            buttonAdd.BackgroundImage    = buttonAdd.Enabled ? Properties.Resources.edit_add_36 : Properties.Resources.edit_add_36_disabled;
            buttonDelete.BackgroundImage = buttonDelete.Enabled ? Properties.Resources.button_cancel_48 : Properties.Resources.button_cancel_48_disabled;
            buttonShowAll.BackgroundImage    = buttonShowAll.Enabled ? Properties.Resources.ball_show_all : Properties.Resources.ball_show_all_disabled;

            // The mode makes buttonSelect cycle. With nothing selected and wells inserted it
            // selects just the inserted ones (0); with a partial selection it selects everything
            // (1); with every well selected it clears (2). With nothing selected and nothing
            // inserted it selects everything.
            if (unselectAll)
                _selectionMode = 2;
            else if (add)
                _selectionMode = 1;
            else if (remove)
                _selectionMode = 0;
            else
                _selectionMode = 1;

            if (SelectedSteps.Count == 1)
                labelSamples.Text = "Total\nSamples";
            else
                labelSamples.Text = "Total\nSamples";
            
            // The count box shows how many wells are inserted, which after a redraw is the number
            // of samples in the shown steps.
            textBoxSamples.Text = _inserted.Count.ToString();
        }

        private void menuItemAdd_Click(object sender, EventArgs e) 
        { 
            // AddButtonClicked is raised after the add and redraw, whether or not any step was
            // selected.
            AddSelectedSamples();
            if (AddButtonClicked != null) AddButtonClicked();
        }

        private void menuItemDelete_Click(object sender, EventArgs e) 
        { 
            DeleteSelectedSamples();
        }

        private void menuItemSelect_Click(object sender, EventArgs e) 
        { 
            // Replaces the selection with exactly the inserted wells.
            SelectAll(false);
            Select(_inserted);
            panelPlate.Invalidate(_sampleArea, true);
        }

        private void menuItemClear_Click(object sender, EventArgs e) 
        { 
            SelectAll(false);
            // In selection-only mode the cleared selection is reported as an empty string.
            if (SelectionModeOnly && SampleClicked != null) SampleClicked(this, new StringEventArg(string.Empty));
            panelPlate.Invalidate(_sampleArea, true);
        }

        private void menuItemSelectTraversalPattern_Click(object sender, EventArgs e)
        {
            // Opens the same pattern chooser as the toolbar drop-down.
            dropDownSelectTraversalPattern_Click(sender, e);
        }

        private void menuItemSequence_Click(object sender, EventArgs e) 
        {
            ApplyTraversalPattern();
            UpdateUI();
        }

        /// <summary>
        /// Keeps _selected and the well's flag together, ignoring duplicates, then refreshes its
        /// button; it raises no event.
        /// </summary>
        private void SelectSample(Sample sample, bool select)
        {
            if (select)
            {
                if (!_selected.Contains(sample)) _selected.Add(sample);
                sample.Selected = true;
            }
            else
            {
                if(_selected.Contains(sample)) _selected.Remove(sample);
                sample.Selected = false;
            }

            UpdateSampleButton(sample);
        }

        public void SelectSample(String label, bool select)
        {
            // An unknown label is ignored; otherwise this works like the private overload.
            if (!_dicLabelToSample.ContainsKey(label)) return;

            Sample sample = _dicLabelToSample[label];

            if (select)
            {
                if (!_selected.Contains(sample)) _selected.Add(sample);
                sample.Selected = true;
            }
            else
            {
                if (_selected.Contains(sample)) _selected.Remove(sample);
                sample.Selected = false;
            }

            UpdateSampleButton(sample);
        }

        public void InsertSample(Sample sample, bool insert) 
        {
            // Keeps _inserted and the well's Inserted flag together, ignoring duplicates and null,
            // then refreshes the button.
            if (sample == null) return;

            if (insert)
            {
                if (!_inserted.Contains(sample)) _inserted.Add(sample);
                sample.Inserted = true;
            }
            else
            {
                if(_inserted.Contains(sample)) _inserted.Remove(sample);
                sample.Inserted = false;
            }
            
            UpdateSampleButton(sample); 
        }

        public void InsertSamples(SampleList samples, bool insert) 
        {
            InsertSamples(samples, insert, false);
        }

        /// <summary>
        /// Maps each incoming sample to the plate's well by label, skipping unknown labels, calls
        /// CopyProperties with the incoming sample and marks the well inserted. With setIndex the
        /// buttons are numbered 1, 2, 3 in the list's order, so a step holding C3 then A1 shows 1
        /// on C3 and 2 on A1.
        /// </summary>
        public void InsertSamples(SampleList samples, bool insert, bool setIndex) 
        {
            if (samples == null) return;

            int index = 1;
            foreach (Sample cs in samples)
            {
                if (!_dicLabelToSample.ContainsKey(cs.Label)) continue;

                Sample s = _dicLabelToSample[cs.Label];
                
                if (s == null) continue;

                s.CopyProperties(cs);
                InsertSample(s, insert);

                Control b = (Control)s.Tag;
                if (b != null && setIndex) 
                {
                    b.Text = index.ToString();
                    index++;
                }
                if(_useButtons && _dicLabelToControl.ContainsKey(s.Label)) _dicLabelToControl[s.Label].Invalidate(true);
            }
        }

        private void PlateControl_Resize(object sender, EventArgs e)
        {
            // Every resize relays the headers and wells to the new panel size.
            ResizePlateLayout();
            panelPlate.Invalidate(true);
        }

        private void PlateControl_Load(object sender, EventArgs e)
        {
            ResizePlateLayout();
            panelPlate.Invalidate(true);
        }

        /// <summary>
        /// While the instrument is idle the image shows only selection and insertion: orange for
        /// selected and inserted, an orange outline for selected only, yellow for inserted, gray
        /// otherwise. During a run the status wins, in the order Completed, Aborted, Paused,
        /// Active, Treated, Inserted, and selection is shown only after those.
        /// </summary>
        public void SetButtonImage(Control button, Sample sample)
        {
            if (button == null || sample == null) return;

            if (Global.Instrument.RunningMode == RunningMode.Idle)
            {
                if (sample.Selected)
                    button.BackgroundImage = sample.Inserted ? _orange : _empty_selected;
                else if (sample.Inserted)
                    button.BackgroundImage = _yellow;
                else
                    button.BackgroundImage = _empty;
            }
            else
            {
                if (sample.Completed)
                    button.BackgroundImage = _completed;
                else if (sample.Aborted)
                    button.BackgroundImage = _aborted;
                else if (sample.Paused)
                    button.BackgroundImage = _paused;
                else if (sample.Active)
                    button.BackgroundImage = _active;
                else if (sample.Treated)
                    button.BackgroundImage = _treated;
                else if (sample.Inserted)
                    button.BackgroundImage = _untreated;
                else if (sample.Selected)
                    button.BackgroundImage = sample.Inserted ? _orange : _empty_selected;
                else
                    button.BackgroundImage = _empty;
            }
        }

        /// <summary>
        /// Unlike UpdateSampleButton, this works whether or not UseButtons is set and also clears
        /// the order number text.
        /// </summary>
        public void ResetSampleButton(Sample sample)
        {
            if (sample == null || sample.Tag == null) return;
            Control button = (Control)sample.Tag;
            SetButtonImage(button, sample);
            button.Text = string.Empty;
        }

        public void UpdateSampleButton(Sample sample)
        {
            // Does nothing unless UseButtons is set, because without buttons DrawSamples reads the
            // flags directly at paint time.
            if (sample == null || sample.Tag == null || !_useButtons) return;
            Control button = (Control)sample.Tag;
            SetButtonImage(button, sample);
        }

        /// <summary>
        /// Creates the well's button with the gray image and links sample and button both ways
        /// through their Tag properties. The button is registered in _dicLabelToControl, but adding
        /// it to panelPlate is left to CreateSamples.
        /// </summary>
        public RoundButton CreateButton(Sample sample)
        {
            if (sample == null) return null;

            RoundButton button = new RoundButton();

            button.AutoSize = false;
            button.Visible = true;
            button.Text = string.Empty;
            button.FlatStyle = FlatStyle.Flat;
            button.BackgroundImageLayout = ImageLayout.Stretch;
            button.BackgroundImage = _empty;
            button.TextAlign = ContentAlignment.MiddleCenter;
            button.Tag = sample;
            button.MouseClick += new MouseEventHandler(sampleButton_MouseClick);
            button.MouseUp += new MouseEventHandler(sampleButton_MouseUp);
            button.MouseHover += new EventHandler(sampleButton_MouseHover);

            sample.Tag = button;
            button.Tag = sample;
            _dicLabelToControl[sample.Label] = button;

            return button;
        }

        public void Reset()
        {
            // Clears both lists and every status flag except Active, and clears each button's
            // image and order number.
            _selected.Reset();
            _inserted.Reset();

            foreach (Sample sample in _samples)
            {
                sample.Selected = false;
                sample.Treated = false;
                sample.Aborted = false;
                sample.Paused = false;
                sample.Completed = false;
                sample.Inserted = false;
                ResetSampleButton(sample);
            }
        }

        /// <summary>
        /// Shows the samples of every ProcessRunStep together, without order numbers.
        /// ShowAllButtonClicked is raised even when AllSteps is null.
        /// </summary>
        public void ShowAllSamples()
        {
            if (AllSteps != null)
            {
                Reset();

                foreach (RunStep step in AllSteps)
                {
                    ProcessRunStep processStep = step as ProcessRunStep;
                    if (processStep != null) InsertSamples(processStep.Samples, true);
                }

                panelPlate.Invalidate(true);
                UpdateUI();
            }

            if (ShowAllButtonClicked != null) ShowAllButtonClicked();
        }

        public void ShowSamplesForSelectedSteps()
        {
            // Re-posts itself to the UI thread when called from another thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new VoidDelegate(ShowSamplesForSelectedSteps));
                return;
            }

            if (SelectedSteps == null) return;

            // The full Reset also clears the selection, so any action that needs _selected must
            // run before this.
            Reset();

            foreach (RunStep step in SelectedSteps)
            {
                ProcessRunStep processStep = step as ProcessRunStep;
                // Order numbers are shown only when exactly one step is selected.
                if (processStep != null) InsertSamples(processStep.Samples, true, (SelectedSteps.Count == 1));
            }

            panelPlate.Invalidate(true);
            UpdateUI();
        }

        /// <summary>
        /// Like the other overload, but numbers only the samples of currentStep and does not
        /// marshal to the UI thread.
        /// </summary>
        public void ShowSamplesForSelectedSteps(RunStep currentStep)
        {
            if (SelectedSteps == null) return;
            Reset();

            foreach (RunStep step in SelectedSteps)
            {
                ProcessRunStep processStep = step as ProcessRunStep;
                if (processStep != null) InsertSamples(processStep.Samples, true, step == currentStep);
            }

            panelPlate.Invalidate(true);
            UpdateUI();
        }

        /// <summary>
        /// Adds the selection to every selected ProcessRunStep, marks those wells inserted and
        /// counts each one once as assigned. It then reorders by the traversal pattern before
        /// redrawing, because the redraw's Reset clears _selected. With no selected steps nothing
        /// happens.
        /// </summary>
        public void AddSelectedSamples()
        {
            if (SelectedSteps == null || SelectedSteps.Count == 0) return;

            foreach (RunStep step in SelectedSteps)
            {
                ProcessRunStep processStep = step as ProcessRunStep;
                if (processStep != null) processStep.AddSamples(_selected);
            }

            foreach (Sample sample in _selected)
            {
                sample.Inserted = true;
                SetSampleAssigned(sample.Label, true);
            }

            ApplyTraversalPattern();
            ShowSamplesForSelectedSteps();
            if (SamplesChanged != null) SamplesChanged();
        }

        /// <summary>
        /// For each selected ProcessRunStep, lowers each selected label's assigned count once and
        /// removes the selection from that step. It then redraws, which also clears the selection,
        /// and raises SamplesChanged.
        /// </summary>
        public void DeleteSelectedSamples()
        {
            if (SelectedSteps == null || SelectedSteps.Count == 0) return;

            foreach (RunStep step in SelectedSteps)
            {
                ProcessRunStep processStep = step as ProcessRunStep;

                if (processStep != null)
                {
                    foreach (Sample sample in _selected)
                        SetSampleAssigned(sample.Label, false);

                    processStep.RemoveSamples(_selected);
                }
            }

            ShowSamplesForSelectedSteps();
            if (SamplesChanged != null) SamplesChanged();
        }

        private void panelPlate_Paint(object sender, PaintEventArgs e)
        {
            // Always draws the corner key, draws the wells only when they are not buttons, and
            // draws the drag rectangle only while a drag is active.
            if (!this.DesignMode && !Utilities.HelpUtility.DesignMode)
            {
                DrawPlateKey(e.Graphics);
                if (!_useButtons) DrawSamples(e.Graphics);
                if (_canSelectSamples && _selection) DrawSelection(e.Graphics, _rcSelection);
            }
        }

        private void comboBoxPlates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_processEvents) return;

            // Re-selecting the current plate is ignored once wells exist, and index 0 is the
            // placeholder, so it loads nothing.
            if (comboBoxPlates.SelectedIndex == _plateIndex && _samples.Count > 0) return;

            _plateIndex = comboBoxPlates.SelectedIndex;
            if (_plateIndex < 1) return;

            int count = comboBoxPlates.SelectedIndex;
            if (count < 1) return;

            // _dicPlates is keyed by combo index, as filled in InitializePlatesDropDownList.
            FileInfoObject info = _dicPlates[count];
            if (info == null) return;

            // Events are held off while Plate is assigned, so its setter skips re-syncing the
            // combo box and this handler is not re-entered.
            _processEvents = false;
            this.Plate = Plate.CreateFromFile(info.FileInfo);
            if (this.Plate.Rows != _rows || this.Plate.Columns != _columns) LayoutChanged = true; else LayoutChanged = false;
            _processEvents = true;
            // PlateChanged follows the load, after the new layout has been built.
            if (PlateChanged != null) PlateChanged();
        }

        private void SetButtonsVisible(bool value)
        {
            _buttonsVisible = value;
            // Table row 1 holds the toolbar; height 0 hides it, and the wells are relaid to fit
            // the new panel height.
            tableMain.RowStyles[1].Height = value ? 40 : 0;
            ResizePlateLayout();
        }

        private void SetNameVisible(bool value)
        {
            _nameVisible = value;
            // Table row 0 holds the plate name; height 0 hides it.
            tableMain.RowStyles[0].Height = value ? 25 : 0;
            ResizePlateLayout();
        }

        private void SetNameSelectable(bool value)
        {
            _nameSelectable = value;
            // Shows either the read-only name box or the plate combo box, never both.
            textBoxPlate.Visible = !value;
            comboBoxPlates.Visible = value;
        }

        private void SetLegendVisible(bool value)
        {
            _legendVisible = value;
            // Table row 3 holds the legend; height 0 hides it.
            tableMain.RowStyles[3].Height = value ? 60 : 0;
            ResizePlateLayout();
        }

        /// <summary>
        /// Rebuilds the combo with the placeholder at index 0 followed by each plate's Name
        /// property, recording each item's index in _dicPlates. Events are held off, so selecting
        /// the placeholder does not trigger a load.
        /// </summary>
        public void InitializePlatesDropDownList()
        {
            if (_plateCollection == null) return;

            _dicPlates.Clear();
            _processEvents = false;
            comboBoxPlates.Items.Clear();
            comboBoxPlates.Items.Add("Click here to select a plate");
            int ii = 0;

            if (_plateCollection != null)
            {
                foreach (KeyValuePair<string, FileInfoObject> pair in _plateCollection.Table)
                {
                    FileInfoObject fio = pair.Value;
                    ii = comboBoxPlates.Items.Add(fio.Properties["Name"]);
                    _dicPlates.Add(ii, fio);
                }
            }

            if (comboBoxPlates.Items.Count > 0) comboBoxPlates.SelectedIndex = 0;
            _processEvents = true;
        }

        private void panelPlate_MouseDown(object sender, MouseEventArgs e)
        {
            if (!CanSelectSamples) return;

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Only the left button starts a drag.
                _startPoint.X = e.X;
                _startPoint.Y = e.Y;
            }
            else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
            }
        }

        private void panelPlate_MouseMove(object sender, MouseEventArgs e)
        {
            if (!CanSelectSamples) return;

            Sample sample = null;
            Control button = null;

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Each move first invalidates the previous rectangle, so its old outline is erased
                // before the new one is drawn.
                _selection = false;
                if (_rcSelection.Width > 0 && _rcSelection.Height > 0) panelPlate.Invalidate(_rcSelection);
                _endPoint.X = e.X;
                _endPoint.Y = e.Y;
                if (_endPoint != _startPoint)
                {
                    int dx = _endPoint.X - _startPoint.X;
                    int dy = _endPoint.Y - _startPoint.Y;
                    // The selection rectangle starts once the x or y difference from the start
                    // point reaches 10 pixels.
                    if (dx >= 10 || dy >= 10)
                    {
                        _mouseDown = true;
                        _selection = true;
                        _rcSelection = GetSelectionRectangle(_startPoint, _endPoint);
                        // Without buttons the selection follows the rectangle live: wells whose
                        // bounds intersect it are selected and all others deselected. With buttons
                        // this matching happens in MouseUp instead.
                        if (!_useButtons)
                        {
                            for (int ii = 0, nn = _samples.Count; ii < nn; ii++)
                            {
                                sample = _samples[ii];
                                button = (Control)sample.Tag;
                                bool intersects = button.Bounds.IntersectsWith(_rcSelection);

                                if (intersects && !sample.Selected)
                                {
                                    SelectSample(sample, true);
                                    button.Invalidate();
                                }
                                else if (!intersects && sample.Selected)
                                {
                                    SelectSample(sample, false);
                                    button.Invalidate();
                                }
                            }
                        }
                        panelPlate.Invalidate();
                    }
                }
            }
            else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
            }
        }

        private void panelPlate_MouseUp(object sender, MouseEventArgs e)
        {
            if (!CanSelectSamples) return;

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                _mouseDown = false;

                // In selection-only mode SampleClicked sends "0:" with the old selection before
                // the rectangle is applied, and "1:" with the new one afterwards.
                if (SelectionModeOnly && SampleClicked != null) SampleClicked(this, new StringEventArg("0:" + _selected.ToString()));

                if (_useButtons)
                {
                    // With buttons the selection is made to match the rectangle only here, at the
                    // end of the drag.
                    for (int ii = 0, nn = _samples.Count - 1; ii <= nn; ii++)
                    {
                        string label = _samples[ii].Label;
                        Control button = (Control)_samples[ii].Tag;
                        if (button != null)
                        {
                            bool intersects = button.Bounds.IntersectsWith(_rcSelection);
                            bool selected = _samples[ii].Selected;

                            if (!intersects && selected)
                                SelectSample(_samples[ii], false);
                            else if (intersects && !selected)
                                SelectSample(_samples[ii], true);
                        }
                    }
                }

                _startPoint.X = _endPoint.X = -1;
                _endPoint.X = _endPoint.Y = -1;
                _selection = false;
                panelPlate.Invalidate(true);
                if (SelectionModeOnly && SampleClicked != null) SampleClicked(this, new StringEventArg("1:" + _selected.ToString()));
                if (SelectionChanged != null) SelectionChanged(this, null);
                UpdateUI();
            }
            else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
            }
        }

        private void panelPlate_MouseClick(object sender, MouseEventArgs e)
        {
            // _mouseDown is still set when a drag ends, because WinForms raises MouseClick before
            // MouseUp, so a drag does not also act as a click.
            if (!_canSelectSamples || _samples.Count == 0 || _mouseDown) return;

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                Sample sample = SampleFromPoint(e.X, e.Y);
                if (sample == null) return;

                if (SelectionModeOnly && sample.Inserted)
                {
                    // single sample selection process
                    string msg = "1:" + sample.Label;  // 1 to select
                    if (sample.Selected)
                    {
                        SelectSample(sample, false);
                        msg = "0:" + sample.Label;    // 0 to unselect
                    }
                    else
                    {
                        SelectSample(sample, true);
                    }

                    if (SampleClicked != null)
                        SampleClicked(this, new StringEventArg(msg));
                }
                else
                {
                    // With steps selected the click toggles insertion, as in
                    // sampleButton_MouseClick. Without steps it toggles selection: an unselected
                    // well is selected and a selected one deselected, and the following add or
                    // delete returns at once because no step is selected.
                    bool stepSelected = SelectedSteps != null && SelectedSteps.Count > 0;
                    bool insert = stepSelected ? !sample.Inserted : !sample.Selected;


                    if (_selected.Count == 0 || !sample.Selected)
                        SelectSample(sample, true);
                    else if ( ! stepSelected && sample.Selected)
                        SelectSample(sample, false);

                    if (insert)
                        AddSelectedSamples();
                    else
                        DeleteSelectedSamples();
                }
            }
            else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
                contextMenuStrip1.Show((Control)sender, e.Location);
            }

            UpdateUI();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            AddSelectedSamples();
            // AddButtonClicked is raised after the add and redraw, as with the menu item.
            if (AddButtonClicked != null) AddButtonClicked();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedSamples();
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            // Acts on the mode last chosen by UpdateUI, then calls UpdateUI again, so repeated
            // clicks step through the cycle.
            if (_selectionMode == 0)
            {
                SelectAll(false);
                Select(_inserted);
            }
            else if (_selectionMode == 1)
            {
                SelectAll(true);
            }
            else if (_selectionMode == 2)
            {
                SelectAll(false);
            }

            panelPlate.Invalidate(_sampleArea, true);
            UpdateUI();
        }

        private void buttonShowAll_Click(object sender, EventArgs e)
        {
            ShowAllSamples();
        }

        private void buttonSequence_Click(object sender, EventArgs e)
        {
            // Reorders the selected samples with the current pattern and refreshes the toolbar
            // state.
            ApplyTraversalPattern();
            UpdateUI();
        }

        private void buttonSelectTraversalPattern_Click(object sender, EventArgs e)
        {
            // Uses the standard form only; the pattern is stored and applied to the samples only
            // on OK.
            if (_traversalPatternForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SetTraversalPattern(_traversalPatternForm.Sequence);
                ApplyTraversalPattern();
                UpdateUI();
            }
        }

        private void dropDownSelectTraversalPattern_Click(object sender, EventArgs e)
        {
            // Places the dialog at the drop-down's screen x and the plate panel's top, then opens
            // the LE or standard form.
            Point _bottomPoint = this.PointToScreen(new Point(dropDownSelectTraversalPattern.Bounds.Left, dropDownSelectTraversalPattern.Bounds.Bottom));
            _bottomPoint.Y = panelPlate.Location.Y;
            Point plateLocation = this.PointToScreen(panelPlate.Location);
            plateLocation.X = _bottomPoint.X;
            _traversalPatternFormLE.Location = plateLocation;
            _traversalPatternForm.Location = plateLocation;

            DialogResult result = DialogResult.Cancel;
            TraversalPattern temp = _traversalPattern;

            if (_LE_Instrument)
            {
                result = _traversalPatternFormLE.ShowDialog();
                // The form's Sequence becomes the current pattern whatever the dialog result, but
                // the samples are reordered only on OK.
                SetTraversalPattern(_traversalPatternFormLE.Sequence);
            }
            else
            {
                result = _traversalPatternForm.ShowDialog();
                SetTraversalPattern(_traversalPatternForm.Sequence);
            }

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ApplyTraversalPattern();
                UpdateUI();
            }
        }

        void _inserted_ListChanged()
        {
            // The label reads "Step Samples" when exactly one step is selected; UpdateUI later
            // sets it to "Total Samples".
            if (SelectedSteps.Count == 1)
                labelSamples.Text = "Step\nSamples";
            else
                labelSamples.Text = "Samples";
            textBoxSamples.Text = _inserted.Count.ToString();
        }

        /// <summary>
        /// Runs on a pool thread until StopActiveSampleThread clears the flag, ticking about every
        /// 500 ms. The time spent in the tick is subtracted from the sleep, so a 120 ms tick sleeps
        /// 380 ms and a tick of 500 ms or more is not followed by a sleep. The flag is checked once
        /// per tick, so stopping can take up to one tick.
        /// </summary>
        protected void UpdateActiveImage(object stateInfo)
        {
            while (_runUpdateImageThread)
            {
                DateTime t1 = DateTime.Now;
                DateTime t2 = DateTime.Now;
                TimeSpan diff = TimeSpan.MinValue;
                UpdateActiveSampleImage();
                t2 = DateTime.Now;
                diff = t2 - t1;
                int msec = 500 - (int)diff.TotalMilliseconds;

                if (msec > 0) Thread.Sleep(msec);
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void StartActiveSampleThread()
        {
            // Each call queues another loop on the thread pool; all of them end when the flag is
            // cleared.
            _runUpdateImageThread = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateActiveImage));
        }

        public void StopActiveSampleThread()
        {
            // Only clears the flag; the loop ends at its next check, and the active well keeps
            // whatever colour it last had.
            _runUpdateImageThread = false;
        }
    }
}
