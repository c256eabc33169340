/*
 * View model for a paged report grid of one-way sync sales rows for the selected club and date
 * range. ExecuteDataLoad requests one page at a time and, on success, appends the rows to
 * DataSource on the UI thread and updates the paging values; an unauthorized reply logs the user
 * out instead. OnBulkExport downloads the whole range as a CSV into the user's Downloads folder
 * and then opens it in a hidden Excel instance, with the first columns forced to text before
 * showing it. OnViewEdit opens a customer dialog for a grid row and reloads from the first page
 * once that dialog reports an update.
 */
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

using POSApp.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net.Http;
using System.Security.Policy;
using System.Windows.Controls;
using POSApp.Common;
using POSApp.Config;
using POSApp.DialogWindows.Customers;
using POSApp.Data.Repository;
using static POSApp.Data.DataModels.CRM.CustomerImportExport;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Class that will be used to deal with the Yellow Dog one-way sync report
    /// </summary>
    [Export(typeof(YellowDogOneWaySyncReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class YellowDogOneWaySyncReportViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Backing fields for the import result properties below; each setter raises
        /// PropertyChanged so bound views refresh when a whole collection or count is replaced.
        /// </summary>
        ObservableCollection<CustomerImport> importSuccessRecords;
        ObservableCollection<FailedToUpload> importFailedRecords;

        int successCount;
        int failedCount;

        bool importResponseChildWindow;

        #region Constructors
        /// <summary>
        /// MEF builds each instance through this constructor, and with the NonShared policy every
        /// import gets its own view model, so grid and paging state are never shared between views.
        /// </summary>
        [ImportingConstructor]
        public YellowDogOneWaySyncReportViewModel()
        {
            InitCommand();
        }
        #endregion Constructors

        #region ICommands
        public ICommand DeleteCommand { get; set; }
        public ICommand ExcelExportCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }

        #endregion ICommands
        #region Custom Collections
        public ObservableCollection<CustomerImport> ImportSuccessRecords
        {
            get
            {
                return importSuccessRecords;
            }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }
        public ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get
            {
                return importFailedRecords;
            }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }
        #endregion


        public int SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }
        public int FailedCount
        {
            get
            {
                return failedCount;
            }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }
        public bool ImportResponseChildWindow
        {
            get
            {
                return importResponseChildWindow;
            }
            set
            {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }

        #region Methods
        private void InitCommand()
        {           
            // Paging is switched on before any load runs.
            isPaged = true;

            ExcelExportCommand = new DelegateCommand(OnExcelExport);
            BulkExportCommand = new DelegateCommand(OnBulkExport);
        }



        /// <summary>
		/// the overridden function for sorting column
		/// </summary>
		/// <param name="columnName"></param>
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
        }

        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // Falls back to ID descending when no sort has been chosen, so Sorting is never
                // left empty for later loads.
                if (Sorting == String.Empty)
                {
                    Sorting = "ID";
                    Order = "Descending";
                }
                // The returned handle is kept in CurrentDataLoadRequestHandle; every outcome,
                // including an aborted request, comes back through this one callback and is sorted
                // by status code.
                CurrentDataLoadRequestHandle = POSDataAccess.GetYellowDogOneWaySyncReport(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.APIStartDate, this.APIEndDate, this.pageToLoad, PageSize, "", "", null, null, xx =>{
                    // Unauthorized is checked first so an expired session logs out before any
                    // parsing is tried.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<YellowDogOneWaySyncResponseBody>(xx.Content);
                        // Rows are applied through the Dispatcher because DataSource is bound to
                        // the grid and must only change on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (result.Status == 1)
                            {
                                var obj = new ObservableCollection<object>(result.Record.ToList());
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                // Rows are appended rather than replaced, so successive pages
                                // build up in the grid: loading page 1 and then page 2 at PageSize
                                // 50 leaves up to 100 rows.
                                this.DataSource.AddRange(obj);
                                // Paging values come from the server reply, not from pageToLoad,
                                // so the pager shows what was actually returned.
                                CurrentPage = result.Page;
                                TotalPages = result.TotalPages;
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        // An aborted request is not an error here; the view is only restored and
                        // the spinner hidden, with no message.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Any other status, such as a server error, hides the spinner and shows a
                        // generic message without touching the loaded rows.
                        this.SpinnerVisibility = Visibility.Collapsed;
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ee)
            {
                // Exceptions thrown while starting the request are shown with the configured
                // display name as the caption.
                MessageBox.Show(ee.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public void OnExcelExport()
        {
        }

        public void OnBulkExport()
        {
            string pathDownload = string.Empty;
            try
            {
                // The target folder is the Downloads folder under the user profile.
                pathDownload = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                var dt = System.DateTime.UtcNow;
                // The name starts with a backslash because it is joined by plain concatenation
                // rather than Path.Combine. For club 12 the result is
                // ...\Downloads\YellowDogOneWaySync_12_<UTC date as yyyy-MM-dd>.csv, so a second
                // export for the same club on the same UTC day targets the same path.
                var fileName = "\\YellowDogOneWaySync_" + ApplicationData.Instance.SelectedCourse.Club.ClubId + "_" + dt.ToString("yyyy-MM-dd") + ".csv";
                pathDownload = pathDownload + fileName;

                int? totalRecords = TotalPages == 0 ? 0 : TotalPages * 100;
                Convert.ToInt32(totalRecords);
                // The export URL carries the club and the same API date range as the grid, with
                // the search and filter parameters left empty.
                var uri = RestConfig.EndPoint + RestConfig.YellowDogOneWaySyncExport + "?ClubId=" + ApplicationData.Instance.SelectedCourse.Club.ClubId + "&FromDate=" + APIStartDate + "&ToDate= " + APIEndDate + "&SearchTerm= &Department= &SubDepartmentId= &CategoryId= ";

                // The same API key, user token and POS version headers as the REST calls are sent
                // so the export endpoint accepts the download.
                WebClient myWebClient = new WebClient { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };

                // This fires on failure or cancellation too, so those are reported and return
                // before the alert and the Excel open.
                myWebClient.DownloadFileCompleted += (sender, e) =>
                {
                    if (e.Error != null || e.Cancelled)
                    {
                        MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    // Success is announced before Excel is tried, so the user knows the file
                    // exists even if opening it fails.
                    Common.AlertManager.ShowAlert("Export complete", null, 2000);
                    try
                    {
                        // pathDownload is captured by the lambda and already holds the full file
                        // path, because it was completed before the handler was attached.
                        OpenYellowDogOneWaySyncExportInExcel(pathDownload);
                    }
                    catch (Exception)
                    {
                        // An Excel failure is reported together with the saved file's location so
                        // the user can still open it by hand.
                        MessageBox.Show(@"Although your export was downlaoded successfully to "+ pathDownload + " , there was an error while opening the export in Excel."
                            , "Fenvoria",
                            MessageBoxButton.OK,
                           MessageBoxImage.Asterisk);
                    }

                };
                // The handler is attached before the download starts, so completion cannot be
                // missed. The method returns at once, and download errors arrive through e.Error
                // in the handler rather than in the catch below.
                myWebClient.DownloadFileAsync(new Uri(uri), (pathDownload));
            }
            catch (Exception ee)
            {
                // Only synchronous failures land here, for example building the path or an invalid
                // URI.
                MessageBox.Show(ee.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Starts Excel through COM, hidden and with alerts off, and opens the CSV as a text import
        /// so the chosen columns keep their exact text.
        /// </summary>
        protected void OpenYellowDogOneWaySyncExportInExcel(string filePath)
        {
            Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
            excel.Visible = false;
            excel.DisplayAlerts = false;
            var columnAsText = 2; // The value of the XlColumnDataType member to apply to the corresponding column. 
                                            // The default is XlGeneralFormat (General).
                                            // XlColumnDataType enum to view the possible values.

            object[,] dataType = new object[7, 2]; // This parameter is required for specifying data type; otherwise, 
                                                   // data is imported with the General data type and leading zeros are removed.
            dataType[0, 0] = 0;
            // Each row of dataType pairs a column number with the text format, giving seven such
            // pairs; columns not listed fall back to the default format.
            dataType[0, 1] = columnAsText;

            dataType[1, 0] = 1;
            dataType[1, 1] = columnAsText;

            dataType[2, 0] = 2;
            dataType[2, 1] = columnAsText;

            dataType[3, 0] = 3;
            dataType[3, 1] = columnAsText;

            dataType[4, 0] = 4;
            dataType[4, 1] = columnAsText;

            dataType[5, 0] = 5;
            dataType[5, 1] = columnAsText;

            dataType[6, 0] = 6;
            dataType[6, 1] = columnAsText;

            // System.Reflection.Missing.Value fills the optional COM parameters that are not set,
            // so Excel uses its own defaults for them.
            excel.Workbooks.OpenText(filePath, //path to your CSV file 
     437, //oem codepage
     1, //start at row 1
     Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited, Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone, false, true, false, false, false, false, System.Reflection.Missing.Value, dataType, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

            // The window is shown only after the workbook has finished loading.
            excel.Visible = true;
        }

        public override void OnViewEdit(object obj)
        {
            try
            {
                // The row is serialized and parsed so that CustomerId can be read by name whatever
                // the row's runtime type; if the token is absent or not numeric, the cast throws
                // and the catch below shows the message.
                var json = JsonConvert.SerializeObject(obj);
                AddCustomerPopUp Attendece = new AddCustomerPopUp(((long)JObject.Parse(json).SelectToken("CustomerId")), this.EventAggregator)
                {
                    Owner = Application.Current.MainWindow
                };
                // The handler is subscribed before ShowDialog because the modal call blocks until
                // the dialog closes.
                Attendece.viewModel.AfterUpdate += (new EventHandler(After_Update));
                Attendece.ShowDialog();
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }
        void After_Update(object sender, EventArgs e)
        {
            // After an edit the grid is reloaded from the first page with the current dates and
            // sort, so changed values replace the stale rows.
            LoadFirstPageWithCurrentParams();
        }
        #endregion Methods
    }
}
