/*
 * Loads microplate layouts from two file formats, keeps their well-grid geometry, turns well
 * labels into motion targets, and writes plates back out. CreateFromFile chooses the reader by
 * file extension. Legacy LabView XML is parsed through the shared static XmlDocument and
 * XmlSerializer, and ExtractObjectSpecificData reads its named values. A .plt file is deserialized
 * straight into a PlateDefinition and copied in through InitFrom. Both routes fill the same
 * private geometry fields, which Offset, ToWell and ToRowColumn read. Saving writes either the
 * LabView data or the PlateDefinition, depending on which one the plate holds.
 */
using BitFactory.Logging;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Utilities;
using System.Windows.Forms;
using WelriNia;

namespace TalvoTor
{
    public class Plate : LabView
    {
        #region constructors

        /// <summary>
        /// default xml file deserializer initializer
        /// </summary>
        static XmlSerializer _xmlSerializer = null;

        /// <summary>
        /// default xml document initializer
        /// </summary>
        static System.Xml.XmlDocument _xmlDocument = null;

        /// <summary>
        /// default constructor
        /// </summary>
        public Plate()
        {
            // A plate built this way holds no LabView data, so Save will take the PlateDefinition
            // route.
            LVData = null;
            IsLoaded = false;
            Text = "";
            FormattedText = "";
        }

        public Plate(LVDataRootType lvData) : base(lvData)
        {
            ;
        }

        public Plate(string fileName)
        {
            // An empty name leaves every field at its default instead of failing.
            if (fileName == null || fileName.Length == 0)
            {
            }
            else
            {
                string plateFilePath = fileName;

                //Check if no path is provided with filename
                if (string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
                {
                    // A bare name such as "std" becomes "<PlateFilesFolder>\std.plate", because
                    // the "plate" type is added only when the name has no extension.
                    plateFilePath = Plate.MakePath(fileName, "plate", null);                    
                }
                // If the file cannot be read, CreateFromFile returns null and CopyFrom ignores it,
                // so the new plate stays empty instead of throwing.
                CopyFrom(Plate.CreateFromFile(plateFilePath));
            }
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="orig"></param>
        public Plate(Plate orig)
        {
            CopyFrom(orig);
        }

        #endregion
   
        #region instance data

        /// <summary>
        /// These geometry fields are filled either by ExtractObjectSpecificData for LabView files
        /// or by InitFrom for PlateDefinition files. CopyFrom copies every one of them.
        /// </summary>
        private string _version;
        private int _rows;
        private int _cols;
        private double _x_min;
        private double _x_max;
        private double _x_spacing;
        private double _y_min;
        private double _y_max;
        private double _y_spacing;
        private double _z_dith_max;
        private double _vz_dith_max;
        private double _r_dith_max;
        private double _vr_dith_max;
        private double _z_offset;
        private double _z_prime_offset;

        /// <summary>
        /// Created here and only ever replaced by a non-null value, so Definition never returns
        /// null.
        /// </summary>
        private PlateDefinition _plateDefinition = new PlateDefinition();

        public string Name { get; set; }
        public string Folder { get; set; }
        public string FileType { get; set; }
        public DateTime LastUsedOn { get; set; }

        public string Version
        {
            get
            {
                return _version;
            }
        }

        public int Rows
        {
            get
            {
                return _rows;
            }
        }

        /// <summary>
        /// Offset and ToWell check bounds through this property, so an override also changes which
        /// columns they accept.
        /// </summary>
        public virtual int Columns
        {
            get
            {
                return _cols;
            }
        }

        public double Xmin
        {
            get
            {
                return _x_min;
            }
        }

        public double Xmax
        {
            get
            {
                return _x_max;
            }
        }

        public double Xspacing
        {
            get
            {
                return _x_spacing;
            }
        }

        public double Ymin
        {
            get
            {
                return _y_min;
            }
        }

        public double Ymax
        {
            get
            {
                return _y_max;
            }
        }

        public double Yspacing
        {
            get
            {
                return _y_spacing;
            }
        }

        public double Zdithmax
        {
            get
            {
                return _z_dith_max;
            }
        }

        public double VZdithmax
        {
            get
            {
                return _vz_dith_max;
            }
        }

        public double Rdithmax
        {
            get
            {
                return _r_dith_max;
            }
        }

        public double VRdithmax
        {
            get
            {
                return _vr_dith_max;
            }
        }

        public double Zoffset
        {
            get
            {
                return _z_offset;
            }
        }

        public double ZPoffset
        {
            get
            {
                return _z_prime_offset;
            }
        }
        
        #endregion

        [XmlElement("Definition")]
        public PlateDefinition Definition
        {
            get
            {
                return _plateDefinition;
            }
            set
            {
                // Null resets the existing definition in place rather than storing null.
                if (value != null)
                {
                    _plateDefinition = value;
                }
                else
                    _plateDefinition.Reset();
                    
            }
        }


        /// <summary>
        /// deep copy from orig
        /// </summary>
        /// <param name="orig"></param>
        protected void CopyFrom(Plate orig)
        {
            if (orig == null)
            {
                ;
            }
            else
            {
                // Identity and geometry are copied field by field. The definition is then
                // refreshed from orig into this plate's own PlateDefinition object instead of
                // taking over orig's.
                Name = orig.Name;;
                FileType = orig.FileType;
                Folder = orig.Folder;
                LastUsedOn = orig.LastUsedOn;

                _version = orig._version; ;
                _rows = orig._rows; ;
                _cols = orig._cols; ;
                _x_min = orig._x_min; ;
                _x_max = orig._x_max; ;
                _x_spacing = orig._x_spacing; ;
                _y_min = orig._y_min; ;
                _y_max = orig._y_max; ;
                _y_spacing = orig._y_spacing; ;
                _z_dith_max = orig._z_dith_max; ;
                _vz_dith_max = orig._vz_dith_max; ;
                _r_dith_max = orig._r_dith_max; ;
                _vr_dith_max = orig._vr_dith_max; ;
                _z_offset = orig._z_offset; ;
                _z_prime_offset = orig._z_prime_offset;

                _plateDefinition.InitFrom(orig.Definition);
            }
        }

        public void InitFrom(PlateDefinition pd)
        {
            // X spacing comes from RowPitch and Y spacing from ColumnPitch here. The LabView path
            // instead derives both spacings from the min/max span.
            _plateDefinition.InitFrom(pd);

            _version = pd.Version;
            _rows = (int)pd.Rows;
            _cols = (int)pd.Columns;
            _x_min = (double)pd.Xmin;
            _x_max = (double)pd.Xmax;
            _x_spacing = (double)pd.RowPitch;
            _y_min = (double)pd.Ymin;
            _y_max = (double)pd.Ymax;
            _y_spacing = (double)pd.ColumnPitch;
            _z_dith_max = (double)pd.DitherMaximumZDistance;
            _vz_dith_max = (double)pd.DitherMaximumZVelocity;
            _r_dith_max = (double)pd.DitherMaximumXYDistance;
            _vr_dith_max = (double)pd.DitherMaximumXYVelocity;
            _z_offset = (double)pd.PlateZOffset;
            _z_prime_offset = (double)pd.TransducerZOffset;
            

            // Label objects are created on demand so that Format, Show and Reverse can always be
            // assigned below.
            if (this.RowLabels == null)
                this.RowLabels = new LabViewLabel();

            if (pd.UseLettersToLabelRows)
                this.RowLabels.Format = "alpha";
            else
                this.RowLabels.Format = "number";

            if (this.ColLabels == null)
                this.ColLabels = new LabViewLabel();

            if (pd.UseLettersToLabelColumns)
                this.ColLabels.Format = "alpha";
            else
                this.ColLabels.Format = "number";

            this.RowLabels.Show = pd.ShowRowLabels;
            this.ColLabels.Show = pd.ShowColumnLabels;
            this.RowLabels.Reverse = pd.ReverseRowLabels;
            this.ColLabels.Reverse = pd.ReverseColumnLabels;
        }

        /// <summary>
        /// Rows step along X downward from Xmax and columns step along Y downward from Ymax. For
        /// example, with Xmax 99, Xspacing 9 and row 2, X = 99 - 18 = 81. Slot 2 is the plate Z
        /// offset and slot 3 is ZPoffset. Out-of-range indexes throw, and the point is named
        /// "&lt;Name&gt;_&lt;row&gt;_&lt;column&gt;".
        /// </summary>
        public virtual MotionPoint Offset(int row, int column)
        {
            double[] m = new double[4];
            if (row < 0 || row >= this.Rows)
                throw new Exception("Row " + row + " is out of range for plate " + this.Name);
            if (column < 0 || column >= this.Columns)
                throw new Exception("Column " + column + " is out of range for plate " + this.Name);

            m[0] = this.Xmax - row * this.Xspacing;
            m[1] = this.Ymax - column * this.Yspacing;
            m[2] = this.Zoffset;
            m[3] = this.ZPoffset;
            MotionPoint mp = new MotionPoint(this.Name + "_" + row + "_" + column, m, PositionFeedbackUnits.MILLIMETERS, MotionType.STATIC);
            return mp;
        }

        public MotionPoint Offset(string locationLabel)
        {
            int row, col;
            // ToRowColumn clamps to the plate, so unlike Offset(int, int), a label past the edge
            // gives the nearest edge well instead of throwing.
            ToRowColumn(locationLabel, out row, out col);

            return Offset(row, col);
        }

        /// <summary>
        /// return the name of a file from a full path file name that includes folder and extension
        /// </summary>
        public static string GetNameFromPath(string fullPath)
        {
            // The name is cut at the first dot after the last backslash. For example,
            // "C:\p\std.96.plate" gives "std".
            string name = fullPath;

            int index = name.LastIndexOf(Path.DirectorySeparatorChar);
            if (index >= 0)
                name = name.Substring(index + 1);

            index = name.IndexOf(".");
            if (index >= 0)
                name = name.Substring(0, index);

            return name;
        }

        public static string GetExtensionFromPath(string fullPath)
        {
            string ext = fullPath;

            int index = ext.LastIndexOf('.');
            // With no dot, or with a dot as the last character, the whole input is returned
            // unchanged. For example, "a.plt" gives "plt" and "abc" gives "abc".
            if (index >= 0 && (index + 1) < ext.Length)
                ext = ext.Substring(index + 1);

            return ext;
        }

        public static string GetFolderFromPath(string fullPath)
        {
            string path = fullPath;

            // The plate root folder is stripped first, so "<PlateFilesFolder>\grp\p1.plate"
            // becomes "grp\p1.plate" and then "grp". A file directly in the root gives "".
            path = path.Replace(SystemSettings.Only.PlateFilesFolder + Path.DirectorySeparatorChar, "");
            
            // now we have folder\name
            int index = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (index >= 0)
                path = path.Substring(0, index);
            else
                path = "";
            
            return path;
        }

        public static string GetPath(string fullPath)
        {
            string path = fullPath;

            // Everything before the last backslash is returned, or "" if there is none.
            int index = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (index >= 0)
                path = path.Substring(0, index);
            else
                path = "";

            return path;
        }

    

        public static string MakePath(string plateName, string type, string folder)
        {
            // A blank name gives "", not a path to the bare folder.
            if (plateName == null || plateName.Trim().Length == 0)
                return "";

            string infile = SystemSettings.Only.PlateFilesFolder + Path.DirectorySeparatorChar;

            if (folder != null && folder.Trim().Length > 0)
                infile = infile + folder + Path.DirectorySeparatorChar;

            infile = infile + plateName;

            // Path.GetExtension decides whether the name already carries an extension. For
            // example, "p1.plt" keeps ".plt" even if type is "plate".
            if (string.IsNullOrEmpty(Path.GetExtension(infile)))
            {
                if (type != null && type.Trim().Length > 0)
                    infile = infile + "." + type;
            }

            return infile;
        }

        private void Init()
        {
            _version = "";
            // The default grid is 12 rows by 8 columns.
            _rows = 12;     // default is 96-well microplate
            _cols = 8;
            _x_min = 0.0;
            _x_max = 0.0;
            _y_min = 0.0;
            _y_max = 0.0;
            _z_dith_max = 0.0;
            _vz_dith_max = 0.0;
            _r_dith_max = 0.0;
            _vr_dith_max = 0.0;
            _z_offset = 0.0;
            _z_prime_offset = 0.0;
            Name = "";
            Folder = "";
            FileType = "";
            LastUsedOn = DateTime.MinValue;            

            // The definition is reset in place, which keeps the same object that Definition hands
            // out.
            _plateDefinition.Reset();
        }
        
        public override void ExtractObjectSpecificData()
        {
           _version = ExtractStringValue("Version");
           _rows = ExtractIntegerValue("Rows");
           _cols = ExtractIntegerValue("Columns");
           _x_min = ExtractDoubleValue("Xmin");
           _x_max = ExtractDoubleValue("Xmax");
           _y_min = ExtractDoubleValue("Ymin");
           _y_max = ExtractDoubleValue("Ymax");
           _z_dith_max = ExtractDoubleValue("Zdithmax");
           _vz_dith_max = ExtractDoubleValue("VZdithmax");
           _r_dith_max = ExtractDoubleValue("Rdithmax");
           _vr_dith_max = ExtractDoubleValue("VRdithmax");
           _z_offset = ExtractDoubleValue("Zoffset");
           // Each spacing is the span divided by the number of gaps. For example, Xmin 0, Xmax 99
           // and 12 rows give (99 - 0) / 11 = 9. A single row or column gets 0 instead of a
           // division by zero.
           _z_prime_offset = ExtractDoubleValue("Z'offset");

           if (_rows > 1)
           {
               _x_spacing = (_x_max - _x_min) / (_rows - 1);
           }
           else
           {
               _x_spacing = 0.0;
           }

           if (_cols > 1)
           {
               _y_spacing = (_y_max - _y_min) / (_cols - 1);
           }
           else
           {
               _y_spacing = 0.0;
           }
        }

        public bool Load(string filename)
        {
            // IsLoaded becomes true only after the root element is "LVData" and deserialization
            // returns data. If the file cannot be opened, the FileStream exception leaves Load.
            IsLoaded = false;

            if (string.IsNullOrEmpty(filename))
                return false;

            LVData = null;

            using (FileStream fs = new System.IO.FileStream(filename, FileMode.Open))
            using (XmlReader reader = new System.Xml.XmlTextReader(fs) { XmlResolver = null })
            {
                reader.MoveToContent();
                if (reader.Name == "LVData")
                {
                    // This uses the shared static serializer that the XmlSerializer property
                    // creates lazily.
                    LVData = (TalvoTor.LVDataRootType)XmlSerializer.Deserialize(reader);
                    if (LVData != null)
                    {
                        ExtractLabViewData();

                        IsLoaded = true;
                    }
                }
            }
            return IsLoaded;
        }

        public bool Save(string filename)
        {
            bool ok = false;

            // A plate without LabView data, for example one read from a .plt file, is saved as its
            // PlateDefinition through WriteToFile.
            if (LVData == null)
            {
                // using XmlDefinition
                ok = WriteToFile (filename);
            }
            else
            {
                // The empty-name check applies only to the LabView branch.
                if (filename == string.Empty)
                    return false;

                try
                {
                    string path = Path.GetDirectoryName(filename);
                    // The target folder is created if it does not exist. Any failure is shown in a
                    // message box and Save returns false.
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                    using (TextWriter writer = new StreamWriter(filename))
                    {
                        XmlSerializer.Serialize(writer, this.LVData);
                        writer.Close();
                        ok = true;
                    }
                }
                catch (System.Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
            return ok;
        }

        public static Plate CreateFromFile(FileInfo info)
        {
            if (info == null)
                return null;

            // A fresh FileInfo is made so Exists reflects the file as it is now.
            FileInfo file = new FileInfo(info.FullName);
            try
            {
                if (file.Exists)
                {
                    string folder = Plate.GetFolderFromPath(file.FullName);
                    string platename = Plate.GetNameFromPath(info.FullName);
                    string ext = Plate.GetExtensionFromPath(file.FullName);

                    // Any extension containing "plate" takes the legacy LabView route. Only an
                    // exact, case-insensitive "plt" takes the PlateDefinition route. Any other
                    // extension returns null.
                    if (ext.ToLower().IndexOf("plate") >= 0)
                    {
                        // just in case plate is being edited
                        if (XmlDocument == null)
                            XmlDocument = new XmlDocument();

                        XmlDocument.XmlResolver = null;
                        // The shared document is reloaded on every call, so it only ever holds the
                        // most recently read plate. Text and FormattedText are taken from it
                        // before returning.
                        XmlDocument.Load(file.FullName);

                        // The raw XML passes through FixLabViewXml before deserialization.
                        using (XmlReader reader = XmlReader.Create(new StringReader(LabView.FixLabViewXml(XmlDocument.InnerXml))))
                        {
                            reader.MoveToContent();
                            if (reader.Name == "LVData")
                            {
                                if (XmlSerializer == null)
                                    XmlSerializer = new XmlSerializer(typeof(TalvoTor.LVDataRootType));

                                LVDataRootType lvData = (TalvoTor.LVDataRootType)XmlSerializer.Deserialize(reader);
                                if (lvData != null)
                                {
                                    Plate plate = new Plate(lvData);
                                    // The plate is returned only if IsLoaded was set while it was
                                    // built from lvData. Otherwise the method falls through to
                                    // null.
                                    if (plate != null && plate.IsLoaded)
                                    {
                                        // The name drops the extension, so "std.plate" gives
                                        // "std".
                                        plate.Name = file.Name.Replace(file.Extension, "");
                                        plate.FileType = file.Extension;
                                        plate.Folder = SystemSettings.GetDataPathFolder(info, "plate");

                                        plate.Text = XmlDocument.InnerXml;
                                        plate.FormattedText = Global.GetFormattedText(XmlDocument);
                                        plate.FileInfo = file;
                                        // The definition is filled from the loaded geometry, which
                                        // lets a legacy plate later be saved in the newer format.
                                        plate.Definition.InitFrom(plate);
                                        return plate;
                                    }
                                }
                            }
                        }
                    }
                    else if (ext.ToLower().CompareTo("plt") == 0)
                    {
                        // new xml file
                        Type t = Type.GetType("TalvoTor.PlateDefinition");

                        // The definition is deserialized directly from the file by type, and
                        // InitFrom then copies its values into the geometry fields.
                        PlateDefinition definition = (PlateDefinition)XmlUtils.DeserializeFromFile(t, file.FullName);
                        if (definition != null)
                        {
                            Plate plate = new Plate();
                            plate.Name = file.Name.Replace(file.Extension, "");
                            plate.FileType = file.Extension;
                            plate.Folder = SystemSettings.GetDataPathFolder(file, "plate");
                            plate.FileInfo = file;
                            plate.InitFrom(definition);
                            return plate;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Any read or parse error is logged and the method returns null rather than
                // throwing.
                string msg = string.Format("Failed to read plate data from file {0}: {1}", info.FullName, e.Message);
                Global.Logger.LogError(msg);
            }

            return null;
        }

        public static Plate CreateFromFile(string fullPath)
        {
            // An empty name, or one that Global.IsValidFilename rejects, returns null before any
            // file access.
            if (string.IsNullOrEmpty(fullPath) || Global.IsValidFilename(fullPath) == false)
                return null;

            return Plate.CreateFromFile(new FileInfo (fullPath));

        }


        public static Plate CreateFromFile(string name, string folder)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            string fullPath = SystemSettings.Only.PlateFilesFolder + Path.DirectorySeparatorChar;

            if (string.IsNullOrEmpty(folder) == false)
                fullPath = fullPath + folder + Path.DirectorySeparatorChar;

            // PLATE_FILE_EXTENSION is always appended, so name must be given without an extension.
            fullPath = fullPath + name + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION;
            return Plate.CreateFromFile(fullPath);
        }

        public string ToWell(int row, int column)
        {
            if (row < 0 || row >= this.Rows)
            {
                throw new Exception("Row " + row + " is out of range for plate");
            }

            if (column < 0 || column >= this.Columns)
            {
                throw new Exception("Column " + column + " is out of range for plate");
            }

            // The column becomes a letter and the row a 1-based number. For example, row 9, column
            // 1 gives "b10". ToRowColumn reverses this.
            return Convert.ToString((char)('a' + column)) + Convert.ToString(row + 1);
        }

        public void ToRowColumn(string well, out int row, out int column)
        {
            // The longest accepted label is one letter plus the digits of Rows. For example, 12
            // rows allow 3 characters, so "b10" passes and "b100" does not.
            int maxChars = 1 + Rows.ToString().Length;

            if (well.Length < 2 || well.Length > maxChars)
            {
                // A label that is too short or too long maps to the first well (0, 0).
                row = 0;
                column = 0;
            }
            else
            {
                char[] cr = well.ToLower().ToCharArray();
                // The first character, lowercased, gives the column: "B3" gives column 1. A letter
                // outside the plate is clamped to the first or last column.
                int c = (int)(cr[0] - 'a');
                if (c < 0 || c >=this.Columns)
                {
                    if (c < 0)
                        c = 0;
                    if (c >= Columns)
                        c = Columns - 1;
                }
                column = c;

                // The digits after the letter give the 1-based row, so "b3" gives row 2. A value
                // outside the plate is clamped to the edge. A non-numeric tail makes
                // Convert.ToInt32 throw.
                row = Convert.ToInt32(well.Substring(1)) - 1;
                if (row < 0 || row >= this.Rows)
                {
                    if (row >= Rows)
                        row = Rows - 1;
                    if (row < 0)
                        row = 0;
                }
            }
        }

        public bool WriteToFile (string filepath)
        {            
            string msg = string.Empty;

            try
            {
                // verify folder exists
                string path = Path.GetDirectoryName(filepath);
                // The folder is created first, because serializing into a missing directory would
                // fail.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                
                XmlUtils.SerializeToFile(_plateDefinition, filepath);
            }
            catch(Exception e)
            {
                msg = string.Format("Failed to write plate object to file {0}: {1}", filepath, e.Message);
                Global.Logger.LogError(msg);
            }

            // Success means no exception was caught. Failures are logged, not thrown.
            return msg == string.Empty;
        }

        public bool WriteToFile()
        {
            string msg = string.Empty;
            string filepath = string.Empty;

            try
            {
                // The file is written back to where it was read from, as recorded in FileInfo.
                filepath = this.FileInfo.FullName;

                // verify folder exists
                string path = Path.GetDirectoryName(filepath);
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                XmlUtils.SerializeToFile(_plateDefinition, filepath);
            }
            catch (Exception e)
            {
                msg = string.Format("Failed to write plate object to file {0}: {1}", filepath, e.Message);
                Global.Logger.LogError(msg);
            }

            return msg == string.Empty;
        }

        /// <summary>
        /// creates an unused plate name based off of "Untitled" with a number appended that won't over write existing file
        /// </summary>
        public static string CreateNewPlateName()
        {
            string plateName = "Untitled";

            string folder = SystemSettings.Only.PlateFilesFolder;

            if (Directory.Exists(folder))
            {
                DirectoryInfo di = new DirectoryInfo(folder);
                // Untitled1, Untitled2 and so on are tried in order under the root plate folder,
                // and the first name whose file does not exist is returned. If the folder is
                // missing, or all numbers are taken, plain "Untitled" comes back.
                FileInfo[] files = di.GetFiles("*" + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION);
                    for (int i = 1; i <= 100000; i++)
                    {
                        string filename = plateName;
                        if (i > 0)
                            filename += i.ToString();

                        string fullPath = folder + Path.DirectorySeparatorChar + filename + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION;

                        if (!File.Exists(fullPath))
                            return plateName + i.ToString();
                    }
            }
            return plateName;
        }

        #region Xml 

        /// <summary>
        /// default xml file deserializer
        /// </summary>
        public static XmlSerializer XmlSerializer 
        {
            get
            {
                // The serializer is created on first use and shared by every Plate. Assigning null
                // makes the next read create a new one.
                if (_xmlSerializer == null)
                    _xmlSerializer = new XmlSerializer(typeof(TalvoTor.LVDataRootType));

                return _xmlSerializer;
            }
            set
            {
                _xmlSerializer = value;
            }
        }

        /// <summary>
        /// default xml method/plate document
        /// </summary>
        public static XmlDocument XmlDocument 
        {
            get
            {
                // The document is also created lazily and shared. CreateFromFile overwrites its
                // contents on each legacy load.
                if (_xmlDocument == null)
                    _xmlDocument = new XmlDocument();

                return _xmlDocument;
            }
            set
            {
                _xmlDocument = value;
            }
        }


        #endregion        
    }
}
