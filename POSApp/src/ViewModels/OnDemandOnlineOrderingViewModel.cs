/*
 * Backs a WPF screen that lists the selected course's customer orders a page at a time from the
 * FindCustomerOrders endpoint, and runs per-order actions on them: receipt, void, void and clone,
 * refund, tip, reopen, clone and delete, plus an Excel export and a PDF receipt table. The list
 * works in two modes chosen by isSearchMode. Recent orders are cached in RecentOrdersDetail and
 * loaded through GetOrdersRequest, and search results are cached in SearchCustomerOrdersDetail and
 * loaded through SearchCustomerOrdersRequest. GetNextPage and GetPreviousPage pick the path by
 * that flag. OrderList, the grid's collection, is rebuilt from the current mode's cache after
 * voids, tips, deletes and archive events that arrive through Prism's EventAggregator. Voids go
 * either to a server-only flow or to a PAX terminal flow, which validates on the server, voids or
 * refunds each card payment on the terminal and then saves the void.
 */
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
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MTLIB;
using MTSCRANET;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Handler;
using POSApp.Models;
using RestSharp;
using Rh.DateRange.Picker;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using iTextSharp.text;
using iTextSharp.text.pdf;
using AuthorizeNet.Api.Contracts.V1;
using POSLink;

namespace POSApp.ViewModels
{
    using Behaviours;
    using System.Threading.Tasks;
    using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
    using ResponseStatus = RestSharp.ResponseStatus;
    using POSApp.DialogWindows.Register;

    /// <summary>
    /// MEF's NonShared creation policy gives every import its own instance, so the paging fields,
    /// the mode flag and the selected filters belong to one screen instance. Because the class is
    /// exported under its own type, consumers import it by that type. The importing constructor
    /// takes no arguments, so every dependency arrives later through the property imports below.
    /// </summary>
    [Export(typeof(OnDemandOnlineOrderingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnDemandOnlineOrderingViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Commands

        /// <summary>
        /// The command properties below that InitCommand assigns are set in the constructor's first
        /// step, before any list or filter is filled, so a view bound to this instance finds them
        /// ready. ViewLoadedCommand only loads the online-ordering configuration. It does not load
        /// orders, because the first page is requested from OnImportsSatisfied.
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

        #endregion

        #region Imports

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// EventAggregator is handed to the receipt popup and the modern tip popup so they can
        /// publish their own events. VoidTransaction publishes VoidUpdatedOrderEvent through it
        /// after a server void, and checks it for null first. The four subscriptions that keep the
        /// grid in step with other screens are made on it in OnImportsSatisfied.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor runs before MEF sets the imports. It creates the commands, makes cash
        /// the default refund type with today's validity dates, and fills the export, action and
        /// payment-type lists. It then clears the paging state and starts the employee and location
        /// lookups. Those lookups finish in server callbacks, so EmployeeList, Locations and the
        /// selections SearchOrder reads stay unset until their responses arrive.
        /// </summary>
        [ImportingConstructor]
        public OnDemandOnlineOrderingViewModel()
        {
            InitCommand();
            IsRefundOpen = false;
            IsCash = true;
            ShouldDisplayTipPopup = false;
            FromDateRefund = DateTime.Now;
            ToDateRefund = DateTime.Now;
            // OrderList starts as an empty collection rather than null, so the archive, void and
            // tip handlers can enumerate it even if an event arrives before the first page does.
            OrderList = new ObservableCollection<CustomerOrder>();
            PopulateExportOptions();
            // PopulateStatusData reads the Show settings from ApplicationData once, here. The
            // action menu keeps the entries chosen at construction until a new view model instance
            // is created.
            PopulateStatusData();
            // PopulatePaymentTypeData must run before any reset, because RecentOrder, After_void
            // and ViewModel_AfterRefund each look up the entry whose Id is null in
            // PaymentTypeList.
            PopulatePaymentTypeData();
            ResetToLatestRecentOrders();
            LoadEmployeeList();
            PopulateTerminals();
        }
        /// <summary>
        /// Backing field for RefundTypes. The property raises its change notice by name instead of
        /// going through the base class's property store.
        /// </summary>
        private String _refundTypes;
        /// <summary>
        /// Backing field for orderRespnse. It is written only from the OnlineOrderConfiguration
        /// callback, on the dispatcher.
        /// </summary>
        private bool _apiresponse;
        /// <summary>
        /// The mode flag that the paging, export and refresh code reads. It becomes true in
        /// SearchOrder and false in RecentOrder, ResetToLatestRecentOrders, After_void and
        /// ViewModel_AfterRefund. While it is true, paging resends the saved search and
        /// ReplaceOrderLocally edits the search cache. OrdersForCurrentMode also returns the search
        /// cache, and the back-to-recent button is shown.
        /// </summary>
        private bool isSearchMode = false;
        #endregion

        #region Events

        /// <summary>
        /// These tokens hold the subscriptions made in OnImportsSatisfied: archive, new orders,
        /// void and tip. Prism returns one token per Subscribe call.
        /// </summary>
        Microsoft.Practices.Prism.Events.SubscriptionToken ArchiveOrderEventToken;
        Microsoft.Practices.Prism.Events.SubscriptionToken NewOrdersAvailableEventToken;
        Microsoft.Practices.Prism.Events.SubscriptionToken VoidOrderAvailableEventToken;
        Microsoft.Practices.Prism.Events.SubscriptionToken TipOrderAvailableEventToken;

        #endregion

        #region IPartImportsSatisfiedNotification impl

        /// <summary>
        /// This runs once MEF has set EventAggregator. The first page load and the event
        /// subscriptions both need the imports, so they are here rather than in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // At this point isSearchMode is still false from the constructor's reset, so the first
            // load goes through GetOrdersRequest and asks for page CurrentPage + 1, using the
            // recent cache's default paging.
            GetNextPage();
            // An archived order replaces its row in the visible list and in the cache for the
            // current mode (search or recent), matched by ID. Orders that are not on the visible
            // page are ignored.
            ArchiveOrderEventToken = EventAggregator.GetEvent<ArchiveOrderEvent>().Subscribe(
                (archiveOrder) =>
                {
                    // repace listing if current order exist
                    var existingOrderInList = OrderList.Where(x => x.ID == archiveOrder.ID).FirstOrDefault();
                    if (existingOrderInList != null)
                    {
                        // update archive
                        Application.Current.Dispatcher.Invoke(
                            () =>
                            {
                                // The index is looked up again inside the dispatcher call. IndexOf
                                // gives -1 when the row is no longer in the list, and the check
                                // then skips the assignment.
                                int index = OrderList.IndexOf(existingOrderInList);
                                if (index >= 0)
                                {
                                    OrderList[index] = archiveOrder;
                                }
                            }
                        );

                        // Only the cache for the current mode gets the archived order, which is
                        // the same rule ReplaceOrderLocally keeps. The other mode's cache keeps
                        // the old row until that mode reloads its page.
                        if (isSearchMode)
                        {
                            if (SearchCustomerOrdersDetail.orderList != null)
                            {
                                var existingItem = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == archiveOrder.ID)
                                                    .FirstOrDefault();
                                // When no cached row has the archived order's ID, existingItem is
                                // null and IndexOf looks for a null entry. The cache holds only
                                // server records, so this gives -1 and the swap is skipped.
                                var index = SearchCustomerOrdersDetail.orderList.IndexOf(existingItem);
                                if (index >= 0)
                                {
                                    SearchCustomerOrdersDetail.orderList[index] = archiveOrder;
                                }
                            }
                        }

                        if (!isSearchMode)
                        {
                            if (RecentOrdersDetail.orderList != null)
                            {
                                var RecentExistingItem = RecentOrdersDetail.orderList.Where(x => x.ID == archiveOrder.ID)
                                                    .FirstOrDefault();
                                var index = RecentOrdersDetail.orderList.IndexOf(RecentExistingItem);
                                if (index >= 0)
                                {
                                    RecentOrdersDetail.orderList[index] = archiveOrder;
                                }
                            }
                        }
                    }
                });

            // A new-orders notice only reveals the button. Nothing is reloaded until the user
            // presses it, which runs SeeNewOrdersCommandHandler, and that hides the button again.
            NewOrdersAvailableEventToken = EventAggregator.GetEvent<NewOrdersAvailableEvent>().Subscribe((obj) =>
            {
                SeeNewOrdersRadRadioButtonVisibility = Visibility.Visible;
            });
            // Voids or tips from other screens update the cached page by ID. OrderList is then
            // rebuilt from the cache for the current mode, not edited in place.
            VoidOrderAvailableEventToken = EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Subscribe(
                (voideOrder) =>
                {

                    // The loop enumerates OrderList while ReplaceOrderLocally changes only the
                    // mode cache, so the collection being enumerated is not modified. OrderList
                    // itself is replaced only after the loop ends.
                    foreach (var order in OrderList)
                    {
                        // Null events and IDs of zero or less match no row. The handler still
                        // closes IsOpen and rebuilds the grid below, so even an empty publish
                        // refreshes the list from the cache.
                        if (voideOrder != null && voideOrder.ID > 0 && order.ID == voideOrder.ID)
                        {
                            var existingItem = OrderList.Where(x => x.ID == order.ID)
                                .FirstOrDefault();

                            // Assigning the event's order to the local variable only changes what
                            // is passed to ReplaceOrderLocally. The row itself is swapped there,
                            // in the mode cache.
                            existingItem = voideOrder;
                            ReplaceOrderLocally(existingItem);
                        }
                    }

                    // IsOpen is set false for every void event, whether or not a row on the page
                    // matched.
                    IsOpen = false;
                    // OrdersForCurrentMode can return null before any page has loaded, so the
                    // rebuild is skipped then, as in the tip handler below.
                    if (OrdersForCurrentMode() == null)
                        return;

                    // Rebuilding from the cache makes the voided row appear. A void of an order
                    // that is not on the cached page changes nothing visible, because only cached
                    // rows are swapped.
                    OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());
                });
            // Same steps as the void handler: swap the row by ID in the current mode's cache, set
            // IsOpen false, then rebuild OrderList from that cache when one exists.
            TipOrderAvailableEventToken = EventAggregator.GetEvent<TipUpdatedOrderEvent>().Subscribe(
               (tipOrder) =>
               {

                   foreach (var order in OrderList)
                   {
                       if (tipOrder != null && tipOrder.ID > 0 && order.ID == tipOrder.ID)
                       {
                           var existingItem = OrderList.Where(x => x.ID == order.ID)
                               .FirstOrDefault();

                           existingItem = tipOrder;
                           ReplaceOrderLocally(existingItem);
                       }
                   }

                   IsOpen = false;
                   // This null check guards the rebuild when no page is cached for the current
                   // mode yet.
                   var aa = OrdersForCurrentMode();

                   if (aa == null)
                       return;

                   // OrdersForCurrentMode is called again here instead of reusing aa. Nothing
                   // between the two calls changes the mode or the cache, so both return the same
                   // list.
                   OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());
               });
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The clone-after-void flag. VoidAndReopenOrder and the VoidAndClone action set it before
        /// VoidAnOrder, and the plain void paths clear it first. VoidTransaction and
        /// VoidTransactionSavePAX read it after a successful void, clone the grid's order object
        /// and clear it. A void the user cancels in the note window leaves the flag as it was set.
        /// </summary>
        public bool IsVoidAndReopen
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        /// <summary>
        /// The employee chosen in the inline tip popup. LoadAllUsers sets it to the "Select
        /// Employee" placeholder each time it loads the list.
        /// </summary>
        public CourseUser SelectedUserForTip
        {
            get
            {
                return GetPropertyValue<CourseUser>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The employee list for the inline tip popup, which LoadAllUsers rebuilds on each AddTip
        /// action with a placeholder entry first. It is separate from EmployeeList, which feeds the
        /// search filter.
        /// </summary>
        public ObservableCollection<CourseUser> CourseUserList
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CourseUser>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The tip text typed in a tip popup. Both tip actions clear it before opening.
        /// </summary>
        public string Tip
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Both tip actions set this to true when they start. Nothing shown here sets it back to
        /// false.
        /// </summary>
        public bool IsAddEnable
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// When true, the inline tip popup is shown. Only the AddTip action sets it, and
        /// OnCloseAddTipPopup clears it. AddTipModern and the row tip command open a separate
        /// window instead.
        /// </summary>
        public bool ShouldDisplayTipPopup
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The page number the view binds to. Its setter stores the value and then loads a page at
        /// once.
        /// </summary>
        public int SelectedPage
        {
            get
            {
                return GetPropertyValue<int>();
            }
            set
            {
                SetPropertyValue(value);
                // Setting the page triggers a load of the page after the new value, because
                // GetNextPage adds one to CurrentPage.
                GetNextPage();
            }
        }


        /// <summary>
        /// The row the action menu and the inline refund dialog act on. The SelectedActionItem
        /// setter runs nothing while this is null. OnRefund reads the order's ID or OrderId from it
        /// when it builds the refund request.
        /// </summary>
        public CustomerOrder SelectedOrder
        {
            get
            {
                return GetPropertyValue<CustomerOrder>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// A copy of the last search results. Only SearchCustomerOrdersRequest sets it. The
        /// recent-mode loads and the rebuilds after void, tip and delete do not touch it.
        /// </summary>
        private List<CustomerOrder> MasterOrderList { get; set; }
        /// <summary>
        /// The collection bound to the grid. It is always replaced as a whole when a page arrives
        /// or a cache rebuild happens, never appended to. SearchOrder sets it to null while a
        /// search is pending, and it stays null if that search finds nothing or fails.
        /// </summary>
        public ObservableCollection<CustomerOrder> OrderList
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerOrder>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The page-size choices. PopulateStatusData fills it with 10, 20 and 30.
        /// </summary>
        public List<int> DisplayRecordList
        {
            get
            {
                return GetPropertyValue<List<int>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The action menu, built once in PopulateStatusData. Each entry's Id is a
        /// CustomerOrdersStatus value, and DoOnActionSelection switches on that value when an entry
        /// is picked.
        /// </summary>
        public List<ActionStatus> ActionStatusList
        {
            get
            {
                return GetPropertyValue<List<ActionStatus>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The built-in payment methods followed by the custom ones. Every reset picks the entry
        /// whose Id is null, and requests then send that null as PaymentType.
        /// </summary>
        public List<PaymentTypeList> PaymentTypeList
        {
            get
            {
                return GetPropertyValue<List<PaymentTypeList>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public List<POSApp.Data.DataModels.Sales.PaymentMethods2> PaymentTypeListForAddTips
        {
            get
            {
                return GetPropertyValue<List<POSApp.Data.DataModels.Sales.PaymentMethods2>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Its Id goes into PaymentType in every list request. Its CustomPaymentTypeId is sent only
        /// by SearchOrder, search-mode paging and the export.
        /// </summary>
        public PaymentTypeList SelectedPaymentType
        {
            get
            {
                return GetPropertyValue<PaymentTypeList>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public ActionStatus SelectedActionItem
        {
            get
            {
                return GetPropertyValue<ActionStatus>();
            }
            set
            {
                SetPropertyValue(value);
                // Picking an action only runs it when an order is selected, so choosing an action
                // with no row does nothing.
                if (value != null && SelectedOrder != null)
                {
                    DoOnActionSelection();
                }
            }
        }

        /// <summary>
        /// Fixed to "Excel" and "PDF" by PopulateExportOptions.
        /// </summary>
        public List<string> ExportOptions
        {
            get
            {
                return GetPropertyValue<List<string>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public string SelectedExportOption
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The list requests set this to true before sending. SearchCustomerOrdersRequest clears it
        /// at the end. AssignResult clears it on the dispatcher, and GetOrdersRequest clears it
        /// when the request fails. Several void and delete callbacks write it straight from the
        /// response callback.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Holds the warning that an existing tip will be replaced. Each tip action clears it
        /// before checking the order's Tip.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Every void or tip event sets this to false, and so does the server void's success path.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Shows the inline refund dialog. RefundOrder opens it. OnRefund closes it as soon as a
        /// request has been started, or when IsCard skips the request, and before any reply
        /// arrives. An empty amount leaves it open.
        /// </summary>
        public bool IsRefundOpen
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Printed in the PDF header as "Sale No :". SaleDate is printed on the line below.
        /// </summary>
        public string SaleNumber
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public string SaleDate
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Set by UpdateTotal and printed on the PDF's "Total Items" row.
        /// </summary>
        public int TotalItems
        {
            get
            {
                return GetPropertyValue<int>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Subtotal minus discount, as worked out in UpdateTotal. It appears on the PDF's total row
        /// before tax.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public decimal GrandTotal
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The amount printed on the PDF's paid row.
        /// </summary>
        public decimal Paid
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public decimal TaxAmount
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public decimal ServiceCharge
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// RefundTaxAmount and _TotalAmountOrderRefundLineItem are added together into
        /// GrandRefundTotal in UpdateTotal.
        /// </summary>
        public decimal? RefundTaxAmount
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public decimal? GrandRefundTotal
        {
            get
            {
                return GetPropertyValue<decimal>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Menu items printed in the PDF after the tee bookings. Add_Content_To_PDF enumerates this
        /// list and TeeBookings, so both must be set before a PDF is built.
        /// </summary>
        public List<OrderDetailMenuItem> MenuItems
        {
            get
            {
                return GetPropertyValue<List<OrderDetailMenuItem>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The order detail that UpdateTotal reads. UpdateTotal enumerates its ItemsOrdered and
        /// TeeBookings and counts its other collections, so all of them must be non-null.
        /// </summary>
        public OrderDetail OrderDetail
        {
            get
            {
                return GetPropertyValue<OrderDetail>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public int? _TotalOrderRefundLineItem
        {
            get
            {
                return GetPropertyValue<int?>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public decimal? _TotalAmountOrderRefundLineItem
        {
            get
            {
                return GetPropertyValue<decimal?>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public List<OrderTips> OrderTips
        {
            get
            {
                return GetPropertyValue<List<OrderTips>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public List<OrderRefundItem> OrderRefunds
        {
            get
            {
                return GetPropertyValue<List<OrderRefundItem>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public List<TeeBooking> TeeBookings
        {
            get
            {
                return GetPropertyValue<List<TeeBooking>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins
        {
            get
            {
                return GetPropertyValue<List<TeeGroupBookingCheckin>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public bool ActionStatusPopUpOpen
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The date filters bound to the view. A null value means no bound and is sent as an empty
        /// string. In search mode, paging and export overwrite both fields with the saved search's
        /// dates.
        /// </summary>
        public DateTime? FromDate
        {
            get
            {
                return GetPropertyValue<DateTime?>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public DateTime? ToDate
        {
            get
            {
                return GetPropertyValue<DateTime?>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// SearchOrder trims the text when it builds its request. Paging resends the saved
        /// searchString, which holds the text as typed, untrimmed.
        /// </summary>
        public string SearchText
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The status text over the list, such as "Recent Orders", "New Orders", "Searching
        /// Orders......", "Search Results ", "No Results Found", "Something went wrong", or a
        /// server message from the export.
        /// </summary>
        [DefaultValue("Recent Orders")]
        public string OrdersListingStatus
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public Visibility PreviousButtonVisibility
        {
            get
            {
                return GetPropertyValue<Visibility>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public Visibility NextButtonVisibility
        {
            get
            {
                return GetPropertyValue<Visibility>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public Visibility RecentOrderButtonVisibility
        {
            get
            {
                return GetPropertyValue<Visibility>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Hidden by ResetToLatestRecentOrders and shown only by NewOrdersAvailableEvent.
        /// SetControlVisibility does not touch it.
        /// </summary>
        public Visibility SeeNewOrdersRadRadioButtonVisibility
        {
            get
            {
                return GetPropertyValue<Visibility>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The paging fields are copied from each server response. CurrentPage is the page last
        /// loaded, so GetNextPage asks for CurrentPage + 1 and GetPreviousPage steps it down before
        /// asking. SetControlVisibility compares TotalPages with CurrentPage.
        /// </summary>
        public int TotalPages
        {
            get
            {
                return GetPropertyValue<int>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public int PageSize
        {
            get
            {
                return GetPropertyValue<int>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public int CurrentPage
        {
            get
            {
                return GetPropertyValue<int>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// IsCash, IsVoucher and IsCard act as a radio group. Setting one to true clears the other
        /// two. Setting one to false leaves the others as they are.
        /// </summary>
        public bool IsCash
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
                // Clearing the other two flags calls their setters with false, which clear nothing
                // further, so the group cannot loop back.
                if (value)
                {
                    IsCard = false;
                    IsVoucher = false;
                }
            }
        }

        public bool IsVoucher
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
                if (value)
                {
                    IsCard = false;
                    IsCash = false;
                }
            }
        }

        public bool IsCard
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
                if (value)
                {
                    IsVoucher = false;
                    IsCash = false;
                }
            }
        }
        public string ReasonOfRefund
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// Kept as text and turned into a decimal with Convert.ToDecimal, using the current
        /// culture, when OnRefund builds the request. An empty value stops OnRefund with a prompt
        /// instead.
        /// </summary>
        public string RefundAmount
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// The validity range for a credit voucher refund, sent as yyyy-MM-dd. The constructor sets
        /// both ends to today.
        /// </summary>
        public DateTime FromDateRefund
        {
            get
            {
                return GetPropertyValue<DateTime>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public DateTime ToDateRefund
        {
            get
            {
                return GetPropertyValue<DateTime>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public List<OrderLineItem> OrderLineItemsList
        {
            get
            {
                return GetPropertyValue<List<OrderLineItem>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public Visibility IsPaymentTypeCheck
        {
            get
            {
                return GetPropertyValue<Visibility>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// A refund type name that raises its own change notice. It is not read by the refund
        /// requests here, which use IsCash and IsCard.
        /// </summary>
        public String RefundTypes
        {
            get => _refundTypes;
            set
            {
                _refundTypes = value;
                RaisePropertyChanged("RefundTypes");
            }
        }
        /// <summary>
        /// True when the server reports that online ordering is available for the club. It changes
        /// only when OnlineOrderConfiguration gets Status 1 with a record.
        /// </summary>
        public bool orderRespnse
        {
            get => _apiresponse;
            set
            {
                _apiresponse = value;
                RaisePropertyChanged("orderRespnse");
            }
        }

        /// <summary>
        /// Server locations with two client-made entries around them, "All Locations" first and
        /// "Virtual" last, as built in PopulateTerminals.
        /// </summary>
        ObservableCollection<TerminalLocation> locations;
        public ObservableCollection<TerminalLocation> Locations
        {
            get { return locations; }
            set
            {
                locations = value;
                RaisePropertyChanged("Locations");
            }
        }

        TerminalLocation selectedLocation;
        public TerminalLocation SelectedLocation
        {
            get { return selectedLocation; }
            // Picking a location resets the terminal choice. "All Locations" and "Virtual" get a
            // single "All Terminals" entry, with Id 0 by default. Real locations get that entry
            // added once at the front. The Id == 0 check stops a duplicate when the same location
            // is picked again.
            set
            {
                selectedLocation = value;

                if (SelectedLocation != null)
                {
                    // The two client-made entries get a fresh terminal list every time they are
                    // picked, so a list built on an earlier pick is dropped rather than added to.
                    if (SelectedLocation.Title == "All Locations" || SelectedLocation.Title == "Virtual")
                    {
                        SelectedLocation.Terminals = new List<Terminal>();
                        SelectedLocation.Terminals.Insert(0, new Terminal { Title = "All Terminals" });

                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else if (ApplicationData.Instance.CurrentTerminal != null)
                    {
                        //Set all terminal list to each locations in case of store location for report purpose
                        if (SelectedLocation.Terminals.Where(a => a.Id == 0).Count() <= 0)
                        {
                            SelectedLocation.Terminals.Insert(0, new Terminal { Title = "All Terminals" });
                        }

                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                    else
                    {
                        // With no current terminal, a real location's server list is used as it
                        // is, with no "All Terminals" entry, so its first real terminal becomes
                        // the selection.
                        SelectedTerminal = SelectedLocation.Terminals.FirstOrDefault();
                    }
                }
                // The change notice goes out after SelectedTerminal has been set, so bindings
                // reading both see a matching pair.
                RaisePropertyChanged("SelectedLocation");
            }
        }

        Terminal selectedTerminal;
        public Terminal SelectedTerminal
        {
            get { return selectedTerminal; }
            set
            {
                selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
            }
        }

        /// <summary>
        /// RecentOrder resets this to the first entry, "All Employees". After_void and
        /// ViewModel_AfterRefund keep the current choice.
        /// </summary>
        CourseUser _selectedEmployee;
        public CourseUser SelectedEmployee
        {
            get
            {
                return _selectedEmployee;
            }
            set
            {
                _selectedEmployee = value;
                RaisePropertyChanged("SelectedEmployee");
            }
        }

        ObservableCollection<CourseUser> employeeList;
        public ObservableCollection<CourseUser> EmployeeList
        {
            get
            {
                return employeeList;
            }
            set
            {
                employeeList = value;
                RaisePropertyChanged("EmployeeList");
            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Connects each command to its handler. The delegate commands are built without a
        /// can-execute check, so they are always enabled.
        /// </summary>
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
            ExportAllCommand = new DelegateCommand(OnExportAll);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            PreviousPageCommand = new DelegateCommand(PreviousPageCommandHandler);
            RefundCommand = new DelegateCommand(OnRefund);
            CloseTipPopupCommand = new DelegateCommand(OnCloseAddTipPopup);
            // The row's refund command opens the full refund popup through RefundOrder2. The
            // inline cash or voucher dialog of RefundOrder is reached only through the
            // CustomerOrdersStatus.Refund action.
            RefundOrderCommand = new DelegateCommand<CustomerOrder>(RefundOrder2);
            // The row void clears IsVoidAndReopen before voiding, so a flag left by an earlier
            // void-and-clone that was cancelled cannot clone this order.
            VoidOrderCommand = new DelegateCommand<CustomerOrder>(o => { IsVoidAndReopen = false; VoidAnOrder(o); });
            VoidAndReopenCommand = new DelegateCommand<CustomerOrder>(VoidAndReopenOrder);
            AddTipCommand = new DelegateCommand<CustomerOrder>(AddTipToOrder);
            ReopenOrderCommand = new DelegateCommand<CustomerOrder>(ReopenOrder);
            CloneOrderCommand = new DelegateCommand<CustomerOrder>(ReopenOrderAsNewOrder);
            DeleteCommand = new DelegateCommand<CustomerOrder>(DeleteOrder);


        }

        /// <summary>
        /// Resets to the recent list. The order matters: the filters and isSearchMode are cleared
        /// before GetNextPage, which reads them to build the request.
        /// </summary>
        private void RecentOrder(object dataGrid)
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            // If no payment type has a null Id, FirstOrDefault gives null, and the request sends a
            // null PaymentType either way.
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
            // Picking the first location runs the SelectedLocation setter, which also replaces
            // SelectedTerminal.
            SelectedEmployee = EmployeeList.FirstOrDefault();
            SelectedLocation = Locations.FirstOrDefault();
            // setDefault resets the recent cache's paging, and those values are then copied into
            // the bound paging fields. GetNextPage asks for the page after that default
            // CurrentPage.
            RecentOrdersDetail.setDefault();
            PageSize = RecentOrdersDetail.pageSize;
            CurrentPage = RecentOrdersDetail.currentPage;
            TotalPages = RecentOrdersDetail.totalPage;
            // An empty collection clears the grid at once, instead of leaving the old page on
            // screen until the response arrives.
            OrderList = new ObservableCollection<CustomerOrder>();
            GetNextPage();
            // The status is set right after the request starts. AssignResult does not change it on
            // success.
            OrdersListingStatus = "Recent Orders";
            // This call uses the reset paging values. AssignResult calls SetControlVisibility
            // again on the dispatcher with the server's values.
            SetControlVisibility();
        }
        /// <summary>
        /// Reads whether online ordering is available for the club into orderRespnse. The Status
        /// field is parsed as a long, so a non-numeric status throws on the dispatcher.
        /// </summary>
        private void OnlineOrderConfiguration()
        {
            IsBusy = true;
            // The response callback's property writes are queued to the dispatcher. A status other
            // than OK only clears IsBusy and shows no message.
            POSDataAccess.OnlineOrderConfiguration(ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        var json = JObject.Parse(xx.Content);
                        var Status = json.SelectToken("Status").Value<string>().ToString();
                        var message = json.SelectToken("Message").Value<string>().ToString();

                        if (long.Parse(Status) == 1)
                        {
                            // The body is parsed a second time, into OnlineOrderConfigStatus.
                            // orderRespnse changes only when Record is present and Status is 1, so
                            // a missing record leaves the previous value.
                            var data = JsonConvert.DeserializeObject<OnlineOrderConfigStatus>(xx.Content);
                            if (data.Record != null && data.Status == 1)
                            {
                                orderRespnse = data.Record.OnlineOrderAvailability;
                            }
                        }
                        else
                        {
                            MessageBox.Show(message);
                        }
                    }), null);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }), null);
                }
            }));
        }
        /// <summary>
        /// RecentOrder sets the status to "Recent Orders", so the "New Orders" label must be set
        /// afterwards.
        /// </summary>
        private void SeeNewOrdersCommandHandler(object dataGrid)
        {
            // ResetToLatestRecentOrders hides the new-orders button, which then stays hidden until
            // the next NewOrdersAvailableEvent. RecentOrder then does the actual reload.
            ResetToLatestRecentOrders();
            RecentOrder(dataGrid);
            OrdersListingStatus = "New Orders";
        }

        /// <summary>
        /// Clears search state without loading. The constructor calls it before MEF imports are
        /// set, and OnImportsSatisfied does the first load.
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
            // All four buttons start hidden. SetControlVisibility shows Next, Previous and the
            // back-to-recent button after a page arrives.
            NextButtonVisibility = Visibility.Collapsed;
            PreviousButtonVisibility = Visibility.Collapsed;
            RecentOrderButtonVisibility = Visibility.Collapsed;
            SeeNewOrdersRadRadioButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Convert.ToDateTime on a null DateTime? gives DateTime.MinValue. So a missing start or
        /// end date passes this check, except for an end date left empty when a start date is set.
        /// </summary>
        private void SearchOrder(object dataGrid)
        {
            if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
            {
                HandleResponseMessage("Start Date should be less than End Date", null);
                return;
            }

            isSearchMode = true;
            // The search filters are saved in SearchCustomerOrdersDetail, which paging and export
            // read back later. The page is reset to 1 because a new search starts over.
            SearchCustomerOrdersDetail.setDefault();
            SearchCustomerOrdersDetail.searchString = SearchText;
            SearchCustomerOrdersDetail.fromDate = FromDate;
            // The saved filters hold the raw text and the nullable dates, so paging later resends
            // exactly what this search sent, apart from the trim applied below.
            SearchCustomerOrdersDetail.toDate = ToDate;
            SearchCustomerOrdersDetail.currentPage = 1;
            PageSize = SearchCustomerOrdersDetail.pageSize;
            CurrentPage = SearchCustomerOrdersDetail.currentPage;
            TotalPages = SearchCustomerOrdersDetail.totalPage;
            // Clearing OrderList to null empties the grid until SearchCustomerOrdersRequest
            // assigns the results. When the search finds nothing or fails, OrderList stays null.
            OrderList = null;
            // With isSearchMode now true and the paging reset, this shows the back-to-recent
            // button while the search runs.
            SetControlVisibility();

            var selectedCourse = ApplicationData.Instance.SelectedCourse;

            OrdersListingStatus = "Searching Orders......";

            // The request reads SelectedLocation, selectedTerminal and SelectedEmployee directly.
            // They are filled by the location and employee callbacks started in the constructor.
            var courseOrderRequest = new ListOfCourseOrderRequestModel()
            {
                StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                SearchString = SearchText != null ? SearchText.Trim() : string.Empty,
                PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null,
                CourseID = selectedCourse.ID,
                CustomPaymentTypeId = SelectedPaymentType == null ? (long?)null : SelectedPaymentType.CustomPaymentTypeId,
                PageIndex = CurrentPage,
                PageSize = PageSize,
                TerminalLocationId = SelectedLocation.Id,
                TerminalId = selectedTerminal.Id,
                EmployeeID = Convert.ToInt64(SelectedEmployee.ID)
            };

            // The "Virtual" entry is a client-made location with no Id. It is sent by title
            // through VirtualTermial.
            if (SelectedLocation.Title == "Virtual")
            {
                // Only the title goes into VirtualTermial. TerminalLocationId still carries the
                // entry's Id, which the client-made entry leaves at its default.
                courseOrderRequest.VirtualTermial = SelectedLocation.Title;
            }

            // SearchOrder does not set IsBusy itself. SearchCustomerOrdersRequest clears it when
            // it finishes.
            SearchCustomerOrdersRequest(courseOrderRequest);
        }

        /// <summary>
        /// Results replace OrderList, so each page is shown on its own. Paging in search mode
        /// calls this too.
        /// </summary>
        private async void SearchCustomerOrdersRequest(ListOfCourseOrderRequestModel courseOrderRequest)
        {
            try
            {
                // When this is started from the UI thread, the await resumes there through WPF's
                // synchronization context, so the property writes after it run on the UI thread.
                var responsePostMethod = await ClientPostRequest("OnDemandOnlineOrdering/FindCustomerOrders", courseOrderRequest);
                // EnsureSuccessStatusCode throws on a failed status, which the catch below turns
                // into the generic message. The IsSuccessStatusCode check after it is then always
                // true.
                responsePostMethod.EnsureSuccessStatusCode();
                if (responsePostMethod.IsSuccessStatusCode)
                {
                    var results = responsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                    // A Status other than 1 leaves OrderList, the cache and the paging fields as
                    // SearchOrder set them, and only changes the status text. The paging buttons
                    // are not recomputed in that case.
                    if (results.Status == 1)
                    {
                        SearchCustomerOrdersDetail.currentPage = results.Page;
                        SearchCustomerOrdersDetail.pageSize = results.PageSize;
                        SearchCustomerOrdersDetail.totalPage = results.TotalPages;
                        // The cache and the grid get separate lists built from the same records,
                        // so they share the CustomerOrder objects. A change inside an order shows
                        // in both, but swapping a row in one list does not touch the other.
                        SearchCustomerOrdersDetail.orderList = results.Record.ToList();
                        OrderList = new ObservableCollection<CustomerOrder>(results.Record.ToList());
                        // SetActionVisibilities walks OrderList, so it must run after OrderList
                        // has been assigned.
                        SetActionVisibilities();
                        TotalPages = results.TotalPages;
                        CurrentPage = results.Page;
                        PageSize = results.PageSize;
                        OrdersListingStatus = "Search Results ";
                        MasterOrderList = results.Record.ToList();
                        SetControlVisibility();
                    }
                    else
                    {
                        OrdersListingStatus = "No Results Found";
                    }
                }
            }
            catch (Exception ex)
            {
                // On a failure, OrderList stays null from SearchOrder, and the user sees a generic
                // status without the exception's details.
                OrdersListingStatus = "Something went wrong";
            }
            // IsBusy is cleared on every path out of the try, whether it succeeded or failed.
            IsBusy = false;
        }
        /// <summary>
        /// The OR is short-circuited by nulls. When FirstName is not null, only FirstName is
        /// matched, and LastName, Email and mobile are tried only when the fields before them are
        /// null.
        /// </summary>
        List<CustomerOrder> GetFilteredOrder(String lowerCaseSearchString)
        {
            // The search text is lowercased here, so callers may pass any case. Example: FirstName
            // "abc", LastName "xyz" and search "xy". FirstName is not null, "abc" does not contain
            // "xy", and the row is left out even though LastName matches.
            lowerCaseSearchString = lowerCaseSearchString.ToLower();

            return OrderList.Where(x => {
                return (x.User.FirstName != null ? x.User.FirstName.ToLower().Contains(lowerCaseSearchString) : (
                x.User.LastName != null ? x.User.LastName.ToLower().Contains(lowerCaseSearchString) : (
                x.User.Email != null ? x.User.Email.ToLower().Contains(lowerCaseSearchString) : (
                x.User.MobileNo != null ? x.User.MobileNo.ToLower().Contains(lowerCaseSearchString) : false
                ))));
            }).ToList();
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

        /// <summary>
        /// Runs when the view reports it has loaded. It only refreshes the online-ordering setting,
        /// because the order list was already requested from OnImportsSatisfied.
        /// </summary>
        private void ViewLoaded()
        {
            OnlineOrderConfiguration();
        }

        private void OpenReceiptDetails(CustomerOrder data)
        {

            // A null order ID is passed to the receipt popup as 0. The popup is modal and owned by
            // the main window.
            var popup = new ReceiptPopupView((Int64)(data.ID ?? 0), EventAggregator);
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();

        }

        /// <summary>
        /// TotalAmount is subtotal minus discount. Example: subtotal 50 with discount 5 gives 45.
        /// The item count adds menu quantities, tee group members, check-ins, vouchers, membership
        /// payments and line items, so 2 menu items of quantity 3 plus one 4-player booking gives
        /// 10.
        /// </summary>
        private void UpdateTotal()
        {
            // The sum is a nullable decimal, so it comes out null when
            // _TotalAmountOrderRefundLineItem is null. Example: a refund tax of 2 and line items
            // of 8 give 10, but 2 and null give null.
            GrandRefundTotal = RefundTaxAmount + _TotalAmountOrderRefundLineItem;
            TotalAmount = (decimal)OrderDetail.Subtotal.GetValueOrDefault() - (decimal)OrderDetail.DiscountAmt;
            TaxAmount = (decimal)OrderDetail.TaxAmount;
            GrandTotal = (decimal)OrderDetail.GrandTotal;
            int TotalOrderLineItems = 0;
            foreach (OrderDetailMenuItem item in OrderDetail.ItemsOrdered)
            {
                TotalOrderLineItems = TotalOrderLineItems + item.Quantity;
            }
            int TotalTeeBookingItems = 0;
            foreach (TeeBooking item in OrderDetail.TeeBookings)
            {
                // Each booking adds the size of its group, not one for the booking itself.
                TotalTeeBookingItems = TotalTeeBookingItems + item.TeeBookingGroupMember.Count;
            }
            // Check-ins, credit vouchers, membership payments and plain line items each add one
            // per entry, whatever the quantity inside them.
            TotalItems = TotalOrderLineItems + TotalTeeBookingItems + OrderDetail.TeeGroupBookingCheckins.Count + OrderDetail.CreditVouchers.Count + OrderDetail.MembershipPayments.Count + OrderDetail.OrderLineItems.Count;
        }

        private void DeleteOrder(CustomerOrder order)
        {
            if (MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IsBusy = true;
                // Delete asks for a Yes first. Success is shown only when the response body has
                // Status 1. Then both caches drop the order and the list is rebuilt from the
                // current mode's cache.
                POSDataAccess.DeleteOrder(order.ID.Value.ToString(),
                     new Action<IRestResponse>(xx =>
                     {
                         // IsBusy is cleared on the dispatcher before the status is checked, so
                         // every outcome of the delete ends the busy state.
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             IsBusy = false;
                         }), null);

                         // An unauthorized reply logs the user out and shows no message. The order
                         // stays in the list.
                         if (xx.StatusCode == HttpStatusCode.Unauthorized)
                         {
                             LogoutonUnAuthorizedAccess();
                             IsBusy = false;
                             return;
                         }

                         if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             // An OK reply with an empty body shows no message, and the order
                             // stays in the list and the caches.
                             if (string.IsNullOrWhiteSpace(xx.Content))
                             {
                                 IsBusy = false;
                                 return;
                             }

                             var responseBody = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);
                             if (responseBody.Status == 1)
                             {
                                 // RemoveOrderLocally runs on the callback's thread before the
                                 // rebuild is queued, so the rebuild already sees the order
                                 // removed.
                                 RemoveOrderLocally(order);
                                 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                 {
                                     OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());
                                     AlertManager.ShowAlert(responseBody.Message);
                                 }), null);
                             }
                             else
                             {
                                 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                 {
                                     Telerik.Windows.Controls.RadWindow.Alert(xx.ErrorMessage);
                                 }), null);
                             }
                         }
                         else
                         {
                             Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                             {
                                 // Any status other than OK and Unauthorized gets a generic
                                 // message. The order stays in place.
                                 MessageBox.Show("Something went wrong");
                             }), null);
                         }
                     }));
            }
        }

        /// <summary>
        /// A deleted order is removed from both caches regardless of mode, so switching modes does
        /// not bring it back. Remove with null (not found) simply does nothing.
        /// </summary>
        private void RemoveOrderLocally(CustomerOrder order)
        {
            if (SearchCustomerOrdersDetail.orderList != null)
            {
                var existingItem = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID)
                                    .FirstOrDefault();
                SearchCustomerOrdersDetail.orderList.Remove(existingItem);
            }

            if (RecentOrdersDetail.orderList != null)
            {
                var RecentExistingItem = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID)
                                    .FirstOrDefault();
                RecentOrdersDetail.orderList.Remove(RecentExistingItem);
            }
        }

        /// <summary>
        /// An archived order is unarchived on the client object before it is handed over. The
        /// shared OrderViewModel in ApplicationData does the reopening.
        /// </summary>
        private void ReopenOrder(CustomerOrder order)
        {
            if (order.IsArchived)
            {
                order.Unarchive();
            }
            ApplicationData.Instance.OrderViewModel.ReopenOrder(order);
        }

        /// <summary>
        /// Cloning is done by the shared OrderViewModel. The void-and-clone success paths call this
        /// same method with the order from the grid.
        /// </summary>
        private void ReopenOrderAsNewOrder(CustomerOrder order)
        {
            ApplicationData.Instance.OrderViewModel.ReopenOrderAsNewOrder(order);
        }

        /// <summary>
        /// Each mode keeps its own cached page, so refreshes after void, tip or delete come from
        /// the mode the user is in.
        /// </summary>
        private List<CustomerOrder> OrdersForCurrentMode()
        {
            if (isSearchMode)
            {
                return SearchCustomerOrdersDetail.orderList;
            }
            return RecentOrdersDetail.orderList;
        }
        /// <summary>
        /// This is a modal progress popup. Because ShowDialog blocks, it runs from a queued
        /// dispatcher call so that the void request can be sent first. Any popup still open is
        /// closed before a new one is shown.
        /// </summary>
        public void StartVoidProcessing()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // After this block voidProcessPopup is always null, so a new popup is made on
                // every call, and any earlier one is closed first.
                if (voidProcessPopup != null)
                {
                    voidProcessPopup?.Close();
                    voidProcessPopup = null;
                }
                if (voidProcessPopup == null)
                {
                    voidProcessPopup = new VoidProcessPopup();
                }

                // ShowDialog keeps this dispatcher call waiting until the popup closes. Its nested
                // message loop still runs the close that VoidProcessingFinished queues.
                voidProcessPopup.ShowDialog();
            }), null);
        }
        /// <summary>
        /// This only closes the popup when it is showing. It runs on the dispatcher so it can be
        /// called from web response callbacks.
        /// </summary>
        public void VoidProcessingFinished()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // ShowActivated is a WPF Window property that defaults to true, so this check
                // passes for any existing popup unless the popup sets that property to false.
                if (voidProcessPopup?.ShowActivated == true)
                {
                    voidProcessPopup?.Close();
                    voidProcessPopup = null;
                }
            }), null);
        }

        /// <summary>
        /// A tip already on the order is shown as a warning because a new tip replaces it. The
        /// popup publishes TipUpdatedOrderEvent, which the subscription in OnImportsSatisfied
        /// handles.
        /// </summary>
        private void AddTipToOrder(CustomerOrder order)
        {
            ErrorMessage = string.Empty;
            IsAddEnable = true;
            if (order.Tip > 0)
            {
                ErrorMessage = "$ " + order.Tip + " Tip already applied.\n Adding tip again will replace existing.";
            }
            Tip = string.Empty;
            // The tip window is modal, so this method returns only after the popup closes. Any
            // change to the list arrives through the TipUpdatedOrderEvent handler, not here.
            var popupView = new AddTipWithPaymentMethodListPopup(order, EventAggregator);
            popupView.Owner = Application.Current.MainWindow;
            popupView.ShowDialog();
        }

        private void VoidAndReopenOrder(CustomerOrder order)
        {
            // The flag must be set before VoidAnOrder, because the success paths read it only when
            // the server answers.
            IsVoidAndReopen = true;
            VoidAnOrder(order);
        }
        /// <summary>
        /// The progress popup shared by StartVoidProcessing and VoidProcessingFinished. Both read
        /// and write it only inside dispatcher calls.
        /// </summary>
        private VoidProcessPopup voidProcessPopup;

        /// <summary>
        /// Routes a void by payment type. "poslinkpayments" goes straight to the terminal flow.
        /// "multiple", null or empty payment types ask the server which payments the order has. Any
        /// other type uses the server-only void. Orders already in status "V" are ignored.
        /// </summary>
        private void VoidAnOrder(CustomerOrder order)
        {
            try
            {
                if (order != null)
                {
                    // An order already in status "V" is skipped with no message.
                    if (order.Status != "V")
                    {
                        // The null check on PaymentType is written out on its own.
                        // order.PaymentType?.ToLower() == "" is false for null, so the other
                        // comparisons alone would not catch a missing payment type.
                        if (order.PaymentType?.ToLower() == "poslinkpayments" || order.PaymentType?.ToLower() == "multiple" || order.PaymentType == null || order.PaymentType?.ToLower() == "")
                        {
                            if (order.PaymentType?.ToLower() == "poslinkpayments")
                            {
                                VoidTransactionPAX(order);
                            }
                            else
                            {
                                // The payment lookup sends an empty note. The user's note is asked
                                // for later, in the note window that VoidTransaction or
                                // VoidTransactionPAX opens.
                                var _oObjpax = new
                                {
                                    orderid = order.ID.Value.ToString(),
                                    notes = ""
                                };
                                IsBusy = true;
                                // For mixed or unknown payment types, the server lists the order's
                                // payments first. If any of them is a terminal payment, the whole
                                // void goes through the PAX flow. Otherwise the server-only void
                                // is used.
                                POSDataAccess.VoidOrderPOSPaymentMethod(_oObjpax, new Action<IRestResponse>(xx =>
                                {
                                    IsBusy = false;
                                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                    {
                                        LogoutonUnAuthorizedAccess();
                                        return;
                                    }
                                    else if (xx.StatusCode == HttpStatusCode.OK)
                                    {

                                        ResponsePax response = null;

                                        try
                                        {
                                            response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.Message);
                                        }

                                        if (response != null)
                                        {
                                            if (response.Status == 1)
                                            {
                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    List<RefundTransaction> objTran = JsonConvert.DeserializeObject<List<RefundTransaction>>(Convert.ToString(response.PaymentRefund));
                                                    // otherPayments is counted here but not read.
                                                    var LstPOSPayments = objTran.Where(a => a.PaymentType == "poslinkpayments").Count();
                                                    // Example: payments listed as poslinkpayments for 10
                                                    // and cash for 5 give LstPOSPayments 1, so the whole
                                                    // order goes through VoidTransactionPAX. With only
                                                    // cash payments it goes to VoidTransaction.
                                                    var otherPayments = objTran.Where(a => a.PaymentType != "poslinkpayments").Count();
                                                    if (LstPOSPayments > 0)
                                                    {
                                                        VoidTransactionPAX(order);
                                                    }
                                                    else
                                                    {
                                                        VoidTransaction(order);
                                                    }
                                                }), null);
                                            }
                                            else
                                            {
                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    MessageBox.Show(response.Message);
                                                }), null);
                                            }
                                        }
                                        else
                                        {
                                            // A body that cannot be deserialized shows the
                                            // exception's message first and then the generic
                                            // unprocessable message.
                                            HandleUnprocessableResponseErrorMessage(true);
                                        }
                                    }
                                    else
                                    {
                                        HandleUnprocessableResponseErrorMessage(true);
                                    }
                                    IsBusy = false;
                                }));
                            }
                        }
                        else
                        {
                            // Any other non-empty payment type goes straight to the server-only
                            // void, without the payment lookup.
                            VoidTransaction(order);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // This rethrow wraps the error with the order id. If order was null it would not
                // be reached, because the null check above skips all the work.
                throw new Exception(string.Format("Error occurred voiding order {0}", order.ID), e);
            }
        }
        /// <summary>
        /// The server-only void. A note dialog must be confirmed with Yes, otherwise nothing is
        /// sent. On success the order is replaced in the cached page, other views are told through
        /// VoidUpdatedOrderEvent, and the list is reloaded from page one.
        /// </summary>
        private void VoidTransaction(CustomerOrder order)
        {
            // The note window is modal. Its view model keeps both the typed text and which button
            // closed it.
            VoideNoteWindow vnp = new VoideNoteWindow();
            vnp.ShowDialog();
            var result = vnp.viewModel.VoideNoteText;

            // Any answer other than Yes ends the void without a request or a message, and
            // IsVoidAndReopen stays as the caller set it.
            if (vnp.viewModel.VodeNoteBoxResult == MessageBoxResult.Yes)
            {
                try
                {
                    //Show loader
                    StartVoidProcessing();
                    // The note text is sent exactly as typed, and may be empty.
                    var _oObj = new
                    {
                        orderid = order.ID.Value.ToString(),
                        notes = result
                    };

                    // The request body, including the note, is written to the info log before it
                    // is sent.
                    ApplicationLogger.Info("Initiated void transaction request : ");
                    ApplicationLogger.Info(JsonConvert.SerializeObject(_oObj));
                    POSDataAccess.VoidAnOrder(_oObj, new Action<IRestResponse>(xx =>
                    {
                        // This closes the progress popup opened by StartVoidProcessing on every
                        // response, including unauthorized and error responses.
                        VoidProcessingFinished();
                        // IsBusy is cleared here for every reply, although nothing on this path
                        // sets it to true.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                        }), null);

                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                VoidOrderResponseBody response = null;
                                try
                                {
                                    response = JsonConvert.DeserializeObject<VoidOrderResponseBody>(xx.Content);
                                    ApplicationLogger.Info("Voided transaction response : ");
                                    ApplicationLogger.Info(JsonConvert.SerializeObject(response));
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    ApplicationLogger.Error(ex.Message);
                                }

                                if (response != null)
                                {
                                    if (response.Status == 1)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // The cached row is replaced and OrderList rebuilt
                                            // before the event is published and the list reloaded,
                                            // so the grid shows the void status at once.
                                            ReplaceOrderLocally(response.Record);
                                            IsOpen = false;
                                            OrderList = new ObservableCollection<CustomerOrder>(OrdersForCurrentMode());
                                            AlertManager.ShowAlert("Order void successfully");
                                            if (EventAggregator != null)
                                            {
                                                // This event is also handled by this view model's
                                                // own subscription. It replaces the order again and
                                                // rebuilds OrderList from the cache before
                                                // After_void reloads.
                                                EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Publish(response.Record);
                                            }
                                            // After_void switches back to recent mode and page
                                            // one, so a search that was open is dropped after a
                                            // void.
                                            After_void();

                                            // The clone is made from the order object passed in,
                                            // the grid's row, not from response.Record.
                                            if (IsVoidAndReopen == true)
                                            {
                                                ReopenOrderAsNewOrder(order);
                                                IsVoidAndReopen = false;
                                            }
                                        }), null);
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBox.Show(response.Message);
                                        }), null);
                                    }
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(true);
                                }
                            }
                            else
                            {
                                HandleUnprocessableResponseErrorMessage(true);
                            }
                        }
                    }));
                }
                catch (Exception e)
                {
                    // Only exceptions thrown while the request is being started are caught here.
                    // Exceptions inside the response callback are not.
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// The terminal void runs in steps: a note dialog, a server validation that returns the
        /// order's payments, one terminal call per payment in VoidTransactionPAXPaymentMethod, and
        /// then VoidTransactionSavePAX. The progress popup opened here is closed on each failing
        /// response branch and by the save step on success.
        /// </summary>
        private void VoidTransactionPAX(CustomerOrder order)
        {
            ApplicationLogger.Info("POSLink Attemp VoidTransactionPAX");

            VoideNoteWindow popupView = new VoideNoteWindow();
            popupView.ShowDialog();
            var result = popupView.viewModel.VoideNoteText;
            if (popupView.viewModel.VodeNoteBoxResult == MessageBoxResult.Yes)
            {
                try
                {
                    //Show loader
                    StartVoidProcessing();
                    var _oObj = new
                    {
                        orderid = order.ID.Value.ToString(),
                        notes = result
                    };
                    // The validation request carries the note as well. The same note is sent again
                    // by the save step.
                    ApplicationLogger.Info("POSLink Attemp VoidOrderPAXValidation");

                    // This is step one of the PAX void. The server validates the order and returns
                    // the payment list in PaymentRefund. Only after every terminal void succeeds
                    // is the void saved in VoidTransactionSavePAX.
                    POSDataAccess.VoidOrderPAXValidation_(_oObj, new Action<IRestResponse>((xx) =>
                    {
                        // An unauthorized reply closes the progress popup before logging the user
                        // out.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            VoidProcessingFinished();
                            LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {

                                ResponsePax response = null;

                                try
                                {
                                    response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }

                                if (response != null)
                                {
                                    if (response.Status == 1)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // PaymentRefund is an untyped value, so it is turned
                                            // back into a string and deserialized into the typed
                                            // transaction list.
                                            List<RefundTransaction> objTran = JsonConvert.DeserializeObject<List<RefundTransaction>>(Convert.ToString(response.PaymentRefund));
                                            // The terminal calls inside return their results
                                            // directly. This dispatcher call therefore waits for
                                            // every payment to be handled before it decides
                                            // whether to save.
                                            var MessageList = VoidTransactionPAXPaymentMethod(objTran);
                                            if (MessageList.failureCount == 0)
                                            {
                                                VoidTransactionSavePAX(order, popupView);
                                            }
                                            else
                                            {

                                                VoidProcessingFinished();
                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    // Messages from failed terminal calls are joined one
                                                    // per line, with a closing line saying the order
                                                    // cannot be voided. The same text goes to the error
                                                    // log.
                                                    MessageBox.Show(string.Join(Environment.NewLine, MessageList.MessageListArray) + Environment.NewLine + "Order cannot be voided !");
                                                    ApplicationLogger.Error("Order cannot be voided !" + Environment.NewLine + string.Join(Environment.NewLine, MessageList.MessageListArray));
                                                }), null);
                                            }
                                        }), null);
                                    }
                                    else
                                    {
                                        VoidProcessingFinished();
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBox.Show(response.Message);
                                            ApplicationLogger.Error(response.Message);
                                        }), null);
                                    }
                                }
                                else
                                {
                                    VoidProcessingFinished();
                                    HandleUnprocessableResponseErrorMessage(true);
                                }
                            }
                            else
                            {
                                VoidProcessingFinished();
                                HandleUnprocessableResponseErrorMessage(true);
                            }
                        }
                    }));
                }
                catch (Exception e)
                {
                    ApplicationLogger.Error(e);
                    MessageBox.Show(e.Message);
                }

            }
        }

        /// <summary>
        /// Voids each card payment on the PAX terminal, one by one, and sends each terminal result
        /// to the server. Settled payments (Status true) are refunded for their amount. Unsettled
        /// ones are voided by RefNum and AuthCode. The returned failureCount decides whether the
        /// caller goes on to save the void. Any failure stops VoidTransactionPAX from calling
        /// VoidTransactionSavePAX, so the order stays unvoided on the server even if some terminal
        /// voids already went through.
        /// </summary>
        private MessageList VoidTransactionPAXPaymentMethod(List<RefundTransaction> lst)
        {
            // Each terminal result is posted to the server as its own VoidTransaction record, and
            // the returned MessageList carries the failure count together with messages for the
            // user.
            ApplicationLogger.Info("POSLink Attemp VoidTransactionPAXPaymentMethod");

            int failureCount = 0;
            MessageList MessageListObj = new MessageList();
            List<string> strList = new List<string>();
            try
            {

                // ToList makes a copy, so the loop runs over a snapshot of the payments.
                foreach (RefundTransaction item in lst.ToList())
                {
                    if (item.Status == true)
                    {

                        VoidTransaction objRefund = new VoidTransaction();
                        // PAXResponse must hold JSON. The approval code read from it is put into
                        // the failure messages shown to the user.
                        var jsonResponse = JObject.Parse(item.PAXResponse);
                        objRefund.orderid = item.OrderId;
                        // The refund is for the payment's full Amount.
                        objRefund.amount = item.Amount;
                        var AuthCode = (string)jsonResponse["AuthCode"];
                        
                        // A refund call goes to the terminal, and a null paymentResponse counts as
                        // a failure. Any ResultCode other than "000000" also counts as a failure,
                        // so a partly successful batch still blocks the save.
                        var objPax = POSLinkPaxPaymentsHandler.instance.RefundTransaction(item.Amount, item.RefNum, item.OrderId);
                        if (objPax?.paymentResponse == null)
                        {
                            failureCount++;
                        }
                        else if (objPax?.paymentResponse.ResultCode != "000000")
                        {
                            failureCount++;
                        }

                        if (objPax?.paymentResponse != null)
                        {
                            objRefund.ResultCode = objPax.paymentResponse.ResultCode;

                            // The terminal response is round-tripped through JSON so its RefNum
                            // and HostCode can be read by name. RefNum goes into TraceNum and
                            // HostCode into p_refnumber.
                            jsonResponse = JObject.Parse(JsonConvert.SerializeObject(objPax.paymentResponse));
                            objRefund.TraceNum = (string)jsonResponse["RefNum"];
                            objRefund.p_refnumber = (string)jsonResponse["HostCode"];

                            // spResult keeps the terminal response's full JSON for the server's
                            // record.
                            objRefund.spResult = Convert.ToString(jsonResponse);
                            // The terminal's own message is preferred. Example: an empty
                            // paymentResponse.Message falls back to objPax.Message.
                            var Message = objPax.paymentResponse?.Message != null && objPax.paymentResponse?.Message != "" ? objPax.paymentResponse?.Message : objPax.Message;


                            // Each refund entry's message is set from that entry's own result
                            // code.
                            if (objPax.paymentResponse.ResultCode == "000000")
                            {
                                objRefund.ResultMsg = "Order has been voided !";
                            }
                            else
                            {
                                objRefund.ResultMsg = "Order can not voided !";
                            }
                             
                            if (objPax?.paymentResponse.ResultCode != "000000")
                            {
                                 // A failed entry adds "<message> (APPROVAL # <auth code>)" to the
                                 // list that VoidTransactionPAX shows.
                                 strList.Add(Message + " (APPROVAL # " + AuthCode + ")");
                            }
                            ApplicationLogger.Info("POSLink Attempt VoidTransactionPAX");
                            // The terminal result is posted without waiting. failureCount is
                            // already fixed before this callback runs, so a server error here does
                            // not change whether the void is saved.
                            POSDataAccess.VoidTransactionPAX(objRefund, new Action<IRestResponse>(xx =>
                             {
                                
                                 // The reply only decides whether a message is shown. A Status 1
                                 // reply queues an empty dispatcher action, and anything
                                 // unreadable or not OK shows the unprocessable message.
                                 if (xx.StatusCode == HttpStatusCode.OK)
                                 {
                                     Models.Response RefundResponse = null;

                                     try
                                     {
                                         RefundResponse = JsonConvert.DeserializeObject<Models.Response>(xx.Content);
                                     }
                                     catch (Exception)
                                     {

                                     }
                                     if (RefundResponse != null)
                                     {
                                         if (RefundResponse.Status == 1)
                                         {
                                             Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                             {
                                             }), null);
                                         }
                                     }
                                     else
                                     {
                                         HandleUnprocessableResponseErrorMessage(true);
                                     }
                                 }
                                 else
                                 {
                                     HandleUnprocessableResponseErrorMessage(true);
                                 }
                             }));
                        }
                        else if (objPax?.posLink != null)
                        {
                            // With no paymentResponse, only the POSLink message is collected, and
                            // nothing is posted to the server for this payment.
                            strList.Add(objPax?.posLink?.Msg);
                        }

                    }
                    else
                    {

                        VoidTransaction objRefund = new VoidTransaction();
                        // The unsettled branch reads the stored terminal response the same way,
                        // for the order ID, the amount and the approval code.
                        var jsonResponse = JObject.Parse(item.PAXResponse);
                        objRefund.orderid = item.OrderId;
                        objRefund.amount = item.Amount;
                        var AuthCode = (string)jsonResponse["AuthCode"];

                        // An unsettled transaction is voided by reference. Here success needs both
                        // a paymentResponse and IsSuccess, unlike the refund branch, which checks
                        // ResultCode.
                        var objCompletedPax = POSLinkPaxPaymentsHandler.instance.VoidTransaction(item.RefNum, item.OrderId, AuthCode, 1, item.TransactionType);

                        // objCompletedPax may be null, and then the failure branch runs with a
                        // null message and only the approval code.
                        if (objCompletedPax?.paymentResponse != null && objCompletedPax.IsSuccess == true)
                        {
                            objRefund.ResultMsg = "Order has been voided !";
                        }
                        else
                        {
                            failureCount++;
                            objRefund.ResultMsg = "Order can not be voided !";
                            // This line runs when objCompletedPax has no paymentResponse or is not
                            // successful. The message falls back to objCompletedPax.Message when
                            // the terminal message is empty.
                            var Message = objCompletedPax?.paymentResponse?.Message != null && objCompletedPax?.paymentResponse?.Message != "" ? objCompletedPax?.paymentResponse?.Message : objCompletedPax?.Message;
                            // The approval code is appended so the user can match the failure to a
                            // receipt.
                            strList.Add(Message + " (APPROVAL # " + AuthCode + ")");
                        }

                        // As in the refund branch, the server gets a record whenever the terminal
                        // returned a paymentResponse, success or not. Without one, nothing is
                        // posted.
                        if (objCompletedPax?.paymentResponse != null)
                        {
                            objRefund.ResultCode = objCompletedPax.paymentResponse.ResultCode;

                            jsonResponse = JObject.Parse(JsonConvert.SerializeObject(objCompletedPax.paymentResponse));
                            objRefund.TraceNum = (string)jsonResponse["RefNum"];
                            objRefund.p_refnumber = (string)jsonResponse["HostCode"];

                            objRefund.spResult = Convert.ToString(jsonResponse);
                            ApplicationLogger.Info("POSLink Attempt VoidTransactionPAX");
                            POSDataAccess.VoidTransactionPAX(objRefund, new Action<IRestResponse>(xx =>
                             {


                                 // This callback clears IsBusy on each server reply. The refund
                                 // branch's callback does not.
                                 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                 {
                                     IsBusy = false;
                                 }), null);

                                 if (xx.StatusCode == HttpStatusCode.OK)
                                 {
                                     Models.Response RefundResponse = null;

                                     try
                                     {
                                         RefundResponse = JsonConvert.DeserializeObject<Models.Response>(xx.Content);
                                     }
                                     catch (Exception ex)
                                     {
                                         MessageBox.Show(ex.Message);
                                     }

                                     if (RefundResponse == null)
                                     {
                                         HandleUnprocessableResponseErrorMessage(true);
                                     }
                                 }
                                 else
                                 {
                                     HandleUnprocessableResponseErrorMessage(true);
                                 }
                             }));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a PAXResponse that is not JSON, ends the loop and adds
                // one failure, so the save step does not run. Payments handled before it stay as
                // the terminal left them.
                ApplicationLogger.Error(e);
                MessageBox.Show(e.Message);
                failureCount++;
            }

            // Example: three payments with one rejected refund give failureCount 1 and one
            // message, so VoidTransactionPAX shows the message and does not save.
            MessageListObj.failureCount = failureCount;
            MessageListObj.MessageListArray = strList;
            return MessageListObj;
        }

        /// <summary>
        /// This is the last step of the PAX void. It tells the server to mark the order void, using
        /// the note typed in the same VoideNoteWindow. It is reached only when no terminal void
        /// failed.
        /// </summary>
        private void VoidTransactionSavePAX(CustomerOrder order, VoideNoteWindow popupView)
        {
            // Only exceptions thrown while the request is being started reach the catch below.
            // They are logged and shown, and the progress popup is left open.
            try
            {
                var _oObj = new
                {
                    orderid = order.ID.Value.ToString(),
                    notes = popupView.viewModel.VoideNoteText
                };
                ApplicationLogger.Info("POSLink Attemp VoidTransactionSavePAX");

                // Only an OK reply with Status 1 counts as success. Each other branch closes the
                // progress popup and shows a message.
                POSDataAccess.VoidOrderSavePAX_(_oObj, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        ResponsePax response = null;

                        try
                        {
                            response = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }

                        if (response != null)
                        {
                            if (response.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // On success the popup is closed and the list reloads through
                                    // After_void before any clone starts.
                                    VoidProcessingFinished();
                                    AlertManager.ShowAlert("Order void successfully");
                                    ApplicationLogger.Info("Order void successfully");
                                    After_void();
                                    // Void-and-clone reuses the plain void path. The flag set by
                                    // VoidAndReopenOrder or VoidAndClone is read here after
                                    // success and then cleared, so a later plain void does not
                                    // clone.
                                    if (IsVoidAndReopen == true)
                                    {
                                        ReopenOrderAsNewOrder(order);
                                        IsVoidAndReopen = false;
                                    }
                                }), null);
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBox.Show(response.Message);
                                    ApplicationLogger.Info(response.Message);
                                }), null);
                                // Here the popup close is queued after the message, so the
                                // progress popup stays open while the message is shown.
                                VoidProcessingFinished();
                            }
                        }
                        else
                        {
                            VoidProcessingFinished();
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                    else
                    {
                        VoidProcessingFinished();
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
            catch (Exception e)
            {
                ApplicationLogger.Error(e);
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Same reset as RecentOrder, except the employee and location filters are kept.
        /// </summary>
        public void After_void()
        {
            // After_void uses the same reset steps as RecentOrder, so the status, paging and
            // visibility end the same way apart from the kept filters.
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
            RecentOrdersDetail.setDefault();
            PageSize = RecentOrdersDetail.pageSize;
            CurrentPage = RecentOrdersDetail.currentPage;
            TotalPages = RecentOrdersDetail.totalPage;
            OrderList = new ObservableCollection<CustomerOrder>();
            GetNextPage();
            OrdersListingStatus = "Recent Orders";
            SetControlVisibility();
        }
        /// <summary>
        /// Sets the display status for "A" and "V", then swaps the order into the cache for the
        /// current mode only. An order that is not in the cache is left out rather than added.
        /// </summary>
        private void ReplaceOrderLocally(CustomerOrder order)
        {
            // Example: Status "A" gets "Active", and "V" gets "Void". Any other status keeps the
            // StatusString it arrived with.
            if (order.Status == "A")
            {
                order.StatusString = "Active";
            }
            else if (order.Status == "V")
            {
                order.StatusString = "Void";
            }
            if (isSearchMode)
            {
                if (SearchCustomerOrdersDetail.orderList != null)
                {
                    // UpdateModel runs only when the current mode has a cache. Without one,
                    // nothing is swapped and the order is not prepared.
                    order.UpdateModel();
                    var existingItem = SearchCustomerOrdersDetail.orderList.Where(x => x.ID == order.ID)
                                        .FirstOrDefault();
                    var index = SearchCustomerOrdersDetail.orderList.IndexOf(existingItem);
                    if (index >= 0)
                    {
                        SearchCustomerOrdersDetail.orderList[index] = order;
                    }
                }
            }

            if (!isSearchMode)
            {
                if (RecentOrdersDetail.orderList != null)
                {
                    order.UpdateModel();
                    var RecentExistingItem = RecentOrdersDetail.orderList.Where(x => x.ID == order.ID)
                                        .FirstOrDefault();
                    var index = RecentOrdersDetail.orderList.IndexOf(RecentExistingItem);
                    if (index >= 0)
                    {
                        RecentOrdersDetail.orderList[index] = order;
                    }
                }
            }
        }
        /// <summary>
        /// Builds a one-table A4 receipt and closes the writer and the stream itself, so the caller
        /// must not use fs afterwards.
        /// </summary>
        private void GeneratePdf(FileStream fs)
        {
            // A4 page, with 25 point side margins and 30 point top and bottom margins.
            Document document = new Document(iTextSharp.text.PageSize.A4, 25f, 25f, 30f, 30f);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            document.AddAuthor("fenvoria llc");
            document.AddCreator("fenvoria llc");
            document.AddKeywords("fenvoria llc");
            document.AddSubject("Receipt");
            document.AddTitle("Receipt");
            // The document must be open before content is added. Closing it writes the PDF to fs,
            // which is why the writer and the stream are closed after it.
            document.Open();

            // A four-column table. Every row added in Add_Content_To_PDF fills all four columns.
            PdfPTable tableLayout = new PdfPTable(4);
            document.Add(Add_Content_To_PDF(tableLayout));
            document.Close();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Fills the table with a header, the tee bookings, the menu items with their options, and
        /// the totals. It returns the same table it was given.
        /// </summary>
        private PdfPTable Add_Content_To_PDF(PdfPTable tableLayout)
        {
            // There are four columns in the ratio 9:30:30:30. Product cells span two columns, so
            // each row of cells must add up to 4 spans.
            float[] headers = { 9, 30, 30, 30 }; //Header Widths  
            tableLayout.SetWidths(headers); //Set the pdf headers  
            // The table takes 80 percent of the page width.
            tableLayout.WidthPercentage = 80; //Set the PDF File witdh percentage  

            // Helvetica is one of the standard PDF fonts, so it is used with the CP1252 encoding
            // and without embedding.
            var bf = iTextSharp.text.pdf.BaseFont.CreateFont("Helvetica", iTextSharp.text.pdf.BaseFont.CP1252, false);
            var font1 = new iTextSharp.text.Font(bf, 12, iTextSharp.text.Font.BOLD);
            var font2 = new iTextSharp.text.Font(bf, 11, iTextSharp.text.Font.NORMAL);

            // The sale number and the date each span all four columns.
            tableLayout.AddCell(new PdfPCell(new Phrase("Sale No : " + SaleNumber))
            { Colspan = 4, Border = 0, PaddingBottom = 20, HorizontalAlignment = Element.ALIGN_CENTER });
            tableLayout.AddCell(new PdfPCell(new Phrase("Date : " + SaleDate))
            { Colspan = 4, Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });

            tableLayout.AddCell(new PdfPCell(new Phrase("#", font1))
            { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase("Product", font1))
            { Border = 0, Colspan = 2, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase("SubTotal", font1))
            { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });

            int estCount = 1;
            // Tee bookings are numbered first, and menu items carry on with the same counter.
            // Example: two bookings and one menu item are numbered 1, 2 and 3.
            foreach (var lst in TeeBookings)
            {
                tableLayout.AddCell(new PdfPCell(new Phrase(estCount.ToString(), font2))
                { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                // The booking line spans the three columns after the number and has no price. Each
                // group member then gets its own priced row beneath it.
                tableLayout.AddCell(new PdfPCell(new Phrase((lst.TeeDate) + " | Booking " + (lst.Id) + " | " + (lst.Holes) + " Holes", font2))
                { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                foreach (var item in lst.TeeBookingGroupMember)
                {
                    // Member and option rows leave the number column holding a single space.
                    tableLayout.AddCell(new PdfPCell(new Phrase(" ", font2))
                    { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase((item.FirstName) + " " + (item.LastName), font2))
                    { Border = 0, Colspan = 2, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase(((decimal)item.Price).ToString("$0.00"), font2))
                    { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
                }
                estCount++;
            }
            foreach (var lst in MenuItems)
            {
                tableLayout.AddCell(new PdfPCell(new Phrase(estCount.ToString(), font2))
                { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                tableLayout.AddCell(new PdfPCell(new Phrase(lst.MenuItemName, font2))
                { Colspan = 2, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                // Menu rows show UnitPrice, and each of the item's options follows on its own
                // priced row.
                tableLayout.AddCell(new PdfPCell(new Phrase(lst.UnitPrice.ToString("$0.00"), font2))
                { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
                foreach (var item in lst.OrderMenuOptionDetail)
                {
                    tableLayout.AddCell(new PdfPCell(new Phrase(" ", font2))
                    { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase(item.MenuOptionName, font2))
                    { Border = 0, Colspan = 2, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase(((decimal)item.MenuOptionPrice).ToString("$0.00"), font2))
                    { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
                }
                estCount++;
            }
            // In the totals rows, "Total Items" spans two columns, the count one, and the amount
            // one. The tax, grand total and paid rows use a three-column label.
            tableLayout.AddCell(new PdfPCell(new Phrase("Total Items", font1))
            { Colspan = 2, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase(TotalItems.ToString() + "   Total", font2))
            { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase(TotalAmount.ToString("$0.00"), font2))
            { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
            tableLayout.AddCell(new PdfPCell(new Phrase("Tax", font1))
            { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase((TaxAmount).ToString("$0.00"), font2))
            { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
            tableLayout.AddCell(new PdfPCell(new Phrase("Grand Total", font1))
            { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase((GrandTotal).ToString("$0.00"), font2))
            { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
            tableLayout.AddCell(new PdfPCell(new Phrase("Paid (Cash)", font1))
            { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase((Paid).ToString("$0.00"), font2))
            { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });

            return tableLayout;
        }

        /// <summary>
        /// Runs when an action is picked and an order is selected (see the SelectedActionItem
        /// setter). VoidAndClone sets the flag that the void success paths read and clear.
        /// </summary>
        private void DoOnActionSelection()
        {
            // Each action id leads to the same handler the row buttons use, except AddTip and
            // Refund, which drive the inline popups bound to this view model.
            switch (SelectedActionItem.Id)
            {
                case (int)CustomerOrdersStatus.Receipt:
                    OpenReceiptCommand.Execute(SelectedOrder);
                    break;
                case (int)CustomerOrdersStatus.Void:
                    IsVoidAndReopen = false;
                    VoidAnOrder(SelectedOrder);
                    break;
                case (int)CustomerOrdersStatus.Refund:
                    RefundOrder(SelectedOrder);
                    break;
                case (int)CustomerOrdersStatus.Delete:
                    DeleteOrder(SelectedOrder);
                    break;
                case (int)CustomerOrdersStatus.AddTip:
                    // The inline tip popup. It reloads the employee list into CourseUserList every
                    // time it is opened.
                    ErrorMessage = string.Empty;
                    IsAddEnable = true;
                    if (SelectedOrder.Tip > 0)
                    {
                        ErrorMessage = "$ " + SelectedOrder.Tip + " Tip already applied.\n Adding tip again will replace existing.";
                    }
                    Tip = string.Empty;
                    ShouldDisplayTipPopup = true;
                    LoadAllUsers();
                    break;
                case (int)CustomerOrdersStatus.RefundTeeBooking:
                    // ID.Value throws when the ID is null. A zero ID is refused before the refund
                    // popup opens.
                    var orderid = SelectedOrder.ID.Value;
                    if (SelectedOrder.ID.Value == 0)
                    {
                        MessageBox.Show("Order not available for Teebooking");
                        break;
                    }
                    // A new popup is made each time, and the handler is added to that popup's own
                    // view model only.
                    var popup = new RefundOrderPopup(SelectedOrder.ID.Value);
                    popup.Owner = Application.Current.MainWindow;
                    // After a refund the list goes back to recent orders, page one, with the
                    // search filters cleared.
                    popup.viewModel.AfterRefund += ViewModel_AfterRefund;
                    popup.ShowDialog();
                    break;
                case (int)CustomerOrdersStatus.Reopen:
                    ReopenOrder(SelectedOrder);
                    break;
                case (int)CustomerOrdersStatus.AddTipModern:
                    ErrorMessage = string.Empty;
                    IsAddEnable = true;
                    if (SelectedOrder.Tip > 0)
                    {
                        ErrorMessage = "$ " + SelectedOrder.Tip + " Tip already applied.\n Adding tip again will replace existing.";
                    }
                    Tip = string.Empty;
                    // The same window the row's AddTipCommand opens through AddTipToOrder.
                    var popupView = new AddTipWithPaymentMethodListPopup(SelectedOrder, EventAggregator);
                    popupView.Owner = Application.Current.MainWindow;
                    popupView.ShowDialog();
                    break;
                case (int)CustomerOrdersStatus.CloneOrder:
                    ReopenOrderAsNewOrder(SelectedOrder);
                    break;
                case (int)CustomerOrdersStatus.VoidAndClone:
                    IsVoidAndReopen = true;
                    VoidAnOrder(SelectedOrder);
                    break;
            }
        }

        /// <summary>
        /// Runs when the refund popup's view model raises AfterRefund. Its steps match After_void.
        /// </summary>
        private void ViewModel_AfterRefund(object sender, EventArgs e)
        {
            SearchText = string.Empty;
            FromDate = null;
            ToDate = null;
            isSearchMode = false;
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
            RecentOrdersDetail.setDefault();
            PageSize = RecentOrdersDetail.pageSize;
            CurrentPage = RecentOrdersDetail.currentPage;
            TotalPages = RecentOrdersDetail.totalPage;
            OrderList = new ObservableCollection<CustomerOrder>();
            GetNextPage();
            OrdersListingStatus = "Recent Orders";
            SetControlVisibility();
        }

        private void RefundOrder(CustomerOrder selectedOrder)
        {
            IsRefundOpen = true;
            IsCash = true;
            // SelectedOrder is set again because OnRefund reads the order from it rather than from
            // a parameter.
            SelectedOrder = selectedOrder;
            RefundAmount = string.Empty;
            // Opens the simple refund dialog with cash as the default and the fields cleared.
            ReasonOfRefund = string.Empty;
        }
        /// <summary>
        /// ID.Value throws when the ID is null. A zero ID shows a message instead of the popup.
        /// </summary>
        private void RefundOrder2(CustomerOrder selectedOrder)
        {
            // The popup is modal. After it closes, the list has already been reloaded if
            // AfterRefund was raised.
            var orderid = selectedOrder.ID.Value;
            if (selectedOrder.ID.Value == 0)
            {
                MessageBox.Show("Order not available for Teebooking");
                return;
            }
            var popup = new RefundOrderPopup(selectedOrder.ID.Value);
            popup.Owner = Application.Current.MainWindow;
            popup.viewModel.AfterRefund += ViewModel_AfterRefund;
            popup.ShowDialog();
        }
        /// <summary>
        /// Cash refunds send the order ID, and the credit voucher path sends OrderId plus the
        /// validity dates. With IsCard set, no request is made, but the dialog still closes.
        /// </summary>
        private void OnRefund()
        {
            // The order is captured once, so both request shapes below read the same order.
            var selectedorder = SelectedOrder;
            if (!string.IsNullOrEmpty(RefundAmount))
            {
                if (IsCash)
                {
                    POSDataAccess.GetRefundData(new
                    {
                        orderID = selectedorder.ID,
                        refundAmount = Convert.ToDecimal(RefundAmount),
                        refundType = "Cash",
                        refundReason = ReasonOfRefund
                    }, new Action<IRestResponse>(x =>
                    {
                        if (x.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Telerik.Windows.Controls.RadWindow.Alert("Refunded successfully by cash");
                            }), null);
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Something went wrong");
                            }), null);
                        }
                    }));
                }
                else if (!IsCard)
                {
                    POSDataAccess.GetRefundData(new
                    {
                        orderID = selectedorder.OrderId,
                        refundAmount = Convert.ToDecimal(RefundAmount),
                        refundType = "Credit Voucher",
                        refundReason = ReasonOfRefund,
                        validFrom = FromDateRefund.ToString("yyyy-MM-dd"),
                        validTo = ToDateRefund.ToString("yyyy-MM-dd")
                    }, new Action<IRestResponse>(x =>
                    {
                        if (x.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Telerik.Windows.Controls.RadWindow.Alert("Refunded succesfully by cash");
                            }), null);
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Something went wrong");
                            }), null);
                        }
                    }));
                }
                // The dialog closes as soon as a request has been started, before any reply.
                // Results appear later as separate alerts.
                IsRefundOpen = false;
            }
            else
            {
                MessageBox.Show("Please enter Amount to refund", "Alert", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Fills CourseUserList for the old tip popup, with a placeholder "Select Employee" entry
        /// first. CourseName is set on the server records after the list is built. They are the
        /// same objects, so the list sees the change.
        /// </summary>
        private void LoadAllUsers()
        {
            // A failed or missing reply shows an alert and leaves CourseUserList as it was.
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                new Action<IRestResponse>(async x =>
                {
                    CourseUsersResponse result = null;
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // A 404 still reaches the else branch below, because this if is separate from
                    // the OK check. The user sees both the unprocessable message and the failure
                    // alert.
                    if (x.StatusCode == HttpStatusCode.NotFound)
                    {
                        // A 404 leaves result null, so the code below shows the failure alert.
                        result = null;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        result = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }

                    if (result == null)
                    {
                        // Awaiting BeginInvoke's DispatcherOperation waits for the alert call to
                        // run before the callback returns.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Failed to Save Course Details. Try again later.");
                        }), null);
                        return;
                    }

                    if (result.Status == 0)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Error: " + result.Message);
                        }), null);
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var courseName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                        CourseUserList = new ObservableCollection<CourseUser>(result.Record);
                        // The placeholder goes in at index 0, so SelectedUserForTip starts on it.
                        CourseUserList.Insert(0, new CourseUser() { UserName = "Select Employee" });
                        SelectedUserForTip = CourseUserList.First();
                        foreach (CourseUser user in result.Record)
                        {
                            user.CourseName = courseName;
                        }
                    }), null);
                }));
        }

        /// <summary>
        /// Hides the inline tip popup without saving anything.
        /// </summary>
        private void OnCloseAddTipPopup()
        {
            ShouldDisplayTipPopup = false;
        }
        /// <summary>
        /// Loads the page after CurrentPage, with PageIndex = CurrentPage + 1. Example: CurrentPage
        /// 2 and PageSize 10 asks for page 3. In search mode, the saved search filters are put back
        /// into the bound fields and sent again, so edits to the filter boxes do not leak into
        /// paging.
        /// </summary>
        public void GetNextPage()
        {
            // The course ID is read afresh on each call, so a change of course in ApplicationData
            // shows up on the next page load.
            long selectedId = ApplicationData.Instance.SelectedCourse.ID;
            // Outside search mode, only course, page and payment type are sent. Location,
            // terminal, employee and date filters apply only to searches.
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel() { CourseID = selectedId, PageIndex = CurrentPage + 1, PageSize = PageSize, PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null };

            // IsBusy is set before the branch. Both request methods clear it on success and on
            // failure.
            IsBusy = true;
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                // The saved text is sent without trimming.
                courseOrderRequest.SearchString = SearchText;
                courseOrderRequest.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.CustomPaymentTypeId = SelectedPaymentType == null ? (long?)null : SelectedPaymentType.CustomPaymentTypeId;
                courseOrderRequest.TerminalLocationId = SelectedLocation.Id;
                courseOrderRequest.TerminalId = selectedTerminal.Id;
                courseOrderRequest.EmployeeID = Convert.ToInt64(SelectedEmployee.ID);

                if (SelectedLocation.Title == "Virtual")
                {
                    courseOrderRequest.VirtualTermial = SelectedLocation.Title;
                }

                SearchCustomerOrdersRequest(courseOrderRequest);
                return;
            }

            GetOrdersRequest(courseOrderRequest);
        }

        /// <summary>
        /// Adds two client-side entries around the server list: "All Locations" first and "Virtual"
        /// last. The default selection is set on the dispatcher because this callback runs off the
        /// UI thread.
        /// </summary>
        void PopulateTerminals()
        {
            // The call passes the club ID directly.
            var currentClub = new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId };
            // An unauthorized reply logs the user out. Other statuses leave Locations unset, and
            // the search code reads SelectedLocation from it.
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>(xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            TerminalResponseBody response = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                            Locations = new ObservableCollection<TerminalLocation>(response.Record.TerminalLocations);
                            Locations.Insert(0, new TerminalLocation { Title = "All Locations" });

                            var aLocationModel = new TerminalLocation { Title = "Virtual" };
                            // Inserting at Count appends. Example: three server locations give
                            // "All Locations" at 0, those three at 1 to 3, and "Virtual" at 4.
                            var lastIndex = Locations.Count;
                            Locations.Insert(lastIndex, aLocationModel);

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SelectedLocation = Locations.First();
                            }), null);
                        }
                    }));
        }
        /// <summary>
        /// Steps CurrentPage back before sending, with a floor of 1. Example: CurrentPage 3 goes to
        /// 2, and the request asks for page 2.
        /// </summary>
        public void GetPreviousPage()
        {
            // The course and payment type are read here. In search mode, the saved search adds its
            // filters below.
            long selectedId = ApplicationData.Instance.SelectedCourse.ID;
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel() { CourseID = selectedId, PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null };

            // Example: CurrentPage 3 becomes 2 and page 2 is asked for. CurrentPage 1 becomes 0,
            // the request still asks for page 1, and the response then sets CurrentPage back to 1.
            CurrentPage = CurrentPage <= 0 ? 1 : CurrentPage - 1;

            courseOrderRequest.PageIndex = CurrentPage > 0 ? CurrentPage : 1;
            courseOrderRequest.PageSize = PageSize;
            IsBusy = true;
            if (isSearchMode)
            {
                FromDate = SearchCustomerOrdersDetail.fromDate;
                ToDate = SearchCustomerOrdersDetail.toDate;
                SearchText = SearchCustomerOrdersDetail.searchString;
                courseOrderRequest.SearchString = SearchText;
                courseOrderRequest.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                courseOrderRequest.CustomPaymentTypeId = SelectedPaymentType == null ? (long?)null : SelectedPaymentType.CustomPaymentTypeId;
                courseOrderRequest.TerminalLocationId = SelectedLocation.Id;
                courseOrderRequest.TerminalId = selectedTerminal.Id;
                courseOrderRequest.EmployeeID = Convert.ToInt64(SelectedEmployee.ID);
                if (SelectedLocation.Title == "Virtual")
                {
                    courseOrderRequest.VirtualTermial = SelectedLocation.Title;
                }

                SearchCustomerOrdersRequest(courseOrderRequest);
                return;
            }

            GetOrdersRequest(courseOrderRequest);
        }
        /// <summary>
        /// A new HttpClient is made per call, with the API key, user token and POS version headers
        /// from RestConfig. All list, search and export calls use this path instead of
        /// POSDataAccess.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, ListOfCourseOrderRequestModel Obj)
        {
            // The header names and values are read from RestConfig on every call, so a changed
            // user token is used on the next request.
            var client = new HttpClient();
            client.BaseAddress = new Uri(RestConfig.EndPoint);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The model is serialized as JSON and posted to the endpoint plus RequestURI. Callers
            // get the raw response and check its status themselves.
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// ContinueWith runs AssignResult on a thread-pool thread whatever the post's outcome.
        /// Reading t.Result rethrows a failed post wrapped in an AggregateException, and awaiting
        /// the continuation brings that, or anything AssignResult throws, into the catch below.
        /// </summary>
        public async void GetOrdersRequest(ListOfCourseOrderRequestModel OrderRequestObj)
        {
            try
            {
                await ClientPostRequest("OnDemandOnlineOrdering/FindCustomerOrders", OrderRequestObj)
                                .ContinueWith((t) =>
                                 {
                                     AssignResult(t.Result);
                                 });
            }
            catch (Exception ex)
            {
                IsBusy = false;
                OrdersListingStatus = "Something went wrong";
            }
        }

        /// <summary>
        /// Runs on a thread pool continuation. The cache and paging fields are set straight away,
        /// but OrderList is set on the dispatcher. Results replace the rows shown, so each page
        /// is shown on its own.
        /// </summary>
        private void AssignResult(HttpResponseMessage responsePostMethod)
        {
            // A non-success status throws here. The async void caller catches that, clears
            // IsBusy and shows a failure status.
            responsePostMethod.EnsureSuccessStatusCode();
            // With a success status the body is read. When Status is not 1, the old list and cache
            // stay, but IsBusy is still cleared below.
            if (responsePostMethod.IsSuccessStatusCode)
            {
                var results = responsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                if (results != null && results.Status == 1)
                {
                    // The cache is filled before the UI update is queued, so the void and tip
                    // handlers see the new page.
                    RecentOrdersDetail.currentPage = results.Page;
                    RecentOrdersDetail.pageSize = results.PageSize;
                    RecentOrdersDetail.totalPage = results.TotalPages;
                    RecentOrdersDetail.orderList = results.Record.ToList();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OrderList = new ObservableCollection<CustomerOrder>(results.Record.ToList());
                        SetActionVisibilities();
                    }), null);
                    // The paging fields are written from the pool thread and may change before
                    // OrderList does. SetControlVisibility runs later on the dispatcher, after
                    // both updates.
                    TotalPages = results.TotalPages;
                    CurrentPage = results.Page;
                    PageSize = results.PageSize;
                }

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    SetControlVisibility();
                }), null);
            }
        }

        /// <summary>
        /// Per-row action flags. Receipts follow the global setting only. Refund and tip need an
        /// active ("A") order with PaymentStatus "Success". Void needs "A". Reopen needs "A" with
        /// "Pending". Flags are only ever set to true here, never cleared.
        /// </summary>
        private void SetActionVisibilities()
        {
            // The club ID is read once for the whole page.
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            foreach (CustomerOrder order in OrderList)
            {
                if (ApplicationData.Instance.ShowReceipts == Visibility.Visible)
                {
                    order.ReceiptVisibility = true;
                }
                // Example: Status "A" with PaymentStatus "Pending" turns on void, void and clone
                // and reopen, but not refund or tip. Receipt follows its setting either way.
                if (ApplicationData.Instance.ShowRefund == Visibility.Visible && order.Status == "A" && order.PaymentStatus == "Success")
                {
                    order.RefundVisibility = true;
                }
                if (ApplicationData.Instance.ShowVoid == Visibility.Visible && order.Status == "A")
                {
                    order.VoidVisibility = true;
                    order.VoidAndCloneVisibility = true;
                }
                if (ApplicationData.Instance.ShowTips == Visibility.Visible && order.Status == "A" && order.PaymentStatus == "Success")
                {
                    order.AddTipVisibility = true;
                }
                if (order.Status == "A" && order.PaymentStatus == "Pending")
                {
                    order.ReopenVisibility = true;
                }
                // Delete is offered only for this one club id, the same as in PopulateStatusData.
                if (clubId == 20008)
                {
                    order.DeleteVisibility = true;
                }
            }
        }

        /// <summary>
        /// Builds the action menu from the global Show* settings. Re-Open and Clone are always
        /// offered. The page-size choices 10, 20 and 30 are set here too.
        /// </summary>
        public void PopulateStatusData()
        {
            // The menu's order follows the order of the Add calls below.
            List<ActionStatus> actionStatusList = new List<ActionStatus>();
            if (ApplicationData.Instance.ShowReceipts == Visibility.Visible)
            {
                actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.Receipt, Action = "Receipt" });
            }
            if (ApplicationData.Instance.ShowRefund == Visibility.Visible)
            {
                actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.RefundTeeBooking, Action = "Refund" });
            }
            if (ApplicationData.Instance.ShowVoid == Visibility.Visible)
            {
                actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.Void, Action = "Void" });
                actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.VoidAndClone, Action = "Void and Clone" });
            }
            if (ApplicationData.Instance.ShowTips == Visibility.Visible)
            {
                actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.AddTipModern, Action = "Add Tip" });
            }
            // Example: with receipts and void shown and refund and tips hidden, the menu reads
            // Receipt, Void, Void and Clone, Re-Open, Clone.
            actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.Reopen, Action = "Re-Open" });
            actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.CloneOrder, Action = "Clone" });
            if (ApplicationData.Instance.SelectedCourse.Club.ClubId == 20008)
            {
                actionStatusList.Add(new ActionStatus { Id = (int)CustomerOrdersStatus.Delete, Action = "Delete" });
            }
            ActionStatusList = actionStatusList;
            List<int> intList = new List<int>() { 10, 20, 30 };
            DisplayRecordList = intList;

        }

        public void PopulatePaymentTypeData()
        {
            // The custom payment methods are added after the built-in ones, to the same list that
            // is assigned here.
            PaymentTypeList = CommonConstants.PaymentMethod.GetPaymentMethods();
            var aList = CommonConstants.PaymentMethod.GetCustomPaymentMethods();
            if (aList != null)
            {
                foreach (PaymentTypeList item in aList)
                {
                    PaymentTypeList.Add(item);
                }
            }
            SelectedPaymentType = PaymentTypeList.Where(x => x.Id == null).FirstOrDefault();
        }

        /// <summary>
        /// Two fixed export choices.
        /// </summary>
        public void PopulateExportOptions()
        {
            ExportOptions = new List<string>() { "Excel", "PDF" };
        }

        /// <summary>
        /// Adds one centered cell with padding 5 and the default font.
        /// </summary>
        private static void AddCellToHeader(PdfPTable tableLayout, string cellText)
        {
            tableLayout.AddCell(new PdfPCell(new Phrase(cellText))
            { HorizontalAlignment = PdfPCell.ALIGN_CENTER, Padding = 5 });
        }

        /// <summary>
        /// Starting a process with only a file path lets the shell open it with the app tied to its
        /// extension, because UseShellExecute is true by default on .NET Framework.
        /// </summary>
        private void OpenPdf(string path)
        {
            Process fileopener = new Process();
            ProcessStartInfo start = new ProcessStartInfo();
            fileopener.StartInfo = start;
            start.FileName = path;
            fileopener.Start();
        }

        /// <summary>
        /// Exports one request of PageSize rows using the current filters, not every page.
        /// EmployeeID is sent only in search mode. The dates come from the saved search in search
        /// mode and from the bound fields otherwise.
        /// </summary>
        private async void OnExportAll()
        {
            // The export reads the same filters as a search and covers a single request of up to
            // PageSize orders.
            var collection = new List<CustomerOrder>();
            long selectedId = ApplicationData.Instance.SelectedCourse.ID;
            // No PageIndex is set, so the request goes out with the model's default page index.
            ListOfCourseOrderRequestModel courseOrderRequest = new ListOfCourseOrderRequestModel()
            {
                CourseID = selectedId,
                PageSize = PageSize,
                PaymentType = SelectedPaymentType != null ? SelectedPaymentType.Id : null,
                CustomPaymentTypeId = SelectedPaymentType == null ? (long?)null : SelectedPaymentType.CustomPaymentTypeId,
                TerminalLocationId = SelectedLocation.Id,
                TerminalId = selectedTerminal.Id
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
            // Outside search mode, the bound SearchText and dates are sent as typed, without
            // trimming.
            courseOrderRequest.SearchString = SearchText;
            courseOrderRequest.StartDate = FromDate.HasValue ? FromDate.Value.ToString("yyyy-MM-dd") : string.Empty;
            courseOrderRequest.EndDate = ToDate.HasValue ? ToDate.Value.ToString("yyyy-MM-dd") : string.Empty;
            try
            {
                var responsePostMethod = await ClientPostRequest("OnDemandOnlineOrdering/FindCustomerOrders", courseOrderRequest);
                responsePostMethod.EnsureSuccessStatusCode();
                if (responsePostMethod.IsSuccessStatusCode)
                {
                    var results = responsePostMethod.Content.ReadAsAsync<ListOfCourseOrderResponseModel>().Result;
                    if (results.Status == 1)
                    {
                        collection.AddRange(results.Record.ToList());
                        GenerateReportWithData(collection);
                    }
                    else
                    {
                        // A server Status other than 1 puts the server's message in the list
                        // status, and no file is written.
                        OrdersListingStatus = results.Message;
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
        /// Maps each order to one spreadsheet row and hands the table to ExcelUtility along with
        /// the bound date range.
        /// </summary>
        private void GenerateReportWithData(List<CustomerOrder> collection)
        {
            // A null collection writes no file.
            if (collection != null)
            {

                // Customer IDs get a "G" prefix for golfers and "C" for customers, with golfer
                // preferred. Dates are shown in local time.
                var excelData = ListToDatatableConvertUtility.ConvertToDataTable(collection.Select(orders => new CustomerOrderExcelData
                {
                    OrderID = orders.ID,
                    OrderDate = string.IsNullOrEmpty(orders.OrderDate) ? "" :
                                Convert.ToDateTime(orders.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                    CustomerID = !string.IsNullOrEmpty(orders.GolferID) ? ("G" + orders.GolferID) : (!string.IsNullOrEmpty(orders.CustomerId) ? ("C" + orders.CustomerId) : ""),
                    Name = (orders.User == null ? "" : orders.User.FirstName) + " " + (orders.User == null ? "" : orders.User.LastName),
                    Email = orders.User == null ? "" : orders.User.Email,
                    MobileNo = orders.User == null ? "" : orders.User.MobileNo,
                    Subtotal = orders.Subtotal,
                    Discount = orders.DiscountAmt,
                    TaxAmount = orders.TaxAmount,
                    ServiceCharge = orders.ServiceCharge,
                    Refunds = orders.RefundTotal,
                    GrandTotal = orders.GrandTotal,
                    Tip = orders.Tip,
                    PaymentType = orders.PaymentType,
                    PaidAt = string.IsNullOrEmpty(orders.PaidAt) ? "" :
                                Convert.ToDateTime(orders.PaidAt).ToLocalTime().ToString("dd MMM yyyy"),
                    Status = orders.Status,
                    PaymentStatus = orders.PaymentStatus
                }).ToList());

                // FromDate and ToDate are passed as their ToString text, which is an empty string
                // when a nullable date has no value.
                ExcelUtility.WriteDataTableToExcel(excelData,
               "Order Details",
               "OrderDetails",
               "OrderDetails",
               FromDate.ToString(),
               ToDate.ToString());
            }
        }

        /// <summary>
        /// Next shows while there are more pages than the current one. Previous shows after page 1.
        /// The back-to-recent button shows only in search mode.
        /// </summary>
        private void SetControlVisibility()
        {
            // Example: TotalPages 5 and CurrentPage 5 hide Next and show Previous. TotalPages 1
            // and CurrentPage 1 hide both.
            if (TotalPages > CurrentPage)
            {
                NextButtonVisibility = Visibility.Visible;
            }
            else
                NextButtonVisibility = Visibility.Collapsed;
            if (CurrentPage > 1)
            {
                PreviousButtonVisibility = Visibility.Visible;
            }
            else
                PreviousButtonVisibility = Visibility.Collapsed;

            if (isSearchMode)
            {
                RecentOrderButtonVisibility = Visibility.Visible;
            }else
            RecentOrderButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the employee filter with a leading "All Employees" entry (ID 0). Searches send
        /// that ID as EmployeeID. This list is separate from CourseUserList, which the tip popup
        /// uses.
        /// </summary>
        public void LoadEmployeeList()
        {
            // Same reply handling as LoadAllUsers. Here the result fills EmployeeList for the
            // search filter.
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                new Action<IRestResponse>(async x =>
                {
                    CourseUsersResponse result = null;
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // As in LoadAllUsers, a 404 reaches both the unprocessable message and the
                    // failure alert.
                    if (x.StatusCode == HttpStatusCode.NotFound)
                    {
                        result = null;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        result = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }

                    if (result == null)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Failed to Save Course Details. Try again later.");
                        }), null);
                        return;
                    }

                    if (result.Status == 0)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Error: " + result.Message);
                        }), null);
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EmployeeList = new ObservableCollection<CourseUser>(result.Record);
                        // ID 0 is sent as EmployeeID for "All Employees". Convert.ToInt64 on the
                        // selected employee's ID builds the request.
                        CourseUser user = new CourseUser { ID = 0, UserId = "0", FirstName = "All Employees" };
                        EmployeeList.Insert(0, user);
                        // Until the user picks someone, searches send ID 0 from this default
                        // entry.
                        SelectedEmployee = EmployeeList.FirstOrDefault();
                    }), null);
                }));
        }

        /// <summary>
        /// Checks a refund reply the same way as the refund branch's inline callback. A Status 1
        /// reply queues an empty dispatcher action, and an unreadable body or a status other than
        /// OK shows the unprocessable message.
        /// </summary>
        private void HandleRefundTransactionResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Models.Response RefundResponse = null;

                try
                {
                    RefundResponse = JsonConvert.DeserializeObject<Models.Response>(response.Content);
                }
                catch (Exception ex)
                {

                }
                if (RefundResponse != null)
                {
                    if (RefundResponse.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        }), null);
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true);
            }
        }

        /// <summary>
        /// Checks a void reply the same way as the void branch's inline callback. It clears IsBusy
        /// first, then shows a message only when the reply is not OK or its body cannot be read.
        /// </summary>
        private void HandleVoidTransactionResponse(IRestResponse response)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsBusy = false;
            }), null);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                Models.Response RefundResponse = null;

                try
                {
                    RefundResponse = JsonConvert.DeserializeObject<Models.Response>(response.Content);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                if (RefundResponse == null)
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true);
            }
        }

        #endregion
    }
}
