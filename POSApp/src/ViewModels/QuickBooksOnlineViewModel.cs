/*
 * Drives the QuickBooks Online settings screen: it asks the server whether the selected club has
 * completed QuickBooks Online authorization, imports chart of accounts, vendors and classes,
 * disconnects the account, and pages through sync history. Each server call goes through
 * POSDataAccess with a callback that sends a 401 to LogoutonUnAuthorizedAccess, routes any other
 * non-OK status to HandleUnprocessableResponseErrorMessage(true), and parses an OK body into bound
 * properties. IsBusy is raised before a request and cleared inside the OK handling. Sync history
 * shares CurrentPage, TotalPages and QuickBooksSyncDetailsList: GetSyncHistory replaces the list
 * with page 1, while GetNextPage appends the next page and removes duplicates by ID.
 */
using POSApp.App_Code;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using POSApp.Views.Settings;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism;
using JournalEntrySetupViewModel = POSApp.ViewModels.Settings.JournalEntrySetupViewModel;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels
{
    /// <summary>
    /// MEF non-shared creation policy gives each import its own instance, so paging and
    /// authorization state are never shared between two views.
    /// </summary>
    [Export(typeof(QuickBooksOnlineViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QuickBooksOnlineViewModel : ViewModelBase
    {
        #region Properties

        public ICommand OnViewLoadCommand { get; set; }
        public ICommand OnImportCommand { get; set; }
        public ICommand OnDisconnectCommand { get; set; }

        private JournalEntrySetupViewModel journalEntrySetupViewModel;

        /// <summary>
        /// Backed by the base class's name-keyed property store rather than a field; it becomes
        /// true once a status response carries a record whose refresh token has not expired.
        /// </summary>
        public Boolean IsAuthorizationCompletedVisible
        {
            get { return GetPropertyValue<Boolean>("IsAuthorizationCompletedVisible"); }
            set { SetPropertyValue<Boolean>(value, "IsAuthorizationCompletedVisible"); }
        }

        private bool isBusy;
        /// <summary>
        /// Set to true before each server request; the non-OK branches in this class do not clear
        /// it themselves.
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

        private Boolean isButtonEnabled;

        /// <summary>
        /// Starts true, is set to false once authorization is confirmed, and returns to true only
        /// when the server reports that authorization is not completed.
        /// </summary>
        public Boolean IsButtonEnabled
        {
            get { return isButtonEnabled; }
            set
            {
                isButtonEnabled = value;
                RaisePropertyChanged("IsButtonEnabled");
            }
        }

        private int? currentPage;

        /// <summary>
        /// One-based page of sync history. GetNextPage increments it before requesting, and a
        /// response overwrites it only when the returned page does not exceed TotalPages.
        /// </summary>
        public int? CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }


        private int? totalPages;
        public int? TotalPages
        {
            get { return totalPages; }
            set
            {
                totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }


        private int? pageSize;
        /// <summary>
        /// Copied as-is into every history request by GetParameter, so a null here is sent as null.
        /// </summary>
        public int? PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }



        private string _AuthorizationCompletedText;
        /// <summary>
        /// Holds the company name from the credentials, e.g. "Authorization completed, connected to
        /// X.".
        /// </summary>
        public string AuthorizationCompletedText
        {
            get { return _AuthorizationCompletedText; }
            set
            {
                _AuthorizationCompletedText = value;
                RaisePropertyChanged("AuthorizationCompletedText");
            }
        }

        private List<ChartOfAccountsData> imortChartOfAccountsDetailsObject;
        /// <summary>
        /// Filled by either the authorization status response or the import response, whichever
        /// arrived last; the two sibling lists below follow the same rule.
        /// </summary>
        public List<ChartOfAccountsData> ImortChartOfAccountsDetailsObject
        {
            get { return imortChartOfAccountsDetailsObject; }
            set
            {
                imortChartOfAccountsDetailsObject = value;
                RaisePropertyChanged("ImortChartOfAccountsDetailsObject");
            }
        }

        private List<Vendors> imortVendorsDetailsObject;
        public List<Vendors> ImortVendorsDetailsObject
        {
            get { return imortVendorsDetailsObject; }
            set
            {
                imortVendorsDetailsObject = value;
                RaisePropertyChanged("ImortVendorsDetailsObject");
            }
        }

        private List<Classes> imortClassesDetailsObject;
        public List<Classes> ImortClassesDetailsObject
        {
            get { return imortClassesDetailsObject; }
            set
            {
                imortClassesDetailsObject = value;
                RaisePropertyChanged("ImortClassesDetailsObject");
            }
        }

        private QuickBooksSyncDetails quickBooksSyncDetailObject;
        /// <summary>
        /// Loaded synchronously in the constructor from GlobalClass; it stays null if the lookup
        /// fails or returns no record.
        /// </summary>
        public QuickBooksSyncDetails QuickBooksSyncDetailObject
        {
            get { return quickBooksSyncDetailObject; }
            set
            {
                quickBooksSyncDetailObject = value;
                RaisePropertyChanged("QuickBooksSyncDetailObject");
            }
        }

        /// <summary>
        /// Created in the constructor, which immediately loads journal entries and advances that
        /// model to its first page.
        /// </summary>
        public JournalEntrySetupViewModel objJournalEntryViewModel { get; set; }

        /// <summary>
        /// The logger is keyed to the view type, so entries from this view model appear under the
        /// view's name.
        /// </summary>
        private static readonly log4net.ILog logger =
            log4net.LogManager.GetLogger(typeof(Views.Settings.QuickBooksOnlineView));

        /// <summary>
        /// Accumulates every page shown so far. The second field below holds only the most recent
        /// page fetched by GetPagingData.
        /// </summary>
        private ObservableCollection<QuickBooksSyncDetails> quickBooksSyncDetailsList;
        private ObservableCollection<QuickBooksSyncDetails> quickBooksSyncDetailsList1;

        public ObservableCollection<QuickBooksSyncDetails> QuickBooksSyncDetailsList
        {
            get { return quickBooksSyncDetailsList; }
            set
            {
                quickBooksSyncDetailsList = value;
                RaisePropertyChanged("QuickBooksSyncDetailsList");
            }
        }

        public ObservableCollection<QuickBooksSyncDetails> QuickBooksSyncDetailsList1
        {
            get { return quickBooksSyncDetailsList1; }
            set
            {
                quickBooksSyncDetailsList1 = value;
                RaisePropertyChanged("QuickBooksSyncDetailsList1");
            }
        }

        private System.Windows.Visibility previousButtonVisibility;
        public System.Windows.Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                RaisePropertyChanged("PreviousButtonVisibility");
            }
        }


        private System.Windows.Visibility nextButtonVisibility;
        public System.Windows.Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                RaisePropertyChanged("NextButtonVisibility");
            }
        }


        #endregion
        #region Methods
        /// <summary>
        /// Must run before the view binds, because the command properties are plain auto-properties
        /// that raise no change notification.
        /// </summary>
        private void InitCommand()
        {
            OnViewLoadCommand = new DelegateCommand(OnViewLoad);
            OnImportCommand = new DelegateCommand(OnImport);
            OnDisconnectCommand = new DelegateCommand(OnDisconnect);
        }
        #endregion

        /// <summary>
        /// Order matters here: the journal entry model must exist before its methods are called.
        /// The last sync details are read synchronously, while GetSyncHistory only starts an
        /// asynchronous request for page 1 that may later overwrite CurrentPage.
        /// </summary>
        [ImportingConstructor]
        public QuickBooksOnlineViewModel()
        {
            objJournalEntryViewModel = new JournalEntrySetupViewModel();
            InitCommand();
            GetLastSyncDetails();
            IsAuthorizationCompletedVisible = false;
            IsButtonEnabled = true;
            CurrentPage = 1;
            objJournalEntryViewModel.LoadJournalEntries();
            objJournalEntryViewModel.NextPageCommandHandler();
            GetSyncHistory();
        }


        /// <summary>
        /// Runs on every view load and after a successful disconnect, re-checking authorization and
        /// reloading the first page of history.
        /// </summary>
        private void OnViewLoad()
        {
            OnAuthorizationStatusOnLoad();
            GetSyncHistory();
        }

        public SyncWithQuickBooksView syncDataViewMode { get; set; }


        /// <summary>
        /// Closes the connection only when opening the QuickBooks Desktop connection succeeds, then
        /// tells the user; if opening fails, nothing is shown.
        /// </summary>
        public void GetDisconnectQBOffline()
        {
            if (GlobalClass.OpenQuickBooksDesktopConnection())
            {
                GlobalClass.CloseQuickBooksConnection();
                logger.Info("Quickbooks connection closed.");

                MessageBox.Show("Quickbooks Desktop connection closed.", "Greenline QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Hand);

            }
        }


        /// <summary>
        /// Performs a single status check without retrying, unlike OnAuthorizationStatus, and
        /// treats an expired refresh token as not authorized.
        /// </summary>
        public void OnAuthorizationStatusOnLoad()
        {
            try
            {
                IsBusy = true;
                var club = new
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId
                };
                // The OK branch moves its work onto the WPF dispatcher so that message boxes and
                // bound properties are touched on the UI thread.
                POSDataAccess.GetAuthorizationStatus(DataAccess.GetClub().ClubId, new Action<IRestResponse>(xx =>
                {
                    // After an unauthorized response the user is logged out and nothing else in
                    // this callback runs.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A null Record means the server has no authorized data; the
                                // Message text then says why.
                                AuthorizationObject objAuthorizationObject = JsonConvert.DeserializeObject<AuthorizationObject>(xx.Content);
                                if (objAuthorizationObject.Record != null)
                                {
                                    ImortChartOfAccountsDetailsObject = objAuthorizationObject.Record.ChartOfAccounts;
                                    ImortVendorsDetailsObject = objAuthorizationObject.Record.Vendors;
                                    ImortClassesDetailsObject = objAuthorizationObject.Record.Classes;

                                    // A missing expiry counts as not expired; otherwise the parsed
                                    // date is compared with the current UTC time. For example, an
                                    // expiry one hour in the past gives true, so the warning is
                                    // shown and the completed state is skipped. The three lists
                                    // above are already assigned by then.
                                    bool isExpired = objAuthorizationObject.Record.QBOCredentials.QBORefreshTokenExpiry != null ? Convert.ToDateTime(objAuthorizationObject.Record.QBOCredentials.QBORefreshTokenExpiry) < DateTime.UtcNow : false;
                                    if (isExpired)
                                    {
                                        MessageBox.Show("Authorization is not done.", "Authorization", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        IsBusy = false;
                                        // This returns from the dispatcher lambda only, leaving
                                        // IsButtonEnabled and the completed panel as they were.
                                        return;
                                    }
                                    IsButtonEnabled = false;
                                    IsAuthorizationCompletedVisible = true;
                                    IsBusy = false;
                                    AuthorizationCompletedText = "Authorization completed, connected to " + objAuthorizationObject.Record.QBOCredentials.QBOCompanyName + ".";
                                }
                                else
                                {
                                    // Only this exact message resets the flags; any other message
                                    // leaves them unchanged.
                                    if (objAuthorizationObject.Message == "QuickBooks Authorization process is not completed.")
                                    {
                                        IsButtonEnabled = true;
                                        IsAuthorizationCompletedVisible = false;
                                        IsBusy = false;
                                    }
                                }
                                // Clears the busy indicator on every path through the lambda,
                                // including messages that match nothing above.
                                IsBusy = false;
                            }), null);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                logger.Error("Error in Get Authorization Status" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Refreshes the three import lists from the server; when the response has no record, it
        /// asks the user to set up these items in QuickBooks first.
        /// </summary>
        public void OnImport()
        {
            try
            {
                IsBusy = true;
                var club = new
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId
                };
                POSDataAccess.GetQBOnlineImportDetails(DataAccess.GetClub().ClubId, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                QBOImportDetailsRootObject objQBOImportDetailsRootObject = JsonConvert.DeserializeObject<QBOImportDetailsRootObject>(xx.Content);
                                if (objQBOImportDetailsRootObject != null)
                                {
                                    var objQBOImportDetailsRecord = objQBOImportDetailsRootObject;
                                    // The lists are replaced only when a record exists, so an
                                    // empty response keeps the previously loaded lists.
                                    if (objQBOImportDetailsRecord.Record != null)
                                    {
                                        ImortChartOfAccountsDetailsObject = objQBOImportDetailsRecord.Record.ChartOfAccounts;
                                        ImortVendorsDetailsObject = objQBOImportDetailsRecord.Record.Vendors;
                                        ImortClassesDetailsObject = objQBOImportDetailsRecord.Record.Classes;
                                    }
                                    else
                                    {
                                        MessageBox.Show("Please setup chart of accounts, vendors and classes in QuickBooks before import", "Import", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        IsBusy = false;
                                    }

                                    // Busy is also cleared unconditionally after this block, so
                                    // non-success messages do not leave the indicator running.
                                    if (objQBOImportDetailsRecord.Message == "Success" && ImortChartOfAccountsDetailsObject != null && ImortVendorsDetailsObject != null && ImortClassesDetailsObject != null)
                                    {
                                        IsBusy = false;
                                    }
                                }


                                IsBusy = false;
                            }), null);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                logger.Error("Error in Get Authorization Status" + ex.Message, ex);

            }
        }

        /// <summary>
        /// On a response with Status 1 it confirms the disconnect and calls OnViewLoad, which
        /// re-queries authorization so the button and panel reflect the new state and the history
        /// reloads.
        /// </summary>
        public void OnDisconnect()
        {
            try
            {
                IsBusy = true;
                var club = new
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId
                };
                POSDataAccess.DisconnectQBOnline(DataAccess.GetClub().ClubId, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                QBODisconnectResponse objQBODisconnectResponse = JsonConvert.DeserializeObject<QBODisconnectResponse>(xx.Content);
                                // A null response or any other status shows no message; only the
                                // busy flag is cleared.
                                if (objQBODisconnectResponse != null && objQBODisconnectResponse.Status == 1)
                                {
                                    MessageBox.Show("QuickBooks Online account disconnected.", "QuickBooks Online", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    OnViewLoad();
                                    IsBusy = false;
                                }

                                IsBusy = false;
                            }), null);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                logger.Error("Error in QuickBooks Online account disconnect" + ex.Message, ex);

            }
        }

        /// <summary>
        /// A polling variant of the status check. When the record or the company name is missing,
        /// it calls itself again, and each retry is a new request issued as soon as the previous
        /// response arrives. Once connected, it also closes any QuickBooks Desktop connection
        /// through GetDisconnectQBOffline.
        /// </summary>
        public void OnAuthorizationStatus()
        {
            try
            {
                IsBusy = true;
                var club = new
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId
                };
                POSDataAccess.GetAuthorizationStatus(DataAccess.GetClub().ClubId, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AuthorizationObject objAuthorizationObject;
                                objAuthorizationObject = JsonConvert.DeserializeObject<AuthorizationObject>(xx.Content);
                                if (objAuthorizationObject.Record != null)
                                {
                                    ImortChartOfAccountsDetailsObject = objAuthorizationObject.Record.ChartOfAccounts;
                                    ImortVendorsDetailsObject = objAuthorizationObject.Record.Vendors;
                                    ImortClassesDetailsObject = objAuthorizationObject.Record.Classes;
                                    IsButtonEnabled = false;
                                    IsAuthorizationCompletedVisible = true;
                                    IsBusy = false;
                                    // The company name is what ends the retries; a record without
                                    // it triggers another request.
                                    if (objAuthorizationObject.Record.QBOCredentials.QBOCompanyName != null)
                                    {
                                        AuthorizationCompletedText = "Authorization completed, connected to " + objAuthorizationObject.Record.QBOCredentials.QBOCompanyName + ".";
                                        GetDisconnectQBOffline();
                                    }
                                    else
                                    {
                                        OnAuthorizationStatus();
                                    }
                                }
                                else
                                {
                                    OnAuthorizationStatus();
                                }
                                IsBusy = false;
                            }), null);
                        }
                        else
                        {

                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                logger.Error("Error in Get Authorization Status" + ex.Message, ex);

            }
        }


        /// <summary>
        /// Synchronous, unlike the other loaders: the club id is converted to int, and any
        /// exception is logged while QuickBooksSyncDetailObject keeps its previous value.
        /// </summary>
        public void GetLastSyncDetails()
        {
            try
            {
                QuickBooksSyncDetailsRootObject objQuickBooksSyncDetailsRootObject = JsonConvert.DeserializeObject<QuickBooksSyncDetailsRootObject>(GlobalClass.GetLastSyncDetails(Convert.ToInt32(ApplicationData.Instance.SelectedCourse.Club.ClubId)));
                if (objQuickBooksSyncDetailsRootObject != null)
                {
                    var objQuickBooksSyncDetails = objQuickBooksSyncDetailsRootObject;
                    if (objQuickBooksSyncDetails.Record != null)
                    {
                        QuickBooksSyncDetailObject = objQuickBooksSyncDetails.Record.QuickBooksSyncDetails;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in Get Last Sync Details" + ex.Message, ex);

            }
        }

        /// <summary>
        /// Builds the history request body. For example, GetParameter(3) asks for page 3 with the
        /// current PageSize, filtered to successful QuickBooks Online entries; Convert.ToString on
        /// the enum sends its member name.
        /// </summary>
        private QuickBooksSyncDetails GetParameter(int? pPageIndex)
        {
            return new QuickBooksSyncDetails()
            {
                PageSize = PageSize,
                PageIndex = pPageIndex,
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                IsSuccess = true,
                QBTypes = Convert.ToString(QBTypes.QuickBookOnline)
            };
        }



        /// <summary>
        /// Increment first, then request. From page 2 this asks for page 3; if CurrentPage is null,
        /// the lifted ++ keeps it null.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage++;
            IsBusy = true;
            GetPagingData(GetParameter(CurrentPage));
        }

        /// <summary>
        /// Appends the fetched page to the list already shown instead of replacing it, then removes
        /// entries that repeat an ID.
        /// </summary>
        private void GetPagingData(QuickBooksSyncDetails QuickBooksSyncDetailsBody)
        {
            POSDataAccess.GetQuickBooksSyncDetails(QuickBooksSyncDetailsBody, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var @record = JsonConvert.DeserializeObject<QuickBooksSyncDetailsRootObject>(xx.Content);
                    // These assignments run on the callback thread before the dispatcher block;
                    // QuickBooksSyncDetailsList1 holds only this page.
                    QuickBooksSyncDetailsList1 = new ObservableCollection<QuickBooksSyncDetails>(@record.Record.Records);
                    TotalPages = record.TotalPages;
                    // A returned page beyond the total keeps the local value. With TotalPages 3,
                    // Page 3 gives 3, while Page 4 leaves CurrentPage unchanged. If either value
                    // is null, the comparison is false and the local value is kept.
                    CurrentPage = record.Page <= TotalPages ? record.Page : CurrentPage;
                    SetControlVisibility();
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The list can still be null here if the page-1 load has not completed
                        // yet.
                        if (QuickBooksSyncDetailsList == null)
                        {
                            QuickBooksSyncDetailsList = new ObservableCollection<QuickBooksSyncDetails>();
                        }
                        QuickBooksSyncDetailsList.AddRange(record.Record.Records.ToList());
                        var orderdList = QuickBooksSyncDetailsList;
                        // Distinct keeps first-appearance order, and FirstOrDefault keeps the
                        // earliest object for each ID. For example, existing IDs [5,6] plus page
                        // IDs [6,7] give [5,6,6,7], which becomes [5,6,7] with the original 6.
                        var CourseIDs = QuickBooksSyncDetailsList.Select(z => z.ID).Distinct();
                        ObservableCollection<QuickBooksSyncDetails> newOrderList = new ObservableCollection<QuickBooksSyncDetails>();
                        foreach (long id in CourseIDs)
                        {
                            newOrderList.Add(orderdList.Where(c => c.ID == id).FirstOrDefault());
                        }
                        // The list is cleared and refilled rather than reassigned, so bindings to
                        // this collection instance stay attached.
                        QuickBooksSyncDetailsList.Clear();
                        QuickBooksSyncDetailsList.AddRange(newOrderList);
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }));
        }

        /// <summary>
        /// Always restarts at page 1 and replaces the accumulated list.
        /// </summary>
        public void GetSyncHistory()
        {
            var QuickBooksSyncDetailsBody = new QuickBooksSyncDetails();
            PopulateRecords(GetParameter(1));
        }



        /// <summary>
        /// Replaces QuickBooksSyncDetailsList wholesale, and only when the response Status is 1.
        /// Any other status leaves the list and paging values untouched but still clears the busy
        /// flag.
        /// </summary>
        public void PopulateRecords(QuickBooksSyncDetails QuickBooksSyncDetailsBody)
        {
            POSDataAccess.GetQuickBooksSyncDetails(QuickBooksSyncDetailsBody, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    QuickBooksSyncDetailsRootObject objQuickBooksSyncDetailsRootObject = JsonConvert.DeserializeObject<QuickBooksSyncDetailsRootObject>(xx.Content);
                    if (objQuickBooksSyncDetailsRootObject.Status == 1)
                    {
                        QuickBooksSyncDetailsList = new ObservableCollection<QuickBooksSyncDetails>(objQuickBooksSyncDetailsRootObject.Record.Records);
                        TotalPages = objQuickBooksSyncDetailsRootObject.TotalPages;
                        // Uses the same rule as paging: a page number above TotalPages does not
                        // overwrite CurrentPage.
                        CurrentPage = objQuickBooksSyncDetailsRootObject.Page <= TotalPages ? objQuickBooksSyncDetailsRootObject.Page : CurrentPage;
                        SetControlVisibility();
                    }
                    IsBusy = false;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }));
        }

        /// <summary>
        /// Next shows while CurrentPage &lt; TotalPages and Previous while CurrentPage &gt; 1. Page
        /// 1 of 1 collapses both buttons, and page 2 of 5 shows both. A null on either side makes
        /// the comparison false, which collapses the button.
        /// </summary>
        private void SetControlVisibility()
        {
            NextButtonVisibility = CurrentPage < TotalPages ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            PreviousButtonVisibility = CurrentPage > 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
