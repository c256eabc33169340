/*
 * Lists the club's mobile users in a paged, sortable grid and handles the customer actions around
 * it. ExecuteDataLoad overrides the base grid view model's load step: it fetches one page of 25
 * through POSDataAccess and appends the rows to DataSource on the UI thread.
 * SetSortingAPIParamFromSelectedColumn turns grid headers into API sort fields that the load and
 * both exports send. Adding, editing and deleting all end by reloading the first page with the
 * current search and sort. Bulk import uploads a chosen file and fills the result collections, and
 * the two export methods download a tab-separated file to the user's Downloads folder and open it
 * in Excel.
 */
using System;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.Repository;
using System.ComponentModel.Composition;
using POSApp.Models;
using System.Net;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using POSApp.DialogWindows;
using POSApp.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels.Report;
using POSApp.Common;
using Excel = Microsoft.Office.Interop.Excel;
using POSApp.Data.DataModels.CRM;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// NonShared creation gives every import a fresh instance, so grid state and import results are
    /// kept per view.
    /// </summary>
    [Export(typeof(MobileUsersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MobileUsersViewModel : DataGridViewModelBase
    {
        public ICommand AddCustomerCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand ExcelExportCommand { get; set; }

        #region Bulk Import Popup Properties

        /// <summary>
        /// Rows the server accepted in the last bulk import; the whole collection is replaced after
        /// each successful upload.
        /// </summary>
        private ObservableCollection<CustomerImportExport.CustomerImport> _importSuccessRecords;
        public ObservableCollection<CustomerImportExport.CustomerImport> ImportSuccessRecords
        {
            get { return _importSuccessRecords; }
            set
            {
                _importSuccessRecords = value;
                this.RaisePropertyChanged("ImportSuccessRecords");
            }
        }
        /// <summary>
        /// Rows the server rejected in the last bulk import, replaced together with
        /// ImportSuccessRecords.
        /// </summary>
        private ObservableCollection<Data.DataModels.Settings.FailedToUpload> _importFailedRecords;
        public ObservableCollection<Data.DataModels.Settings.FailedToUpload> ImportFailedRecords
        {
            get { return _importFailedRecords; }
            set
            {
                _importFailedRecords = value;
                this.RaisePropertyChanged("ImportFailedRecords");
            }
        }
        /// <summary>
        /// Set from the count of ImportSuccessRecords right after that collection is assigned.
        /// </summary>
        private int _successCount;
        public int SuccessCount
        {
            get { return _successCount; }
            set
            {
                _successCount = value;
                this.RaisePropertyChanged("SuccessCount");
            }
        }
        private int _failedCount;
        public int FailedCount
        {
            get { return _failedCount; }
            set
            {
                _failedCount = value;
                this.RaisePropertyChanged("FailedCount");
            }
        }
        /// <summary>
        /// Set to true only after both result lists and counts have been filled, so anything bound
        /// to it sees complete data.
        /// </summary>
        private bool _importResponseChildWindow;
        public bool ImportResponseChildWindow
        {
            get { return _importResponseChildWindow; }
            set
            {
                _importResponseChildWindow = value;
                this.RaisePropertyChanged("ImportResponseChildWindow");
            }
        }
        #endregion


        [ImportingConstructor]
        public MobileUsersViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            // Marks the grid as paged for the base class; ExecuteDataLoad sends pageToLoad and
            // pageSize to the API.
            isPaged = true;
            ViewEditCommand = new DelegateCommand<object>(OnViewEdit);
            ExcelExportCommand = new DelegateCommand(OnExcelExport);
        }
        public override void OnViewEdit(object obj)
        {
            try
            {
                // The grid row's type isn't fixed here, so the row is serialized to JSON and its
                // CustomerId read back as a long; a row without that property throws, and the
                // catch below shows the message.
                AddCustomerPopUp window = new AddCustomerPopUp((long)JObject.Parse(JsonConvert.SerializeObject(obj))["CustomerId"], this.EventAggregator);
                window.viewModel.ModalTitle = "CUSTOMER PROFILE";
                // Saving in the popup raises AfterUpdate, which reloads the grid through
                // After_Update.
                window.viewModel.AfterUpdate += new EventHandler(After_Update);

                window.ShowDialog();

            }
            catch (Exception ex)
            {
                // The caption comes from the AppDisplayName app setting.
                System.Windows.MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Shared by the add and edit popups, so either kind of save refreshes the first page with
        /// the current search and sort.
        /// </summary>
        private void After_Update(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
        }
        /// <summary>
        /// Maps a grid header to the field name the API sorts on, e.g. clicking "Contact No" sets
        /// Sorting to "MobileNo"; an unknown header leaves Sorting as it was.
        /// </summary>
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
            // 1. Check - CustomerID
            if (columnName == "CustomerID")
            {
                Sorting = "ID";
                return;
            }

            // 2. Check - First Name
            if (columnName == "First Name")
            {
                Sorting = "FirstName";
                return;
            }

            // 3. Check - Last Name
            if (columnName == "Last Name")
            {
                Sorting = "LastName";
                return;
            }

            // 4. Check - Email ID
            if (columnName == "Email ID")
            {
                Sorting = "Email";
                return;
            }

            //5. Check - Contact No
            if (columnName == "Contact No")
            {
                Sorting = "MobileNo";
                return;
            }

            // 6. Check - MemberShip
            if (columnName == "MemberShip")
            {
                Sorting = "MemberShipId";
                return;
            }
        }

        public override void ExecuteDataLoad()
        {
            try
            {
                this.SpinnerVisibility = System.Windows.Visibility.Visible;
                // Every load requests 25 rows, whatever the base class had set before.
                pageSize = 25;

                // 1. Get the data
                if (this.Sorting == string.Empty)
                {
                    Sorting = "ID";
                    Order = "Descending";
                }

                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // The request runs asynchronously and the callback below handles its result; the
                // returned handle is stored on the base class.
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetMobileUsersList(
                    clubId,
                    SearchText,
                    Sorting,
                    pageToLoad,
                    pageSize,
                    Order,
                    async x =>
                    {
                        // An unauthorized response logs the user out and skips all grid updates.
                        if (x.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (x.StatusCode == HttpStatusCode.OK)
                        {
                            string jsonResponse = x.Content;
                            CustomerListResponseBody response = JsonConvert.DeserializeObject<CustomerListResponseBody>(jsonResponse);

                            // DataSource and the spinner are bound to the view, so they are
                            // changed on the dispatcher thread.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    // A response with a Status other than 1 adds no rows, but the
                                    // view components are still shown and the spinner hidden.
                                    if (response.Status == 1)
                                    {
                                        ObservableCollection<object> collection = new ObservableCollection<object>(response.Record.ToList());

                                        if (this.DataSource == null)
                                        {
                                            DataSource = new ObservableCollection<object>();
                                        }
                                        // Rows are appended rather than replaced, so after pages 1
                                        // and 2 of 25 rows each, DataSource holds 50 rows.
                                        DataSource.AddRange(collection);
                                        // Paging state comes from the server's reply rather than
                                        // from the page that was requested.
                                        CurrentPage = response.Page;
                                        TotalPages = response.TotalPages;
                                    }

                                    ShowViewComponents();
                                    this.SpinnerVisibility = System.Windows.Visibility.Collapsed;
                                }));


                        }
                        else if (x.ResponseStatus == ResponseStatus.Aborted)
                        {
                            // An aborted request only restores the view, with no rows and no
                            // message.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    ShowViewComponents();
                                    this.SpinnerVisibility = System.Windows.Visibility.Collapsed;
                                }));
                        }
                        else
                        {
                            // Any other status hides the spinner and shows a generic error.
                            this.SpinnerVisibility = System.Windows.Visibility.Collapsed;
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        public void OnDelete(object obj)
        {
            // The default button is No, so pressing Enter does not delete.
            var messageBoxResult = System.Windows.MessageBox.Show("Are you sure you want to delete customer?", "Confirm Delete", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No);
            if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
            {
                // CustomerId is read from the row through a JSON round trip, the same way as in
                // OnViewEdit.
                POSDataAccess.DeleteCustomer((long)JObject.Parse(JsonConvert.SerializeObject(obj))["CustomerId"], x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        string jsonResponse = x.Content;
                        JObject jsonResult = JObject.Parse(jsonResponse);

                        // The response must contain Status and Message fields, or parsing throws
                        // inside this callback.
                        long status = long.Parse(jsonResult["Status"].Value<JValue>().ToString());
                        string message = jsonResult["Message"].Value<JValue>().ToString();

                        // The server's message is shown and the first page reloaded whatever the
                        // Status value is.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                POSApp.Common.AlertManager.ShowAlert(message);

                                this.LoadFirstPageWithCurrentParams();
                            }));
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        private void OnAddCustomer()
        {
            try
            {
                var popup = new POSApp.DialogWindows.Customers.AddCustomerPopUp(this.EventAggregator, false);
                popup.viewModel.ModalTitle = "ADD CUSTOMER";
                // Setting Owner ties the modal dialog to the main window.
                popup.Owner = System.Windows.Application.Current.MainWindow;
                popup.viewModel.AfterUpdate += new EventHandler(After_Update);
                // The popup opens on its General tab.
                popup.viewModel.IsGeneralTabSelected = true;
                popup.ShowDialog();

            }
            catch (Exception ex)
            {
                // Error display is delegated to the base class helper.
                HandleExceptionErrorMessage(true, ex);

            }
        }
        /// <summary>
        /// Opens a downloaded tab-separated bulk export in a new Excel window, with every one of
        /// its 17 columns imported as text.
        /// </summary>
        protected void OpenCustomerBulkExportInExcel(string filePath)
        {
            // Creates the COM class with this CLSID and casts it to Excel.Application; the window
            // stays hidden and alerts are off while the file loads.
            Excel.Application xlApp = (Excel.Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            xlApp.Visible = false;
            xlApp.DisplayAlerts = false;
            object missing = System.Reflection.Missing.Value;

            int column_format = (int)Microsoft.Office.Interop.Excel.XlColumnDataType.xlTextFormat;
            // Each pair is a zero-based column index and xlTextFormat, so Excel keeps the values
            // as typed text instead of converting them to numbers or dates.
            Object formatArray = new int[17, 2] {{0, column_format},
                                         {1, column_format},
                                         {2, column_format},
                                         {3, column_format},
                                         {4, column_format},
                                         {5, column_format},
                                         {6, column_format},
                                         {7, column_format},
                                         {8, column_format},
                                         {9, column_format},
                                         {10, column_format},
                                         {11, column_format},
                                         {12, column_format},
                                         {13, column_format},
                                         {14, column_format},
                                          {15, column_format},
                                         {16, column_format}};



            // Positional OpenText arguments: delimited parsing, no text qualifier, consecutive
            // delimiters not merged, tab as the only delimiter, and formatArray as the per-column
            // field info.
            xlApp.Workbooks.OpenText(filePath,
                                     437,
                                     1,
                                     Excel.XlTextParsingType.xlDelimited,
                                     Excel.XlTextQualifier.xlTextQualifierNone,
                                     false, true, false, false,
                                     false, false,
                                     missing,
                                     formatArray,
                                     missing,
                                     missing,
                                     missing,
                                     missing,
                                     missing);

            // The window is shown only once the file has been parsed.
            xlApp.Visible = true;
        }

        /// <summary>
        /// Same as OpenCustomerBulkExportInExcel, but for the 7-column file that OnExcelExport
        /// downloads.
        /// </summary>
        protected void OpenCustomerExcelExportInExcel(string filePath)
        {
            Excel.Application xlApp = (Excel.Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            xlApp.Visible = false;
            xlApp.DisplayAlerts = false;
            object missing = System.Reflection.Missing.Value;

            int column_format = (int)Microsoft.Office.Interop.Excel.XlColumnDataType.xlTextFormat;
            Object formatArray = new int[7, 2] {{0, column_format},
                                         {1, column_format},
                                         {2, column_format},
                                         {3, column_format},
                                         {4, column_format},
                                         {5, column_format},
                                         {6, column_format}
                                         };



            xlApp.Workbooks.OpenText(filePath,
                                     437,
                                     1,
                                     Excel.XlTextParsingType.xlDelimited,
                                     Excel.XlTextQualifier.xlTextQualifierNone,
                                     false, true, false, false,
                                     false, false,
                                     missing,
                                     formatArray,
                                     missing,
                                     missing,
                                     missing,
                                     missing,
                                     missing);

            xlApp.Visible = true;
        }

        public void OnBulkImport()
        {
            try
            {
                var dialog = new Microsoft.Win32.OpenFileDialog();

                // DefaultExt is added to a file name typed without an extension; no filter is set,
                // so any file can be chosen.
                dialog.DefaultExt = ".tsv";
                Nullable<bool> result = dialog.ShowDialog();

                if (result == true)
                {
                    string filePath = dialog.FileName;

                    // The whole file is read into memory because the upload sends the bytes along
                    // with the path.
                    FileStream fs = File.OpenRead(filePath);
                    byte[] data = new byte[fs.Length];
                    int bytesRead = fs.Read(data, 0, Convert.ToInt32(fs.Length));
                    decimal fileBytes = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal maxAllowedContentLength = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                    // Oversized files are rejected before any request is made, and the stream is
                    // closed first.
                    if (fileBytes > maxAllowedContentLength)
                    {
                        fs.Close();
                        System.Windows.MessageBox.Show("File size must " + maxAllowedContentLength.ToString() + " MB or below ");
                        return;
                    }

                    fs.Close();
                    // The upload sends the selected club, the user token and the POS version; the
                    // callback handles the server's reply.
                    POSDataAccess.CustomersBulkImport(ApplicationData.Instance.SelectedCourse.Club.ClubId, filePath, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, data, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            CustomerImportExport customerImportResponse = JsonConvert.DeserializeObject<CustomerImportExport>(xx.Content);
                            if (customerImportResponse.Status == 1)
                            {

                                POSApp.Common.AlertManager.ShowAlert("File uploaded successfully!");

                                // A null list becomes an empty collection, e.g. 3 successes and a
                                // null Failure give SuccessCount 3 and FailedCount 0.
                                if (customerImportResponse.Record.Success != null)
                                {
                                    ImportSuccessRecords = new ObservableCollection<CustomerImportExport.CustomerImport>(customerImportResponse.Record.Success);
                                    SuccessCount = ImportSuccessRecords.Count();
                                }
                                else
                                {
                                    ImportSuccessRecords = new ObservableCollection<CustomerImportExport.CustomerImport>();
                                    SuccessCount = 0;
                                }


                                if (customerImportResponse.Record.Failure != null)
                                {
                                    ImportFailedRecords = new ObservableCollection<Data.DataModels.Settings.FailedToUpload>(customerImportResponse.Record.Failure);
                                    FailedCount = ImportFailedRecords.Count();
                                }
                                else
                                {
                                    ImportFailedRecords = new ObservableCollection<Data.DataModels.Settings.FailedToUpload>();
                                    FailedCount = 0;
                                }
                                // Set last, after both collections and counts are ready.
                                ImportResponseChildWindow = true;
                            }
                            else
                            {
                                // Status other than 1 shows the server's own message.
                                System.Windows.MessageBox.Show(customerImportResponse.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            // A non-OK status shows the transport error message when there is one,
                            // or a generic upload failure otherwise.
                            if (xx.ErrorMessage != null)
                            {
                                System.Windows.MessageBox.Show(xx.ErrorMessage, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Something went wrong \n File Upload Failed", "Fairway Desk", System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Covers failures from the file dialog, from reading the file and from starting
                // the upload.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Teebox Manager", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Exports bulk customer data.
        /// </summary>
        public void OnBulkExport()
        {
            string pathDownload = "";

            try
            {

                // 1. Fetch the location of the Current Downloads folder of the POS
                pathDownload = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

                // 2. Improve the file name / location in Downloads Folder for Excel.
                DateTime currentTime = DateTime.UtcNow;

                // The name carries the course ID and the UTC time to the second, e.g. course 12 at
                // 14:05:09 UTC gives a name ending in _14_05_09.tsv.
                string filterFileName = "\\" + "Customers" + "_" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "_" + currentTime.ToString("yyyy") + "_" +
                    currentTime.ToString("MM") + "_" +
                    currentTime.ToString("dd") + "_" +
                    currentTime.ToString("HH") + "_" +
                    currentTime.ToString("mm") + "_" +
                    currentTime.ToString("ss") + ".tsv";

                // 3. Set export file path and name
                pathDownload = pathDownload + filterFileName;

                // 4. Build the customer export request URI
                string requestUri = $"{RestConfig.EndPoint }{RestConfig.CustomersBulkExport}?" +
                    $"courseId={ApplicationData.Instance.SelectedCourse.ID}" +
                    $"&searchText={this.APISearchText}" +
                    $"&sorting={this.Sorting}" +
                    $"&order={this.Order}";

                // WebClient does not go through POSDataAccess, so the API key, user token and POS
                // version headers are added here.
                System.Net.WebClient wb = new System.Net.WebClient();
                wb.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                wb.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                wb.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

                // 5. Download the file
                wb.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(
                    (object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                    {

                        if (e.Error != null)
                        {
                            System.Windows.MessageBox.Show(e.Error.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        POSApp.Common.AlertManager.ShowAlert("Export complete");
                        try
                        {
                            // Open the export in Excel so that the user doesn't need to manually do this.
                            OpenCustomerBulkExportInExcel(pathDownload);

                        }
                        catch (Exception)
                        {
                            // The file is already saved at this point, so the message points the
                            // user to its path.
                            System.Windows.MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fairway Desk", System.Windows.MessageBoxButton.OK, MessageBoxImage.Information);

                        }

                    });

                // Starts the download and returns at once; the outcome is reported only by the
                // completion handler above.
                wb.DownloadFileAsync(new Uri(requestUri), pathDownload);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        /// <summary>
        /// Works the same way as OnBulkExport, but downloads from the MessagesExcelExport endpoint
        /// and opens the file with the 7-column text layout.
        /// </summary>
        public void OnExcelExport()
        {
            string pathDownload = "";

            try
            {

                // 1. Fetch the location of the Current Downloads folder of the POS
                pathDownload = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

                // 2. Improve the file name / location in Downloads Folder for Excel.
                DateTime currentTime = DateTime.UtcNow;

                string filterFileName = "\\" + "Customers" + "_" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "_" + currentTime.ToString("yyyy") + "_" +
                    currentTime.ToString("MM") + "_" +
                    currentTime.ToString("dd") + "_" +
                    currentTime.ToString("HH") + "_" +
                    currentTime.ToString("mm") + "_" +
                    currentTime.ToString("ss") + ".tsv";

                // 3. Set export file path and name
                pathDownload = pathDownload + filterFileName;

                // 4. Build the customer export request URI
                string requestUri = $"{RestConfig.EndPoint }{RestConfig.MessagesExcelExport}?" +
                    $"courseId={ApplicationData.Instance.SelectedCourse.ID}" +
                    $"&searchText={this.APISearchText}" +
                    $"&sorting={this.Sorting}" +
                    $"&order={this.Order}";

                System.Net.WebClient wb = new System.Net.WebClient();
                wb.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                wb.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                wb.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

                // 5. Download the file
                wb.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(
                    (object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                    {

                        if (e.Error != null)
                        {
                            System.Windows.MessageBox.Show(e.Error.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        POSApp.Common.AlertManager.ShowAlert("Export complete");
                        try
                        {
                            // Open the export in Excel so that the user doesn't need to manually do this.
                            OpenCustomerExcelExportInExcel(pathDownload);

                        }
                        catch (Exception)
                        {
                            System.Windows.MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fairway Desk", System.Windows.MessageBoxButton.OK, MessageBoxImage.Information);

                        }

                    });

                wb.DownloadFileAsync(new Uri(requestUri), pathDownload);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
    }
}
