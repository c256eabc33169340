/*
 * Backs a membership payment screen. It loads a club's memberships from the server one page at a
 * time, filters them by search text and account type, and opens per-member dialogs for editing,
 * history, ledger, invoices, payments and restore. ViewLoaded, OnClearSearchCommand and
 * ReloadFirstPage set Memberships to null and request page 1. Each successful response creates the
 * list if it is null and appends that page's records, and GetNextPage raises currentPage and
 * repeats the listing or the search, whichever isSearchActive says was last used. Server calls
 * return through callbacks, and the list updates and RadWindow alerts inside them run on
 * Application.Current.Dispatcher.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using POSApp.Events;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using ds = POSApp.Data.Repository.POSDataAccess;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Exported to MEF under its own type. The three [Import] properties below are filled in after
    /// the constructor runs, so the constructor must not use them.
    /// </summary>
    [Export(typeof(PaymentManagementViewModel))]
    public class PaymentManagementViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Constructor

        /// <summary>
        /// Busy flag for the view. It is set to true before every server request and set back to
        /// false on the success paths of the callbacks.
        /// </summary>
        private bool isBusy;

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
        /// Holds the membership last passed to OnOpenEmailSummary, which reads its ID to build the
        /// request.
        /// </summary>
        private Data.DataModels.Settings.Membership membershipObject;

        public Data.DataModels.Settings.Membership MembershipObject
        {
            get { return membershipObject; }
            set { membershipObject = value; }
        }

        /// <summary>
        /// Chosen entry of AccountType. OnSearch maps it to the server's filter value: "All"
        /// becomes an empty string, "Primary" becomes "PrimaryAccount", and any other entry, such
        /// as "SubAccount", is sent unchanged.
        /// </summary>
        private string selectedAccountType;

        public string SelectedAccountType
        {
            get { return selectedAccountType; }
            set
            {
                selectedAccountType = value;
                RaisePropertyChanged("SelectedAccountType");
            }
        }

        public ICommand AddNewMembershipCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand OpenHistoryCommand { get; set; }
        public ICommand OpenLedgerCommand { get; set; }
        public ICommand OpenEmailSummaryCommand { get; set; }
        public ICommand DetailsCommand { get; set; }
        public ICommand PasswordCommand { get; set; }
        public ICommand MembershipGroupCommand { get; set; }
        public ICommand AutoPaySettingsCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Choices for the account-type filter. PopulateCombobox fills it when the view loads, and
        /// OnClearSearchCommand reads its first entry, so it must be populated before a clear is
        /// run.
        /// </summary>
        private ObservableCollection<string> accountType;

        public ObservableCollection<string> AccountType
        {
            get { return accountType; }
            set { accountType = value; RaisePropertyChanged("AccountType"); }
        }

        #region Members

        /// <summary>
        /// Rows shown in the grid. It is set to null to start a fresh load, and each page the
        /// server returns is appended to it, so it can hold several pages at once.
        /// </summary>
        private ObservableCollection<Data.DataModels.Settings.Membership> memberships;

        public ObservableCollection<Data.DataModels.Settings.Membership> Memberships
        {
            get { return memberships; }
            set { memberships = value; RaisePropertyChanged("Memberships"); }
        }

        /// <summary>
        /// Row currently selected in the grid. The actions menu acts on this member, and no action
        /// runs while it is null.
        /// </summary>
        private Data.DataModels.Settings.Membership selectedMember;
        public Data.DataModels.Settings.Membership SelectedMember
        {
            get { return selectedMember; }
            set
            {
                selectedMember = value;
                RaisePropertyChanged("SelectedMember");

            }
        }

        /// <summary>
        /// Entries of the per-row actions menu, built by PopulateActionsMenu. Each entry's Id picks
        /// the handler in DoOnActionSelection.
        /// </summary>
        private ObservableCollection<ActionStatus> _ActionStatusList;
        public ObservableCollection<ActionStatus> ActionStatusList
        {
            get
            {
                return this._ActionStatusList;
            }
            set
            {
                this._ActionStatusList = value;
                this.RaisePropertyChanged("ActionStatusList");
            }
        }

        /// <summary>
        /// Page-size choices offered to the view, set to 10, 20 and 30 by PopulateActionsMenu.
        /// </summary>
        private List<int> _DisplayRecordList;
        public List<int> DisplayRecordList
        {
            get
            {
                return this._DisplayRecordList;
            }
            set
            {
                this._DisplayRecordList = value;
                this.RaisePropertyChanged("DisplayRecordList");
            }
        }

        /// <summary>
        /// Setting this runs the chosen action at once, but only when both the item and
        /// SelectedMember are non-null. Clearing the selection to null is therefore safe and runs
        /// nothing.
        /// </summary>
        private ActionStatus _SelectedActionItem;
        public ActionStatus SelectedActionItem
        {
            get { return _SelectedActionItem; }
            set
            {
                this._SelectedActionItem = value;
                this.RaisePropertyChanged("SelectedActionItem");

                if (value != null && this.SelectedMember != null)
                {
                    this.DoOnActionSelection();
                }
            }
        }

        #endregion Members

        private string searchText;

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Set to false while a delete or restore is in progress. The callbacks set it back to true
        /// on every path that reaches the dispatcher.
        /// </summary>
        private bool isControlEnabled = true;

        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");


            }
        }



        /// <summary>
        /// These four flags choose the graph period passed to MembershipListHistoryPopup.
        /// OnOpenHistory checks them in the order Day, Week, Month, and falls back to "Year" when
        /// none of the first three is set.
        /// </summary>
        private bool isDayViewSelected;

        public bool IsDayViewSelected
        {
            get { return isDayViewSelected; }
            set
            {
                isDayViewSelected = value;
                RaisePropertyChanged("IsDayViewSelected");
            }
        }

        private bool isWeekViewSelected;

        public bool IsWeekViewSelected
        {
            get { return isWeekViewSelected; }
            set
            {
                isWeekViewSelected = value;
                RaisePropertyChanged("IsWeekViewSelected");
            }
        }

        private bool isMonthViewSelected;

        public bool IsMonthViewSelected
        {
            get { return isMonthViewSelected; }
            set
            {
                isMonthViewSelected = value;
                RaisePropertyChanged("IsMonthViewSelected");
            }
        }

        private bool isYearViewSelected;

        public bool IsYearViewSelected
        {
            get { return isYearViewSelected; }
            set
            {
                isYearViewSelected = value;
                RaisePropertyChanged("IsYearViewSelected");
            }
        }

        #region Paging

        private int? _page = null;
        public int? Page
        {
            get { return _page; }
            set
            {
                _page = value;
                RaisePropertyChanged("Page");
            }
        }

        /// <summary>
        /// Shares its backing field with PageSize. The initial 30 is replaced by 50 when ViewLoaded
        /// or OnClearSearchCommand runs, and OnSearch passes the field while RefreshAllMemberships
        /// passes the property, so both send the same value.
        /// </summary>
        private int? pageSize = 30;
        public int? PageSize
        {
            get { return this.pageSize; }
            set
            {
                this.pageSize = value;
                this.RaisePropertyChanged("PageSize");
            }
        }

        private int? _totalPages = null;
        public int? TotalPages
        {
            get { return this._totalPages; }
            set
            {
                this._totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// Page number the server last reported, taken from response.Page. It is separate from the
        /// currentPage field, which holds the page number to request next.
        /// </summary>
        private int? _currentPage = null;
        public int? CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                this._currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// Set to true when the view loads, so the bound view can scroll back to the first row.
        /// </summary>
        private bool _shouldScrollToTop = false;
        public bool ShouldScrollToTop
        {
            get { return this._shouldScrollToTop; }
            set
            {
                this._shouldScrollToTop = value;
                this.RaisePropertyChanged("ShouldScrollToTop");
            }
        }

        #endregion //Paging

        /// <summary>
        /// Club whose memberships were last listed, re-read from the selected course on every
        /// RefreshAllMemberships call.
        /// </summary>
        private long clubId;

        /// <summary>
        /// Keeps the last add dialog so that its view model's IsValid can be read after ShowDialog
        /// returns.
        /// </summary>
        private AddEditMembershipWindow window;

        #endregion

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        [ImportingConstructor]
        public PaymentManagementViewModel()
        {
            // The actions menu is built first, so ActionStatusList is already set before the view
            // first binds to it.
            PopulateActionsMenu();
            AddNewMembershipCommand = new DelegateCommand(OpenAddNewMembershipDialog);
            EditCommand = new DelegateCommand<object>(EditUser);
            OpenHistoryCommand = new DelegateCommand<object>(OnOpenHistory);
            DeleteCommand = new DelegateCommand<object>(DeleteUser);
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            Memberships = new ObservableCollection<Data.DataModels.Settings.Membership>();
            OpenLedgerCommand = new DelegateCommand<object>(OnOpenLedger);
            OpenEmailSummaryCommand = new DelegateCommand<object>(OnOpenEmailSummary);
            PasswordCommand = new DelegateCommand<object>(OnPassword);
            MembershipGroupCommand = new DelegateCommand<object>(OnMembershipGroup);
            AutoPaySettingsCommand = new DelegateCommand<object>(OnAutoPaySettings);
            ClearSearchCommand = new DelegateCommand(OnClearSearchCommand);
            SearchCommand = new DelegateCommand(OnSearch);
            // ViewLoadedCommand is expected to be run by the view on load. That is where the combo
            // box is filled and the first page is requested.
            ExportPaymentManagementCommand = new DelegateCommand(ExportPaymentManagement);
        }

        /// <summary>
        /// Sends a membership search for the selected club. It fetches page currentPage of the
        /// results, using SearchText and the mapped account type.
        /// </summary>
        private void OnSearch()
        {
            IsBusy = true;

            // Throws if no course or club is selected, because the chain is read without null
            // checks.
            long selectedClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            string type;
            if (this.SelectedAccountType == "All")
            {
                type = "";
            }
            else if (SelectedAccountType == "Primary")
            {
                type = "PrimaryAccount";
            }
            else
            {
                type = this.SelectedAccountType;
            }

            // isLoadingNextSearchPage is read here, synchronously and before the request goes out.
            // GetNextPage can therefore clear it right after this method returns. For a new
            // search, the state is reset to page 1 with an empty list, so results from an earlier
            // listing or search are not mixed in.
            if (!isLoadingNextSearchPage)
            {
                currentPage = 1;
                CurrentPage = null;
                TotalPages = null;
                Memberships = null;
            }
            // Marks the search as active, so that GetNextPage requests further pages of the search
            // rather than the full listing.
            isSearchActive = true;

            // The callback may run off the UI thread. Only the OK path marshals onto the
            // dispatcher, where it changes bound properties.
            ds.SearchMembershipDataV2(selectedClubId, SearchText, type, currentPage, pageSize
                       , (x) =>
                       {
                           Data.DataModels.Settings.MembershipsListingResponseBody response = null;

                           ////...................
                           /// Unauthorized error handelling
                           ///.................
                           if (x.StatusCode == HttpStatusCode.Unauthorized)
                           {
                               this.LogoutonUnAuthorizedAccess();
                               return;
                           }


                           /// <summary>
                           /// if status code is OK the proceed
                           /// </summary>
                           if (x.StatusCode == HttpStatusCode.OK)
                           {
                               // On OK, the response is parsed and the list is updated on the UI
                               // thread, because Memberships is bound to the view.
                               Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                               {
                                   IsBusy = false;

                                   var jObject = JObject.Parse(x.Content);
                                   var _Status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                                   var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                                   var club = ApplicationData.Instance.SelectedCourse.Club.ClubName;


                                   // The JSON is deserialized into a
                                   // MembershipsListingResponseBody. Its Record items are appended
                                   // below, and Page and TotalPages update the paging display.
                                   response = JsonConvert.DeserializeObject<Data.DataModels.Settings.MembershipsListingResponseBody>(x.Content);
                                   if (Memberships is null)
                                   {
                                       Memberships = new ObservableCollection<Data.DataModels.Settings.Membership>();
                                   }
                                   // Appends rather than replaces. A new search starts from a
                                   // null list, and a next page extends the current results.
                                   Memberships.AddRange(response.Record);
                                   CurrentPage = response.Page;
                                   TotalPages = response.TotalPages;
                                   IsBusy = false;
                               }));
                           }
                           else// If some other than unauthorized status code is been sent then show unprocessable error
                           {
                               // Any status other than Unauthorized and OK ends here. The list and
                               // paging are left as they were.
                               this.HandleUnprocessableResponseErrorMessage(true);
                               return;
                           }
                       });
        }

        /// <summary>
        /// Resets paging and filters and reloads page 1 of the unfiltered listing. It selects the
        /// first AccountType entry, "All", so AccountType must already be populated.
        /// </summary>
        private void OnClearSearchCommand()
        {
            TotalPages = null;
            CurrentPage = null;
            currentPage = 1;
            // Page size 50 is used for both later listings and searches, because PageSize and
            // pageSize share one field.
            PageSize = 50;
            SearchText = string.Empty;
            SelectedAccountType = this.AccountType.First();
            isSearchActive = false;
            Memberships = null;
            // Because isSearchActive is now false, later GetNextPage calls continue the unfiltered
            // listing.
            RefreshAllMemberships();
        }

        /// <summary>
        /// Asks the server for the email summary of the given membership and shows the returned
        /// Message as an alert. The argument must be a Membership, because its ID is read without a
        /// null check.
        /// </summary>
        private void OnOpenEmailSummary(object obj)
        {
            MembershipObject = obj as Data.DataModels.Settings.Membership;

            IsBusy = true;

            ds.GetMembersEmailSummaryList(new { MembershipId = MembershipObject.ID }, (x =>
            {
                //...................
                /// Unauthorized error handelling
                ///.................
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // IsBusy is cleared on this path as well as on the other two, so the busy
                    // indicator does not stay on after a logout.
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }

                /// <summary>
                /// if status code is OK the proceed
                /// </summary>
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        var jObject = JObject.Parse(x.Content);
                        var _Status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                        var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                        // Only the Message text reaches the user. The parsed Status does not
                        // change what is shown.
                        AlertManager.ShowAlert(message, null, 2000);
                        return;
                    }));

                }
                else// If some other than unauthorized status code is been sent then show unprocessable error
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                    return;
                }
            }));
        }

        /// <summary>
        /// Opens the ledger popup as a modal dialog owned by the main window, passing the row
        /// object to it unchanged.
        /// </summary>
        private void OnOpenLedger(object obj)
        {
            var popup = new LedgerHistoryPopUp(obj);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        /// <summary>
        /// Entry point when the view loads. It fills the filter choices, resets paging to page 1
        /// with a page size of 50, clears the list and requests the unfiltered listing.
        /// </summary>
        private void ViewLoaded()
        {
            PopulateCombobox();
            ShouldScrollToTop = true;
            currentPage = 1;
            PageSize = 50;
            isSearchActive = false;
            Memberships = null;
            RefreshAllMemberships();
        }

        /// <summary>
        /// Entries are added in the order All, Primary, SubAccount, so First() always picks "All".
        /// OnSearch relies on these exact strings for its mapping.
        /// </summary>
        private void PopulateCombobox()
        {
            AccountType = new ObservableCollection<string>();
            AccountType.Add("All");
            AccountType.Add("Primary");
            AccountType.Add("SubAccount");
            SelectedAccountType = AccountType.First();
        }

        /// <summary>
        /// Requests page currentPage of the club's membership listing, PageSize rows per page, and
        /// appends the returned records to Memberships. Callers that want a fresh list must first
        /// set Memberships to null and currentPage to 1, as ReloadFirstPage does.
        /// </summary>
        private void RefreshAllMemberships()
        {
            IsBusy = true;
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            DataAccess.ListMembershipsV2(clubId, currentPage, PageSize, async (x) =>
            {
                //...................
                /// Unauthorized error handelling
                ///.................
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                // Stays null unless the status is OK. A NotFound response also falls into the else
                // branch below, because the OK check is a separate if, so it leads to the failure
                // alert as well.
                Data.DataModels.Settings.MembershipsListingResponseBody response = null;

                /// <summary>
                /// if status code is NotFound then the proceed
                /// </summary>
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }

                /// <summary>
                /// if status code is OK the proceed
                /// </summary>
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<Data.DataModels.Settings.MembershipsListingResponseBody>(x.Content);
                }
                else// If some other than unauthorized status code is been sent then show unprocessable error
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                }


                // A null response covers both non-OK statuses and an OK body that deserializes to
                // null. The controls are re-enabled before returning.
                if (response == null)
                {
                    // The callback is async, so awaiting the DispatcherOperation lets the
                    // UI-thread work finish before the callback returns.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to list Memeberships. Try again later.");
                        IsControlsEnabled = true;
                    }));
                    return;
                }







                // Status 0 in the body is treated as a server-side failure, and the server's
                // Message is shown. The list is left unchanged.
                if (response.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));
                    return;
                }




                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    IsControlsEnabled = true;
                    var club = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    if (Memberships is null)
                    {
                        Memberships = new ObservableCollection<Data.DataModels.Settings.Membership>();
                    }
                    // Appends instead of replacing, so that GetNextPage can grow the list. For
                    // example, with currentPage 2 and PageSize 50, rows 51 to 100 are added after
                    // the first 50.
                    Memberships.AddRange(response.Record);
                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page;
                    IsBusy = false;
                }));




            });
        }


        /// <summary>
        /// Opens the add dialog modally. After it closes, the list is reloaded from page 1, but
        /// only if the dialog's view model reports IsValid.
        /// </summary>
        private void OpenAddNewMembershipDialog()
        {
            window = new AddEditMembershipWindow(WindowMode.Add, null);
            window.ShowDialog();

            if (window.viewModel.IsValid)
            {
                ReloadFirstPage();
            }
        }

        /// <summary>
        /// Drops any active search, empties the list and reloads page 1 of the unfiltered listing.
        /// It is used after an add, edit, group change, auto-pay change or restore.
        /// </summary>
        private void ReloadFirstPage()
        {
            isSearchActive = false;
            currentPage = 1;
            Memberships = null;
            RefreshAllMemberships();
        }

        /// <summary>
        /// Calls RefreshAllMemberships without resetting currentPage or Memberships. The page
        /// currentPage points to is fetched again and appended to the current list.
        /// </summary>
        private void ViewModel_AfterAdd(object sender, EventArgs e)
        {
            RefreshAllMemberships();
        }

        /// <summary>
        /// Opens the member details popup in edit mode. ShowDialog blocks until the popup is
        /// dismissed, then a valid result triggers a reload from page 1 and the popup is closed.
        /// </summary>
        private void EditUser(object obj)
        {
            var selectedMemnbership = obj as Data.DataModels.Settings.Membership;

            var popup = new DetailsMembershipPop(WindowMode.Edit, selectedMemnbership);
            popup.ShowDialog();
            if (popup.viewModel.IsValid)
            {
                ReloadFirstPage();
                popup.Close();
            }
        }

        /// <summary>
        /// Opens the history popup for the membership with the graph period chosen by the view
        /// flags, owned by the main window.
        /// </summary>
        private void OnOpenHistory(object obj)
        {
            var membership = obj as Data.DataModels.Settings.Membership;
            if (membership != null || !string.IsNullOrEmpty(membership.FirstName))
            {
                string modeofgraph;
                if (IsDayViewSelected)
                {
                    modeofgraph = "Day";
                }
                else if (IsWeekViewSelected)
                {
                    modeofgraph = "Week";
                }
                else if (IsMonthViewSelected)
                {
                    modeofgraph = "Month";
                }
                else
                {
                    modeofgraph = "Year";
                }
                var popup = new MembershipListHistoryPopup(membership, modeofgraph);
                popup.Owner = Application.Current.MainWindow;
                popup.ShowDialog();
            }
        }

        /// <summary>
        /// Asks the user to confirm, then sends a delete for the membership with the logged-in
        /// user's Id attached. On success, it removes that same object from Memberships instead of
        /// reloading.
        /// </summary>
        private void DeleteUser(object obj)
        {
            var selectedMemnbership = obj as Data.DataModels.Settings.Membership;
            if (System.Windows.MessageBox.Show("Do you want to delete Membership '" + selectedMemnbership.FirstName + " " + selectedMemnbership.LastName + "' ?", "Confirm Delete", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                IsControlsEnabled = false;
                IsBusy = true;
                // The request carries the Id of the user who performed the delete, set on the
                // membership object itself before it is sent.
                selectedMemnbership.UserId = DataAccess.GetLoggedInUser().Id;

                DataAccess.DeleteMembership(selectedMemnbership, async (x) =>
                {

                    //...................
                    /// Unauthorized error handelling
                    ///.................
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }

                    Data.DataModels.BaseResponseBody response = null;

                    /// <summary>
                    /// if status code is NotFound then the proceed
                    /// </summary>
                    if (x.StatusCode == HttpStatusCode.NotFound)
                    {
                        response = null;
                    }

                    /// <summary>
                    /// if status code is OK the proceed
                    /// </summary>
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        response = JsonConvert.DeserializeObject<Data.DataModels.BaseResponseBody>(x.Content);
                    }
                    else// If some other than unauthorized status code is been sent then show unprocessable error
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                    }


                    if (response == null)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Failed to Delete Membership. Try again later.");
                            IsControlsEnabled = true;
                        }));
                        return;
                    }

                    // Failure is declared only when Status is 0 and Message is not "success". A
                    // body with Status 0 and Message "success" therefore counts as a successful
                    // delete.
                    if (response.Status == 0 && response.Message != "success")
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Error: " + response.Message);
                            IsControlsEnabled = true;
                        }));
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Removes the row by object reference, so it must be the same instance
                        // that is in the list, which holds when the row came from the grid.
                        Memberships.Remove(selectedMemnbership);
                        System.Windows.MessageBox.Show("User Deleted Successfully!", "Fenvoria");
                        IsControlsEnabled = true;
                        IsBusy = false;
                    }));
                });
            }
        }

        /// <summary>
        /// Part of IPartImportsSatisfiedNotification. MEF calls it once the imports are set, and it
        /// does nothing here.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }

        /// <summary>
        /// Opens the password popup for the membership's ID. The argument must be a Membership, or
        /// the cast yields null and reading ID throws.
        /// </summary>
        private void OnPassword(object obj)
        {
            var popup = new PasswordMembershipPopup((obj as Data.DataModels.Settings.Membership).ID);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
        }

        /// <summary>
        /// The group popup is shown only when the membership has a MembershipGroupId. Otherwise the
        /// user is told the feature is unavailable, and the list is reloaded only if the popup
        /// reports IsSuccess.
        /// </summary>
        private void OnMembershipGroup(object obj)
        {
            var membership = obj as Data.DataModels.Settings.Membership;

            var popup = new MembershipGroupPopup(membership);
            if (membership.MembershipGroupId != null)
            {
                popup.ShowDialog();
                if (popup.viewModel.IsSuccess)
                {
                    ReloadFirstPage();
                }
            }
            else
            {
                System.Windows.MessageBox.Show("This feature is not available for this membership");
            }
        }

        /// <summary>
        /// Opens the auto-pay settings for the membership and reloads page 1 when the popup's view
        /// model reports IsSuccess.
        /// </summary>
        private void OnAutoPaySettings(object obj)
        {
            var membership = obj as Data.DataModels.Settings.Membership;
            var popup = new AutoPaySettingsPopup(membership);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
            if (popup.viewModel.IsSuccess)
            {
                ReloadFirstPage();
            }
        }

        /// <summary>
        /// Builds the actions menu with ids 2, 3, 4, 10 and 13, and the page-size choices.
        /// DoOnActionSelection handles more ids, but those cases run only if ActionStatusList is
        /// given items that carry them.
        /// </summary>
        public void PopulateActionsMenu()
        {
            var actions = new ObservableCollection<ActionStatus>();
            actions.Add(new ActionStatus { Id = 2, Action = "History" });
            actions.Add(new ActionStatus { Id = 3, Action = "Ledger" });
            actions.Add(new ActionStatus { Id = 4, Action = "Email" });
            actions.Add(new ActionStatus { Id = 10, Action = "Invoices" });
            // Id 13 must match the restore case in DoOnActionSelection. Only the Id decides the
            // handler; the label text does not.
            actions.Add(new ActionStatus { Id = 13, Action = " Restore Membership" });


            var responseData = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            ActionStatusList = actions;

            var num = new List<int>() { 10, 20, 30 };
            DisplayRecordList = num;
        }

        /// <summary>
        /// Maps the selected menu item's Id to its handler and passes SelectedMember to it. Ids
        /// with no case, such as 6 or 11, do nothing.
        /// </summary>
        private void DoOnActionSelection()
        {
            var currentSelectedLinenStatus = SelectedActionItem;

            switch (currentSelectedLinenStatus.Id)
            {

                // Edit
                case 1:
                    EditUser(SelectedMember);
                    break;

                // History
                case 2:
                    OnOpenHistory(SelectedMember);
                    break;

                //Ledger
                case 3:
                    OnOpenLedger(SelectedMember);
                    break;

                // Email
                case 4:
                    OnOpenEmailSummary(SelectedMember);
                    break;

                // Delete
                case 5:
                    DeleteUser(SelectedMember);
                    break;

                // Password
                case 7:
                    OnPassword(SelectedMember);
                    break;

                // Membership Group
                case 8:
                    OnMembershipGroup(SelectedMember);
                    break;

                // Auto Pay Settings
                case 9:
                    OnAutoPaySettings(SelectedMember);
                    break;

                // Invoice
                case 10:
                    OnInvoice(SelectedMember);
                    break;

                // Charge Now
                case 12:
                    OnChargeNow(SelectedMember);
                    break;

                // Restore Membership
                case 13:
                    OnRestore(SelectedMember);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the payment popup pre-filled with the member's MemberShipId and locks that field.
        /// If the popup returns Ok, it hands the payment over to the POS screen through the event
        /// aggregator.
        /// </summary>
        private void OnChargeNow(Data.DataModels.Settings.Membership membership)
        {
            var popup = new MembershipPaymentPopup(null);
            popup.Owner = Application.Current.MainWindow;
            popup.vm.MembershipIdObj.MembershipId = membership.MemberShipId;
            popup.MembershipId.IsEnabled = false;
            popup.ShowDialog();
            // Result is compared with CreditVoucherPopup.Ok, so the Ok constant of that type
            // decides success.
            if (popup.Result == CreditVoucherPopup.Ok)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The member's details are set on the event before Publish, so handlers see
                    // the customer. Then the top menu switches to POS and the selected order is
                    // cleared, in that order.
                    var _event = EventAggregator.GetEvent<MembershipPaymentEvent>();
                    _event.Customer = new Data.DataModels.EventManager.GF_Customer();
                    // CustomerId must have a value, because reading Value on an empty nullable
                    // throws InvalidOperationException.
                    _event.Customer.ID = membership.CustomerId.Value;
                    _event.Customer.Email = membership.Email;
                    _event.Customer.FirstName = membership.FirstName;
                    _event.Customer.LastName = membership.LastName;
                    _event.Publish(popup.vm.MembershipIdObj);
                    EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                    EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
                }));
            }
        }

        /// <summary>
        /// Creates the invoices popup but shows it only when its view model does not report
        /// IsRecordNull. Otherwise the popup is closed without being shown.
        /// </summary>
        private void OnInvoice(Data.DataModels.Settings.Membership selectedMember)
        {
            var popup = new InvoicesPopup(selectedMember);
            popup.Owner = Application.Current.MainWindow;
            if (popup.viewModel.IsRecordNull == true)
            {
                popup.Close();
            }
            else
            {
                popup.ShowDialog();
            }
        }

        /// <summary>
        /// Entry from the actions menu. It passes the membership to Restore, which takes object.
        /// </summary>
        private void OnRestore(Data.DataModels.Settings.Membership selectedMember)
        {
            Restore(selectedMember);
        }

        /// <summary>
        /// Same flow as DeleteUser but calls RestoreMembership. On success, it removes the row and
        /// then reloads page 1, so the list is rebuilt from the server.
        /// </summary>
        private void Restore(object obj)

        {
            var selectedMemnbership = obj as Data.DataModels.Settings.Membership;
            if (System.Windows.MessageBox.Show("Do you want to Restore Membership '" + selectedMemnbership.FirstName + " " + selectedMemnbership.LastName + "' ?", "Confirm Delete", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                IsControlsEnabled = false;
                IsBusy = true;
                // The logged-in user's Id is stored on the membership before it is sent, as in the
                // delete.
                selectedMemnbership.UserId = DataAccess.GetLoggedInUser().Id;

                DataAccess.RestoreMembership(selectedMemnbership, async (x) =>
                {

                    //...................
                    /// Unauthorized error handelling
                    ///.................
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }

                    Data.DataModels.BaseResponseBody response = null;

                    /// <summary>
                    /// if status code is NotFound then the proceed
                    /// </summary>
                    if (x.StatusCode == HttpStatusCode.NotFound)
                    {
                        response = null;
                    }

                    /// <summary>
                    /// if status code is OK the proceed
                    /// </summary>
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        response = JsonConvert.DeserializeObject<Data.DataModels.BaseResponseBody>(x.Content);
                    }
                    else// If some other than unauthorized status code is been sent then show unprocessable error
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                    }


                    if (response == null)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Failed to Restore Membership. Try again later.");
                            IsControlsEnabled = true;
                        }));
                        return;
                    }

                    // As with delete, only Status 0 combined with a Message other than "success"
                    // counts as failure.
                    if (response.Status == 0 && response.Message != "success")
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Error: " + response.Message);
                            IsControlsEnabled = true;
                        }));
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The removal is superseded at once by ReloadFirstPage, which sets
                        // Memberships to null and fetches page 1 again.
                        Memberships.Remove(selectedMemnbership);
                        System.Windows.MessageBox.Show("User Restored Successfully!", "Fenvoria");
                        IsControlsEnabled = true;
                        IsBusy = false;
                        // The reload runs only after the server has confirmed the restore.
                        ReloadFirstPage();
                    }));
                });
            }
        }

        /// <summary>
        /// Bound to the export action. It writes the currently loaded rows to a spreadsheet.
        /// </summary>
        public ICommand ExportPaymentManagementCommand { get; set; }

        /// <summary>
        /// Exports only the records loaded so far, in list order, as eleven columns from FirstName
        /// to Balance. Pages not yet fetched through GetNextPage are not included.
        /// </summary>
        private void ExportPaymentManagement()
        {
            IsBusy = true;
            DataTable dt = ListToDatatableConvertUtility.ConvertToDataTable(Memberships.Select(x => new
            {
                x.FirstName,
                x.LastName,
                x.Email,
                x.MemberShipId,
                x.Status,
                x.MembershipGroupRole,
                x.LastInvoiceDate,
                x.LastInvoicedAmount,
                x.LastPaymentDate,
                x.LastPaymentAmount,
                x.Balance

            }).ToList());
            // The same text is passed for all three string arguments of WriteDataTableToExcel.
            ExcelUtility.WriteDataTableToExcel(dt, "Payment Management", "Payment Management", "Payment Management");
            IsBusy = false;
        }


        /// <summary>
        /// Requests the page after the last one requested. RefreshAllMemberships, or the search
        /// when one is active, appends that page's records to Memberships rather than replacing
        /// them, so the list grows as pages are loaded.
        /// </summary>
        public void GetNextPage()
        {
            // currentPage starts at 1 and is reset to 1 on every fresh load. For example, after
            // page 1 has loaded, this requests page 2.
            this.currentPage = this.currentPage + 1;
            if (isSearchActive)
            {
                // The flag tells OnSearch to keep the current list and page number. It is cleared
                // right after the call, because OnSearch reads it before issuing the request.
                isLoadingNextSearchPage = true;
                OnSearch();
                isLoadingNextSearchPage = false;
            }
            else
            {
                RefreshAllMemberships();
            }
        }

        /// <summary>
        /// Page number for the next listing or search request. It is public and separate from the
        /// CurrentPage property, which holds the page the server reported.
        /// </summary>
        public int? currentPage = 1;

        /// <summary>
        /// True after OnSearch runs, and false after a view load, a clear or a first-page reload.
        /// It decides which request GetNextPage repeats.
        /// </summary>
        private bool isSearchActive;
        /// <summary>
        /// True only while GetNextPage is calling OnSearch, so the search appends a page instead of
        /// starting over.
        /// </summary>
        private bool isLoadingNextSearchPage;

    }

}
