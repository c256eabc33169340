/*
 * Backs the sales history screen. It pages through a course's orders from the REST API, can filter
 * them in a search mode, and runs actions on a single order: receipt, refund, tip, reopen, clone,
 * delete and void. RecentOrdersDetail and SearchCustomerOrdersDetail each hold the paging values
 * and rows of the last page fetched in their mode. isSearchMode picks which of them paging, the
 * event handlers and the local replace helper use, and OrderList is rebuilt from that cache after
 * a change. A void either goes straight to the server or, for card-terminal payments, first
 * reverses each payment on the terminal and saves the void only when no reversal failed. REST
 * callbacks can arrive off the UI thread, so grid and dialog work is sent through the application
 * dispatcher, and Prism events swap archived, voided or tipped orders into the list.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Handler;
using POSApp.Models;
using POSLink;
using iTX = iTextSharp.text;
using iTXpdf = iTextSharp.text.pdf;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using POSApp.Behaviours;
using iTextSharp.text.pdf;
using Microsoft.Win32;
using System.Reflection;
using System.Web.Configuration;
using FileHelpers;
using ZXing.Common;
using Newtonsoft.Json.Linq;
using ResponseStatus = RestSharp.ResponseStatus;
using POSApp.DialogWindows.Register;

namespace POSApp.ViewModels
{ 
    /// <summary>
    /// With the NonShared policy, MEF builds a new instance for each import, so every view gets its
    /// own paging state, selections and event subscriptions.
    /// </summary>
    [Export(typeof(SalesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SalesViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
       
        /// <summary>
        /// InitCommand creates these from the constructor. Those built as
        /// DelegateCommand&lt;CustomerOrder&gt; receive the grid row as their command parameter.
        /// </summary>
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
        public ICommand CloseTipPopupCommand { get; set; }
        public ICommand RefundOrderCommand { get; set; }
        public ICommand VoidOrderCommand { get; set; }
        public ICommand VoidAndReopenCommand { get; set; }
        public ICommand AddTipCommand { get; set; }
        public ICommand ReopenOrderCommand { get; set; }
        public ICommand CloneOrderCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand RefundCommand { get; set; }

        /// <summary>
        /// When true, a successful void is followed by ReopenOrderAsNewOrder on the same order.
        /// VoidAndReopenCommand and action 18 set it true. VoidOrderCommand and action 7 set it
        /// false before voiding.
        /// </summary>
        public bool IsVoidAndReopen
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Filled by LoadAllUsers, which puts a 'Select Employee' entry with no ID at index 0 and
        /// selects it.
        /// </summary>
        public CourseUser SelectedUserForTip
        {
            get { return GetPropertyValue<CourseUser>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<CourseUser> CourseUserList
        {
            get { return GetPropertyValue<ObservableCollection<CourseUser>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Tip text typed in a tip popup. It is reset to an empty string each time a tip popup is
        /// opened.
        /// </summary>
        public string Tip
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Set true each time a tip popup is opened, by AddTipToOrder and by actions 8 and 16.
        /// </summary>
        public bool IsAddEnable
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Turned on by action 8 and turned off by CloseTipPopupCommand through OnCloseAddTipPopup.
        /// </summary>
        public bool ShouldDisplayTipPopup
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Every assignment starts a fetch through GetNextPage. That fetch asks for CurrentPage +
        /// 1, not for the value stored here.
        /// </summary>
        public int SelectedPage
        {
            get { return GetPropertyValue<int>(); }
            set 
            { 
                SetPropertyValue(value);
                GetNextPage();
            }
        }

        /// <summary>
        /// The row that the action menu and the inline refund panel work on. DoOnActionSelection
        /// reads its members without a null check, so an action only runs when it is set.
        /// </summary>
        public CustomerOrder SelectedOrder
        {
            get { return GetPropertyValue<CustomerOrder>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Rows bound to the grid. Most changes replace the whole collection. The archive event is
        /// the exception and swaps one item in place. While a new search is running this holds
        /// null.
        /// </summary>
        public ObservableCollection<CustomerOrder> OrderList
        {
            get { return GetPropertyValue<ObservableCollection<CustomerOrder>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Copy of the rows of the last search page, written by SearchCustomerOrdersRequest next to
        /// the search cache.
        /// </summary>
        private List<CustomerOrder> MasterOrderList { get; set; }

        /// <summary>
        /// Page size choices 10, 20 and 30, set in PopulateStatusData.
        /// </summary>
        public List<int> DisplayRecordList
        {
            get { return GetPropertyValue<List<int>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Built by PopulateStatusData from the user's permissions. Each entry's Id must have a
        /// matching case in DoOnActionSelection, or picking that entry does nothing.
        /// </summary>
        public List<ActionStatus> ActionStatusList
        {
            get { return GetPropertyValue<List<ActionStatus>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Built-in payment methods followed by any custom ones. The entry whose Id is null is the
        /// default selection after every reset.
        /// </summary>
        public List<PaymentTypeList> PaymentTypeList
        {
            get { return GetPropertyValue<List<PaymentTypeList>>(); }
            set { SetPropertyValue((value)); }
        }

        public List<PaymentMethods2> PaymentTypeListForAddTips
        {
            get { return GetPropertyValue<List<PaymentMethods2>>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Its Id and CustomPaymentTypeId go into every list, search and export request. When it is
        /// null, both are sent as null.
        /// </summary>
        public PaymentTypeList SelectedPaymentType
        {
            get{ return GetPropertyValue<PaymentTypeList>(); }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Picking an item runs its action straight away, but only while a row is selected. Setting
        /// null, or picking with no row selected, stores the value and does nothing else.
        /// </summary>
        public ActionStatus SelectedActionItem
        {
            get { return GetPropertyValue<ActionStatus>(); }
            set
            {
                SetPropertyValue(value);
                if (value != null && SelectedOrder != null)
                {
                    DoOnActionSelection();
                }
            }
        }

        /// <summary>
        /// The two export formats offered, filled by PopulateExportOptions.
        /// </summary>
        public List<string> ExportOptions
        {
            get { return GetPropertyValue<List<string>>(); }
            set { SetPropertyValue((value)); }
        }

        public string SelectedExportOption
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Set true before list and search requests. Their completion paths set it false, including
        /// the failure paths.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Warning shown with the tip popup when the order already has a tip. It is set to an empty
        /// string before each opening.
        /// </summary>
        public string ErrorMessage
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Set false after a voided or tipped order has been applied to the list, and after a
        /// successful server void.
        /// </summary>
        public bool IsOpen
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Shows the inline refund panel. RefundOrder opens it and OnRefund closes it once a
        /// request has been started.
        /// </summary>
        public bool IsRefundOpen
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// SaleNumber and SaleDate are the two header lines of the receipt PDF built by
        /// Add_Content_To_PDF.
        /// </summary>
        public string SaleNumber
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue((value)); }
        }
        public string SaleDate
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue((value)); }
        }
        public int TotalItems
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue((value)); }
        }
        /// <summary>
        /// Subtotal minus discount, set by UpdateTotal and printed on the PDF 'Total' row.
        /// </summary>
        public decimal TotalAmount
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }
        public decimal GrandTotal
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }
        public decimal Paid
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }
        public decimal TaxAmount
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }
        public decimal ServiceCharge
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }

        public decimal? RefundTaxAmount
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// UpdateTotal sets this to RefundTaxAmount plus _TotalAmountOrderRefundLineItem. By C#
        /// lifted addition the result is null when either part is null.
        /// </summary>
        public decimal? GrandRefundTotal
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Menu lines printed on the PDF after the tee bookings. Each line's chosen options follow
        /// it as sub-rows with their own prices.
        /// </summary>
        public List<OrderDetailMenuItem> MenuItems
        {
            get { return GetPropertyValue<List<OrderDetailMenuItem>>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// The order that UpdateTotal reads. It and every collection counted there must be non-null
        /// before UpdateTotal runs.
        /// </summary>
        public OrderDetail OrderDetail
        {
            get { return GetPropertyValue<OrderDetail>(); }
            set { SetPropertyValue((value)); }
        }

        public int? _TotalOrderRefundLineItem
        {
            get { return GetPropertyValue<int?>(); }
            set { SetPropertyValue((value)); }
        }

        public decimal? _TotalAmountOrderRefundLineItem
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue((value)); }
        }

        public List<OrderTips> OrderTips
        {
            get { return GetPropertyValue<List<OrderTips>>(); }
            set { SetPropertyValue((value)); }
        }

        public List<OrderRefundItem> OrderRefunds
        {
            get { return GetPropertyValue<List<OrderRefundItem>>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Printed first on the PDF. Each booking is followed by its group members and their
        /// prices.
        /// </summary>
        public List<TeeBooking> TeeBookings
        {
            get { return GetPropertyValue<List<TeeBooking>>(); }
            set { SetPropertyValue((value)); }
        }

        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins
        {
            get { return GetPropertyValue<List<TeeGroupBookingCheckin>>(); }
            set { SetPropertyValue((value)); }
        }

        public bool ActionStatusPopUpOpen
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Free search text. GetNextPage, GetPreviousPage and OnExportAll overwrite it with the
        /// stored text of the search being paged.
        /// </summary>
        public string SearchText
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Heading over the grid. It also carries progress and error text such as 'Searching
        /// Orders......', 'No Results Found' and 'Something went wrong'.
        /// </summary>
        [DefaultValue("Recent Orders")]
        public string OrdersListingStatus {
            get { return GetPropertyValue<string>();}
            set { SetPropertyValue((value)); }
        }

        /// <summary>
        /// Previous and next paging buttons, shown or hidden by SetControlVisibility from
        /// TotalPages and CurrentPage.
        /// </summary>
        public Visibility PreviousButtonVisibility
        {
            get { return GetPropertyValue<Visibility>(); }
            set { SetPropertyValue((value)); }
        }

        public Visibility NextButtonVisibility
        {
            get { return GetPropertyValue<Visibility>(); }
            set { SetPropertyValue((value)); }
        }
        
        /// <summary>
        /// The button back to recent orders, shown only while search mode is on.
        /// </summary>
        public Visibility RecentOrderButtonVisibility
        {
            get { return GetPropertyValue<Visibility>(); }
            set { SetPropertyValue((value)); }
        }
        
        /// <summary>
        /// Made visible by NewOrdersAvailableEvent and collapsed again by
        /// ResetToLatestRecentOrders.
        /// </summary>
        public Visibility SeeNewOrdersRadRadioButtonVisibility
        {
            get { return GetPropertyValue<Visibility>(); }
            set { SetPropertyValue((value)); }
        }
        
        /// <summary>
        /// TotalPages, PageSize and CurrentPage are copied from each server reply. CurrentPage is
        /// the page on screen, and GetNextPage asks for CurrentPage + 1.
        /// </summary>
        public int TotalPages
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue((value)); }
        }
        
        public int PageSize
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue((value)); }
        }
        
        public int CurrentPage
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue((value)); }
        }


        /// <summary>
        /// True from SearchOrder until RecentOrder, ResetToLatestRecentOrders or After_void. It
        /// decides which cache paging, the event handlers and ReplaceOrderLocally use, and whether
        /// paging resends the stored search filters.
        /// </summary>
        private bool isSearchMode;

        /// <summary>
        /// Search date range. Requests send a set date as yyyy-MM-dd and an unset one as an empty
        /// string.
        /// </summary>
        public DateTime? FromDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue(value); }
        }

        public DateTime? ToDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Cash, voucher and card form one choice: setting any of them true clears the other two.
        /// Setting one false leaves the others unchanged, so all three can be false at once. A
        /// nested setter receives false and stops, so the setters do not loop.
        /// </summary>
        public bool IsCash
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value);
                if (value)
                {
                    IsCard = false;
                    IsVoucher = false;
                }
            }
        }

        public bool IsVoucher
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); 
                if (value) 
                { IsCard = false;
                    IsCash = false;
                }
            }
        }

        public bool IsCard
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); 
                if (value)
                {
                    IsVoucher = false;
                    IsCash = false;
                }
            }
        }


        public string ReasonOfRefund
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Kept as text for the input box. RefundOrder sets it, and ReasonOfRefund, to empty before
        /// each refund.
        /// </summary>
        public string RefundAmount
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); } 
        }

        /// <summary>
        /// FromDateRefund and ToDateRefund both start as the moment of construction. OnRefund sends
        /// them only with a voucher refund, formatted as yyyy-MM-dd.
        /// </summary>
        public DateTime FromDateRefund
        {
            get { return GetPropertyValue<DateTime>(); }
            set { SetPropertyValue(value); }
        }

        public DateTime ToDateRefund
        {
            get { return GetPropertyValue<DateTime>(); }
            set { SetPropertyValue(value); }
        }

        public List<OrderLineItem> OrderLineItemsList
        {
            get { return GetPropertyValue<List<OrderLineItem>>(); }
            set { SetPropertyValue(value); }
        }


        public Visibility IsPaymentTypeCheck
        {
            get { return GetPropertyValue<Visibility>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Tokens returned by Subscribe in OnImportsSatisfied. A token is what Prism's Unsubscribe
        /// takes.
        /// </summary>
        SubscriptionToken ArchiveOrderEventToken;
        SubscriptionToken NewOrdersAvailableEventToken;
        SubscriptionToken VoidOrderAvailableEventToken;
        SubscriptionToken TipOrderAvailableEventToken;

        /// <summary>
        /// The one progress dialog for a void in progress. StartVoidProcessing creates it and
        /// VoidProcessingFinished closes it, both through the dispatcher.
        /// </summary>
        VoidProcessPopup voidProcessPopup = null;

        string _refundTypes;

        public string RefundTypes
        {
            get { return _refundTypes; }
            set
            {

                _refundTypes = value; RaisePropertyChanged("RefundTypes");
            }
        }

        private ObservableCollection<TerminalLocation> locations;

        /// <summary>
        /// Filled by PopulateTerminals. The server's locations sit between an 'All Locations' entry
        /// at the start and a 'Virtual' entry at the end.
        /// </summary>
        public ObservableCollection<TerminalLocation> Locations
        {
            get { return locations; }
            set
            {
                locations = value;
                RaisePropertyChanged("Locations");
            }
        }

        private TerminalLocation selectedLocation;
        public TerminalLocation SelectedLocation
        {
            get { return selectedLocation; }

            set
            {
                // The field is stored first because the checks below read it back through the
                // SelectedLocation getter. A null value skips them but still raises the change
                // notice.
                selectedLocation = value;
                if (SelectedLocation != null)
                {

                // The two synthetic entries get a fresh list holding only an 'All Terminals'
                // entry, which is then selected. Choosing them again replaces that list, so no
                // second entry builds up.
                if (SelectedLocation.Title == "All Locations" || SelectedLocation.Title == "Virtual")
                {
                    this.SelectedLocation.Terminals = new List<Terminal>();
                    SelectedLocation.Terminals.Insert(0, new Terminal() { Title = "All Terminals" });
                    SelectedTerminal = this.SelectedLocation.Terminals.FirstOrDefault();
                }

                else if (ApplicationData.Instance.CurrentTerminal == null)
                {
                    // With no current terminal, the location's own first terminal is selected and
                    // no 'All Terminals' entry is added. A location with no terminals gives null.
                    SelectedTerminal = this.SelectedLocation.Terminals.FirstOrDefault();
                }
                else
                {
                    // With a current terminal, an 'All Terminals' entry is put first unless some
                    // terminal already has Id 0, and the first entry is then selected.
                    if (this.SelectedLocation.Terminals.Where(a => a.Id == 0).Count() <= 0)
                    {
                        SelectedLocation.Terminals.Insert(0, new Terminal() { Title = "All Terminals" });
                    }
                    SelectedTerminal = this.SelectedLocation.Terminals.FirstOrDefault();
                }
                }
                // Raised after SelectedTerminal has been updated, so both values are already set
                // when the notice goes out.
                RaisePropertyChanged("SelectedLocation");
            }
        }

        private Terminal selectedTerminal;
        /// <summary>
        /// The request builders read the backing field selectedTerminal directly. It stays null
        /// until a location has been chosen.
        /// </summary>
        public Terminal SelectedTerminal
        {
            get { return selectedTerminal; }

            set
            {
                selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
            }
        }




        private CourseUser _selectedEmployee;
        /// <summary>
        /// Starts as the 'All Employees' entry from LoadEmployeeList. Requests pass its ID through
        /// Convert.ToInt64, so that entry sends 0.
        /// </summary>
        public CourseUser SelectedEmployee
        {
            get { return _selectedEmployee; }
            set { _selectedEmployee = value; RaisePropertyChanged("SelectedEmployee"); }
        }

        private ObservableCollection<CourseUser> employeeList;
        public ObservableCollection<CourseUser> EmployeeList
        {
            get { return employeeList; }

            set
            {
                employeeList = value; 
                RaisePropertyChanged("EmployeeList"); 
            }
        }
        /// <summary>
        /// MEF sets these imports after the constructor has returned. OnImportsSatisfied is the
        /// first point where EventAggregator can be used.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Property imports such as EventAggregator are assigned only after this constructor
        /// returns, so nothing here may use them. OrderList must exist before the first page is
        /// shown. Employees and locations arrive later through callbacks, and SearchOrder
        /// dereferences SelectedLocation, selectedTerminal and SelectedEmployee, so a search works
        /// only after those callbacks have set them.
        /// </summary>
        [ImportingConstructor]
        public SalesViewModel()
        {
            InitCommand();
            IsRefundOpen = false;
            // Cash is the default refund method. Its setter also clears IsCard and IsVoucher.
            IsCash = true;
            ShouldDisplayTipPopup = false;
            // The refund date range starts as a single moment, the time of construction.
            FromDateRefund = DateTime.Now;
            ToDateRefund = DateTime.Now;
            OrderList = new ObservableCollection<CustomerOrder>();
            PopulateExportOptions();
            // Reads the user's permissions and club from ApplicationData, so they must be loaded
            // before this view model is created.
            PopulateStatusData();
            // Also selects the payment type with a null Id, which the first fetch sends as
            // PaymentType.
            PopulatePaymentTypeData();
            // Sets paging from RecentOrdersDetail's defaults and hides the paging and mode buttons
            // until a page arrives. No fetch is made here.
            ResetToLatestRecentOrders();
            // LoadEmployeeList and PopulateTerminals only start requests. Their callbacks later
            // set EmployeeList, SelectedEmployee, Locations and SelectedLocation.
            LoadEmployeeList(); 
            PopulateTerminals();
        }

        public void OnImportsSatisfied()
        {
            // The first page is requested here, not in the constructor. It asks for page
            // CurrentPage + 1 of the recent list, using the paging set by
            // ResetToLatestRecentOrders.
            GetNextPage();
            // Swaps an archived order into the grid. The lookup runs on the publishing thread.
            // Only the swap in OrderList goes through Dispatcher.Invoke, which waits for the UI
            // thread. Swapping one item leaves the other rows in place instead of rebuilding the
            // collection.
            ArchiveOrderEventToken = EventAggregator.GetEvent<ArchiveOrderEvent>().Subscribe((archiveOrder) =>
            {
                var order = OrderList.Where(x => x.ID == archiveOrder.ID).FirstOrDefault();
                if (order != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var index = OrderList.IndexOf(order);
                        if (index >= 0)
                        {
                            OrderList[index] = archiveOrder;
                        }
                    });

                    // The cache of the current mode gets the same swap, so a later rebuild of
                    // OrderList from it keeps the archived version. IndexOf returns -1 when the
                    // order is not cached, and then nothing changes.
                    if (isSearchMode && SearchCustomerOrdersDetail.orderList != null)
                    {
                        var searchOrder = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == archiveOrder.ID).FirstOrDefault();
                        var searchIndex = SearchCustomerOrdersDetail.orderList.IndexOf(searchOrder);
                        if (searchIndex >= 0)
                        {
                            SearchCustomerOrdersDetail.orderList[searchIndex] = archiveOrder;
                        }
                    }
                    if (!isSearchMode && RecentOrdersDetail.orderList != null)
                    {
                        var recentOrder = RecentOrdersDetail.orderList.Where(x => x.ID == archiveOrder.ID).FirstOrDefault();
                        var recentIndex = RecentOrdersDetail.orderList.IndexOf(recentOrder);
                        if (recentIndex >= 0)
                        {
                            RecentOrdersDetail.orderList[recentIndex] = archiveOrder;
                        }
                    }
                }
            });
            // Only reveals the 'see new orders' button. The grid stays as it is until the user
            // asks for the new orders.
            NewOrdersAvailableEventToken = EventAggregator.GetEvent<NewOrdersAvailableEvent>().Subscribe((obj) =>
            {
                SeeNewOrdersRadRadioButtonVisibility = Visibility.Visible;
            });

            // Applies a voided order. VoidTransaction publishes this event after its own update as
            // well. ReplaceOrderLocally edits the cache and not OrderList, so the foreach over
            // OrderList is not disturbed. A null payload, or an ID that is null or 0, matches
            // nothing because the lifted comparison is then false.
            VoidOrderAvailableEventToken = EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Subscribe((voideOrder) => 
            {
                foreach(var order in OrderList)
                {
                    if(voideOrder?.ID > 0 && order.ID == voideOrder.ID)
                    {
                        var archiveOrder = OrderList.Where(x => x.ID == order.ID).FirstOrDefault();

                        archiveOrder = voideOrder;
                        ReplaceOrderLocally(archiveOrder);
                    }
                }               
                IsOpen = false;
                // Rebuilds the grid from the cached page of the current mode.
                var orders = OrdersForCurrentMode();
                // Left as it is when no page has been cached yet for the current mode.
                if (orders != null)
                {
                    OrderList = new ObservableCollection<CustomerOrder>(orders);
                }
            });

            // Same steps as the void handler, for orders whose tip has changed.
            TipOrderAvailableEventToken = EventAggregator.GetEvent<TipUpdatedOrderEvent>().Subscribe((tipOrder) =>
            {
                foreach (var order in OrderList)
                {
                    if(tipOrder?.ID > 0 && order.ID == tipOrder.ID)
                    {
                        var archiveOrder = OrderList.Where(x => x.ID == order.ID).FirstOrDefault();
                        archiveOrder = tipOrder;
                        ReplaceOrderLocally(archiveOrder);
                    }
                }
                IsOpen = false;
                var orders = OrdersForCurrentMode();
                if (orders != null)
                {
                    OrderList = new ObservableCollection<CustomerOrder>(orders);
                }
            });
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            OpenReceiptCommand = new DelegateCommand<CustomerOrder>(OpenReceiptDetails);
            ActionStatusCommand = new DelegateCommand(OpenStatsList);
            PaidCommand = new DelegateCommand(PaidRows);
            UnPaidCommand = new DelegateCommand(UnpaidRows);
            PartiallyPaidCommand = new DelegateCommand(PartiallyPaidRows);
            OrderCancelledCommand = new DelegateCommand(OrderCancelledRows);
            RecentOrderCommand = new DelegateCommand<Object>(RecentOrder);
            SeeNewOrdersCommand = new DelegateCommand<Object>(SeeNewOrdersCommandHandler);
            SearchCommand = new DelegateCommand<Object>(SearchOrder);
            ExportAllCommand = new DelegateCommand(OnExportAll);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            RefundCommand = new DelegateCommand(OnRefund);
            CloseTipPopupCommand = new DelegateCommand(OnCloseAddTipPopup);
            RefundOrderCommand = new DelegateCommand<CustomerOrder>(RefundOrder2);
            // Clears IsVoidAndReopen before an ordinary void, so a flag left over from an earlier
            // void-and-clone cannot clone this order.
            VoidOrderCommand = new DelegateCommand<CustomerOrder>(o => { IsVoidAndReopen = false; VoidAnOrder(o); });
            VoidAndReopenCommand = new DelegateCommand<CustomerOrder>(VoidAndReopenOrder);
            AddTipCommand = new DelegateCommand<CustomerOrder>(AddTipToOrder);
            ReopenOrderCommand = new DelegateCommand<CustomerOrder>(ReopenOrder);
            CloneOrderCommand = new DelegateCommand<CustomerOrder>(ReopenOrderAsNewOrder);
            DeleteCommand = new DelegateCommand<CustomerOrder>(DeleteOrder);
        }

        /// <summary>
        /// Leaves search mode and loads the first recent page with every filter back on its 'all'
        /// entry: the payment type with a null Id, the first employee and the first location.
        /// EmployeeList and Locations must already be loaded, because FirstOrDefault throws
        /// ArgumentNullException on a null source.
        /// </summary>
        private void RecentOrder(object dataGrid)
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
            SelectedEmployee = EmployeeList.FirstOrDefault();
            // The location setter also resets SelectedTerminal, here to the 'All Terminals' entry
            // of 'All Locations'.
            SelectedLocation = Locations.FirstOrDefault();
            RecentOrdersDetail.setDefault();
            this.PageSize = RecentOrdersDetail.pageSize;
            this.CurrentPage = RecentOrdersDetail.currentPage;
            this.TotalPages = RecentOrdersDetail.totalPage;
            // Emptied before the fetch so the old rows do not stay visible while the page loads.
            // AssignResult replaces it when the reply arrives.
            OrderList = new ObservableCollection<CustomerOrder>();
            // GetNextPage returns before the reply, so the heading and button states below are set
            // first. AssignResult sets the buttons again once the page has arrived.
            GetNextPage();
            OrdersListingStatus = "Recent Orders";
            SetControlVisibility();
        }

        /// <summary>
        /// Does the same reset as RecentOrder, but first collapses the 'see new orders' button that
        /// NewOrdersAvailableEvent showed. The heading is set after RecentOrder because RecentOrder
        /// writes 'Recent Orders'.
        /// </summary>
        private void SeeNewOrdersCommandHandler(object dataGrid)
        {
            ResetToLatestRecentOrders();
            RecentOrder(dataGrid);
            OrdersListingStatus = "New Orders";
        }

        /// <summary>
        /// Leaves search mode and restores default paging from RecentOrdersDetail. It does not
        /// fetch and does not touch the filter selections. All four paging and mode buttons are
        /// hidden; SetControlVisibility shows the right ones once a page has loaded.
        /// </summary>
        private void ResetToLatestRecentOrders()
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            RecentOrdersDetail.setDefault();
            this.PageSize = RecentOrdersDetail.pageSize;
            this.CurrentPage = RecentOrdersDetail.currentPage;
            this.TotalPages = RecentOrdersDetail.totalPage;
            NextButtonVisibility = Visibility.Collapsed;
            PreviousButtonVisibility = Visibility.Collapsed;
            RecentOrderButtonVisibility = Visibility.Collapsed;
            SeeNewOrdersRadRadioButtonVisibility = Visibility.Collapsed;
        }

        private void SearchOrder(object dataGrid)
        {
            // Convert.ToDateTime turns a null date into DateTime.MinValue. So a FromDate with an
            // empty ToDate is rejected, an empty FromDate always passes, and two empty dates pass
            // because they are equal.
            if(Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                HandleResponseMessage("Start Date should be less than End Date", null);
                return;
            }
            // The search filters are stored in SearchCustomerOrdersDetail, so paging and export
            // can resend them later even if the input boxes have been edited since.
            isSearchMode = true;
            SearchCustomerOrdersDetail.setDefault();
            SearchCustomerOrdersDetail.searchString = SearchText;
            SearchCustomerOrdersDetail.fromDate = FromDate;
            SearchCustomerOrdersDetail.toDate = ToDate;
            // A new search always starts on page 1. PageIndex below sends CurrentPage as it is,
            // unlike GetNextPage, which adds one.
            SearchCustomerOrdersDetail.currentPage = 1;
            this.PageSize = SearchCustomerOrdersDetail.pageSize;
            this.CurrentPage = SearchCustomerOrdersDetail.currentPage;
            this.TotalPages = SearchCustomerOrdersDetail.totalPage;
            // Null clears the grid for a fresh search. SearchCustomerOrdersRequest then creates a
            // new collection.
            OrderList = null;
            SetControlVisibility();
            Record course = ApplicationData.Instance.SelectedCourse;
            OrdersListingStatus = "Searching Orders......";

            // Dates go out as yyyy-MM-dd, or empty when unset, and the text is trimmed. CourseID
            // needs a selected course, and the location, terminal and employee selections must all
            // be set.
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel
            {
                StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                SearchString = SearchText != null ? SearchText.Trim() : string.Empty,
                PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id :null,
                CourseID = course.ID,
                CustomPaymentTypeId = SelectedPaymentType?.CustomPaymentTypeId,
                PageIndex = CurrentPage,
                PageSize = PageSize,
                TerminalLocationId = SelectedLocation.Id,
                TerminalId = selectedTerminal.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee.ID)
            };
            // Only the synthetic 'Virtual' location adds VirtualTermial. Its Id and the terminal
            // Id are still read from the placeholder objects.
            if (SelectedLocation.Title == "Virtual")
            {
                courseOrderRequest.VirtualTermial = SelectedLocation.Title;
            }
            SearchCustomerOrdersRequest(courseOrderRequest);
        }

        /// <summary>
        /// Posts a search and shows the page it returns. It is async void, so callers do not wait
        /// for it and cannot see its exceptions; all of them end in the catch. After the await it
        /// resumes on the caller's context, which is the UI thread when started from a command, so
        /// OrderList is set without the dispatcher.
        /// </summary>
        private async void SearchCustomerOrdersRequest(ListOfCourseOrderRequestModel courseOrderRequest)
        {
            try
            {
            HttpResponseMessage ResponsePostMethod = await ClientPostRequest("Customers/FindCustomerOrders", courseOrderRequest);
            // EnsureSuccessStatusCode throws for a non-2xx reply, and the catch turns that into
            // 'Something went wrong'.
            ResponsePostMethod.EnsureSuccessStatusCode();
                if (ResponsePostMethod.IsSuccessStatusCode)
                {
                    // ReadAsAsync(...).Result blocks until the body has been read and parsed.
                    ListOfCourseOrderResponseModel result = ResponsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                    // Any status other than 1 leaves OrderList unchanged. That is null when the
                    // call came from SearchOrder, and the previous page when it came from paging.
                    if (result.Status == 1)
                    {
                        // The cache takes the page numbers from the server, so later paging
                        // continues from the page the server actually returned.
                        SearchCustomerOrdersDetail.currentPage = result.Page;
                        SearchCustomerOrdersDetail.pageSize = result.PageSize;
                        SearchCustomerOrdersDetail.totalPage = result.TotalPages;
                        SearchCustomerOrdersDetail.orderList = result.Record.ToList();
                        // Replaces the rows shown, so each page is shown on its own, like the cache
                        // above.
                        OrderList = new ObservableCollection<CustomerOrder>(result.Record.ToList());
                        // Must come after OrderList is assigned, because it sets flags on the rows
                        // of that collection.
                        SetActionVisibilities();
                        TotalPages = result.TotalPages;
                        CurrentPage = result.Page;
                        PageSize = result.PageSize;
                        OrdersListingStatus = $"Search Results ";
                        MasterOrderList = result.Record.ToList();
                        SetControlVisibility();
                    }
                    else
                    {
                        OrdersListingStatus = $"No Results Found";
                    }
                }
            }
            catch (Exception)
            {
                OrdersListingStatus = $"Something went wrong";
            }
            // Reached on every path, so IsBusy is cleared after a result, an empty result and a
            // failure.
            IsBusy = false;
        }

        /// <summary>
        /// Keeps orders whose user matches the text, ignoring case. Only the first non-null of
        /// FirstName, LastName, Email and MobileNo is tested. A user with FirstName 'abc' and
        /// LastName 'xyz' is not kept for 'xyz', because FirstName is tested and fails. A row with
        /// no User throws.
        /// </summary>
        private List<CustomerOrder> GetFilteredOrder(string lowerCaseSearchString)
        {
            lowerCaseSearchString = lowerCaseSearchString.ToLower();
            return OrderList.Where(x => 
                x.User.FirstName != null ? x.User.FirstName.ToLower().Contains(lowerCaseSearchString) : 
                    x.User.LastName != null? x.User.LastName.ToLower().Contains(lowerCaseSearchString) :
                        x.User.Email != null ? x.User.Email.ToLower().Contains(lowerCaseSearchString) :
                            x.User.MobileNo != null? x.User.MobileNo.ToLower().Contains(lowerCaseSearchString) :
                    false
                            ).ToList();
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
        /// Shows the receipt as a modal dialog over the main window. An order with no ID opens it
        /// with 0.
        /// </summary>
        private void OpenReceiptDetails(CustomerOrder data)
        {
            new ReceiptPopupView(data.ID.GetValueOrDefault(), EventAggregator)
            {
                Owner= Application.Current.MainWindow
            }.ShowDialog();
        }

        /// <summary>
        /// Derives the summary figures from OrderDetail. For example, a subtotal of 50 and a
        /// discount of 5 give TotalAmount 45. A null subtotal counts as 0.
        /// </summary>
        private void UpdateTotal()
        {
            // Lifted nullable addition: a null refund tax or a null line-item total makes the
            // grand refund total null.
            GrandRefundTotal = RefundTaxAmount + _TotalAmountOrderRefundLineItem;
            TotalAmount = (decimal)OrderDetail.Subtotal.GetValueOrDefault() - (decimal)OrderDetail.DiscountAmt;
            TaxAmount = (decimal)(OrderDetail.TaxAmount);
            GrandTotal = (decimal)OrderDetail.GrandTotal;

            // TotalItems counts menu item quantities, one per tee booking group member, and one
            // per check-in, credit voucher, membership payment and order line item. Two menu items
            // with quantities 3 and 1, one booking of 2 members and one voucher give 4 + 2 + 1 =
            // 7.
            int totalItem = 0;
            int teeBookingGroupMembers = 0;
            foreach (OrderDetailMenuItem menuItem in OrderDetail.ItemsOrdered)
            {
                totalItem += menuItem.Quantity;
            }

            foreach (TeeBooking tee in OrderDetail.TeeBookings)
            {
                teeBookingGroupMembers += tee.TeeBookingGroupMember.Count;
            }
            TotalItems = totalItem + teeBookingGroupMembers + OrderDetail.TeeGroupBookingCheckins.Count
                + OrderDetail.CreditVouchers.Count + OrderDetail.MembershipPayments.Count + OrderDetail.OrderLineItems.Count;
        }

        /// <summary>
        /// Deletes after a Yes/No prompt. On success the order is removed from both caches and the
        /// grid is rebuilt from the cache of the current mode.
        /// </summary>
        private void DeleteOrder(CustomerOrder order)
        {
            if (MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {

                IsBusy = true;
                POSDataAccess.DeleteOrder(order.ID.Value.ToString(), xx =>
                {
                    // The REST callback can run off the UI thread, so IsBusy is cleared through
                    // the dispatcher before the reply is examined.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;
                    }));

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess(); IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // An OK reply with no body ends here with no message and no change to the
                        // grid.
                        if (string.IsNullOrWhiteSpace(xx.Content))
                        {
                            IsBusy = false;
                            return;
                        }

                        BaseResponseBody responseBody = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);
                        if (responseBody.Status == 1)
                        {
                            // RemoveOrderLocally runs on the callback thread. The rebuild of
                            // OrderList is queued after it, so it already sees the order gone.
                            RemoveOrderLocally(order);
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());
                                POSApp.Common.AlertManager.ShowAlert(responseBody.Message, null, 2000);
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                // This alert shows the REST response's ErrorMessage, not the
                                // Message of the parsed body.
                                RadWindow.Alert((xx.ErrorMessage));
                            }));
                        }
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                });
            }
        }

        /// <summary>
        /// Removes the order from both caches whatever the mode, so switching modes later cannot
        /// show the deleted order from the other cache. When the order is not found, null is passed
        /// to Remove, which then normally removes nothing.
        /// </summary>
        private void RemoveOrderLocally(CustomerOrder order)
        {
            if (SearchCustomerOrdersDetail.orderList != null)
            {
                var searchOrder = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                SearchCustomerOrdersDetail.orderList.Remove(searchOrder);
            }
            if (RecentOrdersDetail.orderList != null)
            {
                var recentOrder = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                RecentOrdersDetail.orderList.Remove(recentOrder);
            }
        }

        /// <summary>
        /// An archived order is unarchived on the object first. Both paths then hand the order to
        /// the shared OrderViewModel to reopen.
        /// </summary>
        private void ReopenOrder(CustomerOrder order)
        {
            if (order.IsArchived)
            {
                order.Unarchive();
                ApplicationData.Instance.OrderViewModel.ReopenOrder(order);
            }
            else
            {
                ApplicationData.Instance.OrderViewModel.ReopenOrder(order);
            }
        }

        /// <summary>
        /// Clone: hands the order to OrderViewModel to start a new order from it. It also runs
        /// after a successful void when IsVoidAndReopen is set.
        /// </summary>
        private void ReopenOrderAsNewOrder(CustomerOrder order)
        {
            ApplicationData.Instance.OrderViewModel.ReopenOrderAsNewOrder(order);
        }

        /// <summary>
        /// The rows cached for the mode in use. This is null until a page of that mode has been
        /// loaded.
        /// </summary>
        private List<CustomerOrder> OrdersForCurrentMode()
        {
            return isSearchMode ? SearchCustomerOrdersDetail.orderList : RecentOrdersDetail.orderList;
        }

        /// <summary>
        /// Shows a modal progress dialog for a void. The work is queued on the dispatcher, so the
        /// method returns at once. Inside the queued call, ShowDialog runs a nested message loop,
        /// which lets a later VoidProcessingFinished run and close the dialog while ShowDialog is
        /// still waiting. Any dialog already open is closed and replaced.
        /// </summary>
        public void StartVoidProcessing()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (voidProcessPopup != null)
                {
                    voidProcessPopup?.Close();
                    voidProcessPopup = null;
                }
                if (voidProcessPopup == null)
                {
                    voidProcessPopup = new VoidProcessPopup();
                }
                voidProcessPopup.ShowDialog();
            }));
        }

        /// <summary>
        /// Queued at the same priority as StartVoidProcessing, so a finish called after a start
        /// runs after the dialog exists. ShowActivated is a WPF window setting that defaults to
        /// true, so this closes the open dialog unless that setting has been changed.
        /// </summary>
        public void VoidProcessingFinished()
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (voidProcessPopup?.ShowActivated == true)
                {
                    voidProcessPopup?.Close();
                    voidProcessPopup = null;
                }
            }));
        }

        /// <summary>
        /// Warns when the order already has a tip, then opens the tip popup as a modal dialog and
        /// passes it the EventAggregator. With an existing tip of 5, the warning starts '$ 5 Tip
        /// already applied.'.
        /// </summary>
        private void AddTipToOrder(CustomerOrder order)
        {
            ErrorMessage = string.Empty;
            this.IsAddEnable = true;
            if (order.Tip > 0)
            {
                ErrorMessage = "$ " + order.Tip + " Tip already applied.\n Adding tip again will replace existing.";
            }
            this.Tip = string.Empty;
            new AddTipWithPaymentMethodListPopup(order, this.EventAggregator)
            {
                Owner = System.Windows.Application.Current.MainWindow
            }.ShowDialog();
        }

        /// <summary>
        /// The flag is read and cleared on the success path of VoidTransaction and
        /// VoidTransactionSavePAX, and cleared when an ordinary void starts.
        /// </summary>
        private void VoidAndReopenOrder(CustomerOrder order)
        {
            IsVoidAndReopen = true;
            VoidAnOrder(order);
        }

        /// <summary>
        /// Chooses the void path. Null orders and orders already voided (Status 'V') are ignored.
        /// Type 'poslinkpayments' goes to the terminal path. Null, empty or 'multiple' first asks
        /// the server which payments the order holds. Any other type goes straight to
        /// VoidTransaction. These type tests ignore case.
        /// </summary>
        private void VoidAnOrder(CustomerOrder order)
        {
            try
            {
                if (order != null && order.Status != "V")
                {

                    // The null test comes first, so the ToLower calls after it never see null.
                    if (order.PaymentType == null || order.PaymentType.ToLower() == "poslinkpayments" || order.PaymentType.ToLower() == "multiple" || order.PaymentType.ToLower() == "")
                    {
                        if (order.PaymentType?.ToLower() == "poslinkpayments")
                        {
                            VoidTransactionPAX(order);
                        }
                        else
                        {
                            // This lookup sends an empty note. The real note is asked for later,
                            // on whichever path is chosen.
                            VoidOrderRequest<string, string> ex = new VoidOrderRequest<string, string>(order.ID.Value.ToString(), "");
                            IsBusy = true;
                            // Lists the order's payments. A single record of type
                            // 'poslinkpayments' sends the whole order down the terminal path. That
                            // match is case-sensitive, unlike the tests above.
                            POSDataAccess.VoidOrderPOSPaymentMethod(ex, xx =>
                            {
                                IsBusy = false;
                                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    LogoutonUnAuthorizedAccess();
                                    return;
                                }
                                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    ResponsePax response = null;
                                    try
                                    {
                                        response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                                    }
                                    catch (Exception e)
                                    {
                                        MessageBox.Show(e.Message);
                                    }
                                    if (response != null)
                                    {
                                        if (response.Status == 1)
                                        {
                                            // The path is chosen on the UI thread because both
                                            // paths open the void-note dialog.
                                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                            {
                                                var list = JsonConvert.DeserializeObject<List<RefundTransaction>>(Convert.ToString(response.PaymentRefund));
                                                int pax = list.Where(a => a.PaymentType == "poslinkpayments").Count();
                                                int other = list.Where(a => a.PaymentType != "poslinkpayments").Count();

                                                if (pax > 0)
                                                {
                                                    VoidTransactionPAX(order);
                                                }
                                                else
                                                {
                                                    VoidTransaction(order);
                                                }

                                            }));
                                        }
                                        else
                                        {
                                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                            {
                                                MessageBox.Show(response.Message);
                                            }));
                                        }
                                    }
                                    else
                                    {
                                        HandleUnprocessableResponseErrorMessage(true, null);
                                    }
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(true, null);
                                }
                                IsBusy = false;
                            });
                        }
                    }
                    else
                    {
                        VoidTransaction(order);
                    }
                }
            }
            catch (Exception e)
            {
                // Only exceptions raised while choosing a path or starting a request reach this
                // catch, wrapped with the order ID. The REST callbacks run later, outside this
                // try.
                throw new Exception(string.Format("Error occurred voiding order {0}", order.ID), e);
            }
        }

        /// <summary>
        /// Voids an order on the server once the user has confirmed a note. Nothing is sent unless
        /// the note dialog returns Yes.
        /// </summary>
        private void VoidTransaction(CustomerOrder order)
        {
            VoideNoteWindow popupView = new VoideNoteWindow();
            popupView.ShowDialog();
            var VoideNoteText = popupView.viewModel.VoideNoteText;
            if (popupView.viewModel.VodeNoteBoxResult == MessageBoxResult.Yes)
            {
                try
                {
                    // The progress dialog opens before the request, and the callback closes it as
                    // its first step on every reply.
                    StartVoidProcessing();
                    VoidOrderRequest<string, string> ex = new VoidOrderRequest<string, string>((order.ID.Value.ToString()), VoideNoteText);
                    // The request and the parsed reply are both logged as JSON.
                    ApplicationLogger.Info("Initiated void transaction request : ");
                    ApplicationLogger.Info(JsonConvert.SerializeObject(ex));
                    POSDataAccess.VoidAnOrder(ex, xx =>
                    {
                        VoidProcessingFinished();
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            IsBusy = false;
                        }));
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            VoidOrderResponseBody response = null;
                            try
                            {
                                response = JsonConvert.DeserializeObject<VoidOrderResponseBody>(xx.Content);
                                ApplicationLogger.Info("Voided transaction response : ");
                                ApplicationLogger.Info(JsonConvert.SerializeObject(response));
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                                ApplicationLogger.Error(e.Message);
                            }
                            if (response != null)
                            {
                                if (response.Status == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        // Steps run in this order: the current mode's cache gets
                                        // the voided order and the grid is rebuilt from it; other
                                        // listeners are told; After_void leaves search mode and
                                        // fetches the first recent page; only then is the clone
                                        // made. The flag is cleared after use so the next void
                                        // does not clone.
                                        ReplaceOrderLocally(response.Record);
                                        IsOpen = false;
                                        OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());
                                        AlertManager.ShowAlert("Order void successfully", null, 2000);
                                        if (EventAggregator != null)
                                        {
                                            EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Publish(response.Record);
                                        }
                                        After_void();
                                        if (this.IsVoidAndReopen)
                                        {
                                            ReopenOrderAsNewOrder(order);
                                            this.IsVoidAndReopen = false;
                                        }
                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        MessageBox.Show(response.Message);
                                    }));
                                }
                            }
                            else
                            {
                                HandleUnprocessableResponseErrorMessage(true, null);
                            }
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    });

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Voids an order paid on a card terminal. After the note dialog, the server lists the
        /// order's payments, each one is reversed on the terminal, and the void is saved only when
        /// no reversal failed.
        /// </summary>
        private void VoidTransactionPAX(CustomerOrder order)
        {
            ApplicationLogger.Info("POSLink Attemp VoidTransactionPAX");
            VoideNoteWindow popupView = new VoideNoteWindow();
            popupView.ShowDialog();
            var VoideNoteText = popupView.viewModel.VoideNoteText;
            if (popupView.viewModel.VodeNoteBoxResult == MessageBoxResult.Yes)
            {
                try
                {
                    StartVoidProcessing();
                    VoidOrderRequest<string, string> ex = new VoidOrderRequest<string, string>((order.ID.Value.ToString()), VoideNoteText);
                    ApplicationLogger.Info("POSLink Attemp VoidOrderPAXValidation");
                    POSDataAccess.VoidOrderPAXValidation_(ex, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Each failure branch of this reply closes the progress dialog itself.
                            // On the success branch, VoidTransactionSavePAX closes it.
                            VoidProcessingFinished();
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            ResponsePax response = null;
                            try
                            {
                                response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                            }
                            if (response != null)
                            {
                                if (response.Status == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        // Runs on the UI thread, so the terminal calls inside
                                        // VoidTransactionPAXPaymentMethod are made from the UI
                                        // thread.
                                        var list = JsonConvert.DeserializeObject<List<RefundTransaction>>(Convert.ToString(response.PaymentRefund));
                                        var message = VoidTransactionPAXPaymentMethod(list);
                                        // Example: two payments, one reversed and one failed, give
                                        // failureCount 1. The collected messages are shown and the
                                        // void is not saved.
                                        if (message.failureCount == 0)
                                        {
                                            // The note dialog is passed on so the save request
                                            // carries the same note text.
                                            VoidTransactionSavePAX(order, popupView);
                                        }
                                        else
                                        {
                                            VoidProcessingFinished();
                                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                            {
                                                MessageBox.Show(string.Join(Environment.NewLine, message.MessageListArray) + Environment.NewLine + "Order cannot be voided !");
                                                ApplicationLogger.Error("Order cannot be voided !" + Environment.NewLine + string.Join(Environment.NewLine, message.MessageListArray)) ;
                                            }));
                                        }
                                    }));
                                }
                                else
                                {
                                    VoidProcessingFinished();
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        MessageBox.Show(response.Message);
                                        ApplicationLogger.Error(response.Message);
                                    }));
                                }
                            }
                            else
                            {
                                VoidProcessingFinished();
                                HandleUnprocessableResponseErrorMessage(true, null);
                            }
                        }
                        else
                        {
                            VoidProcessingFinished();
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    });

                }
                catch (Exception ex)
                {
                    ApplicationLogger.Error(ex);
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reverses each payment on the terminal and returns the failure count with the messages to
        /// show. Status true uses RefundTransaction with the amount and RefNum. Status false uses
        /// VoidTransaction with the stored AuthCode. PAXResponse must be JSON with an AuthCode
        /// field, or JObject.Parse throws. An exception ends the loop and counts as a failure, so
        /// the void is not saved.
        /// </summary>
        private MessageList VoidTransactionPAXPaymentMethod(List<RefundTransaction> lst)
        {
            ApplicationLogger.Info("POSLink Attemp VoidTransactionPAXPaymentMethod");
            int failureCount = 0;
            MessageList message = new MessageList();
            List<string> MessageListArray = new List<string>();
            try
            {
                foreach (var info in lst)
                {
                    // Status true: the payment is reversed with RefundTransaction using its amount
                    // and RefNum. The approval number is read from the stored PAXResponse first,
                    // so it can be shown beside a failure.
                    if (info.Status == true)
                    {
                        VoidTransaction voidTransaction = new VoidTransaction();
                        JObject respinfoParseData = JObject.Parse(info.PAXResponse);
                        voidTransaction.orderid = info.OrderId;
                        voidTransaction.amount = info.Amount;
                        string approvalNo = (string)respinfoParseData["AuthCode"];

                        var responseinfo = POSLinkPaxPaymentsHandler.instance.RefundTransaction(info.Amount, info.RefNum, info.OrderId);
                        if (responseinfo?.paymentResponse != null)
                        {
                            // Only ResultCode '000000' counts as success. Any other code, or no
                            // payment response at all, adds one failure.
                            if (responseinfo?.paymentResponse.ResultCode != "000000")
                            {
                                failureCount = failureCount + 1;
                            }
                        }
                        else
                        {
                            failureCount = failureCount + 1;
                        }

                        // Each terminal answer is reported to the server through
                        // POSDataAccess.VoidTransactionPAX. That report's reply is handled in its
                        // callback and never changes failureCount, which may be returned before
                        // the callback runs.
                        if (responseinfo?.paymentResponse != null)
                        {
                            voidTransaction.ResultCode = responseinfo.paymentResponse.ResultCode;
                            // The terminal response is turned into JSON and parsed again so RefNum
                            // and HostCode can be read by name. spResult keeps the whole object as
                            // text.
                            respinfoParseData = JObject.Parse(JsonConvert.SerializeObject(responseinfo.paymentResponse));
                            voidTransaction.TraceNum = (string)respinfoParseData["RefNum"];
                            voidTransaction.p_refnumber = (string)respinfoParseData["HostCode"];
                            voidTransaction.spResult = Convert.ToString(respinfoParseData);
                            // The terminal's own message is used unless it is null or empty, in
                            // which case the handler's Message is used.
                            var Message = (responseinfo.paymentResponse?.Message == null || responseinfo.paymentResponse?.Message == "") ? responseinfo.Message : responseinfo.paymentResponse?.Message;

                            if (responseinfo.paymentResponse.ResultCode == "000000")
                            {
                                voidTransaction.ResultMsg = "Order has been voided !";
                            }
                            else
                            {
                                voidTransaction.ResultMsg = "Order can not voided !";
                            }
                            if (responseinfo?.paymentResponse.ResultCode != "000000")
                            {
                                // Example: a message 'msg' with approval 'a1' adds 'msg (APPROVAL
                                // # a1)'.
                                MessageListArray.Add(Message + " (APPROVAL # " + approvalNo + ")");
                            }
                            ApplicationLogger.Info("POSLink Attempt VoidTransactionPAX");
                            POSDataAccess.VoidTransactionPAX(voidTransaction, yy =>
                            {
                                if (yy.StatusCode == HttpStatusCode.OK)
                                {
                                    Response resp = null;
                                    try
                                    {
                                        resp = JsonConvert.DeserializeObject<Response>(yy.Content);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    if (resp != null)
                                    {
                                        if (resp.Status == 1)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                            {
                                            }));
                                        }
                                    }
                                    else
                                        HandleUnprocessableResponseErrorMessage(true, null);
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(true, null);
                                }
                            });
                        }
                        else if (responseinfo?.posLink != null)
                        {
                            // With no payment response but a POSLink result, its Msg is recorded.
                            // The failure was already counted above.
                            MessageListArray.Add(responseinfo?.posLink?.Msg);
                        }
                    }
                    else
                    {
                        // Status false: the payment is voided with VoidTransaction using RefNum,
                        // the stored AuthCode and its TransactionType.
                        VoidTransaction voidTransaction = new VoidTransaction();
                        JObject respOfflinePAXValidation = JObject.Parse(info.PAXResponse);
                        voidTransaction.orderid = info.OrderId;
                        voidTransaction.amount = info.Amount;
                        var posLinkResponse = POSLinkPaxPaymentsHandler.instance.VoidTransaction(info.RefNum, info.OrderId, (string)respOfflinePAXValidation["AuthCode"], 1, info.TransactionType);
                        // Here success needs both a payment response and IsSuccess. The ResultCode
                        // is not checked on this path.
                        if (posLinkResponse?.paymentResponse != null && posLinkResponse.IsSuccess == true)
                        {
                            voidTransaction.ResultMsg = "Order has been voided !";
                        }
                        else
                        {
                            failureCount = failureCount + 1;
                            voidTransaction.ResultMsg = "Order can not be voided !";
                            var Message = (posLinkResponse?.paymentResponse?.Message == null || posLinkResponse?.paymentResponse?.Message == "") ? posLinkResponse?.Message : posLinkResponse?.paymentResponse?.Message;
                            var approvalNo = (string)respOfflinePAXValidation["AuthCode"];
                            MessageListArray.Add(Message + " (APPROVAL # " + approvalNo + ")");
                        }
                        // As in the other branch, the result is reported to the server only when
                        // the terminal returned a payment response.
                        if (posLinkResponse?.paymentResponse != null)
                        {
                            voidTransaction.ResultCode = posLinkResponse.paymentResponse.ResultCode;
                            respOfflinePAXValidation = JObject.Parse(JsonConvert.SerializeObject(posLinkResponse.paymentResponse));
                            voidTransaction.TraceNum = (string)respOfflinePAXValidation["RefNum"];
                            voidTransaction.p_refnumber = (string)respOfflinePAXValidation["HostCode"];
                            voidTransaction.spResult = Convert.ToString(respOfflinePAXValidation);
                            ApplicationLogger.Info("POSLink Attempt VoidTransactionPAX");
                            POSDataAccess.VoidTransactionPAX(voidTransaction, yy =>
                            {
                                // This callback clears IsBusy through the dispatcher before it
                                // looks at the reply.
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    IsBusy = false;
                                }));
                                if (yy.StatusCode == HttpStatusCode.OK)
                                {
                                    Response resp = null;
                                    try
                                    {
                                        resp = JsonConvert.DeserializeObject<Response>(yy.Content);
                                    }
                                    catch (Exception e)
                                    {
                                        MessageBox.Show(e.Message);
                                    }

                                    if (resp == null)
                                        HandleUnprocessableResponseErrorMessage(true, null);
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(true, null);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationLogger.Error(e);
                MessageBox.Show(e.Message);
                failureCount++;
            }
            // Whatever messages were collected before any exception are returned together with the
            // count.
            message.failureCount = failureCount;
            message.MessageListArray = MessageListArray;
            return message;
        }

        /// <summary>
        /// Records the void on the server after every terminal reversal has succeeded. Unlike
        /// VoidTransaction, it does not replace the order in the caches or publish
        /// VoidUpdatedOrderEvent. The grid changes through the fresh fetch in After_void.
        /// </summary>
        private void VoidTransactionSavePAX(CustomerOrder order, VoideNoteWindow popupView)
        {
            try
            {
                VoidOrderRequest<string, string> ex = new VoidOrderRequest<string, string>((order.ID.Value.ToString()), popupView.viewModel.VoideNoteText);
                ApplicationLogger.Info("POSLink Attemp VoidTransactionSavePAX");
                POSDataAccess.VoidOrderSavePAX_(ex, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        ResponsePax response = null;
                        try
                        {
                            response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
                        }
                        if (response != null)
                        {
                            if (response.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    // The progress dialog closes before the alert. The recent list
                                    // then reloads, and the clone follows when IsVoidAndReopen is
                                    // set.
                                    VoidProcessingFinished();
                                    AlertManager.ShowAlert("Order void successfully", null, 2000);
                                    ApplicationLogger.Info("Order void successfully");
                                    After_void();
                                    if (this.IsVoidAndReopen)
                                    {
                                        ReopenOrderAsNewOrder(order);
                                        this.IsVoidAndReopen = false;
                                    }
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    MessageBox.Show(response.Message);
                                    ApplicationLogger.Info(response.Message);
                                }));
                                VoidProcessingFinished();
                            }
                        }
                        else
                        {
                            VoidProcessingFinished();
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    }
                    else
                    {
                        VoidProcessingFinished();
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }
                });
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex);
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Returns the grid to the first recent-orders page after a void or a refund. Search mode
        /// ends, text, dates and payment type are reset, paging is restored from RecentOrdersDetail
        /// defaults and a fetch starts. Unlike RecentOrder, it keeps the employee and location
        /// selections.
        /// </summary>
        public void After_void()
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
            RecentOrdersDetail.setDefault();
            this.PageSize = RecentOrdersDetail.pageSize;
            this.CurrentPage = RecentOrdersDetail.currentPage;
            this.TotalPages = RecentOrdersDetail.totalPage;
            OrderList = new ObservableCollection<CustomerOrder>();
            GetNextPage();
            OrdersListingStatus = "Recent Orders";
            SetControlVisibility();
        }
        
        /// <summary>
        /// Puts an updated order into the cache of the current mode only; callers rebuild OrderList
        /// from that cache themselves. Status 'A' and 'V' get the display text 'Active' and 'Void',
        /// and any other status keeps its StatusString. UpdateModel runs only when there is a cache
        /// to update, and an order not found in the cache is not added.
        /// </summary>
        private void ReplaceOrderLocally(CustomerOrder order)
        {
            if (order.Status == "A")
            {
                order.StatusString = "Active";
            }
            else if(order.Status =="V")
            {
                order.StatusString = "Void";
            }
            if (isSearchMode && SearchCustomerOrdersDetail.orderList != null){
                order.UpdateModel();
                var searchOrder = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                var searchIndex = SearchCustomerOrdersDetail.orderList.IndexOf(searchOrder);
                if (searchIndex >= 0)
                {
                    SearchCustomerOrdersDetail.orderList[searchIndex] = order;
                }
            }
            if (!isSearchMode && RecentOrdersDetail.orderList != null)
            {
                order.UpdateModel();

                var recentOrder = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID).FirstOrDefault();
                var recentIndex = RecentOrdersDetail.orderList.IndexOf(recentOrder);
                if (recentIndex >= 0)
                {
                    RecentOrdersDetail.orderList[recentIndex] = order;
                }
            }
        }

        /// <summary>
        /// Writes a one-table A4 receipt into the given stream. The margins are 25 points left and
        /// right and 30 top and bottom, and the metadata fields get fixed text. The stream is
        /// closed after the document and the writer, so the caller must not use it afterwards.
        /// </summary>
        private void GeneratePdf(FileStream fs)
        {
            iTX::Document doc = new iTX::Document(iTX::PageSize.A4, 25, 25, 30, 30);
            iTX::pdf.PdfWriter writer = iTX::pdf.PdfWriter.GetInstance(doc, fs);
            doc.AddAuthor("fenvoria llc");
            doc.AddCreator("fenvoria llc");
            doc.AddKeywords("fenvoria llc");
            doc.AddSubject("Receipt");
            doc.AddTitle("Receipt");

            doc.Open();
            iTX::pdf.PdfPTable tableLayout = new iTX::pdf.PdfPTable(4);

            doc.Add(Add_Content_To_PDF(tableLayout));
            doc.Close();
            writer.Close();
            fs.Close();
        }

        private iTXpdf.PdfPTable Add_Content_To_PDF(iTXpdf.PdfPTable tableLayout)
        {
            // Relative widths: the number column gets 9 parts and each other column 30, so about
            // 9% and 30% of the table width.
            float[] headers = { 9, 30, 30, 30 }; //Header Widths  
            tableLayout.SetWidths(headers);
            // The table spans 80% of the width between the margins.
            tableLayout.WidthPercentage = 80; //Set the PDF File witdh percentage  
            // Helvetica with CP1252 encoding, not embedded. Font style 1 is bold and 0 is normal.
            var baseFont = iTXpdf.BaseFont.CreateFont(iTXpdf.BaseFont.HELVETICA, iTXpdf.BaseFont.CP1252, false);
            iTX.Font fntHead = new iTX.Font(baseFont, 12, 1);
            iTX.Font fntNormal = new iTX.Font(baseFont, 11, 0);
            // Every row fills four columns, either with one Colspan 4 cell or with cells whose
            // spans add up to 4, such as 1 + 2 + 1. HorizontalAlignment 0, 1 and 2 mean left,
            // center and right. Border 1 draws only a top rule and 0 draws none. These two header
            // lines use the default font.
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Sale No : " + SaleNumber)) { 
                Colspan = 4, Border = 0, PaddingBottom = 20f, HorizontalAlignment = 1 });//center            
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Date : " + SaleDate)) {
                Colspan = 4, Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });//left
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("#", fntHead)) {
                Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Product", fntHead)) {
                Border = 0, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("SubTotal", fntHead)) {
                Border = 0, PaddingBottom = 7f, HorizontalAlignment = 2 });//right
            // One running number covers tee bookings and menu items, so 2 bookings and 3 items are
            // numbered 1 to 5.
            int cnt = 1;

            foreach (var booking in TeeBookings)
            {

                // A booking row is its number plus a three-column description of date, booking Id
                // and holes. Its members follow as unnumbered rows with their prices.
                tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(cnt.ToString(), fntNormal)) {
                    Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
                tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(booking.TeeDate + " | Booking " + booking.Id + " | " + booking.Holes + " Holes", fntNormal)) {
                    Colspan = 3, Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
                foreach (var member in booking.TeeBookingGroupMember)
                {

                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(" ", fntNormal)) {
                        Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(member.FirstName + " " + member.LastName, fntNormal)) {
                        Border = 0, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
                    // Price.Value throws for a member with no price. The '$0.00' format prints
                    // 12.5 as '$12.50'.
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(((decimal)member.Price.Value).ToString("$0.00"), fntNormal))
                    { Border = 0, PaddingBottom = 7f, HorizontalAlignment = 2 });
                }
                cnt++;
            }
            
            // Menu item rows carry the unit price, and each chosen option follows on its own row
            // with its price.
            foreach (var menuItem in MenuItems)
            {
                tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(cnt.ToString(), fntNormal)) {
                    Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
                tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(menuItem.MenuItemName, fntNormal)) {
                    Colspan = 2, Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
                tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(menuItem.UnitPrice.ToString("$0.00"), fntNormal))
                { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
                foreach (var item in menuItem.OrderMenuOptionDetail)
                {
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(" ", fntNormal)) {
                        Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(item.MenuOptionName, fntNormal)) {
                        Border = 0, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(((decimal)item.MenuOptionPrice).ToString("$0.00"), fntNormal))
                    { Border = 0, PaddingBottom = 7f, HorizontalAlignment = 2 });
                }
                cnt++;
            }
            // Totals: the item count and TotalAmount share one row. Tax, grand total and paid
            // amount then each take a three-column label and a one-column value.
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Total Items", fntHead)) {
                Border = 1, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(TotalItems.ToString() + "   Total", fntNormal))
            { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(TotalAmount.ToString("$0.00"), fntNormal))
            { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Tax", fntHead)) {
                Border = 1, Colspan = 3, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(TaxAmount.ToString("$0.00"), fntNormal))
            { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Grand Total", fntHead)) {
                Border = 1, Colspan = 3, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(GrandTotal.ToString("$0.00"), fntNormal))
            { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Paid (Cash)", fntHead)) {
                Border = 1, Colspan = 3, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(Paid.ToString("$0.00"), fntNormal))
            { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
           
            return tableLayout;
        }

        /// <summary>
        /// Runs the picked action on SelectedOrder. Action Ids match those from PopulateStatusData:
        /// 4 receipt, 13 refund popup, 7 void, 18 void and clone, 16 add tip, 15 reopen, 17 clone,
        /// 5 delete.
        /// </summary>
        private void DoOnActionSelection()
        {
            switch (SelectedActionItem.Id)
            {
              
                case 4:
                    OpenReceiptCommand.Execute(SelectedOrder);
                    break;
                case 7:
                    this.IsVoidAndReopen = false;
                    VoidAnOrder(SelectedOrder);
                    break;
                case 6:
                    RefundOrder(SelectedOrder);
                    break;
                case 5: DeleteOrder(SelectedOrder);
                    break;
                case 8:
                    ErrorMessage = string.Empty;
                    IsAddEnable = true;
                    if (SelectedOrder.Tip > 0)
                    {
                        ErrorMessage = "$ " + SelectedOrder.Tip + " Tip already applied.\n Adding tip again will replace existing.";
                    }
                    this.Tip = string.Empty;
                    ShouldDisplayTipPopup = true;
                    LoadAllUsers();
                    break;
                case 13:
                    // ID.Value throws for an order with no ID. An ID of 0 shows a message and
                    // opens no popup.
                    var orderId = SelectedOrder.ID.Value;
                    if (orderId == 0)
                    {
                        MessageBox.Show("Order not available for Teebooking");
                        return;
                    }
                    var refundpopup = new RefundOrderPopup(SelectedOrder.ID.Value)
                    {
                        Owner = System.Windows.Application.Current.MainWindow
                    };
                    // When the popup reports a refund, AfterRefund runs After_void, which reloads
                    // the first recent page.
                    refundpopup.viewModel.AfterRefund += ViewModel_AfterRefund;
                    refundpopup.ShowDialog();
                    break;
                case 15:
                    ReopenOrder(SelectedOrder);
                    break;
                case 16:
                    ErrorMessage = string.Empty;
                    IsAddEnable = true;
                    if (SelectedOrder.Tip > 0)
                    {
                        ErrorMessage = "$ " + SelectedOrder.Tip + " Tip already applied.\n Adding tip again will replace existing.";
                    }
                    this.Tip = string.Empty;
                    new AddTipWithPaymentMethodListPopup(SelectedOrder, this.EventAggregator)
                    {
                        Owner = System.Windows.Application.Current.MainWindow
                    }.ShowDialog();
                    break;
                case 17:
                        ReopenOrderAsNewOrder(SelectedOrder);
                    break;
                case 18:
                    // Set before VoidAnOrder so the success path clones the order after voiding
                    // it.
                    this.IsVoidAndReopen = true;
                    VoidAnOrder(SelectedOrder);
                    break;
            }
        }

        /// <summary>
        /// Reloads the first recent-orders page once a refund popup reports a finished refund.
        /// </summary>
        private void ViewModel_AfterRefund(object sender, EventArgs e)
        {
            After_void();
        }

        /// <summary>
        /// Opens the inline refund panel for the order with cash chosen and the amount and reason
        /// cleared. OnRefund sends whatever is entered.
        /// </summary>
        private void RefundOrder(CustomerOrder selectedOrder)
        {
       
            IsRefundOpen = true;
            IsCash = true;
            SelectedOrder = selectedOrder;
            RefundAmount = string.Empty;
            ReasonOfRefund = string.Empty;
        }

        /// <summary>
        /// Same flow as action 13, reached through the row's refund command.
        /// </summary>
        private void RefundOrder2(CustomerOrder selectedOrder)
        {
            var orderId = selectedOrder.ID.Value;
            if (orderId == 0)
            {
                MessageBox.Show("Order not available for Teebooking");
                return;
            }
            var refundpopup = new RefundOrderPopup(selectedOrder.ID.Value)
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            refundpopup.viewModel.AfterRefund += ViewModel_AfterRefund;
            refundpopup.ShowDialog();
        }

        /// <summary>
        /// Closes the refund popup as soon as the request is sent, without waiting for the
        /// response. RefundAmount must parse as a number: "12" and "12.50" work, while "abc" makes
        /// Convert.ToDecimal throw here.
        /// </summary>
        private void OnRefund()
        {
            var order = SelectedOrder;
            if (!string.IsNullOrEmpty(RefundAmount))
            {
                // A cash refund sends the order's ID. The voucher branch below sends OrderId
                // instead, together with the refund date range.
                if (IsCash){
                    POSDataAccess.GetRefundData(new RefundRequest<long?, decimal, string, string>(order.ID, Convert.ToDecimal(RefundAmount), "Cash", ReasonOfRefund), (x) => {

                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        // Success needs both a completed transfer and status 200. The body of the
                        // reply is not read.
                        if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                RadWindow.Alert(("Refunded successfully by cash"));
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                MessageBox.Show("Something went wrong");
                            }));
                        }
                    });
                }
                else if (!IsCard)
                {
                    // Taken when neither cash nor card is chosen. Under the setters above that
                    // means voucher, or no choice at all.
                    POSDataAccess.GetRefundData(new VoucherRefundRequest<object, decimal, string, string, string, string>(order.OrderId, Convert.ToDecimal(RefundAmount), "Credit Voucher", ReasonOfRefund, FromDateRefund.ToString("yyyy-MM-dd"), ToDateRefund.ToString("yyyy-MM-dd")), (x) => {

                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                RadWindow.Alert(("Refunded succesfully by cash"));
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                MessageBox.Show("Something went wrong");
                            }));
                        }
                    });
                }
                IsRefundOpen = false;
            }
            else
            {
                MessageBox.Show("Please enter Amount to refund", "Alert", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Loads the club's users for the tip popup. CourseUserList gets a 'Select Employee' entry
        /// at index 0, which is selected, and each user from the reply is given the club name.
        /// </summary>
        private void LoadAllUsers()
        {
            POSApp.Data.Repository.DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
            {

                CourseUsersResponse courseUsersResponse = null;

                // A 404 or any other status besides OK and 401 leaves the response null: the
                // unprocessable-response message shows, then the failure alert. A 401 logs out and
                // stops.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess(); return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    courseUsersResponse = null;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

                if (courseUsersResponse == null)
                {
                    // The callback is async and awaits each dispatcher call, so the UI work has
                    // finished before the callback returns.
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert(("Failed to Save Course Details. Try again later."));
                    }));
                }
                else if (courseUsersResponse.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert(("Error: " + courseUsersResponse.Message));
                    }));
                }
                else
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        string CourseName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                        this.CourseUserList = new ObservableCollection<CourseUser>(courseUsersResponse.Record);

                        CourseUserList.Insert(0, new CourseUser
                        {
                            UserName = "Select Employee"
                        });
                        this.SelectedUserForTip = CourseUserList.First();

                        foreach (var user in courseUsersResponse.Record)
                        {
                            user.CourseName = CourseName;
                        }
                    }));
                }
            });
        }
        
        private void OnCloseAddTipPopup()
        {
            ShouldDisplayTipPopup = false;
        }

        /// <summary>
        /// Requests the page after CurrentPage. With CurrentPage 2 it asks for page 3, and the
        /// reply then sets CurrentPage to the page the server returned.
        /// </summary>
        public void GetNextPage()
        {
            long courseID = ApplicationData.Instance.SelectedCourse.ID;
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel
            {
                CourseID = courseID,
                PageIndex = CurrentPage + 1,
                PageSize = PageSize,
                PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null,
            };
            //Getting data from Api
            IsBusy = true;
            // In search mode the stored search text and dates are copied back into the fields and
            // resent, so paging keeps the original search even after the boxes have been edited.
            // Location, terminal and employee come from the current selections.
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                courseOrderRequest.SearchString = SearchText;
                courseOrderRequest.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.CustomPaymentTypeId = SelectedPaymentType?.CustomPaymentTypeId;
                courseOrderRequest.TerminalLocationId = SelectedLocation.Id;
                courseOrderRequest.TerminalId = selectedTerminal.Id;
                courseOrderRequest.EmployeeID = Convert.ToInt64(SelectedEmployee.ID);
                if (SelectedLocation.Title == "Virtual")
                {
                    courseOrderRequest.VirtualTermial = SelectedLocation.Title;
                }
                SearchCustomerOrdersRequest(courseOrderRequest);
            }
            else
            {
                // Recent mode sends only course, page, page size and payment type.
                GetOrdersRequest(courseOrderRequest);
            }
        }

        /// <summary>
        /// Builds the location list as 'All Locations', then the server's locations, then
        /// 'Virtual'. With two server locations the list reads: All Locations, first, second,
        /// Virtual. The first entry is selected through the dispatcher.
        /// </summary>
        private void PopulateTerminals()
        {
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // A reply other than 401 or 200 leaves the locations unset and shows no message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess(); return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                    Locations = new ObservableCollection<TerminalLocation>(response.Record.TerminalLocations);
                    Locations.Insert(0, new TerminalLocation { Title = "All Locations" });
                    // Inserting at Count adds at the end, so 'Virtual' is always the last entry.
                    var All_insertedLocationIndex = Locations.Count;
                    Locations.Insert(All_insertedLocationIndex, new TerminalLocation { Title = "Virtual" });
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        SelectedLocation = Locations.FirstOrDefault();
                    }));
                }
            });
        }

        /// <summary>
        /// Steps CurrentPage back before asking for it. 3 becomes 2 and page 2 is requested. 1
        /// becomes 0, and the guard in PageIndex still asks for page 1. 0 becomes 1.
        /// </summary>
        public void GetPreviousPage()
        {
            long courseID = ApplicationData.Instance.SelectedCourse.ID;
            CurrentPage = CurrentPage > 0 ? CurrentPage - 1 : 1;
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel
            {
                CourseID = courseID,
                PageIndex = CurrentPage > 0 ? CurrentPage : 1,
                PageSize = PageSize,
                PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null,
            };
            //Getting data from Api
            IsBusy = true;
            // Resends the stored search in the same way as GetNextPage.
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                courseOrderRequest.SearchString = SearchText;
                courseOrderRequest.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.CustomPaymentTypeId = SelectedPaymentType?.CustomPaymentTypeId;
                courseOrderRequest.TerminalLocationId = SelectedLocation.Id;
                courseOrderRequest.TerminalId = selectedTerminal.Id;
                courseOrderRequest.EmployeeID = Convert.ToInt64(SelectedEmployee.ID);
                if (SelectedLocation.Title == "Virtual")
                {
                    courseOrderRequest.VirtualTermial = SelectedLocation.Title;
                }
                SearchCustomerOrdersRequest(courseOrderRequest);
            }
            else
            {
                GetOrdersRequest(courseOrderRequest);
            }
        }

        /// <summary>
        /// Posts the model as JSON to a path under RestConfig.EndPoint, with the API key, user
        /// token and POS version headers and a JSON Accept header. A new HttpClient is created for
        /// each call. The relative path is resolved against BaseAddress by standard URI rules, so
        /// an endpoint without a trailing slash loses its last path segment.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, ListOfCourseOrderRequestModel Obj)
        {
            HttpClient Client = new HttpClient();
            Client.BaseAddress = new Uri(RestConfig.EndPoint);
            Client.DefaultRequestHeaders.Accept.Clear();
            Client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            Client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            Client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            Client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            
            return await Client.PostAsJsonAsync<ListOfCourseOrderRequestModel>(RequestURI, Obj);
        }

        /// <summary>
        /// ContinueWith runs AssignResult on a pool thread, which is why AssignResult marshals UI
        /// work to the dispatcher. Any failure, including a non-2xx status, is caught here, clears
        /// IsBusy and shows a failure status.
        /// </summary>
        public async void GetOrdersRequest(ListOfCourseOrderRequestModel OrderRequestObj)
        {
            try
            {
            // t.Result rethrows a failed post as an AggregateException inside the continuation,
            // and awaiting the continuation brings any exception back to this catch.
            await ClientPostRequest("Course/ListOfCourseOrders", OrderRequestObj).ContinueWith((t) =>
                            {
                    AssignResult(t.Result);
                            }
            );
            }
            catch(Exception)
            {
                IsBusy = false;
                OrdersListingStatus = $"Something went wrong";
            }
        }

        /// <summary>
        /// Turns a list reply into the recent cache and the grid. The cache is written on the
        /// continuation thread, and the grid and paging values are set through the dispatcher. The
        /// page numbers come from the reply, not from the request.
        /// </summary>
        private void AssignResult(HttpResponseMessage ResponsePostMethod)
        {
            ResponsePostMethod.EnsureSuccessStatusCode();
            if (ResponsePostMethod.IsSuccessStatusCode)
            {
                ListOfCourseOrderResponseModel result = ResponsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                // A null body or a status other than 1 keeps the current rows and only shows 'No
                // Result found'.
                if (result != null && result.Status == 1)
                {
                    RecentOrdersDetail.currentPage = result.Page;
                    RecentOrdersDetail.pageSize = result.PageSize;
                    RecentOrdersDetail.totalPage = result.TotalPages;
                    RecentOrdersDetail.orderList = result.Record.ToList();
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        OrderList = new ObservableCollection<CustomerOrder>(result.Record.ToList());
                        SetActionVisibilities();
                        TotalPages = result.TotalPages;
                        CurrentPage = result.Page;
                        PageSize = result.PageSize;
                        SetControlVisibility();
                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                    OrdersListingStatus = $"No Result found";
                }
            }
        }

        /// <summary>
        /// Turns on per-row action buttons. Refund and Add Tip need their permission plus Status
        /// 'A' and PaymentStatus 'Success'. Void and Void and Clone need their permission and 'A'.
        /// Reopen needs 'A' and 'Pending', with no permission check. Delete is turned on for club
        /// Id 20008. For example, a pending active order gets Void and Reopen but not Refund or Add
        /// Tip.
        /// </summary>
        private void SetActionVisibilities()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            foreach (var order in OrderList)
            {
                if (ApplicationData.Instance.ShowReceipts == UserPermissions.Permitted)
                {
                    order.ReceiptVisibility = true;
                }
                if (ApplicationData.Instance.ShowRefund == UserPermissions.Permitted && order.Status == "A" && order.PaymentStatus == "Success")
                {
                    order.RefundVisibility = true;
                }
                if (ApplicationData.Instance.ShowVoid == UserPermissions.Permitted && order.Status == "A")
                {
                    order.VoidVisibility = true;
                    order.VoidAndCloneVisibility = true;
                }
                if (ApplicationData.Instance.ShowTips == UserPermissions.Permitted && order.Status == "A" && order.PaymentStatus == "Success")
                {
                    order.AddTipVisibility = true;
                }
                if (order.Status == "A" && order.PaymentStatus == "Pending")
                {
                    order.ReopenVisibility = true;
                }
                if(clubId == 20008)
                {
                    order.DeleteVisibility = true;
                }
            }

        }

        /// <summary>
        /// Builds the action menu from the user's permissions in a fixed order. Re-Open and Clone
        /// are added for every user, and Delete for club Id 20008, matching SetActionVisibilities.
        /// </summary>
        public void PopulateStatusData()
        {
            List<ActionStatus> lst = new List<ActionStatus>();
            if (ApplicationData.Instance.ShowReceipts == UserPermissions.Permitted)
            {
                lst.Add(new ActionStatus { Id = 4, Action = "Receipt" });
            }
            if (ApplicationData.Instance.ShowRefund == UserPermissions.Permitted)
            {
                lst.Add(new ActionStatus { Id = 13, Action = "Refund" });
            }
            if (ApplicationData.Instance.ShowVoid == UserPermissions.Permitted)
            {
                lst.Add(new ActionStatus { Id = 7, Action = "Void" });
                lst.Add(new ActionStatus { Id = 18, Action = "Void and Clone" });
            }
            if (ApplicationData.Instance.ShowTips == UserPermissions.Permitted)
            {
                lst.Add(new ActionStatus { Id = 16, Action = "Add Tip" });
            }
            lst.Add(new ActionStatus { Id = 15, Action = "Re-Open" });
            lst.Add(new ActionStatus { Id = 17, Action = "Clone" });
            if (ApplicationData.Instance.SelectedCourse.Club.ClubId == 20008)
            {
                lst.Add(new ActionStatus { Id = 5, Action = "Delete" });
            }
            this.ActionStatusList = lst;
            // The page size choices offered to the user.
            var numbers = new List<int> { 10, 20, 30 };
            this.DisplayRecordList = numbers;
        }

        /// <summary>
        /// Adds the custom payment methods after the built-in ones, then selects the entry with a
        /// null Id.
        /// </summary>
        public void PopulatePaymentTypeData()
        {
            PaymentTypeList = CommonConstants.PaymentMethod.GetPaymentMethods();
            var list = CommonConstants.PaymentMethod.GetCustomPaymentMethods();
            if (list != null)
            {
                foreach (var item in list)
                {
                    PaymentTypeList.Add(item);
                }
            }
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
        }

        /// <summary>
        /// The two export formats, Excel and PDF.
        /// </summary>
        public void PopulateExportOptions()
        {
            ExportOptions = new List<string>{
                "Excel","PDF"
            };
        }
        /// <summary>
        /// Adds a centered cell in the default font with 5 points of padding on each side.
        /// </summary>
        private static void AddCellToHeader(iTXpdf.PdfPTable tableLayout, string cellText)
        {
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(cellText))
            {
                HorizontalAlignment = iTX.Element.ALIGN_CENTER,
                Padding = 5
            });
        }

        /// <summary>
        /// Starts the file with whatever the system associates with it.
        /// ProcessStartInfo.UseShellExecute defaults to true on the .NET Framework, which lets a
        /// document path open in its viewer.
        /// </summary>
        private void OpenPdf(string path)
        {
            Process myProcess = new Process();
            ProcessStartInfo myProcessStartInfo = new ProcessStartInfo();
            myProcess.StartInfo = myProcessStartInfo;
            myProcessStartInfo.FileName = path;
            myProcess.Start();
        }

        /// <summary>
        /// Fetches orders with the current filters from the search endpoint and writes them to
        /// Excel. PageIndex is not set and PageSize is the grid's page size, so the export holds
        /// what the endpoint returns for that request. In search mode the stored search text and
        /// dates are restored first and the employee is sent. IsBusy is cleared at the end on every
        /// path through the try.
        /// </summary>
        private async void OnExportAll()
        {
            List<CustomerOrder> collection = new List<CustomerOrder>();
            long courseID = ApplicationData.Instance.SelectedCourse.ID;
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel
            {
                CourseID = courseID,
                PageSize = PageSize,
                PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null,
                TerminalLocationId = SelectedLocation.Id,
                TerminalId = selectedTerminal.Id,
                CustomPaymentTypeId = SelectedPaymentType?.CustomPaymentTypeId
            };
            if (SelectedLocation.Title == "Virtual")
            {
                courseOrderRequest.VirtualTermial = SelectedLocation.Title;
            }
            IsBusy = true;
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                courseOrderRequest.EmployeeID = Convert.ToInt64(SelectedEmployee.ID);
            }
            courseOrderRequest.SearchString = SearchText;
            courseOrderRequest.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
            courseOrderRequest.EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty;
            try
            {
                HttpResponseMessage ResponsePostMethod = await ClientPostRequest("Customers/FindCustomerOrders", courseOrderRequest);
                ResponsePostMethod.EnsureSuccessStatusCode();
                if (ResponsePostMethod.IsSuccessStatusCode)
                {
                    ListOfCourseOrderResponseModel result = ResponsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                    // A status other than 1 puts the server's message in the heading.
                    if (result.Status == 1)
                    {
                        collection.AddRange(result.Record.ToList());
                        GenerateReportWithData(collection);
                    }
                    else
                    {
                        OrdersListingStatus = result.Message;
                    }
                }
            }
            catch (Exception)
            {
                OrdersListingStatus = $"Something went wrong";
            }
            IsBusy = false;
        }

        /// <summary>
        /// Opens a delimited text file in Excel through COM interop. Excel stays hidden with alerts
        /// off while the file loads, and is shown afterwards.
        /// </summary>
        protected void OpenTransactionExportForReflexBlueInExcel(string filePath)
        {
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            excelApp.Visible = false;
            excelApp.DisplayAlerts = false;
            object misValue = System.Reflection.Missing.Value;
            // 2 is the value of the xlTextFormat column type.
            var textFormat = 2;
            var fieldInfo = new int[,] { { 0, textFormat }, { 1, textFormat }, 
                { 2, textFormat }, { 3, textFormat }, { 4, textFormat }, { 5, textFormat }, { 6, textFormat }, { 7, textFormat }, { 8, textFormat } };
            // Positional OpenText arguments: origin code page 437, start at row 1, delimited, no
            // text qualifier, consecutive delimiters kept separate, Tab as the only delimiter,
            // then the field info. The nine listed columns are read as text, so values such as
            // leading zeros are kept.
            excelApp.Workbooks.OpenText(filePath, 437, 1, Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited,
                    Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone, false, true, false, false, false, false,
                        misValue,
                        fieldInfo, misValue, misValue, misValue, misValue, misValue);
            excelApp.Visible = true;
        }

        /// <summary>
        /// Maps each order to a flat Excel row and writes the rows through ExcelUtility, with the
        /// From and To dates as text. An unset nullable date turns into an empty string. A null
        /// list writes nothing.
        /// </summary>
        private void GenerateReportWithData(List<CustomerOrder> collection)
        {
            if (collection != null)
            {
                // Times are parsed and shown in local time. A value with no offset parses with
                // Kind Unspecified, which ToLocalTime treats as UTC. CustomerID prefers the golfer
                // ID, so GolferID '15' gives 'G15'. An order with no User gets a Name of a single
                // space.
                var ordersList = collection.Select(orders => new CustomerOrderExcelData
                {
                    OrderID = orders.ID,
                    OrderDate = string.IsNullOrEmpty(orders.OrderDate) ? "" : Convert.ToDateTime(orders.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                    CustomerID = !string.IsNullOrEmpty(orders.GolferID) ? "G" + orders.GolferID : !string.IsNullOrEmpty(orders.CustomerId) ? "C" + orders.CustomerId : "",
                    Name = (orders.User == null ? "" : orders.User.FirstName) + " " + (orders.User == null ? "" : orders.User.LastName),
                    Email = (orders.User == null ? "" : orders.User.Email),
                    MobileNo = (orders.User == null ? "" : orders.User.MobileNo),
                    Subtotal = orders.Subtotal,
                    Discount = orders.DiscountAmt,
                    TaxAmount = orders.TaxAmount,
                    ServiceCharge = orders.ServiceCharge,
                    Refunds = orders.RefundTotal,
                    GrandTotal = orders.GrandTotal,
                    Tip = orders.Tip,
                    PaymentType = orders.PaymentType,
                    PaidAt = string.IsNullOrEmpty(orders.PaidAt) ? "" : Convert.ToDateTime(orders.PaidAt).ToLocalTime().ToString("dd MMM yyyy"),
                    Status = orders.Status,
                    PaymentStatus = orders.PaymentStatus,
                });
                
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable( ordersList.ToList()), "Order Details", "OrderDetails", "OrderDetails", FromDate.ToString(), ToDate.ToString(), false, null);
 
            }
        }

        /// <summary>
        /// Page 2 of 5 shows both paging buttons, and page 1 of 1 shows neither. The button back to
        /// recent orders shows only in search mode.
        /// </summary>
        private void SetControlVisibility()
        {
            if (this.TotalPages > this.CurrentPage)
            {
                NextButtonVisibility = Visibility.Visible;
            }
            else
            {
                NextButtonVisibility = Visibility.Collapsed;
            }
            if (this.CurrentPage > 1)
            {
                PreviousButtonVisibility = Visibility.Visible;
            }
            else
            {
                PreviousButtonVisibility = Visibility.Collapsed;
            }
            if (isSearchMode)
            {
                RecentOrderButtonVisibility = Visibility.Visible;
            }
            else
            {
                RecentOrderButtonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same request and error handling as LoadAllUsers, but it fills EmployeeList for the
        /// filter. An 'All Employees' entry with ID 0 goes first and is selected, so requests then
        /// send EmployeeID 0.
        /// </summary>
        public void LoadEmployeeList()
        {
            POSApp.Data.Repository.DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
            {

                CourseUsersResponse courseUsersResponse = null;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess(); return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    courseUsersResponse = null;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

                if (courseUsersResponse == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert(("Failed to Save Course Details. Try again later."));
                    }));
                }
                else if (courseUsersResponse.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert(("Error: " + courseUsersResponse.Message));
                    }));
                }
                else
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        EmployeeList = new ObservableCollection<CourseUser>((courseUsersResponse.Record));
                        CourseUser courseUser = new CourseUser() {ID = 0, UserId = "0", FirstName = "All Employees" };
                        EmployeeList.Insert(0, courseUser);
                        SelectedEmployee = EmployeeList.FirstOrDefault();
                    }));
                }
            });
        }

        /// <summary>
        /// Handles the server's reply to a reported terminal refund the same way as the inline
        /// callback in the refund branch of VoidTransactionPAXPaymentMethod. A body that fails to
        /// parse, or any status other than OK, shows the unprocessable-response message.
        /// </summary>
        private void HandleVoidTransactionPAXResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Response resp = null;
                try
                {
                    resp = JsonConvert.DeserializeObject<Response>(response.Content);
                }
                catch (Exception)
                {
                }

                if (resp != null)
                {
                    if (resp.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                        }));
                    }
                }
                else
                    HandleUnprocessableResponseErrorMessage(true, null);
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true, null);
            }
        }

        /// <summary>
        /// Counterpart for the void branch. It first clears IsBusy through the dispatcher, then
        /// shows a parse error in a message box, followed by the unprocessable-response message.
        /// </summary>
        private void HandleOfflineVoidTransactionPAXResponse(IRestResponse response)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                IsBusy = false;
            }));
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Response resp = null;
                try
                {
                    resp = JsonConvert.DeserializeObject<Response>(response.Content);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }

                if (resp == null)
                    HandleUnprocessableResponseErrorMessage(true, null);
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true, null);
            }
        }
    }
}
