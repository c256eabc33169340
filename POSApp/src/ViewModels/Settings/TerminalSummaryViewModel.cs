/*
 * Loads, prints and exports one terminal's daily sales summary and payment breakdown for a
 * settings screen. The constructor seeds both collections, the terminal name and the location,
 * sets the date to now, and wires three commands. Search asks POSDataAccess for the chosen date
 * and, on success, replaces both collections on the UI dispatcher. Export turns both collections
 * into DataTables, and WriteDataTableToExcel lays them out on one sheet through Excel interop and
 * saves it to the user's Downloads folder.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.PrintReceipt;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace POSApp.ViewModels.Settings
{
    public class TerminalSummaryViewModel : ViewModelBase
    {
        private ObservableCollection<TerminalDailySummary> terminalDailyPaymentBreakdownCollection;
        private ObservableCollection<TerminalDailySummary> terminalDailySummaryCollection;
        public ICommand SearchCommand { get; set; }
        public ICommand PrintTerminalSummaryReceiptCommand { get; set; }
        public ICommand ExportTerminalMannagementSummaryIntoExcelCommand { get; set; }
        /// <summary>
        /// The setter raises a change because search assigns a whole new collection, and bound
        /// views must switch to the new instance.
        /// </summary>
        public ObservableCollection<TerminalDailySummary> TerminalDailyPaymentBreakdownCollection { get { return this.terminalDailyPaymentBreakdownCollection; } set { this.terminalDailyPaymentBreakdownCollection = value; this.RaisePropertyChanged("TerminalDailyPaymentBreakdownCollection"); } }
        public ObservableCollection<TerminalDailySummary> TerminalDailySummaryCollection { get { return this.terminalDailySummaryCollection; } set { this.terminalDailySummaryCollection = value; this.RaisePropertyChanged("TerminalDailySummaryCollection"); } }
        public int TerminalId { get; set; }
        public int CourseId { get; set; }
        private DateTime selectedDate;
        public DateTime SelectedDate { get { return this.selectedDate; } set { selectedDate = value; this.RaisePropertyChanged("SelectedDate"); } }
        private string terminalName;
        /// <summary>
        /// TerminalName and LocationTitle raise no change notification; only the constructor sets
        /// them, and they are passed on to the printed receipt.
        /// </summary>
        public string TerminalName { get { return terminalName; } set { terminalName = value; } }
        private string locationTitle;
        public string LocationTitle { get { return locationTitle; } set { locationTitle = value; } }

        public TerminalSummaryViewModel(ObservableCollection<TerminalDailySummary> terminalDailySummaryCollection, ObservableCollection<TerminalDailySummary> terminalDailyPaymentBreakdownCollection, int courseId, int terminalId, string terminalName, string locationTitle)
        {
            TerminalDailySummaryCollection = terminalDailySummaryCollection;
            TerminalDailyPaymentBreakdownCollection = terminalDailyPaymentBreakdownCollection;
            TerminalName = terminalName;
            LocationTitle = locationTitle;
            TerminalId = terminalId;
            CourseId = courseId;
            // Search formats only the date part, so the time of day from DateTime.Now never
            // reaches the request.
            SelectedDate = DateTime.Now;
            SearchCommand = new DelegateCommand<object>(OnSearchTerminalSummarybyDate);
            PrintTerminalSummaryReceiptCommand = new DelegateCommand(PrintTerminalSummaryReceipt);
            ExportTerminalMannagementSummaryIntoExcelCommand = new DelegateCommand(ExportTerminalMannagementSummaryIntoExcel);
        }

        void OnSearchTerminalSummarybyDate(object obj)
        {
            // Only year, month and day are sent, zero-padded with dashes, independent of the
            // user's culture.
            string selected = SelectedDate.ToString("yyyy-MM-dd");
            // The course comes from the application-wide selected course rather than the CourseId
            // property, while the terminal comes from this instance.
            POSDataAccess.GetTerminalDailySummary(new
            {
                course_id = ApplicationData.Instance.SelectedCourse.ID,
                terminal_id = TerminalId,
                date = selected
            },
            xx =>
            {
                var x = xx;
                // An unauthorized response logs the user out and returns before any other
                // handling, so the collections are left untouched.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    // Replacing the collections through the dispatcher makes the property-change
                    // notifications fire on the UI thread that owns the bound views.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var paymentlist = JsonConvert.DeserializeObject<TerminalDailySummaryResponseBody>(x.Content);
                        TerminalDailySummaryCollection = new ObservableCollection<TerminalDailySummary>(paymentlist.Record.Summary);
                        TerminalDailyPaymentBreakdownCollection = new ObservableCollection<TerminalDailySummary>(paymentlist.Record.PaymentSummary);
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized goes here, and both collections
                    // keep their previous contents.
                    HandleUnprocessableResponseErrorMessage();
                }

            });


        }
        void PrintTerminalSummaryReceipt()
        {
            // Constructing the receipt object is the entire print step; the instance is not kept.
            var xc = new PrintTerminalSummaryReceipt(TerminalDailySummaryCollection, TerminalDailyPaymentBreakdownCollection, SelectedDate, TerminalName, LocationTitle);
        }
        public void ExportTerminalMannagementSummaryIntoExcel()
        {
            // Each summary entry becomes a two-field row of description and amount; the breakdown
            // rows below carry four fields each.
            var ResultListSummary = TerminalDailySummaryCollection.Select(x => new
            {
                _description = x.Key,
                _Amount = x.Value

            }).ToList();
            var ResultlistBreakDown = TerminalDailyPaymentBreakdownCollection.Select(x => new
            {
                _paymenttype = x.PaymentType,
                _saleAmount = x.SaleAmount,
                _refundAmount = x.RefundAmount,
                _totalAmounrtotal = x.TotalAmount,


            }).ToList();
            // Call WriteDataTableToExcel on button click

            string selectDate = SelectedDate.ToString();
            var datatablefromSummary = ListToDatatableConvertUtility.ConvertToDataTable(ResultListSummary);
            var dataTableFromPaymentBreakdown = ListToDatatableConvertUtility.ConvertToDataTable(ResultlistBreakDown);
            // The date goes over as a culture-formatted string and WriteDataTableToExcel parses it
            // back with Convert.ToDateTime in the same culture.
            if (!WriteDataTableToExcel(datatablefromSummary, dataTableFromPaymentBreakdown,
                                          "TerminalDailySummary", "", "TERMINAL DAILY SUMMARY", selectDate))
            {
                MessageBox.Show("Unable to export the report", "Fenvoria");
            }
        }
        /// <summary>
        /// Sheet layout: row 1 holds the report title and date, row 2 the summary headers, then one
        /// row per summary record, a blank row, a "PAYMENT BREAKDOWN" label, the breakdown headers
        /// and its rows. With 4 summary rows, data fills rows 3 to 6, the label lands on row 8,
        /// headers on row 9 and breakdown data starts at row 10.
        /// </summary>
        public static bool WriteDataTableToExcel(DataTable TerminalSummarydataTable, DataTable PaymentBreakDowndataTable,
                                          string worksheetName, string saveAsLocation, string ReporType, string Date)
        {
            Microsoft.Office.Interop.Excel.Application excel = null;
            Microsoft.Office.Interop.Excel.Workbook excelworkBook = null;
            Microsoft.Office.Interop.Excel.Worksheet excelSheet = null;
            try
            {
                excel = new Microsoft.Office.Interop.Excel.Application();
                // Excel stays hidden with alerts off while the sheet is built, so no prompts
                // interrupt the automation.
                excel.Visible = false;
                excel.DisplayAlerts = false;
                excelworkBook = excel.Workbooks.Add(Type.Missing);
                // column headings

                excelSheet = ((Microsoft.Office.Interop.Excel.Worksheet)excelworkBook.ActiveSheet);
                excelSheet.Name = worksheetName;
                excelSheet.Cells[1, 1] = ReporType;
                excelSheet.Cells[1, 2] = "Date : " + Convert.ToDateTime(Date).ToShortDateString();
                // The summary header row gets the dark blue fill with white bold text, spanning as
                // many columns as the summary table has.
                FormattingExcelCells(excelSheet.Range[excelSheet.Cells[2, 1],
                                                  excelSheet.Cells[2, TerminalSummarydataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);

                // Column  
                for (var i = 1; i <= TerminalSummarydataTable.Columns.Count; i++)
                {
                    // Excel cells are 1-based while DataTable columns are 0-based, hence the i -
                    // 1.
                    excelSheet.Cells[2, i] = TerminalSummarydataTable.Columns[i - 1].ColumnName;
                }
                var rowvariable = 3;
                foreach (DataRow dataRow in TerminalSummarydataTable.Rows)
                {
                    for (var i = 1; i <= TerminalSummarydataTable.Columns.Count; i++)
                    {
                        excelSheet.Cells[rowvariable, i] = dataRow[i - 1].ToString();
                    }
                    rowvariable++;
                }
                // The extra increment leaves one empty row between the summary block and the
                // breakdown label.
                rowvariable = rowvariable + 1;
                excelSheet.Cells[rowvariable, 1] = "PAYMENT BREAKDOWN".ToString();
                rowvariable = rowvariable + 1;
                FormattingExcelCells(excelSheet.Range[excelSheet.Cells[rowvariable, 1],
                                                 excelSheet.Cells[rowvariable,
                                                 PaymentBreakDowndataTable.Columns.Count]], "#000099", System.Drawing.Color.White, true);
                //Headers
                for (var i = 1; i <= PaymentBreakDowndataTable.Columns.Count; i++)
                {
                    excelSheet.Cells[rowvariable, i] = PaymentBreakDowndataTable.Columns[i - 1].ColumnName;
                }
                rowvariable++;
                // Unlike the summary loop, this one indexes from 0, so the column offset is j + 1
                // on the Excel side.
                for (var i = 0; i <= PaymentBreakDowndataTable.Rows.Count - 1; i++)
                {
                    for (var j = 0; j <= PaymentBreakDowndataTable.Columns.Count - 1; j++)
                    {
                        excelSheet.Cells[rowvariable, j + 1] = PaymentBreakDowndataTable.Rows[i][j].ToString();
                    }
                    rowvariable++;
                }
                //AutoFit Columns
                Microsoft.Office.Interop.Excel.Range columnsCount =
                        excelSheet.Range[excelSheet.Cells[1, 1], excelSheet.Cells[rowvariable, PaymentBreakDowndataTable.Columns.Count]];
                columnsCount.EntireColumn.AutoFit();
                Microsoft.Office.Interop.Excel.Borders border = columnsCount.Borders;
                border.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                border.Weight = 2d;
                // Save file to Downloads Folder
                var splPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                // The file name carries a timestamp of day, month, two-digit year and a 12-hour
                // clock time with no AM/PM marker, and the .xls extension.
                splPath = splPath + @"\TerminalDailySummary_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                excelworkBook.SaveAs(splPath,
                                     Type.Missing, Type.Missing, Type.Missing,
                                     Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                                     Type.Missing, Type.Missing, Type.Missing,
                                     Type.Missing, Type.Missing);
                // After saving, Excel is shown so the user sees the workbook; this instance is
                // left running and never quit on success.
                excel.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from Excel automation, including a missing Office install, ends up
                // here as a false return, which ExportTerminalMannagementSummaryIntoExcel reports.
                if (excel != null)
                {
                    // Quit is called only on failure, so a half-built hidden instance does not
                    // stay open.
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                // Only the local references are cleared here; the Excel application itself is not
                // closed on the success path.
                excelSheet = null;
                excelworkBook = null;
            }
        }
        /// <summary>
        /// Sets the range's fill from an HTML colour code and its font colour, converting both to
        /// OLE colour values, and applies bold when asked.
        /// </summary>
        public static void FormattingExcelCells(Microsoft.Office.Interop.Excel.Range range, string HTMLcolorCode, System.Drawing.Color fontColor, bool IsFontbool)
        {
            // The fill and the font colour are both converted to OLE colour values for the Excel
            // Range API.
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = System.Drawing.ColorTranslator.ToOle(fontColor);
            // When the flag is false, Bold is left as it was rather than switched off.
            if (IsFontbool == true)
            {
                range.Font.Bold = IsFontbool;
            }
        }
    }
}
