/*
 * Two Prism view models back settings screens and reach the server through POSDataAccess calls
 * that take a callback. The first loads the club voucher types and punch card types for one
 * selected role, and sends a row's IsActive flag back when that row's check command fires. The
 * second shows the club's communications webhooks page by page, with a search term, a clear that
 * returns to the unfiltered first page, add and edit dialogs that can reload the list when they
 * close, and a delete that asks for confirmation first. Each callback checks for 401 first and
 * logs out, and parses the body only on 200. Changes to bound collections and alerts are queued on
 * the WPF dispatcher.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Regions;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;





namespace POSApp.ViewModels.Settings
{

    /// <summary>
    /// Holds the voucher types and punch card types for one role. The constructor calls
    /// PopulateRecord with the role it is given, so that role must be set before construction, and
    /// its ID is read at that point.
    /// </summary>
    [Export(typeof(RoleClubVoucherTypeViewModel))]
    public class RoleClubVoucherTypeViewModel : ViewModelBase
    {
        [Import]
        public IEventAggregator eventAggregator { get; set; }
        /// <summary>
        /// Bound to the voucher row check. The parameter is expected to be a ClubVoucherType, and
        /// any other value is ignored by RowCheckHandler.
        /// </summary>
        public ICommand RowCheckCommand { get; set; }
        public ICommand RowCheckPunchCardCommand { get; set; }

        /// <summary>
        /// The constructor writes this field directly, so no SelectedUserRoles change notification
        /// is raised during construction.
        /// </summary>
        private RoleResponse selectedUserRoles;
        public RoleResponse SelectedUserRoles
        {
            get { return selectedUserRoles; }
            set { selectedUserRoles = value; RaisePropertyChanged("SelectedUserRoles"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Mirrors SelectedUserRoles.ID and is assigned when PopulateRecord runs, so views can bind
        /// to the role ID alone.
        /// </summary>
        private long _roleId;
        public long RoleId
        {
            get { return _roleId; }
            set
            {
                _roleId = value; RaisePropertyChanged("RoleId");
            }
        }
        private ObservableCollection<ClubVoucherType> clubVoucherTypes;

        public ObservableCollection<ClubVoucherType> ClubVoucherTypes
        {
            get { return clubVoucherTypes; }
            set { clubVoucherTypes = value; RaisePropertyChanged("ClubVoucherTypes"); }
        }

        private ObservableCollection<PunchCardTypeDTO> punchCardTypes;

        public ObservableCollection<PunchCardTypeDTO> PunchCardTypes
        {
            get { return punchCardTypes; }
            set { punchCardTypes = value; RaisePropertyChanged("PunchCardTypes"); }
        }
        /// <summary>
        /// PopulateRecord is called before the two row commands are assigned. It only starts the
        /// requests, and the collections are filled later in the callbacks.
        /// </summary>
        [ImportingConstructor]
        public RoleClubVoucherTypeViewModel(RoleResponse selectedUserRoles, IEventAggregator eventAggregator)
        {
            this.selectedUserRoles = selectedUserRoles;
            this.eventAggregator = eventAggregator;

            PopulateRecord();

            RowCheckCommand = new DelegateCommand<object>(RowCheckHandler);
            RowCheckPunchCardCommand = new DelegateCommand<object>(RowCheckPunchCardHandler);
        }




        /// <summary>
        /// Starts both role lookups with the same request object. IsBusy is set once here and is
        /// cleared by the callbacks.
        /// </summary>
        private void PopulateRecord()
        {
            IsBusy = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            RoleId = SelectedUserRoles.ID;

            // Anonymous object carrying the club ID and the role ID. It is passed unchanged to
            // both the voucher type request and the punch card type request.
            var value = new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, RoleId = SelectedUserRoles.ID };
            POSDataAccess.GetClubVoucherTypeForRole(
                value,
                  (xx) =>
                  {
                      // A 401 logs the user out and leaves ClubVoucherTypes as it was.
                      if (xx.StatusCode == HttpStatusCode.Unauthorized)
                      {
                          LogoutonUnAuthorizedAccess();
                      }
                      else if (xx.StatusCode == HttpStatusCode.OK)
                      {
                          var response = JsonConvert.DeserializeObject<ClubVoucherTypeResponse>(xx.Content);
                          // A new empty collection is assigned before any item is added, so the
                          // view rebinds to an empty list and rows appear as the queued adds run.
                          ClubVoucherTypes = new ObservableCollection<ClubVoucherType>();
                          foreach (var item in response.Record.ClubVoucherTypes)
                          {
                              // Copies the server fields into a new row object. Every row starts
                              // with IsShow false and IsReadOnlyModeRow true, whatever the server
                              // sent.
                              var clubvouchertype = new ClubVoucherType
                              {
                                  Id = item.Id,
                                  Name = item.Name,
                                  VoucherType = item.VoucherType,
                                  LiabilityChartOfAccountId = item.LiabilityChartOfAccountId,
                                  ExpirationIncomeChartOfAccountId = item.ExpirationIncomeChartOfAccountId,
                                  AvailableOnline = item.AvailableOnline,
                                  AvailableForPOSSale = item.AvailableForPOSSale,
                                  IsActive = item.IsActive,
                                  IsShow = false,
                                  IsReadOnlyModeRow = true
                              };
                              // The Add is queued on the UI dispatcher because bound WPF controls
                              // react to collection changes and must be updated on the UI thread.
                              // BeginInvoke does not wait, so the loop finishes before the adds
                              // run, and the dispatcher runs them in the order they were queued.
                              Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                              {
                                  ClubVoucherTypes.Add(clubvouchertype);
                              }));

                          }

                      }

                      // In this callback IsBusy is cleared for every status code, including 401
                      // and other failures.
                      IsBusy = false;
                  }
                  );

            POSDataAccess.GetPunchCardTypeForRole(
               value,
                 (xx) =>
                 {
                     if (xx.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                     }
                     else if (xx.StatusCode == HttpStatusCode.OK)
                     {
                         var response = JsonConvert.DeserializeObject<PunchCardTypeResponse>(xx.Content);
                         PunchCardTypes = new ObservableCollection<PunchCardTypeDTO>();
                         // The Record and its list are null-checked, so a reply without punch card
                         // types leaves an empty collection.
                         if (response.Record?.PunchCardTypes != null)
                         {
                             foreach (var item in response.Record.PunchCardTypes)
                             {

                                 var punchCardType = new PunchCardTypeDTO
                                 {
                                     Id = item.Id,
                                     ClubId = item.ClubId,
                                     Title = item.Title,
                                     Description = item.Description,
                                     PunchCardRates = item.PunchCardRates,
                                     TotalAmount = item.TotalAmount,
                                     IsActive = item.IsActive,
                                     IsShow = false,
                                     IsReadOnlyModeRow = true
                                 };
                                 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                 {
                                     PunchCardTypes.Add(punchCardType);

                                 }));
                               

                            }
                         }
                         // Unlike the voucher callback, IsBusy is cleared here only inside the 200
                         // branch.
                         IsBusy = false;
                     }
                 }
                 );
        }

        /// <summary>
        /// Sends the row's current IsActive value for this role and club. A 200 reply's Message is
        /// shown through AlertManager on the UI thread, and other non-401 statuses show nothing.
        /// </summary>
        private void RowCheckHandler(object prm)
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // A null parameter or one of another type fails the as-cast, and no request is sent.
            var voucher = prm as ClubVoucherType;
            if (voucher != null)
            {
                var objRequest = new { VoucherTypeId = voucher.Id, RoleId = SelectedUserRoles.ID, IsActive = voucher.IsActive, ClubId = clubId };
                POSDataAccess.UpdateClubVouchertypeRoleActive(
                    objRequest,
                      (xx) =>
                      {
                          if (xx.StatusCode == HttpStatusCode.Unauthorized)
                          {
                              LogoutonUnAuthorizedAccess();
                          }
                          else if (xx.StatusCode == HttpStatusCode.OK)
                          {
                              var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);

                              Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                              {
                                  Common.AlertManager.ShowAlert(response.Message, null, 2000);

                              }));
                          }
                      }
                      );
            }
        }
        /// <summary>
        /// Same flow as RowCheckHandler, but for a punch card row. The request uses the
        /// PunchCardTypeId key and goes to UpdatePunchCardTypeRoleActive.
        /// </summary>
        private void RowCheckPunchCardHandler(object prm)
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var punchCardTypes = prm as PunchCardTypeDTO;
            if (punchCardTypes != null)
            {
                var objRequest = new { PunchCardTypeId = punchCardTypes.Id, RoleId = SelectedUserRoles.ID, IsActive = punchCardTypes.IsActive, ClubId = clubId };
                POSDataAccess.UpdatePunchCardTypeRoleActive(
                    objRequest,
                      (xx) =>
                      {
                          if (xx.StatusCode == HttpStatusCode.Unauthorized)
                          {
                              LogoutonUnAuthorizedAccess();
                          }
                          else if (xx.StatusCode == HttpStatusCode.OK)
                          {
                              var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);

                              Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                              {
                                  Common.AlertManager.ShowAlert(response.Message, null, 2000);

                              }));
                          }
                      }
                      );
            }
        }
    }

    /// <summary>
    /// Lists the club's communications webhooks in pages of pageSize. A request for page 1 replaces
    /// the list, and later pages are appended to it. The search text decides whether GetNextPage
    /// sends a SearchTerm.
    /// </summary>
    [Export(typeof(ClubWebhookViewModel))]
    public class ClubWebhookViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        private bool isDeleted;
        public bool IsDeleted
        {
            get { return isDeleted; }
            set { isDeleted = value; RaisePropertyChanged("IsDeleted"); }
        }
        /// <summary>
        /// Bound search box. GetNextPage reads it, and OnViewLoaded and OnClear reset it to empty.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; RaisePropertyChanged("SearchText"); }
        }

        /// <summary>
        /// Filled from the server's TotalPages on each successful reply, and set to 0 when a search
        /// starts.
        /// </summary>
        public int? TotalPages
        {
            get { return totalPages; }
            set { totalPages = value; RaisePropertyChanged("TotalPages"); }
        }

        /// <summary>
        /// Methods write this field directly, without raising a change notification. The
        /// CurrentPage property raises one, and the reply callback sets it to the page the server
        /// reports.
        /// </summary>
        public int currentPage = 1;
        /// <summary>
        /// Page size sent with every list request.
        /// </summary>
        public int pageSize = 100;
        string searchText = "";
        int? totalPages = 0;
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddClubWebhookCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand ViewEditCommand { get; set; }
        public ICommand SuspendRestoreCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }

        public ICommand BulkExportCommand { get; set; }
        public bool CustomerShouldScrollToTop
        {
            get { return customerShouldScrollToTop; }
            set { customerShouldScrollToTop = value; RaisePropertyChanged("CustomerShouldScrollToTop"); }
        }
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }
        private bool customerIsSearchMode;
        private bool customerShouldScrollToTop;
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                RaisePropertyChanged("Index");
            }
        }
        int index = 0;

        /// <summary>
        /// Set to null whenever page 1 is requested, and recreated when the reply arrives.
        /// </summary>
        ObservableCollection<CommunicationsWebhook> courseCommunicationsWebhookList;

        public ObservableCollection<CommunicationsWebhook> CourseCommunicationsWebhookList
        {
            get { return courseCommunicationsWebhookList; }
            set
            {
                courseCommunicationsWebhookList = value;
                RaisePropertyChanged("CourseCommunicationsWebhookList");
            }
        }
        /// <summary>
        /// Only creates the commands. The list is loaded when ViewLoadedCommand runs OnViewLoaded.
        /// </summary>
        [ImportingConstructor]
        public ClubWebhookViewModel()
        {
            InitCommand();
        }
        private void InitCommand()
        {
            //Init Command Here...
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddClubWebhookCommand = new DelegateCommand(OnAddClubWebhook);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearCommand = new DelegateCommand(OnClear);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            ViewEditCommand = new DelegateCommand<CommunicationsWebhook>(OnViewEdit);
        }
        /// <summary>
        /// Clears the search and requests page 1 without a SearchTerm. The list is therefore
        /// cleared and then refilled from the first page.
        /// </summary>
        public void OnViewLoaded()
        {
            IsBusy = true;
            SearchText = string.Empty;
            var getCommunicationsWebhookRequest = new CommunicationsWebhookRequestBody();
            getCommunicationsWebhookRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            getCommunicationsWebhookRequest.Page = 1;
            currentPage = 1;
            getCommunicationsWebhookRequest.PageSize = pageSize;
            customerIsSearchMode = false;
            GetCommunicationsWebhookRequest(getCommunicationsWebhookRequest);
        }
        /// <summary>
        /// Requests the page held in currentPage as it stands and does not advance it. For example,
        /// OnSearch sets currentPage to 1 before calling here, so the list is emptied and refilled
        /// from page 1 of the results.
        /// </summary>
        public void GetNextPage()
        {
            try
            {
                IsBusy = true;
                // This clearing on page 1 is repeated in GetCommunicationsWebhookRequest, so the
                // view is emptied before the reply arrives.
                if (currentPage == 1)
                {
                    CustomerShouldScrollToTop = true;
                    CourseCommunicationsWebhookList = null;
                }

                // An empty or whitespace-only search leaves SearchTerm unset, so the server
                // receives an unfiltered page request.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    var getCommunicationsWebhookRequest = new CommunicationsWebhookRequestBody();
                    getCommunicationsWebhookRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    getCommunicationsWebhookRequest.PageSize = pageSize;
                    getCommunicationsWebhookRequest.Page = currentPage;
                    GetCommunicationsWebhookRequest(getCommunicationsWebhookRequest);
                }
                else
                {
                    var getCommunicationsWebhookRequest = new CommunicationsWebhookRequestBody();
                    getCommunicationsWebhookRequest.SearchTerm = SearchText;
                    getCommunicationsWebhookRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    getCommunicationsWebhookRequest.PageSize = pageSize;
                    getCommunicationsWebhookRequest.Page = currentPage;
                    GetCommunicationsWebhookRequest(getCommunicationsWebhookRequest);
                }
            }
            catch (Exception ex)
            {
                // If building or starting the request throws, the busy flag is cleared and the
                // error is shown in a message box.
                IsBusy = false;
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Shared request path for loading, paging, search and clear. Page 1 empties the list, and
        /// any other page appends to it. For example, if page 1 returns 100 rows and page 2 returns
        /// 40, the list holds 140 rows.
        /// </summary>
        private void GetCommunicationsWebhookRequest(CommunicationsWebhookRequestBody CommunicationsWebhookRequest)
        {
             if (CommunicationsWebhookRequest.Page == 1)
            {
                CustomerShouldScrollToTop = true;
                CourseCommunicationsWebhookList = null;
            }
            POSDataAccess.GetCommunicationsWebhookRequestObject(
             CommunicationsWebhookRequest, (xx) =>
             {
                 if (xx.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                 }
                 else if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     var response = JsonConvert.DeserializeObject<CommunicationsWebhookListResponse>(xx.Content);

                     // Only Status 1 with a non-null Record changes the list. Any other status, or
                     // a non-200 reply, just clears IsBusy.
                     if (response.Status == 1)
                     {
                         if (response.Record != null)
                         {
                             Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                             {
                                 // The list is created here when it is null, because a request for
                                 // page 1 set it to null before the call.
                                 if (CourseCommunicationsWebhookList == null)
                                 {
                                     CourseCommunicationsWebhookList = new ObservableCollection<CommunicationsWebhook>();
                                 }
                                 // Appends this page's rows to whatever earlier pages already
                                 // loaded.
                                 CourseCommunicationsWebhookList.AddRange(response.Record.ToList());
                                 // The page number comes from the server's reply, not from the
                                 // request, so later requests start from what the server reports.
                                 CurrentPage = response.Page;
                                 TotalPages = response.TotalPages;
                                 IsBusy = false;
                             }));
                         }
                         else
                         {
                             IsBusy = false;
                         }
                     }
                     else
                     {
                         IsBusy = false;
                     }
                 }
                 else
                 {
                     IsBusy = false;
                 }
             });
        }

        /// <summary>
        /// Requests currentPage minus 1 without a SearchTerm. For example, when currentPage is 2 it
        /// asks for page 1, which empties the list first.
        /// </summary>
        public void GetPreviousPage()
        {
            IsBusy = true;
            var getCommunicationsWebhookRequest = new CommunicationsWebhookRequestBody();
            getCommunicationsWebhookRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            getCommunicationsWebhookRequest.PageSize = pageSize;
            getCommunicationsWebhookRequest.Page = currentPage - 1;
            GetCommunicationsWebhookRequest(getCommunicationsWebhookRequest);
        }
        /// <summary>
        /// Opens the webhook dialog with no existing record. ShowDialog blocks until the window
        /// closes, and the list is reloaded only when the dialog returns false and its view model
        /// reports IsAllDataLoaded.
        /// </summary>
        private void OnAddClubWebhook()
        {
            try
            {
                POSApp.DialogWindows.Settings.AddClubWebhook vw = new POSApp.DialogWindows.Settings.AddClubWebhook(null, EventAggregator);
                vw.viewModel.ScreenTitle = "ADD WEBHOOK";
                if (vw.ShowDialog() == false)
                {
                    if (vw.viewModel.IsAllDataLoaded)
                    {
                        OnViewLoaded();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Resets paging to page 1 and TotalPages to 0 before GetNextPage. GetNextPage then empties
        /// the list and sends the search text if it is not blank.
        /// </summary>
        public void OnSearch()
        {
            try
            {
                customerIsSearchMode = true;
                if (customerIsSearchMode)
                {
                    currentPage = 1;
                    TotalPages = 0;
                }
                GetNextPage();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Returns to the unfiltered first page. Unlike OnViewLoaded, it sends SearchTerm as an
        /// explicit empty string.
        /// </summary>
        public void OnClear()
        {
            try
            {
                IsBusy = true;
                SearchText = string.Empty;
                var getCommunicationsWebhookRequest = new CommunicationsWebhookRequestBody();
                getCommunicationsWebhookRequest.SearchTerm = SearchText;
                getCommunicationsWebhookRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                getCommunicationsWebhookRequest.PageSize = pageSize;
                currentPage = 1;
                getCommunicationsWebhookRequest.Page = currentPage;
                customerIsSearchMode = false;
                GetCommunicationsWebhookRequest(getCommunicationsWebhookRequest);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Opens the same dialog preloaded with the selected webhook. The cast runs inside the try
        /// block, so a parameter of another type ends in the error message box instead of an
        /// unhandled exception.
        /// </summary>
        public void OnViewEdit(object obj)
        {
            try
            {
                POSApp.DialogWindows.Settings.AddClubWebhook vw = new POSApp.DialogWindows.Settings.AddClubWebhook((CommunicationsWebhook)obj, EventAggregator);
                vw.viewModel.ScreenTitle = "Edit Club Webhook";
                if (vw.ShowDialog() == false)
                {
                    if (vw.viewModel.IsAllDataLoaded)
                    {
                        OnViewLoaded();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Asks for confirmation, with No as the default button. The cast on obj sits outside any
        /// try block. On success OnViewLoaded runs, which also clears any active search.
        /// </summary>
        public void OnDelete(object obj)
        {
            if (MessageBox.Show("Do you want to delete Club Webhook ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {

                POSDataAccess.DeleteCommunicationsWebhookRecord(
                  ((CommunicationsWebhook)obj).Id, (xx) =>
                  {
                      if (xx.StatusCode == HttpStatusCode.Unauthorized)
                      {
                          LogoutonUnAuthorizedAccess();
                      }
                      else if (xx.StatusCode == HttpStatusCode.OK)
                      {
                          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                          {
                              // The reply is parsed inside the dispatcher action, so the reload or
                              // the message box runs on the UI thread.
                              var response = JsonConvert.DeserializeObject<CommunicationsWebhookResponse>(xx.Content);
                              if (response.Status == 1)
                              {
                                  OnViewLoaded();
                              }
                              else
                              {
                                  // A non-success Status shows the server's own Message and leaves
                                  // the list unchanged.
                                  MessageBox.Show(response.Message);
                              }
                          }));
                      }
                  }
                  );
            }
        }
    }
}
