// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program; no registry serves its interop assembly):
// only the types and members that netSearch's PutGrid2Excel calls. It keeps the values written into the cells
// and the sheet's name, and SaveAs writes them to a real .xlsx through MiniExcel. Formatting calls do nothing.
using System.Collections.Generic;
using MiniExcelLibs;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105,
        xlCalculationManual = -4135
    }

    public enum Constants
    {
        xlAutomatic = -4105
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    /// <summary>
    /// Excel application: holds the active workbook.
    /// </summary>
    public class Application
    {
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public bool ScreenUpdating { get; set; }
        public XlCalculation Calculation { get; set; }
        public Workbooks Workbooks { get; private set; }
        public Workbook ActiveWorkbook { get; internal set; }
        public Window ActiveWindow { get; private set; }

        public Application()
        {
            Workbooks = new Workbooks(this);
            ActiveWindow = new Window();
        }

        /// <summary>
        /// Cells of the active sheet.
        /// </summary>
        public Range Cells
        {
            get { return ActiveWorkbook.ActiveSheet.Cells; }
        }

        public void Calculate()
        {
        }

        /// <summary>
        /// Quit does nothing in this stub, while Excel closes the application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Window
    {
        public bool FreezePanes { get; set; }
    }

    public class Workbooks
    {
        private Application objApp;

        internal Workbooks(Application objApplication)
        {
            objApp = objApplication;
        }

        /// <summary>
        /// New workbook with one sheet, made the active one.
        /// </summary>
        public Workbook Add(object Template)
        {
            // The Template argument is ignored here, while Excel bases the new workbook on it.
            objApp.ActiveWorkbook = new Workbook();
            return objApp.ActiveWorkbook;
        }
    }

    public class Workbook
    {
        public Worksheet ActiveSheet { get; private set; }

        public Workbook()
        {
            ActiveSheet = new Worksheet();
        }

        /// <summary>
        /// Write the active sheet's cells to an .xlsx file.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            Worksheet objSheet = ActiveSheet;
            List<Dictionary<string, object>> lstRows = new List<Dictionary<string, object>>();

            for (int r = 1; r <= objSheet.intMaxRow; r++)
            {
                Dictionary<string, object> dicRow = new Dictionary<string, object>();

                for (int c = 1; c <= objSheet.intMaxCol; c++)
                {
                    dicRow["C" + c] = objSheet.Cells[r, c].Value;
                }
                lstRows.Add(dicRow);
            }

            // Only Filename is used: the file is always .xlsx whatever FileFormat asks, while
            // Excel saves in the format given.
            MiniExcel.SaveAs((string)Filename, lstRows, false, objSheet.Name, ExcelType.XLSX, null, true);
        }
    }

    public class Worksheet
    {
        internal Dictionary<string, object> dicCells = new Dictionary<string, object>();
        internal int intMaxRow = 0;
        internal int intMaxCol = 0;

        public string Name { get; set; }
        public Range Cells { get; private set; }
        public Range Rows { get; private set; }

        public Worksheet()
        {
            Name = "Sheet1";
            Cells = new Range(this, 0, 0);
            Rows = Cells;
        }

        public Range get_Range(object Cell1)
        {
            // Cell1 is ignored and the whole sheet comes back, while Excel gives the range that
            // Cell1 names.
            return Cells;
        }
    }

    /// <summary>
    /// Range: one cell (row, column from 1) or the whole sheet (0, 0).
    /// </summary>
    public class Range
    {
        private Worksheet objSheet;
        private int intRow;
        private int intCol;

        internal Range(Worksheet objWorksheet, int intRowIndex, int intColumnIndex)
        {
            objSheet = objWorksheet;
            intRow = intRowIndex;
            intCol = intColumnIndex;
            Interior = new Interior();
        }

        public Range this[object RowIndex]
        {
            get { return new Range(objSheet, (int)RowIndex, 0); }
        }

        public Range this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(objSheet, (int)RowIndex, (int)ColumnIndex); }
        }

        public object Value
        {
            get
            {
                object objValue;

                objSheet.dicCells.TryGetValue(intRow + "," + intCol, out objValue);
                return objValue;
            }
            set
            {
                objSheet.dicCells[intRow + "," + intCol] = value;
                objSheet.intMaxRow = System.Math.Max(objSheet.intMaxRow, intRow);
                objSheet.intMaxCol = System.Math.Max(objSheet.intMaxCol, intCol);
            }
        }

        /// <summary>
        /// Standard height of a row in points.
        /// </summary>
        public double Height
        {
            // A fixed 15 in this stub, while Excel gives the range's real height in points.
            get { return 15; }
        }

        public double RowHeight { get; set; }
        public Interior Interior { get; private set; }

        public Range EntireColumn
        {
            // The same range comes back, while Excel widens it to the whole column.
            get { return this; }
        }

        public void Select()
        {
        }

        public void AutoFit()
        {
        }
    }

    public class Interior
    {
        public object Pattern { get; set; }
        public object PatternColorIndex { get; set; }
        public object Color { get; set; }
        public object TintAndShade { get; set; }
        public object PatternTintAndShade { get; set; }
    }
}
