/*
 * Holds one plate sample: its label, grid row and column, and two sets of bit flags, one for
 * treatment progress and one for selection. Label, Row, Column and the treatment Status are
 * written as XML attributes, while selection flags, Tag and the run steps are kept in memory only.
 * The boolean properties read and write single bits through SetStatus and SetSelectionStatus, so
 * several states can be true at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TalvoTor
{
    public class Sample
    {
        #region Constructors

        public Sample()
        {
            Reset();
        }

        public Sample(string label)
        {
            Reset();
            Label = label;
        }

        public Sample(Sample src)
        {
            // Unlike the other constructors, this one does not call Reset; it takes every value
            // from src, so a null src leaves the defaults of the fields.
            CopyProperties(src);
        }
        #endregion

        #region PROPERTIES
        // Property names must not change or previously saved files will not deserialize.
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Row")]
        public int Row { get; set; }

        [XmlAttribute("Column")]
        public int Column { get; set; }

        [XmlAttribute("Status")]
        public SampleTreatmentStatus Status { get; set; }

        /// <summary>
        /// Selection flags are not serialized, so a loaded sample always starts unselected and not
        /// inserted.
        /// </summary>
        [XmlIgnore]
        public SampleSelectionStatus SelectionStatus { get; set; }

        private DataGridViewRow _gridRow = null;


        [XmlIgnore]
        public bool Treated
        {
            // Each flag property tests one bit, so a sample can be both Treated and Completed at
            // the same time.
            get { return (Status & SampleTreatmentStatus.Treated) == SampleTreatmentStatus.Treated; }
            set { SetStatus(SampleTreatmentStatus.Treated, value); }
        }

        [XmlIgnore]
        public bool Active
        {
            get { return (Status & SampleTreatmentStatus.Active) == SampleTreatmentStatus.Active; }
            set { SetStatus(SampleTreatmentStatus.Active, value); }
        }

        [XmlIgnore]
        public bool Paused
        {
            get { return (Status & SampleTreatmentStatus.Paused) == SampleTreatmentStatus.Paused; }
            set { SetStatus(SampleTreatmentStatus.Paused, value); }
        }

        [XmlIgnore]
        public bool Aborted
        {
            get { return (Status & SampleTreatmentStatus.Aborted) == SampleTreatmentStatus.Aborted; }
            set { SetStatus(SampleTreatmentStatus.Aborted, value); }
        }

        [XmlIgnore]
        public bool Completed
        {
            get { return (Status & SampleTreatmentStatus.Completed) == SampleTreatmentStatus.Completed; }
            set { SetStatus(SampleTreatmentStatus.Completed, value); }
        }

        [XmlIgnore]
        public bool Selected
        {
            get { return (SelectionStatus & SampleSelectionStatus.Selected) == SampleSelectionStatus.Selected; }
            set { SetSelectionStatus(SampleSelectionStatus.Selected, value); }
        }

        [XmlIgnore]
        public bool Inserted
        {
            get { return (SelectionStatus & SampleSelectionStatus.Inserted) == SampleSelectionStatus.Inserted; }
            set { SetSelectionStatus(SampleSelectionStatus.Inserted, value); }
        }

        [XmlIgnore]
        public Object Tag { get; set; } = null;


        // This is not being serialized
        private RunStepList _steps = null;

        [XmlIgnore]
        public RunStepList Steps
        {
            get { return _steps; }
            set { _steps = value; }
        }
        #endregion


        #region METHODS
        public void SetStatus( SampleTreatmentStatus mask, bool set )
        {
            // Sets or clears only the bits in mask: with Status Treated|Active, SetStatus(Active,
            // false) leaves Treated.
            if ( set)
                    Status |= mask;
            else
                    Status = Status & ~mask;
        }
        public void ResetStatus( )
        {
                Status = SampleTreatmentStatus.None;
        }
        public void SetSelectionStatus( SampleSelectionStatus mask, bool set )
        {
            if ( set)
                    SelectionStatus |= mask;
            else
                    SelectionStatus &= ~mask;
        }
        public void ResetSelectionStatus( )
        {
                SelectionStatus = SampleSelectionStatus.None;
        }

        /// <summary>
        /// Gets/sets the sample's location as row and column
        /// </summary>
        [XmlIgnore]
        public Point Location
        {
            get 
            {
                // X carries the row and Y the column, so Row 2, Column 5 gives Point(2, 5).
                return new Point(Row, Column);
            }
            set
            {
                Row = value.X;
                Column = value.Y;
            }

        }

        public void CopyProperties(Sample src)
        {
            // A null source is ignored and leaves this sample unchanged.
            if (src == null) return;

            // Copies flag by flag through the boolean properties, so only these named bits move
            // across; Tag, Steps and the grid row are not copied.
            Completed = src.Completed;
            Aborted = src.Aborted;
            Treated = src.Treated;
            Active = src.Active;
            Paused = src.Paused;
            Selected = src.Selected;
            Inserted = src.Inserted;

            Label = src.Label;
            Row = src.Row;
            Column = src.Column;
        }

        public void Reset()
        {
            Completed = false;
            Aborted = false;
            Treated = false;
            Active = false;
            Paused = false;

            Selected = false;
            Inserted = false;

            Label = "";

            // Row and Column of -1 mark a sample with no place on the plate.
            Row = -1;
            Column = -1;
        }

        /// <summary>
        /// Override so ListView and other controls can use it
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Label;
        }
        #endregion
    }
}
