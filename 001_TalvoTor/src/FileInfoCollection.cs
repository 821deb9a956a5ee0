/*
 * Indexes the instrument's files of one object type found under a data folder, so callers can list
 * them, filter them by instrument model and order them by last use. Preload clears three tables
 * and fills them, either from a text cache of header lines or by walking the folder tree. Every
 * file goes through LoadFileObject, which keys Table by ID, keys SortedTable by the LastUsedOn
 * date and groups files in FolderTable by their folder relative to the data path. AddContent and
 * the other virtual hooks are where subclasses fill in file properties. When UseCache is on, the
 * tables are written back as a BEGIN line, one line per file and an END line.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

using BitFactory.Logging;
using Utilities;

namespace TalvoTor
{
    public class FileInfoCollection
    {
        public FileInfoChangedEventHandler FileInfoChangedEvent;
        public FileInfoCreatedEventHandler FileInfoCreatedEvent;
        public FileInfoDeletedEventHandler FileInfoDeletedEvent;

        /// <summary>
        /// Object type name; Init uses it as the key to look up the data folder and file extension
        /// in SystemSettings.
        /// </summary>
        private string objectType; // PROTOCOL
        /// <summary>
        /// Root folder that is scanned. The cache file name is built by plain concatenation with
        /// this value, so it is expected to end with a path separator.
        /// </summary>
        private string dataPath; // data/protocol ...
        private string extension; // .prt - dat(a)
        private SortOrder sortOrder;// Ascending - Descending - None
        private bool readSubfolders;
        private bool preloadHeaders;
        private XmlSerializer si;
        private XmlDocument xmlDocument;
        /// <summary>
        /// Off by default, and Init sets it off again; Preload reads or writes the cache only when
        /// a caller turns it on.
        /// </summary>
        private bool useCache = false;

        public string ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        public string DataPath
        {
            get { return dataPath; }
            set { dataPath = value; }
        }

        public string FileExtension
        {
            get { return extension; }
            set { extension = value; }
        }

        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        public bool ReadSubfolders
        {
            get { return readSubfolders; }
            set { readSubfolders = value; }
        }

        public bool PreloadHeadersOnly
        {
            get { return preloadHeaders; }
            set { preloadHeaders = value; }

        }

        public bool UseCache
        {
            get { return useCache; }
            set { useCache = value; }
        }

        public virtual XmlSerializer XmlSerializer
        {
            set { si = value; }
            get { return si; }
        }

        public virtual XmlDocument XmlDocument
        {
            set { xmlDocument = value; }
            get { return xmlDocument; }
        }

        /// <summary>
        /// Table holds every accepted file keyed by its ID. SortedTable holds only files with a
        /// LastUsedOn date, kept in ascending date order, so enumerating it goes from the oldest
        /// use to the newest. FolderTable lists the files under each display folder name.
        /// </summary>
        public Dictionary<string, FileInfoObject> Table = new Dictionary<string, FileInfoObject>();
        public SortedList<DateTime, FileInfoObject> SortedTable = new SortedList<DateTime, FileInfoObject>();
        public Dictionary<string, List<FileInfoObject>> FolderTable = new Dictionary<string, List<FileInfoObject>>();

        #region constructors
        public FileInfoCollection(string typeName)
        {
            this.ObjectType = typeName;
            this.SortOrder = SortOrder.Ascending;
            this.Init();
        }

        public FileInfoCollection(string typeName, SortOrder sortOrder)
        {
            this.ObjectType = typeName;
            this.SortOrder = sortOrder;
            this.Init();
        }
        #endregion

        /// <summary>
        /// Sets the defaults, then looks up the data path and extension for ObjectType. If the
        /// lookup throws, the error is logged and DataPath and FileExtension stay null, so a later
        /// folder scan fails inside Preload's catch.
        /// </summary>
        protected virtual void Init()
        {
            try
            {
                this.UseCache = false;
                this.PreloadHeadersOnly = true;
                this.ReadSubfolders = true;
                this.DataPath = SystemSettings.Only.GetFolder(this.ObjectType);
                this.FileExtension = SystemSettings.GetFileExtension(this.ObjectType);
            }
            catch (Exception e)
            {
                Global.Logger.LogError("FileInfoCollection.Init(): " + e.Message);
            }
        }

        public virtual int Preload()
        {
            return this.Preload(null, true);
        }

        public virtual int Preload(bool readSubfolders)
        {
            return this.Preload(null, readSubfolders);
        }

        public virtual int Preload(string compatibleInstrumentModel)
        {
            return this.Preload(compatibleInstrumentModel, true);
        }

        /// <summary>
        /// Rebuilds all three tables from scratch. With the cache on, a successful ReadCacheFile
        /// (which can itself fall back to a scan) ends the work; otherwise the folder is scanned
        /// and the cache rewritten. Errors are logged, and the count of entries loaded so far is
        /// still returned.
        /// </summary>
        public virtual int Preload(string compatibleInstrumentModel, bool readSubfolders)
        {
            this.ReadSubfolders = readSubfolders;

            try
            {
                this.Table.Clear();
                this.SortedTable.Clear();
                this.FolderTable.Clear();

                if (!this.UseCache || !this.ReadCacheFile(compatibleInstrumentModel))
                {
                    DirectoryInfo di = new DirectoryInfo(this.DataPath);
                    if (di.Exists)
                    {
                        this.LoadFolder(di, compatibleInstrumentModel);
                        if (this.UseCache) SaveCacheFile();
                    }
                }
            }
            catch (Exception e)
            {
                Global.Logger.LogError("Preload(): " + e.Message);
            }
            return this.Table.Count;
        }

        /// <summary>
        /// Loads every file in the folder whose name matches the extension pattern, then recurses
        /// into subfolders only when ReadSubfolders is set. A file that fails to load is logged and
        /// skipped, so one bad file does not stop the scan.
        /// </summary>
        public virtual void LoadFolder(DirectoryInfo dirInfo)
        {
            dirInfo.Refresh();

            FileInfo[] infos = dirInfo.GetFiles("*" + this.FileExtension);
            foreach (FileInfo info in infos)
            {
                if (!this.LoadFileObject(info))
                    Global.Logger.LogError("Can't load " + this.ObjectType + " file " + info.FullName);
            }

            if (this.ReadSubfolders)
            {
                DirectoryInfo[] dis = dirInfo.GetDirectories();
                foreach (DirectoryInfo di in dis)
                    LoadFolder(di);
            }
        }

        /// <summary>
        /// Does the same scan as the one-argument overload, passing the model to LoadFileObject and
        /// to the recursive calls.
        /// </summary>
        public virtual void LoadFolder(DirectoryInfo dirInfo,string compatibleInstrumentModel)
        {
            dirInfo.Refresh();

            FileInfo[] infos = dirInfo.GetFiles("*" + this.FileExtension);
            foreach (FileInfo info in infos)
            {
                if (!this.LoadFileObject(info, compatibleInstrumentModel))
                    Global.Logger.LogError("Can't load " + this.ObjectType + " file " + info.FullName);
            }

            if (this.ReadSubfolders)
            {
                DirectoryInfo[] dis = dirInfo.GetDirectories();
                foreach (DirectoryInfo di in dis)
                    LoadFolder(di, compatibleInstrumentModel);
            }
        }

        /// <summary>
        /// Only the in-memory entries are removed; the file on disk stays. An object with no
        /// properties is ignored. The date key of the first SortedTable entry with the same full
        /// name is found and removed, and Table is then removed by the full name used as the key.
        /// </summary>
        public virtual void Delete(FileInfoObject fio)
        {
            // do not remove the file, just 
            // remove the entries from the collection

            if (fio == null || fio.Properties.Count == 0) return;

            string fullName = fio.FileInfo.FullName;
            if (string.IsNullOrEmpty(fullName))
                return;

            DateTime date = DateTime.MinValue;
            foreach (KeyValuePair<DateTime, FileInfoObject> entry in this.SortedTable)
            {
                if (entry.Value.FileInfo.FullName == fullName)
                {
                    date = entry.Key;
                    break;
                }
            }

            if (date != DateTime.MinValue)
                this.SortedTable.Remove(date);

            this.Table.Remove(fullName);
        }

        public virtual bool LoadFileObject(FileInfo info)
        {
            return this.LoadFileObject(info, null);
        }

        /// <summary>
        /// Refreshes the FileInfo so that size and timestamps are current before the FileInfoObject
        /// is built from it.
        /// </summary>
        public virtual bool LoadFileObject(FileInfo info, string compatibleInstrumentModel)
        {
            if (info == null)
                return false;

            info.Refresh();
            FileInfoObject fio = new FileInfoObject(info, this.ObjectType);
            return this.LoadFileObject(fio, compatibleInstrumentModel);
        }

        public virtual bool LoadFileObject(FileInfoObject fio)
        {
            return LoadFileObject(fio, null);
        }

        /// <summary>
        /// The AddContent hook decides whether the file is accepted at all. A new ID is filtered by
        /// model only when a model is given. An ID already in Table keeps its old Table entry, but
        /// the new object still replaces the date entry and joins the folder list. Any exception is
        /// swallowed and AddContent's result is returned.
        /// </summary>
        public virtual bool LoadFileObject(FileInfoObject fio, string compatibleInstrumentModel)
        {
            bool added = false;

            try
            {
                added = this.AddContent(fio);

                if (!added)
                    return added;

                string m;
                if (!this.Table.ContainsKey(fio.ID))
                {
                    // The base AddContent clears Properties, so unless a subclass fills in
                    // InstrumentModel, m stays empty and IsCompatible rejects the file whenever a
                    // model filter is given.
                    if (!string.IsNullOrEmpty(compatibleInstrumentModel))
                    {
                        m = string.Empty;
                        if (fio.Properties.ContainsKey("InstrumentModel"))
                            m = (string)fio.Properties["InstrumentModel"];

                        if (!this.IsCompatible(m, compatibleInstrumentModel))
                            return false;
                    }

                    this.Table.Add(fio.ID, fio);
                }

                DateTime d;
                if (fio.Properties.ContainsKey("LastUsedOn"))
                {
                    d = (DateTime)fio.Properties["LastUsedOn"];
                    // DateTime.MinValue means the file was never used, so such files stay out of
                    // SortedTable. Removing the old entry by full name first keeps a reloaded file
                    // from showing up twice.
                    if (d > DateTime.MinValue)
                    {
                        this.RemoveEntryFromSortedTable(fio);
                        SortedTable.Add(d, fio);
                    }
                }

                string root = SystemSettings.GetDefaultRootFolder(this.ObjectType);

                // The display folder is the root name plus the path between DataPath and the file
                // name. For example, with DataPath C:\D\ and file C:\D\Sub\a.prt, the result is
                // root\Sub\, and the trailing separator is cut to give root\Sub. A file directly
                // in DataPath gives root\ and then root.
                string folderName = root + Path.DirectorySeparatorChar +
                    fio.FileInfo.FullName.Replace(this.DataPath, "").
                    Replace(fio.FileInfo.Name, "").Trim();

                if (!string.IsNullOrEmpty(folderName))
                {
                    // The trim needs the separator to be the last character and not at index 0, so
                    // a lone backslash (an empty root) is left as it is.
                    int idx = folderName.LastIndexOf(Path.DirectorySeparatorChar);
                    if (idx > 0 && idx == folderName.Length - 1)
                        folderName = folderName.Substring(0, idx);
                }

                if (!this.FolderTable.ContainsKey(folderName))
                {
                    this.FolderTable.Add(folderName, new List<FileInfoObject>() { fio });
                }
                else
                {
                    if (!FindInFolder(folderName, fio))
                        this.FolderTable[folderName].Add(fio);
                }

            }
            catch (Exception)
            {
            }

            return added;
        }

        /// <summary>
        /// Matches by full path, not by reference, so a fresh object for an already listed file is
        /// recognised. A null object or an empty folder name always gives false.
        /// </summary>
        public bool FindInFolder(string folder, FileInfoObject fio)
        {
            if (fio == null || string.IsNullOrEmpty(folder))
                return false;

            if (this.FolderTable.ContainsKey(folder))
            {
                List<FileInfoObject> list = this.FolderTable[folder];
                foreach (FileInfoObject f in list)
                {
                    if (f.FileInfo.FullName.CompareTo(fio.FileInfo.FullName) == 0)
                        return true;
                }
            }

            return false;
        }

        // custom things do here (updating fio properties like CycleTime for example)
        public virtual bool AddContent(FileInfoObject fio)
        {
            if (fio != null)
            {
                fio.Properties.Clear();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift the entries still to be checked. Every
        /// entry with the same full path is removed, not only the first.
        /// </summary>
        protected void RemoveEntryFromSortedTable(FileInfoObject fio)
        {
            for (int i = SortedTable.Count - 1; i >= 0; i--)
            {
                if (SortedTable.Values[i].FileInfo.FullName.CompareTo(fio.FileInfo.FullName) == 0)
                    SortedTable.RemoveAt(i);
            }
        }

        public int Count
        {
            get { return this.Table.Count; }
        }

        public int SortedCount
        {
            get { return this.SortedTable.Count; }
        }

        // determines whether model1 model2 are compatible
        public virtual bool IsCompatible(string model1, string model2)
        {
            if (string.IsNullOrEmpty(model1) || string.IsNullOrEmpty(model2))
                return false;

            return model1.CompareTo(model2) == 0;
        }

        /// <summary>
        /// Returns the Table keys, which are the IDs the files were stored under, in dictionary
        /// order.
        /// </summary>
        public string[] GetAllFilenames()
        {
            List<string> list = new List<string>();

            foreach (KeyValuePair<string, FileInfoObject> k in this.Table)
                list.Add(k.Key);

            return list.ToArray();
        }

        public string[] GetAllFilenames(string compatibleInstrumentModel)
        {
            List<string> list = new List<string>();
            string m;

            foreach (KeyValuePair<string, FileInfoObject> k in this.Table)
            {
                m = string.Empty;
                if (k.Value.Properties.ContainsKey("InstrumentModel"))
                    m = (string)k.Value.Properties["InstrumentModel"];

                if (IsCompatible(m, compatibleInstrumentModel))
                    list.Add(k.Key);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns full paths in ascending LastUsedOn order; files with no use date are not
        /// included.
        /// </summary>
        public string[] GetSortedFilenames()
        {
            List<string> list = new List<string>();

            foreach (KeyValuePair<DateTime, FileInfoObject> k in this.SortedTable)
                list.Add(k.Value.FileInfo.FullName);

            return list.ToArray();
        }

        public string[] GetSortedFilenames(string compatibleInstrumentModel)
        {
            List<string> list = new List<string>();
            string m;

            foreach (KeyValuePair<DateTime, FileInfoObject> k in this.SortedTable)
            {
                m = string.Empty;
                if (k.Value.Properties.ContainsKey("InstrumentModel"))
                    m = (string)k.Value.Properties["InstrumentModel"];

                if (IsCompatible(m, compatibleInstrumentModel))
                    list.Add(k.Value.FileInfo.FullName);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Same model filter as GetAllFilenames(string), but it returns the objects themselves.
        /// </summary>
        public FileInfoObject[] GetAll(string compatibleInstrumentModel)
        {
            List<FileInfoObject> list = new List<FileInfoObject>();
            string m;

            foreach (KeyValuePair<string, FileInfoObject> k in this.Table)
            {
                m = string.Empty;
                if (k.Value.Properties.ContainsKey("InstrumentModel"))
                    m = (string)k.Value.Properties["InstrumentModel"];

                if (IsCompatible(m, compatibleInstrumentModel))
                    list.Add(k.Value);
            }

            return list.ToArray();
        }

        public FileInfoObject[] GetSorted(string compatibleInstrumentModel)
        {
            List<FileInfoObject> list = new List<FileInfoObject>();
            string m;

            foreach (KeyValuePair<DateTime, FileInfoObject> k in this.SortedTable)
            {
                m = string.Empty;
                if (k.Value.Properties.ContainsKey("InstrumentModel"))
                    m = (string)k.Value.Properties["InstrumentModel"];

                if (IsCompatible(m, compatibleInstrumentModel))
                    list.Add(k.Value);
            }

            return list.ToArray();
        }

        /// <summary>
        /// A new array is built on each access, so changing it does not touch the tables.
        /// </summary>
        public FileInfoObject[] All
        {
            get
            {
                List<FileInfoObject> list = new List<FileInfoObject>();

                foreach (KeyValuePair<string, FileInfoObject> k in this.Table)
                    list.Add(k.Value);

                return list.ToArray();
            }
        }

        public FileInfoObject[] Sorted
        {
            get
            {
                List<FileInfoObject> list = new List<FileInfoObject>();

                foreach (KeyValuePair<DateTime, FileInfoObject> k in this.SortedTable)
                    list.Add(k.Value);

                return list.ToArray();
            }
        }


        public virtual void Clear()
        {
            this.Table.Clear();
            this.SortedTable.Clear();
            this.FolderTable.Clear();
        }

        /// <summary>
        /// One line per dated file, in ascending date order, joined with "\n". The header row comes
        /// from the first entry only, so every entry is expected to share its columns. An empty
        /// SortedTable gives an empty string.
        /// </summary>
        public virtual string ToCSV()
        {
            StringBuilder sb = new StringBuilder();
            int m = 0;
            FileInfoObject fio;
            foreach (KeyValuePair<DateTime, FileInfoObject> k in this.SortedTable)
            {
                fio = k.Value;

                if (m == 0)
                {
                    sb.Append(fio.GetCsvHeaders());
                    sb.Append("\n");
                }

                sb.Append(k.Value.ToCSV());
                sb.Append("\n");

                m++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Base hook with the same behaviour as AddContent: it clears the properties and reports
        /// success for any non-null object.
        /// </summary>
        public virtual bool ReadProperties(FileInfoObject fio)
        {
            if (fio != null)
            {
                fio.Properties.Clear();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base version returns null, so UpdateCacheFile reports false for it once a cache file
        /// exists.
        /// </summary>
        public virtual FileInfoObject CreateFileInfoObject(object info)
        {
            FileInfoObject fio = null;


            return fio;
        }

        /// <summary>
        /// If no cache file exists yet, ReadCacheFile builds one through a folder scan. Otherwise
        /// the new object is created through the hook, and the whole table is written out again
        /// when that succeeds.
        /// </summary>
        public virtual bool UpdateCacheFile(object info)
        {
            bool saved;

            if (info == null)
                return false;

            try
            {
                string fileName = this.DataPath + "cache.txt";
                if (!File.Exists(fileName))
                {
                    saved = this.ReadCacheFile();
                    return saved;
                }

                FileInfoObject fio = CreateFileInfoObject(info);
                if (fio == null)
                {
                    saved = false;
                    return saved;
                }

                saved = this.SaveCacheFile();

                return saved;
            }
            catch (Exception e)
            {
                Global.Logger.LogError(this.ObjectType + "Collection: UpdateCacheFile(): " + e.Message);
            }

            return true;
        }

        /// <summary>
        /// With the cache off this is a no-op that reports success. The old file is deleted first;
        /// then a BEGIN line, one CacheString line per file (empty strings skipped) and an END line
        /// with the count are written. For example, three cached files give five lines.
        /// </summary>
        public virtual bool SaveCacheFile()
        {
            if (!this.UseCache)
                return true;

            string fileName = this.DataPath + "cache.txt";
            if (File.Exists(fileName))
                File.Delete(fileName);

            try
            {
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    int totalFiles = 0;
                    sw.WriteLine("BEGIN|" + this.ObjectType + " file collection");

                    FileInfoObject fio;
                    string txt;
                    foreach (KeyValuePair<string, FileInfoObject> k in this.Table)
                    {
                        fio = k.Value;
                        txt = fio.CacheString;
                        if (!string.IsNullOrEmpty(txt))
                        {
                            ++totalFiles;
                            sw.WriteLine(txt);
                        }
                    }

                    sw.WriteLine("END|total files: " + totalFiles);
                    sw.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Global.Logger.LogError(this.ObjectType + "Collection: SaveCacheFile(): " + e.Message);
            }

            return false;
        }

        public virtual bool ReadCacheFile()
        {
            return this.ReadCacheFile(null);
        }

        /// <summary>
        /// Always recurses, whatever ReadSubfolders says, so the count it feeds to ReadCacheFile
        /// covers the whole tree. The wildcard follows Windows matching, where a three-letter
        /// extension pattern also matches longer extensions that begin with it.
        /// </summary>
        public virtual void CollectFiles(List<FileInfo> list, DirectoryInfo di)
        {
            di.Refresh();

            string ext = "*" + this.FileExtension;
            list.AddRange(di.GetFiles(ext));
            DirectoryInfo[] dd = di.GetDirectories();
            foreach (DirectoryInfo d in dd)
                this.CollectFiles(list, d);
        }

        public virtual FileInfo[] GetFiles(DirectoryInfo di)
        {
            di.Refresh();
            List<FileInfo> r = new List<FileInfo>();
            this.CollectFiles(r, di);

            return r.ToArray();
        }

        /// <summary>
        /// A cache is trusted only if it has more than two lines, starts with BEGIN, ends with END
        /// and holds exactly one line per matching file on disk. For example, 7 lines are valid for
        /// 5 files. Any other case rescans the folder and rewrites the cache. An empty file returns
        /// true with nothing loaded.
        /// </summary>
        public virtual bool ReadCacheFile(string compatibleInstrumentModel)
        {
            DirectoryInfo di = new DirectoryInfo(this.DataPath);
            di.Refresh();

            string fileName = this.DataPath + "cache.txt";
            if (!File.Exists(fileName))
            {
                this.LoadFolder(di, compatibleInstrumentModel);
                return this.SaveCacheFile();
            }

            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    string content = sr.ReadToEnd();
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Lines are split on CRLF, which is the line ending StreamWriter.WriteLine
                        // writes on Windows.
                        string[] s = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        if (s.Length <= 2)
                        {
                            // The reader is closed before the fallback because SaveCacheFile
                            // deletes the same file and writes it again.
                            sr.Close();
                            this.LoadFolder(di, compatibleInstrumentModel);
                            return this.SaveCacheFile();
                        }

                        if (s[0].IndexOf("BEGIN") != 0 || s[s.Length - 1].IndexOf("END") != 0)
                        {
                            sr.Close();
                            this.LoadFolder(di, compatibleInstrumentModel);
                            return this.SaveCacheFile();
                        }

                        // preloaded header mode...
                        int actualFiles = this.GetFiles(di).Length;
                        int cacheFiles = s.Length - 2;
                        if (cacheFiles != actualFiles)
                        {
                            sr.Close();
                            this.LoadFolder(di, compatibleInstrumentModel);
                            return this.SaveCacheFile();
                        }

                        for (int i = 1; i <= cacheFiles; i++)
                        {
                            FileInfoObject fio = new FileInfoObject(s[i]);
                            this.LoadFileObject(fio, compatibleInstrumentModel);
                        }
                    }
                    sr.Close();
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Base versions of these hooks do nothing and return false. A call made with a
        /// FileInfoObject argument binds to the typed Delete overload, not to this one.
        /// </summary>
        public virtual bool Add(object o)
        {
            return false;
        }

        public virtual bool Save(object o)
        {
            return false;
        }

        public virtual bool Delete(object o)
        {
            return false;
        }


        /// <summary>
        /// Handler signatures for the public change, create and delete event fields declared at the
        /// top of the class.
        /// </summary>
        public delegate void FileInfoChangedEventHandler(FileInfoObject o);
        public delegate void FileInfoCreatedEventHandler(FileInfoObject o);
        public delegate void FileInfoDeletedEventHandler(FileInfoObject o);
    }
}
