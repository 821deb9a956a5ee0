/*********************************************************************/
/* labview method (labview-specific)                                 */
/*********************************************************************/
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Xml.Serialization;


namespace TalvoTor
{
    /// <summary>
    /// Loads a method file into this LabView base, then turns the base's sorted cell dictionaries
    /// into LabViewCell objects held in _cells, which Cells exposes as an array.
    /// </summary>
    public class LabViewMethod : LabView
    {
        // PUBLIC DATA: name, path, and full name that includes path and name

        string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        string _filefolder;
        public string FileFolder
        {
            get { return _filefolder; }
            set { _filefolder = value; }
        }
        string _fullname;
        public string FullName
        {
            get { return _fullname; }
            set { _fullname = value; }
        }

        // PROTECTED DATA
        protected System.Collections.Generic.List<LabViewCell> _cells =
            new System.Collections.Generic.List<LabViewCell>();

        // PUBLIC METHODS
	    public LabViewMethod() : base() { }

        /// <summary>
        /// CreateFromFile builds instances through this constructor, then checks IsLoaded before it
        /// fills in Text, FormattedText and the name fields.
        /// </summary>
        public LabViewMethod(LVDataRootType lvData) : base(lvData) { }

        // create file from existing file info
        public LabViewMethod(FileInfo info)
        {
            // Loading builds a separate instance, and its state is then copied into this one by
            // CopyFrom.
            this.CopyFrom(CreateFromFile(info));
        }

        // create file from path
        public LabViewMethod(string filename)
        {
            this.CopyFrom(CreateFromFile(filename));
        }

        // translate from one to this
        protected void CopyFrom(LabViewMethod src)
        {
            this.Name = src.Name;
            this.FileFolder = src.FileFolder;
            this.FullName = src.FullName;

            // Content is copied only from a loaded source; otherwise this object gets just the
            // name and path values. _cells is a reference assignment, so both instances share one
            // list.
            if (src.IsLoaded)
            {
                this.Text = src.Text;
                this.FormattedText = src.FormattedText;
                this.LVData = src.LVData;
                this._cells = src._cells;
                this.IsLoaded = true;
            }
        }

        // create existing method file from file
        public static LabViewMethod CreateFromFile(FileInfo info)
        {
            // Returns null for null input, a missing file, a root element other than LVData, or a
            // null deserialization result.
            if (null == info)
                return null;

            LabViewMethod plate = null;
            try
            {
                // get fully qualified path
                if (info.Exists)
                {
                    // The folder and bare name both come from the full path through helper
                    // methods.
                    string folder = Plate.GetFolderFromPath(info.FullName);
                    string name = XmlMethod.GetNameFromPath(info.FullName);

                    // load the xml file
                    Plate.XmlDocument.XmlResolver = null;
                    // The document held by Plate is reused, and the Text and FormattedText taken
                    // below are read from it after this load.
                    Plate.XmlDocument.Load(info.FullName);

                    // create an XmlTextReader to use when deserializing it
                    using (XmlReader reader = XmlReader.Create(
                        new StringReader(
                            LabView.FixLabViewXml(Plate.XmlDocument.InnerXml))))
                    {
                        // check and make sure it is a labview file
                        reader.MoveToContent();
                        // MoveToContent skips the declaration and whitespace, so this compares the
                        // root element's name.
                        if (reader.Name == "LVData")
                        {
                            // deserialize from xml to create an instance
                            LVDataRootType lvdata = (LVDataRootType)Plate.XmlSerializer.Deserialize(reader);
                            // If the new instance is not IsLoaded, nothing returns here and the
                            // final return hands back a plate that has names and paths but no
                            // Text.
                            if (lvdata != null)
                            {
                                plate = new LabViewMethod(lvdata);
                                plate.Name = name;
                                plate.FileFolder = folder;
                                plate.FullName = info.FullName;

                                // fill in the xml text directly from the loaded file
                                if (plate.IsLoaded)
                                {
                                    plate.Text = Plate.XmlDocument.InnerXml;
                                    plate.FormattedText =
                                        Global.GetFormattedText(Plate.XmlDocument);
                                    return plate;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // creating a plate failed
                string mess = string.Format("Failed to create labview method from file {0}: {1}",
                    info.FullName, ex.Message);
                // The caller gets whatever plate held when the error occurred. That is null if the
                // failure came before the instance was built, or a partly filled plate if, for
                // example, GetFormattedText threw.
                Global.Logger.LogError(mess);
            }

            return plate;
        }

        public static LabViewMethod CreateFromFile(string fullPath)
        {
            // if input is null, return null without throwing an exception
            if (string.IsNullOrEmpty(fullPath))
                return null;

            // The FileInfo constructor runs outside the other overload's try block, so a path with
            // invalid characters throws here instead of being logged.
            return CreateFromFile(new FileInfo(fullPath));
        }

        /***************************************/
        // PUBLIC OVERRIDDEN METHODS
        public LabViewCell[] Cells
        {
            get
            {
                // ToArray returns a copy, so changing the array does not change _cells.
                return _cells.ToArray();
            }
        }

        public string WellPlate
        {
            // The value is read through the base class's lookup under the key "WellPlate".
            get { return this.ExtractStringValue("WellPlate"); }
        }

        // fill out the parameters sorted list with the items and units of the xml
        public void GetCellParams(LabViewCell cell, Hashtable table)
        {
            if( null == cell || null == table) return;
            foreach(DictionaryEntry entry in table)
            {
                string key = (string)entry.Key;
                string val = (string)entry.Value;
                // Every value is converted to double before its key is checked. A non-numeric
                // value under any key, even an unrecognised one, throws, and parsing follows the
                // current culture. Unrecognised keys are otherwise ignored.
                double dVal = Convert.ToDouble(val);
                // AcoustMode is parsed again as an integer, so "2.5" passes the double conversion
                // above but throws here.
                if( key == "AcoustMode" )
                    cell.AcoustMode = Convert.ToInt32(entry.Value);
                else if( key == "Intensity" )
                    cell.Intensity = dVal;
                else if( key == "Duty" )
                    cell.Duty = dVal;
                else if( key == "Cycles" )
                    cell.Cycles = dVal;
                else if( key == "Time" )
                    cell.Time = dVal;
                else if( key == "MinTemp" )
                    cell.MinTemp = dVal;
                else if( key == "MaxTemp" )
                    cell.MaxTemp = dVal;
                else if( key == "ZOffset" )
                    cell.ZOffset = dVal;
                else if( key == "ZDAmpl" )
                    cell.ZDAmpl = dVal;
                else if( key == "ZDVel" )
                    cell.ZDVel = dVal;
                else if( key == "ZDDwell" )
                    cell.ZDDwell = dVal;
                else if( key == "XYDDwell" )
                    cell.XYDDwell = dVal;
                else if( key == "XYDVel" )
                    cell.XYDVel = dVal;
                else if( key == "XYDRad" )
                    cell.XYDRad = dVal;
            }
        }

        // extract object-specific data and add it to the dictionary
        // this only has to be overridden if something needs to be
        // extracted that isn't in xml-type format
        public override void ExtractObjectSpecificData()
        {
            // Override to extract data specific to the class type

            // number of cells
            if (_sortedCells.Count > 0)
            {
                // GetByIndex walks the sorted list in key order, so cells are added in that order.
                // Each entry is expected to be a Hashtable holding one cell's fields.
                for (int iCell = 0; iCell < _sortedCells.Count; iCell++)
                {
                    Hashtable dict = (Hashtable)_sortedCells.GetByIndex(iCell);

                    // Null entries are skipped, so no cell is added for them.
                    if (dict != null)
                    {
                        LabViewCell cell = new LabViewCell(this);
                        foreach (DictionaryEntry entry in dict)
                        {
                            string key = (string)entry.Key;
                            // Row and Col stay strings, IndexRRRCCC is parsed as an integer, and
                            // CellProcParams is a nested table handed to GetCellParams. Any other
                            // keys are ignored.
                            if (key == "IndexRRRCCC")
                                cell.IndexRRRCCC = Convert.ToInt32(entry.Value);
                            else if (key == "Row")
                                cell.Row = (string)entry.Value;
                            else if (key == "Col")
                                cell.Col = (string)entry.Value;
                            else if (key == "CellProcParams")
                                GetCellParams(cell, (Hashtable)entry.Value);
                        }
                        // Cells are appended to the existing list, which this method does not
                        // clear.
                        _cells.Add(cell);
                    }
                }
            }
        }
    }
}
