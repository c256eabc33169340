/*
 * Backs a general ledger code summary report screen that loads rows for the selected course, date
 * range and grouping, and exports them two ways. GenerateAPIParams copies the chosen dates and
 * grouping into API strings, which ExecuteDataLoad, the grouping picker and both exports read.
 * Loaded rows go into DataSource, which ExportToExcel projects into a DataTable and writes through
 * Excel automation in WriteDataTableToExcel. The CSV export does not use DataSource: it downloads
 * the file straight from the server using the current API parameters, then opens it in Excel.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using Microsoft.Office.Interop.Excel;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using POSApp.Common;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Represents the ViewModel for General Ledger (GL) Report.
    /// This class handles operations like data export, grouping by different fields, etc.
    /// </summary>
    /// <remarks>
    /// The ViewModel is expected to extend DataGridViewModelBase to reuse data grid functionality
    /// which includes data display and manipulation.
    /// </remarks>
    [Export(typeof(GLCodeReportV3ViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GLCodeReportV3ViewModel : DataGridViewModelBase
    {
        #region private variables  

        /// <summary>
        /// Backing field for GroupBy. APIGroupBy below holds the grouping value actually sent with
        /// requests; GenerateAPIParams and GroupBySelection copy GroupBy into it.
        /// </summary>
        private string _groupBy;
        public string APIGroupBy;
        #endregion
        #region binding properties
        public ICommand GeneralLedgerExportIntoExcelCommand { get; set; }

        public ICommand GroupBySelectionCommand { get; set; }

        public ICommand ExportGLCodeReportCSVCommand { get; set; }

        /// <summary>
        /// Grouping shown in the view. Setting it raises change notification but does not by itself
        /// change APIGroupBy.
        /// </summary>
        public string GroupBy
        {
            get => _groupBy;
            set
            {
                _groupBy = value;
                RaisePropertyChanged(nameof(GroupBy));
            }
        }

        #endregion

        #region constructor and life cycle events
        public GLCodeReportV3ViewModel()
            : base()
        {
            // The Excel command builds the file locally from loaded rows, while the CSV command
            // asks the server for the export. The group-by command receives the drop-down button
            // itself as its parameter.
            GeneralLedgerExportIntoExcelCommand = new DelegateCommand(ExportToExcel);
            GroupBySelectionCommand = new DelegateCommand<object>(GroupBySelection);
            ExportGLCodeReportCSVCommand = new DelegateCommand(OnBulkExport);
            
        }
        /// <summary>
        /// Sets both dates to the current local date and time. It starts with orders-then-COA
        /// grouping for both the view and the API value, so APIGroupBy has a value before
        /// GenerateAPIParams runs.
        /// </summary>
        protected override void SetDefaultParams()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            GroupBy = GroupByValues.OrderThenCOA;
            APIGroupBy = GroupByValues.OrderThenCOA;
        }

        protected override void GenerateAPIParams()
        {
            // Dates are sent year first as yyyy-MM-dd. A null date gives a null API string, which
            // appears empty in the CSV export URL and as a blank cell in the Excel header.
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
            APIGroupBy = GroupBy;

        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;            
            // The request tuple carries the selected course ID, the two API date strings and
            // APIGroupBy, in that order. The returned handle is kept in
            // CurrentDataLoadRequestHandle.
            var param = new Tuple<int, string, string, string>(ApplicationData.Instance.SelectedCourse.ID, APIStartDate, APIEndDate, APIGroupBy);
            CurrentDataLoadRequestHandle = POSDataAccess.GetGLCodeSummaryDataV3(param, (xx) =>
            {
                // An unauthorized response logs the user out and returns without hiding the
                // spinner or showing the view components.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Only this branch hides the spinner through the application dispatcher. The
                    // records are then deserialized and wrapped as plain objects in DataSource,
                    // which ExportToExcel casts back to GLCodeSummaryV3, dropping any item that is
                    // not one.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {                        
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                    var data = JsonConvert.DeserializeObject<GLCodeSummaryV3ResponseBody>(xx.Content);
                    DataSource = new ObservableCollection<object>(data.Record);
                    ShowViewComponents();
                }
                else
                {
                    // An aborted request still shows the view components and hides the spinner,
                    // but shows no error message. Any other failure status goes to
                    // HandleUnprocessableResponseErrorMessage.
                    if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {                        
                        this.ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                }

            });

        }

        /// <summary>
        /// The command parameter must be the Telerik RadDropDownButton, or the cast throws. Its
        /// content text is compared exactly with "Orders → COA", and any other text, including
        /// different spacing, selects COAThenOrder. APIGroupBy is updated at once so the next load
        /// or export uses the new grouping, and then the drop-down is closed.
        /// </summary>
        public void GroupBySelection(object radDropDownButton)
        {
            var radDropDownButton1 = (Telerik.Windows.Controls.RadDropDownButton)radDropDownButton;            
            string content = ((ContentControl)radDropDownButton1).Content.ToString();
            GroupBy = (content == "Orders → COA") ? GroupByValues.OrderThenCOA : GroupByValues.COAThenOrder;
            APIGroupBy = GroupBy;
            radDropDownButton1.IsOpen = false;
        }
        /// <summary>
        /// Projects loaded rows into eight columns, with OrderId as text and OrderDate as
        /// MM/dd/yyyy. It then hands the table, the report name and the API date strings to
        /// WriteDataTableToExcelAsync, and hides the spinner after that finishes. The writer picks
        /// the currency columns by the names Debit and Credit.
        /// </summary>
        private async void ExportToExcel()
        {
            SpinnerVisibility = Visibility.Visible;
            var datatoExport = ListToDatatableConvertUtility.ConvertToDataTable(DataSource.Select(x=>x as GLCodeSummaryV3).Where(x=>x!=null).Select(x => new {
                OrderId=x.OrderId?.ToString(),
                OrderDate= x.OrderDate?.ToString("MM/dd/yyyy"),
                Name= x.MemberName,
                Terminal=x.Terminal,
                x.Account,
                x.Memo,
                x.Debit,
                x.Credit
            }).ToList());

            await WriteDataTableToExcelAsync(datatoExport, "GLCodeSummaryV3", "GLCodeSummaryV3", "GLCodeSummaryV3",APIStartDate,APIEndDate);
            SpinnerVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Writes the data table to excel.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="worksheetName">Name of the worksheet.</param>
        /// <param name="saveAsLocation">The save as location.</param>
        public override bool WriteDataTableToExcel(System.Data.DataTable dataTable,string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
        {
            // Builds a workbook in a hidden Excel instance, writes a report header and then the
            // table, and saves it as .xls in the user's Downloads folder. On success the instance
            // is made visible with the workbook left open, and true is returned. Any exception
            // quits Excel and returns false.
            Microsoft.Office.Interop.Excel.Application excel = null;
            Microsoft.Office.Interop.Excel.Workbook excelworkBook;
            Worksheet excelSheet;

            try
            {
                excel = new Microsoft.Office.Interop.Excel.Application();
                excel.Visible = false;
                excel.DisplayAlerts = false;
                excelworkBook = excel.Workbooks.Add(Type.Missing);
                excelSheet = (Worksheet)excelworkBook.ActiveSheet;
                excelSheet.Name = worksheetName;
                // Row layout traced from i = 1: club name in bold at row 1, address at row 2 and
                // generation time at row 3. After a skipped row, the title is at row 5, From Date
                // at row 6 and To Date at row 7. Column headers are at row 9 and data starts at
                // row 10.
                int i = 1;
                excelSheet.Cells[i, 1].Font.Bold = true; excelSheet.Cells[i, 1] = ApplicationData.Instance.SelectedCourse.Club.ClubName; i++;
                excelSheet.Cells[i, 1] = ApplicationData.Instance.SelectedCourse.Club.Address; i++;
                excelSheet.Cells[i, 1] = "Report Generated At"; excelSheet.Cells[i, 2] = Convert.ToDateTime(DateTime.Now).ToString("MM/dd/yyyy hh:mm tt"); i += 2;
                excelSheet.Cells[i, 1].Font.Bold = true; excelSheet.Cells[i, 1].Font.Size = 15;
                excelSheet.Cells[i, 1] = worksheetName;
                i++;
                // The year-first API date is parsed back and shown as MM/dd/yyyy. An empty date
                // leaves the value cell blank.
                excelSheet.Cells[i, 1] = "From Date"; excelSheet.Cells[i, 2] = !string.IsNullOrEmpty(fromDate) ? Convert.ToDateTime(fromDate).ToString("MM/dd/yyyy") : null;
                i++;
                excelSheet.Cells[i, 1] = "To Date"; excelSheet.Cells[i, 2] = !string.IsNullOrEmpty(toDate) ? Convert.ToDateTime(toDate).ToString("MM/dd/yyyy") : null;
                i += 2;
                // The header range spans columns 1 to the table's column count and is formatted
                // through GLCodeReportV2ViewModel before the column names are written into it.
                GLCodeReportV2ViewModel.FormattingExcelCells(excelSheet.Range[excelSheet.Cells[i, 1], excelSheet.Cells[i, dataTable.Columns.Count]], "#000099", Color.White, true);
                for (var j = 1; j <= dataTable.Columns.Count; j++)
                {
                    excelSheet.Cells[i, j] = dataTable.Columns[j - 1].ColumnName;
                }
                i++;
                foreach (DataRow row in dataTable.Rows)
                {
                    for (var j = 1; j <= dataTable.Columns.Count; j++)
                    {                        
                        var _cellvalue = 0.0M;
                        // cel covers this cell through the last column. Formatting applied to it
                        // below therefore reaches from the current column to the right edge of the
                        // table.
                        var cel = excelSheet.Range[excelSheet.Cells[i, j], excelSheet.Cells[i, dataTable.Columns.Count]];
                        // Only the Debit and Credit columns are parsed. A failed parse leaves
                        // zero, so text, zero values and the other columns are written unchanged.
                        // A non-zero amount gets the "$ " prefix, for example "-12.50" becomes
                        // "$ -12.50" in red.
                        if (dataTable.Columns[j - 1].ColumnName == "Debit" || dataTable.Columns[j - 1].ColumnName == "Credit")
                            decimal.TryParse(row[j - 1].ToString(), out _cellvalue);
                        if (_cellvalue == 0.0M)
                        {
                            excelSheet.Cells[i, j] = row[j - 1].ToString();
                        }
                        else if (_cellvalue < 0.0M)
                        {
                            excelSheet.Cells[i, j] = "$ " + row[j - 1].ToString();
                            cel.Cells.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                        }
                        else
                        {
                            excelSheet.Cells[i, j] = "$ " + row[j - 1].ToString();
                        }
                        // A cell whose whole text is a marker word styles its row. Total, the
                        // three subtotal markers, OrderHeader and COAHeader each bold the entire
                        // row and apply their own fill from that cell to the last column. Matching
                        // is exact and case-sensitive, so a marker with extra spaces gets no
                        // styling.
                        var a4Formatting = row[j - 1].ToString();
                        if (a4Formatting == "Total")
                        {
                            cel.EntireRow.Font.Bold = true;
                            GLCodeReportV2ViewModel.FormattingExcelCells(cel, "#FF8CC051", Color.Black, true);
                        }

                        else if (a4Formatting == "OrderSubtotal" || a4Formatting == "COASubtotal" || a4Formatting == "Subtotal:")
                        {
                            cel.EntireRow.Font.Bold = true;
                            GLCodeReportV2ViewModel.FormattingExcelCells(cel, "#FFE5E5E5", Color.Black, true);
                        }
                        else if (a4Formatting == "OrderHeader")
                        {
                            cel.EntireRow.Font.Bold = true;
                            GLCodeReportV2ViewModel.FormattingExcelCells(cel, "#FFE5F0FF", Color.Black, true);
                        }
                        else if (a4Formatting == "COAHeader")
                        {
                            cel.EntireRow.Font.Bold = true;
                            GLCodeReportV2ViewModel.FormattingExcelCells(cel, "#FFF5F5F5", Color.Black, true);
                        }
                    }
                    i++;
                }
                // After the loop, i is one past the last data row. The range from row 1 to row i
                // gets autofit column widths and continuous borders of weight 2.
                Microsoft.Office.Interop.Excel.Range cell3 = excelSheet.Range[excelSheet.Cells[1, 1], excelSheet.Cells[i, dataTable.Columns.Count]];
                cell3.EntireColumn.AutoFit();
                Microsoft.Office.Interop.Excel.Borders border3 = cell3.Borders;
                border3.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                border3.Weight = 2d;
                // The file name is saveAsLocation, an underscore, the local time as ddMMyyhhmmss
                // and .xls. Here hh is the 12-hour hour.
                var pathDownload = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");
                pathDownload = pathDownload + "\\" + saveAsLocation+"_"+DateTime.Now.ToString("ddMMyyhhmmss") + ".xls";

                // Only the access mode is given; the other SaveAs options are passed as missing,
                // so Excel applies its defaults.
                excelworkBook.SaveAs(pathDownload, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                excel.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                if (excel != null)
                {
                    excel.Quit();
                }
                return false;
            }
            finally
            {
                // Only the local references are cleared here; on success the Excel instance stays
                // open for the user.
                excelSheet = null;
                excelworkBook = null;
            }
        }

        /// <summary>
        /// Downloads the server-built CSV using the same club, date and grouping values as the
        /// screen, so its content follows APIGroupBy rather than DataSource. The method returns
        /// once the download has started. Hiding the spinner, showing messages and opening the file
        /// all happen in the completion handler.
        /// </summary>
        public async void OnBulkExport()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                string pathDownload = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");
                var utcdate = DateTime.UtcNow;
                // The name uses the club ID and the UTC time with a 24-hour hour, in the form
                // GLCodeReportV3_<club>_yyyy_MM_dd_HH_mm_ss.csv. The file goes into the user's
                // Downloads folder.
                var fileSuffix = @"\" + $"GLCodeReportV3_{ApplicationData.Instance.SelectedCourse.Club.ClubId}_{utcdate.ToString("yyyy")}_{utcdate.ToString("MM")}_{utcdate.ToString("dd")}_{utcdate.ToString("HH")}_{utcdate.ToString("mm")}_{utcdate.ToString("ss")}" + ".csv";
                pathDownload = pathDownload + fileSuffix;
                string URLString = $"{RestConfig.EndPoint}{RestConfig.GLCodeSummaryV3ExportCSV}?clubId={ApplicationData.Instance.SelectedCourse.Club.ClubId.ToString()}&fromDate={APIStartDate}&toDate={APIEndDate}&groupBy={APIGroupBy}";
                // Header names and values all come from RestConfig and are sent with the download
                // request.
                WebClient myWebClient = new WebClient
                {
                    Headers =
                    {
                        { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                        { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                        { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                    }
                };
                myWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((sender, e) =>
                {
                    // A failed or cancelled download shows the error text, or a generic message
                    // when there is no error. It then stops before opening the file.
                    if (e.Error != null || e.Cancelled)
                    {
                        MessageBox.Show(e.Error?.Message ?? "Export failed.", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                        SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    AlertManager.ShowAlert("Export complete", null, 2000);
                    try
                    {
                        // Opening in Excel is wrapped on its own, so a failure there reports the
                        // saved path instead of treating the download as failed.
                        OpenCSVExcelExportInExcel(pathDownload);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"Although your export was downloaded successfully to {pathDownload}, there was an error while opening the export in Excel.",
                            ConfigurationManager.AppSettings["AppDisplayName"],
                             MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    SpinnerVisibility = Visibility.Collapsed;
                });
                myWebClient.DownloadFileAsync(new Uri(URLString), pathDownload);
            }
            catch (Exception ex)
            {
                // Catches only failures raised before the download starts, such as building the
                // URI or the file path. Later errors arrive in the completion handler.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                SpinnerVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Opens the downloaded file as tab-delimited text with comma, semicolon and space
        /// splitting turned off and no text qualifier, so each line splits only at tabs. The eight
        /// fieldInfo entries, indexed 0 to 7, all pair with the same format value c. Excel is made
        /// visible only after parsing.
        /// </summary>
        protected void OpenCSVExcelExportInExcel(string filePath)
        {
            Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
            excel.Visible = false;
            excel.DisplayAlerts = false;
            var misValue = System.Reflection.Missing.Value;
            int c = 2;
            var fieldInfo = new int[,] { { 0, c }, { 1, c }, { 2, c }, { 3, c }, { 4, c }, { 5, c }, { 6, c }, { 7, c } };

            excel.Workbooks.OpenText(
            Filename: filePath,
            StartRow: 1,
            Origin: 437,
            DataType: XlTextParsingType.xlDelimited,
            TextQualifier: XlTextQualifier.xlTextQualifierNone,
            ConsecutiveDelimiter: false,
            Tab: true,
            Semicolon: false,
            Comma: false,
            Space: false,
            Other: false,
            OtherChar: misValue,
            FieldInfo: fieldInfo,
            TextVisualLayout: misValue,
            Local: misValue,
            TrailingMinusNumbers: misValue, DecimalSeparator: misValue);

            excel.Visible = true;
        }
        #endregion
    }
}
