/*
 * Shows a motion controller's per-axis settings and named points in a grid, with one column per
 * axis and one row per parameter, and writes edited cells back to the controller. Init builds the
 * fixed parameter rows plus one row per named point, then subscribes to the controller's position
 * updates. UpdateGridView fills every row, while UpdatePosition refreshes only the values that
 * change during motion. Edits pass from CellBeginEdit, which cancels them unless editing is
 * allowed, to CellEndEdit, which records the cell and hands it to GetCellValue. The row order in
 * Init, the fill order in UpdateGridView and the DataGridHeader values used for lookups must all
 * agree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WelriNia
{
    public partial class MotionParameterEditor : UserControl
    {
        #region Private Declaration
        /// <summary>
        /// These flags are static, so every MotionParameterEditor in the process shares them:
        /// setting EditEnabled or EditorActive on one instance changes the behaviour of all of
        /// them.
        /// </summary>
        protected static bool _editAllowed = false;
        protected static bool _editorActive = false;
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MotionParameterEditor()
        {
            // Without a controller there are no point rows, so the grid gets only the 21 fixed
            // rows.
            Init(null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="theController">Motion Controller for scope editor</param>
        public MotionParameterEditor(MotionController theController)
        {
            Init(theController);
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// MotionController Event Handler
        /// </summary>
        /// <param name="sender">Originator which is the MotionController</param>
        /// <param name="coords">Current MotionController Coordinates</param>
        private void _theMotionController_PositionUpdateEvent(object sender, MotionEventArgs coords)
        {
            // Position updates can be raised on a thread other than the one that owns the control,
            // and grid cells may only be touched on the UI thread.
            if (this.InvokeRequired)
            {
                // Re-enters this same handler through Invoke on the UI thread, where
                // InvokeRequired is false and the else branch runs instead.
                PositionUpdateDelegate d = new PositionUpdateDelegate(_theMotionController_PositionUpdateEvent);
                this.Invoke(d, new object[] { sender, coords });
            }
            else if (_editorActive)
                UpdateGridView();
        }        
        #endregion


        #region Protected Declarations
        private System.Windows.Forms.DataGridViewTextBoxColumn Axis1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Axis2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Axis3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Axis4;
        /// <summary>
        /// Source of every displayed value and the target of every edit; it is null when the
        /// parameterless constructor is used.
        /// </summary>
        protected MotionController _theMotionController = null;
        /// <summary>
        /// Row and column of the last cell that was clicked or finished editing. The value -1 means
        /// no cell yet, and the range checks in the key and edit handlers reject it.
        /// </summary>
        protected int _currentRow = -1;
        protected int _currentCol = -1;
        /// <summary>
        /// Number of point rows, counted once in Init; GetCellValue uses it to bound the point-row
        /// range, so later changes to PointList are not reflected in it.
        /// </summary>
        protected int _numMotionPoints = 0;
        private DataGridView motionParameterView;
        #endregion


        #region Protected Methods
        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="theMotionController"></param>
        protected void Init(MotionController theMotionController)
        {
            // The designer method must run first, because it creates motionParameterView and its
            // four axis columns, which everything below uses.
            InitializeComponent();

            motionParameterView.ReadOnly = false;
            motionParameterView.ScrollBars = ScrollBars.Both;
            motionParameterView.AutoSize = false;

            int row = 0;
            if (theMotionController != null && theMotionController.PointList != null)
                _numMotionPoints = theMotionController.PointList.Count;

            // Twenty parameter rows plus the "Locations" label row make 21 fixed rows, followed by
            // one row per point; for example, a controller with 4 points gives 25 rows.
            motionParameterView.Rows.Add(21 + _numMotionPoints);
            motionParameterView.Rows[row++].HeaderCell.Value = "Motor Type";
            motionParameterView.Rows[row++].HeaderCell.Value = "Motor Enabled";
            motionParameterView.Rows[row++].HeaderCell.Value = "Axis Homed";
            motionParameterView.Rows[row++].HeaderCell.Value = "Forward Limit Switch";
            motionParameterView.Rows[row++].HeaderCell.Value = "Reverse Limit Switch";
            motionParameterView.Rows[row++].HeaderCell.Value = "Encoder";
            motionParameterView.Rows[row++].HeaderCell.Value = "Position";
            motionParameterView.Rows[row++].HeaderCell.Value = "Position Command";
            motionParameterView.Rows[row++].HeaderCell.Value = "Velocity";
            motionParameterView.Rows[row++].HeaderCell.Value = "Velocity Command";
            motionParameterView.Rows[row++].HeaderCell.Value = "Acceleration";
            motionParameterView.Rows[row++].HeaderCell.Value = "Deceleration";
            motionParameterView.Rows[row++].HeaderCell.Value = "Torque Limit";
            motionParameterView.Rows[row++].HeaderCell.Value = "Reverse Software Limit";
            motionParameterView.Rows[row++].HeaderCell.Value = "Forward Software Limit";
            motionParameterView.Rows[row++].HeaderCell.Value = "mm Per Rev";
            motionParameterView.Rows[row++].HeaderCell.Value = "Steps Per mm";
            motionParameterView.Rows[row++].HeaderCell.Value = "Micro Steps Per Step";
            motionParameterView.Rows[row++].HeaderCell.Value = "Steps Per Rev";
            motionParameterView.Rows[row++].HeaderCell.Value = "Encoder Counts Per Rev";
            motionParameterView.Rows[row++].HeaderCell.Value = "Locations";

            // Point rows are labelled in the PointList.Keys enumeration order, and UpdateGridView
            // and GetCellValue rely on that same order to match a row to its point.
            if (theMotionController != null && theMotionController.PointList != null)
            {
                foreach (string name in theMotionController.PointList.Keys)
                {
                    motionParameterView.Rows[row++].HeaderCell.Value = name;
                }
            }
            
            this.Size = new System.Drawing.Size(motionParameterView.PreferredSize.Width, motionParameterView.PreferredSize.Height);

            motionParameterView.EnableHeadersVisualStyles = true;
            motionParameterView.ScrollBars = ScrollBars.Both;
            motionParameterView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            motionParameterView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            // Sized again because the autosize modes set just above change how wide the columns
            // and row headers want to be.
            this.Size = new System.Drawing.Size(motionParameterView.PreferredSize.Width, motionParameterView.PreferredSize.Height);

            for (int col = 0; col < 4; col++)
            {
                motionParameterView.Columns[col].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                // Rows 0 to 4 hold the type, enabled, homed and limit-switch values as text, so
                // typing and the "N4" four-decimal format start at row 5, the Encoder row, and run
                // through all point rows.
                for (int i = 5; i < motionParameterView.Rows.Count; i++)
                {
                    motionParameterView[col, i].ValueType = typeof(Double);
                    motionParameterView.Rows[i].DefaultCellStyle.Format = "N4";
                }
            }
            
            // Makes the grid one row taller than its rows; for example, 25 rows at 22 pixels each
            // give 26 * 22 = 572 pixels. AutoScroll then lets the control scroll when this is
            // larger than its own size.
            motionParameterView.Height = (motionParameterView.Rows.Count + 1) * motionParameterView.Rows[0].Height;
            this.AutoScroll = true;

            UpdateGridView();

            // The subscription made here lasts for the life of the controller and is not removed
            // in the code shown.
            _theMotionController = theMotionController;
            if (_theMotionController != null)
                _theMotionController.PositionUpdateEvent += _theMotionController_PositionUpdateEvent;
        }
        
        /// <summary>
        /// Update the grid
        /// </summary>
        public void UpdateGridView()
        {
            if (_theMotionController == null)
                return;
            
            // A grid with no rows or columns is left unchanged.
            if (motionParameterView.RowCount <= 0 || motionParameterView.ColumnCount <= 0)
            {
            }
            else
            {
                try
                {
                    // Loops once per controller axis while the grid has four columns. Any index
                    // outside the grid or the controller arrays throws, and the catch below logs
                    // the error; cells already written before the exception keep their new values.
                    for (int col = 0; col < _theMotionController.Axes.Length; col++)
                    {
                        int row = 0;
                        motionParameterView[col, row++].Value = _theMotionController.MotorType[col].ToString();
                        motionParameterView[col, row++].Value = _theMotionController.MotorEnabled[col].ToString();
                        motionParameterView[col, row++].Value = _theMotionController.Homed[col].ToString();
                        motionParameterView[col, row++].Value = _theMotionController.ForwardLimitSwitch[col].ToString();
                        motionParameterView[col, row++].Value = _theMotionController.ReverseLimitSwitch[col].ToString();
                        // The row labelled "Encoder" shows PositionFeedback, and GetCellValue
                        // writes that row back to the same array.
                        motionParameterView[col, row++].Value = _theMotionController.PositionFeedback[col];
                        motionParameterView[col, row++].Value = _theMotionController.Position[col];
                        motionParameterView[col, row++].Value = _theMotionController.PositionCommand[col];
                        motionParameterView[col, row++].Value = _theMotionController.Velocity[col];
                        motionParameterView[col, row++].Value = _theMotionController.VelocityCommand[col];
                        motionParameterView[col, row++].Value = _theMotionController.Acceleration[col];
                        motionParameterView[col, row++].Value = _theMotionController.Deceleration[col];
                        motionParameterView[col, row++].Value = _theMotionController.TorqueLimit[col];
                        motionParameterView[col, row++].Value = _theMotionController.ReverseSoftLimit[col];
                        motionParameterView[col, row++].Value = _theMotionController.ForwardSoftLimit[col];
                        motionParameterView[col, row++].Value = _theMotionController.MMPerRev[col];
                        motionParameterView[col, row++].Value = _theMotionController.StepsPerMM[col];
                        motionParameterView[col, row++].Value = _theMotionController.MicroStepsPerStep[col];
                        motionParameterView[col, row++].Value = _theMotionController.StepsPerRev[col];
                        motionParameterView[col, row++].Value = _theMotionController.EncoderCountsPerRev[col];
                        // Skips the "Locations" label row, so the first point's value lands on the
                        // row directly below it.
                        row++;

                        foreach (string name in _theMotionController.PointList.Keys)
                        {
                            // The points named "Autoload Position" and "Center Position" are shown
                            // with a yellow background. Every other point row is reset to the
                            // window colour, so a highlight never carries over to another row on a
                            // later refresh.
                            if (name.CompareTo("Autoload Position") == 0 || name.CompareTo("Center Position") == 0)
                                motionParameterView[col, row].Style.BackColor = Color.Yellow;
                            else
                                motionParameterView[col, row].Style.BackColor = System.Drawing.SystemColors.Window;
                            
                            MotionPoint point = _theMotionController.PointList[name];
                            // Takes this axis's coordinate from the point, using the column index
                            // as the axis index.
                            motionParameterView[col, row].Value = point[col];
                            row++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _theMotionController.Logger.LogError("Exception " + ex.Message + " setting up Motion Parameter Editor");
                }
            }
        }

        /// <summary>
        /// Update only position ralted items
        /// </summary>
        public void UpdatePosition()
        {
            if (_theMotionController == null)
                return;

            for (int col = 0; col < _theMotionController.Axes.Length; col++)
            {
                // Rows are addressed through DataGridHeader rather than by counting, so each enum
                // value must equal the row index that Init gives that label.
                motionParameterView[col, (int)DataGridHeader.ForwardLimitSwitch].Value = _theMotionController.ForwardLimitSwitch[col].ToString();
                motionParameterView[col, (int)DataGridHeader.ReverseLimitSwitch].Value = _theMotionController.ReverseLimitSwitch[col].ToString();
                motionParameterView[col, (int)DataGridHeader.PositionFeedback].Value = _theMotionController.PositionFeedback[col];
                motionParameterView[col, (int)DataGridHeader.Position].Value = _theMotionController.Position[col];
                motionParameterView[col, (int)DataGridHeader.PositionCommand].Value = _theMotionController.PositionCommand[col];
                motionParameterView[col, (int)DataGridHeader.Velocity].Value = _theMotionController.Velocity[col];
            }

            // Processes pending window messages so the new values repaint before this method
            // returns, even when it is called from a long-running loop on the UI thread.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// The Motion Controller
        /// </summary>
        public MotionController MotionController
        {
            get
            {
                return _theMotionController;
            }
            set
            {
                // Only replaces the reference: the point rows built in Init and the event
                // subscription made there stay as they were.
                _theMotionController = value;
            }
        }

        public bool EditEnabled
        {
            get
            {
                // Reports false while the grid does not exist; otherwise it returns the shared
                // static flag.
                if (motionParameterView == null)
                    return false;
                else
                    return _editAllowed;

            }
            set
            {
                _editAllowed = value;
            }
        }

        /// <summary>
        /// Gates the automatic refresh in the position-update handler; because it is static, this
        /// affects every editor instance.
        /// </summary>
        public bool EditorActive
        {
            get
            {
                return _editorActive;
            }
            set
            {
                _editorActive = value;
            }
        }
        #endregion



        private void motionParameterView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Records the clicked cell so that the Enter-key handlers know which cell to commit.
            _currentCol = e.ColumnIndex;
            _currentRow = e.RowIndex;
        }

        /// <summary>
        /// Get cell value for processing while editing
        /// </summary>
        /// <param name="row">The cell row</param>
        /// <param name="col">the cell columns</param>
        protected void GetCellValue(int row, int col)
        {
            // Returns with no change to the controller when editing is off, even if the grid cell
            // already holds a new value.
            if (!_editAllowed)
                return;

            switch (row)
            {
                case (int)DataGridHeader.MotorType:
                    {
                        // A direct cast, unlike the other cases, so it succeeds only when the cell
                        // already holds a MotorTypeEnum value.
                        _theMotionController.MotorType[col] = (MotorTypeEnum)motionParameterView[col, row].Value;
                    }
                    break;
                case (int)DataGridHeader.MotorEnabled:
                    {
                        // Convert.ToBoolean accepts a bool or text such as "True" or "false". A
                        // null cell gives false, and other text throws FormatException to the
                        // caller.
                        _theMotionController.MotorEnabled[col] = Convert.ToBoolean(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.Homed:
                    {
                        _theMotionController.Homed[col] = Convert.ToBoolean(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.ForwardLimitSwitch:
                    {
                        _theMotionController.ForwardLimitSwitch[col] = Convert.ToBoolean(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.ReverseLimitSwitch:
                    {
                        _theMotionController.ReverseLimitSwitch[col] = Convert.ToBoolean(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.PositionFeedback:
                    {
                        _theMotionController.PositionFeedback[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.Position:
                    {
                        _theMotionController.Position[col] =  Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.PositionCommand:
                    {
                        _theMotionController.PositionCommand[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.Velocity:
                    {
                        _theMotionController.Velocity[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.VelocityCommand:
                    {
                        _theMotionController.VelocityCommand[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.Acceleration:
                    {
                        _theMotionController.Acceleration[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.Deceleration:
                    {
                        _theMotionController.Deceleration[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.TorqueLimit:
                    {
                        _theMotionController.TorqueLimit[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.ReverseSoftLimit:
                    {
                        _theMotionController.ReverseSoftLimit[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.ForwardSoftLimit:
                    {
                        _theMotionController.ForwardSoftLimit[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.MMPerRev:
                    {
                        _theMotionController.MMPerRev[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.StepsPerMM:
                    {
                        _theMotionController.StepsPerMM[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.MicroStepsPerStep:
                    {
                        _theMotionController.MicroStepsPerStep[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.StepsPerRev:
                    {
                        _theMotionController.StepsPerRev[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                case (int)DataGridHeader.EncoderCountsPerRev:
                    {
                        _theMotionController.EncoderCountsPerRev[col] = Convert.ToDouble(motionParameterView[col, row].Value);
                    }
                    break;
                default:
                    {
                        // Any row below the fixed parameter rows is treated as a point row. For
                        // example, with 4 points, the rows from DataGridHeader.MotionPoint to
                        // DataGridHeader.MotionPoint + 3 are accepted, and rows outside that range
                        // are ignored.
                        if (_numMotionPoints > 0 && row < (int)DataGridHeader.MotionPoint + _numMotionPoints)
                        {
                            int index = row - (int)DataGridHeader.MotionPoint;
                            int i = 0;
                            // Dictionary keys cannot be indexed by position, so this walks the
                            // keys in the same order Init used to label the rows, stopping at the
                            // index-th one.
                            foreach (string name in _theMotionController.PointList.Keys)
                            {
                                if (i == index)
                                {
                                    // Writes only this axis's coordinate of the matching point and
                                    // returns, so the remaining keys are not visited.
                                    _theMotionController.PointList[name][col] = Convert.ToDouble(motionParameterView[col, row].Value);
                                    return;
                                }
                                i++;
                            }
                        }
                    }                    
                    break;
            }
        }
        
        private void motionParameterView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Acts only on a newline character; every other key is ignored.
            if (e.KeyChar != '\n')
                return;
            // Rejects the -1 starting values and any position beyond the grid before anything is
            // written to the controller.
            if (_currentRow < 0 || _currentRow >= motionParameterView.RowCount)
                return;
            if (_currentCol < 0 || _currentCol >= motionParameterView.ColumnCount)
                return;
           
            if (!_editAllowed)
                return;

            GetCellValue(_currentRow, _currentCol);
        }

        /// <summary>
        /// Same logic as motionParameterView_KeyPress: commits the last recorded cell when a
        /// newline is typed, the cell is within the grid and editing is allowed.
        /// </summary>
        private void copyOfmotionParameterView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\n')
                return;
            if (_currentRow < 0 || _currentRow >= motionParameterView.RowCount)
                return;
            if (_currentCol < 0 || _currentCol >= motionParameterView.ColumnCount)
                return;

            if (!_editAllowed)
                return;

            GetCellValue(_currentRow, _currentCol);                                 
        }

        /// <summary>
        /// Cancelling here keeps the cell out of edit mode entirely, so when editing is off no
        /// typed value ever reaches CellEndEdit.
        /// </summary>
        private void motionParameterView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // disallow editing        
            if (!_editAllowed)
                e.Cancel = true;        
        }

        private void motionParameterView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // grab current cell info for use with return event handling
            _currentCol = e.ColumnIndex;
            // The cell is stored in the shared fields before the checks below, so the Enter-key
            // handlers see this cell even if the edit is then not committed.
            _currentRow = e.RowIndex;
            string s = e.ToString();

             // CellEndEdit can report indexes outside the grid, which are rejected here before
             // GetCellValue indexes the grid with them.
             if (_currentRow < 0 || _currentRow >= motionParameterView.RowCount)
                return;
            if (_currentCol < 0 || _currentCol >= motionParameterView.ColumnCount)
                return;

            // Checked again here because editing can be switched off on any instance while a cell
            // is already being edited.
            if (!_editAllowed)
                return; 
            
            // Commits the edited value to the controller as soon as the cell leaves edit mode,
            // with no separate save step.
            GetCellValue(_currentRow, _currentCol);
                    
        }
    }
}
