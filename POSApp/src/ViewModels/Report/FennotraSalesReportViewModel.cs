/*
 * Loads a club's sales report page by page into a data grid and exports the same date range as a
 * CSV file that is then opened in Excel. ExecuteDataLoad sends the club ID, the API dates and the
 * page to load, then appends the returned rows and the paging numbers on the UI thread.
 * OnBulkExport downloads the CSV asynchronously into the user's Downloads folder and hands the
 * file to the Excel Interop opener when the download completes. The nested classes are JSON
 * shapes: a response envelope, a typed sales line and a positional row.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using Newtonsoft.Json;
using POSApp;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Helpers;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Paged sales report for the accounting sync, with a CSV export opened in Excel.
    /// </summary>
    [Export(typeof(FennotraSalesReportViewModel))]
    public class FennotraSalesReportViewModel : DataGridViewModelBase
    {
        public ICommand BulkExportCommand { get; set; }

        public FennotraSalesReportViewModel()
        {
            // The command must exist before a view binds to it, so it is created during
            // construction.
            InitCommand();
        }

        private void InitCommand()
        {
            // Marks the grid as paged, so the base class asks for pages through pageToLoad and
            // PageSize.
            this.isPaged = true;
            BulkExportCommand = new DelegateCommand(OnBulkExport);
        }

        public override void ExecuteDataLoad()
        {
            try
            {
                // The spinner stays visible until a callback branch collapses it.
                this.SpinnerVisibility = Visibility.Visible;

                // With no sort chosen, rows come newest ID first.
                if (this.Sorting == string.Empty)
                {
                    this.Sorting = "ID";
                    this.Order = "Descending";
                }
                // The search and filter arguments are sent empty, so the grid is limited by club
                // and dates only.
                CurrentDataLoadRequestHandle = POSDataAccess.FennotraSalesReport(ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate, pageToLoad, PageSize, "", "", null, null, (xx) =>
                {
                    // A 401 logs the user out, and no rows or paging values are updated.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The body is deserialized before the dispatch, on whatever thread
                        // delivers the callback; only the grid updates are marshalled to the UI
                        // thread.
                        var result = JsonConvert.DeserializeObject<FennotraSalesSyncResponseBody>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // A Status of 1 is treated as success; any other value skips the rows
                            // but still finishes the cycle below.
                            if (result.Status == 1)
                            {
                                var res = new ObservableCollection<object>(result.Record.ToList());

                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }

                                // Rows are appended rather than replaced, so each loaded page adds
                                // to the rows already in the grid.
                                this.DataSource.AddRange(res);

                                // Paging comes from the server, e.g. Page 2 of TotalPages 5, which
                                // drives the grid's page controls.
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }

                            //Finish the cycle
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));

                    }
                    else if (xx.ResponseStatus == ResponseStatus.TimedOut)
                    {
                        // A timeout shows no message; it only restores the view and hides the
                        // spinner.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Other failures, such as a 500, end the spinner and show a generic
                        // message.
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });

            }
            catch (Exception ex)
            {
                // This catch covers failures while building and starting the request, such as a
                // missing selected course or club.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"],
                       MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnBulkExport(object obj)
        {
            string pathDownload;
            try
            {
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // The folder is built from the user profile, so the file lands in its Downloads
                // subfolder.
                pathDownload = System.IO.Path.Combine(folderPath, "Downloads");
                // The name holds the club and the UTC date only, so a second export the same day
                // overwrites the first.
                string fileName = "\\" + "FennotraSalesOneWaySync" + ApplicationData.Instance.SelectedCourse.Club.ClubId + "_" + (DateTime.UtcNow).ToString("yyyy-MM-dd") + ".csv";
                // The name already starts with a backslash, so plain concatenation gives a full
                // path; for club 42 the file is Downloads\FennotraSalesOneWaySync42_ followed by
                // the yyyy-MM-dd date and .csv.
                pathDownload = pathDownload + fileName;

                // Estimated at 100 rows a page; the value is not used further.
                var totalRecords = (TotalPages == 0 || TotalPages == null) ? 0 : Convert.ToInt32((TotalPages * 100));

                // The literal spaces after "=" go into the query string as written.
                var url = RestConfig.EndPoint + RestConfig.FennotraSalesReportCSV + "?clubId=" + ApplicationData.Instance.SelectedCourse.Club.ClubId + "&fromDate=" + APIStartDate + "&toDate= " + APIEndDate + "&SearchTerm= &Department= &SubDepartmentId= &CategoryId= ";
                // The download uses the same API key, user token and POS version headers as the
                // other REST calls, set directly on this client.
                var webClient = new System.Net.WebClient()
                {
                    Headers = {
                                    { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                                    { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                                    { RestConfig.POSVersionKey, RestConfig.POSVersionValue },

                                 },
                };
                // Opening in Excel is attempted only after a successful download; its failure is
                // reported separately from the export.
                webClient.DownloadFileCompleted += (object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                {
                    // Errors and cancellation are reported here because the asynchronous download
                    // does not throw into the outer try block.
                    if (e.Error != null || e.Cancelled)
                    {
                        MessageBox.Show(e.Error != null ? e.Error.Message : "The export was cancelled.", System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"],
                               MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    AlertManager.ShowAlert("Export complete");
                    try
                    {
                        // pathDownload is captured by the handler, so it opens the same path that
                        // the download wrote.
                        OpenFennotraSalesOneWaySyncExportInExcel(pathDownload);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                };
                // The call returns at once; the Completed handler above does the rest after the
                // file is written.
                webClient.DownloadFileAsync(new Uri(url), pathDownload);



            }
            catch (Exception ex)
            {
                // Only setup failures reach this catch, such as a bad URI or a missing club.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"],
                       MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }



        /// <summary>
        /// Opens the CSV in a new Excel instance through Interop, hidden until parsing is done so
        /// no prompts appear.
        /// </summary>
        protected void OpenFennotraSalesOneWaySyncExportInExcel(String filePath)
        {
            // A new Excel process is started on each export, so an open workbook from an earlier
            // export is not reused.
            var excelObj = new Microsoft.Office.Interop.Excel.Application();
            excelObj.Visible = false;
            // Hiding the window and turning off alerts keeps the parse free of visible dialogs
            // until the workbook is ready.
            excelObj.DisplayAlerts = false;


            // Type.Missing leaves the remaining optional OpenText arguments at Excel's defaults.
            var csvMissing = Type.Missing;
            // Code page passed as the file origin for decoding the text.
            var csvOrigin = 437;

            // Despite its name, this variable holds the delimited parse type, not a delimiter
            // character.
            object comma = Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited;
            // Each pair is a column index with parse type 2, which Excel reads as text so values
            // like SKUs keep leading zeros.
            var columnDataTypes = new int[,] { { 0, 2 }, { 1, 2 }, { 2, 2 }, { 3, 2 }, { 4, 2 }, { 5, 2 }, { 6, 2 } };

            // Comma-delimited, no text qualifier and starting at row 1; a quoted field containing
            // commas would be split.
            excelObj.Workbooks.OpenText(filePath, csvOrigin, 1, comma, Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone, false, true, false, false, false, false, csvMissing, columnDataTypes, csvMissing, csvMissing, csvMissing, csvMissing, csvMissing);
            // The window is shown only after OpenText returns, so a failure in the parse leaves
            // Excel hidden and sends the exception to the caller's catch.
            excelObj.Visible = true;

        }
        /// <summary>
        /// JSON envelope for one report page; this code reads Record, Page, TotalPages and Status,
        /// and does not read PageSize or Message.
        /// </summary>
        public class FennotraSalesSyncResponseBody
        {
            public List<FennotraSalesRow> Record { get; set; }
            public int PageSize { get; set; }
            public int Page { get; set; }
            public int TotalPages { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Typed shape of a sales line: item, transaction, register and employee numbers are long,
        /// retail and discount amounts are decimal, and BaseRetail, LineNumber and CheckClosed are
        /// kept as strings.
        /// </summary>
        public class FennotraSalesOneWaySync
        {
            public long ItemNumber { get; set; }
            public string SKU { get; set; }
            public string ItemDescription { get; set; }
            public int QuantitySold { get; set; }
            public decimal UnitRetail { get; set; }
            public decimal UnitDiscount { get; set; }
            public string CheckClosed { get; set; }
            public long TransactionNumber { get; set; }
            public string LineNumber { get; set; }
            public string RevenueCenter { get; set; }
            public string Tender { get; set; }
            public string DiscountDescripton { get; set; }
            public string RegisterName { get; set; }
            public long RegisterNumber { get; set; }
            public string BaseRetail { get; set; }
            public long EmployeeNumber { get; set; }
            public string EmployeeName { get; set; }
            public string ItemID { get; set; }
            public string StoreID { get; set; }



        }

        /// <summary>
        /// Rows arrive as a header tag plus positional string columns.
        /// </summary>
        public class FennotraSalesRow
        {
            /// <summary>
            /// Rows are added to the grid as deserialized, so the grid binds to HDR and Column1
            /// through Column10 as plain strings with no conversion.
            /// </summary>
            public string HDR { get; set; }
            public string Column1 { get; set; }
            public string Column2 { get; set; }
            public string Column3 { get; set; }
            public string Column4 { get; set; }
            public string Column5 { get; set; }
            public string Column6 { get; set; }
            public string Column7 { get; set; }
            public string Column8 { get; set; }
            public string Column9 { get; set; }
            public string Column10 { get; set; }


        }


    }
}
