/*
 * The History tab: the history records of the history folder, newest first. Selecting one loads
 * its file and shows its method data; a file the watcher reports is added to the list.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Utilities;

namespace TalvoTor
{
    public class HistoryLayoutControl : UserControl
    {
        private ListView listViewHistory = new ListView { Dock = DockStyle.Left, Width = 460, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private PropertyGrid gridMethodData = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
        private TreatmentInfoPanel treatmentInfoPanel = new TreatmentInfoPanel { Dock = DockStyle.Bottom, Height = 300 };

        public bool Initialized = false;

        public HistoryLayoutControl()
        {
            listViewHistory.Columns.Add("Method", 180);
            listViewHistory.Columns.Add("Date", 150);
            listViewHistory.Columns.Add("File", 120);
            listViewHistory.SelectedIndexChanged += listViewHistory_SelectedIndexChanged;
            Controls.Add(gridMethodData);
            Controls.Add(treatmentInfoPanel);
            Controls.Add(listViewHistory);
        }

        public void Initialize()
        {
            PreloadExistingHistoryFiles();
            Initialized = true;
        }

        public void OnTabClick()
        {
        }

        static string HistoryFolder
        {
            get { return SystemSettings.Only.HistoryFilesFolder; }
        }

        public static FileInfo FindLastHistoryFile()
        {
            if (!Directory.Exists(HistoryFolder))
                return null;
            return new DirectoryInfo(HistoryFolder).GetFiles("*" + SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION)
                .OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
        }

        public void PreloadExistingHistoryFiles()
        {
            if (InvokeRequired && IsHandleCreated)
            {
                Invoke(new MethodInvoker(PreloadExistingHistoryFiles));
                return;
            }
            listViewHistory.Items.Clear();
            if (Directory.Exists(HistoryFolder))
                foreach (FileInfo fi in new DirectoryInfo(HistoryFolder).GetFiles("*" + SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION))
                    AddRecord(fi);
            SortHistoryRecords();
        }

        void AddRecord(FileInfo fi)
        {
            MethodHistory history = MethodHistory.PreloadFromFile(fi, true);
            string name = history != null && history.Method != null ? history.Method.Name : Path.GetFileNameWithoutExtension(fi.Name);
            ListViewItem item = new ListViewItem(new string[] { name, fi.LastWriteTime.ToString("g"), fi.Name });
            item.Tag = fi;
            listViewHistory.Items.Add(item);
        }

        public void LoadHistoryMethodInfo(string path)
        {
            if (InvokeRequired && IsHandleCreated)
            {
                Invoke(new Action<string>(LoadHistoryMethodInfo), path);
                return;
            }
            foreach (ListViewItem item in listViewHistory.Items)
                if (((FileInfo)item.Tag).FullName == path)
                    listViewHistory.Items.Remove(item);
            AddRecord(new FileInfo(path));
        }

        /// <summary>
        /// Newest first.
        /// </summary>
        public void SortHistoryRecords()
        {
            if (InvokeRequired && IsHandleCreated)
            {
                Invoke(new MethodInvoker(SortHistoryRecords));
                return;
            }
            ListViewItem[] items = listViewHistory.Items.Cast<ListViewItem>().OrderByDescending(i => ((FileInfo)i.Tag).LastWriteTime).ToArray();
            listViewHistory.Items.Clear();
            listViewHistory.Items.AddRange(items);
        }

        public void SetMethodDataProperties(MethodHistory history)
        {
            gridMethodData.SelectedObject = history;
        }

        private void listViewHistory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewHistory.SelectedItems.Count == 0)
                return;
            MethodHistory history = MethodHistory.CreateFromFile((FileInfo)listViewHistory.SelectedItems[0].Tag);
            SetMethodDataProperties(history);
        }
    }
}
