/*
 * Runs a settings screen that lists chart-of-accounts records for the selected club. It lets the
 * user add, edit, save, cancel and delete records, start a sync with the remote accounting service
 * and poll for its result, and export or import the list as tab-separated files. Each operation
 * calls a POSDataAccess method and checks the HTTP status: 401 logs the user out, 200 is parsed
 * with Json.NET, and other codes mostly go to a shared error handler. Successful changes reload
 * data through OnViewLoaded or LoadAccountNameList. The constructor only wires commands, so
 * nothing is shown until ViewLoadedCommand runs, and the IsBusy flag is shared by every path and
 * cleared by whichever response arrives.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views.Settings;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using POSApp.Config;
using Microsoft.Win32;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF builds a new instance for each import because of the NonShared policy, so every opened
    /// view gets its own list state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(SynergyAccountListingViewModel))]
    public class SynergyAccountListingViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared busy flag: raised by the add, sync and list-load paths and lowered in their
        /// response handlers.
        /// </summary>
        private bool isBusy;
        private ObservableCollection<ChartOfAccounts> accounts;
        private ObservableCollection<ChartOfAccountClassifications> accountClassifications;
        private string searchText = string.Empty;
        private string chartOfAccountName;
        private string chartOfAccountCode;
        private bool isSaveEnable;
        /// <summary>
        /// Holds the id of the last row passed to delete; it is written just before the delete
        /// request is sent.
        /// </summary>
        private long? id;
        private bool activateSynergySync;
        /// <summary>
        /// Filled only after a bulk import succeeds; they are rebuilt, never appended to, so each
        /// import shows only its own results.
        /// </summary>
        private ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport> importSuccessRecords;
        private ObservableCollection<FailedToUpload> importFailedRecords;
        private int successCount;
        private int failedCount;
        private bool importResponseChildWindow;
        /// <summary>
        /// These three public fields go straight into the export query string; a null value turns
        /// into an empty string when concatenated, so a null Order sends "order=" with nothing
        /// after it.
        /// </summary>
        public string APISearchText;
        public string Sorting = string.Empty;
        public string Order;

        /// <summary>
        /// MEF fills these property imports after the constructor finishes, so they cannot be used
        /// inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public bool IsBusy
        {
            get
            { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public ObservableCollection<ChartOfAccounts> Accounts
        {
            get { return accounts; }
            set
            {
                accounts = value;
                RaisePropertyChanged("Accounts");
            }
        }
        public ObservableCollection<ChartOfAccountClassifications> AccountClassifications
        {
            get { return accountClassifications; }
            set
            {
                accountClassifications = value;
                RaisePropertyChanged("AccountClassifications");
            }
        }
        public string ChartOfAccountName
        {
            get
            {
                return chartOfAccountName;
            }
            set
            {
                chartOfAccountName = value;
                RaisePropertyChanged("ChartOfAccountName");
            }
        }
        public string ChartOfAccountCode
        {
            get
            {
                return chartOfAccountCode;
            }
            set
            {
                chartOfAccountCode = value;
                RaisePropertyChanged("ChartOfAccountCode");
            }
        }
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }
        public long? Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }
        /// <summary>
        /// Unlike the other properties it has no backing field; the value lives in the base class
        /// property store under this name.
        /// </summary>
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>("IsReadOnlyModeRow"); }
            set { SetPropertyValue<bool>(value, "IsReadOnlyModeRow"); }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }
        public bool ActivateSynergySync
        {
            get { return activateSynergySync; }
            set
            {
                activateSynergySync = value;
                RaisePropertyChanged("ActivateSynergySync");
            }
        }
        public ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport> ImportSuccessRecords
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
        /// <summary>
        /// Counts are set together with the matching collections after an import, so they always
        /// match the collection sizes; a missing list in the response gives 0.
        /// </summary>
        public int SuccessCount { get { return successCount; } set { successCount = value; RaisePropertyChanged("SuccessCount"); } }
        public int FailedCount { get { return failedCount; } set { failedCount = value; RaisePropertyChanged("FailedCount"); } }
        /// <summary>
        /// Set to true only at the end of a successful import, after both record lists and counts
        /// are filled.
        /// </summary>
        public bool ImportResponseChildWindow { get { return importResponseChildWindow; } set { importResponseChildWindow = value; RaisePropertyChanged("ImportResponseChildWindow"); } }

        #region Commands    
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddNewChartOfAccountCommand { get; set; }
        public ICommand SyncChartOfAccountCommand { get; set; }
        public ICommand AddCACommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand RemoveCommnad { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        #endregion


        /// <summary>
        /// Shared between the open methods and the close handlers: the handler closes whichever
        /// dialog was last assigned here.
        /// </summary>
        public AddNewChartOfAccountView newChartOfAccountView;

        /// <summary>
        /// Only wires commands; data loading waits for ViewLoadedCommand so the settings and
        /// selected club are read when the view appears. The generic commands receive the row the
        /// view binds as the command parameter.
        /// </summary>
        public SynergyAccountListingViewModel()
        {
            IsSaveEnable = true;
            BulkExportCommand = new DelegateCommand(OnBulkExport);
            BulkImportCommand = new DelegateCommand(OnBulkImport);
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddNewChartOfAccountCommand = new DelegateCommand(OnOpenChartOfAccountAdd);
            SyncChartOfAccountCommand = new DelegateCommand(OnClickSyncChartOfAccounts);
            AddCACommand = new DelegateCommand(OnAddCA);
            EditCommand = new DelegateCommand<ChartOfAccounts>(OnEditChartOfAccount);
            RemoveCommnad = new DelegateCommand<ChartOfAccounts>(OnRemoveChartOfAccount);
            SaveCommand = new DelegateCommand<ChartOfAccounts>(OnSaveChartOfAccount);
            CancelCommand = new DelegateCommand<ChartOfAccounts>(OnCancelEdit);
        }
        /// <summary>
        /// Full refresh: recomputes the sync flag, then requests both lists. The two requests run
        /// independently, and either response can clear IsBusy first.
        /// </summary>
        private void OnViewLoaded()
        {
            IsBusy = false;
            EnableSynergySync();
            LoadAccountNameList();
            LoadClassificationNameList();
        }
        public event EventHandler AfterAddChartOfAccount;

        /// <summary>
        /// Sync is allowed only when all three settings hold. A company name, a subledger code and
        /// an accounting flag of "True" (any letter case, as Convert.ToBoolean reads it) give true;
        /// an empty flag leaves it false, and text that is not true or false makes
        /// Convert.ToBoolean throw, which nothing here catches.
        /// </summary>
        private void EnableSynergySync()
        {
            bool bHasCompanyName = false, bHasSubledgerCode = false, bSynergyAccounting = false;
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.EnableSynergyAccounting))
            {
                bSynergyAccounting = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableSynergyAccounting.ToString());
            }
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergyCompanyName))
            {
                // The outer check already guarantees a non-empty value, so this always sets true
                // inside the branch.
                bHasCompanyName = !string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergyCompanyName);
            }
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergySubledgerCode))
            {
                bHasSubledgerCode = !string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergySubledgerCode);
            }
            ActivateSynergySync = bHasCompanyName && bHasSubledgerCode && bSynergyAccounting;
        }

        /// <summary>
        /// Fetches the accounts for the current club and company name. The busy flag is raised only
        /// when the response arrives, not when the request is sent. On 200 the parse and the
        /// replacement of Accounts are queued on the UI dispatcher, so the bound collection changes
        /// on the UI thread. A body or Record that deserializes to null leaves the old list in
        /// place. The catch only sees exceptions thrown while the request is being started.
        /// </summary>
        private void LoadAccountNameList()
        {
            try
            {
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                string CompanyName = ApplicationData.Instance.Settings.SynergyCompanyName;

                POSDataAccess.GetSynergyChartAccounts(clubId, CompanyName, xx =>
                {
                    IsBusy = true;

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {                       
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ChartofAccountsResponseBody responseBody = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                            if (responseBody != null && responseBody.Record != null)
                            {
                                Accounts = new ObservableCollection<ChartOfAccounts>(responseBody.Record.ChartOfAccounts);
                            }
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as the account list but for classifications, keyed only by club id. It
        /// never raises IsBusy itself, though it lowers it on every response.
        /// </summary>
        private void LoadClassificationNameList()
        {
            try
            {
                POSDataAccess.GetAccountClassifications(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                  {
                      if (xx.StatusCode == HttpStatusCode.Unauthorized)
                      {
                          LogoutonUnAuthorizedAccess();
                          IsBusy = false;
                          return;
                      }
                      else if (xx.StatusCode == HttpStatusCode.OK)
                      {
                          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                          {
                              ChartofAccountClassificationResponseBody responseBody = JsonConvert.DeserializeObject<ChartofAccountClassificationResponseBody>(xx.Content);
                              if (responseBody != null && responseBody.Record != null)
                              {
                                  AccountClassifications = new ObservableCollection<ChartOfAccountClassifications>(responseBody.Record.ChartOfAccountClassifications);
                              }
                              IsBusy = false;
                          }));
                      }
                      else
                      {
                          HandleUnprocessableResponseErrorMessage(true);
                          IsBusy = false;
                      }
                  });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Opens the add dialog modally and, when the dialog's view model raises
        /// AfterAddChartOfAccount, closes it and reloads only the account list.
        /// </summary>
        private void OnOpenAddNewChartOfAccount()
        {
            IsSaveEnable = true;
            newChartOfAccountView = new AddNewChartOfAccountView();
            newChartOfAccountView.Owner = App.Current.MainWindow;
            newChartOfAccountView.viewModel.AfterAddChartOfAccount += ViewModel_AfterAddChartOfAccount;
            newChartOfAccountView.ShowDialog();
        }

        /// <summary>
        /// Async void wrapper so a DelegateCommand can start the awaitable sync; the command does
        /// not wait for it to finish.
        /// </summary>
        private async void OnClickSyncChartOfAccounts()
        {
            await SyncSynergyChartOfAccounts();
        }

        /// <summary>
        /// Starts a sync for the current user, club and company code. On 200 it either reloads at
        /// once or polls GetSyncMessage until the batch reports completed. Polling runs at most six
        /// times (attempts 0 to 5). After each miss the delay grows by 500 ms: 500, 1000, 1500,
        /// 2000, 2500, then 3000 ms, about 10.5 s in total. After the sixth miss the counter is 6,
        /// so the in-progress message is shown.
        /// </summary>
        private async Task SyncSynergyChartOfAccounts()
        {
            string userId = ApplicationData.Instance.CurrentUser.Id;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            
            string CompanyCode = ApplicationData.Instance.Settings.SynergyCompanyCode;
            
            IsBusy = true;

            IRestResponse response = await POSDataAccess.SyncSynergyChartAccounts(userId, clubId, CompanyCode);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                IsBusy = false;
                return;
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                SyncResponseBody syncResponseBody = JsonConvert.DeserializeObject<SyncResponseBody>(response.Content);
                // A status of "aptech" in any letter case skips polling and reloads the list at
                // once. The body and record are checked for null before Status is read.
                if (syncResponseBody != null && syncResponseBody.Record != null && syncResponseBody.Record.SyncResponse.Status.ToString().ToLower() == "aptech")
                {
                    LoadAccountNameList();
                }
                else if (syncResponseBody != null && syncResponseBody.Record != null)
                {
                    // Counts failed polls; a successful poll breaks out before the increment, so
                    // the counter stays at or below 5 and the timeout message is skipped.
                    int nRetryAttempts = 0;
                    while(nRetryAttempts <= 5)
                    {
                        if(await GetSyncMessage(clubId, syncResponseBody.Record.SyncResponse.SyncID))
                        {
                            isBusy = false;
                            break;
                        }

                        nRetryAttempts += 1;
                        await Task.Delay(TimeSpan.FromMilliseconds(nRetryAttempts * 500));
                    }

                    if(nRetryAttempts > 5)
                    {
                        IsBusy = false;
                        MessageBox.Show("Processing Sync Request in Progress - Try back in 1 minute");
                    }
                }
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// One poll of the sync batch by its id. It returns true only when the parsed status equals
        /// "completed" in any letter case, and in that case it also reloads the account list. A 401
        /// logs out, clears IsBusy and then returns that cleared flag, which is false. Any other
        /// outcome returns false, so the caller keeps polling.
        /// </summary>
        private async Task<bool> GetSyncMessage(long clubId, string batchId)
        {
            string CompanyCode = ApplicationData.Instance.Settings.SynergyCompanyCode;
            string subledgerCode = ApplicationData.Instance.Settings.SynergySubledgerCode;

            bool retVal = false;
            IRestResponse response = await POSDataAccess.GetSynergySyncMessage(clubId, batchId);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                IsBusy = false;
                return IsBusy;
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                SyncResponseBody syncResponseBody = JsonConvert.DeserializeObject<SyncResponseBody>(response.Content);

                //Status completed
                if(syncResponseBody != null && syncResponseBody.Record != null && syncResponseBody.Record.SyncResponse.Status.ToLower() == "completed")
                {
                    LoadAccountNameList();
                    retVal = true; 
                }
               
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true);
                IsBusy = false;
            }

            return retVal;
        }

        /// <summary>
        /// The method bound to AddNewChartOfAccountCommand. It differs from
        /// OnOpenAddNewChartOfAccount only in its handler, which reruns the full OnViewLoaded
        /// refresh. ShowDialog blocks until the dialog closes.
        /// </summary>
        private void OnOpenChartOfAccountAdd()
        {
            IsSaveEnable = true;
            newChartOfAccountView = new AddNewChartOfAccountView();
            newChartOfAccountView.Owner = App.Current.MainWindow;
            newChartOfAccountView.viewModel.AfterAddChartOfAccount += ViewModel_AddAfterChartOfAccount; ;
            newChartOfAccountView.ShowDialog();
        }
        /// <summary>
        /// Close comes before the refresh so the modal dialog is gone before the lists are
        /// reloaded.
        /// </summary>
        private void ViewModel_AddAfterChartOfAccount(object sender, EventArgs e)
        {
            newChartOfAccountView.Close();
            OnViewLoaded();
        }

        private void ViewModel_AfterAddChartOfAccount(object sender, EventArgs e)
        {
            newChartOfAccountView.Close();
            LoadAccountNameList();
        }

        /// <summary>
        /// Validates and posts a new account. The name is rejected if it is empty or only
        /// whitespace, but the code only if null or empty, so a code of "  " passes. On a
        /// successful Status the event is raised with the name as sender, the server message is
        /// shown and everything is reloaded. A false Status only shows the message.
        /// </summary>
        private void OnAddCA()
        {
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
            IsBusy = true;
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Name = ChartOfAccountName,
                Code = ChartOfAccountCode
            };
            try
            {
                POSDataAccess.AddAccounts(requestBody, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ChartofAccountsResponseBody responseBody = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                            // The body is read without a null check, unlike the list loaders.
                            if (responseBody.Status == true)
                            {
                                if (AfterAddChartOfAccount != null)
                                {
                                    AfterAddChartOfAccount(ChartOfAccountName, null);
                                }
                                AlertManager.ShowAlert(responseBody.Message);
                                OnViewLoaded();
                                IsBusy = false;
                            }
                            else
                            {
                                AlertManager.ShowAlert(responseBody.Message);
                            }
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Backup stores the row's current values before it becomes editable, so OnCancelEdit can
        /// restore them with Reset. A row that is already editable still gets a fresh backup.
        /// </summary>
        private void OnEditChartOfAccount(ChartOfAccounts item)
        {
            item.Backup();
            if (item.IsReadOnlyModeRow)
            {
                item.IsReadOnlyModeRow = false;
            }
            IsSaveEnable = true;
        }
        
        /// <summary>
        /// Deletes the row by id at once, with no confirmation step. Only a 200 response with a
        /// true Status triggers the event, message and full reload. Other statuses apart from 401
        /// are not reported.
        /// </summary>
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
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ChartofAccountsResponseBody responseBody = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                            if (responseBody.Status == true)
                            {
                                if (AfterAddChartOfAccount != null)
                                {
                                    AfterAddChartOfAccount(ChartOfAccountName, null);
                                }
                                AlertManager.ShowAlert(responseBody.Message);
                                OnViewLoaded();
                                IsBusy = false;
                            }

                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Sends the edited row. The busy flag is cleared as soon as any response arrives, before
        /// its status is checked. Unlike the other callbacks this one does not go through the
        /// dispatcher. A non-200 response is ignored, and on success the full reload replaces the
        /// Accounts collection with fresh rows from the server.
        /// </summary>
        private void OnSaveChartOfAccount(ChartOfAccounts item)
        {
            POSDataAccess.AddUpdateAccounts(item, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    ChartofAccountsResponseBody responseBody = JsonConvert.DeserializeObject<ChartofAccountsResponseBody>(xx.Content);
                    if (!responseBody.Status)
                    {
                        AlertManager.ShowAlert(responseBody.Message);
                        return;
                    }
                    item.IsReadOnlyModeRow = false;
                    OnViewLoaded();
                    AlertManager.ShowAlert(responseBody.Message);
                }
            });
        }

        /// <summary>
        /// A row with Id greater than 0 already exists on the server, so its backed-up values are
        /// restored and it returns to read-only. A null or non-positive Id marks an unsaved row
        /// (null &gt; 0 is false for long?), so that row is simply removed from Accounts.
        /// </summary>
        private void OnCancelEdit(ChartOfAccounts item)
        {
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


        /// <summary>
        /// Downloads the filtered list as a .tsv into the user's Downloads folder, then tries to
        /// open and format it in Excel through COM interop. Headers carry the API key, user token
        /// and POS version from RestConfig. The download is asynchronous, and the outer catch only
        /// covers building the request. Failures during the transfer arrive in the completed
        /// handler instead.
        /// </summary>
        public void OnBulkExport()
        {
            try
            {
                string pathDownload = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                DateTime now = DateTime.UtcNow;
                // Builds the file name from the course id and the UTC time, giving
                // "\ChartOfAccounts_<courseId>_yyyy_MM_dd_HH_mm_ss.tsv". The leading backslash
                // joins it to the Downloads path, and the per-second stamp keeps repeated exports
                // from sharing a name.
                string dateTime = "\\ChartOfAccounts_" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "_" + now.ToString("yyyy") + "_" + now.ToString("MM") + "_" + now.ToString("dd") + "_" + now.ToString("HH") + "_" + now.ToString("mm") + "_" + now.ToString("ss") + ".tsv";
                pathDownload = pathDownload + dateTime;
                string webRequestUrl;
                webRequestUrl = POSApp.Config.RestConfig.EndPoint + POSApp.Config.RestConfig.ChartOfAccountsBulkExport + "?courseId="
                    + ApplicationData.Instance.SelectedCourse.ID.ToString()
                    + "&searchText=" + APISearchText + "&sorting=" + Sorting + "&order=" + Order;

                System.Net.WebClient client = new System.Net.WebClient();
                client.Headers.Add(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
                client.Headers.Add(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
                client.Headers.Add(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((sender, e) =>
                 {
                     // A cancelled or failed download shows the error, or a cancellation note when
                     // no error object exists, and stops before any attempt to open the file.
                     if (e.Cancelled || e.Error != null)
                     {
                         MessageBox.Show(e.Error != null ? e.Error.Message : "The export was cancelled.", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Error);
                         return;
                     }
                     AlertManager.ShowAlert("Export complete");
                     try
                     {
                         //code to open excel
                         Microsoft.Office.Interop.Excel.Application _ExcelDocument = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                         // Open the workbook
                         _ExcelDocument.Visible = false;
                         // Alerts are off and the window stays hidden while the columns are
                         // reformatted, so the user sees the workbook only after the text and
                         // number formats are applied.
                         _ExcelDocument.DisplayAlerts = false;
                         _ExcelDocument.Workbooks.Open(pathDownload, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                         Microsoft.Office.Interop.Excel.Worksheet worksheet = _ExcelDocument.Worksheets[1];
                         worksheet.Columns[1].NumberFormat = "@"; //Change the column into text
                         worksheet.Columns[2].NumberFormat = "0"; //Change the column into number
                         worksheet.Columns[3].NumberFormat = "0"; //Change the column into number
                         worksheet.Columns[4].NumberFormat = "@"; //Change the column into text
                         _ExcelDocument.Visible = true;
                     }
                     catch (Exception)
                     {
                         MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                     }
                 });

                client.DownloadFileAsync(new Uri(webRequestUrl), pathDownload);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Lets the user pick a file, reads it fully into memory, rejects it if it exceeds the size
        /// limit and uploads the bytes for the selected course. On a Status of 1 it fills the
        /// success and failure lists and counts, raises the result-window flag and reloads. Any
        /// other Status shows the server message. A transport error shows RestSharp's ErrorMessage,
        /// and anything else shows a generic failure.
        /// </summary>
        public void OnBulkImport()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
                // DefaultExt only adds .tsv when the typed name has no extension; no filter is
                // set, so any file can be chosen.
                openFileDialog1.DefaultExt = ".tsv";
                if (openFileDialog1.ShowDialog() == true)
                {                    
                    string filePath = openFileDialog1.FileName;
                    FileStream stream = File.OpenRead(filePath);
                    byte[] fileBytes = new byte[stream.Length];
                    // The whole file is read before the size check, so an oversized file is still
                    // loaded into memory before it is rejected. The length must fit an int for
                    // Convert.ToInt32.
                    stream.Read(fileBytes, 0, Convert.ToInt32(stream.Length));
                    // Both sides of the limit comparison come from CommonFunctions conversions;
                    // the comparison uses whatever units those helpers return.
                    decimal fileLengthinMBs = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(stream.Length));
                    decimal maxAllowedLengthinMBs = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (fileLengthinMBs > maxAllowedLengthinMBs)
                    {
                        MessageBox.Show("File size must " + maxAllowedLengthinMBs.ToString() + " MB or below ");
                        return;
                    }
                    stream.Close();
                    string fileName = filePath;
                    // The full local path is sent as the file name, together with the course id,
                    // the API user token, the POS version and the raw bytes.
                    POSDataAccess.ChartOfAccountsBulkImport(Convert.ToInt64(ApplicationData.Instance.SelectedCourse.ID), fileName, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, fileBytes, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            ChartOfAccountsImportExport response = JsonConvert.DeserializeObject<ChartOfAccountsImportExport>(xx.Content);

                            if (response.Status == 1)
                            {
                                // A null Success or Failure list in the response becomes an empty
                                // collection with a count of 0, so bindings never receive null
                                // after an import.
                                if (response.Record.Success != null)
                                {
                                    ImportSuccessRecords = new ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport>(response.Record.Success);
                                    SuccessCount = ImportSuccessRecords.Count();
                                }
                                else
                                {
                                    ImportSuccessRecords = new ObservableCollection<ChartOfAccountsImportExport.ChartOfAccountsImport>();
                                    SuccessCount = 0;
                                }
                                if (response.Record.Failure != null)
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>(response.Record.Failure);
                                    FailedCount = ImportFailedRecords.Count();
                                }
                                else
                                {
                                    ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                    FailedCount = 0;
                                }
                                ImportResponseChildWindow = true;
                                OnViewLoaded();
                                
                            }
                            else
                            {
                                MessageBox.Show(response.Message, "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }

                        else if (xx.ErrorMessage != null)
                        {
                            MessageBox.Show(xx.ErrorMessage, "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong \n File Upload Failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fennotra Synergy", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Json.NET target for the bulk import response. Record holds the accepted rows and the
        /// rejected rows, Status is 1 on success, and Message carries the server text shown on
        /// other statuses.
        /// </summary>
        public class ChartOfAccountsImportExport
        {
            public Import Record { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// Either list may be absent from the JSON and deserialize as null; OnBulkImport
            /// replaces a null list with an empty collection.
            /// </summary>
            public class Import
            {
                public List<ChartOfAccountsImport> Success { get; set; }
                public List<FailedToUpload> Failure { get; set; }
            }
            /// <summary>
            /// One accepted import row as echoed back by the server. Id is nullable, so a row
            /// without an id still deserializes.
            /// </summary>
            public class ChartOfAccountsImport
            {
                public long? Id { get; set; }
                public string Name { get; set; }
                public string Code { get; set; }
            }
        }
    }
}
