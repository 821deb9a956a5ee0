// Stand-in for Microsoft.Office.Interop.Excel (the COM interop types of Microsoft Excel, which
// needs Excel installed): only the members ExcelHelper calls. Workbooks and cells live in memory;
// opening, saving and printing files need Excel and throw NotSupportedException.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }

    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }

    public class Application
    {
        public Application() { Workbooks = new Workbooks(this); }
        public Workbooks Workbooks { get; private set; }
        public bool Visible { get; set; }
        public object ActiveSheet { get; internal set; }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        private readonly Application app_;
        internal Workbooks(Application app) { app_ = app; }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            throw new NotSupportedException("Reading Excel files needs Microsoft Excel.");
        }

        public Workbook Add(object Template)
        {
            Workbook wb = new Workbook();
            app_.ActiveSheet = wb.Worksheets.get_Item(1);
            return wb;
        }
    }

    public class Workbook
    {
        public Workbook() { Worksheets = new Sheets(); }
        public Sheets Worksheets { get; private set; }
        public bool ReadOnly { get; set; }
        public void Save() { throw new NotSupportedException("Saving Excel files needs Microsoft Excel."); }
        /// <summary>
        /// Ignores SaveChanges and does nothing, unlike Excel, which can save and does close the
        /// workbook.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets_ = new List<Worksheet> { new Worksheet() };
        /// <summary>Index counts from 1, as in Excel.</summary>
        public object get_Item(object Index) { return sheets_[Convert.ToInt32(Index) - 1]; }
    }

    public class Worksheet
    {
        public Worksheet() { PageSetup = new PageSetup(); Cells = new Range(new Dictionary<long, object>(), 0, 0); }
        public PageSetup PageSetup { get; private set; }
        public Range Cells { get; private set; }

        public void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            throw new NotSupportedException("Saving Excel files needs Microsoft Excel.");
        }

        public object PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter,
            object PrintToFile, object Collate, object PrToFileName)
        {
            throw new NotSupportedException("Printing needs Microsoft Excel.");
        }
    }

    public class PageSetup
    {
        public XlPageOrientation Orientation { get; set; }
    }

    /// <summary>A cell (row, column from 1), a whole row or column (the other 0), or all cells (both 0).</summary>
    public class Range
    {
        private readonly Dictionary<long, object> cells_;
        private readonly int row_, column_;

        internal Range(Dictionary<long, object> cells, int row, int column)
        {
            cells_ = cells; row_ = row; column_ = column;
            Font = new Font(); Interior = new Interior();
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            // Each access builds a new Range. Font, Interior, NumberFormat and ColumnWidth set
            // through it are therefore lost, unlike Excel, where they change the sheet; only
            // Value2 persists.
            get { return new Range(cells_, Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex)); }
        }

        public object Value2
        {
            get { object v; cells_.TryGetValue(((long)row_ << 32) + column_, out v); return v; }
            // On EntireRow, EntireColumn or Cells this stores one entry under a 0 index, unlike
            // Excel, which fills every cell of the range.
            set { cells_[((long)row_ << 32) + column_] = value; }
        }

        public Range EntireRow { get { return new Range(cells_, row_, 0); } }
        public Range EntireColumn { get { return new Range(cells_, 0, column_); } }
        public Font Font { get; private set; }
        public Interior Interior { get; private set; }
        public object NumberFormat { get; set; }
        public object ColumnWidth { get; set; }
        /// <summary>
        /// Resizes nothing, unlike Excel.
        /// </summary>
        public object AutoFit() { return true; }
    }

    public class Font
    {
        public object Bold { get; set; }
    }

    public class Interior
    {
        public object ColorIndex { get; set; }
    }
}
