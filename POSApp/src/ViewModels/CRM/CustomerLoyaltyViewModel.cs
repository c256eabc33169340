/*
 * Drives a paged, sortable customer list for the selected course, along with the add, edit and
 * export actions on it. ExecuteDataLoad asks the data layer for one page, using the search text,
 * sort field, order and page values kept by the base class. It then appends the returned records
 * to DataSource on the UI dispatcher and updates the page counters. Both the add and the edit
 * dialog hook After_Update, so a save reloads the list from the first page with unchanged
 * parameters. OnExcelExport downloads a tab-separated file for the course into the user's
 * Downloads folder and, once that succeeds, opens it in Excel through COM interop.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using static POSApp.Data.DataModels.CRM.CustomerImportExport;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels.Report;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Plain holder pairing a nullable numeric Id with a string CustomerId; the properties only
    /// read and write their backing fields.
    /// </summary>
    public class Cust
    {
        long? id;
        string customerId;
        public long? Id
        {
            get { return id; }
            set { id = value; }
        }

        public string CustomerId
        {
            get { return customerId; }
            set { customerId = value; }
        }
    }

    /// <summary>
    /// Exported to MEF under its own type; NonShared means each import receives a fresh instance,
    /// so paging state and loaded rows are never shared between views.
    /// </summary>
    [Export(typeof(CustomerLoyaltyViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerLoyaltyViewModel : DataGridViewModelBase
    {

        #region ICommand
        /// <summary>
        /// The commands are set once in InitCommand, which assigns AddCustomerCommand and
        /// ExcelExportCommand; the other two are not assigned here.
        /// </summary>
        public ICommand AddCustomerCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand ExcelExportCommand { get; set; }
        #endregion


        /// <summary>
        /// Each of the import properties below raises PropertyChanged only when the whole value is
        /// replaced, so bindings refresh on reassignment, not on changes made inside an existing
        /// collection.
        /// </summary>
        ObservableCollection<CustomerImport> importSuccessRecords;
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

        ObservableCollection<FailedToUpload> importFailedRecords;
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

        int successCount;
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

        int failedCount;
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

        /// <summary>
        /// Bound flag for showing the import result child window; setting it raises a change
        /// notification like the other properties.
        /// </summary>
        bool importResponseChildWindow;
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




        #region ctor
        /// <summary>
        /// MEF calls this parameterless constructor; imports on the base class are filled only
        /// after it returns, so only command wiring happens here.
        /// </summary>
        [ImportingConstructor]
        public CustomerLoyaltyViewModel()
        {
            InitCommand();
        }

        /// <summary>
        /// Method to initialize the icommands
        /// </summary>
        private void InitCommand()
        {
            // Turns on paging in the base class, which is why ExecuteDataLoad appends each page to
            // DataSource instead of replacing it.
            this.isPaged = true;
            this.AddCustomerCommand = new DelegateCommand(OnAddCustomer);
            this.ExcelExportCommand = new DelegateCommand(OnExcelExport);

        }

        #endregion

        /// <summary>
        /// Sorting for each column method.
        /// </summary>
        /// <param name="columnName"></param>
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
            // Maps a grid column header to the field name the API sorts by, e.g. "Email ID"
            // becomes "Email". A header with no match leaves Sorting unchanged, so the previous
            // sort still applies.
            if (columnName == "CustomerID")
            {
                this.Sorting = "ID";
            }
            else if (columnName == "First Name")
            {
                this.Sorting = "FirstName";
            }
            else if (columnName == "Last Name")
            {
                this.Sorting = "LastName";
            }
            else if (columnName == "Email ID")
            {
                this.Sorting = "Email";
            }
            else if (columnName == "Contact No")
            {
                this.Sorting = "MobileNo";
            }
            else if (columnName == "MemberShip")
            {
                this.Sorting = "MemberShipId";
            }
        }

        /// <summary>
        /// ExecuteDataLoad
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;

                // With no sort chosen yet, the list defaults to ID in descending order; this
                // applies only to an empty string, so a null Sorting is passed through unchanged.
                if (this.Sorting == string.Empty)
                {
                    this.Sorting = "ID";
                    this.Order = "Descending";
                }

                // The returned handle is stored in the base class so the running request can be
                // tracked; the lambda receives the REST response once the call completes.
                CurrentDataLoadRequestHandle = POSDataAccess.SearchCustomerLoyaltyTask(SearchText, ApplicationData.Instance.SelectedCourse.ID, Sorting, pageToLoad, pageSize, Order, false, xx =>
                {
                    /*Response status UnAuthorized*/
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    /*Response status OK*/
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The body is deserialized on the callback thread, and only the collection
                        // updates are marshalled to the UI dispatcher below.
                        var result = JsonConvert.DeserializeObject<CustomerListResponseBody>(xx.Content);
                        // DataSource and page properties are bound to the view, so they are
                        // changed on the dispatcher thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A Status other than 1 adds no rows and keeps the page counters, but
                            // the spinner is still hidden below.
                            if (result.Status == 1)
                            {
                                // Records are copied into a new collection so they can be appended
                                // in one AddRange call.
                                var viewSourceRecords = new ObservableCollection<object>(result.Record.ToList());
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                // Pages accumulate: page 3 arriving after pages 1 and 2 adds its
                                // rows after theirs, and a fresh search relies on the base class
                                // to clear DataSource first.
                                this.DataSource.AddRange(viewSourceRecords);
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }
                            // Runs for every OK response, whatever its Status, so the view is
                            // shown again and the spinner stops.
                            this.ShowViewComponents(); SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    /*Response status Aborted*/
                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        // An aborted request, for example one replaced by a newer search, only
                        // restores the view and stops the spinner, with no message.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.ShowViewComponents(); SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Any other status, such as a server error, stops the spinner and shows a
                        // generic message.
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });

            }
            catch (System.Exception ex)
            {
                // Only exceptions raised while starting the request reach this handler; they are
                // shown with the configured application name as caption.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// OnAddCustomer
        /// </summary>
        private void OnAddCustomer()
        {
            try
            {
                // The add dialog opens with the general tab selected and the main window as owner,
                // so it stays on top of it.
                var addCustomerWindow = new AddCustomerPopUp(EventAggregator, false) { viewModel = { ModalTitle = "ADD CUSTOMER" }, Owner = Application.Current.MainWindow };
                // Subscribing before ShowDialog ensures a save made inside the modal dialog
                // triggers the list reload.
                addCustomerWindow.viewModel.AfterUpdate += After_Update;
                addCustomerWindow.viewModel.IsGeneralTabSelected = true;
                // Blocks until the dialog closes.
                addCustomerWindow.ShowDialog();

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        public void OnExcelExport()
        {
            string pathDownload;
            try
            {
                // The file goes into the Downloads folder under the current user's profile.
                pathDownload = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Downloads");
                DateTime dateTime = DateTime.UtcNow;
                // The name follows Customers_<courseId>_<yyyy>_<MM>_<dd>_<HH>_<mm>_<ss>.tsv in
                // UTC, so exports made in different seconds get different names. The leading
                // backslash is needed because the name is joined with plain concatenation, not
                // Path.Combine.
                string fileName = "\\Customers_" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "_" + dateTime.ToString("yyyy") + "_" + dateTime.ToString("MM") + "_" + dateTime.ToString("dd") + "_" + dateTime.ToString("HH") + "_" + dateTime.ToString("mm") + "_" + dateTime.ToString("ss") + ".tsv";
                pathDownload = pathDownload + fileName;

                // The current search text, sort field and order are passed so the export matches
                // the filtered, sorted list.
                var url = RestConfig.EndPoint + RestConfig.CustomersLoyaltyExcelExport + "?courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "&searchText=" + APISearchText + "&sorting=" + Sorting + "&order=" + Order;

                using (var client = new WebClient())
                {
                    // Authentication headers come from RestConfig: an API key, the user token and
                    // the client version, each sent as key and value.
                    client.Headers = new WebHeaderCollection{
                            { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                            { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                            { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                        };

                    // The handler is attached before the download starts so that completion is not
                    // missed. It runs even when the download failed or was cancelled, so
                    // e.Error and e.Cancelled are checked first.
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        if (e.Cancelled || e.Error != null)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "The export was cancelled.", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        // Reached only after a successful download, so the file already exists at
                        // pathDownload.
                        AlertManager.ShowAlert("Export complete");
                        try
                        {
                            // pathDownload is captured by the lambda and still holds the full file
                            // path when the download completes.
                            OpenCustomerExcelExportInExcel(pathDownload);
                        }
                        catch (Exception)
                        {
                            // A failure to start Excel is reported with the saved path, so the
                            // user can still find the file.
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    };
                    // Returns at once; the completion handler above runs when the transfer ends.
                    client.DownloadFileAsync(new Uri(url), pathDownload);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Method to handle OnViewEdit
        /// </summary>
        /// <param name="obj"></param>
        public override void OnViewEdit(object obj)
        {
            try
            {
                // The row object is serialized to JSON to read its CustomerId without knowing its
                // type; a missing or non-numeric value makes the cast to long throw, and the catch
                // below shows that error.
                var CustomerIdSelected = JObject.Parse(JsonConvert.SerializeObject(obj)).SelectToken("CustomerId");
                // This constructor takes the customer id, which opens the dialog for an existing
                // customer.
                var addCustomerWindow = new AddCustomerPopUp((long)CustomerIdSelected, EventAggregator) { Owner = Application.Current.MainWindow };
                addCustomerWindow.viewModel.AfterUpdate += After_Update;
                addCustomerWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void After_Update(object sender, EventArgs e)
        {
            // Reloads from page one with the current search and sort, so the appended pages are
            // rebuilt from scratch.
            this.LoadFirstPageWithCurrentParams();
        }

        protected void OpenCustomerBulkExportInExcel(string filePath)
        {
            // Starts a new Excel instance through COM interop.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            // Open the imported text file programmatically
            excelApp.Visible = false;
            // Excel stays hidden with prompts turned off while the file is parsed, so no dialog
            // interrupts the open.
            excelApp.DisplayAlerts = false;
            object Unknown = Missing.Value;
            // Indicate that all columns are text columns
            int NumberOfColumns = 2;
            // Each row pairs a column number with the format value in NumberOfColumns; 17 columns
            // are set here.
            object colDataTypes = new int[,]
              {
            { 0, NumberOfColumns }, { 1, NumberOfColumns }, { 2, NumberOfColumns },
            { 3, NumberOfColumns }, { 4, NumberOfColumns }, { 5, NumberOfColumns },
            { 6, NumberOfColumns }, { 7, NumberOfColumns }, { 8, NumberOfColumns },
            { 9, NumberOfColumns }, { 10, NumberOfColumns },{ 11, NumberOfColumns },
            { 12, NumberOfColumns }, { 13, NumberOfColumns }, { 14, NumberOfColumns },
            { 15, NumberOfColumns }, { 16, NumberOfColumns }
              };

            // Opens the file as delimited text from row 1, with no text qualifier and tab as the
            // only delimiter, which matches the tab-separated download.
            excelApp.Workbooks.OpenText(filePath, 437, 1,
            Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited,
            Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone,
            false, true, false, false, false, false,
             Unknown, colDataTypes, Unknown, Unknown, Unknown, Unknown, Unknown);
            // Excel is shown only after parsing, leaving the workbook open for the user.
            excelApp.Visible = true;
        }

        protected void OpenCustomerExcelExportInExcel(string filePath)
        {
            // Same steps as the bulk export opener, but for the seven-column customer list export.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            // Open the imported text file programmatically
            excelApp.Visible = false;
            excelApp.DisplayAlerts = false;
            object Unknown = Missing.Value;
            // Indicate that all columns are text columns
            int NumberOfColumns = 2;
            // Only 7 column entries here, one per column of the list export.
            object colDataTypes = new int[,]
              {
            { 0, NumberOfColumns }, { 1, NumberOfColumns }, { 2, NumberOfColumns },
            { 3, NumberOfColumns }, { 4, NumberOfColumns }, { 5, NumberOfColumns },
            { 6, NumberOfColumns }
              };

            // Tab-delimited parse with the same settings as the bulk opener; Excel is shown
            // afterwards.
            excelApp.Workbooks.OpenText(filePath, 437, 1,
            Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited,
            Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone,
            false, true, false, false, false, false,
             Unknown, colDataTypes, Unknown, Unknown, Unknown, Unknown, Unknown);
            excelApp.Visible = true;
        }

    }
}
