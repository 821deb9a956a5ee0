/*
 * Reads a saved protocol XML file, repairs its declaration, root tag and Version element so the
 * XML serializer accepts it, and deserializes it into an LVDataRootType. The constructor that
 * takes this data walks the object tree into nested Hashtables keyed by element name. Every table
 * it creates is also appended to a flat list, so the typed getters can search all depths by name.
 * Clusters named "Cell" are also kept in a sorted list, and the row and column label clusters
 * become LabViewLabel settings during the walk.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Utilities;

namespace TalvoTor {
    public class LabView {
        private LabViewLabel _rowLabels;
        private LabViewLabel _colLabels;
        private FileInfo _fileInfo;
        private LVDataRootType _lvData;
        private bool _isLoaded;
        private string _text;
        private string _formattedText;

        public LabViewLabel RowLabels { get { return _rowLabels; } set { _rowLabels = value; } }
        public LabViewLabel ColLabels { get { return _colLabels; } set { _colLabels = value; } }

        /// <summary>
        /// Root table of the walk, always the first entry of _tables.
        /// </summary>
        private Hashtable _data = null;
        public Hashtable Data {
            get { return _data; }
        }

        /// <summary>
        /// Every table in creation order, root first; lookups scan this list, so the first table
        /// holding a name wins whatever its depth.
        /// </summary>
        private List<Hashtable> _tables = null;
        public List<Hashtable> Tables {
            get { return _tables; }
        }

        /// <summary>
        /// Cell tables keyed by their renamed names, such as "Cell 0007"; the four-digit zero
        /// padding keeps sorted order equal to walk order up to 9999 cells.
        /// </summary>
        protected SortedList _sortedCells = null;
        private int _cellIndex = 0;

        public FileInfo FileInfo { get { return _fileInfo; } set { _fileInfo = value; } }
        public LVDataRootType LVData { get { return _lvData; } set { _lvData = value; } }
        public bool IsLoaded { get { return _isLoaded; } set { _isLoaded = value; } }
        public string Text { get { return _text; } set { _text = value; } }
        public string FormattedText { get { return _formattedText; } set { _formattedText = value; } }

        public LabView() {
            FileInfo = null;
            LVData = null;
        }

        /// <summary>
        /// Extraction failures are not rethrown: IsLoaded becomes false and the message and stack
        /// trace are shown in a message box.
        /// </summary>
        public LabView(LVDataRootType lvData) {
            LVData = lvData;

            try {
                ExtractLabViewData();
                IsLoaded = true;
            }
            catch(Exception e) {
                IsLoaded = false;
                MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
            }
        }

        public object Create(string name, TaldarixInitializer init) {
            return null;
        }

        /// <summary>
        /// Adds each object to table t under its Name, recursing into container types with a fresh
        /// child table. Hashtable.Add throws on a duplicate name within one table, and that
        /// exception reaches the constructor's catch.
        /// </summary>
        protected void WalkLabViewObject(object o, Hashtable t) {
            if (o == null) { Trace.Assert(false, "XML object is null");  return; }

            bool isCell = false;
            Hashtable subTable = null;
            LVDataType dt = null;
            ArrayType at = null;
            ClusterType ct = null;
            LvVariantType lvt = null;
            WDTType wt = null;
            EBType eb = null;
            EWType ew = null;
            ELType el = null;

            // Matching uses the full runtime type name, so a type derived from one listed here
            // falls through to the default case.
            string type = o.GetType().ToString();

            switch (type) {
            case "TalvoTor.I8Type":
            case "TalvoTor.I16Type":
            case "TalvoTor.I32Type":
            case "TalvoTor.U8Type":
            case "TalvoTor.U16Type":
            case "TalvoTor.U32Type":
            case "TalvoTor.SGLType":
            case "TalvoTor.DBLType":
            case "TalvoTor.EXTType":
            case "TalvoTor.CSGType":
            case "TalvoTor.CDBType":
            case "TalvoTor.CXTType":
            case "TalvoTor.BooleanType":
            case "TalvoTor.PathType":
            case "TalvoTor.StringType":
            case "TalvoTor.RefnumType":
            case "TalvoTor.DAQChannelType":
            case "TalvoTor.LVDataType":
                // Scalar leaves store only their Val, not the object.
                dt = o as LVDataType;
                t.Add(dt.Name, dt.Val);
                break;
            // Enum-like types store the whole object so the Choice list stays reachable alongside
            // Val.
            case "TalvoTor.EBType":
                eb = o as EBType;
                t.Add(eb.Name, eb);
                break;
            case "TalvoTor.EWType":
                ew = o as EWType;
                t.Add(ew.Name, ew);
                break;
            case "TalvoTor.ELType":
                el = o as ELType;
                t.Add(el.Name, el);
                break;
            case "TalvoTor.ArrayType":
                at = o as ArrayType;
                subTable = new Hashtable();
                _tables.Add(subTable);
                t.Add(at.Name, subTable);
                foreach (object oz in at.Items) WalkLabViewObject(oz, subTable);
                break;
            case "TalvoTor.ClusterType":
                ct = o as ClusterType;
                isCell = ct.Name == "Cell";
                // Sibling cells would collide in Add, so each gets a counter suffix; the third
                // cell in an array becomes "Cell 0002".
                if (isCell) ct.Name += string.Format(" {0:D4}", _cellIndex++);
                subTable = new Hashtable();
                _tables.Add(subTable);
                t.Add(ct.Name, subTable);
                if (isCell) _sortedCells.Add(ct.Name, subTable);
                foreach (object oz in ct.Items) WalkLabViewObject(oz, subTable);
                // Runs after the children are walked, so Show, Reverse and Symbols are already in
                // subTable. A flag counts as true only when its text is "1"; Symbols' Val is an
                // index into its Choice list, so Val "2" picks Choice[2].
                if (ct.Name == "RowLabels") {
                    RowLabels = new LabViewLabel();
                    RowLabels.Show = (string)subTable["Show"] == "1" ? true : false;
                    RowLabels.Reverse = (string)subTable["Reverse"] == "1" ? true : false;
                    EWType e1 = subTable["Symbols"] as EWType;
                    int index = int.Parse(e1.Val);
                    RowLabels.Format = e1.Choice[index];
                }
                else if (ct.Name == "ColLabels") {
                    ColLabels = new LabViewLabel();
                    ColLabels.Show = (string)subTable["Show"] == "1" ? true : false;
                    ColLabels.Reverse = (string)subTable["Reverse"] == "1" ? true : false;
                    EWType e1 = subTable["Symbols"] as EWType;
                    int index = int.Parse(e1.Val);
                    ColLabels.Format = e1.Choice[index];
                }
                break;
            case "TalvoTor.LvVariantType":
                lvt = o as LvVariantType;
                subTable = new Hashtable();
                _tables.Add(subTable);
                t.Add(lvt.Name, subTable);
                foreach (object oz in lvt.Items) WalkLabViewObject(oz, subTable);
                break;
            case "TalvoTor.WDTType":
                wt = o as WDTType;
                subTable = new Hashtable();
                // This wrapper table is not put in _tables; the cluster walked into it registers
                // its own table, so its values are still found by name lookups.
                t.Add(wt.Name, subTable);
                WalkLabViewObject(wt.Cluster, subTable);
                break;
            case "TalvoTor.CellArray":
                // Cell numbering restarts for each cell array.
                _cellIndex = 0;
                at = o as ArrayType;
                subTable = new Hashtable();
                _tables.Add(subTable);
                // The array object itself is stored under its name, while its walked children live
                // in a table reachable only through _tables.
                t.Add(at.Name, at);
                foreach (object oz in at.Items) WalkLabViewObject(oz, subTable);
                break;
            default:
                Trace.Assert(false, "Unknown LabView object type: " + o.ToString());
                break;
            }
        }


        /// <summary>
        /// Called last in ExtractLabViewData, once every table exists; derived classes override it
        /// to read their values with the Extract methods.
        /// </summary>
        public virtual void ExtractObjectSpecificData() { }

        /// <summary>
        /// Returns early with no data or no items, leaving any earlier tables untouched; otherwise
        /// it rebuilds all tables from scratch.
        /// </summary>
        public void ExtractLabViewData() {
            if (LVData == null) return;
            if (LVData.Items.Length == 0) return;

            _tables = new List<Hashtable>();
            _sortedCells = new SortedList();

            _data = new Hashtable();
            _tables.Add(_data);

            foreach (object o in LVData.Items) WalkLabViewObject(o, _data);
            ExtractObjectSpecificData();
        }

        /// <summary>
        /// Takes the first table holding the name whose text parses as an int; a match that fails
        /// to parse is skipped and later tables are tried. int.MinValue means not found.
        /// </summary>
        protected int ExtractIntegerValue(string name) {
            if (_tables == null) return int.MinValue;

            foreach (Hashtable t in _tables) {
                if (t.Contains(name)) {
                    String s = t[name].ToString();
                    int n = 0;
                    if (int.TryParse(s, out n)) return n;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Same search as ExtractIntegerValue, parsing with the current culture; double.MinValue
        /// means not found.
        /// </summary>
        protected double ExtractDoubleValue(string name) {
            if (_tables == null) return double.MinValue;

            foreach (Hashtable t in _tables) {
                if (t.Contains(name)) {
                    String s = t[name].ToString();
                    double n = 0;
                    if (double.TryParse(s, out n)) return n;
                }
            }

            return double.MinValue;
        }

        /// <summary>
        /// Returns the first match's text whether or not it is empty.
        /// </summary>
        protected string ExtractStringValue(string name) {
            if (_tables == null) return string.Empty;

            foreach (Hashtable t in _tables) {
                if (t.Contains(name)) return t[name].ToString();
            }

            return string.Empty;
        }

        protected string ExtractChoiceValue(string name) {
            return string.Empty;
        }

        /// <summary>
        /// Returns null for a missing or childless node; otherwise gathers the inner text of the
        /// first child of each "Choice" child, in document order.
        /// </summary>
        protected string[] GetChoices(XmlNode n) {
            if (n == null) return null;
            if (n.ChildNodes == null) return null;
            if (n.ChildNodes.Count == 0) return null;

            List<string> choices = new List<string>();
            foreach (XmlNode n1 in n.ChildNodes) {
                if (n1.Name != "Choice") continue;
                choices.Add(n1.FirstChild.InnerText);
            }

            return choices.ToArray();
        }

        /// <summary>
        /// Three independent rewrites. Each test looks at the original string, while positions are
        /// taken from the string as rewritten so far.
        /// </summary>
        public static string FixLabViewXml(string strXml) {
            string s = strXml;
            int start, end;

            // Everything before the first '>' is replaced by a plain declaration; the missing
            // closing '>' is supplied by the one kept from the original.
            if (strXml.IndexOf("standalone") > 0) {
                start = strXml.IndexOf('>');
                string s1 = strXml.Substring(0, start);
                s = strXml.Replace(s1, "<?xml version=\"1.0\" encoding=\"utf-8\"?");
            }

            // Only an attribute-free "<LVData>" is rewritten, giving it the namespace declarations
            // that the deserializer expects.
            if (strXml.IndexOf("<LVData>") > 0) {
                start = s.IndexOf("<LVData");
                end = s.IndexOf('>', start);
                string s1 = s.Substring(start, end - start);
                s = s.Replace(s1, "<LVData xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.ni.com/labview\"");
            }

            // Turns the Version element into a String leaf so the walk stores it like any other
            // string: <Version>x</Version> becomes
            // <String><Name>Version</Name><Val>x</Val></String>.
            if (strXml.IndexOf("<Version>") > 0) {
                start = s.IndexOf("<Version");
                end = s.IndexOf('>', start);
                string s1 = s.Substring(start, end - start);
                s = s.Replace(s1, "<String><Name>Version</Name><Val");

                start = s.IndexOf("/Version>", end);
                end = s.IndexOf('>', start);
                s1 = s.Substring(start, end - start);
                s = s.Replace(s1, "/Val></String");
            }

            return s;
        }

        public static LVDataRootType ReadLabViewFile(string fullPath) {
            // An empty path or one rejected by Global.IsValidFilename yields null before any file
            // access.
            if (string.IsNullOrEmpty(fullPath) || !Global.IsValidFilename(fullPath)) return null;
            return ReadLabViewFile(new FileInfo(fullPath));
        }

        public static LVDataRootType ReadLabViewFile(FileInfo info) {
            if (info == null) return null;

            LVDataRootType lvData = null;

            try {
                if (info.Exists) {
                    // With the resolver cleared, the shared document does not resolve external
                    // resources while loading.
                    Plate.XmlDocument.XmlResolver = null;
                    Plate.XmlDocument.Load(info.FullName);
                    // The loaded text is repaired and parsed again, because the serializer needs
                    // the rewritten header and root.
                    using (XmlReader reader = XmlReader.Create(new StringReader(FixLabViewXml(Plate.XmlDocument.InnerXml)))) {

                        // Skips the declaration so Name is the root element.
                        reader.MoveToContent();

                        // Any other root leaves the result null without error.
                        if (reader.Name == "LVData") {
                            lvData = (LVDataRootType)Plate.XmlSerializer.Deserialize(reader);
                        }
                    }
                }
            }
            catch (Exception exc) {
                // Any read, repair or deserialize failure is logged and null is returned, the same
                // as for a missing file.
                string s = string.Format("Failed to read data from LabView file {0}: {1}", info.FullName, exc.Message);
                Global.Logger.LogError(s);
            }

            return lvData;
        }

    } //end class LabView
} //end namespace TalvoTor
