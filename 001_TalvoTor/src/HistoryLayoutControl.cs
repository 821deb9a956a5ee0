/*
 * The History tab: the history records of the history folder (method, start, result), newest
 * first. Selecting one shows its method data and steps, and its power and temperature rows in the
 * TreatmentInfoPanel's plots; a file the watcher reports is added to the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Utilities;

namespace TalvoTor
{
    public class HistoryLayoutControl : UserControl
    {
        /// <summary>
        /// Each item's Tag holds the MethodHistory it shows. The reload, sort and selection code
        /// all cast the Tag back to MethodHistory. Because MultiSelect is false, SelectedItems[0]
        /// is the only selection.
        /// </summary>
        private ListView listViewHistory = new ListView { Dock = DockStyle.Left, Width = 420, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private ListView listViewSteps = new ListView { Dock = DockStyle.Top, Height = 160, View = View.Details, FullRowSelect = true };
        /// <summary>
        /// Holds the info grid and the power and temperature plots that SetMethodDataProperties
        /// fills for the selected record.
        /// </summary>
        private TreatmentInfoPanel treatmentInfoPanel = new TreatmentInfoPanel { Dock = DockStyle.Fill };

        /// <summary>
        /// Set to true only after Initialize has built the list once.
        /// </summary>
        public bool Initialized = false;

        /// <summary>
        /// The steps list and the info panel are still empty here. The list fills in Initialize,
        /// and the steps and plots fill when a record is selected.
        /// </summary>
        public HistoryLayoutControl()
        {
            listViewHistory.Columns.Add("Method", 160);
            listViewHistory.Columns.Add("Date", 150);
            listViewHistory.Columns.Add("Result", 100);
            listViewSteps.Columns.Add("Step", 160);
            listViewSteps.Columns.Add("Settings", 460);
            listViewHistory.SelectedIndexChanged += listViewHistory_SelectedIndexChanged;
            Controls.Add(treatmentInfoPanel);
            Controls.Add(listViewSteps);
            // WinForms docks the control added last first. So the history list takes the left
            // strip, the steps list takes the top of what remains, and the info panel fills the
            // rest.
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

        /// <summary>
        /// Read from the settings on each use, so a changed folder applies from the next call on.
        /// </summary>
        static string HistoryFolder
        {
            get { return SystemSettings.Only.HistoryFilesFolder; }
        }

        /// <summary>
        /// Returns null when the folder is missing or holds no history file. It picks by
        /// LastWriteTime, whereas the list is ordered by each record's StartTime.
        /// </summary>
        public static FileInfo FindLastHistoryFile()
        {
            if (!Directory.Exists(HistoryFolder))
                return null;
            return new DirectoryInfo(HistoryFolder).GetFiles("*" + SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION)
                .OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds the list from scratch on the UI thread. A missing folder leaves the list empty,
        /// and files that AddRecord cannot read are left out.
        /// </summary>
        public void PreloadExistingHistoryFiles()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PreloadExistingHistoryFiles));
                return;
            }
            // Clearing first keeps a second call from duplicating every record.
            listViewHistory.Items.Clear();
            if (Directory.Exists(HistoryFolder))
                foreach (FileInfo fi in new DirectoryInfo(HistoryFolder).GetFiles("*" + SystemSettings.FILE_EXTENSION.HISTORY_FILE_EXTENSION))
                    AddRecord(fi);
            SortHistoryRecords();
        }

        /// <summary>
        /// Appends one unsorted item with the method name, the start time in the "g" short
        /// date/time format, and the status. A file that CreateFromFile returns null for is skipped
        /// with no item.
        /// </summary>
        void AddRecord(FileInfo fi)
        {
            MethodHistory history = MethodHistory.CreateFromFile(fi);
            if (history == null)
                return;
            ListViewItem item = new ListViewItem(new string[] { history.Method.Name, history.OperationData.StartTime.ToString("g"), history.OperationData.Status });
            item.Tag = history;
            listViewHistory.Items.Add(item);
        }

        /// <summary>
        /// Replaces the file's record instead of adding a second one. The old item is removed
        /// before the file is read again, so a file that no longer reads leaves no item at all. The
        /// new item goes to the end, and no sort is called here.
        /// </summary>
        public void LoadHistoryMethodInfo(string path)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(LoadHistoryMethodInfo), path);
                return;
            }
            // During a run the watcher reports every append to the run's file; the list is
            // reloaded when the run finishes (MainForm's MethodFinished).
            if (Global.RunningMode != RunningMode.Idle)
                return;
            // A snapshot with ToArray lets items be removed without changing the collection being
            // enumerated.
            foreach (ListViewItem item in listViewHistory.Items.Cast<ListViewItem>().ToArray())
                if (((MethodHistory)item.Tag).FullName == path)
                    listViewHistory.Items.Remove(item);
            AddRecord(new FileInfo(path));
        }

        /// <summary>
        /// Newest first.
        /// </summary>
        public void SortHistoryRecords()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SortHistoryRecords));
                return;
            }
            // OrderByDescending is stable, so records with equal start times keep their current
            // relative order.
            ListViewItem[] items = listViewHistory.Items.Cast<ListViewItem>().OrderByDescending(i => ((MethodHistory)i.Tag).OperationData.StartTime).ToArray();
            listViewHistory.Items.Clear();
            listViewHistory.Items.AddRange(items);
        }

        /// <summary>
        /// Method name, start, end and result in the run info grid, the steps in the list and the
        /// run-time rows in the power and temperature plots, over the run's elapsed seconds.
        /// </summary>
        public void SetMethodDataProperties(MethodHistory history)
        {
            // The grid is cleared first so rows from the previously selected record do not remain.
            PropertiesGridPanel info = treatmentInfoPanel.InfoPropertiesPanel;
            info.ClearProperties();
            info.AddProperty("Method", history.Method.Name);
            info.AddProperty("Start", history.OperationData.StartTime.ToString());
            info.AddProperty("End", history.OperationData.EndTime.ToString());
            info.AddProperty("Result", history.OperationData.Status);
            info.Refresh();
            listViewSteps.Items.Clear();
            // Top-level steps get no indent. AddStep indents their children.
            foreach (RunStep step in history.Method.Steps)
                AddStep(step, "");
            Plot(treatmentInfoPanel.PowerPlotControl, history.RuntimeDataEvents, r => r.PowerWatts);
            Plot(treatmentInfoPanel.TemperaturePlotControl, history.RuntimeDataEvents, r => r.TemperatureCelsius);
        }

        /// <summary>
        /// Depth-first: each step is listed before its children, and each level adds four spaces. A
        /// grandchild of a top-level step therefore starts with eight spaces.
        /// </summary>
        void AddStep(RunStep step, string indent)
        {
            listViewSteps.Items.Add(new ListViewItem(new string[] { indent + step.TypeString, step.GetPropertiesString() }));
            foreach (RunStep child in step.Steps)
                AddStep(child, indent + "    ");
        }

        static void Plot(RunningPlotControl plot, List<RuntimeDataEventInfo> rows, Func<RuntimeDataEventInfo, float> value)
        {
            // Reset comes first so the previous record's curve goes away even when this record has
            // no rows.
            plot.Reset();
            if (rows.Count == 0)
                return;
            // X runs to the largest elapsed time. For example, rows at 0 s, 30 s and 90 s give
            // MaxXValue 90.
            plot.MaxXValue = (float)rows.Max(r => r.Time.TotalSeconds);
            // The Y range is padded by 1 on each side, and the limit lines mark the real minimum
            // and maximum. For example, temperatures 20 to 35 give a range of 19 to 36 with lines
            // at 20 and 35. A constant 50 gives 49 to 51 with both lines at 50.
            plot.MinYValue = rows.Min(value) - 1;
            plot.MaxYValue = rows.Max(value) + 1;
            plot.AddHorizontalLimit(plot.MinYValue + 1);
            plot.AddHorizontalLimit(plot.MaxYValue - 1);
            foreach (RuntimeDataEventInfo r in rows)
                plot.PlotCoordinate((float)r.Time.TotalSeconds, value(r));
            plot.Draw();
        }

        /// <summary>
        /// The event also fires when the selection is cleared, so the Count check keeps the cast
        /// from running on an empty selection.
        /// </summary>
        private void listViewHistory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewHistory.SelectedItems.Count == 0)
                return;
            SetMethodDataProperties((MethodHistory)listViewHistory.SelectedItems[0].Tag);
        }
    }
}
