using Excel = Microsoft.Office.Interop.Excel;

namespace WPFExcelReport
{
    /// <summary>
    /// Drives Excel for the reports: opens the template and writes into a new sheet.
    /// </summary>
    public class ExcelAgent
    {
        public Excel.Application _app = new Excel.Application();
        private Excel.Workbook workBook;
        public Excel.Worksheet WorkSheet;
        public string strExcelFile;

        public void Open(string path)
        {
            workBook = _app.Workbooks.Open(path);
        }

        /// <summary>
        /// Adds a sheet named sheetName, into which the report then writes.
        /// </summary>
        public void CreateNewSheet(string sheetName, string reportKeyword, string time, string title, string remark)
        {
            WorkSheet = (Excel.Worksheet)workBook.Worksheets.Add();
            WorkSheet.Name = sheetName;
        }

        public void SetCellValue(int row, int col, string value)
        {
            WorkSheet.Cells[row, col] = value;
        }
    }
}
