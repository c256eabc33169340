/*
 * Lets the user pick course members from a paged, searchable list and post one ledger adjustment
 * (amount, description, credit or debit, chart of account, vendor) for all of them in a single
 * request. The constructor starts the chart-of-account and vendor fetches and wires the commands,
 * and ViewLoadedCommand requests page 1 and the class types. GetMemberRequest and GetNextPage
 * append each returned page to CourseCustomerList, drop repeated IDs and re-mark rows whose IDs
 * are in SelectedCourseCustomerList. The selection is kept apart from the loaded rows so that
 * picks survive reloads and searches, and OnChecked and OnUnchecked keep it and
 * SelectedMemberCount in step. ApplyMultipleMembershipLedgerAdjustment turns the selection into
 * membership IDs, posts the JSON and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;

using RestSharp;

namespace POSApp.ViewModels.Members
{

    /// <summary>
    /// Exported under its concrete type for composition. The window passed to the constructor is
    /// the one closed after the adjustment request returns, unless the server reports status 0.
    /// </summary>
    [Export(typeof(MultipleMembersLedgerAdjustmentViewModel))]
    public class MultipleMembersLedgerAdjustmentViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Backing fields for the adjustment form. Credit and debit are separate flags that are
        /// both sent in the request, and neither setter clears the other.
        /// </summary>
        bool isCreditChecked;
        bool isDebitChecked = false;
        bool isConsiderAmountEnabled;
        bool isConsiderChecked;
        bool isClosePopup = false;
        decimal amount;
        string description;
        /// <summary>
        /// Setting credit to true enables the consider option. Setting it back to false leaves that
        /// option enabled.
        /// </summary>
        public bool IsCreditChecked
        {
            get { return isCreditChecked; }
            set
            {
                if (value)
                    IsConsiderAmountEnabled = true;
                isCreditChecked = value;
                RaisePropertyChanged("IsCreditChecked");
            }
        }
        public bool IsDebitChecked
        {
            get { return isDebitChecked; }
            set
            {
                // Choosing debit disables the consider option and unchecks it, so
                // HideReceiptNumber goes out as false unless credit is chosen again and the box is
                // re-checked.
                if (value)
                {
                    IsConsiderAmountEnabled = false;
                    IsConsiderChecked = false;
                }

                isDebitChecked = value;
                RaisePropertyChanged("IsDebitChecked");
            }
        }
        bool isBusy;
        ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList;
        ObservableCollection<CustomQBVendors> qBVendorList;
        private Membership selectedMember;
        private LedgerAdjustmentWindow ledgerAdjustmentWindow;
        private ObservableCollection<CourseCustomer> courseCustomerList;
        private ObservableCollection<CourseCustomer> selectedCourseCustomerList;
        private System.Windows.Window multipleMembersLedgerAdjustmentWindow;
        private bool customerIsSearchMode;
        private bool customerShouldScrollToTop = false;
        private bool selectedCustomerShouldScrollToTop = false;
        /// <summary>
        /// Read by the view to enable the consider checkbox. Only the credit and debit setters
        /// change it.
        /// </summary>
        public bool IsConsiderAmountEnabled
        {
            get { return isConsiderAmountEnabled; }
            set
            {
                isConsiderAmountEnabled = value;
                RaisePropertyChanged("IsConsiderAmountEnabled");
            }
        }
        /// <summary>
        /// Sent to the server as HideReceiptNumber.
        /// </summary>
        public bool IsConsiderChecked
        {
            get { return isConsiderChecked; }
            set
            {
                isConsiderChecked = value;
                RaisePropertyChanged("IsConsiderChecked");
            }
        }
        public bool IsClosePopup
        {
            get { return isClosePopup; }
            set
            {
                isClosePopup = value;
                RaisePropertyChanged("IsClosePopup");
            }
        }
        /// <summary>
        /// Posted exactly as entered. This class does no range check, so zero or negative values
        /// are sent unchanged.
        /// </summary>
        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }
        /// <summary>
        /// Set true when a fetch or the post starts and cleared by the callback paths that
        /// complete. Several requests can run at once, so whichever finishes first clears it.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        public ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get { return chartOfAccountsList; }
            set { chartOfAccountsList = value; RaisePropertyChanged("ChartOfAccountsList"); }
        }
        /// <summary>
        /// Held in the base class's property store. It is mandatory when the
        /// RequireChartofAccountforMembership setting is on, and when it is null the request sends
        /// ChartOfAccountId 0.
        /// </summary>
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount
        {
            get { return GetPropertyValue<CustomPaymentTypeChartOfAccounts>("SelectedChartOfAccount"); }
            set { SetPropertyValue(value, "SelectedChartOfAccount"); }
        }
        public ObservableCollection<CustomQBVendors> QBVendorsList
        {
            get { return qBVendorList; }
            set { qBVendorList = value; RaisePropertyChanged("QBVendorsList"); }
        }
        /// <summary>
        /// Optional. When nothing is picked the request carries a null QBVendorId.
        /// </summary>
        public CustomQBVendors SelectedQBVendor
        {
            get { return GetPropertyValue<CustomQBVendors>("SelectedQBVendor"); }
            set { SetPropertyValue(value, "SelectedQBVendor"); }
        }
        public Membership SelectedMember
        {
            get { return selectedMember; }
            set { selectedMember = value; RaisePropertyChanged("SelectedMember"); }
        }
        /// <summary>
        /// Rows loaded so far across pages. Page-1 requests set it to null, and the next callback
        /// creates it again, so later pages append to the same collection.
        /// </summary>
        public ObservableCollection<CourseCustomer> CourseCustomerList
        {
            get { return courseCustomerList; }
            set
            {
                courseCustomerList = value;
                RaisePropertyChanged("CourseCustomerList");
            }
        }
        /// <summary>
        /// Members the user has picked, created lazily by the first check or uncheck. It is
        /// independent of which rows are loaded, and it is the only source for MembersId.
        /// </summary>
        public ObservableCollection<CourseCustomer> SelectedCourseCustomerList
        {
            get { return selectedCourseCustomerList; }
            set
            {
                selectedCourseCustomerList = value;
                RaisePropertyChanged("SelectedCourseCustomerList");
            }
        }
        /// <summary>
        /// Rebuilt on each apply from every selected member's CourseMembership.ID, then serialized
        /// into the request body.
        /// </summary>
        public List<long?> MembersId { get; set; }
        public ICommand MultipleMembershipLedgerAdjustmentCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CheckedCommand { get; set; }
        public ICommand UncheckedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand SelectAllCommand { get; set; }
        public ICommand ClearSelectionCommand { get; set; }

        /// <summary>
        /// Set true for each page-1 request so the view jumps to the top of the refreshed list.
        /// This class never sets it back to false.
        /// </summary>
        public bool CustomerShouldScrollToTop
        {
            get { return customerShouldScrollToTop; }
            set
            {
                customerShouldScrollToTop = value;
                RaisePropertyChanged("CustomerShouldScrollToTop");
            }
        }

        public bool SelectedCustomerShouldScrollToTop
        {
            get { return selectedCustomerShouldScrollToTop; }
            set
            {
                selectedCustomerShouldScrollToTop = value;
                RaisePropertyChanged("SelectedCustomerShouldScrollToTop");
            }
        }
        private int index;
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                RaisePropertyChanged("Index");
            }
        }
        /// <summary>
        /// Total page count reported by the server. OnSearch resets it to 0 before a new search.
        /// </summary>
        private int? customerTotalPages = 0;
        public int? CustomerTotalPages
        {
            get { return customerTotalPages; }
            set
            {
                customerTotalPages = value;
                RaisePropertyChanged("CustomerTotalPages");
            }
        }
        /// <summary>
        /// Page number the server says it returned. This differs from currentPage, which is the
        /// page to request next.
        /// </summary>
        private int customerCurrentPage;
        public int CustomerCurrentPage
        {
            get
            {
                return customerCurrentPage;
            }
            set
            {
                customerCurrentPage = value;
                RaisePropertyChanged("CustomerCurrentPage");
            }
        }

        /// <summary>
        /// Page number for the next request. OnViewLoaded, OnClear and OnSearch set it to 1, and
        /// the window's scroll handlers advance it before calling GetNextPage.
        /// </summary>
        public int currentPage = 1;
        /// <summary>
        /// Rows requested per call. The same value is used for the first and all later pages.
        /// </summary>
        public int pageSize = 100;

        /// <summary>
        /// Copied once from RestConfig in the constructor and sent with every member-list fetch.
        /// The apply request reads RestConfig directly instead.
        /// </summary>
        string aPIUserTokenValue = "";
        public string APIUserTokenValue
        {
            get { return aPIUserTokenValue; }
            set
            {
                aPIUserTokenValue = value;
                RaisePropertyChanged("APIUserTokenValue");
            }
        }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Filled by ClassTypeNames with an "All" entry at index 0, followed by the server's
        /// settings in the order returned.
        /// </summary>
        public ObservableCollection<ClassType> ClassTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClassType>>("ClassTypes"); }

            set
            {
                SetPropertyValue(value, "ClassTypes");
            }
        }
        /// <summary>
        /// When not null, GetNextPage sends its ID as the class filter. The "All" entry has no ID
        /// set, so it sends that type's default.
        /// </summary>
        public ClassType SelectedClassType
        {
            get
            {
                return selectedClassType;
            }
            set
            {
                selectedClassType = value;
                RaisePropertyChanged("SelectedClassType");
            }
        }
        /// <summary>
        /// Reset in OnClear. The request models take their class filter from SelectedClassType, not
        /// from this property.
        /// </summary>
        public long? classTypeID { get; set; }
        /// <summary>
        /// Shows "N Members Selected", or an empty string when the selection is empty.
        /// </summary>
        string selectedMemberCount = "";
        public string SelectedMemberCount
        {
            get { return selectedMemberCount; }
            set
            {
                selectedMemberCount = value;
                RaisePropertyChanged("SelectedMemberCount");
            }
        }
        private ClassType selectedClassType;
        string searchText = "";
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }
        string selectionMode = "";
        public string SelectionMode
        {
            get { return selectionMode; }
            set
            {
                selectionMode = value;
                RaisePropertyChanged("SelectionMode");
            }
        }

        /// <summary>
        /// Both list loads are asynchronous, so ChartOfAccountsList and QBVendorsList stay null
        /// until their responses arrive on the dispatcher. ApplicationData must already hold a
        /// selected course with a club.
        /// </summary>
        public MultipleMembersLedgerAdjustmentViewModel(System.Windows.Window multipleMembersLedgerAdjustmentWindow)
        {
            LoadChartOfAccounts();

            // The apply handler is async void, so executing the command returns before the post
            // completes.
            MultipleMembershipLedgerAdjustmentCommand = new DelegateCommand(new Action(ApplyMultipleMembershipLedgerAdjustment));
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            CheckedCommand = new DelegateCommand<object>((prm) => OnChecked(prm));
            UncheckedCommand = new DelegateCommand<object>((prm) => OnUnchecked(prm));
            this.multipleMembersLedgerAdjustmentWindow = multipleMembersLedgerAdjustmentWindow;
            LoadQBVendors();
            // Captured here once, so a later change to RestConfig's token does not reach the list
            // fetches.
            APIUserTokenValue = RestConfig.APIUserTokenValue;

            SearchCommand = new DelegateCommand(OnSearch);
            ClearCommand = new DelegateCommand(OnClear);
            SelectAllCommand = new DelegateCommand(OnSelectAll);
            ClearSelectionCommand = new DelegateCommand(OnClearSelection);
        }

        /// <summary>
        /// Requests class type settings for the selected course and rebuilds ClassTypes on the
        /// dispatcher when the HTTP status is OK and the body status is 1. Any other body status
        /// just clears IsBusy.
        /// </summary>
        private void ClassTypeNames()
        {
            IsBusy = true;
            long courseid = ApplicationData.Instance.SelectedCourse.ID;
            bool Fromlink = false;

            POSDataAccess.GetClassTypeSettings(courseid, Fromlink, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                    if (response.Status == 1)
                    {

                        // A collection bound to the view has to be replaced on the UI thread.
                        // Awaiting the dispatcher operation waits until that work has run.
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ClassTypes = new ObservableCollection<ClassType>();
                            // This is the entry OnClear picks through FirstOrDefault to return the
                            // filter to "All".
                            ClassTypes.Insert(0, new ClassType() { ClassTypeName = "All" });
                            foreach (var classtypename in response.Record.Settings)
                            {
                                ClassTypes.Add(classtypename);
                            }

                            IsBusy = false;

                        }));
                    }
                    else
                    {
                        IsBusy = false;
                    }
                }
            });
        }

        /// <summary>
        /// Resets search mode and text, then requests page 1 for the course with no filter, and
        /// then the class types. The two requests run at the same time and each sets IsBusy.
        /// </summary>
        public void OnViewLoaded()
        {
            customerIsSearchMode = false;
            SearchText = string.Empty;
            CourseCustomerRequestModel CourseCustomerListRequestModel = new CourseCustomerRequestModel();

            CourseCustomerListRequestModel.Page = 1;
            // Keeps currentPage in step with the page requested, so the scroll handlers advance
            // from 1.
            currentPage = 1;
            CourseCustomerListRequestModel.PageSize = pageSize;
            CourseCustomerListRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            GetMemberRequest(CourseCustomerListRequestModel);
            ClassTypeNames();
        }
        /// <summary>
        /// prm must be a CourseCustomer, or the cast throws. The ID check stops a member being
        /// counted twice when the same member is checked again or arrives as a new object in a
        /// later page. For example, three distinct IDs checked give "3 Members Selected".
        /// </summary>
        void OnChecked(object prm)
        {
            CourseCustomer selectedCustomer = (CourseCustomer)prm;
            selectedCustomer.IsSelected = true;

            if (SelectedCourseCustomerList == null)
            {
                SelectedCourseCustomerList = new ObservableCollection<CourseCustomer>();
            }

            if (!SelectedCourseCustomerList.Any(x => x.ID == selectedCustomer.ID))
            {
                SelectedCourseCustomerList.Add(selectedCustomer);
            }

            if (SelectedCourseCustomerList.Count > 0)
            {
                SelectedMemberCount = SelectedCourseCustomerList.Count.ToString() + " Members Selected";
            }
            else
            {
                SelectedMemberCount = "";
            }
        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification. Nothing runs once the imports are set.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Clears the search text and class filter and reloads page 1 unfiltered. Selected members
        /// are kept, so picks made before clearing are still posted.
        /// </summary>
        public void OnClear()
        {
            try
            {
                IsBusy = true;
                SearchText = string.Empty;

                classTypeID = null;
                if (ClassTypes != null && ClassTypes.Count > 0)
                {
                    // Picks the "All" entry when class types have loaded, and null otherwise.
                    SelectedClassType = ClassTypes.FirstOrDefault();
                }
                else
                {
                    SelectedClassType = null;
                }

                // The request carries only course, page and size, so GetMemberRequest returns the
                // unfiltered list.
                CourseCustomerRequestModel CourseCustomerListRequestModel = new CourseCustomerRequestModel();
                CourseCustomerListRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
                CourseCustomerListRequestModel.Page = 1;
                currentPage = 1;
                CourseCustomerListRequestModel.PageSize = pageSize;
                customerIsSearchMode = false;
                GetMemberRequest(CourseCustomerListRequestModel);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Removes by ID, not by reference, because after a reload the visible row and the stored
        /// selection entry can be different objects for the same member. Afterwards the loaded row
        /// with that ID is unticked, so the checkbox follows even when prm is the stored instance.
        /// </summary>
        void OnUnchecked(object prm)
        {
            CourseCustomer selectedCustomer = (CourseCustomer)prm;
            selectedCustomer.IsSelected = false;

            if (SelectedCourseCustomerList == null)
            {
                SelectedCourseCustomerList = new ObservableCollection<CourseCustomer>();
            }

            var SelectedCustomer = SelectedCourseCustomerList.FirstOrDefault(x => x.ID == selectedCustomer.ID);
            // When no entry has that ID, SelectedCustomer is null and Remove returns false without
            // changing the collection.
            SelectedCourseCustomerList.Remove(SelectedCustomer);
            if (SelectedCustomer != null)
            {
                // OnClearSelection passes the stored instances, so this lookup is what clears the
                // tick on the row actually displayed.
                var CurrentSelectedCustomer = this.CourseCustomerList.FirstOrDefault(x => x.ID == SelectedCustomer.ID);
                if (CurrentSelectedCustomer != null)
                {
                    CurrentSelectedCustomer.IsSelected = false;
                }
            }
            // Recomputes the label after the removal. For example, removing one of three members
            // gives "2 Members Selected", and removing the last one gives an empty string.
            if (SelectedCourseCustomerList.Count > 0)
            {
                SelectedMemberCount = SelectedCourseCustomerList.Count.ToString() + " Members Selected";
            }
            else
            {
                SelectedMemberCount = "";
            }
        }

        /// <summary>
        /// Fetches the club's chart of accounts. The callback hands parsing and the list update to
        /// the dispatcher.
        /// </summary>
        void LoadChartOfAccounts()
        {
            try
            {
                POSDataAccess.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
                 {
                     await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                     {
                         // A null body is turned into an empty string, which deserializes to null,
                         // so the early return ends the callback with no alert.
                         CustomPaymentTypeChartOfAccountsBody customPaymentTypeChartOfAccountsBody = JsonConvert.DeserializeObject<CustomPaymentTypeChartOfAccountsBody>(x.Content ?? string.Empty);
                         if (customPaymentTypeChartOfAccountsBody == null)
                             return;
                         if (customPaymentTypeChartOfAccountsBody.Status == 1)
                         {
                             if (customPaymentTypeChartOfAccountsBody.Record.ChartOfAccounts != null)
                             {
                                 // Copies the server list into a new collection. A null list
                                 // becomes an empty collection, so the binding never sees a
                                 // missing list after a successful status.
                                 ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>(customPaymentTypeChartOfAccountsBody.Record.ChartOfAccounts);
                             }
                             else
                             {
                                 ChartOfAccountsList = new ObservableCollection<CustomPaymentTypeChartOfAccounts>();
                             }
                         }
                         else
                         {
                             // A status other than 1 shows the server's message and leaves the
                             // previous list in place.
                             AlertManager.ShowAlert(customPaymentTypeChartOfAccountsBody.Message, null, 2000);
                         }
                     }));
                 });
            }
            catch (Exception ex)
            {

                // Catches only failures raised while starting the request. Errors inside the
                // callback happen later and do not reach this handler.
                AlertManager.ShowAlert(ex.Message, null, 2000);
            }
        }
        /// <summary>
        /// Same flow as LoadChartOfAccounts, but for the club's vendor list. Start-up failures here
        /// appear in a WinForms message box instead of an alert.
        /// </summary>
        void LoadQBVendors()
        {
            try
            {
                POSDataAccess.GetQBVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        CustomQBVendorsBody customQBVendorsBody = JsonConvert.DeserializeObject<CustomQBVendorsBody>(x.Content ?? string.Empty);
                        if (customQBVendorsBody == null)
                            return;
                        if (customQBVendorsBody.Status == 1)
                        {
                            if (customQBVendorsBody.Record.QBVendorList != null)
                            {
                                QBVendorsList = new ObservableCollection<CustomQBVendors>(customQBVendorsBody.Record.QBVendorList);
                            }
                            else
                            {
                                QBVendorsList = new ObservableCollection<CustomQBVendors>();
                            }
                        }
                        else
                        {
                            AlertManager.ShowAlert(customQBVendorsBody.Message, null, 2000);
                        }
                    }));
                });
            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(ex.Message, "Fairwaytrak QB Sync App", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Runs in this order: read settings, check the chart-of-account rule, collect member IDs,
        /// build the body, post, read the response, close the window. Any early return clears
        /// IsBusy and leaves the window open. For example, two selected members with membership IDs
        /// 10 and 12 give MembersId [10, 12].
        /// </summary>
        public async void ApplyMultipleMembershipLedgerAdjustment()
        {
            IsBusy = true;
            long? userID = 0;
            var AppSettings = ApplicationData.Instance.Settings;
            // Convert.ToBoolean turns a null setting into false, so a missing setting turns the
            // rule off.
            bool AccociateEmpWithOrder = Convert.ToBoolean(AppSettings.AssociateEmpToOrders);
            bool RequireChartOfAccountforMembership = Convert.ToBoolean(AppSettings.RequireChartofAccountforMembership);

            if (AccociateEmpWithOrder)
            {
                // userID stays 0 unless employees are tied to orders, in which case it holds the
                // current user's ID as an Int32.
                userID = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id);
            }

            // This check runs before the member check, so a missing chart of account is reported
            // even when no member is selected.
            if (RequireChartOfAccountforMembership)
            {
                if (SelectedChartOfAccount == null)
                {
                    System.Windows.MessageBox.Show("Please Select Chart Of Account Before Finalizing");
                    IsBusy = false;
                    return;
                }
            }
            var SeletedMembers = this.SelectedCourseCustomerList;
            if (SeletedMembers != null)
            {
                if (SeletedMembers.Count > 0)
                {
                    // A new list on every call keeps IDs from an earlier attempt out of this
                    // request.
                    MembersId = new List<long?>();
                    foreach (var item in SeletedMembers)
                    {
                        MembersId.Add(item.CourseMembership.ID);
                    }
                }
                else
                {
                    IsBusy = false;
                    AlertManager.ShowAlert("No member selected!", null, 2000);
                    return;
                }
            }
            else
            {
                IsBusy = false;
                AlertManager.ShowAlert("No member selected!", null, 2000);
                return;
            }

            // Json.NET uses these member names as the JSON keys, so renaming a member here changes
            // what the server receives. Source is always "UserSelection".
            var adjustment = new
            {
                Amount,
                Description,
                IsCreditChecked,
                IsDebitChecked,
                ChartOfAccountId = SelectedChartOfAccount != null ? SelectedChartOfAccount.Id : 0,
                QBVendorId = SelectedQBVendor?.Id,
                NodeId = ApplicationData.Instance.TerminalId,
                HideReceiptNumber = IsConsiderChecked,
                UserID = userID,
                Source = "UserSelection",
                MembersId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
            };

            long courseId = ApplicationData.Instance.SelectedCourse.ID;
            // A new client is made for each post against RestConfig.EndPoint. The API key and user
            // token go in headers and the JSON goes in the body.
            var restClient = new RestClient(RestConfig.EndPoint);

            var request = new RestRequest(RestConfig.MultipleMembershipLedgerAdjustment, Method.POST);
            var json = JsonConvert.SerializeObject(adjustment);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The command is invoked from the UI thread, so the code after this await resumes
            // there, and the message boxes and Close can touch the window.
            var response = await restClient.ExecuteTaskAsync(request, cancellationTokenSource.Token);

            // If the content does not deserialize to an object, the window still closes below.
            ObjectResponseBody responseBody = null;
            try
            {
                // Content that is not JSON, or is null, throws here. The error is shown and
                // responseBody stays null.
                responseBody = JsonConvert.DeserializeObject<ObjectResponseBody>(response.Content);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
            if (responseBody != null)
            {
                try
                {
                    // Status 0 returns early and keeps the window open with the selection intact,
                    // so the user can try again. Any other status shows the server's message and
                    // then falls through to close the window.
                    if (responseBody.Status == 0)
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        AlertManager.ShowAlert(responseBody.Message, null, 2000);
                    }
                }
                catch (Exception ex)
                {

                    System.Windows.MessageBox.Show(ex.ToString());
                }
            }
            IsBusy = false;
            multipleMembersLedgerAdjustmentWindow.Close();
        }

        /// <summary>
        /// Requests the page held in currentPage, which callers set first. Page 1 empties the list
        /// and scrolls to the top. With no search text and no class type, the request goes through
        /// GetMemberRequest with no filter; otherwise it carries both filters. For example, search
        /// text "smi" with currentPage 3 sends Page 3 and SearchText "smi".
        /// </summary>
        public void GetNextPage()
        {
            try
            {
                IsBusy = true;
                if (currentPage == 1)
                {
                    CustomerShouldScrollToTop = true;


                    this.CourseCustomerList = null;

                }
                if (string.IsNullOrEmpty(SearchText) || SearchText == "")
                {
                    if (SelectedClassType == null)
                    {
                        CourseCustomerRequestModel CourseCustomerListRequestModel = new CourseCustomerRequestModel();
                        CourseCustomerListRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
                        CourseCustomerListRequestModel.PageSize = pageSize;
                        CourseCustomerListRequestModel.Page = currentPage;
                        GetMemberRequest(CourseCustomerListRequestModel);
                        return;
                    }
                }
                // Once class types have loaded, SelectedClassType is usually the non-null "All"
                // entry, so this filtered path is taken even when the search box is empty.
                CourseCustomerRequestModel CourseCustomerRequestModel = new CourseCustomerRequestModel();
                if (SelectedClassType != null)
                {
                    CourseCustomerRequestModel.classTypeID = SelectedClassType.ID;

                }
                CourseCustomerRequestModel.SearchText = SearchText;
                CourseCustomerRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
                CourseCustomerRequestModel.PageSize = pageSize;
                CourseCustomerRequestModel.Page = currentPage;

                // The callback's thread is not specified here, so only parsing happens in it.
                // Every change to the bound lists goes through the dispatcher.
                POSDataAccess.GetMemberListForMultipleMemberAdjustment(CourseCustomerRequestModel, APIUserTokenValue, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // An unauthorized reply logs the user out and returns without clearing
                        // IsBusy.
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CustomerListResponseBody>(xx.Content);

                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (this.CourseCustomerList == null)
                                    {
                                        this.CourseCustomerList = new ObservableCollection<CourseCustomer>();
                                    }
                                    // Overlapping pages are merged by ID, keeping the first object
                                    // seen. For example, loaded IDs [1,2,3] plus a returned page
                                    // [3,4] give [1,2,3,3,4], which becomes [1,2,3,4].
                                    this.CourseCustomerList.AddRange(response.Record.ToList());
                                    // This is the same collection, not a copy, so the distinct
                                    // list must be fully built before Clear empties it.
                                    var tempCourseCustomerList = this.CourseCustomerList;
                                    var distinctIds = this.CourseCustomerList.Select(z => z.ID).Distinct();
                                    ObservableCollection<CourseCustomer> DistinctCourseCustomerList = new ObservableCollection<CourseCustomer>();
                                    foreach (var id in distinctIds)
                                    {
                                        DistinctCourseCustomerList.Add(tempCourseCustomerList.Where(c => c.ID == id).FirstOrDefault());
                                    }

                                    this.CourseCustomerList.Clear();
                                    this.CourseCustomerList.AddRange(DistinctCourseCustomerList);

                                    // Objects from the server arrive unselected, so rows whose IDs
                                    // are in the selection are ticked again here.
                                    if (SelectedCourseCustomerList != null)
                                    {
                                        foreach (var member in SelectedCourseCustomerList)
                                        {
                                            if (this.CourseCustomerList.Any(x => x.ID == member.ID))
                                            {
                                                this.CourseCustomerList.Where(x => x.ID == member.ID).FirstOrDefault().IsSelected = true;
                                            }
                                        }
                                    }

                                    // Page data comes from the server's reply, not from
                                    // currentPage.
                                    CustomerCurrentPage = response.Page;
                                    CustomerTotalPages = response.TotalPages;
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
            catch (Exception ex)
            {

                IsBusy = false;
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Sends the given model without adding search or class filters, and merges the result the
        /// same way GetNextPage does. A page-1 request clears the loaded rows first, but the
        /// selection is untouched.
        /// </summary>
        void GetMemberRequest(CourseCustomerRequestModel courseCustomerRequestModel)
        {
            IsBusy = true;
            if (courseCustomerRequestModel.Page == 1)
            {
                CustomerShouldScrollToTop = true;

                this.CourseCustomerList = null;

            }

            POSDataAccess.GetMemberListForMultipleMemberAdjustment(courseCustomerRequestModel, APIUserTokenValue, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();

                    return;
                }

                // Any status other than OK, except Unauthorized, only clears IsBusy and keeps the
                // rows already loaded.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CustomerListResponseBody>(xx.Content);

                    if (response.Status == 1)
                    {
                        if (response.Record != null)
                        {
                            // The list is rebuilt on the dispatcher because the view is bound to
                            // CourseCustomerList and its items.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                if (this.CourseCustomerList == null)
                                {
                                    this.CourseCustomerList = new ObservableCollection<CourseCustomer>();
                                }
                                this.CourseCustomerList.AddRange(response.Record.ToList());
                                var tempCourseCustomerList = this.CourseCustomerList;
                                var distinctIds = this.CourseCustomerList.Select(z => z.ID).Distinct();
                                ObservableCollection<CourseCustomer> DistinctCourseCustomerList = new ObservableCollection<CourseCustomer>();
                                foreach (var id in distinctIds)
                                {
                                    DistinctCourseCustomerList.Add(tempCourseCustomerList.Where(c => c.ID == id).FirstOrDefault());
                                }

                                this.CourseCustomerList.Clear();
                                this.CourseCustomerList.AddRange(DistinctCourseCustomerList);

                                // Restores ticks for selected members that appear again, whichever
                                // page they come back on.
                                if (SelectedCourseCustomerList != null)
                                {
                                    foreach (var member in SelectedCourseCustomerList)
                                    {
                                        if (this.CourseCustomerList.Any(x => x.ID == member.ID))
                                        {
                                            this.CourseCustomerList.Where(x => x.ID == member.ID).FirstOrDefault().IsSelected = true;
                                        }
                                    }
                                }

                                CustomerCurrentPage = response.Page;
                                CustomerTotalPages = response.TotalPages;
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
        /// Requests currentPage - 1 with no search or class filter and leaves currentPage as it is.
        /// For example, with currentPage at 3 it asks for page 2, and the result is merged into the
        /// loaded rows like any other page.
        /// </summary>
        public void GetPreviousPage()
        {
            IsBusy = true;
            CourseCustomerRequestModel CourseCustomerListRequestModel = new CourseCustomerRequestModel();
            CourseCustomerListRequestModel.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            CourseCustomerListRequestModel.PageSize = pageSize;
            CourseCustomerListRequestModel.Page = currentPage - 1;
            GetMemberRequest(CourseCustomerListRequestModel);
        }

        /// <summary>
        /// Starts a new search from page 1 with total pages reset to 0. GetNextPage then sends the
        /// current SearchText and class filter.
        /// </summary>
        public void OnSearch()
        {
            try
            {
                customerIsSearchMode = true;
                if (customerIsSearchMode == true)
                {
                    currentPage = 1;
                    CustomerTotalPages = 0;
                }
                GetNextPage();
            }
            catch (Exception ex)
            {

                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Acts only on rows already loaded, not on members the server has not returned yet. Each
        /// row goes through OnChecked, so the ID check and the count label still apply. For
        /// example, 100 loaded rows with 30 already ticked select 70 and report "70 members
        /// selected!".
        /// </summary>
        public void OnSelectAll()
        {
            try
            {
                if (this.CourseCustomerList == null || this.CourseCustomerList.Count == 0)
                {
                    AlertManager.ShowAlert("No members to select!", null, 2000);
                    return;
                }

                // The snapshot fixes which rows are checked in this call, so the count in the
                // alert matches the rows OnChecked handled.
                var membersToSelect = this.CourseCustomerList.Where(x => !x.IsSelected).ToList();
                
                if (membersToSelect.Count == 0)
                {
                    AlertManager.ShowAlert("All loaded members are already selected!", null, 2000);
                    return;
                }

                foreach (var member in membersToSelect)
                {
                    OnChecked(member);
                }

                AlertManager.ShowAlert($"{membersToSelect.Count} members selected!", null, 2000);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Unticks every selected member through OnUnchecked, which also clears the matching
        /// visible row and the count label. Loaded rows and the current page are left as they are.
        /// </summary>
        public void OnClearSelection()
        {
            try
            {
                if (SelectedCourseCustomerList == null || SelectedCourseCustomerList.Count == 0)
                {
                    AlertManager.ShowAlert("No members selected to clear!", null, 2000);
                    return;
                }

                // OnUnchecked removes entries from SelectedCourseCustomerList, so looping over it
                // directly would throw a collection-modified error. The copy and its count are
                // taken before any removal.
                var membersToUnselect = SelectedCourseCustomerList.ToList();
                int clearedCount = membersToUnselect.Count;
                
                // Clear all selections
                foreach (var member in membersToUnselect)
                {
                    OnUnchecked(member);
                }

                AlertManager.ShowAlert($"{clearedCount} members cleared from selection!", null, 2000);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
