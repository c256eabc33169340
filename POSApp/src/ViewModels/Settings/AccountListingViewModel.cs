/*
 * Backs a chart-of-accounts settings screen: it loads the club's accounts and classifications from
 * the server, adds, edits, saves, cancels and deletes account rows, and runs bulk export to and
 * bulk import from tab-separated files. Each server call goes through POSDataAccess with a
 * callback that checks the HTTP status first, logs out on Unauthorized and, on OK, parses the JSON
 * body with Json.NET. A successful change ends by calling OnViewLoaded, which reloads both lists
 * so the grid shows the server's state. Row editing relies on each ChartOfAccounts item keeping a
 * backup, so OnEditChartOfAccount must run before OnCancelEdit can restore a row. The busy flag,
 * lists and import result properties are bound by the view and are set from these callbacks.
 */
#region --USING DIRECTIVES--
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using POSApp.Views.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Net;
#endregion

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// AccountListingViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AccountListingViewModel))]
    public class AccountListingViewModel : ViewModelBase
    {
        #region Properites
        /// <summary>
        /// RegionManager
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// ServiceLocator
        /// </summary>
        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// IsBusy (Bound from XAML)
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// Bound busy flag. OnAddCA is the only method here that sets it to true; the server
        /// callbacks elsewhere only ever set it back to false.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Accounts (Bound from XAML)
        /// </summary>
        private ObservableCollection<ChartOfAccounts> accounts;
        /// <summary>
        /// LoadAccountNameList replaces this with a whole new collection, so the binding sees one
        /// Accounts change rather than per-item events. OnCancelEdit removes unsaved rows from
        /// whichever collection is current.
        /// </summary>
        public ObservableCollection<ChartOfAccounts> Accounts
        {
            get { return accounts; }
            set
            {
                accounts = value;
                RaisePropertyChanged("Accounts");
            }
        }

        /// <summary>
        /// AccountClassifications (Bound from XAML)
        /// </summary>
        private ObservableCollection<ChartOfAccountClassifications> accountClassifications;
        /// <summary>
        /// Filled by LoadClassificationNameList. It keeps its previous value when a server reply
        /// has no Record.
        /// </summary>
        public ObservableCollection<ChartOfAccountClassifications> AccountClassifications
        {
            get { return accountClassifications; }
            set
            {
                accountClassifications = value;
                RaisePropertyChanged("AccountClassifications");
            }
        }

        /// <summary>
        /// ChartOfAccountName
        /// </summary>
        private string chartOfAccountName;
        /// <summary>
        /// Name typed for a new account. OnAddCA rejects a null, empty or whitespace-only value,
        /// and also passes this value as the sender of AfterAddChartOfAccount.
        /// </summary>
        public string ChartOfAccountName
        {
            get { return chartOfAccountName; }
            set
            {
                chartOfAccountName = value;
                RaisePropertyChanged("ChartOfAccountName");
            }
        }

        /// <summary>
        /// ChartOfAccountCode
        /// </summary>
        private string chartOfAccountCode;
        /// <summary>
        /// Code for a new account. OnAddCA rejects only a null or empty value here, so a code made
        /// of spaces passes validation.
        /// </summary>
        public string ChartOfAccountCode
        {
            get { return chartOfAccountCode; }
            set
            {
                chartOfAccountCode = value;
                RaisePropertyChanged("ChartOfAccountCode");
            }
        }

        /// <summary>
        /// IsSaveEnable
        /// </summary>
        private bool isSaveEnable;
        /// <summary>
        /// Set to true in the constructor, whenever an add dialog opens and whenever a row enters
        /// edit mode. No method in this class sets it to false.
        /// </summary>
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        /// <summary>
        /// Chart of Account Id (Bound from XAML)
        /// </summary>
        private Nullable<Int64> id;
        /// <summary>
        /// Holds the Id of the row last chosen for removal. OnRemoveChartOfAccount sends this
        /// property, not the row itself, to DeleteAccounts.
        /// </summary>
        public Nullable<Int64> Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsReadOnlyModeRow
        /// </summary>
        public bool IsReadOnlyModeRow
        {
            // Stored through the base class's GetPropertyValue and SetPropertyValue helpers rather
            // than a backing field. The per-row editing state that the commands change lives on
            // each ChartOfAccounts item instead.
            get { return GetPropertyValue<bool>(); }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Bound search box text. It starts as an empty string rather than null.
        /// </summary>
        private string searchText = string.Empty;
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Rows the server reports as imported. OnBulkImport rebuilds this from the response's
        /// Success list, or makes it an empty collection when that list is null.
        /// </summary>
        private ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport> importSuccessRecords;
        public ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport> ImportSuccessRecords
        {
            get { return importSuccessRecords; }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }

        /// <summary>
        /// ImportFailedRecords
        /// </summary>
        private ObservableCollection<FailedToUpload> importFailedRecords;
        /// <summary>
        /// Rows the server rejected, taken from the response's Failure list. An empty collection
        /// replaces a null list, so the bound grid and FailedCount agree.
        /// </summary>
        public ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get { return importFailedRecords; }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }

        /// <summary>
        /// SuccessCount
        /// </summary>
        private int successCount;
        /// <summary>
        /// Count of ImportSuccessRecords. It is set right after the collection so both change
        /// together, and it is 0 when the server sends no Success list.
        /// </summary>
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

        /// <summary>
        /// FailedCount
        /// </summary>
        private int failedCount;
        /// <summary>
        /// Count of ImportFailedRecords, set in the same way as SuccessCount.
        /// </summary>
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
        /// ImportResponseChildWindow
        /// </summary>
        private bool importResponseChildWindow;
        /// <summary>
        /// Bound flag for the import result window. OnBulkImport sets it to true only after it has
        /// filled both record lists and both counts, so the window opens with its data already in
        /// place.
        /// </summary>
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

        #region Commands
        /// <summary>
        /// ViewLoadedCommand
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// AddNewChartOfAccountCommand
        /// </summary>
        public ICommand AddNewChartOfAccountCommand { get; set; }

        /// <summary>
        /// AddCACommand
        /// </summary>
        public ICommand AddCACommand { get; set; }

        /// <summary>
        /// EditCommand
        /// </summary>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// RemoveCommnad
        /// </summary>
        public ICommand RemoveCommnad { get; set; }

        /// <summary>
        /// SaveCommand
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// CancelCommand
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Bulk Export
        /// </summary>
        public ICommand BulkExportCommand { get; set; }


        /// <summary>
        /// Bulk Import
        /// </summary>
        public ICommand BulkImportCommand { get; set; }
        #endregion Commands

        #endregion Properites
        #region Methods

        /// <summary>
        /// AccountListingViewModel constructor
        /// </summary>
        public AccountListingViewModel()
        {
            // Save starts enabled. Each command below routes one bound button or event to its
            // handler.
            IsSaveEnable = true;
            BulkExportCommand = new DelegateCommand(OnBulkExport);
            BulkImportCommand = new DelegateCommand(OnBulkImport);
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddNewChartOfAccountCommand = new DelegateCommand(OnOpenChartOfAccountAdd);
            AddCACommand = new DelegateCommand(OnAddCA);
            // These generic commands take the grid row as the command parameter, so each handler
            // acts on that ChartOfAccounts item directly.
            EditCommand = new DelegateCommand<ChartOfAccounts>(OnEditChartOfAccount);
            RemoveCommnad = new DelegateCommand<ChartOfAccounts>(OnRemoveChartOfAccount);
            SaveCommand = new DelegateCommand<ChartOfAccounts>(OnSaveChartOfAccount);
            CancelCommand = new DelegateCommand<ChartOfAccounts>(OnCancelEdit);
        }

        // open all added chart of accounts
        /// <summary>
        /// Method that handles click on view loaded
        /// </summary>
        private void OnViewLoaded()
        {
            // Both requests start at once and may finish in either order. Each one clears IsBusy
            // when its own reply arrives, so the flag can go false before the other list has
            // loaded.
            LoadAccountNameList();
            LoadClassificationNameList();
        }

        /// <summary>
        /// Query values for bulk export. String concatenation turns a null value into nothing, so
        /// with Order null the URL ends in "&amp;order=".
        /// </summary>
        public string APISearchText;
        public string Sorting = string.Empty;
        public string Order;
        /// <summary>
        /// Holds the most recently opened add dialog so that the after-add handlers can close it.
        /// </summary>
        public AddNewChartOfAccountView newChartOfAccountView;

        /// <summary>
        /// Raised after a successful add or delete, with ChartOfAccountName as the sender and null
        /// arguments. A listing that opened the add dialog subscribes to the dialog view model's
        /// copy of this event so it can close the dialog and reload.
        /// </summary>
        public event EventHandler AfterAddChartOfAccount;
        private void LoadAccountNameList()
        {
            try
            {
                // The club id comes from the selected course, so SelectedCourse and its Club must
                // be set before the view loads. A null there throws while the request is being set
                // up and ends in the catch below.
                POSDataAccess.GetAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    // On Unauthorized the session is ended and nothing is parsed.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Parsing and the Accounts assignment are queued on the UI dispatcher so
                        // the bound collection is replaced on the UI thread. The return below then
                        // leaves the callback before the error handling runs.
                        Application.Current.Dispatcher.BeginInvoke
                (
                    new Action(() =>
                    {

                        var objectResponse = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                        // A reply without a body or without a Record keeps the current list and
                        // only clears the busy flag.
                        if (null != objectResponse && null != objectResponse.Record)
                        {
                            Accounts = new ObservableCollection<ChartOfAccounts>(objectResponse.Record.ChartOfAccounts);
                        }
                        IsBusy = false;
                    })
                );
                        return;
                    }
                    // Any status other than OK or Unauthorized reaches this point and shows the
                    // unprocessable-response message.
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;

                });

            }
            catch (Exception exception)
            {
                // Catches exceptions thrown while the request is set up, such as a missing
                // selected course, and shows their message.
                HandleResponseMessage(exception.Message);
            }
        }

        private void LoadClassificationNameList()
        {
            try
            {
                // Follows the same status handling as LoadAccountNameList, but parses a
                // classification response body and fills AccountClassifications.
                POSDataAccess.GetAccountClassifications(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke
                (
                    new Action(() =>
                    {

                        var objectResponse = JsonConvert.DeserializeObject<ChartofAccountClassificationResponseBody>(xx.Content);
                        if (null != objectResponse && null != objectResponse.Record)
                        {
                            AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>(objectResponse.Record.ChartOfAccountClassifications);
                        }
                        IsBusy = false;
                    })
                );
                        return;
                    }
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;

                });

            }
            catch (Exception exception)
            {
                HandleResponseMessage(exception.Message);
            }
        }

        #region + Open Chart of Account +

        /// <summary>
        /// This method opens Add New Chart of Account window
        /// </summary>
        private void OnOpenAddNewChartOfAccount()
        {
            // Opens the add dialog as a modal window. Its after-add event is wired to
            // ViewModel_AfterAddChartOfAccount, which reloads only the account list.
            IsSaveEnable = true;
            newChartOfAccountView = new AddNewChartOfAccountView();
            newChartOfAccountView.Owner = Application.Current.MainWindow;
            newChartOfAccountView.viewModel.AfterAddChartOfAccount += ViewModel_AfterAddChartOfAccount;
            newChartOfAccountView.ShowDialog();
        }

        private void OnOpenChartOfAccountAdd()
        {
            IsSaveEnable = true;
            newChartOfAccountView = new AddNewChartOfAccountView();
            newChartOfAccountView.Owner = Application.Current.MainWindow;
            // The handler must be attached before ShowDialog, because ShowDialog does not return
            // until the dialog closes. ViewModel_AddAfterChartOfAccount reloads both lists.
            newChartOfAccountView.viewModel.AfterAddChartOfAccount += ViewModel_AddAfterChartOfAccount;
            newChartOfAccountView.ShowDialog();
        }

        private void ViewModel_AddAfterChartOfAccount(object sender, EventArgs e)
        {
            // Closing the dialog first lets the blocked ShowDialog call in OnOpenChartOfAccountAdd
            // return. Both lists are then reloaded.
            newChartOfAccountView.Close();
            OnViewLoaded();
        }
        /// <summary>
        /// Event handles add new chart of account
        /// </summary>
        /// <param name="sender">object which raised this event</param>
        /// <param name="e">arguments</param>
        private void ViewModel_AfterAddChartOfAccount(object sender, EventArgs e)
        {
            // Reloads only the accounts. The classifications stay as they were.
            newChartOfAccountView.Close();
            LoadAccountNameList();
        }
        #endregion

        /// <summary>
        /// Event handles add new Chart Of Account
        /// </summary>
        private void OnAddCA()
        {
            #region Validations

            // Each failed check shows an alert and returns before IsBusy is set, so no request is
            // sent.
            if (string.IsNullOrWhiteSpace(ChartOfAccountName))
            {
                AlertManager.ShowAlert("Chart of account name cannot be empty");
                return;
            }
            if (string.IsNullOrEmpty(ChartOfAccountCode))
            {
                AlertManager.ShowAlert("Chart of account code cannot be empty");
                return;
            }

            #endregion Validations

            IsBusy = true;
            // Anonymous payload carrying the selected club's id and the typed name and code. It is
            // handed to AddAccounts.
            var chartOfAccount = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                name = ChartOfAccountName,
                code = ChartOfAccountCode
            };
            try
            {
                POSDataAccess.AddAccounts(chartOfAccount, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke
                (
                    new Action(() =>
                    {

                        var objectResponse = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                        // A false Status still arrives as HTTP OK. In that case the server's
                        // message is shown and the lists are not reloaded.
                        if (objectResponse.Status == true)
                        {
                            if (AfterAddChartOfAccount != null)
                            {
                                // Raising the event first lets a listing that opened this view
                                // model's dialog close it and reload before the alert below
                                // appears.
                                AfterAddChartOfAccount(ChartOfAccountName, null);
                            }
                            AlertManager.ShowAlert(objectResponse.Message);
                            OnViewLoaded();
                            IsBusy = false;
                        }
                        else
                        {
                            AlertManager.ShowAlert(objectResponse.Message);
                            IsBusy = false;
                        }
                    }));
                    }
                    else
                    {
                        // Replies that are neither OK nor Unauthorized are handled directly in the
                        // callback, not on the dispatcher.
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                });
            }
            catch (Exception exception)
            {
                HandleResponseMessage(exception.Message);
            }
        }

        #region CRUD Account Listing
        /// <summary>
        /// CRUD of Chart of Accounts in Data base
        /// </summary>
        /// <param name="item">items selected</param>
        private void OnEditChartOfAccount(ChartOfAccounts item)
        {
            // The backup must be taken before any edits so that OnCancelEdit's Reset can restore
            // the stored values. Edit mode means IsReadOnlyModeRow is false on the row.
            item.Backup();
            if (item.IsReadOnlyModeRow)
            {
                item.IsReadOnlyModeRow = false;
            }
            IsSaveEnable = true;
        }

        private void OnRemoveChartOfAccount(ChartOfAccounts item)
        {
            Id = item.Id;
            try
            {
                POSDataAccess.DeleteAccounts(Id, xx =>

                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    // Only an OK reply whose Status is true raises the event, shows the message
                    // and reloads. Other replies leave the grid and IsBusy as they are.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke
                (
                    new Action(() =>
                    {

                        var objectResponse = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                        if (objectResponse.Status == true)
                        {
                            if (AfterAddChartOfAccount != null)
                            {
                                // Raised here as well, so a subscriber reacts to deletions in the
                                // same way as to additions.
                                AfterAddChartOfAccount(ChartOfAccountName, null);
                            }
                            AlertManager.ShowAlert(objectResponse.Message);
                            OnViewLoaded();
                            IsBusy = false;

                        }

                    }));
                    }
                });
            }
            catch (Exception exception)
            {
                HandleResponseMessage(exception.Message);
            }
        }

        private void OnSaveChartOfAccount(ChartOfAccounts item)
        {
            // The whole edited row is sent to AddUpdateAccounts, and no validation runs before the
            // request.
            POSDataAccess.AddUpdateAccounts(item, xx =>
            {
                // IsBusy is cleared before the status is checked, so every reply ends the busy
                // state.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var objectResponse = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);

                    // On a false Status the message is shown and the row stays as it is, with the
                    // user's edits still in it.
                    if (objectResponse.Status == false)
                    {
                        AlertManager.ShowAlert(objectResponse.Message); ;
                        return;
                    }
                    // The row's mode is set before the reload. OnViewLoaded then replaces Accounts
                    // with newly loaded items.
                    item.IsReadOnlyModeRow = false;
                    OnViewLoaded();
                    AlertManager.ShowAlert(objectResponse.Message);
                }
            });
        }

        private void OnCancelEdit(ChartOfAccounts item)
        {
            // A positive Id marks a row already stored on the server. For example, a row with Id 7
            // is reset from its backup and made read-only. A row whose Id is null or 0 fails the
            // test, since null > 0 is false, and the unsaved row is removed from Accounts.
            if (item.Id > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                Accounts.Remove(item);
            }
        }
        #endregion  CRUD Account Listing

        public void OnBulkExport()
        {
            try
            {
                // The export is saved to the Downloads folder under the user's profile.
                string pathDownload = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                DateTime dateTimeExport = DateTime.UtcNow;
                // The name follows the pattern ChartOfAccounts_<courseId>_yyyy_MM_dd_HH_mm_ss.tsv,
                // using UTC time. The leading backslash is needed because the name is joined to
                // the folder by concatenation rather than Path.Combine. Exports started within the
                // same second get the same name.
                string fileName = "\\ChartOfAccounts_" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "_" + dateTimeExport.ToString("yyyy") + "_" + dateTimeExport.ToString("MM") + "_" + dateTimeExport.ToString("dd") + "_" + dateTimeExport.ToString("HH") + "_" + dateTimeExport.ToString("mm") + "_" + dateTimeExport.ToString("ss") + ".tsv";
                pathDownload = pathDownload + fileName;
                // The export's scope follows the search, sort and order fields set on this view
                // model, which are sent as query parameters to the configured bulk-export
                // endpoint.
                string url = RestConfig.EndPoint + RestConfig.ChartOfAccountsBulkExport + "?courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "&searchText=" + APISearchText + "&sorting=" + Sorting + "&order=" + Order;
                System.Net.WebClient client = new System.Net.WebClient();
                // The API key, user token and version headers from RestConfig go with the download
                // request.
                client.Headers = new System.Net.WebHeaderCollection
                    {
                        { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                        { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                        { RestConfig.POSVersionKey, RestConfig.POSVersionValue}
                    };
                // This handler runs when the download ends, whether it succeeded, failed or was
                // cancelled, so e.Error and e.Cancelled are checked before the alert and
                // the Excel step.
                client.DownloadFileCompleted += (sender, e) =>
                {
                    if (e.Cancelled || e.Error != null)
                    {
                        System.Windows.MessageBox.Show(e.Error != null ? e.Error.Message : "The export was cancelled.", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    AlertManager.ShowAlert("Export complete");
                    try
                    {
                        // Excel automation opens the downloaded tab-separated file hidden and with
                        // prompts off. Columns 1 and 4 become text ("@") and columns 2 and 3 a
                        // whole-number format ("0") before the window is shown.
                        Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                        xlApp.Visible = false;
                        xlApp.DisplayAlerts = false;
                        Microsoft.Office.Interop.Excel.Workbook xlWb = xlApp.Workbooks.Open(pathDownload);
                        Microsoft.Office.Interop.Excel.Worksheet ws = xlWb.Worksheets[1];
                        ws.Columns[1].NumberFormat = "@";
                        ws.Columns[2].NumberFormat = "0";
                        ws.Columns[3].NumberFormat = "0";
                        ws.Columns[4].NumberFormat = "@";
                        xlApp.Visible = true;
                    }
                    catch (Exception ex)
                    {
                        // This failure concerns only opening the file in Excel. The file is
                        // already saved, so the message names its path.
                        System.Windows.MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                };
                // DownloadFileAsync returns at once. All handling of the result happens in the
                // completed handler above.
                client.DownloadFileAsync(new Uri(url), pathDownload);


            }
            catch (Exception ex)
            {
                // Catches errors raised before the download starts, such as a missing selected
                // course or a URL that cannot be parsed into a Uri.
                System.Windows.MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
        }

        public void OnBulkImport()
        {
            try
            {
                // DefaultExt only adds an extension to a name typed without one. No filter is set,
                // so any file can be chosen.
                var dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.DefaultExt = ".tsv";
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    string selectedFileName, ChartofAccountfilePath;

                    // The whole file is read into memory in one Read call, because the upload
                    // sends a byte array.
                    FileStream fs = File.OpenRead(selectedFileName = dialog.FileName);
                    byte[] bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, Convert.ToInt32(fs.Length));

                    decimal currentFileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal APIMaxAllowedContentLength = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // The size check runs before any upload. An oversized file closes the stream
                    // and stops with a message.
                    if (currentFileSize > APIMaxAllowedContentLength)
                    {
                        fs.Close();
                        System.Windows.MessageBox.Show("File size must " + APIMaxAllowedContentLength.ToString() + " MB or below ");
                        return;
                    }

                    // The stream is closed before the upload, since the bytes are already in
                    // memory.
                    fs.Close();
                    // Sends the course id, the chosen file's path, the user token, the app version
                    // and the file bytes. The reply is handled in the callback below.
                    POSDataAccess.ChartOfAccountsBulkImport(Convert.ToInt64(ApplicationData.Instance.SelectedCourse.ID), selectedFileName, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, bytes, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var responseRecord = JsonConvert.DeserializeObject<ChartOfAccountsImportExport>(xx.Content);
                            // Status here is an integer. A value of 1 means the import was
                            // processed; any other value shows the server's message.
                            if (responseRecord.Status == 1)
                            {
                                if (responseRecord.Record.Success != null)
                                {
                                    ImportSuccessRecords = new ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport>(responseRecord.Record.Success);

                                    SuccessCount = ImportSuccessRecords.Count;
                                }
                                else
                                {
                                    ImportSuccessRecords = new ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport>();
                                    SuccessCount = 0;
                                }

                                if (responseRecord.Record.Failure != null)
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>(responseRecord.Record.Failure);
                                    FailedCount = ImportFailedRecords.Count;
                                }
                                else
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                    FailedCount = 0;
                                }

                                // The result window opens only after both lists and counts are
                                // set. The reload that follows makes newly imported accounts
                                // appear in the grid.
                                ImportResponseChildWindow = true;

                                this.OnViewLoaded();
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(responseRecord.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                        else
                        {
                            // Replies other than OK and Unauthorized show the response's error
                            // message when there is one, or a generic upload failure message
                            // otherwise.
                            if (xx.ErrorMessage != null)
                            {
                                System.Windows.MessageBox.Show(xx.ErrorMessage, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Something went wrong \n File Upload Failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog, the file read or the request setup are shown in a
                // Windows Forms message box.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fairway Desk", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
        }

        /// <summary>
        /// Shape of the bulk import JSON reply. Record holds the Success and Failure lists, Status
        /// is an integer code and Message is text. Json.NET matches these property names to the
        /// reply's fields without regard to case.
        /// </summary>
        public class ChartOfAccountsImportExport
        {
            public class Import
            {
                public List<ChartOfAccountsImport> Success { get; set; }
                public List<FailedToUpload> Failure { get; set; }
            }

            /// <summary>
            /// One successfully imported account, with a nullable Id plus the name and code the
            /// server returned.
            /// </summary>
            public class ChartOfAccountsImport
            {
                public Int64? Id { get; set; }
                public string Name { get; set; }
                public string Code { get; set; }
            }

            public Import Record { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }

        }
        #endregion
    }
}
