using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace POSApp.Behaviours
{
    /// <summary>
    /// Writes report data to an Excel workbook in the user's Downloads folder and shows it. Row 1
    /// holds the report type and the date range, row 2 the column headers, the data starts on row 3.
    /// </summary>
    public class ExcelUtility
    {
        private Excel.Application excel;
        private Excel.Workbook workbook;

        /// <summary>
        /// saveAsLocation names the file (a timestamp is added), or with isFolder the folder the
        /// file is saved in. selectedColumns, when given, limits the sheet to those columns.
        /// Returns false if Excel cannot be started or any step fails.
        /// </summary>
        public static bool WriteDataTableToExcel(DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType,
            string from = null, string to = null, bool isFolder = false, List<string> selectedColumns = null,
            bool isOutstandingBalanceExport = false, string glAsOfDate = null)
        {
            var utility = new ExcelUtility();
            try
            {
                var columns = dataTable.Columns.Cast<DataColumn>().Where(c => selectedColumns == null || selectedColumns.Contains(c.ColumnName)).ToList();
                Excel.Worksheet sheet = utility.OpenSheet(worksheetName);
                sheet.Cells[1, 1] = ReporType;
                if (from != null)
                    sheet.Cells[1, 2] = "From Date : " + Convert.ToDateTime(from).ToShortDateString();
                if (to != null)
                    sheet.Cells[1, 3] = "To Date : " + Convert.ToDateTime(to).ToShortDateString();
                if (isOutstandingBalanceExport && glAsOfDate != null)
                    sheet.Cells[1, 4] = "GL As Of Date : " + Convert.ToDateTime(glAsOfDate).ToShortDateString();
                for (int j = 1; j <= columns.Count; j++)
                {
                    sheet.Cells[2, j] = columns[j - 1].ColumnName;
                    sheet.Cells[2, j].Font.Bold = true;
                }
                int row = 3;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    for (int j = 1; j <= columns.Count; j++)
                        sheet.Cells[row, j] = dataRow[columns[j - 1]].ToString();
                    row++;
                }
                return utility.Save(sheet, isFolder ? Path.Combine(saveAsLocation, worksheetName) : Path.Combine(DownloadsFolder, saveAsLocation));
            }
            catch (Exception)
            {
                utility.Abort();
                return false;
            }
        }

        /// <summary>
        /// A titled list: row 1 holds the report title and the number of rows, row 2 the column
        /// headers, the data starts on row 3. Callers name reportTitle and countTitle; countTitle
        /// is an object so that calls with four positional strings keep the overload above.
        /// </summary>
        public static bool WriteDataTableToExcel(DataTable dataTable, string worksheetName, string reportTitle, object countTitle)
        {
            var utility = new ExcelUtility();
            try
            {
                Excel.Worksheet sheet = utility.OpenSheet(worksheetName);
                sheet.Cells[1, 1] = reportTitle;
                sheet.Cells[1, 2] = countTitle + " : " + dataTable.Rows.Count;
                for (int j = 1; j <= dataTable.Columns.Count; j++)
                {
                    sheet.Cells[2, j] = dataTable.Columns[j - 1].ColumnName;
                    sheet.Cells[2, j].Font.Bold = true;
                }
                int row = 3;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    for (int j = 1; j <= dataTable.Columns.Count; j++)
                        sheet.Cells[row, j] = dataRow[j - 1].ToString();
                    row++;
                }
                return utility.Save(sheet, Path.Combine(DownloadsFolder, worksheetName.Replace(" ", string.Empty)));
            }
            catch (Exception)
            {
                utility.Abort();
                return false;
            }
        }

        /// <summary>
        /// One block per member: the member's name, then a row for each of the member's records,
        /// under a title row with the date and the number of records.
        /// </summary>
        public static bool MembershipBillingGroupByMemberToExcel<T>(List<T> records, string worksheetName, string reportTitle, string countTitle, string date)
        {
            var utility = new ExcelUtility();
            try
            {
                DataTable dataTable = ListToDatatableConvertUtility.ConvertToDataTable(records);
                Excel.Worksheet sheet = utility.OpenSheet(worksheetName);
                sheet.Cells[1, 1] = reportTitle;
                sheet.Cells[1, 2] = date;
                sheet.Cells[1, 3] = countTitle + " : " + records.Count;
                int row = 2;
                foreach (var member in dataTable.Rows.Cast<DataRow>().GroupBy(r => r[0]))
                {
                    sheet.Cells[row, 1] = member.Key?.ToString();
                    sheet.Cells[row, 1].Font.Bold = true;
                    row++;
                    for (int j = 1; j <= dataTable.Columns.Count; j++)
                        sheet.Cells[row, j] = dataTable.Columns[j - 1].ColumnName;
                    row++;
                    foreach (DataRow dataRow in member)
                    {
                        for (int j = 1; j <= dataTable.Columns.Count; j++)
                            sheet.Cells[row, j] = dataRow[j - 1].ToString();
                        row++;
                    }
                }
                return utility.Save(sheet, Path.Combine(DownloadsFolder, worksheetName.Replace(" ", string.Empty)));
            }
            catch (Exception)
            {
                utility.Abort();
                return false;
            }
        }

        /// <summary>
        /// Closes the Excel instance of an export that is still running.
        /// </summary>
        public void Abort()
        {
            excel?.Quit();
            excel = null;
        }

        private static string DownloadsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

        private Excel.Worksheet OpenSheet(string worksheetName)
        {
            excel = new Excel.Application();
            excel.Visible = false;
            excel.DisplayAlerts = false;
            workbook = excel.Workbooks.Add(Type.Missing);
            Excel.Worksheet sheet = (Excel.Worksheet)workbook.ActiveSheet;
            sheet.Name = worksheetName;
            return sheet;
        }

        private bool Save(Excel.Worksheet sheet, string path)
        {
            sheet.Columns.AutoFit();
            workbook.SaveAs(path + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls");
            excel.Visible = true;
            return true;
        }
    }
}
