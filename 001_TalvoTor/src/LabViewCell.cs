/*
 * Holds the treatment parameters for one cell of a LabView method: position fields, acoustic
 * settings, temperature limits and values named for Z and XY. Each is a plain property over a
 * private field with no checks. Public properties and a parameterless constructor let
 * XmlSerializer read and write a cell. ParentMethod is marked XmlIgnore, so it is not written and
 * stays null after deserialization until code sets it again. The copy constructor duplicates every
 * serialized value but not the parent link.
 */
namespace TalvoTor
{
	using System.Xml.Serialization;
	using Utilities;

    /// <summary>
    /// Description of LabViewCell.
    /// </summary>
    public class LabViewCell : TaldarixInitializer
	{
		/// <summary>
		/// Plain int with no range or format check; any value is stored and serialized as given.
		/// </summary>
		private int indexRRRCCC_;
		/// <summary>
		/// Gets or sets the index RRRCCC.
		/// </summary>
		/// <value>The index RRRCCC.</value>
		public int IndexRRRCCC
		{
			get { return indexRRRCCC_; }
			set { indexRRRCCC_ = value; }
		}

		/// <summary>
		/// Row and Col are strings, so no numeric conversion or bounds check happens on assignment,
		/// and null is accepted and copied as is.
		/// </summary>
		private string row_;
		/// <summary>
		/// Gets or sets the row.
		/// </summary>
		/// <value>The row.</value>
		public string Row
		{
			get { return row_; }
			set { row_ = value; }
		}

		private string col_;
		/// <summary>
		/// Gets or sets the col.
		/// </summary>
		/// <value>The col.</value>
		public string Col
		{
			get { return col_; }
			set { col_ = value; }
		}

		/// <summary>
		/// A raw int with no enumeration behind it in this class, so any integer is accepted.
		/// </summary>
		private int acoustMode_;
		/// <summary>
		/// Gets or sets the acoust mode.
		/// </summary>
		/// <value>The acoust mode.</value>
		public int AcoustMode
		{
			get { return acoustMode_; }
			set { acoustMode_ = value; }
		}

		/// <summary>
		/// The numeric values from here on are doubles stored without validation; this class does
		/// not check, for example, that MinTemp is below MaxTemp.
		/// </summary>
		private double intensity_;
		/// <summary>
		/// Gets or sets the intensity.
		/// </summary>
		/// <value>The intensity.</value>
		public double Intensity
		{
			get { return intensity_; }
			set { intensity_ = value; }
		}

		private double duty_;
		/// <summary>
		/// Gets or sets the duty.
		/// </summary>
		/// <value>The duty.</value>
		public double Duty
		{
			get { return duty_; }
			set { duty_ = value; }
		}

		private double cycles_;
		/// <summary>
		/// Gets or sets the cycles.
		/// </summary>
		/// <value>The cycles.</value>
		public double Cycles
		{
			get { return cycles_; }
			set { cycles_ = value; }
		}

		private double time_;
		/// <summary>
		/// Gets or sets the time.
		/// </summary>
		/// <value>The time.</value>
		public double Time
		{
			get { return time_; }
			set { time_ = value; }
		}

		private double minTemp_;
		/// <summary>
		/// Gets or sets the min temp.
		/// </summary>
		/// <value>The min temp.</value>
		public double MinTemp
		{
			get { return minTemp_; }
			set { minTemp_ = value; }
		}

		private double maxTemp_;
		/// <summary>
		/// Gets or sets the max temp.
		/// </summary>
		/// <value>The max temp.</value>
		public double MaxTemp
		{
			get { return maxTemp_; }
			set { maxTemp_ = value; }
		}

		private double zOffset_;
		/// <summary>
		/// Gets or sets the Z offset.
		/// </summary>
		/// <value>The Z offset.</value>
		public double ZOffset
		{
			get { return zOffset_; }
			set { zOffset_ = value; }
		}

		private double zDAmpl_;
		/// <summary>
		/// Gets or sets the Z ampl.
		/// </summary>
		/// <value>The Z ampl.</value>
		public double ZDAmpl
		{
			get { return zDAmpl_; }
			set { zDAmpl_ = value; }
		}

		private double zDVel_;
		/// <summary>
		/// Gets or sets the Z DVel.
		/// </summary>
		/// <value>The Z DVel.</value>
		public double ZDVel
		{
			get { return zDVel_; }
			set { zDVel_ = value; }
		}

		private double zDDwell_;
		/// <summary>
		/// Gets or sets the Z DDwell.
		/// </summary>
		/// <value>The Z DDwell.</value>
		public double ZDDwell
		{
			get { return zDDwell_; }
			set { zDDwell_ = value; }
		}

		private double xyDDwell_;
		/// <summary>
		/// Gets or sets the XY DDwell.
		/// </summary>
		/// <value>The XY DDwell.</value>
		public double XYDDwell
		{
			get { return xyDDwell_; }
			set { xyDDwell_ = value; }
		}

		private double xyDVel_;
		/// <summary>
		/// Gets or sets the XY DVel.
		/// </summary>
		/// <value>The XY DVel.</value>
		public double XYDVel
		{
			get { return xyDVel_; }
			set { xyDVel_ = value; }
		}

		private double xyDRad_;
		/// <summary>
		/// Gets or sets the XY DRad.
		/// </summary>
		/// <value>The XY DRad.</value>
		public double XYDRad
		{
			get { return xyDRad_; }
			set { xyDRad_ = value; }
		}

		/// <summary>
		/// Link to the owning method, set by the one-argument constructor or the setter.
		/// </summary>
		private LabViewMethod parentMethod_;
		/// <summary>
		/// Gets or sets the parent method.
		/// </summary>
		/// <value>The parent method.</value>
		[XmlIgnoreAttribute]
		public LabViewMethod ParentMethod
		{
			get { return parentMethod_; }
			set { parentMethod_ = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabViewCell"/> class.
		/// </summary>
		public LabViewCell()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabViewCell"/> class.
		/// </summary>
		/// <param name="parent">The parent method.</param>
		public LabViewCell(LabViewMethod parent)
		{
			// Only the parent is set; every parameter keeps its default of zero or null until
			// assigned.
			ParentMethod = parent;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabViewCell"/> class.
		/// </summary>
		/// <param name="src">The source LabViewCell.</param>
		public LabViewCell(ref LabViewCell src)
		{
			// All serialized values are taken from src, which is passed by ref but only read; a
			// null src throws NullReferenceException on this first read, and ParentMethod is not
			// copied, so the new cell has no parent until one is assigned.
			IndexRRRCCC = src.IndexRRRCCC;
			Row = src.Row;
			Col = src.Col;
			AcoustMode = src.AcoustMode;
			Intensity = src.Intensity;
			Duty = src.Duty;
			Cycles = src.Cycles;
			Time = src.Time;
			MinTemp = src.MinTemp;
			MaxTemp = src.MaxTemp;
			ZOffset = src.ZOffset;
			ZDAmpl = src.ZDAmpl;
			ZDVel = src.ZDVel;
			ZDDwell = src.ZDDwell;
			XYDDwell = src.XYDDwell;
			XYDVel = src.XYDVel;
			XYDRad = src.XYDRad;
		}


        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="init">The initialize.</param>
        public object Create(string name, TaldarixInitializer init)
        {
             // Always returns null, whatever name and init are given.
             return null;
        }
    };
}
