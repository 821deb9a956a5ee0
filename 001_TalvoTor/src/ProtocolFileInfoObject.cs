/*
 * Keeps a catalogue of plate files, each held as a FileInfoObject: a file plus a table of named
 * properties that can be written to and read back from a pipe-separated cache line, or exported as
 * a CSV header and row. PlateCollection scans a folder tree for plate files and reads each one
 * through Plate.CreateFromFile. It puts the plate's details into the object's properties and
 * indexes the object two ways: by full path in Table, and by last-used time in SortedTable. Add,
 * Save and Delete change both the files on disk and these indexes, and each one ends by calling
 * SaveCacheFile.
 */
using BitFactory.Logging;
using System;
using System.Collections;
using System.Text;
using System.IO;

namespace TalvoTor
{
    #region FileInfoObject
    public class FileInfoObject
    {
        public virtual string ObjectType { get; set; }
        public virtual FileInfo FileInfo { get; set; }
        public virtual object Data { get; set; }
        /// <summary>
        /// A Hashtable does not keep insertion order, so headers and values come out in hashing
        /// order. GetCsvHeaders and ToCSV line up only while this object's table is not changed
        /// between the two calls.
        /// </summary>
        public Hashtable Properties { get; set; }
        public object Tag { get; set; }
        public object Parent { get; set; }
        public bool HeaderOnly {get; set;}

        /// <summary>
        /// Init creates an empty Properties table and sets HeaderOnly to true.
        /// </summary>
        public FileInfoObject(FileInfo info, string objectType)
        {
            FileInfo = info;
            ObjectType = objectType;
            Init();
        }

        /// <summary>
        /// Init is not called here, so Properties stays null until the CacheString setter reads its
        /// first valid key=value pair.
        /// </summary>
        public FileInfoObject(string cacheString)
        {
            CacheString = cacheString;
        }

        protected virtual void Init()
        {
            this.Properties = new Hashtable();
            HeaderOnly = true;
        }

        /// <summary>
        /// The full path is the key AddContent uses to store this object in the collection's Table.
        /// </summary>
        public virtual string ID { get { return FileInfo.FullName; } }

        /// <summary>
        /// Returns null when there is no table, the name is null or empty, or the key is absent, so
        /// a missing property can't be told apart from one stored as null.
        /// </summary>
        public virtual object Get(string name)
        {
            if ((this.Properties != null) && (!String.IsNullOrEmpty(name)) && (this.Properties.ContainsKey(name)))
            {
                return this.Properties[name];
            }

            return null;
        }

        public virtual string GetCsvHeaders()
        {
            StringBuilder sb = new StringBuilder();
            if (this.Properties != null)
            {
                int n = 0;
                foreach (DictionaryEntry de in this.Properties)
                {
                    // n++ > 0 is false only for the first entry, so a comma goes before every item
                    // except the first.
                    if (n++ > 0) sb.Append(",");
                    sb.Append(Convert.ToString(de.Key));
                }
            }

            return sb.ToString();
        }

        public virtual string ToCSV()
        {
            StringBuilder sb = new StringBuilder();
            if (this.Properties != null)
            {
                int n = 0;
                foreach (DictionaryEntry de in this.Properties)
                {
                    if (n++ > 0) sb.Append(",");
                    sb.Append(Convert.ToString(de.Value));
                }
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            return Path.GetFileNameWithoutExtension(FileInfo.FullName);
        }

        /// <summary>
        /// The format is the path, then "|key=value" for each property, for example
        /// "C:\p\a.plate|Rows=8|Columns=12|LastUsedOn=..." with the keys in Hashtable order.
        /// </summary>
        public string CacheString
        {
            get
            {
                String key;
                String value;

                StringBuilder sb = new StringBuilder();
                sb.Append(FileInfo.FullName);
                foreach (DictionaryEntry de in this.Properties)
                {
                    sb.Append("|");
                    key = de.Key.ToString();
                    // ToString is called on every value, so each property value must be non-null.
                    // DateTime values are written in the current culture's format, which is the
                    // format TryParse expects when the line is read back.
                    value = de.Value.ToString();
                    sb.Append(key);
                    sb.Append("=");
                    sb.Append(value);
                }

                return sb.ToString();
            }
            set
            {
                if (String.IsNullOrEmpty(value)) return;

                String[] items = value.Split('|');
                if (items.Length == 0) return;

                // The whole line is ignored unless the file at the first item still exists; in
                // that case FileInfo keeps its earlier value.
                if (File.Exists(items[0]))
                {
                    FileInfo = new FileInfo(items[0]);

                    for (int n = 1; n < items.Length; n++)
                    {
                        string item = items[n];
                        // Only pairs[1] is kept, so "Name=a=b" stores "a". An item with no '='
                        // gives a single part and is skipped.
                        string[] pairs = item.Split('=');
                        if (pairs.Length < 2)
                        {
                            //Skip over invalid "pairs"
                        }
                        else
                        {
                            if (this.Properties == null) this.Properties = new Hashtable();
                            
                            string pairKey = pairs[0];
                            object pairValue = pairs[1];

                            // The four date keys become DateTime values again. When TryParse
                            // fails, it sets dtTemp to DateTime.MinValue. All other values stay
                            // strings, which matches how AddContent stores Rows and Columns.
                            if (pairKey.CompareTo("CreatedOn") == 0 || pairKey.CompareTo("LastEditedOn") == 0 
                                || pairKey.CompareTo("LastUsedOn") == 0 || pairKey.CompareTo("LastRunOn") == 0)
                            {
                                DateTime dtTemp = DateTime.MinValue;
                                DateTime.TryParse(pairs[1], out dtTemp);
                                pairValue = dtTemp;
                            }

                            // If a key appears more than once, the first value wins.
                            if (!this.Properties.ContainsKey(pairKey)) this.Properties.Add(pairKey, pairValue);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region PlateCollection
    public class PlateCollection: FileInfoCollection
    {
        public Plate LoadedPlate { get; set; }

        /// <summary>
        /// Passes "plate" to the base constructor. Because ReadSubfolders is true, LoadFolder walks
        /// every subfolder.
        /// </summary>
        public PlateCollection() : base("plate")
        {
            ReadSubfolders = true;
        }

        static System.Xml.Serialization.XmlSerializer _xmlSerializer = null;
        static System.Xml.XmlDocument _xmlDocument = null;

        /// <summary>
        /// Getting and setting both go straight to Plate.XmlSerializer, so this collection and
        /// Plate use the same serializer; the XmlDocument property below works the same way.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                return Plate.XmlSerializer;
            }
            set
            {
                Plate.XmlSerializer = value;
            }
        }

        public override System.Xml.XmlDocument XmlDocument
        {
            get
            {
                return Plate.XmlDocument;
            }
            set
            {
                Plate.XmlDocument = value;
            }
        }

        /// <summary>
        /// Returns false when fio is null or its file does not yield a Plate. Otherwise it replaces
        /// all properties with seven plate fields: Rows and Columns as strings, LastUsedOn as a
        /// DateTime.
        /// </summary>
        public override bool AddContent(FileInfoObject fio)
        {
            if (fio != null)
            {
                Plate plate = Plate.CreateFromFile(fio.FileInfo);
                if (plate != null)
                {
                    fio.Properties.Clear();
                    fio.Properties.Add("Version", plate.Version);
                    fio.Properties.Add("Name", plate.Name);
                    fio.Properties.Add("Folder", plate.Folder);
                    fio.Properties.Add("FileType", plate.FileType);
                    fio.Properties.Add("Rows", plate.Rows.ToString());
                    fio.Properties.Add("Columns", plate.Columns.ToString());
                    fio.Properties.Add("LastUsedOn", plate.LastUsedOn);

                    if (!this.Table.ContainsKey(fio.ID)) this.Table.Add(fio.ID, fio);
                    // A plate whose LastUsedOn is DateTime.MinValue has never been used, so it is
                    // left out of the time index and stays only in Table.
                    if (plate.LastUsedOn > DateTime.MinValue) this.SortedTable.Add(plate.LastUsedOn, fio);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Changes only the loaded plate held in memory; Table, SortedTable and the cache file are
        /// not updated here.
        /// </summary>
        public void UpdateLastUsedOn(DateTime lastUsedOn)
        {
            if (LoadedPlate != null) LoadedPlate.LastUsedOn = lastUsedOn;
        }

        public override void Clear()
        {
            Table.Clear();
            SortedTable.Clear();
        }

        public override void LoadFolder(DirectoryInfo dirInfo)
        {
            dirInfo.Refresh();

            FileInfo[] plateFiles = dirInfo.GetFiles("*" + FileExtension);
            FileInfo[] ePlateFiles = dirInfo.GetFiles("*.eplate");
            FileInfo[] plateFiles2 = dirInfo.GetFiles("*.plate");

            System.Collections.Generic.List<FileInfo> allFiles = new System.Collections.Generic.List<FileInfo>();
            if (plateFiles.Length > 0) allFiles.AddRange(plateFiles);
            if (ePlateFiles.Length > 0) allFiles.AddRange(ePlateFiles);
            if (plateFiles2.Length > 0) allFiles.AddRange(plateFiles2);

            foreach (FileInfo fileInfo in allFiles)
            {
                LoadFileObject(fileInfo);
            }

            // Recursion is depth-first: all files in a folder are loaded before any of its
            // children.
            if (ReadSubfolders)
            {
                foreach (DirectoryInfo childInfo in dirInfo.GetDirectories())
                {
                    LoadFolder(childInfo);
                }
            }
        }

        /// <summary>
        /// A path already in Table returns false without loading anything, but the cache is still
        /// saved. A new FileInfo is built so that Exists reflects the disk now, not a value cached
        /// on the plate's own FileInfo.
        /// </summary>
        public override bool Add(Object o)
        {
            if (o == null) return false;
            if (!(o is Plate)) return false;
            
            Plate plate = o as Plate;
            
            Boolean rtn = false;
            if (!this.Table.ContainsKey(plate.FileInfo.FullName))
            {
                FileInfo info = new FileInfo(plate.FileInfo.FullName);
                // The plate is written only when no file exists yet, so an existing file is loaded
                // as it is on disk.
                if (!info.Exists) plate.WriteToFile();
                rtn = LoadFileObject(info);
            }

            SaveCacheFile();
            return rtn;
        }

        public override bool Save(object o)
        {
            if (o == null) return false;
            if (!(o is Plate)) return false;

            Plate plate = o as Plate;

            Boolean rtn = false;
            // A plate with an unknown path goes through Add, which does not overwrite a file
            // already on disk. A known plate is rewritten, but the properties cached in Table are
            // not refreshed from it.
            if (!this.Table.ContainsKey(plate.FileInfo.FullName))
            {
                rtn = this.Add(plate);
            }
            else
            {
                rtn = plate.WriteToFile();
            }

            SaveCacheFile();
            return rtn;
        }

        public override bool Delete(Object o)
        {
            if (o == null) return false;
            if (!(o is Plate)) return false;

            Plate plate = o as Plate;

            Boolean rtn = false;
            try
            {
                if (this.Table.ContainsKey(plate.FileInfo.FullName)) this.Table.Remove(plate.FileInfo.FullName);
                // SortedTable is keyed by time, so this removes whatever entry has the same
                // LastUsedOn value.
                if (this.SortedTable.ContainsKey(plate.LastUsedOn)) this.SortedTable.Remove(plate.LastUsedOn);

                if (plate.FileInfo.Exists) plate.FileInfo.Delete();

                //Refresh the file status
                plate.FileInfo.Refresh();
                // Refresh is needed because FileInfo caches Exists. The method returns true only
                // when the file is gone afterwards. Any exception is logged, the method returns
                // false, and the cache is still saved.
                rtn = !(plate.FileInfo.Exists);
            }
            catch (Exception ex)
            {
                Global.Logger.LogError(ex.Message);
            }

            SaveCacheFile();
            return rtn;
        }


    }
    #endregion
}
