/*
 * Builds a general ledger (GL) code report for the selected course: it requests summary rows for a
 * date range and grouping, shows them in a grid, and exports them or a separate banner dataset to
 * Excel workbooks in the user's Downloads folder. SetDefaultParams seeds the UI values, and
 * GenerateAPIParams copies them into the API* strings that both request methods send. Those
 * strings must be generated before a request goes out. Each request's callback handles the
 * response the same way: 401 logs out, OK deserializes the body, and an aborted or failed request
 * hides the spinner. Both Excel writers drive Excel through COM interop, save an .xls file with a
 * timestamp in its name, and then show Excel.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using Microsoft.Practices.ServiceLocation;


using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.Behaviours;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using RestSharp;

using Drawing = System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
namespace POSApp.ViewModels.Report
{
    [Export(typeof(GLCodeReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
   public class  GLCodeReportViewModel: DataGridViewModelBase
    {
        /// <summary>
        /// Backing field for the grouping shown in the UI; it reaches the server only through
        /// APIGroupBy.
        /// </summary>
        private string _groupBy;
        public ICommand GeneralLedgerExportIntoExcelCommand { get; set; }
        public ICommand GeneralLedgerBannerExportCommand { get; set; }
        public ICommand GroupBySelectionCommand { get; set; }
        /// <summary>
        /// Raises change notification so bound controls refresh, including when GroupBySelection
        /// sets the value.
        /// </summary>
        public string GroupBy
        {
            get 
            {
                return _groupBy;
            }
            set 
            {
                _groupBy = value;
                this.RaisePropertyChanged("GroupBy");
            }
        }
        /// <summary>
        /// Grouping value sent with requests; only GenerateAPIParams sets it, so a new GroupBy has
        /// no effect until the parameters are generated again.
        /// </summary>
        public string APIGroupBy;
       /// <summary>
       /// GroupBySelectionCommand is generic over object because its parameter is the dropdown
       /// control itself.
       /// </summary>
       public GLCodeReportViewModel()
        {
             GeneralLedgerExportIntoExcelCommand = new DelegateCommand(GeneralLedgerExportIntoExcel);
             GeneralLedgerBannerExportCommand = new DelegateCommand(GeneralLedgerBannerExport);
            GroupBySelectionCommand = new DelegateCommand<object>(GroupBySelection);
        }

        /// <summary>
        /// Both dates are set to now, so the first report covers the current day, grouped by date.
        /// </summary>
        protected override void SetDefaultParams()
        {
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
            GroupBy = GroupByValues.Date;
        }
        /// <summary>
        /// Dates go out as yyyy-MM-dd strings; a null date gives a null string because of the ?.
        /// operator.
        /// </summary>
        protected override void GenerateAPIParams()
        {
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
            APIGroupBy = GroupBy;
        }
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;

            // SelectedCourse must be set, or reading its ID throws before any request is sent.
            var REQPARAMS = new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate, APIGroupBy };
            // The banner export writes its handle into the same CurrentDataLoadRequestHandle
            // field, so only the most recent request's handle is kept.
            this.CurrentDataLoadRequestHandle = POSDataAccess.GetGLCodeSummaryData(REQPARAMS,
           (xx =>

           {
               if (xx.StatusCode == HttpStatusCode.Unauthorized)
               {

                   // Returns at once, so the spinner is not hidden on a 401.
                   LogoutonUnAuthorizedAccess();
                   return;
               }
               if (xx.StatusCode == HttpStatusCode.OK)
               {
                   // BeginInvoke queues the spinner change on the UI dispatcher, so it may run
                   // after the data below has been assigned.
                   App.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       SpinnerVisibility = Visibility.Collapsed;
                   }));

                   var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GLCodeSummaryResponseBody>(xx.Content);
                   // The ObservableCollection constructor throws if result.Record is null, so an
                   // OK response must carry a Record list.
                   DataSource = new ObservableCollection<object>(result.Record);

                   ShowViewComponents();
               }
               else if (xx.ResponseStatus == ResponseStatus.Aborted)
               {
                   // An aborted request still shows the view components but leaves DataSource
                   // unchanged.
                   ShowViewComponents();
                   SpinnerVisibility = Visibility.Collapsed;
               }
               else
               {
                   // Any other status, such as a server error, shows the error message.
                   HandleUnprocessableResponseErrorMessage(true);
                   SpinnerVisibility = Visibility.Collapsed;
               }
           }));
        }
        /// <summary>
        /// Sends the same parameters as ExecuteDataLoad to a separate banner endpoint and writes
        /// the result straight to Excel; the grid's DataSource is not changed.
        /// </summary>
        public void GeneralLedgerBannerExport()
        {
        
            SpinnerVisibility = Visibility.Visible;

            var REQPARAMS = new { ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate, APIGroupBy };
            this.CurrentDataLoadRequestHandle = POSDataAccess.GetGLCodeSummaryDataForBannerExport(REQPARAMS,
           (xx =>

           {
               if (xx.StatusCode == HttpStatusCode.Unauthorized)
               {

                   LogoutonUnAuthorizedAccess();
                   return;
               }
               if (xx.StatusCode == HttpStatusCode.OK)
               {
                   App.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       SpinnerVisibility = Visibility.Collapsed;
                   }));

                   var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GLCodeBannerSummaryResponseBody>(xx.Content);
                   ObservableCollection<GLCodeBannerExport> Data = new ObservableCollection<GLCodeBannerExport>(result.Record);
                   if(Data != null || Data.Count > 0)
                    {
                        SpinnerVisibility = Visibility.Visible;
                        // Each record becomes five columns in this order: Description, an empty
                        // Refnumber, Account, Amount and DebitOrCredit. This order becomes the
                        // sheet's column order.
                        System.Data.DataTable GLCodeBannerExportDataToExcel = Behaviours.ListToDatatableConvertUtility.ConvertToDataTable(Data
                            .Select(x => new
                            {
                                x.Description,
                                Refnumber = "",
                                x.Account,
                                x.Amount,
                                x.DebitOrCredit
                            }).ToList());

                        // The spinner is shown and hidden around this synchronous write inside the
                        // response callback.
                        WriteDataTableToBannerExcel(GLCodeBannerExportDataToExcel, "GlCodeBannerSummary", "GlCodeBannerSummary", "GlCodeBannerSummary", APIStartDate, APIEndDate);
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                   
               }
               else if (xx.ResponseStatus == ResponseStatus.Aborted)
               {
                   SpinnerVisibility = Visibility.Collapsed;
               }
               else
               {
                   HandleUnprocessableResponseErrorMessage(true);
                   SpinnerVisibility = Visibility.Collapsed;
               }
           }));
        }
        /// <summary>
        /// Exports the rows already in DataSource rather than requesting them again; each item is
        /// read as GLCodeSummary and projected to Memo, Account, Debit and Credit.
        /// </summary>
        private async void GeneralLedgerExportIntoExcel()
        {
            SpinnerVisibility = Visibility.Visible;

            // An item that is not a GLCodeSummary gives null data and throws on member access, and
            // a null DataSource makes the query throw.
            System.Data.DataTable Se = Behaviours.ListToDatatableConvertUtility.ConvertToDataTable((from x in DataSource as IEnumerable<object>
                                                                                        let data = x as GLCodeSummary
                                                                                        select new { data.Memo, data.Account, data.Debit, data.Credit }).ToList());
            await this.WriteDataTableToExcelAsync(Se, "GlCodeSummary", "GlCodeSummary", "GlCodeSummary", APIStartDate, APIEndDate);
            SpinnerVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Sheet layout: club name in bold on row 1, address on row 2, generation time on row 3,
        /// the title on row 5, From and To on rows 6 and 7, the header on row 9 and data from row
        /// 10, following the iRow increments.
        /// </summary>
        public override bool WriteDataTableToExcel(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
        {
            Excel.Application excel = null;
            Excel.Workbook workbook;
            Excel.Worksheet worksheet;
            try
            {
                excel = new Excel.Application();
                excel.Visible = false;
                excel.DisplayAlerts = false;
                workbook = excel.Workbooks.Add(Type.Missing);
                worksheet = (Excel.Worksheet)workbook.ActiveSheet;
                worksheet.Name = worksheetName;

                int iRow = 1;

                worksheet.Cells[iRow, 1].Font.Bold = true;
                worksheet.Cells[iRow, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                iRow++;
                worksheet.Cells[iRow, 1] = ApplicationData.Instance.SelectedCourse.Club.Address;

                iRow++;
                worksheet.Cells[iRow, 1] = "Report Generated At";
                worksheet.Cells[iRow, 2] = Convert.ToDateTime(System.DateTime.Now).ToString("MM/dd/yyyy hh:mm tt");
                iRow++;
                iRow++;

                worksheet.Cells[iRow, 1].Font.Bold = true;
                worksheet.Cells[iRow, 1].Font.Size = 15;
                worksheet.Cells[iRow, 1] = worksheetName;
                iRow++;
                worksheet.Cells[iRow, 1] = "From Date";
                // The API date strings are parsed back and shown as MM/dd/yyyy; an empty date
                // leaves the cell blank.
                worksheet.Cells[iRow, 2] = !string.IsNullOrEmpty(fromDate) ? Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy") : null;
                iRow++;
                worksheet.Cells[iRow, 1] = "To Date";
                worksheet.Cells[iRow, 2] = !string.IsNullOrEmpty(toDate) ? Convert.ToDateTime(toDate).ToString("MM/dd/yyyy") : null;

                iRow++;
                iRow++;
                // Styles the header row as white bold text on dark blue, across exactly as many
                // columns as the table has.
                FormattingExcelCells(worksheet.Range[worksheet.Cells[iRow, 1], worksheet.Cells[iRow, dataTable.Columns.Count]], "#000099", Drawing.Color.White, true);
                for (int i = 1; i <= dataTable.Columns.Count; i++)
                {
                    worksheet.Cells[iRow, i] = dataTable.Columns[i - 1].ColumnName;
                }
                iRow++;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {
                        // Every column except Account is tried as a number. A failed parse leaves
                        // 0, so text is written unchanged. For example, "-12.50" becomes "$
                        // -12.50" in red, "30" becomes "$ 30", and "0" or "Green fees" is written
                        // as is.
                        decimal digitData = default(decimal);
                        if (dataTable.Columns[i - 1].ColumnName != "Account")
                            Decimal.TryParse(dataRow[i - 1].ToString(), out digitData);
                        // This range runs from column i to the row's last column, so the red font
                        // and the bands below cover the rest of the row from this cell onward.
                        var cell = worksheet.Range[worksheet.Cells[iRow, i], worksheet.Cells[iRow, dataTable.Columns.Count]];
                        if (digitData == 0)
                        {
                            worksheet.Cells[iRow, i] = dataRow[i - 1].ToString();
                        }
                        if (digitData < 0)
                        {
                            worksheet.Cells[iRow, i] = "$ " + dataRow[i - 1].ToString();
                            cell.Cells.Font.Color = Drawing.ColorTranslator.ToOle(Drawing.Color.Red);
                        }
                        if (digitData > 0)
                        {
                            worksheet.Cells[iRow, i] = "$ " + dataRow[i - 1].ToString();
                        }
                        // A cell reading Payments, Taxes or Total makes its row bold with a green
                        // band, whichever column holds the text.
                        if (dataRow[i - 1].ToString() == "Payments" || dataRow[i - 1].ToString() == "Taxes" || dataRow[i - 1].ToString() == "Total")
                        {
                            cell.EntireRow.Font.Bold = true;
                            FormattingExcelCells(cell, "#FF8CC051", Drawing.Color.Black, true);
                        }
                        // Subtotal: and Tax: labels, colon included, get a grey band instead.
                        if (dataRow[i - 1].ToString() == "Subtotal:" || dataRow[i - 1].ToString() == "Tax:")
                        {
                            cell.EntireRow.Font.Bold = true;
                            FormattingExcelCells(cell, "#FFE5E5E5", Drawing.Color.Black, true);
                        }
                    }
                    iRow++;
                }

                // Borders and column auto-fit cover everything from the club name row down to row
                // iRow.
                Excel.Range range = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[iRow, dataTable.Columns.Count]];
                range.EntireColumn.AutoFit();
                Excel.Borders border = range.Borders;
                border.LineStyle = Excel.XlLineStyle.xlContinuous;
                border.Weight = 2d;
                // The file name is saveAsLocation, then an underscore and a ddMMyyhhmmss stamp,
                // then .xls, for example GlCodeSummary_ followed by the stamp. hh is the 12-hour
                // clock with no AM/PM.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                path = path + "\\" + saveAsLocation + "_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                workbook.SaveAs(path, Type.Missing,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // Excel is shown only after the save succeeds, and it is left running for the user
                // on success.
                excel.Visible = true;
                
                return true;
            }
            catch (Exception)
            {
                // On any failure Excel is quit if it was started, and the caller only gets false,
                // not the reason.
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                worksheet = null;
                workbook = null;
            }
        }
        /// <summary>
        /// Converts an HTML colour string to the OLE colour value that Excel expects. Passing false
        /// for IsFontbool leaves the existing bold setting unchanged rather than clearing it.
        /// </summary>
        public static void FormattingExcelCells(Excel.Range range, string HTMLcolorCode, Drawing.Color fontColor, bool IsFontbool)
        {
            range.Interior.Color = Drawing.ColorTranslator.ToOle(Drawing.ColorTranslator.FromHtml(HTMLcolorCode));
            range.Font.Color = Drawing.ColorTranslator.ToOle(fontColor);
            if (IsFontbool)
            {
                range.Font.Bold = IsFontbool;
            }
        }
        public void GroupBySelection(object radDropDownButton)
        {
            // The parameter must be a RadDropDownButton, or the cast throws. The grouping is taken
            // from the text of its Content, and the dropdown is then closed.
            GroupBy = (((RadDropDownButton)radDropDownButton).Content).ToString();
            ((RadDropDownButton)radDropDownButton).IsOpen = false;
            if (GroupBy == GroupByValues.Date)
            {
                GroupBy = GroupByValues.Date;
            }

        }
        /// <summary>
        /// Writes the banner sheet with no club, title or date rows: the header is on row 1 and
        /// data starts on row 2. Every value is written as plain text, with no currency sign,
        /// colouring or bands.
        /// </summary>
        public bool WriteDataTableToBannerExcel(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
        {
            Excel.Application excel = null;
            Excel.Workbook workbook;
            Excel.Worksheet worksheet;
            try
            {
                excel = new Excel.Application();
                excel.Visible = false;
                excel.DisplayAlerts = false;
                workbook = excel.Workbooks.Add(Type.Missing);
                worksheet = (Excel.Worksheet)workbook.ActiveSheet;
                worksheet.Name = worksheetName;

                int iRow = 1;

                FormattingExcelCells(worksheet.Range[worksheet.Cells[iRow, 1], worksheet.Cells[iRow, dataTable.Columns.Count]], "#000099", Drawing.Color.White, true);
                for (int i = 1; i <= dataTable.Columns.Count; i++)
                {
                    worksheet.Cells[iRow, i] = dataTable.Columns[i - 1].ColumnName;
                }
                iRow++;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    for (int i = 1; i <= dataTable.Columns.Count; i++)
                    {                     
                        // Values keep their ToString form, so the empty Refnumber column writes
                        // blank cells.
                        worksheet.Cells[iRow, i] = dataRow[i - 1].ToString();                       
                    }
                    iRow++;
                }

                // Borders, auto-fit, the file name and the failure handling follow the same rules
                // as WriteDataTableToExcel.
                Excel.Range range = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[iRow, dataTable.Columns.Count]];
                range.EntireColumn.AutoFit();
                Excel.Borders border = range.Borders;
                border.LineStyle = Excel.XlLineStyle.xlContinuous;
                border.Weight = 2d;
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                path = path + "\\" + saveAsLocation + "_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";
                workbook.SaveAs(path, Type.Missing,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                excel.Visible = true;

                return true;
            }
            catch (Exception)
            {
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                worksheet = null;
                workbook = null;
            }
        }
    }
}
