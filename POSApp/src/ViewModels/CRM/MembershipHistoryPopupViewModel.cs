/*
 * Backs a popup that shows one customer's membership history across several tabs, and loads each
 * tab's data from POSDataAccess only when it is needed. The constructor requests the customer's
 * memberships, and the response fills Memberships and selects the first one. Selecting a
 * membership clears the loaded-tab record, empties every tab's collections and then loads the tab
 * currently shown. Changing SelectedTab or SelectedTabIndex loads that tab through EnsureTabLoaded
 * at most once per selected membership. Each loader sends a request with a callback, handles
 * Unauthorized through LogoutonUnAuthorizedAccess, and moves results onto the WPF dispatcher
 * before setting bound properties.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;
using static POSApp.Data.DataModels.MembershipRecurringBilling;
using RestSharp;
using ZXing;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using POSApp.Data.DataModels.EventManager;
using POSApp.Views.Members;
using ZXing.Common;
using ZXing.Datamatrix;
using POSApp.Views.CRM;
using System.Reflection;
using WebSocket4Net.Command;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Bindable properties raise PropertyChanged through RaisePropertyChanged from ViewModelBase.
    /// Most setters raise it even for an unchanged value. SelectedTab and SelectedMembership return
    /// early on an equal value, because their setters start network loads.
    /// </summary>
    public class MembershipHistoryPopupViewModel : ViewModelBase
    {
        #region [ Private Variables ] 

        /// <summary>
        /// Shown while the membership list, the billing tab or the submember tab is loading; the
        /// paged tabs use IsBusy instead.
        /// </summary>
        private Visibility spinnerVisibility = Visibility.Collapsed;
        public Visibility SpinnerVisibility
        {
            get => spinnerVisibility;
            set { spinnerVisibility = value; RaisePropertyChanged(nameof(SpinnerVisibility)); }
        }

        /// <summary>
        /// Kept in step with ErrorMessage by SetErrorMessage, so a null or blank message collapses
        /// the error area.
        /// </summary>
        private Visibility errorMessageVisibility = Visibility.Collapsed;
        public Visibility ErrorMessageVisibility
        {
            get => errorMessageVisibility;
            set { errorMessageVisibility = value; RaisePropertyChanged(nameof(ErrorMessageVisibility)); }
        }

        /// <summary>
        /// Read only by the minimum-spend request; the membership list request uses the constructor
        /// argument directly.
        /// </summary>
        private readonly long CustomerId;
        /// <summary>
        /// Set true when a paged tab (payment history, usage, ledger, invoices) starts a request,
        /// and set false from its response handler.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// Bound to the close button; OnClose forwards to CloseAction.
        /// </summary>
        public ICommand OnCloseCommand { get; }
        public ICommand EditAdvanceBillingItemCommand { get; }
        /// <summary>
        /// Assigned by whoever hosts the popup; when it is null, closing does nothing.
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// Get-only and created once in the constructor, so it is refilled in place with Clear and
        /// Add and the binding keeps the same instance; most other tab collections are replaced
        /// through their setters instead.
        /// </summary>
        public ObservableCollection<RecurringBillingResponse> RepeatBillingItems { get; }
        public ObservableCollection<MembershipHistoryItem> Memberships { get; }
        public bool IsBusy
        {
            get => isBusy;
            set { isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }


        private string errorMessage;

        /// <summary>
        /// Tabs whose load has already been started for the current SelectedMembership. A tab is
        /// added when its request is sent, not when the response arrives, so switching back to a
        /// tab does not resend the request until the membership changes and the set is cleared.
        /// </summary>
        private readonly HashSet<MembershipHistoryTab> loadedTabs = new HashSet<MembershipHistoryTab>();

        public string ErrorMessage
        {
            get => errorMessage;
            set { errorMessage = value; RaisePropertyChanged(nameof(ErrorMessage)); }
        }

        private MembershipHistoryTab selectedTab;
        /// <summary>
        /// Changing tabs raises both SelectedTab and the derived SelectedTabIndex before loading,
        /// so a view bound to either one updates first.
        /// </summary>
        public MembershipHistoryTab SelectedTab
        {
            get => selectedTab;
            set
            {
                if (selectedTab == value)
                    return;

                selectedTab = value;
                RaisePropertyChanged(nameof(SelectedTab));
                RaisePropertyChanged(nameof(SelectedTabIndex));

                // Does nothing if the tab was already loaded or if no membership is selected yet.
                EnsureTabLoaded(selectedTab);
            }
        }

        /// <summary>
        /// Lets a tab control bind by integer index; index i maps to the enum member whose
        /// underlying value is i.
        /// </summary>
        public int SelectedTabIndex
        {
            get => (int)SelectedTab;
            set
            {
                // Indexes below zero or not less than the enum member count are ignored. With nine
                // members, for example, only 0 to 8 pass, and the current tab stays as it is.
                if (value < 0 ||
                    value >= Enum.GetValues(typeof(MembershipHistoryTab)).Length)
                    return;

                SelectedTab = (MembershipHistoryTab)value;
            }
        }

        private MembershipHistoryItem selectedMembership;
        /// <summary>
        /// Selecting a different membership makes every tab's data stale, so the setter clears the
        /// loaded-tab record and empties every collection before it loads anything.
        /// </summary>
        public MembershipHistoryItem SelectedMembership
        {
            get => selectedMembership;
            set
            {
                if (selectedMembership == value) return;

                selectedMembership = value;
                RaisePropertyChanged(nameof(SelectedMembership));

                // Clearing runs before the null check, so deselecting leaves all tabs empty rather
                // than showing the previous membership's data.
                loadedTabs.Clear();
                ResetTabData();

                if (selectedMembership == null)
                    return;

                // Only the visible tab is fetched; the other tabs load later when they are
                // selected.
                EnsureTabLoaded(SelectedTab);
            }
        }

        private ObservableCollection<CustomerClassTypeModel> _assignedMemberClassesList;
        public ObservableCollection<CustomerClassTypeModel> AssignedMemberClassesList
        {
            get => _assignedMemberClassesList;
            set
            {
                _assignedMemberClassesList = value;
                RaisePropertyChanged(nameof(AssignedMemberClassesList));
            }
        }

        private ObservableCollection<TeesheetResourceTypes> _FilterClasses;
        public ObservableCollection<TeesheetResourceTypes> FilterClasses
        {
            get => _FilterClasses;
            set
            {
                _FilterClasses = value;
                RaisePropertyChanged(nameof(FilterClasses));
            }
        }

        private bool _includeArchivedClasses;
        public bool IncludeArchivedClasses
        {
            get => _includeArchivedClasses;
            set
            {
                _includeArchivedClasses = value;
                RaisePropertyChanged(nameof(IncludeArchivedClasses));
            }
        }

        #endregion [ Private Variables ]

        #region [ Constructor ]


        /// <summary>
        /// The order matters here: the commands and the get-only collections must exist before any
        /// loader runs, and SitterDetail is given an empty model so bindings never see null.
        /// </summary>
        public MembershipHistoryPopupViewModel(long customerId) : base()
        {
            CustomerId = customerId;
            OnCloseCommand = new DelegateCommand(OnClose);
            EditAdvanceBillingItemCommand = new DelegateCommand<object>(OnEditAdvanceBillingItem);
            RepeatBillingItems = new ObservableCollection<RecurringBillingResponse>();
            Memberships = new ObservableCollection<MembershipHistoryItem>();
            SitterDetail = new MemberGroupSitterModel();
            // No membership is selected yet at this point, so EnsureTabLoaded returns early. The
            // Member Info tab loads later, when the membership response selects the first
            // membership.
            SelectedTab = MembershipHistoryTab.MemberInfo;
            LoadMemberships(customerId);


        }

        #endregion [ Constructor ] 

        #region [ Memberships ]

        private void OnClose()
        {
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Fetches every membership for the customer and selects the first one, which starts the
        /// chain that loads the visible tab.
        /// </summary>
        private void LoadMemberships(long customerId)
        {
            SpinnerVisibility = Visibility.Visible;

            POSDataAccess.GetMembershipsByCustomerId(customerId, response =>
            {
                // Unauthorized is checked on the callback thread before anything is dispatched,
                // and the handler returns without touching UI state.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // BeginInvoke queues the work on the UI thread without blocking the callback
                // thread. Memberships is bound, so it has to be changed there.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SpinnerVisibility = Visibility.Collapsed;

                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        // Any status other than OK or Unauthorized shows a generic message and
                        // leaves the existing Memberships list unchanged.
                        SetErrorMessage("Something went wrong");
                        return;
                    }

                    var result =
                        Newtonsoft.Json.JsonConvert
                            .DeserializeObject<MembershipsByCustomerResponseBody>(response.Content);

                    // The list is cleared before the status check, so a response with Status other
                    // than 1 ends with an empty list and an error message.
                    Memberships.Clear();

                    if (result?.Status == 1 && result.Record?.CourseMemberShips != null)
                    {
                        foreach (var m in result.Record.CourseMemberShips)
                            Memberships.Add(m);

                        // Assigning the first membership runs the SelectedMembership setter, which
                        // resets the tabs and loads the current tab. An empty list gives null
                        // here, which leaves every tab empty.
                        SelectedMembership = Memberships.FirstOrDefault();
                        SetErrorMessage(null);
                    }
                    else
                    {
                        // The server's message is preferred. When the body does not deserialize or
                        // has no message, a fixed text is used instead.
                        SetErrorMessage(result?.Message ?? "No memberships found");
                    }
                }));
            });
        }

        #endregion [ Memberships ] 

        #region [ Member Info Tab ]
        /// <summary>
        /// Loads the classes assigned to the selected membership for the Member Info tab. When
        /// nothing is selected, the tab gets an empty list.
        /// </summary>
        void LoadCustomerClasses()
        {
            try
            {
                if (SelectedMembership == null)
                {
                    AssignedMemberClassesList = new ObservableCollection<CustomerClassTypeModel>();
                    return;
                }

                // The try around this call covers only starting the request; the callback body
                // runs later, outside it.
                POSDataAccess.GetClassesByMembershipId(SelectedMembership.Id, (xx) =>
                {
                    // This callback sets AssignedMemberClassesList directly, without going through
                    // the dispatcher.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        StandardPOSAPIResponse standardPOSAPIResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<StandardPOSAPIResponse>(xx.Content);

                        if (standardPOSAPIResponse?.Status == 1 && standardPOSAPIResponse.Record != null)
                        {
                            // Record comes back as an untyped object, so it is turned back into
                            // JSON text and deserialized again as a list; null JSON yields an
                            // empty list.
                            List<CustomerClassTypeModel> apiMemberClasses = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CustomerClassTypeModel>>(standardPOSAPIResponse.Record.ToString()) ?? new List<CustomerClassTypeModel>();

                            AssignedMemberClassesList = new ObservableCollection<CustomerClassTypeModel>(apiMemberClasses);
                        }
                        else
                        {
                            AssignedMemberClassesList = new ObservableCollection<CustomerClassTypeModel>();
                        }
                    }
                    else
                    {
                        // Any non-OK status, Unauthorized included, just shows an empty class list
                        // here.
                        AssignedMemberClassesList = new ObservableCollection<CustomerClassTypeModel>();
                    }
                });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        #endregion

        #region [ Billing Tab ]
        /// <summary>
        /// Fills RepeatBillingItems with the membership's recurring billing history for the Billing
        /// tab.
        /// </summary>
        private void LoadRepeatBillingItemsByMembershipId(long membershipId, long? clubId)
        {
            SpinnerVisibility = Visibility.Visible;
            POSDataAccess.GetRecurringBillingItemsHistory(membershipId, clubId, response =>
            {
                // Invoke blocks the callback thread until the UI thread has rebuilt the list.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    SpinnerVisibility = Visibility.Collapsed;
                    // Cleared before any check, so a failed or empty response leaves the billing
                    // tab empty rather than showing stale rows.
                    RepeatBillingItems.Clear();
                    if (response.StatusCode != HttpStatusCode.OK) return;
                    var apiResponse = Newtonsoft.Json.JsonConvert
                        .DeserializeObject<RecurringBillingListResponseBody>(response.Content);
                    // A Status other than 1 or a missing item list ends with the empty list and no
                    // message.
                    if (apiResponse?.Status != 1 || apiResponse.Record?.RecurringBillingItems == null)
                        return;

                    var items = apiResponse.Record.RecurringBillingItems;

                    foreach (var billing in items)
                    {
                        // Each item gets the application-wide taxable processing fee setting,
                        // converted with Convert.ToBoolean.
                        billing.EnableTaxableMembershipProcessingFee = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableTaxableMembershipProcessingFee);
                        if (billing.SelectedClassType != null)
                        {
                            // Null amount, tax rate and processing fee become 0, so later
                            // arithmetic and display on the class type always see a number.
                            billing.SelectedClassType.Amount = billing.SelectedClassType.Amount ?? 0;
                            billing.SelectedClassType.TaxRate = billing.SelectedClassType.TaxRate ?? 0;
                            billing.SelectedClassType.ProcessFeeAmount = billing.SelectedClassType.ProcessFeeAmount ?? 0;
                        }
                        RepeatBillingItems.Add(billing);
                    }
                }));
            });
        }
        #endregion

        #region [ Min Spend Tab ]
        private ObservableCollection<CustomerMinimumSpendRule> _MinimumSpendRulesList;
        public ObservableCollection<CustomerMinimumSpendRule> MinimumSpendRulesList

        {
            get => _MinimumSpendRulesList;
            set
            {
                _MinimumSpendRulesList = value;
                RaisePropertyChanged(nameof(MinimumSpendRulesList));
            }
        }
        /// <summary>
        /// Loads the minimum spend rules for this customer, the selected course and the selected
        /// membership's MemberShipId string, and builds a department summary for each rule.
        /// </summary>
        public void LoadMinimumSpendRule()
        {
            try
            {
                POSDataAccess.GetAllMinimumSpenRuleMembershipHistory(CustomerId, ApplicationData.Instance.SelectedCourse.ID, SelectedMembership.MemberShipId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // A status other than OK or Unauthorized produces no change and no message
                    // here.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var records1 = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerMinimumSpendRuleResponse>(xx.Content);
                            // A null Record sends the server's message to HandleResponseMessage,
                            // and the previous list stays in place.
                            if (records1.Record != null)
                            {
                                // A new collection replaces the old one, so the view rebinds once
                                // before the rules are added.
                                MinimumSpendRulesList = new ObservableCollection<CustomerMinimumSpendRule>();
                               
                                foreach (var item in records1.Record)
                                {
                                    // Joins the department names with ", " but leaves none after
                                    // the last one. For departments A, B and C this gives "A, B,
                                    // C", and for a single department it gives just "A".
                                    StringBuilder commabuilder = new StringBuilder();
                                    foreach (var x in item.Departments)
                                    {
                                        commabuilder.Append(x.DepartmentName);
                                        if (x != item.Departments.LastOrDefault())
                                        {
                                            commabuilder.Append(", ");
                                        }
                                    }
                                    // Department is the display summary built above; the
                                    // Departments list itself is left unchanged.
                                    item.Department = commabuilder.ToString();


                                    MinimumSpendRulesList.Add(item);

                                }
                            }
                            else
                            {
                                HandleResponseMessage(records1.Message, null);
                            }

                        }));

                    }

                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while starting the request reach this handler, which
                // passes just the exception text to HandleResponseMessage.
                HandleResponseMessage(ex.Message, null);
                return;
            }
        }
        #endregion

        #region [ Payment History tab ]

        /// <summary>
        /// Holds payment ledger rows; it is replaced on page 1 and appended to on later pages.
        /// </summary>
        private ObservableCollection<MembershipLedger> paymentHistoryMembershipLedgerList;
        public ObservableCollection<MembershipLedger> PaymentHistoryMembershipLedgerList
        {
            get => paymentHistoryMembershipLedgerList;
            set
            {
                paymentHistoryMembershipLedgerList = value;
                RaisePropertyChanged(nameof(PaymentHistoryMembershipLedgerList));
            }
        }

        private string paymentHistorySearchTerm;
        public string PaymentHistorySearchTerm
        {
            get => paymentHistorySearchTerm;
            set
            {
                paymentHistorySearchTerm = value;
                RaisePropertyChanged(nameof(PaymentHistorySearchTerm));
            }
        }

        private bool paymentHistoryIsSearchMode;
        private string paymentHistoryFromDate;
        private string paymentHistoryToDate;

        /// <summary>
        /// Set true whenever page 1 is requested, so the view can scroll back to the top of a
        /// freshly reset list.
        /// </summary>
        private bool paymentHistoryShouldScrollToTop;
        public bool PaymentHistoryShouldScrollToTop
        {
            get => paymentHistoryShouldScrollToTop;
            set
            {
                paymentHistoryShouldScrollToTop = value;
                RaisePropertyChanged(nameof(PaymentHistoryShouldScrollToTop));
            }
        }

        /// <summary>
        /// Taken from the server response and not computed locally.
        /// </summary>
        private int? paymentHistoryTotalPages;
        public int? PaymentHistoryTotalPages
        {
            get => paymentHistoryTotalPages;
            set
            {
                paymentHistoryTotalPages = value;
                RaisePropertyChanged(nameof(PaymentHistoryTotalPages));
            }
        }

        /// <summary>
        /// The page that the payment history request asks for. It is public, so code outside this
        /// class can set it before reloading, and a club change or a tab load resets it to 1.
        /// </summary>
        public int paymenthistoryurrentPage = 1;

        /// <summary>
        /// Mirrors the Page value echoed by the server after each successful payment history
        /// response.
        /// </summary>
        private int _paymentHistoryCurrentPage;
        public int PaymentHistoryCurrentPage
        {
            get => _paymentHistoryCurrentPage;
            set
            {
                _paymentHistoryCurrentPage = value;
                RaisePropertyChanged(nameof(PaymentHistoryCurrentPage));
            }
        }

        private int paymentHistorypagesize = 100;

        /// <summary>
        /// Sent as the page size of every payment history request.
        /// </summary>
        private int paymentHistoryPageSize = 100;
        public int PaymentHistoryPageSize
        {
            get => paymentHistoryPageSize;
            set
            {
                paymentHistoryPageSize = value;
                RaisePropertyChanged(nameof(PaymentHistoryPageSize));
            }
        }

        private Club selectedClubForPaymentHistory;
        /// <summary>
        /// Changing the club resets the request page to 1 and reloads before raising
        /// PropertyChanged. The selected course's club is passed, but PaymentHistoryPopulateRecords
        /// replaces it with this property's ClubId whenever this property is not null.
        /// </summary>
        public Club SelectedClubForPaymentHistory
        {
            get { return selectedClubForPaymentHistory; }
            set
            {
                selectedClubForPaymentHistory = value;
                paymenthistoryurrentPage = 1;
                PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize, paymentHistoryFromDate, paymentHistoryToDate);
                RaisePropertyChanged("SelectedClubForPaymentHistory");
            }
        }
        //Populate All Payments
        public void PaymentHistoryPopulateRecords(long? clubid, int? currentPage, int? pagesize, string fromDate, string toDate)
        {
            // Requests one page of payment ledger rows for the selected membership. Page 1 resets
            // the list, and later pages append to it.
            try
            {
                IsBusy = true;

                PaymentHistorySearchTerm = PaymentHistorySearchTerm == null ? null : PaymentHistorySearchTerm;

                // The list is reset before the request so the old rows disappear at once; it is
                // reset again when the response arrives.
                if (currentPage == 1)
                {
                    PaymentHistoryShouldScrollToTop = true;
                    PaymentHistoryMembershipLedgerList = new ObservableCollection<MembershipLedger>();
                }
                int? filterondate = 1;

                // Reading SelectedMembership.Id here throws if no membership is selected, and the
                // catch below handles that exception.
                long? membersipId = SelectedMembership.Id;
                // A club chosen in SelectedClubForPaymentHistory takes precedence over the clubid
                // argument.
                if (SelectedClubForPaymentHistory != null)
                {
                    clubid = SelectedClubForPaymentHistory.ClubId;
                }
                POSDataAccess.GetMembershipListByClubId(PaymentHistorySearchTerm, membersipId, clubid, "GF_MembershipPayment", currentPage, pagesize, fromDate, toDate, filterondate,
                    (xx) =>
                    {
                        // IsBusy is set again on the callback thread; only the dispatched success
                        // path and a non-success Status clear it.
                        IsBusy = true;
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // Deserialization runs on the callback thread, and only the collection
                            // updates are dispatched.
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (response.Record != null && response.Status == 1)
                                {
                                    // Resetting page 1 again means rows added between the request
                                    // and the response are dropped, so only this response's rows
                                    // remain.
                                    if (currentPage == 1)
                                    {
                                        PaymentHistoryShouldScrollToTop = true;
                                        PaymentHistoryMembershipLedgerList = new ObservableCollection<MembershipLedger>();
                                    }
                                    if (response.Record.MembershipLedgers != null)
                                    {
                                        foreach (var item in response.Record.MembershipLedgers)
                                        {
                                            PaymentHistoryMembershipLedgerList.Add(item);
                                        }
                                    }

                                    // TotalPages and Page come from the server, so the view's
                                    // paging reflects what was actually returned.
                                    PaymentHistoryTotalPages = response.TotalPages;
                                    PaymentHistoryCurrentPage = response.Page;
                                    IsBusy = false;
                                }
                                else
                                {
                                    IsBusy = false;
                                }

                            }));
                        }
                        else
                        {
                            // A status other than OK or Unauthorized shows a message box, and
                            // IsBusy is left as it was.
                            MessageBox.Show("Something went wrong");
                        }

                    });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }


        #endregion

        #region [ All Purchases tab ]

        /// <summary>
        /// Passed as the search term of the usage request; it is sent as given, including null.
        /// </summary>
        private string _SearchAllPurchaseHistoryOrderId;
        public string SearchAllPurchaseHistoryOrderId
        {
            get => _SearchAllPurchaseHistoryOrderId;
            set
            {
                _SearchAllPurchaseHistoryOrderId = value;
                RaisePropertyChanged(nameof(SearchAllPurchaseHistoryOrderId));
            }
        }

        /// <summary>
        /// Not used by this tab's loader; the usage tab signals scrolling through
        /// ShouldScrollToTop.
        /// </summary>
        private bool allPurchaseHistoryShouldScrollToTop;
        public bool AllPurchaseHistoryShouldScrollToTop
        {
            get => allPurchaseHistoryShouldScrollToTop;
            set
            {
                allPurchaseHistoryShouldScrollToTop = value;
                RaisePropertyChanged(nameof(AllPurchaseHistoryShouldScrollToTop));
            }
        }

        /// <summary>
        /// Both usage dates are sent as year-month-day text; a null date is sent as null.
        /// </summary>
        private DateTime? _purchaseHistoryStartDate;
        public DateTime? PurchaseHistoryStartDate
        {
            get => _purchaseHistoryStartDate;
            set
            {
                _purchaseHistoryStartDate = value;
                RaisePropertyChanged(nameof(PurchaseHistoryStartDate));
            }
        }

        private DateTime? _purchaseHistoryEndDate;
        public DateTime? PurchaseHistoryEndDate
        {
            get => _purchaseHistoryEndDate;
            set
            {
                _purchaseHistoryEndDate = value;
                RaisePropertyChanged(nameof(PurchaseHistoryEndDate));
            }
        }

        private Club selectedClubForMembershipIdUsage;
        /// <summary>
        /// Changing the club reloads straight away with the current allPurchaseHistorycurrentpage,
        /// which is not reset here, before raising PropertyChanged.
        /// </summary>
        public Club SelectedClubForMembershipIdUsage
        {
            get { return selectedClubForMembershipIdUsage; }
            set
            {
                selectedClubForMembershipIdUsage = value;
                LoadAllPurchaseHistoryData();
                RaisePropertyChanged("SelectedClubForMembershipIdUsage");
            }
        }
        private MembershipIdUsage _selectedMemberIdForFilter;
        /// <summary>
        /// The setter does not reload; the filter takes effect on the next
        /// LoadAllPurchaseHistoryData call.
        /// </summary>
        public MembershipIdUsage SelectedMemberIdForFilter
        {
            get { return _selectedMemberIdForFilter; }
            set
            {
                _selectedMemberIdForFilter = value;
                RaisePropertyChanged(nameof(SelectedMemberIdForFilter));
            }
        }
        private int? allPurchaseHistoryTotalPages = 0;
        public int? AllPurchaseHistoryTotalPages
        {
            get => allPurchaseHistoryTotalPages;
            set
            {
                allPurchaseHistoryTotalPages = value;
                RaisePropertyChanged(nameof(AllPurchaseHistoryTotalPages));
            }
        }
        /// <summary>
        /// The page that the usage request asks for; EnsureTabLoaded resets it to 1 when the tab
        /// first loads.
        /// </summary>
        public int? allPurchaseHistorycurrentpage = 1;
        private int? allPurchaseHistorypagesize = 100;
        private ObservableCollection<CustomerOrder> membershipHistoryOrders;
        public ObservableCollection<CustomerOrder> MembershipHistoryOrders
        {
            get => membershipHistoryOrders;
            set
            {
                membershipHistoryOrders = value;
                RaisePropertyChanged(nameof(MembershipHistoryOrders));
            }
        }

        /// <summary>
        /// Mirrors the Page value echoed by the server after each usage response that has records.
        /// </summary>
        private int? allPurchaseHistoryCurrentPage;
        public int? AllPurchaseHistoryCurrentPage
        {
            get => allPurchaseHistoryCurrentPage;
            set
            {
                allPurchaseHistoryCurrentPage = value;
                RaisePropertyChanged(nameof(AllPurchaseHistoryCurrentPage));
            }
        }

        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set
            {
                _shouldScrollToTop = value;
                RaisePropertyChanged(nameof(ShouldScrollToTop));
            }
        }

        /// <summary>
        /// Loads one page of orders made under the selected membership, merging them into
        /// MembershipHistoryOrders without duplicates.
        /// </summary>
        public void LoadAllPurchaseHistoryData()
        {
            try
            {
                // On page 1 the existing collection is cleared in place, and the ?. skips this
                // when it has not been created yet.
                if (allPurchaseHistorycurrentpage == 1)
                {
                    ShouldScrollToTop = true;
                    MembershipHistoryOrders?.Clear();
                }

                IsBusy = true;

                string startDate = PurchaseHistoryStartDate?.ToString("yyyy-MM-dd");
                string endDate = PurchaseHistoryEndDate?.ToString("yyyy-MM-dd");

                long? usageOfCourseMembershipId = null;
                // With no filter chosen, null != 0 is true, but the ?. still yields null, so no
                // usage id is sent. A filter whose ID is 0 also sends null. Any other filter sends
                // its UsageOfCourseMembershipId.
                if (SelectedMemberIdForFilter?.ID != 0)
                {
                    usageOfCourseMembershipId = SelectedMemberIdForFilter?.UsageOfCourseMembershipId;
                }

                // Falls back to the selected course's club when no usage club has been picked.
                long clubId = SelectedClubForMembershipIdUsage?.ClubId ?? ApplicationData.Instance.SelectedCourse.Club.ClubId;


                long membershipId = SelectedMembership.Id;

                POSDataAccess.GetMembershipPurchaseHistory(
                   SearchAllPurchaseHistoryOrderId,
                   usageOfCourseMembershipId,
                   membershipId,
                   clubId,
                   "self", string.Empty,
                   allPurchaseHistorycurrentpage,
                   allPurchaseHistorypagesize,
                   startDate, endDate, 1,
                   response =>
                   {
                       // Invoke runs synchronously on the UI thread, and IsBusy is cleared first,
                       // so every outcome, including Unauthorized, ends the busy state.
                       Application.Current.Dispatcher.Invoke(() =>
                       {
                           IsBusy = false;

                           if (response.StatusCode == HttpStatusCode.Unauthorized)
                           {
                               LogoutonUnAuthorizedAccess();
                               return;
                           }

                           if (response.StatusCode == HttpStatusCode.OK)
                           {
                               var apiResponse =
                                  Newtonsoft.Json.JsonConvert
                                      .DeserializeObject<CustomerOrderResponseBody>(response.Content);

                               // A null Record leaves the current orders and the paging values
                               // untouched.
                               if (apiResponse?.Record == null)
                                   return;

                               if (MembershipHistoryOrders == null)
                                   MembershipHistoryOrders = new ObservableCollection<CustomerOrder>();

                               foreach (var item in apiResponse.Record)
                               {
                                   // Orders whose ID is already in the list are skipped, so a
                                   // repeated or overlapping page does not add duplicate rows.
                                   // This is a linear scan for each incoming order.
                                   if (!MembershipHistoryOrders.Any(x => x.ID == item.ID))
                                   {
                                       MembershipHistoryOrders.Add(item);
                                   }
                               }

                               AllPurchaseHistoryCurrentPage = apiResponse.Page;
                               AllPurchaseHistoryTotalPages = apiResponse.TotalPages;
                           }
                       });
                   });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while building or sending the request reach here.
                IsBusy = false;
                HandleExceptionErrorMessage(true, ex);
            }
        }

        #endregion

        #region [Ledger Tab ]
        /// <summary>
        /// The ledger dates are converted to year-month-day text in ledgerFromDate and ledgerToDate
        /// at the start of each ledger load.
        /// </summary>
        private DateTime? ledgerStartDate;
        public DateTime? LedgerStartDate
        {
            get => ledgerStartDate;
            set
            {
                ledgerStartDate = value;
                RaisePropertyChanged(nameof(LedgerStartDate));
            }
        }

        private DateTime? ledgerEndDate;
        public DateTime? LedgerEndDate
        {
            get => ledgerEndDate;
            set
            {
                ledgerEndDate = value;
                RaisePropertyChanged(nameof(LedgerEndDate));
            }
        }

        private int ledgerIndex;
        /// <summary>
        /// The page that the ledger request asks for; EnsureTabLoaded resets it to 1, and it is
        /// copied into LedgerPage before sending.
        /// </summary>
        public int? ledgercurrentpage = 1;

        private int? ledgerpagesize = 100;
        private bool ledgerIsSearchMode;
        /// <summary>
        /// Hold the formatted ledger date range of the most recent request; a null date stays null.
        /// </summary>
        private string ledgerFromDate;
        private string ledgerToDate;
        private ObservableCollection<MembershipLedger> ledgerMembershipHistoryList;

        /// <summary>
        /// Set to null on page 1 and recreated by the response handler, which appends rows and then
        /// removes duplicates.
        /// </summary>
        public ObservableCollection<MembershipLedger> LedgerMembershipHistoryList
        {
            get => ledgerMembershipHistoryList;
            set
            {
                ledgerMembershipHistoryList = value;
                RaisePropertyChanged(nameof(LedgerMembershipHistoryList));
            }
        }

        private bool ledgerShouldScrollToTop;
        public bool LedgerShouldScrollToTop
        {
            get => ledgerShouldScrollToTop;
            set
            {
                ledgerShouldScrollToTop = value;
                RaisePropertyChanged(nameof(LedgerShouldScrollToTop));
            }
        }

        /// <summary>
        /// Set to "self" at the start of each ledger load and sent as the group type argument.
        /// </summary>
        private string ledgerCourseMembershipGroupType;
        public string LedgerCourseMembershipGroupType
        {
            get => ledgerCourseMembershipGroupType;
            set
            {
                ledgerCourseMembershipGroupType = value; RaisePropertyChanged(nameof(LedgerCourseMembershipGroupType));
            }
        }

        /// <summary>
        /// Set to an empty string at the start of each ledger load and sent as the entity type
        /// argument.
        /// </summary>
        private string ledgerEntityType;
        public string LedgerEntityType { 
            get=>ledgerEntityType; 
            set
            {
                  ledgerEntityType = value;RaisePropertyChanged(nameof(LedgerEntityType));
            }
        }

        /// <summary>
        /// LedgerPage and LedgerPageSize copy the request fields, so the values bound to the view
        /// match what was sent.
        /// </summary>
        private int? ledgerPage;
        public int? LedgerPage
        {
            get => ledgerPage;
            set
            {
                ledgerPage = value;
                RaisePropertyChanged(nameof(LedgerPage));
            }
        }

        private int? ledgerPageSize;
        public int? LedgerPageSize
        {
            get => ledgerPageSize;
            set
            {
                ledgerPageSize = value; RaisePropertyChanged(nameof(LedgerPageSize));
            }
        }

        /// <summary>
        /// LedgerTotalPages and LedgerCurrentPage are overwritten from each successful ledger
        /// response.
        /// </summary>
        private int? ledgerTotalPages = 0;
        public int? LedgerTotalPages {
            get => ledgerTotalPages;
            set
            {
                ledgerTotalPages = value;RaisePropertyChanged(nameof(LedgerTotalPages));
            }
        }

        private int? ledgerCurrentPage = 0;

        public int? LedgerCurrentPage
        {
            get => ledgerCurrentPage;
            set
            {
                ledgerCurrentPage = value; RaisePropertyChanged(nameof(LedgerCurrentPage));
            }
        }

        private ObservableCollection<MembershipLedger> ledgerCollection;
        public ObservableCollection<MembershipLedger> LedgerCollection
        {
            get => ledgerCollection;
            set
            {
                ledgerCollection = value;
                RaisePropertyChanged(nameof(LedgerCollection));
            }
        }
        /// <summary>
        /// Sent unchanged as the ledger search term.
        /// </summary>
        private string ledgerSearchTerm;
        public string LedgerSearchTerm
        {
            get => ledgerSearchTerm;
            set
            {
                ledgerSearchTerm = value;
                RaisePropertyChanged(nameof(LedgerSearchTerm));
            }
        }
        /// <summary>
        /// Loads one page of ledger rows for the selected membership in the selected course's club,
        /// appends it and drops rows with repeated Ids.
        /// </summary>
        private void LedgerPopulateRecords()
        {
            try
            {
                if (ledgercurrentpage == 1)
                {
                    LedgerShouldScrollToTop = true;
                    // Setting the list to null instead of an empty collection makes the response
                    // handler create a fresh collection for page 1.
                    LedgerMembershipHistoryList = null;
                }
                IsBusy = true;
                LedgerCourseMembershipGroupType = "self";
                LedgerEntityType = string.Empty;
                LedgerPage = ledgercurrentpage;
                LedgerPageSize = ledgerpagesize;
                // Convert.ToDateTime on the non-null DateTime? just unwraps it; a null date is
                // sent as null.
                ledgerFromDate = LedgerStartDate == null ? null : Convert.ToDateTime(LedgerStartDate).ToString("yyyy-MM-dd");
                ledgerToDate = LedgerEndDate == null ? null : Convert.ToDateTime(LedgerEndDate).ToString("yyyy-MM-dd");
                int? filterondate = 1;

                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                long membershipId = SelectedMembership.Id;

                POSDataAccess.GetMembershipLedgerListByClubId(LedgerSearchTerm, membershipId, clubId, LedgerCourseMembershipGroupType, LedgerEntityType, LedgerPage, LedgerPageSize, ledgerFromDate, ledgerToDate, filterondate,
                    (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                            // A Status other than 1 or a null Record clears IsBusy from the
                            // callback thread and leaves the list unchanged.
                            if (response.Status == 1 && response.Record != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Recreates the collection when page 1 set it to null or when
                                    // nothing has created it yet.
                                    if (LedgerMembershipHistoryList == null)
                                    {
                                        LedgerMembershipHistoryList = new ObservableCollection<MembershipLedger>();
                                    }

                                    // A missing MembershipLedgers list is treated as empty, because
                                    // ToList on null would throw inside the Dispatcher callback
                                    // rather than the surrounding try.
                                    Telerik.Windows.Controls.CollectionExtensions.AddRange(LedgerMembershipHistoryList, response.Record.MembershipLedgers?.ToList() ?? new List<MembershipLedger>());


                                    // Removes duplicate Ids and keeps the first row of each Id in
                                    // its original order. Rows with Ids 5, 7, 5, 9 become 5, 7, 9.
                                    // The collection is then cleared and refilled, so it stays the
                                    // same instance.
                                    var sNum = LedgerMembershipHistoryList;
                                    var validSNums = LedgerMembershipHistoryList.Select(z => z.Id).Distinct();

                                    var list = new ObservableCollection<MembershipLedger>();

                                    foreach (var id in validSNums)
                                    {
                                        list.Add(sNum.FirstOrDefault(c => c.Id == id));
                                    }

                                    LedgerMembershipHistoryList.Clear();
                                    Telerik.Windows.Controls.CollectionExtensions.AddRange(LedgerMembershipHistoryList, list);


                                    // Paging values come from the server response rather than from
                                    // the requested page.
                                    LedgerCurrentPage = response.Page;
                                    LedgerTotalPages = response.TotalPages;
                                    if (ledgerIsSearchMode)
                                    {
                                        ledgerIsSearchMode = false;
                                    }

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
                            // Any status other than OK or Unauthorized goes to
                            // HandleUnprocessableResponseErrorMessage, and IsBusy is left set.
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }

                    });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        #endregion

        #region [ Invoices Tab ]
        public int invoicecurrentpage = 1;
        /// <summary>
        /// Sent as the page size of every invoice request.
        /// </summary>
        public int invoicepagesize = 100;
        private int? invoiceTotalPages = 0;
        /// <summary>
        /// Backs InvoiceCurrentPage, which is both the page that is requested and the page the
        /// server reports back.
        /// </summary>
        private int invoiceCurrentPage = 1;
        private DateTime? invoiceStartDate;
        public DateTime? InvoiceStartDate
        {
            get => invoiceStartDate;
            set
            {
                invoiceStartDate = value;
                RaisePropertyChanged(nameof(InvoiceStartDate));
            }
        }

        private DateTime? invoiceEndDate;
        public DateTime? InvoiceEndDate
        {
            get => invoiceEndDate;
            set
            {
                invoiceEndDate = value;
                RaisePropertyChanged(nameof(InvoiceEndDate));
            }
        }

        public int? InvoiceTotalPages
        {
            get => invoiceTotalPages;
            set
            {
                invoiceTotalPages = value;
                RaisePropertyChanged(nameof(InvoiceTotalPages));
            }
        }

        private bool invoiceIsSearchMode;
        private string invoiceFromDate;
        private string invoiceToDate;
        private ObservableCollection<MembershipInvoice> invoiceMembershipList;

        /// <summary>
        /// Each invoice response clears and refills this collection, so it holds only the latest
        /// page, unlike the ledger and payment lists, which append.
        /// </summary>
        public ObservableCollection<MembershipInvoice> InvoiceMembershipList
        {
            get => invoiceMembershipList;
            set
            {
                invoiceMembershipList = value;
                RaisePropertyChanged(nameof(InvoiceMembershipList));
            }
        }

        private string invoiceSearchTerm;
        public string InvoiceSearchTerm
        {
            get => invoiceSearchTerm;
            set
            {
                invoiceSearchTerm = value;
                RaisePropertyChanged(nameof(InvoiceSearchTerm));
            }
        }

        public int InvoiceCurrentPage
        {
            get => invoiceCurrentPage;
            set
            {
                invoiceCurrentPage = value;
                RaisePropertyChanged(nameof(InvoiceCurrentPage));
            }
        }

        private bool invoiceShouldScrollToTop;
        public bool InvoiceShouldScrollToTop
        {
            get => invoiceShouldScrollToTop;
            set
            {
                invoiceShouldScrollToTop = value;
                RaisePropertyChanged(nameof(InvoiceShouldScrollToTop));
            }
        }

        /// <summary>
        /// Loads the invoices of the selected membership for the page in InvoiceCurrentPage, with
        /// the optional date range and search term.
        /// </summary>
        private void InvoicePopulateRecords()
        {
            try
            {
                if (SelectedMembership == null) return;
                // Page 1 gets a new collection and a scroll-to-top signal before the request is
                // sent.
                if (InvoiceCurrentPage == 1)
                {
                    InvoiceShouldScrollToTop = true;
                    InvoiceMembershipList = new ObservableCollection<MembershipInvoice>();
                }

                IsBusy = true;

                string startDate = InvoiceStartDate?.ToString("yyyy-MM-dd");
                string endDate = InvoiceEndDate?.ToString("yyyy-MM-dd");
                var filterOnDate = 1;
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                long membershipId = SelectedMembership.Id;

                POSDataAccess.GetInvoiceForMembershipHistory(
                    InvoiceSearchTerm,
                    membershipId,
                    clubId,
                    startDate, endDate,
                    this.InvoiceCurrentPage,
                    this.invoicepagesize,
                    filterOnDate,
                    response =>
                    {
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MembershipInvoiceResponseBody>(response.Content);
                            // Invoke blocks the callback thread until the UI thread has refreshed
                            // the invoice list.
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {

                                // Cleared even when the response carries no invoices, which leaves
                                // the list empty; the paging values keep their previous values in
                                // that case.
                                InvoiceMembershipList.Clear();
                                if (apiResponse?.Record?.MembershipInvoices != null)
                                {
                                    // Keeps the first invoice for each Id in server order. Ids 3,
                                    // 3, 8 give two rows, 3 and 8.
                                    foreach (var item in apiResponse.Record.MembershipInvoices
                                                                    .GroupBy(x => x.Id)
                                                                    .Select(g => g.First())
                                                                    .ToList())
                                    {
                                        InvoiceMembershipList.Add(item);
                                    }
                                    InvoiceTotalPages = apiResponse.TotalPages;
                                    InvoiceCurrentPage = apiResponse.Page;


                                }

                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            // A status other than OK or Unauthorized clears IsBusy and shows a
                            // message box from the callback thread.
                            IsBusy = false;
                            MessageBox.Show("Something went wrong");
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                // Only exceptions thrown before the callback runs, such as no selected course,
                // reach this handler.
                IsBusy = false;
                HandleExceptionErrorMessage(true, ex);
            }
        }
        #endregion

        #region [ Submember Tab ]

        private ObservableCollection<SubMemberModel> _subMembers;
        public ObservableCollection<SubMemberModel> SubMembers
        {
            get => _subMembers;
            set
            {
                _subMembers = value;
                RaisePropertyChanged(nameof(SubMembers));
            }
        }

        private SubMemberModel _selectedSubMember;
        public SubMemberModel SelectedSubMember
        {
            get => _selectedSubMember;
            set
            {
                _selectedSubMember = value;
                RaisePropertyChanged(nameof(SelectedSubMember));
            }
        }

        private string primaryMembershipId;

        /// <summary>
        /// Loads the submembers of a membership, keyed by its MemberShipId string rather than its
        /// numeric Id, and selects the first one.
        /// </summary>
        public void LoadSubMembers(string primaryMembershipId)
        {
            // A blank id sends no request and leaves SubMembers as it is.
            if (string.IsNullOrWhiteSpace(primaryMembershipId))
                return;

            SpinnerVisibility = Visibility.Visible;

            POSDataAccess.GetSubmemberDetails(primaryMembershipId, (response) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SpinnerVisibility = Visibility.Collapsed;

                    // Replaced before the status check, so failures end with an empty list rather
                    // than stale submembers.
                    SubMembers = new ObservableCollection<SubMemberModel>();

                    // A non-OK status, Unauthorized included, shows an error through the shared
                    // error message.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        SetErrorMessage("Failed to fetch submembers.");
                        return;
                    }

                    try
                    {
                        var apiResponse =
                            Newtonsoft.Json.JsonConvert
                                .DeserializeObject<Response>(response.Content);

                        if (apiResponse.Status == 1 && apiResponse.Record != null)
                        {
                            // Record may already be a JSON token or may be some other object;
                            // FromObject turns the second case into a token, so both go through
                            // the same array check.
                            var token = apiResponse.Record as Newtonsoft.Json.Linq.JToken
                                        ?? Newtonsoft.Json.Linq.JToken.FromObject(apiResponse.Record);

                            // Only an array is read as submembers; any other shape leaves the list
                            // empty and clears the error.
                            if (token.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                            {
                                var subs =
                                    token.ToObject<List<SubMemberModel>>();

                                SubMembers = new ObservableCollection<SubMemberModel>(subs);
                                SelectedSubMember = SubMembers.FirstOrDefault();
                                SetErrorMessage(null);
                            }
                            else
                            {
                                SetErrorMessage(null);
                            }
                        }
                        else
                        {
                            // A Status other than 1 or a null Record counts as no submembers and
                            // shows no error.
                            SetErrorMessage(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parsing failures are shown in the shared error area, together with the
                        // exception text.
                        SetErrorMessage("Error parsing submembers: " + ex.Message);
                    }
                });
            });
        }

        #endregion [ Submember Tab ] 

        #region [ Sitter Tab ] 

        private MemberGroupSitterModel _sitterDetail;
        public MemberGroupSitterModel SitterDetail
        {
            get => _sitterDetail;
            set
            {
                // A null assignment is replaced with an empty model, so bindings on SitterDetail
                // fields never see a null object.
                _sitterDetail = value ?? new MemberGroupSitterModel();
                RaisePropertyChanged(nameof(SitterDetail));
            }
        }

        /// <summary>
        /// Loads the sitter linked to a membership. Every path that fails or finds nothing ends
        /// with an empty model instead of null.
        /// </summary>
        private void LoadSitterDetails(MembershipHistoryItem membership)
        {
            if (membership == null)
            {
                SitterDetail = new MemberGroupSitterModel();
                return;
            }
            // Prefers the selected course's ID and falls back to the membership's CourseId; if
            // both are null, no request is made.
            long? courseId = ApplicationData.Instance.SelectedCourse?.ID ?? membership.CourseId;
            string primaryMembershipId = membership.MemberShipId;

            if (!courseId.HasValue || string.IsNullOrWhiteSpace(primaryMembershipId))
            {
                SitterDetail = new MemberGroupSitterModel();
                return;
            }

            POSDataAccess.GetMembershipHistorySitterDetail(
                courseId.Value,
                primaryMembershipId,
                response =>
                {
                    // Unauthorized is handled before dispatching, and SitterDetail keeps its
                    // current value.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        try
                        {
                            // The body is parsed as a loose JObject rather than a typed response,
                            // so only Status and Record.MemberShipGroupSitter are read.
                            if (response.StatusCode == HttpStatusCode.OK && !string.IsNullOrWhiteSpace(response.Content))
                            {
                                var data = Newtonsoft.Json.Linq.JObject.Parse(response.Content);
                                // A missing or non-numeric Status makes this cast throw, and the
                                // catch below turns that into an empty model.
                                if ((int)data["Status"] == 1)
                                {
                                    var record = data["Record"]?["MemberShipGroupSitter"];
                                    if (record != null)
                                    {
                                        var model = record.ToObject<MemberGroupSitterModel>();

                                      
                                        // Gender is trimmed, and a blank Gender defaults to "M",
                                        // so a gender selector always has a value to bind to.
                                        if (!string.IsNullOrWhiteSpace(model.Gender))
                                        {
                                            model.Gender = model.Gender.Trim();
                                        }
                                        else
                                        {
                                            model.Gender = "M";
                                        }
                                        if (model.DOB == null)
                                        {
                                            model.DOB = null;
                                        }

                                        SitterDetail = model;
                                        // Returning here skips the fallback below, which would
                                        // otherwise replace the model just assigned.
                                        return;
                                    }
                                }
                            }

                            // Reached when the status is not OK, the body is empty, Status is not
                            // 1 or the sitter record is missing.
                            SitterDetail = new MemberGroupSitterModel();
                        }
                        catch
                        {
                            SitterDetail = new MemberGroupSitterModel();
                        }
                    }));
                });
        }
        #endregion [ Sitter Tab ] 

        #region [ Helpers ]

       
        /// <summary>
        /// Sets the shared error text and its visibility together. Passing null or blank text hides
        /// the error area, which is how successful loads clear an earlier error.
        /// </summary>
        private void SetErrorMessage(string message)
        {
            ErrorMessage = message;
            ErrorMessageVisibility = string.IsNullOrWhiteSpace(message)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        /// <summary>
        /// Empties every tab's data when the membership changes. Most collections are replaced
        /// through their setters so bindings see a new instance; RepeatBillingItems is get-only, so
        /// it is cleared in place.
        /// </summary>
        private void ResetTabData()
        {   
            AssignedMemberClassesList = new ObservableCollection<CustomerClassTypeModel>();
            MinimumSpendRulesList = new ObservableCollection<CustomerMinimumSpendRule>();
            PaymentHistoryMembershipLedgerList = new ObservableCollection<MembershipLedger>();

            MembershipHistoryOrders = new ObservableCollection<CustomerOrder>();

            LedgerMembershipHistoryList = new ObservableCollection<MembershipLedger>();

            InvoiceMembershipList = new ObservableCollection<MembershipInvoice>();

            SubMembers = new ObservableCollection<SubMemberModel>();
            SitterDetail = new MemberGroupSitterModel();

            RepeatBillingItems?.Clear();
        }

        /// <summary>
        /// Starts the load for one tab at most once per selected membership; SelectedMembership's
        /// setter clears the record of loaded tabs.
        /// </summary>
        private void EnsureTabLoaded(MembershipHistoryTab tab)
        {
            if (loadedTabs.Contains(tab))
                return;

            // A tab chosen before any membership is selected is not marked as loaded, so it loads
            // once a membership is selected.
            if (SelectedMembership == null)
                return;

            bool loaded = true;

            switch (tab)
            {  
                case MembershipHistoryTab.MemberInfo:
                    LoadCustomerClasses();
                    break;

                case MembershipHistoryTab.Billing:
                    // The value passed as clubId is the selected course's ID, falling back to the
                    // membership's CourseId.
                    long? clubId =
                            ApplicationData.Instance.SelectedCourse?.ID
                            ?? SelectedMembership.CourseId;

                    LoadRepeatBillingItemsByMembershipId(
                        SelectedMembership.Id,
                        clubId
                    );
                    break;

                case MembershipHistoryTab.MinimumSpend:
                    LoadMinimumSpendRule();
                    break;

                case MembershipHistoryTab.PaymentHistory:
                    // Each paged tab resets its request page to 1 before loading, so a first visit
                    // always starts from the first page.
                    paymenthistoryurrentPage = 1;
                    PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse?.Club?.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize,paymentHistoryFromDate, paymentHistoryToDate);
                    break;

                case MembershipHistoryTab.MembershipUsage:
                    allPurchaseHistorycurrentpage = 1;
                    LoadAllPurchaseHistoryData();
                    break;

                case MembershipHistoryTab.Ledger:
                    ledgercurrentpage = 1;
                    LedgerPopulateRecords();
                    break;

                case MembershipHistoryTab.Invoices:
                    // Setting InvoiceCurrentPage to 1 also makes InvoicePopulateRecords reset the
                    // invoice list and request the first page.
                    InvoiceCurrentPage = 1;
                    InvoicePopulateRecords();
                    break;

                case MembershipHistoryTab.Submember:
                    LoadSubMembers(SelectedMembership.MemberShipId);
                    break;

                case MembershipHistoryTab.Sitter:
                    LoadSitterDetails(SelectedMembership);
                    break;

                // A tab that is not handled above is not recorded, so a later selection tries it
                // again.
                default:
                    loaded = false;
                    break;
            }

            // The tab is recorded once its load has been started, whatever the response turns out
            // to be.
            if (loaded)
                loadedTabs.Add(tab);
        }
        #endregion [ Helpers ]

        #region [ EditAdvanceBilling ]
        private void OnEditAdvanceBillingItem(object obj)
        {

        }


        #endregion

    }
}
