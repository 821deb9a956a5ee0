/*
 * Holds a plate layout and its limits in two parallel sets of members: lowercase double fields
 * whose defaults Init writes, and decimal, label and audit properties whose defaults come from
 * their initializers. Either constructor runs Init. Reset rebuilds the defaults by copying a fresh
 * instance over this one. The two InitFrom overloads overwrite members from another definition or
 * from a Plate read from a legacy file. The Plate overload writes only properties, so the
 * lowercase fields keep whatever they held before.
 */
using System;

namespace TalvoTor
{
    public class PlateDefinition
    {
        public string Name;
        public string PartNumber;

        /// <summary>
        /// These are kept separately from Rows and Columns, and nothing here keeps the two pairs
        /// equal, so code that reads one pair will not see changes made to the other.
        /// </summary>
        public int rows;
        public int columns;
        public double xTopOffset;
        public double yTopOffset;
        public double xBottomOffset;
        public double yBottomOffset;
        public double zOffset;
        public double xSpacing;
        public double ySpacing;

        public double maxPeakIncidentPower;
        public double maxAverageIncidentPower;



        /// <summary>
        /// Property initializers run during construction before Init, so a new instance starts with
        /// these values, for example an 8 by 12 grid with a pitch of 9 in both directions.
        /// </summary>
        public string Version { get; set; } = "";
        public int Rows { get; set; } = 8;
        public int Columns { get; set; } = 12;
        public decimal Xmin { get; set; }
        public decimal Xmax { get; set; }
        public decimal Ymin { get; set; }
        public decimal Ymax { get; set; }
        public decimal RowPitch { get; set; } = 9M;
        public decimal ColumnPitch { get; set; } = 9M;
        public decimal DitherMaximumXYDistance { get; set; }
        public decimal DitherMaximumZDistance { get; set; }
        public decimal DitherMaximumXYVelocity { get; set; }
        public decimal DitherMaximumZVelocity { get; set; }
        public decimal MaxPIP { get; set; } = 500M;
        public decimal MaxAIP { get; set; } = 250M;
        public decimal PlateZOffset { get; set; } = -4M;
        public decimal TransducerZOffset { get; set; }
        public bool UseLettersToLabelRows { get; set; } = true;
        public bool UseLettersToLabelColumns { get; set; }
        public bool ShowRowLabels { get; set; } = true;
        public bool ShowColumnLabels { get; set; } = true;
        public bool ReverseRowLabels { get; set; }
        public bool ReverseColumnLabels { get; set; }
        public string CreatedBy { get; set; } = "";
        public DateTime CreatedOn { get; set; }
        public string EditedBy { get; set; } = "";
        public DateTime EditedOn { get; set; }
        public bool IsFactoryCreated { get; set; }

        public void Reset()
        {
            // Passing the current Name means the fresh instance, and so this one after the copy,
            // keeps its name. Every other member, including the audit data and IsFactoryCreated,
            // goes back to its default, and CreatedOn and EditedOn become default DateTime values.
            InitFrom(new PlateDefinition(Name));
        }

        public void InitFrom(PlateDefinition pd)
        {
            // Each field and property is copied one by one, so a member added to the class must
            // also be added here, or Reset and copies will keep its old value.
            Name = pd.Name; PartNumber = pd.PartNumber;
            rows = pd.rows; columns = pd.columns;
            xTopOffset = pd.xTopOffset; yTopOffset = pd.yTopOffset; xBottomOffset = pd.xBottomOffset; yBottomOffset = pd.yBottomOffset;
            zOffset = pd.zOffset; xSpacing = pd.xSpacing; ySpacing = pd.ySpacing;
            maxPeakIncidentPower = pd.maxPeakIncidentPower; maxAverageIncidentPower = pd.maxAverageIncidentPower;
            Version = pd.Version; Rows = pd.Rows; Columns = pd.Columns;
            Xmin = pd.Xmin; Xmax = pd.Xmax; Ymin = pd.Ymin; Ymax = pd.Ymax;
            RowPitch = pd.RowPitch; ColumnPitch = pd.ColumnPitch;
            DitherMaximumXYDistance = pd.DitherMaximumXYDistance; DitherMaximumZDistance = pd.DitherMaximumZDistance;
            DitherMaximumXYVelocity = pd.DitherMaximumXYVelocity; DitherMaximumZVelocity = pd.DitherMaximumZVelocity;
            MaxPIP = pd.MaxPIP; MaxAIP = pd.MaxAIP;
            PlateZOffset = pd.PlateZOffset; TransducerZOffset = pd.TransducerZOffset;
            UseLettersToLabelRows = pd.UseLettersToLabelRows; UseLettersToLabelColumns = pd.UseLettersToLabelColumns;
            ShowRowLabels = pd.ShowRowLabels; ShowColumnLabels = pd.ShowColumnLabels;
            ReverseRowLabels = pd.ReverseRowLabels; ReverseColumnLabels = pd.ReverseColumnLabels;
            CreatedBy = pd.CreatedBy; CreatedOn = pd.CreatedOn; EditedBy = pd.EditedBy; EditedOn = pd.EditedOn;
            IsFactoryCreated = pd.IsFactoryCreated;
        }

        /// <summary>
        /// Takes the geometry and labels of a plate read from a legacy LabView file.
        /// </summary>
        public void InitFrom(Plate plate)
        {
            Name = plate.Name;
            Version = plate.Version; Rows = plate.Rows; Columns = plate.Columns;
            // Plate values are cast to decimal, with Xspacing feeding RowPitch and Yspacing
            // feeding ColumnPitch. PartNumber, MaxPIP, MaxAIP, the audit properties and the
            // lowercase fields are not set here and keep their current values.
            Xmin = (decimal)plate.Xmin; Xmax = (decimal)plate.Xmax; Ymin = (decimal)plate.Ymin; Ymax = (decimal)plate.Ymax;
            RowPitch = (decimal)plate.Xspacing; ColumnPitch = (decimal)plate.Yspacing;
            DitherMaximumZDistance = (decimal)plate.Zdithmax; DitherMaximumZVelocity = (decimal)plate.VZdithmax;
            DitherMaximumXYDistance = (decimal)plate.Rdithmax; DitherMaximumXYVelocity = (decimal)plate.VRdithmax;
            PlateZOffset = (decimal)plate.Zoffset; TransducerZOffset = (decimal)plate.ZPoffset;
            if (plate.RowLabels != null)
            {
                // Any format other than the exact string "number", including null, selects
                // letters. When RowLabels is null, the three row label properties keep their
                // current values.
                UseLettersToLabelRows = plate.RowLabels.Format != "number";
                ShowRowLabels = plate.RowLabels.Show;
                ReverseRowLabels = plate.RowLabels.Reverse;
            }
            if (plate.ColLabels != null)
            {
                UseLettersToLabelColumns = plate.ColLabels.Format != "number";
                ShowColumnLabels = plate.ColLabels.Show;
                ReverseColumnLabels = plate.ColLabels.Reverse;
            }
        }

        public PlateDefinition()
        {
            Init("Default");
        }
        public PlateDefinition(string name)
        {
            Init(name);
        }
        internal int Init(string name)
        {
            // A null name leaves Name unchanged, which on a new instance means null. The method
            // returns 0 on every call.
            if (name != null) Name = name;
            PartNumber = "unknown";
            rows = 8;
            columns = 12;
            xTopOffset = 49.5;
            yTopOffset = 31.5;
            xBottomOffset = 49.5;
            yBottomOffset = 31.5;
            zOffset = -4.0;
            xSpacing = 9.0; // column width in x direction
            ySpacing = 9.0; // row spacing
            maxPeakIncidentPower = 500.0;
            maxAverageIncidentPower = 250.0;
            return 0;
        }

    }
}
