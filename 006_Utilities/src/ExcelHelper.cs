using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace Utilities
{
    public class ExcelHelper : IDisposable
    {
        //Excel objects
        Microsoft.Office.Interop.Excel.Application excel_ = new ApplicationClass();
        string xlsFileName_;
        Workbook wb_;
        Worksheet ws_;
        int activeSheetIndex_;

        /// <summary>
        /// Initialization of object
        /// </summary>
        public ExcelHelper()
        {
            xlsFileName_ = "";
            IsOpen = false;
        }

        public ExcelHelper(string fileName)
        {
            xlsFileName_ = fileName;
        }

        public int ActiveSheetIndex
        {
            get { return activeSheetIndex_; }
            set { activeSheetIndex_ = value; }
        }

        /// <summary>
        /// Dispose
        /// </summary> 
        public void Dispose()
        {
            Close(true);
        }

        /// <summary>
        /// Open the Excel worksheet
        /// </summary>
        /// <returns>true/false: OK/Error </returns>
        public bool Open(bool isReadOnly, int activeSheetIndex, bool isVisible)
        {
            if (!IsOpen)
            {
                try
                {
                    //Open the worksheet
                    wb_ = excel_.Workbooks.Open(xlsFileName_, Type.Missing, isReadOnly, Type.Missing, Type.Missing, Type.Missing, true,
                        Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, true, Type.Missing);
                    ws_ = (Microsoft.Office.Interop.Excel.Worksheet)wb_.Worksheets.get_Item(activeSheetIndex);
                    excel_.Visible = isVisible;
                    activeSheetIndex_ = activeSheetIndex;

                    IsOpen = true;
                }
                catch (Exception ex)
                {
                    //Error 
                    System.Windows.Forms.MessageBox.Show("Failed to open the worksheet: " + ex.Message, "Excel Utility", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        public bool IsOpen { get; set; }

        /// <summary>
        /// Save the Excel file using the specified name
        /// </summary>
        /// <param name="fileName">Full path of the file or file name, if no path specified </param>
        public void SaveAs(string fileName)
        {
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return;

            ws_.SaveAs(fileName, Type.Missing, Type.Missing, Type.Missing, false, false, Type.Missing, Type.Missing,
                        Type.Missing, true);
        }

        /// <summary>
        /// Save the Excel file with the name it was opened
        /// </summary>
        public void Save()
        {
            if (wb_ != null && !wb_.ReadOnly)
                wb_.Save();
        }

        /// <summary>
        /// Pre-printing formatting and entire worksheet printing
        /// </summary>
        /// <param name="portrait">If true, print in portrait; otherwise in landscape</param>
        public void Print(bool portrait)
        {
            try
            {
                if (Open(true, activeSheetIndex_, true))
                {
                    if (portrait)
                        ws_.PageSetup.Orientation = XlPageOrientation.xlPortrait;
                    else
                        ws_.PageSetup.Orientation = XlPageOrientation.xlLandscape;

                    ws_.PrintOut(Type.Missing, Type.Missing, 1, true, Type.Missing, false, Type.Missing, Type.Missing);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Close the Excel worksheet
        /// </summary>
        /// <param name="saveChanges">Save the changes?</param>
        public void Close(bool saveChanges)
        {
            try
            {
                if (wb_ != null )
                {
                    if (IsOpen)
                    {
                        if (saveChanges)
                            Save();
                        wb_.Close(false, false, Type.Missing);
                    }
                }
                IsOpen = false;
            }
            catch (Exception)
            { }
           
        }

        /// <summary>
        /// Start a new worksheet
        /// </summary>
        /// <returns>bool true/false: ok even if not saved / failed 
        ///         Saving is left to the calling routine </returns>
        public bool Activate()
        {
            try
            {
                Microsoft.Office.Interop.Excel.Workbook wb = excel_.Workbooks.Add(Type.Missing);
                excel_.Visible = true;
                ws_ = (Microsoft.Office.Interop.Excel.Worksheet)excel_.ActiveSheet;
            }
            catch (Exception ex)
            {
                //Error 
                System.Windows.Forms.MessageBox.Show("Failed to activate the worksheet: " + ex.Message, "Excel Utility", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read the contents of a cell
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        public object ReadCell(int row, int column)
        {
            Debug.Assert(ws_ != null);
            return ((Range)ws_.Cells[row, column]).Value2;
        }

        /// <summary>
        /// Write to a cell
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        /// <param name="item">Item to write</param>
        public void WriteToCell(int row, int column, string item)
        {
            Debug.Assert(ws_ != null);
            try
            {
                ((Range)ws_.Cells[row, column]).Value2 = item;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Row format as bold
        /// </summary>
        public void BoldRow(int row)
        {
            Debug.Assert(ws_ != null);
            ((Range)ws_.Cells[row, 1]).EntireRow.Font.Bold = true;
        }

        /// <summary>
        /// Set the number format of a column
        /// </summary>
        public void FormatColumn(int col, string format)
        {
            Debug.Assert(ws_ != null);
            ((Range)ws_.Cells[1, col]).EntireColumn.NumberFormat = format;
        }

        public void FormatColumnText(int col)
        {
            Debug.Assert(ws_ != null);
            ((Range)ws_.Cells[1, col]).EntireColumn.NumberFormat = "@";
        }

        /// <summary>
        /// Set column width
        /// </summary>
        public void SetColumnWidth(int col, int width)
        {
            Debug.Assert(ws_ != null);
            ((Range)ws_.Cells[1, col]).EntireColumn.ColumnWidth = width;
        }

        /// <summary>
        /// Auto-fit column
        /// </summary>
        public void AutoFitColumn(int col)
        {
            Debug.Assert(ws_ != null);
            ((Range)ws_.Cells[1, col]).EntireColumn.AutoFit();
        }

        public void SetCellBackColor(int row, int col, ColorIndex colorIndex)
        {
            Debug.Assert(ws_ != null);
            ((Range)ws_.Cells[row, col]).Interior.ColorIndex = (int)colorIndex;
        }
    }
}
