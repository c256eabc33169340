/*
 * Holds the customer popup's view-model state for purchase, loyalty and membership ledger history,
 * and drives how ledger pages are fetched. The bindable properties cover paging, date ranges,
 * search terms and the detail values of a selected order or refund. The membership ledger search,
 * reset and paging methods share the page counter, the search-mode flag and the formatted date
 * strings. Each of them restarts or moves the counter and then calls PaymentHistoryPopulateRecords
 * with the selected course's club id. LoyaltyHistoryPopulateRecords asks the data-access layer for
 * one page and handles the reply in a callback. That callback reads the JSON and then refills the
 * loyalty collection on the UI dispatcher.
 */
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.Models;
using Microsoft.Practices.Prism;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Set to true by LedgerHistorySearch and PaymentHistorySearch before they fetch. It is
        /// cleared here only after a loyalty page loads with status 1.
        /// </summary>
        private bool paymentHistoryIsSearchMode;
        /// <summary>
        /// The date bounds sent with the last ledger search, as yyyy-MM-dd text, or null when no
        /// bound was picked. The reset methods null both of them.
        /// </summary>
        private string paymentHistoryFromDate;
        private string paymentHistoryToDate;
        private bool isBusy;
        private float _Purchaseamount;
        public int SelectedCourse { get; set; }

        private bool isSearchModePurchaseHistory;
        private string selectedFilterOption;

        public System.Windows.Input.ICommand FilterClassesSelectionCommand { get; set; }
        public System.Windows.Input.ICommand ClearPurchaseHistorySearchCommand { get; set; }
        public System.Windows.Input.ICommand PurchaseHistorySearchCommand { get; set; }
        public System.Windows.Input.ICommand LoyaltyHistorySearchCommand { get; set; }

        public System.Windows.Input.ICommand ExportExcelOfPurchaseHistoryCommand { get; set; }
        public System.Windows.Input.ICommand ExportExcelOfLoyaltyHistoryCommand { get; set; }
        public System.Windows.Input.ICommand ViewReceiptPurchaseHistory { get; set; }
        public System.Windows.Input.ICommand OpenReceiptCommand { get; set; }
        public System.Windows.Input.ICommand PurchaseHistoryActionCommand { get; set; }

        public bool IsPurchaseHistoryExcel { get; set; }

        public bool IsLoyaltyHistoryExcel { get; set; }
        public System.Windows.Input.ICommand PrintCommand { get; set; }
        public System.Windows.Input.ICommand VoidCommand { get; set; }
        public System.Windows.Input.ICommand CloseCommand { get; set; }
        public System.Windows.Input.ICommand CreatePdfCommand { get; set; }
        public System.Windows.Input.ICommand OnSaveDirectorySettingCommand { get; set; }
        public System.Windows.Input.ICommand OnDeleteDirectorySettingCommand { get; set; }
        public System.Windows.Input.ICommand OnSaveSettingsCommand { get; set; }
        public System.Windows.Input.ICommand OnSaveUSGACommand { get; set; }
        public System.Windows.Input.ICommand ViewLoadedCommand { get; set; }
        public float PurchaseAmount
        {
            get { return _Purchaseamount; }
            set
            {
                _Purchaseamount = value;
                RaisePropertyChanged(nameof(PurchaseAmount));
            }
        }
        public bool IsBusy { get; set; }

        public bool IsSearchModePurchaseHistory
        {
            get { return isSearchModePurchaseHistory; }
            set
            {
                isSearchModePurchaseHistory = value;
                RaisePropertyChanged(nameof(IsSearchModePurchaseHistory));
            }
        }
        /// <summary>
        /// After the field is stored, the getter reads the new value. Picking any non-null filter
        /// option leaves purchase-history search mode, while setting null leaves that mode as it
        /// was.
        /// </summary>
        public string SelectedFilterOption
        {
            get { return selectedFilterOption; }
            set
            {
                selectedFilterOption = value;
                if (SelectedFilterOption != null)
                {
                    IsSearchModePurchaseHistory = false;
                }
                RaisePropertyChanged(nameof(SelectedFilterOption));
            }
        }

        private int purchaseHistoryIndex;
        private int discountHistoryIndex;
        private int loyaltyHistoryIndex;

        private ObservableCollection<CustomerOrder> customerOrders;

        private ObservableCollection<CustomerGiftCards> customerCreditVouchers;
        private ObservableCollection<CustomerGiftCards> customerAwardVouchers;
        private ObservableCollection<PunchCard> customerPunchcards;
        private List<CustomerOrder> customerOrderList;

        public int PurchaseHistoryIndex
        {
            get { return purchaseHistoryIndex; }
            set
            {
                purchaseHistoryIndex = value;
                RaisePropertyChanged(nameof(PurchaseHistoryIndex));
            }
        }

        public int DiscountHistoryIndex
        {
            get { return discountHistoryIndex; }
            set
            {
                discountHistoryIndex = value;
                RaisePropertyChanged(nameof(DiscountHistoryIndex));
            }
        }

        public int LoyaltyHistoryIndex
        {
            get { return loyaltyHistoryIndex; }
            set
            {
                loyaltyHistoryIndex = value;
                RaisePropertyChanged(nameof(LoyaltyHistoryIndex));
            }
        }


        /// <summary>
        /// Backed by paymentHistoryPageSize, which starts at 10. It is a separate value from the
        /// PaymentHistoryPageSize auto-property that the ledger searches pass.
        /// </summary>
        public int PurchaseHistoryPageSize
        {
            get => paymentHistoryPageSize;
            set
            {
                paymentHistoryPageSize = value;
                RaisePropertyChanged("PaymentHistoryPageSize");
            }
        }
        public int DiscountHistoryPageSize
        {
            get => discountHistoryPageSize;
            set
            {
                discountHistoryPageSize = value;
                RaisePropertyChanged(nameof(DiscountHistoryPageSize));
            }
        }
        public int LoyaltyHistoryPageSize
        {
            get => loyaltyHistoryPageSize;
            set
            {
                loyaltyHistoryPageSize = value;
                RaisePropertyChanged(nameof(LoyaltyHistoryPageSize));
            }
        }

        public int? PurchaseHistoryCurrentPage
        {
            get => purchaseHistoryCurrentPage;
            set
            {
                purchaseHistoryCurrentPage = value;
                RaisePropertyChanged("purchaseHistoryCurrentPage");
            }
        }

        /// <summary>
        /// After each successful loyalty load, this is set from the page number the response
        /// reports, not from the page that was asked for.
        /// </summary>
        public int? LoyaltyHistoryCurrentPage
        {
            get => loyaltyHistoryCurrentPage;
            set
            {
                loyaltyHistoryCurrentPage = value;
                RaisePropertyChanged("loyaltyHistoryCurrentPage");
            }
        }

        public ObservableCollection<String> FilterOptions { get; set; }

        public ObservableCollection<CustomerOrder> CustomerOrders
        {
            get => customerOrders;
            set
            {
                customerOrders = value;
                RaisePropertyChanged(nameof(CustomerOrders));
            }
        }

        public ObservableCollection<CustomerGiftCards> CustomerCreditVouchers
        {
            get => customerCreditVouchers;
            set
            {
                customerCreditVouchers = value;
                RaisePropertyChanged(nameof(CustomerCreditVouchers));
            }
        }

        public ObservableCollection<CustomerGiftCards> CustomerAwardVouchers
        {
            get => customerAwardVouchers;
            set
            {
                customerAwardVouchers = value;
                RaisePropertyChanged(nameof(CustomerAwardVouchers));
            }
        }

        public ObservableCollection<PunchCard> CustomerPunchcards
        {
            get => customerPunchcards;
            set
            {
                customerPunchcards = value;
                RaisePropertyChanged(nameof(CustomerPunchcards));
            }
        }

        /// <summary>
        /// A plain holder that raises no change notification, so assigning a new list does not
        /// refresh any binding.
        /// </summary>
        public List<CustomerOrder> CustomerOrderList
        {
            get => customerOrderList;
            set
            {
                customerOrderList = value;
            }
        }

        public int? PurchaseHistoryTotalPages
        {
            get => purchaseHistoryTotalPages;
            set
            {
                purchaseHistoryTotalPages = value;
                RaisePropertyChanged(nameof(PurchaseHistoryTotalPages));
            }
        }
        /// <summary>
        /// Filled from the response's total page count after each successful loyalty load.
        /// </summary>
        public int? LoyaltyHistoryTotalPages
        {
            get => loyaltyHistoryTotalPages;
            set
            {
                loyaltyHistoryTotalPages = value;
                RaisePropertyChanged("loyaltyHistoryTotalPages");
            }
        }
        private bool purchaseHistoryShouldScrollToTop;
        public bool PurchaseHistoryShouldScrollToTop
        {
            get => purchaseHistoryShouldScrollToTop;
            set
            {
                purchaseHistoryShouldScrollToTop = value;
                RaisePropertyChanged(nameof(PurchaseHistoryShouldScrollToTop));
            }
        }

        private string fromDate;
        private string toDate;

        private DateTime? _startDate;
        /// <summary>
        /// The ledger search methods in this file do not read these range values; they use
        /// PaymentHistoryStartDate and PaymentHistoryEndDate instead.
        /// </summary>
        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }
        private DateTime? _startDateLoyalty;
        public DateTime? StartDateLoyalty
        {
            get => _startDateLoyalty;
            set
            {
                _startDateLoyalty = value;
                RaisePropertyChanged(nameof(StartDateLoyalty));
            }
        }
        private DateTime? _endDate;
        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }
        private DateTime? _endDateLoyalty;
        public DateTime? EndDateLoyalty
        {
            get => _endDateLoyalty;
            set
            {
                _endDateLoyalty = value;
                RaisePropertyChanged(nameof(EndDateLoyalty));
            }
        }
        public POSApp.Models.ViewOptions ViewOption { get; set; }

        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get => _shouldScrollToTop;
            set { _shouldScrollToTop = value; RaisePropertyChanged("ShouldScrollToTop"); }
        }

        private string _SearchPurchaseHistoryOrderId;

        public string SearchPurchaseHistoryOrderId
        {
            get => _SearchPurchaseHistoryOrderId;
            set
            {
                _SearchPurchaseHistoryOrderId = value;
                RaisePropertyChanged(nameof(SearchPurchaseHistoryOrderId));
            }
        }

        private string _SearchLoyaltyHistoryOrderId;

        public string SearchLoyaltyHistoryOrderId
        {
            get => _SearchLoyaltyHistoryOrderId;
            set
            {
                _SearchLoyaltyHistoryOrderId = value;
                RaisePropertyChanged(nameof(SearchLoyaltyHistoryOrderId));
            }
        }

        private string saleNumber;
        private string saleDate;
        private int? _totalOrderRefundLineItem;
        private decimal? _totalAmountOrderRefundLineItem;
        private decimal? refundTaxAmount;

        public string SaleNumber
        {
            get => saleNumber;
            set
            {
                saleNumber = value;
                RaisePropertyChanged(nameof(SaleNumber));
            }
        }

        public string SaleDate
        {
            get => saleDate;
            set
            {
                saleDate = value;
                RaisePropertyChanged(nameof(SaleDate));
            }
        }

        /// <summary>
        /// The public name starts with an underscore, and nameof passes it as it stands, so
        /// bindings must use that exact name.
        /// </summary>
        public int? _TotalOrderRefundLineItem
        {
            get => _totalOrderRefundLineItem;
            set
            {
                _totalOrderRefundLineItem = value;
                RaisePropertyChanged(nameof(_TotalOrderRefundLineItem));
            }
        }
        public decimal? _TotalAmountOrderRefundLineItem
        {
            get => _totalAmountOrderRefundLineItem;
            set
            {
                _totalAmountOrderRefundLineItem = value;
                RaisePropertyChanged(nameof(_TotalAmountOrderRefundLineItem));
            }
        }
        public decimal? RefundTaxAmount
        {
            get => refundTaxAmount;
            set
            {
                refundTaxAmount = value;
                RaisePropertyChanged(nameof(RefundTaxAmount));
            }
        }

        private ObservableCollection<OrderRefundLineItem> _OrderRefundLineItems;

        public ObservableCollection<OrderRefundLineItem> OrderRefundLineItems
        {
            get => _OrderRefundLineItems;
            set
            {
                _OrderRefundLineItems = value;
                RaisePropertyChanged(nameof(OrderRefundLineItems));
            }
        }

        private List<OrderDetailMenuItem> menuItems;

        public List<OrderDetailMenuItem> MenuItems
        {
            get => menuItems;
            set
            {
                menuItems = value;
                RaisePropertyChanged(nameof(MenuItems));
            }
        }

        /// <summary>
        /// Read and written through the base class's keyed helpers rather than a field. The string
        /// key must be the same in get and set, as it is for Paid, OrderLineItemsList and
        /// OrderTips.
        /// </summary>
        public Visibility IsPaymentTypeCheck
        {
            get => GetPropertyValue<Visibility>("IsPaymentTypeCheck");
            set => SetPropertyValue(value, "IsPaymentTypeCheck");
        }

        private List<TeeBooking> teeBookings;

        public List<TeeBooking> TeeBookings
        {
            get => teeBookings;
            set
            {
                teeBookings = value;
                RaisePropertyChanged(nameof(TeeBookings));
            }
        }


        private List<TeeGroupBookingCheckin> teeGroupBookingCheckins;

        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins
        {
            get => teeGroupBookingCheckins;
            set
            {
                teeGroupBookingCheckins = value;
                RaisePropertyChanged(nameof(TeeGroupBookingCheckins));
            }
        }

        private OrderDetail orderDetail;

        public OrderDetail OrderDetail
        {
            get => orderDetail;
            set
            {
                orderDetail = value;
                RaisePropertyChanged(nameof(OrderDetail));
            }
        }

        private List<OrderRefundItem> _OrderRefunds;

        public List<OrderRefundItem> OrderRefunds
        {
            get => _OrderRefunds;
            set
            {
                _OrderRefunds = value;
                RaisePropertyChanged(nameof(OrderRefunds));
            }
        }

        private string _refundTypes;

        public string RefundTypes
        {
            get => _refundTypes;
            set
            {
                _refundTypes = value;
                RaisePropertyChanged(nameof(RefundTypes));
            }
        }

        public bool IsBusyBusyPurchaseHistory
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }

        private bool isOpen;
        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; RaisePropertyChanged("IsOpen"); }
        }
        private decimal totalAmount;
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaisePropertyChanged(nameof(TotalAmount));
            }
        }

        private decimal taxAmount;
        public decimal TaxAmount
        {
            get { return taxAmount; }
            set
            {
                taxAmount = value;
                RaisePropertyChanged(nameof(TaxAmount));
            }
        }

        private decimal grandTotal;
        public decimal GrandTotal
        {
            get { return grandTotal; }
            set
            {
                grandTotal = value;
                RaisePropertyChanged(nameof(GrandTotal));
            }
        }

        public decimal Paid
        {
            get => GetPropertyValue<decimal>("Paid");
            set => SetPropertyValue(value, "Paid");
        }

        public List<OrderLineItem> OrderLineItemsList
        {
            get => GetPropertyValue<List<OrderLineItem>>("OrderLineItemsList");
            set => SetPropertyValue(value, "OrderLineItemsList");
        }

        public List<OrderTips> OrderTips
        {
            get => GetPropertyValue<List<OrderTips>>("OrderTips");
            set => SetPropertyValue(value, "OrderTips");
        }
        private int totalItems;
        public int TotalItems
        {
            get { return totalItems; }
            set
            {
                totalItems = value;
                RaisePropertyChanged(nameof(TotalItems));
            }
        }
        private bool pushChaseHistoryVoid;
        public bool PushChaseHistoryVoid
        {
            get { return pushChaseHistoryVoid; }
            set
            {
                pushChaseHistoryVoid = value;
                RaisePropertyChanged(nameof(PushChaseHistoryVoid));
            }
        }

        /// <summary>
        /// A 1-based page number for the membership ledger list. Searches and resets set it to 1,
        /// and next/previous move it by one before each fetch.
        /// </summary>
        public int paymenthistoryurrentPage = 1;
        /// <summary>
        /// The value 10 that the reset methods copy into PaymentHistoryPageSize and that the paging
        /// methods pass straight through.
        /// </summary>
        private int paymentHistorypagesize = 10;
        /// <summary>
        /// Sent as the entity type with every loyalty ledger request.
        /// </summary>
        private string entityType = "member";
        /// <summary>
        /// Used only as the backing store of PurchaseHistoryPageSize.
        /// </summary>
        private int paymentHistoryPageSize = 10;
        /// <summary>
        /// Plain auto-properties: the searches read them and the reset methods null them, without
        /// raising change notification.
        /// </summary>
        public DateTime? PaymentHistoryStartDate { get; set; }
        public DateTime? PaymentHistoryEndDate { get; set; }
        public string PaymentHistorySearchTerm { get; set; }
        public string LoyaltyHistorySearchTerm { get; set; }
        /// <summary>
        /// Searches and resets set the membership list to null before fetching. The loyalty list
        /// below is kept and refilled in place instead.
        /// </summary>
        public ObservableCollection<MembershipLedger> PaymentHistoryMembershipLedgerList { get; set; }
        public ObservableCollection<LoyaltyLedger> PaymentHistoryLoyaltyLedgerList { get; set; }
        /// <summary>
        /// The page size passed by the search and reset methods. It holds 0 until assigned, and the
        /// reset methods set it to 10.
        /// </summary>
        public int PaymentHistoryPageSize { get; set; }
        public int? PaymentHistoryTotalPages { get; set; }
        public long CustomerId { get; set; }
        public long ClubId { get; set; }

        /// <summary>
        /// Requests one loyalty ledger page for CustomerId, filtered by LoyaltyHistorySearchTerm
        /// and the given club, page, size and date strings. The reply is handled in a callback:
        /// Unauthorized logs out, OK updates the loyalty list and its paging, and any other status
        /// shows a message.
        /// </summary>
        public void LoyaltyHistoryPopulateRecords(long? clubid, int? currentPage, int? pagesize, string fromDate, string toDate)
        {
            try
            {
                // The arguments are passed through unchanged. The search term and the customer
                // come from properties rather than parameters.
                POSDataAccess.GetLoyaltyListByClubId(
                LoyaltyHistorySearchTerm,
                CustomerId,
                clubid,
                entityType,
                currentPage,
                pagesize,
                fromDate,
                toDate,
                1, xx =>
                {
                    // The busy flag is raised inside the callback, so it only becomes true once
                    // the reply arrives, not while the request is in flight.
                    IsBusy = true;
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // On Unauthorized the list and paging are left as they were; only the
                        // logout runs and the busy flag is cleared.
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The body is read on the callback's thread. Only the collection and
                        // paging updates go through the dispatcher, because a WPF-bound
                        // ObservableCollection has to change on the UI thread.
                        LoyaltyLedgerResponseBody response = JsonConvert.DeserializeObject<LoyaltyLedgerResponseBody>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A null Record only clears the busy flag. A Record whose Status is
                            // not 1 leaves the list and paging as they were.
                            if (response.Record != null)
                            {
                                if (response.Status == 1)
                                {
                                    // The same collection is kept and refilled rather than
                                    // replaced, because the auto-property raises no change
                                    // notification. Bound views follow the collection's own change
                                    // events instead.
                                    if (PaymentHistoryLoyaltyLedgerList == null)
                                    {
                                        PaymentHistoryLoyaltyLedgerList = new ObservableCollection<LoyaltyLedger>();
                                    }
                                    // Clear then AddRange swaps out the previous page's rows. For
                                    // example, a reply for page 2 of 5 with 10 ledgers leaves
                                    // exactly those 10 rows, with TotalPages 5 and CurrentPage 2.
                                    PaymentHistoryLoyaltyLedgerList.Clear();
                                    PaymentHistoryLoyaltyLedgerList.AddRange<LoyaltyLedger>(response.Record.LoyaltyLedgers.ToList<LoyaltyLedger>());
                                    LoyaltyHistoryTotalPages = response.TotalPages;
                                    LoyaltyHistoryCurrentPage = response.Page;
                                    IsBusy = false;
                                    // Once a page has loaded, the view leaves search mode, so a
                                    // later call is treated as ordinary paging.
                                    if (paymentHistoryIsSearchMode)
                                    {
                                        paymentHistoryIsSearchMode = false;
                                    }
                                }
                            }
                            else
                            {
                                IsBusy = false;
                            }
                        }));

                    }
                    else
                    {
                        // Any status other than OK or Unauthorized shows this generic message and
                        // leaves the collection untouched.
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions thrown out of the data-access call go to the shared handler with its
                // flag set to true.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Checks the date range, restarts at page 1 in search mode, and fetches membership ledger
        /// rows between the chosen dates. PaymentHistorySearch takes exactly the same steps.
        /// </summary>
        public void LedgerHistorySearch()
        {
            // Convert.ToDateTime turns an unset nullable into DateTime.MinValue. With no end date,
            // any set start date compares as greater, and the inner null check lets that case
            // through as a start-only search. With both dates set and the start one day after the
            // end, the message shows and nothing is fetched.
            if (Convert.ToDateTime(PaymentHistoryStartDate) > Convert.ToDateTime(PaymentHistoryEndDate))
            {
                if (PaymentHistoryEndDate != null)
                {
                    System.Windows.MessageBox.Show("Start date is greater than end date.", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return;
                }
            }

            // The flag was just set, so this branch always runs. Every search therefore restarts
            // from page 1 and drops the current ledger list.
            paymentHistoryIsSearchMode = true;
            if (paymentHistoryIsSearchMode)
            {
                paymenthistoryurrentPage = 1;
                PaymentHistoryMembershipLedgerList = null;
            }
            // Each bound becomes yyyy-MM-dd text, or stays null when it is unset, so the request
            // can leave out either end of the range.
            paymentHistoryFromDate = (PaymentHistoryStartDate == null) ? null : Convert.ToDateTime(PaymentHistoryStartDate).ToString("yyyy-MM-dd");
            paymentHistoryToDate = (PaymentHistoryEndDate == null) ? null : Convert.ToDateTime(PaymentHistoryEndDate).ToString("yyyy-MM-dd");
            // The club comes from ApplicationData.Instance.SelectedCourse.Club. A null course or
            // club there throws NullReferenceException before any request is made.
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize, paymentHistoryFromDate, paymentHistoryToDate);
        }

        /// <summary>
        /// Same steps as LedgerHistorySearch: the range check, the reset to page 1 in search mode,
        /// and the fetch with yyyy-MM-dd bounds.
        /// </summary>
        public void PaymentHistorySearch()
        {
            if (Convert.ToDateTime(PaymentHistoryStartDate) > Convert.ToDateTime(PaymentHistoryEndDate))
            {
                if (PaymentHistoryEndDate != null)
                {
                    System.Windows.MessageBox.Show("Start date is greater than end date.", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                    return;
                }
            }

            paymentHistoryIsSearchMode = true;
            if (paymentHistoryIsSearchMode)
            {
                paymenthistoryurrentPage = 1;
                PaymentHistoryMembershipLedgerList = null;
            }
            paymentHistoryFromDate = (PaymentHistoryStartDate == null) ? null : Convert.ToDateTime(PaymentHistoryStartDate).ToString("yyyy-MM-dd");
            paymentHistoryToDate = (PaymentHistoryEndDate == null) ? null : Convert.ToDateTime(PaymentHistoryEndDate).ToString("yyyy-MM-dd");
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize, paymentHistoryFromDate, paymentHistoryToDate);
        }

        /// <summary>
        /// Clears every membership ledger filter and fetches page 1 unfiltered, with a page size of
        /// 10. It does not touch the search-mode flag or the loyalty list.
        /// </summary>
        public void PaymentHistoryClearSearch()
        {
            PaymentHistoryMembershipLedgerList = null;
            PaymentHistoryTotalPages = null;
            paymenthistoryurrentPage = 1;
            PaymentHistoryPageSize = paymentHistorypagesize;
            paymentHistoryFromDate = null;
            paymentHistoryToDate = null;
            PaymentHistoryStartDate = null;
            PaymentHistoryEndDate = null;
            // The search term is reset to an empty string, not null.
            PaymentHistorySearchTerm = string.Empty;
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize, null, null);
        }

        /// <summary>
        /// Runs the same reset and unfiltered page-1 fetch as PaymentHistoryClearSearch. Nothing
        /// passed in this request sets it apart from the other reset methods.
        /// </summary>
        public void ShowAccrualHistory()
        {
            PaymentHistoryMembershipLedgerList = null;
            PaymentHistoryTotalPages = null;
            paymenthistoryurrentPage = 1;
            PaymentHistoryPageSize = paymentHistorypagesize;
            paymentHistoryFromDate = null;
            paymentHistoryToDate = null;
            PaymentHistoryStartDate = null;
            PaymentHistoryEndDate = null;
            PaymentHistorySearchTerm = string.Empty;
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize, null, null);
        }

        /// <summary>
        /// Runs the same reset and unfiltered page-1 fetch as PaymentHistoryClearSearch and
        /// ShowAccrualHistory, with identical arguments.
        /// </summary>
        public void ShowCashHistory()
        {
            PaymentHistoryMembershipLedgerList = null;
            PaymentHistoryTotalPages = null;
            paymenthistoryurrentPage = 1;
            PaymentHistoryPageSize = paymentHistorypagesize;
            paymentHistoryFromDate = null;
            paymentHistoryToDate = null;
            PaymentHistoryStartDate = null;
            PaymentHistoryEndDate = null;
            PaymentHistorySearchTerm = string.Empty;
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize, null, null);
        }


        /// <summary>
        /// Moves the counter forward before fetching. The request passes paymentHistorypagesize and
        /// null dates, not PaymentHistoryPageSize or the stored date strings. So after a dated
        /// search on page 1, this fetches page 2 of 10 rows with no date bounds.
        /// </summary>
        public void PaymentHistoryGetNextPage()
        {
            paymenthistoryurrentPage++;
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, paymentHistorypagesize, null, null);
        }

        /// <summary>
        /// Moves the counter back by one before fetching, using the same size of 10 and null date
        /// bounds as the next-page method.
        /// </summary>
        public void PaymentHistoryGetPreviousPage()
        {
            paymenthistoryurrentPage--;
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, paymentHistorypagesize, null, null);
        }
    }
}
