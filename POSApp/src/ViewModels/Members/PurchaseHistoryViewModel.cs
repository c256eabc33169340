/*
 * Lists a course's member purchase orders page by page and lets staff open a receipt, delete an
 * order, refund it or export the rows. Orders come from one endpoint in two modes, recent or
 * search; `isSearchMode` picks which mode is live, and each mode keeps its page state and last
 * page in `RecentOrdersDetail` or `SearchCustomerOrdersDetail`. Each page that arrives is appended
 * to the bound `OrderList`, and `SetControlVisibility` shows or hides the paging buttons from
 * `CurrentPage` and `TotalPages`. The constructor fills the option lists, and `OnImportsSatisfied`
 * loads the first page and subscribes to new-order and void events. `Add_Content_To_PDF` turns the
 * receipt properties into a four-column iTextSharp table.
 */
using AuthorizeNet.Api.Contracts.V1;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Models;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

using Task = System.Threading.Tasks.Task;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// MEF builds this view model with the parameterless importing constructor and only then sets
    /// the [Import] properties, so nothing in the constructor may touch `EventAggregator`,
    /// `RegionManager` or `ServiceLocator`; `OnImportsSatisfied` is the first point where they are
    /// set.
    /// </summary>
    [Export(typeof(PurchaseHistoryViewModel))]
    public class PurchaseHistoryViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Properties
        /// <summary>
        /// Chooses both the request path (search or recent) and which cached page list
        /// `OrdersForCurrentMode` returns; `SearchOrder` sets it, and `RecentOrder` and
        /// `ResetToLatestRecentOrders` clear it.
        /// </summary>
        private bool isSearchMode;
        /// <summary>
        /// Tokens returned by the two `Subscribe` calls in `OnImportsSatisfied`, kept so those
        /// subscriptions can be referred to later.
        /// </summary>
        private SubscriptionToken NewOrdersAvailableEventToken;
        private SubscriptionToken VoidOrderAvailableEventToken;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand OpenReceiptCommand { get; set; }
        public ICommand GetOrderDetailCommand { get; set; }
        public ICommand VoidCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand PrintCommand { get; set; }
        public ICommand CreatePdfCommand { get; set; }
        public ICommand ActionStatusCommand { get; set; }
        public ICommand OrderCancelledCommand { get; set; }
        public ICommand RecentOrderCommand { get; set; }
        public ICommand SeeNewOrdersCommand { get; set; }
        public ICommand UnPaidCommand { get; set; }
        public ICommand PartiallyPaidCommand { get; set; }
        public ICommand PaidCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ExportCommand { get; set; }
        public ICommand ExportAllCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }
        public ICommand RefundCommand { get; set; }

        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private int _SelectedPage;
        /// <summary>
        /// Setting a page through this property also sends a request at once: `GetNextPage` asks
        /// for `CurrentPage + 1`, not for the value just assigned.
        /// </summary>
        public int SelectedPage
        {
            get { return _SelectedPage; }
            set
            {
                _SelectedPage = value;
                this.RaisePropertyChanged("SelectedPage");
                GetNextPage();
            }
        }

        private CustomerOrder _SelectedOrder;
        public CustomerOrder SelectedOrder
        {
            get { return _SelectedOrder; }
            set
            {
                _SelectedOrder = value;
                this.RaisePropertyChanged("SelectedOrder");
            }
        }

        private ObservableCollection<CustomerOrder> _OrderList;
        public ObservableCollection<CustomerOrder> OrderList
        {
            get { return _OrderList; }
            set
            {
                _OrderList = value;
                this.RaisePropertyChanged("OrderList");
            }
        }
        /// <summary>
        /// Holds only the records of the most recent search response, replaced on each search page
        /// rather than added to.
        /// </summary>
        List<CustomerOrder> MasterOrderList { get; set; }


        private List<int> _DisplayRecordList;
        public List<int> DisplayRecordList
        {
            get { return _DisplayRecordList; }
            set
            {
                _DisplayRecordList = value;
                this.RaisePropertyChanged("DisplayRecordList");
            }
        }

        private List<ActionStatus> _ActionStatusList;
        public List<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set
            {
                _ActionStatusList = value;
                this.RaisePropertyChanged("ActionStatusList");
            }
        }

        private List<PaymentTypeList> _paymentTypeList;
        public List<PaymentTypeList> PaymentTypeList
        {
            get { return _paymentTypeList; }
            set
            {
                _paymentTypeList = value;
                this.RaisePropertyChanged("PaymentTypeList");
            }
        }

        private PaymentTypeList selectedPaymentType;
        public PaymentTypeList SelectedPaymentType
        {
            get { return selectedPaymentType; }
            set
            {
                selectedPaymentType = value;
                this.RaisePropertyChanged("SelectedPaymentType");
            }
        }

        private ActionStatus _SelectedActionItem;
        /// <summary>
        /// Choosing an action runs it at once through `DoOnActionSelection`, but only when an order
        /// is already selected; a null item or no selected order only raises the change
        /// notification.
        /// </summary>
        public ActionStatus SelectedActionItem
        {
            get { return _SelectedActionItem; }
            set
            {
                _SelectedActionItem = value;
                this.RaisePropertyChanged("SelectedActionItem");
                if (value != null)
                {

                    if (SelectedOrder != null)
                    {
                        DoOnActionSelection();
                    }
                }
            }
        }

        #region ExportPara
        private List<string> _exportOptions;
        public List<string> ExportOptions
        {
            get { return _exportOptions; }
            set
            {
                _exportOptions = value;
                this.RaisePropertyChanged("ExportOptions");
            }
        }

        private string _selectedExportOption;
        public string SelectedExportOption
        {
            get { return _selectedExportOption; }
            set
            {
                _selectedExportOption = value;
                this.RaisePropertyChanged("SelectedExportOption");
            }
        }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        #endregion
        private bool isOpen;
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                this.RaisePropertyChanged("IsOpen");
            }
        }
        #region ReceiptPara

        private bool isRefundOpen;
        public bool IsRefundOpen
        {
            get { return isRefundOpen; }
            set
            {
                isRefundOpen = value;
                this.RaisePropertyChanged("IsRefundOpen");
            }
        }

        private string saleNumber;
        public string SaleNumber
        {
            get { return saleNumber; }
            set
            {
                saleNumber = value;
                this.RaisePropertyChanged("SaleNumber");
            }
        }

        private string saleDate;
        public string SaleDate
        {
            get { return saleDate; }
            set
            {
                saleDate = value;
                this.RaisePropertyChanged("SaleDate");
            }
        }

        private int totalItems;
        public int TotalItems
        {
            get { return totalItems; }
            set
            {
                totalItems = value;
                this.RaisePropertyChanged("TotalItems");
            }
        }

        private decimal totalAmount;
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }

        private decimal grandTotal;
        public decimal GrandTotal
        {
            get { return grandTotal; }
            set
            {
                grandTotal = value;
                this.RaisePropertyChanged("GrandTotal");
            }
        }

        private decimal paid;
        public decimal Paid
        {
            get { return paid; }
            set
            {
                paid = value;
                this.RaisePropertyChanged("Paid");
            }
        }

        private decimal taxAmount;
        public decimal TaxAmount
        {
            get { return taxAmount; }
            set
            {
                taxAmount = value;
                this.RaisePropertyChanged("TaxAmount");
            }
        }

        private List<OrderDetailMenuItem> menuItems;
        public List<OrderDetailMenuItem> MenuItems
        {
            get { return menuItems; }
            set
            {
                menuItems = value;
                this.RaisePropertyChanged("MenuItems");
            }
        }

        private OrderDetail orderDetail;
        public OrderDetail OrderDetail
        {
            get { return orderDetail; }
            set
            {
                orderDetail = value;
                this.RaisePropertyChanged("OrderDetail");
            }
        }
        private List<TeeBooking> teeBookings;
        public List<TeeBooking> TeeBookings 
        {
            get { return teeBookings; }
            set
            {
                teeBookings = value;
                this.RaisePropertyChanged("TeeBookings");
            }
        }

        private List<TeeGroupBookingCheckin> teeGroupBookingCheckins;
        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins
        {
            get { return teeGroupBookingCheckins; }
            set
            {
                teeGroupBookingCheckins = value;
                this.RaisePropertyChanged("TeeGroupBookingCheckins");
            }
        }
        #endregion

        private bool _ActionStatusPopUpOpen;
        public bool ActionStatusPopUpOpen
        {
            get { return _ActionStatusPopUpOpen; }
            set
            {
                _ActionStatusPopUpOpen = value;
                this.RaisePropertyChanged("ActionStatusPopUpOpen");
            }
        }

        private DateTime? _fromDate;
        public DateTime? FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                this.RaisePropertyChanged("FromDate");
            }
        }

        private DateTime? _toDate;
        public DateTime? ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                this.RaisePropertyChanged("ToDate");
            }
        }

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                this.RaisePropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Status text shown above the grid; the request methods overwrite it with "Search Results
        /// ", "No Results Found" or "Something went wrong".
        /// </summary>
        private string _ordersListingStatus = "Recent Orders";
        public string OrdersListingStatus
        {
            get
            { return _ordersListingStatus; }
            set
            {
                _ordersListingStatus = value;
                RaisePropertyChanged("OrdersListingStatus");
            }
        }

        private Visibility previousButtonVisibility;
        public Visibility PreviousButtonVisibility
        {
            get { return previousButtonVisibility; }
            set
            {
                previousButtonVisibility = value;
                this.RaisePropertyChanged("PreviousButtonVisibility");
            }
        }

        private Visibility nextButtonVisibility;
        public Visibility NextButtonVisibility
        {
            get { return nextButtonVisibility; }
            set
            {
                nextButtonVisibility = value;
                this.RaisePropertyChanged("NextButtonVisibility");
            }
        }

        private Visibility recentOrderButtonVisibility;
        public Visibility RecentOrderButtonVisibility
        {
            get { return recentOrderButtonVisibility; }
            set
            {
                recentOrderButtonVisibility = value;
                this.RaisePropertyChanged("RecentOrderButtonVisibility");
            }
        }

        private Visibility seeNewOrdersRadRadioButtonVisibility;
        public Visibility SeeNewOrdersRadRadioButtonVisibility
        {
            get { return seeNewOrdersRadRadioButtonVisibility; }
            set
            {
                seeNewOrdersRadRadioButtonVisibility = value;
                this.RaisePropertyChanged("SeeNewOrdersRadRadioButtonVisibility");
            }
        }

        private int _totalPages;
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }

        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                this.RaisePropertyChanged("PageSize");
            }
        }

        private int _currentPage;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// The three payment flags act like radio buttons: making one true clears the other two
        /// through their setters. Setting one to false selects nothing else, so all three can end
        /// up false.
        /// </summary>
        private bool isCash;
        public bool IsCash
        {
            get { return isCash; }
            set
            {
                isCash = value;
                // The nested setters receive false, so their own `if` blocks are skipped and the
                // chain stops after one level. For example, with `IsCard` true, setting `IsCash`
                // true sets `IsCard` and `IsVoucher` to false and nothing more.
                if (IsCash)
                {
                    IsCard = false;
                    IsVoucher = false;
                }
                this.RaisePropertyChanged("IsCash");
            }
        }


        private bool isVoucher;
        public bool IsVoucher
        {
            get { return isVoucher; }
            set
            {
                isVoucher = value;
                if (IsVoucher)
                {
                    IsCard = false;
                    IsCash = false;
                }
                this.RaisePropertyChanged("IsVoucher");
            }
        }

        private bool isCard;
        public bool IsCard
        {
            get { return isCard; }
            set
            {
                isCard = value;
                if (IsCard)
                {
                    IsVoucher = false;
                    IsCash = false;
                }
                this.RaisePropertyChanged("IsCard");
            }
        }
        private string _reasonOfRefund;
        public string ReasonOfRefund
        {
            get { return _reasonOfRefund; }
            set
            {
                _reasonOfRefund = value;
                this.RaisePropertyChanged("ReasonOfRefund");
            }
        }

        /// <summary>
        /// Kept as text for the input box and parsed with `Convert.ToInt32` only when `OnRefund`
        /// sends the request.
        /// </summary>
        private string _refundAmount;
        public string RefundAmount
        {
            get { return _refundAmount; }
            set
            {
                _refundAmount = value;
                this.RaisePropertyChanged("RefundAmount");
            }
        }

        /// <summary>
        /// Start and end of the voucher refund period; only the voucher branch of `OnRefund` sends
        /// them, as yyyy-MM-dd strings. The constructor sets both to the current time.
        /// </summary>
        private DateTime _fromDateRefund;
        public DateTime FromDateRefund
        {
            get { return _fromDateRefund; }
            set
            {
                _fromDateRefund = value;
                this.RaisePropertyChanged("FromDateRefund");
            }
        }

        private DateTime _toDateRefund;
        public DateTime ToDateRefund
        {
            get { return _toDateRefund; }
            set
            {
                _toDateRefund = value;
                this.RaisePropertyChanged("ToDateRefund");
            }
        }

        private List<OrderRefundItem> _OrderRefunds;
        public List<OrderRefundItem> OrderRefunds
        {
            get { return _OrderRefunds; }
            set
            {
                _OrderRefunds = value;
                this.RaisePropertyChanged("OrderRefunds");
            }
        }

        private ObservableCollection<OrderRefundLineItem> _OrderRefundLineItems;
        public ObservableCollection<OrderRefundLineItem> OrderRefundLineItems
        {
            get { return _OrderRefundLineItems; }
            set
            {
                _OrderRefundLineItems = value;
                this.RaisePropertyChanged("OrderRefundLineItems");
            }
        }

        private int? _totalOrderRefundLineItem;
        public int? _TotalOrderRefundLineItem
        {
            get { return _totalOrderRefundLineItem; }
            set
            {
                _totalOrderRefundLineItem = value;
                this.RaisePropertyChanged("_TotalOrderRefundLineItem");
            }
        }

        private decimal? _totalAmountOrderRefundLineItem;
        public decimal? _TotalAmountOrderRefundLineItem
        {
            get { return _totalAmountOrderRefundLineItem; }
            set
            {
                _totalAmountOrderRefundLineItem = value;
                this.RaisePropertyChanged("_TotalAmountOrderRefundLineItem");
            }
        }

        private decimal? refundTaxAmount;

        public decimal? RefundTaxAmount
        {
            get { return refundTaxAmount; }
            set
            {
                refundTaxAmount = value;
                this.RaisePropertyChanged("RefundTaxAmount");
            }
        }

        private string _refundTypes;

        public string RefundTypes
		{
            get { return _refundTypes; }
            set
            {
                _refundTypes = value;
                this.RaisePropertyChanged("RefundTypes");
			}
		}

		#endregion

		[ImportingConstructor]
        public PurchaseHistoryViewModel()
        {
            // Commands are created first so that bindings resolving against the new instance find
            // them set.
            InitCommand();
            IsRefundOpen = false;
            IsCash = true;
            FromDateRefund = System.DateTime.Now;
            ToDateRefund = System.DateTime.Now;
            OrderList = new ObservableCollection<CustomerOrder>();
            PopulateExportOptions();
            PopulateStatusData();
            // `PaymentTypeList` must be filled before any call to `RecentOrder`, which filters it
            // with `Where`; a null list would throw there.
            PopulatePaymentTypeData();
            // Only resets filters, page fields and button visibility; no request is sent until
            // `OnImportsSatisfied` calls `RecentOrder`.
            ResetToLatestRecentOrders();
        }

        /// <summary>
        /// Runs after MEF has set the imports, so the event aggregator is available here for the
        /// first time. It loads the first recent page and then subscribes to the two events.
        /// </summary>
        public void OnImportsSatisfied()
        {
            RecentOrder(null);
            // A new-order event only shows the "see new orders" button; the list is reloaded when
            // that button's command runs.
            NewOrdersAvailableEventToken = EventAggregator.GetEvent<NewOrdersAvailableEvent>().Subscribe(pongMessage =>
            {
                SeeNewOrdersRadRadioButtonVisibility = Visibility.Visible;
            });
            // A voided order received from the aggregator replaces its old copy in both cached
            // page lists, after which the grid is rebuilt from the current mode's list.
            VoidOrderAvailableEventToken = EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Subscribe((voideOrder) =>
            {
                // The loop changes only the cached lists, never `OrderList`, so enumerating
                // `OrderList` stays valid; `OrderList` itself is replaced once the loop has
                // finished.
                foreach (var order in OrderList)
                {
                    if (voideOrder != null && order.ID == voideOrder.ID)
                    {
                        var orderToReplace = OrderList.Where(x => x.ID == order.ID).FirstOrDefault();

                        orderToReplace = voideOrder;

                        // `orderToReplace` has been reassigned to the incoming order, so the
                        // incoming order is what gets written into the caches.
                        ReplaceOrderLocally(orderToReplace);

                    }
                }
                IsOpen = false;
                // The rebuilt grid holds only the cached list for the current mode, which is the
                // last page received, not every page appended so far. A null cache leaves the grid
                // unchanged.
                var orders = OrdersForCurrentMode();
                if (orders != null)
                {
                    OrderList = new ObservableCollection<CustomerOrder>(orders);
                }

            });
        }

        #region Custom Methods
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            OpenReceiptCommand = new DelegateCommand<CustomerOrder>(OpenReceiptDetails);
            ActionStatusCommand = new DelegateCommand(OpenStatsList);
            PaidCommand = new DelegateCommand(PaidRows);
            UnPaidCommand = new DelegateCommand(UnpaidRows);
            PartiallyPaidCommand = new DelegateCommand(PartiallyPaidRows);
            OrderCancelledCommand = new DelegateCommand(OrderCancelledRows);
            RecentOrderCommand = new DelegateCommand<object>(RecentOrder);
            SeeNewOrdersCommand = new DelegateCommand<object>(SeeNewOrdersCommandHandler);
            SearchCommand = new DelegateCommand<object>(SearchOrder);
            ExportCommand = new DelegateCommand(OnExportToExcel);
            ExportAllCommand = new DelegateCommand(OnExportAll);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            RefundCommand = new DelegateCommand(OnRefund);
        }

        /// <summary>
        /// Returns to the unfiltered listing: it clears the search inputs, selects the payment type
        /// whose Id is null, resets the recent-order page state, empties the grid and requests the
        /// next page. The parameter is not used.
        /// </summary>
        private void RecentOrder(object dataGrid)
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            SelectedPaymentType = this.PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
            // Page size, current page and total pages come from `RecentOrdersDetail` after its
            // reset. `GetNextPage` then requests `CurrentPage + 1`, so the reset value of the
            // current page decides which page loads first.
            RecentOrdersDetail.setDefault();
            PageSize = RecentOrdersDetail.pageSize;
            CurrentPage = RecentOrdersDetail.currentPage;
            TotalPages = RecentOrdersDetail.totalPage;
            // The grid must be a non-null empty collection before the request, because
            // `AssignResult` appends to it without checking for null.
            OrderList = new ObservableCollection<CustomerOrder>();
            // The request runs asynchronously, so the status text and button visibility below are
            // set before any page arrives. `AssignResult` updates the visibility again when the
            // response comes in.
            GetNextPage();
            OrdersListingStatus = "Recent Orders";
            
            SetControlVisibility();
        }

        /// <summary>
        /// `ResetToLatestRecentOrders` hides the "see new orders" button, which `RecentOrder` alone
        /// would leave visible. The status is set last so that "New Orders" replaces the "Recent
        /// Orders" text written by `RecentOrder`.
        /// </summary>
        private void SeeNewOrdersCommandHandler(object dataGrid)
        {
            ResetToLatestRecentOrders();
            RecentOrder(dataGrid);
            OrdersListingStatus = "New Orders";
        }

        /// <summary>
        /// Resets search inputs, page state and all four buttons to collapsed without sending a
        /// request and without touching `OrderList`.
        /// </summary>
        private void ResetToLatestRecentOrders()
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;            
            isSearchMode = false;
            RecentOrdersDetail.setDefault();
            PageSize = RecentOrdersDetail.pageSize;
            CurrentPage = RecentOrdersDetail.currentPage;
            TotalPages = RecentOrdersDetail.totalPage;
            NextButtonVisibility = Visibility.Collapsed;
            PreviousButtonVisibility = Visibility.Collapsed;
            RecentOrderButtonVisibility = Visibility.Collapsed;
            SeeNewOrdersRadRadioButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Starts a new search from the text and date inputs. It snapshots them into
        /// `SearchCustomerOrdersDetail` so later paging reuses the same filter, clears the grid,
        /// and posts the first search page.
        /// </summary>
        private void SearchOrder(object dataGrid)
        {
            // A null date converts to `DateTime.MinValue`. So a from-date with no to-date compares
            // as later and stops here, while a to-date with no from-date passes.
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                MessageBox.Show("Start Date should be greater than End Date", "Fenvoria");
                return;
            }
            // Switching mode before the request means `OrdersForCurrentMode` and later paging
            // calls use the search cache from here on.
            isSearchMode = true;
            SearchCustomerOrdersDetail.setDefault();
            SearchCustomerOrdersDetail.searchString = SearchText;
            SearchCustomerOrdersDetail.fromDate = FromDate;
            SearchCustomerOrdersDetail.toDate = ToDate;
            SearchCustomerOrdersDetail.currentPage = 1;
            PageSize = SearchCustomerOrdersDetail.pageSize;
            CurrentPage = SearchCustomerOrdersDetail.currentPage;
            TotalPages = SearchCustomerOrdersDetail.totalPage;
            // The grid is set to null rather than emptied; `SearchCustomerOrdersRequest` creates a
            // new collection when the first results arrive.
            OrderList = null;
            SetControlVisibility();
            var course = ApplicationData.Instance.SelectedCourse;
            OrdersListingStatus = "Searching Orders......";
            // Dates go to the server as yyyy-MM-dd, or as empty strings when unset, and the search
            // text is trimmed. Page index and size come from the search state just reset.
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel()
            {
                StartDate = FromDate.HasValue? FromDate.Value.ToString("yyyy-MM-dd"):string.Empty,
                EndDate = ToDate.HasValue? ToDate.Value.ToString("yyyy-MM-dd"):string.Empty,
                SearchString = SearchText != null ? SearchText.Trim() : string.Empty,
                PaymentType = "0",
                CourseID = course.ID,
                PageIndex = CurrentPage,
                PageSize = PageSize
            };

            var jsonString = JsonConvert.SerializeObject(courseOrderRequest);

            // Fire-and-forget: this is an async void method, so `SearchOrder` returns before the
            // response and any exception is handled inside it.
            SearchCustomerOrdersRequest(courseOrderRequest);

        }

        /// <summary>
        /// Handles one search page. It posts the request, and when the server status is 1 it stores
        /// the page state and records in `SearchCustomerOrdersDetail` and appends the records to
        /// the grid. It always clears `IsBusy` when it finishes, including after a caught
        /// exception.
        /// </summary>
        private async void SearchCustomerOrdersRequest(ListOfCourseOrderRequestModel courseOrderRequest)
        {
            try
            {
                // When started from the UI thread, the await resumes on that thread, so the grid
                // can be changed directly below, unlike in `AssignResult`.
                var response = await ClientPostRequest("Customers/MemberPurchaseOrder", courseOrderRequest);

                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {

                    // `.Result` blocks until the body has been read; deserialisation failures
                    // surface here and are handled by the catch.
                    ListOfCourseOrderResponseModel orderListResponse = response.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                    if (orderListResponse.Status == 1)
                    {
                        SearchCustomerOrdersDetail.currentPage = orderListResponse.Page;
                        SearchCustomerOrdersDetail.pageSize = orderListResponse.PageSize;
                        SearchCustomerOrdersDetail.totalPage = orderListResponse.TotalPages;
                        SearchCustomerOrdersDetail.orderList = orderListResponse.Record.ToList();

                        // Needed because `SearchOrder` sets the grid to null; later pages find it
                        // non-null and append to it.
                        if (OrderList == null)
                        {
                            OrderList = new ObservableCollection<CustomerOrder>();
                        }
                        // Records are appended, not replaced, so moving to another page adds rows
                        // below the rows already shown.
                        OrderList.AddRange(orderListResponse.Record.ToList());
                        TotalPages = orderListResponse.TotalPages;
                        CurrentPage = orderListResponse.Page;
                        PageSize = orderListResponse.PageSize;
                        OrdersListingStatus = "Search Results ";
                        MasterOrderList = orderListResponse.Record.ToList();
                        SetControlVisibility();
                    }
                    else {
                        OrdersListingStatus = "No Results Found";
                    }
                }
            }
            catch (Exception ex)
            {
                OrdersListingStatus = "Something went wrong";
            }
            // Reached after success, a non-1 status and a caught exception alike, so the busy
            // indicator set by the paging methods is always cleared.
            IsBusy = false;
        }

        /// <summary>
        /// Filters the grid rows in memory by one user field per order. The argument must be
        /// non-null, since `ToLower` is called on it.
        /// </summary>
        private List<CustomerOrder> GetFilteredOrder(string lowerCaseSearchString)
        {

            lowerCaseSearchString = lowerCaseSearchString.ToLower();

            // Only the first non-null field among first name, last name, email and mobile number
            // is tested. For example, with first name "Ann", last name "Smith" and search "smi",
            // only "ann" is checked, so the order does not match.
            return OrderList.Where(x => (x.User.FirstName != null) ? x.User.FirstName.ToLower().Contains(lowerCaseSearchString) :
                                            (x.User.LastName != null) ? x.User.LastName.ToLower().Contains(lowerCaseSearchString) :
                                            (x.User.Email != null) ? x.User.Email.ToLower().Contains(lowerCaseSearchString) :
                                            (x.User.MobileNo != null) ? x.User.MobileNo.ToLower().Contains(lowerCaseSearchString) : false).ToList();
        }

        private void NextPageCommandHandler()
        {
            GetNextPage();
        }

        private void PreviousPageCommandHandler()
        {
            GetPreviousPage();
        }

        private void UnpaidRows()
        {
        }

        private void OrderCancelledRows()
        {

        }

        private void PaidRows()
        {
        }

        private void PartiallyPaidRows()
        {
        }

        private void OpenStatsList()
        {

        }

        private void ViewLoaded()
        {
        }

        /// <summary>
        /// Opens a modal receipt window for the order. A null ID becomes 0 through
        /// `GetValueOrDefault`.
        /// </summary>
        private void OpenReceiptDetails(CustomerOrder data)
        {
            // `ShowDialog` blocks this command until the window closes. The event aggregator is
            // passed to the popup.
            ReceiptPopupView obj = new ReceiptPopupView(data.ID.GetValueOrDefault(),EventAggregator);
            obj.ShowDialog();
        }

        /// <summary>
        /// After a Yes/No confirmation, it asks the server to delete the order. On server status 1
        /// it removes the order from both cached lists and rebuilds the grid from the current
        /// mode's cache. Answering No only clears the busy flag.
        /// </summary>
        private void DeleteOrder(CustomerOrder order)
        {
            IsBusy = true;

            if (MessageBox.Show("Do you want to delete?", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteOrder(order.ID.Value.ToString(), new Action<IRestResponse>((xx) =>
                {
                    // Queued before the result is checked, so the busy flag is cleared for every
                    // response, including the empty-body return below.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {

                        // An empty body ends the handler with no message and no local change.
                        if (string.IsNullOrWhiteSpace(xx.Content))
                        {
                            return;
                        }
                        var returnlist = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);
                        if (returnlist.Status == 1)
                        {
                            // Runs in the callback, not through the dispatcher, because it changes
                            // only the cached lists and no UI-bound collection.
                            RemoveOrderLocally(order);
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The grid is rebuilt from the cache instead of removing one row,
                                // so it afterwards holds only the current mode's last cached page.
                                OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());

                                AlertManager.ShowAlert("Order deleted successfully", null);
                            }));
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert(xx.ErrorMessage);
                            }));
                        }

                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                }));
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Removes the order from both mode caches so that neither mode shows it again. `Remove`
        /// with a null match, when the ID is absent, leaves a list unchanged.
        /// </summary>
        private void RemoveOrderLocally(CustomerOrder order)
        {
            // delete order from SearchOrder Orderlist
            if (SearchCustomerOrdersDetail.orderList != null)
            {
                var orderToRemove = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                SearchCustomerOrdersDetail.orderList.Remove(orderToRemove);
            }

            // Delete Order from Recent Order list
            if (RecentOrdersDetail.orderList != null)
            {
                var orderToRemove = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                RecentOrdersDetail.orderList.Remove(orderToRemove);

            }
        }

        /// <summary>
        /// Returns the cached last page for the active mode. The result is null until that mode has
        /// received a response with status 1.
        /// </summary>
        private List<CustomerOrder> OrdersForCurrentMode()
        {
            if (isSearchMode)
            {
                return SearchCustomerOrdersDetail.orderList;
            }
            else
            {
                return RecentOrdersDetail.orderList;
            }
        }

        /// <summary>
        /// Swaps in the updated order at the same position in each cache, so both modes show the
        /// new copy. An ID that is missing gives a null match, `IndexOf` gives -1, and that list is
        /// left alone.
        /// </summary>
        private void ReplaceOrderLocally(CustomerOrder order)
        {
            // Replace order from SearchOrder Orderlist
            if (SearchCustomerOrdersDetail.orderList != null)
            {
                var orderToReplace = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                int ind = SearchCustomerOrdersDetail.orderList.IndexOf(orderToReplace);
                if (ind >= 0)
                {
                    SearchCustomerOrdersDetail.orderList[ind] = order;
                }
            }

            // Replace Order from Recent Order list
            if (RecentOrdersDetail.orderList != null)
            {
                var orderToReplace = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                int ind = RecentOrdersDetail.orderList.IndexOf(orderToReplace);
                if (ind >= 0)
                {
                    RecentOrdersDetail.orderList[ind] = order;
                }

            }

        }

        /// <summary>
        /// Writes the receipt to the given stream as an A4 PDF and closes the stream at the end, so
        /// the caller must not use it afterwards.
        /// </summary>
        private void GeneratePdf(FileStream fs)
        {
            // Margins are left, right, top and bottom in points.
            Document doc = new Document(iTextSharp.text.PageSize.A4, 25, 25, 30, 30);
            PdfWriter writer = PdfWriter.GetInstance(doc, fs);
            doc.AddAuthor("fenvoria llc");
            doc.AddCreator("fenvoria llc");
            doc.AddKeywords("fenvoria llc");
            doc.AddSubject("Receipt");
            doc.AddTitle("Receipt");
            doc.Open();
            PdfPTable table = new PdfPTable(4);
            doc.Add(Add_Content_To_PDF(table));
            // Content can only be added between `Open` and `Close`. The document is closed before
            // the writer, and both before the stream, so the PDF is finished before the stream is
            // released.
            doc.Close();
            writer.Close();
            fs.Close();

        }

        /// <summary>
        /// Fills the four-column table for one receipt: a centred sale number, the date, a header
        /// row, one numbered row per tee booking with a row per group member, one numbered row per
        /// menu item with a row per option, then item count, tax, grand total and amount paid. Both
        /// `TeeBookings` and `MenuItems` must be non-null.
        /// </summary>
        private PdfPTable Add_Content_To_PDF(PdfPTable tableLayout)
        {
            /*Column Width*/

            float[] headers = { 9, 30, 30, 30 };  //Header Widths
            // Widths are relative: 9, 30, 30 and 30 sum to 99, so the number column takes about 9%
            // of the table and each other column about 30%.
            tableLayout.SetWidths(headers);        //Set the pdf headers
            // The table spans 80% of the width between the page margins.
            tableLayout.WidthPercentage = 80;       //Set the PDF File witdh percentage
                                                    //This is the fonts
            BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            // Bold 12-point Helvetica for labels and headers and 11-point regular for values. The
            // sale number and date cells take no font and use iTextSharp's default.
            var normalFont = new Font(bf, 12, Font.BOLD);
            var font = new Font(bf, 11, Font.NORMAL);

            // Adding Header to the CEll
            tableLayout.AddCell(new PdfPCell(new Phrase($"Sale No : {SaleNumber}"))
            {
                Colspan = 4,
                Border = 0,
                PaddingBottom = 20,
                HorizontalAlignment = 1
            });
            // Each row must add up to four columns. Here one cell spans all four; otherwise later
            // cells would flow on into the next row.
            tableLayout.AddCell(new PdfPCell(new Phrase($"Date : {SaleDate}"))
            {
                Colspan = 4,
                Border = 0,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            // Alignment values follow iTextSharp's element constants: 0 is left, 1 is centre and 2
            // is right. A border of 0 draws none, and 1 draws a top rule only.
            tableLayout.AddCell(new PdfPCell(new Phrase("#", normalFont))
            {
                Border = 0,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase("Product", normalFont))
            {

                Border = 0,
                Colspan = 2,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase("SubTotal", normalFont))
            {

                Border = 0,
                PaddingBottom = 7,
                HorizontalAlignment = 2
            });

            // One counter numbers both loops, so menu items continue after the bookings. With two
            // bookings, the first menu item is numbered 3.
            var index = 1;

            // A booking row is the number cell plus a description spanning three columns. Its top
            // border separates it from the rows before it.
            foreach (var teeBooking in this.TeeBookings)
            {
                tableLayout.AddCell(new PdfPCell(new Phrase(index.ToString(), font))
                {
                    Border = 1,
                    PaddingBottom = 7,
                    HorizontalAlignment = 0
                });
                tableLayout.AddCell(new PdfPCell(new Phrase($"{teeBooking.TeeDate} | Booking {teeBooking.Id} | {teeBooking.Holes} Holes", font))
                {
                    Colspan = 3,
                    Border = 1,
                    PaddingBottom = 7,
                    HorizontalAlignment = 0
                });
                // Member rows are a blank cell, a name spanning two columns and a right-aligned
                // price, with no border, so they read as part of the booking above.
                foreach (var member in teeBooking.TeeBookingGroupMember)
                {
                    tableLayout.AddCell(new PdfPCell(new Phrase(" ", font))
                    {
                        Border = 0,
                        PaddingBottom = 7,
                        HorizontalAlignment = 0
                    });
                    tableLayout.AddCell(new PdfPCell(new Phrase($"{member.FirstName} {member.LastName}", font))
                    {
                        Border = 0,
                        Colspan = 2,
                        PaddingBottom = 7,
                        HorizontalAlignment = 0
                    });
                    // The "$0.00" format always shows two decimals; 12.5 prints as "$12.50".
                    tableLayout.AddCell(new PdfPCell(new Phrase(((decimal)member.Price).ToString("$0.00"), font))
                    {
                        Border = 0,
                        PaddingBottom = 7,
                        HorizontalAlignment = 2
                    });

                }
                index++;
            }

            // A menu item row is the number, a name spanning two columns and the unit price, with
            // a top rule.
            foreach (var MenuItem in this.MenuItems)
            {
                tableLayout.AddCell(new PdfPCell(new Phrase(index.ToString(), font))
                {
                    Border = 1,
                    PaddingBottom = 7,
                    HorizontalAlignment = 0
                });
                tableLayout.AddCell(new PdfPCell(new Phrase(MenuItem.MenuItemName, font))
                {
                    Colspan = 2,
                    Border = 1,
                    PaddingBottom = 7,
                    HorizontalAlignment = 0
                });
                tableLayout.AddCell(new PdfPCell(new Phrase(MenuItem.UnitPrice.ToString("$0.00"), font))
                {
                    Border = 1,
                    PaddingBottom = 7,
                    HorizontalAlignment = 2
                });
                // Option rows use the same blank, name and price layout as member rows, under
                // their item.
                foreach (var option in MenuItem.OrderMenuOptionDetail)
                {
                    tableLayout.AddCell(new PdfPCell(new Phrase(" ", font))
                    {
                        Border = 0,
                        PaddingBottom = 7,
                        HorizontalAlignment = 0
                    });
                    tableLayout.AddCell(new PdfPCell(new Phrase(option.MenuOptionName, font))
                    {
                        Border = 0,
                        Colspan = 2,
                        PaddingBottom = 7,
                        HorizontalAlignment = 0
                    });
                    tableLayout.AddCell(new PdfPCell(new Phrase(((decimal)option.MenuOptionPrice).ToString("$0.00"), font))
                    {
                        Border = 0,
                        PaddingBottom = 7,
                        HorizontalAlignment = 2
                    });
                }
                index++;
            }
            // A label spanning two columns, the item count and the total amount make up one
            // four-column row.
            tableLayout.AddCell(new PdfPCell(new Phrase("Total Items", normalFont))
            {
                Colspan = 2,
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase($"{TotalItems.ToString()}   Total", font))
            {
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase(TotalAmount.ToString("$0.00"), font))
            {
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 2
            });

            tableLayout.AddCell(new PdfPCell(new Phrase("Tax", normalFont))
            {
                Colspan = 3,
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase(TaxAmount.ToString("$0.00"), font))
            {
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 2
            });

            tableLayout.AddCell(new PdfPCell(new Phrase("Grand Total", normalFont))
            {
                Colspan = 3,
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase(GrandTotal.ToString("$0.00"), font))
            {
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 2
            });

            // The label always reads "Paid (Cash)", whatever payment type the order used.
            tableLayout.AddCell(new PdfPCell(new Phrase("Paid (Cash)", normalFont))
            {

                Colspan = 3,
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 0
            });
            tableLayout.AddCell(new PdfPCell(new Phrase(Paid.ToString("$0.00"), font))
            {
                Border = 1,
                PaddingBottom = 7,
                HorizontalAlignment = 2
            });

            return tableLayout;
        }



        /// <summary>
        /// Maps the chosen action to its handler by Id: 4 opens the receipt through its command, 5
        /// deletes and 6 opens the refund panel. Any other Id does nothing. `PopulateStatusData`
        /// puts only the Receipt entry, Id 4, into the list.
        /// </summary>
        private void DoOnActionSelection()
        {
            switch (SelectedActionItem.Id)
            {
                case 5:
                    DeleteOrder(SelectedOrder);
                    break;

                case 4:
                    OpenReceiptCommand.Execute(SelectedOrder);
                    break;

                case 6:
                    RefundOrder(SelectedOrder);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only prepares the refund panel: it opens it, selects cash and clears the amount and
        /// reason. `OnRefund` sends the request.
        /// </summary>
        private void RefundOrder(CustomerOrder selectedOrder)
        {
            IsRefundOpen = true;    
            IsCash = true;
            SelectedOrder = selectedOrder;
            RefundAmount = String.Empty;
            ReasonOfRefund = String.Empty;

        }

        /// <summary>
        /// Sends a refund for the selected order. The cash branch sends `order.ID`; the voucher
        /// branch, taken when neither cash nor card is selected, sends `order.OrderId` along with
        /// the voucher period. With `IsCard` true, neither branch runs and nothing is sent.
        /// </summary>
        private void OnRefund()
        {
            var order = SelectedOrder;

            if (IsCash)
            {
                if (!string.IsNullOrEmpty(RefundAmount))
                {
                    // `Convert.ToInt32` only accepts whole numbers: "25" becomes 25, while "25.50"
                    // or non-numeric text throws here, before any request is made.
                    POSDataAccess.GetRefundData(new { orderid = order.ID, amount = Convert.ToInt32(RefundAmount), refundType = "Cash", reasonOfRefund = ReasonOfRefund }, (xx) =>
                    {
                        // An unauthorised reply logs the user out and stops; the panel and inputs
                        // are left as they are.
                        if(xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        
                        // Success needs both a completed transport and HTTP 200. Only then are the
                        // inputs cleared and the panel closed, through the dispatcher because they
                        // are UI-bound.
                        if (xx.ResponseStatus == ResponseStatus.Completed && xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Refunded successfully by cash", null);
                                RefundAmount = string.Empty;
                                ReasonOfRefund = string.Empty;
                                IsRefundOpen = false;
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Something went wrong");
                            }));
                        }
                    });
                }
                else
                {
                    MessageBox.Show("Please enter Amount to refund", "Alert", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            else if (!IsCard)
            {
                if (!string.IsNullOrEmpty(RefundAmount))
                {
                    // The voucher request also carries the validity period, formatted as
                    // yyyy-MM-dd.
                    POSDataAccess.GetRefundData(new { orderid = order.OrderId, amount = Convert.ToInt32(RefundAmount), refundType = "Credit Voucher", reasonOfRefund = ReasonOfRefund , fromDate = FromDateRefund.ToString("yyyy-MM-dd") , toDate = ToDateRefund.ToString("yyyy-MM-dd")}, (xx) =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.ResponseStatus == ResponseStatus.Completed && xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Refunded successfully by Voucher", null);
                                RefundAmount = string.Empty;
                                ReasonOfRefund = string.Empty;
                                IsRefundOpen = false;
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Something went wrong");
                            }));
                        }
                    });
                }
                else
                {
                    MessageBox.Show("Please enter Amount to refund", "Alert", MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }


        }

        #endregion

        #region Pagination

        /// <summary>
        /// Requests the page after `CurrentPage` without changing `CurrentPage` itself; the
        /// response handler sets it from the page the server returns. For example, `CurrentPage` 2
        /// asks for page 3, and a reply with Page 3 sets it to 3.
        /// </summary>
        public void GetNextPage()
        {
            // `SelectedCourse` must be set, since its ID is read without a null check.
            var club = ApplicationData.Instance.SelectedCourse;

            ListOfCourseOrderRequestModel requestModel = new ListOfCourseOrderRequestModel
            {
                CourseID = club.ID,
                PageIndex = CurrentPage + 1,
                PageSize = PageSize,
                PaymentType = "0"
            };
            // Set here and cleared by whichever response handler runs:
            // `SearchCustomerOrdersRequest` in search mode, `AssignResult` or the catch in
            // `GetOrdersRequest` otherwise.
            IsBusy = true;
            if (isSearchMode)
            {

                // The filter inputs are restored from the search snapshot, so paging keeps the
                // original search even if the user has since edited the boxes.
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                requestModel.SearchString = SearchText;
                requestModel.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                requestModel.EndDate = ToDate.HasValue ?ToDate.Value.ToString("yyyy-MM-dd"):string.Empty;
                SearchCustomerOrdersRequest(requestModel);
            }
            else
            {
                GetOrdersRequest(requestModel);
            }
            return;
        }

        /// <summary>
        /// Steps back one page and requests it; the results are appended to the grid like any other
        /// page. `CurrentPage` 3 becomes 2 and page 2 is requested. A value of 0 or below becomes
        /// 1, and 1 becomes 0, with the request clamped to page 1.
        /// </summary>
        public void GetPreviousPage()
        {
            var club = ApplicationData.Instance.SelectedCourse;

            CurrentPage = CurrentPage <= 0 ? 1 : CurrentPage - 1;
            ListOfCourseOrderRequestModel requestModel = new ListOfCourseOrderRequestModel
            {
                CourseID = club.ID,
                PageIndex = CurrentPage > 0 ? CurrentPage : 1,
                PageSize = PageSize,
                PaymentType = "0"
            };
            IsBusy = true;
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                requestModel.SearchString = SearchText;
                requestModel.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                requestModel.EndDate = ToDate.HasValue ?ToDate.Value.ToString("yyyy-MM-dd"):string.Empty;
                SearchCustomerOrdersRequest(requestModel);
            }
            else
            {
                GetOrdersRequest(requestModel);
            }
            return;
        }

        /// <summary>
        /// Posts the request model as JSON to a path relative to `RestConfig.EndPoint`, with the
        /// API key, user token and POS version headers, asking for a JSON reply. The returned task
        /// does not fault on a non-success status, so callers check it; transport failures do
        /// throw.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, ListOfCourseOrderRequestModel Obj)
        {
            // A new client is built on every call, so headers from one request never carry over to
            // the next.
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(RestConfig.EndPoint);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// When called from the UI thread, ContinueWith with no scheduler runs AssignResult on the
        /// default pool scheduler, so AssignResult must not change UI-bound collections directly. A
        /// failed post makes t.Result throw. That exception, like any from AssignResult, comes out
        /// of the await, and the catch clears IsBusy and shows a status message.
        /// </summary>
        public async void GetOrdersRequest(ListOfCourseOrderRequestModel OrderRequestObj)
        {
            try
            {
                await ClientPostRequest("Customers/MemberPurchaseOrder", OrderRequestObj).ContinueWith(
                    (t) =>
                    {
                        AssignResult(t.Result);
                    }
                    );

            }
            catch (Exception ex)
            {
                // Uses the dispatcher so that the busy flag and status text change on the UI
                // thread, whichever thread the catch runs on.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    OrdersListingStatus = "Something went wrong";
                }));
            }
        }
        /// <summary>
        /// Handles a recent-orders response. On server status 1 it stores the page in
        /// `RecentOrdersDetail`, appends the records to the grid and updates the page fields. For
        /// any response with a success code, it then clears the busy flag and recomputes the
        /// buttons.
        /// </summary>
        private void AssignResult(HttpResponseMessage responsePostMethod)
        {
            // A non-success status throws here, and the exception reaches the catch in
            // `GetOrdersRequest`.
            responsePostMethod.EnsureSuccessStatusCode();
            if (responsePostMethod.IsSuccessStatusCode)
            {
                // `.Result` blocks this thread until the body has been read; a null result is
                // handled by the check below.
                ListOfCourseOrderResponseModel orderListResponse = responsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;

                if (orderListResponse != null && orderListResponse.Status == 1)
                {
                    RecentOrdersDetail.currentPage = orderListResponse.Page;
                    RecentOrdersDetail.pageSize = orderListResponse.PageSize;
                    RecentOrdersDetail.totalPage = orderListResponse.TotalPages;
                    // The cache holds only this page's records, while the grid keeps every page
                    // appended so far.
                    RecentOrdersDetail.orderList = orderListResponse.Record.ToList();

                    // The bound collection is changed only through the dispatcher. `OrderList`
                    // must already be non-null, which `RecentOrder` ensures.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OrderList.AddRange(orderListResponse.Record.ToList());
                    }));


                    TotalPages = orderListResponse.TotalPages;
                    CurrentPage = orderListResponse.Page;
                    PageSize = orderListResponse.PageSize;
                }
                // Queued after the page fields are assigned above, so `SetControlVisibility` sees
                // the new `CurrentPage` and `TotalPages`. It also runs when the server status is
                // not 1, clearing the busy flag in that case too.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    SetControlVisibility();
                }));
            }
        }
        #endregion

        #region Init Methods
        /// <summary>
        /// Builds the action menu and the page-size choices. The Receipt action, Id 4, is added
        /// only when `ApplicationData.Instance.ShowReceipts` is 0, which leaves the list empty
        /// otherwise. `SelectedCourse` and its club must be set.
        /// </summary>
        public void PopulateStatusData()
        {
            var actionStatusList = new List<ActionStatus>();

            if (ApplicationData.Instance.ShowReceipts == 0)
            {
                actionStatusList.Add(new ActionStatus { Id = 4, Action = "Receipt" });
            }

            var selectedClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            this.ActionStatusList = actionStatusList;

            // Fixed choices of records per page offered to the view.
            var displayRecord = new List<int> { 10, 20, 30 };
            DisplayRecordList = displayRecord;
        }

        /// <summary>
        /// Loads the payment methods and selects as default the entry whose Id is null; the
        /// selection stays null if there is no such entry.
        /// </summary>
        public void PopulatePaymentTypeData()
        {
            PaymentTypeList = CommonConstants.PaymentMethod.GetPaymentMethods();
            SelectedPaymentType = this.PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
        }

        public void PopulateExportOptions()
        {
            ExportOptions = new List<string>
            {
                "Excel",
                "PDF"
            };
        }

        /// <summary>
        /// Adds one centred header cell with 5 points of padding in iTextSharp's default font.
        /// </summary>
        private static void AddCellToHeader(PdfPTable tableLayout, string cellText)
        {
            tableLayout.AddCell(new PdfPCell(new Phrase(cellText))
            {
                HorizontalAlignment = Element.ALIGN_CENTER,
                Padding = 5
            }
            );
        }

        /// <summary>
        /// Hands the file path to `Process.Start` as the program name, so the file opens in
        /// whatever the shell associates with it.
        /// </summary>
        private void OpenPdf(string path)
        {

            Process p = new Process();
            ProcessStartInfo pi = new ProcessStartInfo();
            p.StartInfo = pi;
            pi.FileName = path;
            p.Start();
        }
        #endregion

        #region Export

        /// <summary>
        /// Exports the rows now in the grid, meaning every page appended so far, not a new query.
        /// Each order must have a non-null `User`.
        /// </summary>
        private void OnExportToExcel()
        {
            var orderDataTableForExport = OrderList.Select(orders => new CustomerOrderExcelData
            {
                CustomertID = orders.CustomerId,
                OrderID = orders.ID,
                OrderDate = orders.OrderDate,
                Email = orders.User.Email,
                MobileNo = orders.User.MobileNo,
                Name = orders.User.FirstName + " " + orders.User.LastName,
                GrandTotal = orders.GrandTotal,
                Subtotal = orders.Subtotal,
                TaxAmount = orders.TaxAmount
            }).ToList().ConvertToDataTable();

            // An unset date gives an empty string, since a null `DateTime?` formats as "".
            ExcelUtility.WriteDataTableToExcel(orderDataTableForExport, "Membership Purchase History", "", "Orders", FromDate.ToString() , ToDate.ToString());
        }

        /// <summary>
        /// Sends one request with the current or snapshotted filters and exports that response's
        /// records in the report format. It clears the busy flag when it finishes, including after
        /// a caught exception. The grid and page state are not changed.
        /// </summary>
        private async void OnExportAll()
        {
            List<CustomerOrder> collection = new List<CustomerOrder>();

            var club = ApplicationData.Instance.SelectedCourse;

            // No page index is set, so the model's default value is sent; the page size is the
            // current one.
            ListOfCourseOrderRequestModel requestModel = new ListOfCourseOrderRequestModel
            {
                CourseID = club.ID,
                PageSize = PageSize,
                PaymentType = "0"
            };

            IsBusy = true;
            // In search mode the filter fields are restored from the search snapshot. In recent
            // mode the current fields are used, and `RecentOrder` has already cleared them.
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
            
            }
            requestModel.SearchString = SearchText;
            requestModel.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
            requestModel.EndDate = ToDate.HasValue ?ToDate.Value.ToString("yyyy-MM-dd"):string.Empty;
            try
            {
                HttpResponseMessage response = await ClientPostRequest("Customers/MemberPurchaseOrder", requestModel);
                response.EnsureSuccessStatusCode();
                if (response.IsSuccessStatusCode)
                {
                    var orderListResponse = await response.Content.ReadAsAsync<ListOfCourseOrderResponseModel>();
                    if (orderListResponse.Status == 1)
                    {
                        // Only the records of this one response are exported.
                        collection.AddRange(orderListResponse.Record.ToList<CustomerOrder>());

                        GenerateReportWithData(collection);
                    }
                    else
                    {
                        OrdersListingStatus = "No Results Found";
                    }
                }
            }
            catch (Exception ex)
            {
                OrdersListingStatus = "Something went wrong";
            }
            IsBusy = false;
        }

        /// <summary>
        /// Maps orders to report rows, allowing for a missing user. The customer ID prefers the
        /// golfer ID with a "G" prefix, then the customer ID with a "C" prefix, then empty; golfer
        /// "15" gives "G15". The order date is converted to local time and formatted as "dd MMM
        /// yyyy, h:mm tt".
        /// </summary>
        private void GenerateReportWithData(List<CustomerOrder> collection)
        {
            // With a null `User`, email and mobile number are empty and the name is a single
            // space, since the two empty parts are joined with " ".
            var orderDataTableForExport = collection.Select(orders => new CustomerOrderExcelData
            {
                CustomertID = !string.IsNullOrEmpty(orders.GolferID) ? ("G" + orders.GolferID) : !string.IsNullOrEmpty(orders.CustomerId) ? ("C" + orders.CustomerId) : "",
                OrderID = orders.ID,
                OrderDate = string.IsNullOrEmpty(orders.OrderDate) ? "" : Convert.ToDateTime(orders.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                Email = orders.User == null ? "" : orders.User.Email,
                MobileNo = orders.User == null ? "" : orders.User.MobileNo,
                Name = (orders.User == null ? "" : orders.User.FirstName) + " " + (orders.User == null ? "" : orders.User.LastName),
                GrandTotal = orders.GrandTotal,
                Subtotal = orders.Subtotal,
                TaxAmount = orders.TaxAmount,
                RefundTotal = orders.RefundTotal,
                PaymentType = orders.PaymentType
            }).ToList().ConvertToDataTable();
            ExcelUtility.WriteDataTableToExcel(orderDataTableForExport, "Membership Purchase History","MembershipPurchaseHistory", "MembershipPurchaseHistory", FromDate.ToString() , ToDate.ToString());
        }

        #endregion
        /// <summary>
        /// Sets the paging and mode buttons from the current page state; it must run after
        /// `CurrentPage` and `TotalPages` are updated.
        /// </summary>
        private void SetControlVisibility()
        {
            // With 5 total pages, page 3 shows Next and page 5 hides it.
            if (TotalPages > CurrentPage)
            {
                NextButtonVisibility = Visibility.Visible;
            }
            else
            {
                NextButtonVisibility = Visibility.Collapsed;
            }

            // Previous appears only past the first page, so page 1, or 0 before any page has
            // loaded, hides it.
            if (CurrentPage > 1)
            {
                PreviousButtonVisibility = Visibility.Visible;
            }
            else
            {
                PreviousButtonVisibility = Visibility.Collapsed;
            }

            // The return-to-recent button is shown only while a search is active.
            if (isSearchMode)
            {
                RecentOrderButtonVisibility = Visibility.Visible;
            }
            else
            {
                RecentOrderButtonVisibility = Visibility.Collapsed;
            }
        }
    }

}
