/*
 * Edits one sample-processing step in place: each control takes its starting value from the step
 * given to the constructor, and each change event writes straight back to that step, so there is
 * no separate save or cancel. Init fills the lists and sets every control, and because
 * InitializeComponent has already wired the handlers, those assignments fire them and rewrite the
 * step with the same values. Choosing a plate rebuilds one-based row and column lists from the
 * plate's size. Row and column choices become zero-based indices in the four fields, then well
 * names through the plate's ToWell. The processing mode decides whether the grid choices are
 * enabled at all.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Utilities;

namespace TalvoTor
{
    /// <summary>
    /// A user's control that permits the user to define a sample processing step.  In this case the 
    /// step will consist of one or more wells in a plate being processed by the talvotor.
    /// </summary>
    public partial class SampleProcessingEditor : UserControl
    {

        /******* declarations ******/
        private int _rowStrt = 0;
        /// <summary>
        /// These row and column fields hold zero-based indices while the combos show them
        /// one-based, so combo text "3" is stored as 2; the start and stop update methods share
        /// them and keep the last value when a combo's text is empty.
        /// </summary>
        private int _rowStop = 0;
        private int _colStrt = 0;
        private int _colStop = 0;
        /// <summary>
        /// The step being edited; every handler reads or writes it, so it must be set before Init
        /// runs and before any control event can fire.
        /// </summary>
        private SampleProcessingStep _parent;

        /******* functions *********/
        public SampleProcessingEditor()
        {
            InitializeComponent();
            Init();
        }

        public SampleProcessingEditor(SampleProcessingStep parent)
        {
            InitializeComponent();
            // Assigned before Init, because Init and the handlers its assignments trigger all
            // dereference the step.
            _parent = parent;
            Init();
        }

        /// <summary>
        /// Initializes all the UI controls.
        /// </summary>
        private void Init()
        {
            // Collect a list of MTPs.
            plateSelection.Items.Clear();
            foreach (string file in _parent.PlateList.Table.Keys)
            {
                // The file name without folder is listed, and that same string becomes the
                // step's PlateName when chosen.
                plateSelection.Items.Add(Path.GetFileName(file));
            }
            // With no usable saved plate the first listed plate is chosen, which fires
            // plateSelection_SelectedIndexChanged and records that plate's name in the step; with
            // no plates the list is disabled.
            if (string.IsNullOrEmpty(_parent.PlateName) || _parent.PlateInUse == null)
            {
                if (plateSelection.Items.Count > 0)
                    plateSelection.SelectedIndex = 0;
                else
                {
                    plateSelection.Text = "No plates is available";
                    plateSelection.Enabled = false;
                }
            }
            else
            {
                plateSelection.SelectedItem = _parent.PlateName;
            }

            // Initialize the processing mode.
            EnumeratedComboBox<ProcessingMode>.EnumeratorToComboBox<ProcessingMode>(processingMode);
            EnumeratedComboBox<ProcessingMode>.SetSelection(processingMode, _parent.ProcessingPattern.ToString());

            // Initialize the traversal mode.
            EnumeratedComboBox<TraversalMode>.EnumeratorToComboBox<TraversalMode>(traversalMode);
            EnumeratedComboBox<TraversalMode>.SetSelection(traversalMode, _parent.TraversalPattern.ToString());
            // For the Prime transducer the traversal choice is hidden and disabled, but the value
            // selected just above stays in the step.
            if (_parent.TransducerType == TransducerTypeEnum.Prime)
            {
                traversalMode.Enabled = false;
                traversalMode.Hide(); // Hide the traversal mode for the prime since it doesn't support it.
            }
            else
            {
                traversalMode.Enabled = true;
                traversalMode.Show();
            }

            // Initialize row/columns.
            if (_parent.PlateInUse != null)
            {
                // Runs after the plate selection above, so these indices replace whatever the
                // combo handlers left in the fields while the plate lists were being filled.
                _parent.PlateInUse.ToRowColumn(_parent.FirstWell, out _rowStrt, out _colStrt);
                _parent.PlateInUse.ToRowColumn(_parent.LastWell, out _rowStop, out _colStop);
            }

            // Each assignment fires the matching ValueChanged handler, which writes the value back
            // to the step; the setter throws if the stored value lies outside the control's
            // Minimum to Maximum range.
            xDitherOffset.Value = Convert.ToDecimal(_parent.DitherXOffset);
            yDitherOffset.Value = Convert.ToDecimal(_parent.DitherYOffset);
            xyDwellTime.Value = Convert.ToDecimal(_parent.DitherXYDwell);
            xyDitherSpeed.Value = Convert.ToDecimal(_parent.DitherXYSpeed);
            zDitherOffset.Value = Convert.ToDecimal(_parent.DitherZOffset);
            zDwellTime.Value = Convert.ToDecimal(_parent.DitherZDwell);
            zDitherSpeed.Value = Convert.ToDecimal(_parent.DitherZSpeed);

            // Take note z doesn't support nominal value.
            for (int dummy = -10; dummy <= 10; dummy++)
            {
                // The list holds the whole numbers -10 through 10 as ints, so an item's index is
                // its value plus 10.
                zOffsetSelect.Items.Add(dummy);
            }
            if (_parent.ZOffset != 0)
            {
                // A whole offset selects its item, e.g. 3.0 gives index 13 and 13 - 10 equals 3.0;
                // a fractional one such as 2.5 converts to 2, fails the check, and is written into
                // the edit box as text instead.
                int selection = Convert.ToInt32(_parent.ZOffset) + 10;
                if (Convert.ToDouble(selection - 10) == _parent.ZOffset)
                {
                    zOffsetSelect.SelectedIndex = selection;
                }
                else
                {
                    zOffsetSelect.SelectedText = _parent.ZOffset.ToString();
                }
            }
            else
                zOffsetSelect.SelectedIndex = 10;
        }

        private void plateSelection_SelectedIndexChanged(object sender, EventArgs e)
        {


            // Any exception, for example from the plate lookups, is shown in a message box and
            // ends the handler at that point, so the row and column lists can be left partly
            // filled.
            try
            {

                //if the selected text is "No Plates Found", exit
                if (plateSelection.Text == "No Plates Found")
                {
                    // Each grid list is reduced to a single disabled "1", and selecting it fires
                    // the start or stop update, pointing the fields at the first row and column.
                    strtRow.Enabled = false;
                    strtRow.Items.Clear();
                    strtRow.Items.Add("1");
                    strtRow.SelectedIndex = 0;

                    strtColumn.Enabled = false;
                    strtColumn.Items.Clear();
                    strtColumn.Items.Add("1");
                    strtColumn.SelectedIndex = 0;

                    stopRow.Enabled = false;
                    stopRow.Items.Clear();
                    stopRow.Items.Add("1");
                    stopRow.SelectedIndex = 0;

                    stopColumn.Enabled = false;
                    stopColumn.Items.Clear();
                    stopColumn.Items.Add("1");
                    stopColumn.SelectedIndex = 0;
                    return;
                }

                _parent.PlateName = plateSelection.SelectedItem.ToString();

                //fill up the drop down lists in the grid view
                strtRow.Items.Clear();
                stopRow.Items.Clear();
                // Rows and columns are listed one-based, e.g. a plate with 8 rows gives "1" to
                // "8", so an item's index is always its text minus one.
                for (int row = 1; row <= _parent.PlateInUse.Rows; row++)
                {
                    strtRow.Items.Add(row.ToString());
                    stopRow.Items.Add(row.ToString());
                }

                strtColumn.Items.Clear();
                stopColumn.Items.Clear();
                for (int col = 1; col <= _parent.PlateInUse.Columns; col++)
                {
                    strtColumn.Items.Add(col.ToString());
                    stopColumn.Items.Add(col.ToString());
                }

                // Get the start row and column data
                if (!string.IsNullOrEmpty(_parent.FirstWell))
                {
                    int dummy1, dummy2;
                    // Both saved indices are read into locals before either combo is set, because
                    // setting strtRow.Text fires UpdateStartRowColumn, which rewrites FirstWell
                    // with the old column until strtColumn is set too.
                    _parent.PlateInUse.ToRowColumn(_parent.FirstWell, out dummy1, out dummy2);
                    // ToRowColumn's indices are treated as zero-based, so one is added to match
                    // the list text.
                    dummy1++;
                    dummy2++;

                    strtRow.Text = dummy1.ToString();
                    strtColumn.Text = dummy2.ToString();

                }
                else
                {
                    strtRow.Text = "";
                    strtColumn.Text = "";

                    // With no saved well the first column and row are chosen, which through the
                    // update method stores the first well as FirstWell.
                    strtColumn.SelectedIndex = 0;
                    strtRow.SelectedIndex = 0;
                }

                //Enable the drop down list for start row/col
                strtRow.Enabled = true;
                strtColumn.Enabled = true;

                // Get the stop row and column data
                if (!string.IsNullOrEmpty(_parent.LastWell))
                {
                    int dummy1, dummy2;
                    // Read before either stop combo is set, for the same reason as the start well,
                    // with UpdateStopRowColumn and LastWell.
                    _parent.PlateInUse.ToRowColumn(_parent.LastWell, out dummy1, out dummy2);
                    dummy1++;
                    dummy2++;

                    stopRow.Text = dummy1.ToString();
                    stopColumn.Text = dummy2.ToString();

                }
                else
                {
                    stopRow.Text = "";
                    stopColumn.Text = "";

                    stopColumn.SelectedIndex = 0;
                    stopRow.SelectedIndex = 0;
                }

                //Enable the drop down list for stop row/col
                stopRow.Enabled = true;
                stopColumn.Enabled = true;

            }
            catch (Exception except)
            {
                MessageBox.Show("Error " + except.Message);
            }
        }
        #region grid view ui
        // Enable/disable the selections
        private void EnableGridMode(bool onOff)
        {
            // Random processing turns off every grid choice including traversal; turning them back
            // on also enables traversalMode, which for the Prime stays hidden.
            traversalMode.Enabled = onOff;
            strtRow.Enabled = onOff;
            stopRow.Enabled = onOff;

            strtColumn.Enabled = onOff;
            stopColumn.Enabled = onOff;
        }
        private void processingMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _parent.ProcessingPattern = (ProcessingMode)EnumeratedComboBox<ProcessingMode>.ComboBoxToEnumerator<ProcessingMode>(processingMode);
            // The saved start and stop wells are kept in either mode; only whether they can be
            // changed differs.
            if (_parent.ProcessingPattern == ProcessingMode.RandomProcessing)
            {
                EnableGridMode(false);
            }
            else
            {
                EnableGridMode(true);
            }
        }

        private void traversalMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _parent.TraversalPattern = (TraversalMode)EnumeratedComboBox<TraversalMode>.ComboBoxToEnumerator<TraversalMode>(traversalMode);
        }
        private void UpdateSampleProcessingRowColumn()
        {

            if (strtRow.Text != "")
            {
                _rowStrt = Convert.ToInt32(strtRow.Text) - 1;
            }
            if (stopRow.Text != "")
            {
                _rowStop = Convert.ToInt32(stopRow.Text) - 1;
            }
            if (strtColumn.Text != "")
            {
                _colStrt = Convert.ToInt32(strtColumn.Text) - 1;
            }
            if (stopColumn.Text != "")
            {
                _colStop = Convert.ToInt32(stopColumn.Text) - 1;
            }

            if (_colStop < _colStrt && _rowStop <= _rowStrt)
            {
                _colStop = _colStrt;
                stopColumn.SelectedIndex = _colStop;
            }

            if (_parent.PlateInUse != null)
            {
                startWell.Text = _parent.PlateInUse.ToWell(_rowStrt, _colStrt);
                stopWell.Text = _parent.PlateInUse.ToWell(_rowStop, _colStop);

                _parent.FirstWell = startWell.Text;
                _parent.LastWell = stopWell.Text;
            }
        }
        private void UpdateStartRowColumn()
        {
            // Empty text, as just after a list is cleared, keeps the previous index instead of
            // failing the conversion.
            if (strtRow.Text != "")
            {
                _rowStrt = Convert.ToInt32(strtRow.Text) - 1;
            }
            if (strtColumn.Text != "")
            {
                _colStrt = Convert.ToInt32(strtColumn.Text) - 1;
            }

            // Without a plate the indices are still updated, but no well name is produced or
            // stored.
            if (_parent.PlateInUse != null)
            {
                startWell.Text = _parent.PlateInUse.ToWell(_rowStrt, _colStrt);
                _parent.FirstWell = startWell.Text;
            }
        }
        private void UpdateStopRowColumn()
        {
            if (stopRow.Text != "")
            {
                _rowStop = Convert.ToInt32(stopRow.Text) - 1;
            }
            if (stopColumn.Text != "")
            {
                _colStop = Convert.ToInt32(stopColumn.Text) - 1;
            }

            // A stop well before the start well on the same or an earlier row gets its column
            // raised to the start column, and only the column moves; e.g. start row 3 column 6
            // with stop row 3 column 2 becomes stop column 6. Setting SelectedIndex re-enters this
            // method, which then finds no conflict and stores LastWell. Changing the start well
            // never re-runs this check.
            if (_colStop < _colStrt && _rowStop <= _rowStrt)
            {
                _colStop = _colStrt;
                stopColumn.SelectedIndex = _colStop;
            }

            if (_parent.PlateInUse != null)
            {
                stopWell.Text = _parent.PlateInUse.ToWell(_rowStop, _colStop);
                _parent.LastWell = stopWell.Text;
            }
        }

        private void strtRow_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStartRowColumn();
        }

        private void strtColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStartRowColumn();
        }

        private void stopRow_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStopRowColumn();
        }

        private void stopColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStopRowColumn();
        }
        #endregion
        private void zOffsetSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items are boxed ints converted to double; this fires only when an item is chosen
            // from the list.
            _parent.ZOffset = Convert.ToDouble(zOffsetSelect.SelectedItem);
        }

        private void zOffsetSelect_TextUpdate(object sender, EventArgs e)
        {
            double val;
            if (!string.IsNullOrEmpty(zOffsetSelect.Text))
            {
                // Typed text that does not parse under the current culture, such as a lone "-"
                // while typing "-2.5", leaves the step's ZOffset unchanged.
                if (Double.TryParse(zOffsetSelect.Text, out val))
                    _parent.ZOffset = val;
            }}

        private void zDitherOffset_ValueChanged(object sender, EventArgs e)
        {
            // NumericUpDown values are decimal and the step keeps doubles, so each of these
            // handlers converts on every change, including the changes Init makes.
            _parent.DitherZOffset = Convert.ToDouble(zDitherOffset.Value);
        }

        private void zDwellTime_ValueChanged(object sender, EventArgs e)
        {
            _parent.DitherZDwell = Convert.ToDouble(zDwellTime.Value);
        }

        private void xDitherOffset_ValueChanged(object sender, EventArgs e)
        {
            _parent.DitherXOffset = Convert.ToDouble(xDitherOffset.Value);
        }

        private void yDitherOffset_ValueChanged(object sender, EventArgs e)
        {
            _parent.DitherYOffset = Convert.ToDouble(yDitherOffset.Value);
        }

        private void xyDitherDwell_ValueChanged(object sender, EventArgs e)
        {
            _parent.DitherXYDwell = Convert.ToDouble(xyDwellTime.Value);
        }

        private void ditherXYSpeed_ValueChanged(object sender, EventArgs e)
        {
            // xyDitherSpeed reaches DitherXYSpeed only through this handler, whose name differs
            // from the control's.
            _parent.DitherXYSpeed = Convert.ToDouble(xyDitherSpeed.Value);
        }

        private void zDitherSpeed_ValueChanged(object sender, EventArgs e)
        {
            _parent.DitherZSpeed = Convert.ToDouble(zDitherSpeed.Value);
        }



    }
}
