/*
 * View model for a receipt popup that shows one order and lets the user void it, print it,
 * download it as a PDF or email it. MEF exports it as NonShared, so each import gets its own
 * instance built through the importing constructor from an order id and an event aggregator. Most
 * bindable values are stored by property name through GetPropertyValue and SetPropertyValue. A few
 * keep their own backing fields and raise RaisePropertyChanged themselves. Voiding starts in
 * VoidCommandHandler, which uses the order's PaymentType to choose between VoidTransaction and
 * VoidTransactionPAX. Server callbacks send their UI work back through the application Dispatcher.
 */
namespace POSApp.ViewModels
{
    using POSApp.Common;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Member;
    using POSApp.Data.DataModels.Sales;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using POSApp.Models;
    using POSApp.Events;
    using System;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using RestSharp;
    using Telerik.Windows.Controls;
    using System.Web.UI;
    using System.Windows;
    using System.Windows.Input;
    using System.Runtime.ConstrainedExecution;
    using static System.Runtime.CompilerServices.RuntimeHelpers;
    using Newtonsoft.Json;
    using System.Web.Script.Serialization;
    using POSApp.DialogWindows;
    using Microsoft.Win32;
    using POSApp.ApplicationModules.Logging;
    using System.Drawing.Printing;
    using Microsoft.Practices.Prism.Regions;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Net.NetworkInformation;
    using System.IO.Packaging;
    using ViewModelBase = POSApp.ViewModelBase;
    using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

    [Export(typeof(ReceiptPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    
    public partial class ReceiptPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Bound to ViewLoaded, which has an empty body, so the view's load event triggers no work.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand GetOrderDetailCommand { get; set; }
        public ICommand VoidCommand { get; set; }
        /// <summary>
        /// Plain auto-properties with no change notification. InitCommand sets them once from
        /// ApplicationData flags, so the view only sees values set before binding reads them.
        /// </summary>
        public Visibility Isshowvoid { get; set; }
        public Visibility Isshowprint { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand PrintCommand { get; set; }
        public ICommand CreatePdfCommand { get; set; }
        public ICommand ActionStatusCommand { get; set; }

        public ICommand EmailReceiptCommand { get; set; }

        public event EventHandler RequestClose;

        /// <summary>
        /// Filled by the MEF import and also assigned in the constructor. Each publish in the void
        /// flow checks it for null first.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The constructor sets this before it calls GetOrderDetails, so that call can read the id
        /// of the order being shown.
        /// </summary>
        public long OrderID
        {
            get { return this.GetPropertyValue<long>("OrderID"); }
            set { this.SetPropertyValue<long>(value, "OrderID"); }
        }

        public CustomerOrder SelectedOrder
        {
            get { return this.GetPropertyValue<CustomerOrder>("SelectedOrder"); }
            set { this.SetPropertyValue<CustomerOrder>(value, "SelectedOrder"); }
        }

        public bool IsBusy
        {
            get { return this.GetPropertyValue<bool>("IsBusy"); }
            set { this.SetPropertyValue<bool>(value, "IsBusy"); }
        }

        public string ErrorMessage
        {
            get { return this.GetPropertyValue<string>("ErrorMessage"); }
            set { this.SetPropertyValue<string>(value, "ErrorMessage"); }
        }

        public bool IsOpen
        {
            get { return this.GetPropertyValue<bool>("IsOpen"); }
            set { this.SetPropertyValue<bool>(value, "IsOpen"); }
        }

        public bool IsRefundOpen
        {
            get { return this.GetPropertyValue<bool>("IsRefundOpen"); }
            set { this.SetPropertyValue<bool>(value, "IsRefundOpen"); }
        }

        public string SaleNumber
        {
            get { return this.GetPropertyValue<string>("SaleNumber"); }
            set
            {
                this.SetPropertyValue<string>(value, "SaleNumber");
            }
        }

        public string SaleDate
        {
            get { return this.GetPropertyValue<string>("SaleDate"); }
            set { this.SetPropertyValue<string>(value, "SaleDate"); }
        }

        public string PaidAt
        {
            get { return this.GetPropertyValue<string>("PaidAt"); }
            set { this.SetPropertyValue<string>(value, "PaidAt"); }
        }

        /// <summary>
        /// Backing field for TextBlockVisibility. The setter raises RaisePropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        private Visibility textBlockVisibility;
        public Visibility TextBlockVisibility
        {
            get { return textBlockVisibility; }
            set { textBlockVisibility = value; RaisePropertyChanged("TextBlockVisibility"); }
        }

        public string Discription
        {
            get { return this.GetPropertyValue<string>("Discription"); }
            set { this.SetPropertyValue<string>(value, "Discription"); }
        }

        public string CardTitle
        {
            get { return this.GetPropertyValue<string>("CardTitle"); }
            set { this.SetPropertyValue<string>(value, "CardTitle"); }
        }

        public int TotalItems
        {
            get { return this.GetPropertyValue<int>("TotalItems"); }
            set { this.SetPropertyValue<int>(value, "TotalItems"); }
        }

        /// <summary>
        /// Backing field for PushChaseHistoryVoid. Like the other hand-written properties here, it
        /// notifies on every set rather than going through SetPropertyValue.
        /// </summary>
        private bool pushChaseHistoryVoid;
        public bool PushChaseHistoryVoid
        {
            get { return pushChaseHistoryVoid; }
            set { pushChaseHistoryVoid = value; RaisePropertyChanged("PushChaseHistoryVoid"); }
        }

        public decimal TotalAmount
        {
            get { return this.GetPropertyValue<decimal>("TotalAmount"); }
            set { this.SetPropertyValue<decimal>(value, "TotalAmount"); }
        }

        public decimal GrandTotal
        {
            get { return this.GetPropertyValue<decimal>("GrandTotal"); }
            set { this.SetPropertyValue<decimal>(value, "GrandTotal"); }
        }

        public decimal Paid
        {
            get { return this.GetPropertyValue<decimal>("Paid"); }
            set { this.SetPropertyValue<decimal>(value, "Paid"); }
        }

        public decimal TaxAmount
        {
            get { return this.GetPropertyValue<decimal>("TaxAmount"); }
            set { this.SetPropertyValue<decimal>(value, "TaxAmount"); }
        }

        public decimal ServiceCharge
        {
            get { return this.GetPropertyValue<decimal>("ServiceCharge"); }
            set { this.SetPropertyValue<decimal>(value, "ServiceCharge"); }
        }

        public Nullable<decimal> RefundTaxAmount
        {
            get { return this.GetPropertyValue<decimal>("RefundTaxAmount"); }
            set { this.SetPropertyValue<Nullable<decimal>>(value, "RefundTaxAmount"); }
        }

        /// <summary>
        /// RefundTypes keeps its text in its own field and notifies on each assignment.
        /// </summary>
        private string _refundTypes;
        public string RefundTypes
        {
            get { return _refundTypes; }
            set { _refundTypes = value; RaisePropertyChanged("RefundTypes"); }
        }

        public Nullable<decimal> GrandRefundTotal
        {
            get { return this.GetPropertyValue<decimal>("GrandRefundTotal"); }
            set { this.SetPropertyValue<Nullable<decimal>>(value, "GrandRefundTotal"); }
        }

        public List<OrderDetailMenuItem> MenuItems
        {
            get { return this.GetPropertyValue<List<OrderDetailMenuItem>>("MenuItems"); }
            set { this.SetPropertyValue<List<OrderDetailMenuItem>>(value, "MenuItems"); }
        }

        public OrderDetail OrderDetail
        {
            get { return this.GetPropertyValue<OrderDetail>("OrderDetail"); }
            set
            {
                this.SetPropertyValue<OrderDetail>(value, "OrderDetail");
            }
        }

        public CustomerOrder VoidOrderDetail
        {
            get { return this.GetPropertyValue<CustomerOrder>("VoidOrderDetail"); }
            set { this.SetPropertyValue<CustomerOrder>(value, "VoidOrderDetail"); }
        }

        public Nullable<int> _TotalOrderRefundLineItem
        {
            get { return this.GetPropertyValue<Nullable<int>>("_TotalOrderRefundLineItem"); }
            set { this.SetPropertyValue<Nullable<int>>(value, "_TotalOrderRefundLineItem"); }
        }

        public Nullable<decimal> _TotalAmountOrderRefundLineItem
        {
            get { return this.GetPropertyValue<Nullable<decimal>>("_TotalAmountOrderRefundLineItem"); }
            set { this.SetPropertyValue<Nullable<decimal>>(value, "_TotalAmountOrderRefundLineItem"); }
        }

        public List<OrderTips> OrderTips
        {
            get { return this.GetPropertyValue<List<OrderTips>>("OrderTips"); }
            set { this.SetPropertyValue<List<OrderTips>>(value, "OrderTips"); }
        }

        public List<OrderRefundItem> OrderRefunds
        {
            get { return this.GetPropertyValue<List<OrderRefundItem>>("OrderRefunds"); }
            set { this.SetPropertyValue<List<OrderRefundItem>>(value, "OrderRefunds"); }
        }

        public ObservableCollection<OrderRefundLineItem> OrderRefundLineItems
        {
            get { return this.GetPropertyValue<ObservableCollection<OrderRefundLineItem>>("OrderRefundLineItems"); }
            set { this.SetPropertyValue<ObservableCollection<OrderRefundLineItem>>(value, "OrderRefundLineItems"); }
        }

        public List<TeeBooking> TeeBookings
        {
            get { return this.GetPropertyValue<List<TeeBooking>>("TeeBookings"); }
            set { this.SetPropertyValue<List<TeeBooking>>(value, "TeeBookings"); }
        }

        public List<TeeBookingDeposit> TeeBookingDeposits
        {
            get { return this.GetPropertyValue<List<TeeBookingDeposit>>("TeeBookingDeposits"); }
            set { this.SetPropertyValue<List<TeeBookingDeposit>>(value, "TeeBookingDeposits"); }
        }

        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins
        {
            get { return this.GetPropertyValue<List<TeeGroupBookingCheckin>>("TeeGroupBookingCheckins"); }
            set { this.SetPropertyValue<List<TeeGroupBookingCheckin>>(value, "TeeGroupBookingCheckins"); }
        }

        public List<OrderLineItem> OrderLineItemsList
        {
            get { return this.GetPropertyValue<List<OrderLineItem>>("OrderLineItemsList"); }
            set { this.SetPropertyValue<List<OrderLineItem>>(value, "OrderLineItemsList"); }
        }

        public List<PaymentMethods2> PaymentMethods
        {
            get { return this.GetPropertyValue<List<PaymentMethods2>>("PaymentMethods"); }
            set { this.SetPropertyValue<List<PaymentMethods2>>(value, "PaymentMethods"); }
        }

        public ObservableCollection<CustomerOrder> OrderList
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerOrder>>("OrderList"); }
            set { this.SetPropertyValue<ObservableCollection<CustomerOrder>>(value, "OrderList"); }
        }

        public Visibility IsPaymentTypeCheck
        {
            get { return this.GetPropertyValue<Visibility>("IsPaymentTypeCheck"); }
            set { this.SetPropertyValue<Visibility>(value, "IsPaymentTypeCheck"); }
        }

        public string Employee
        {
            get { return this.GetPropertyValue<string>("Employee"); }
            set { this.SetPropertyValue<string>(value, "Employee"); }
        }

        /// <summary>
        /// Notes are shown only when ShowNotes is Visible, which the constructor takes from the
        /// ShowNotesOnReceipts setting.
        /// </summary>
        private string notes;
        public string Notes
        {
            get { return notes; }
            set { notes = value; RaisePropertyChanged("Notes"); }
        }

        private string promoCodeV2;
        public string PromoCodeV2
        {
            get { return promoCodeV2; }
            set { promoCodeV2 = value; RaisePropertyChanged("PromoCodeV2"); }
        }

        public decimal DiscountAmount
        {
            get { return this.GetPropertyValue<decimal>("DiscountAmount"); }
            set { this.SetPropertyValue<decimal>(value, "DiscountAmount"); }
        }

        /// <summary>
        /// Filled once in the constructor. Because of the null-conditional access, a missing
        /// Settings object gives Convert.ToBoolean a null, and that yields false.
        /// </summary>
        private bool _ShowDiscountsOnReceiptSetting;
        public bool ShowDiscountsOnReceiptSetting
        {
            get { return _ShowDiscountsOnReceiptSetting; }
            set { _ShowDiscountsOnReceiptSetting = value; RaisePropertyChanged("ShowDiscountsOnReceiptSetting"); }
        }

        public Visibility ShowNotes
        {
            get { return showNotes; }
            set { showNotes = value; RaisePropertyChanged("ShowNotes"); }
        }

        /// <summary>
        /// Backing field for ShowNotes. It is declared after the property but used the same way.
        /// </summary>
        private Visibility showNotes;
        /// <summary>
        /// When this is non-null, a successful void also publishes ViewModelCommunicationEvent with
        /// an empty string payload.
        /// </summary>
        ReserveTeeViewModel reserveTeeViewModel;

        /// <summary>
        /// Chooses which static order list OrdersForCurrentMode returns: the search results when
        /// true, the recent orders otherwise.
        /// </summary>
        private bool isSearchMode;
        MembershipLedger membershipLedger;
        /// <summary>
        /// The steps run in a fixed order: read the discount setting, store OrderID, build the
        /// commands, call GetOrderDetails, then assign EventAggregator. Code reached synchronously
        /// from GetOrderDetails therefore runs before this constructor stores the aggregator. Last,
        /// it sets note visibility and loads the club record.
        /// </summary>
        [ImportingConstructor]
        public ReceiptPopupViewModel(long orderID, IEventAggregator eventAggregator)
        {
            ShowDiscountsOnReceiptSetting = Convert.ToBoolean(ApplicationData.Instance.Settings?.ShowDiscountsOnReceipt);
            this.OrderID = orderID;
            this.InitCommand();
            this.GetOrderDetails();
            this.EventAggregator = eventAggregator;
            // Maps the ShowNotesOnReceipts setting to a visibility: true gives Visible, and
            // anything else, including false, gives Collapsed.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.ShowNotesOnReceipts)==true) { ShowNotes = Visibility.Visible; }
            else { ShowNotes = Visibility.Collapsed; }

            // Loaded once per popup and kept in clubData for the receipt to bind to.
            clubData = DataAccess.GetClub();

        }
        public Data.DataModels.Club clubData { get; set; }
        /// <summary>
        /// Creates every command handler and copies the void and reprint visibility flags from
        /// ApplicationData. It must run before the view binds, or the command properties would
        /// still be null.
        /// </summary>
        private void InitCommand()
        {
            Isshowvoid = ApplicationData.Instance.ShowVoid;
            Isshowprint = ApplicationData.Instance.ShowReprint;
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.CloseCommand = new DelegateCommand(CloseReceiptWindow);
            this.PrintCommand = new DelegateCommand(PrintCommandHandler);
            this.CreatePdfCommand = new DelegateCommand(DownloadInvoice);
            // This is the only command that takes a parameter. The view supplies the OrderDetail
            // to void as CommandParameter, and VoidCommandHandler receives it.
            this.VoidCommand = new DelegateCommand<OrderDetail>(VoidCommandHandler);
            this.EmailReceiptCommand = new DelegateCommand(OnEmailReceipt);
        }

        /// <summary>
        /// Left empty. The command exists only so the view has something to bind its load event to.
        /// </summary>
        private void ViewLoaded()
        {

        }
        
        /// <summary>
        /// Returns the shared static orderList of either SearchCustomerOrdersDetail or
        /// RecentOrdersDetail, depending on isSearchMode.
        /// </summary>
        private List<CustomerOrder> OrdersForCurrentMode() => isSearchMode ? SearchCustomerOrdersDetail.orderList : RecentOrdersDetail.orderList;

        

        /// <summary>
        /// Entry point of the void flow. A null order, or one whose Status is already "V", is
        /// ignored. Otherwise the PaymentType decides the route: "14" goes straight to
        /// VoidTransactionPAX; "M" in either case, null or empty first asks the server how the
        /// order was paid; any other value goes to VoidTransaction.
        /// </summary>
        private void VoidCommandHandler(OrderDetail orderDetail)
        {
            if (orderDetail != null && orderDetail.Status != "V")
            {
                ApplicationLogger.Info($"Attempt VoidCommandHandler");
                // PaymentType is lower-cased before each comparison, so "M" and "m" both match,
                // and a null or empty PaymentType also enters this branch.
                if (orderDetail?.PaymentType?.ToLower() == "14" || (orderDetail?.PaymentType?.ToLower() == "M".ToLower() || (orderDetail?.PaymentType == null || orderDetail?.PaymentType?.ToLower() == "")))
                {
                    ApplicationLogger.Info($"POSLink Attempt VoidCommandHandler");
                    // Type "14" skips the server lookup and goes directly to the PAX void. The
                    // return keeps the code from also sending the lookup request below.
                    if (orderDetail?.PaymentType?.ToLower() == "14")
                    {
                        VoidTransactionPAX(orderDetail);
                        return;
                    }

                    // The lookup request carries an empty note. The real void note is collected
                    // later by the dialog in whichever void method the response selects.
                    var data = new
                    {
                        orderID = orderDetail.ID.ToString(),
                        note = ""
                    };

                    // Set before the request goes out. The callback clears it on every path it
                    // takes.
                    IsBusy = true;
                    ApplicationLogger.Info($"POSLink Attempt POSDataAccess.VoidOrderPOSPaymentMethod");
                    // The callback sets IsBusy directly, not through the Dispatcher. UI-facing
                    // work inside it is queued with BeginInvoke.
                    POSDataAccess.VoidOrderPOSPaymentMethod(data, (xx) =>
                    {
                        IsBusy = false;
                        // A 401 response logs the user out instead of showing an error.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            ResponsePax responseObject = null;

                            try
                            {
                                // If the body cannot be parsed, the exception text is shown and
                                // responseObject stays null. The code then falls through to
                                // HandleUnprocessableResponseErrorMessage.
                                responseObject = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }

                            if (responseObject != null)
                            {
                                if (responseObject.Status == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // PaymentRefund is turned back into a JSON string with
                                        // Convert.ToString and parsed as a list of
                                        // RefundTransaction. Only entries whose PaymentType is
                                        // exactly "poslinkpayments" are counted, and the match is
                                        // case-sensitive. For example, a list of one cash entry
                                        // and one "poslinkpayments" entry gives a count of 1, so
                                        // the order takes the PAX route.
                                        List<RefundTransaction> paymentRefund = JsonConvert.DeserializeObject<List<RefundTransaction>>(Convert.ToString(responseObject.PaymentRefund));
                                        int lstPaidType = paymentRefund.Where(a => a.PaymentType == "poslinkpayments").Count();

                                        // Any POSLink payment in the refund list sends the order
                                        // through the terminal void. With none, the plain server
                                        // void is used.
                                        if (lstPaidType > 0)
                                        {
                                            VoidTransactionPAX(orderDetail);
                                        }
                                        else
                                        {
                                            VoidTransaction(orderDetail.ID.ToString());
                                        }
                                    }));
                                }
                                else
                                {
                                    // A Status other than 1 shows the server's Message text on the
                                    // UI thread, and nothing is voided.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBox.Show(responseObject.Message);
                                    }));
                                }
                            }
                            else
                            {
                                HandleUnprocessableResponseErrorMessage();
                            }
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage();
                        }
                        // Second reset of IsBusy, so the flag is cleared after whichever branch
                        // ran.
                        IsBusy = false;
                    });
                }
                else
                {
                    // This branch reads the ID from the OrderDetail property, not from the
                    // orderDetail argument. Any exception is wrapped with that ID in its message
                    // and rethrown.
                    try
                    {
                        VoidTransaction(OrderDetail.ID.ToString());
                    }
                    catch(Exception ex)
                    {
                        throw new Exception($"Error occurred voiding order {OrderDetail.ID}", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the modal void-note dialog first. Only a Yes result sends VoidAnOrder with the
        /// typed note, and any other result returns without a request. On success it updates local
        /// state, closes the popup and notifies other views through the event aggregator.
        /// </summary>
        private void VoidTransaction(string orderID)
        {
            VoideNoteWindow _VoideNoteWindow = new VoideNoteWindow();
            _VoideNoteWindow.ShowDialog();
            var voideNote = _VoideNoteWindow.viewModel.VoideNoteText;
            if (_VoideNoteWindow.viewModel.VodeNoteBoxResult == MessageBoxResult.Yes)
            {
                try
                {
                    var data = new
                    {
                        orderID = orderID,
                        note = voideNote
                    };
                    // The request body, including the user's note, is written to the application
                    // log as JSON.
                    ApplicationLogger.Info($"Initiated void transaction request body: ");
                    ApplicationLogger.Info(JsonConvert.SerializeObject(data));
                    POSDataAccess.VoidAnOrder(data,
                        (xx) =>
                        {
                            // IsBusy is cleared on the UI thread before the status code is
                            // checked, so it is cleared for every response.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                            }));

                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                this.LogoutonUnAuthorizedAccess();
                            }
                            else if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                VoidOrderResponseBody responseObject = null;

                                try
                                {
                                    // A parse failure is shown and logged, and the null
                                    // responseObject then leads to
                                    // HandleUnprocessableResponseErrorMessage.
                                    responseObject = JsonConvert.DeserializeObject<VoidOrderResponseBody>(xx.Content);
                                    ApplicationLogger.Info($"Voided transaction response body : ");
                                    ApplicationLogger.Info(JsonConvert.SerializeObject(responseObject));
                                }
                                catch (Exception ex)
                                {

                                    MessageBox.Show(ex.Message);
                                    ApplicationLogger.Error(ex.Message);
                                }

                                if (responseObject != null)
                                {
                                    if (responseObject.Status == 1)
                                    {
                                        // On Status 1, these steps run on the UI thread in order.
                                        // The returned Record is stored, ReplaceOrderLocally swaps
                                        // it into the local order data, the popup closes and a
                                        // short alert is shown. VoidUpdatedOrderEvent then carries
                                        // the voided order to its subscribers.
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            
                                            this.VoidOrderDetail = responseObject.Record;


                                            this.ReplaceOrderLocally(responseObject.Record);

                                            this.CloseReceiptWindow();
                                            AlertManager.ShowAlert("Order void successfully", null, 2000);

                                            if (this.EventAggregator != null)
                                            {
                                                this.EventAggregator.GetEvent<VoidUpdatedOrderEvent>().Publish(VoidOrderDetail);
                                            }

                                            // The extra ViewModelCommunicationEvent is sent only
                                            // when reserveTeeViewModel is set and an aggregator is
                                            // available.
                                            if (reserveTeeViewModel != null)
                                            {
                                                if (this.EventAggregator != null)
                                                {
                                                    this.EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                                }
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        // When the server rejects the void, its Message text is
                                        // shown in a RadWindow alert and the popup stays open.
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            RadWindow.Alert(responseObject.Message);
                                        }));
                                    }
                                }
                                else
                                {
                                    // A 200 response whose body could not be read is reported the
                                    // same way as an unexpected status code.
                                    this.HandleUnprocessableResponseErrorMessage();
                                }
                            }
                            else
                            {
                                this.HandleUnprocessableResponseErrorMessage();
                            }
                        });
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        /// <summary>
        /// Void route for terminal (PAX) payments. After the same note dialog and a Yes result,
        /// VoidOrderPAXValidation_ is called with the note. If the server accepts, the refund list
        /// is sent to the terminal through VoidTransactionPAXPaymentMethod. The order is saved as
        /// voided only when the terminal reports no failures.
        /// </summary>
        private void VoidTransactionPAX(OrderDetail order)
        {
            VoideNoteWindow popupView = new VoideNoteWindow();
            popupView.ShowDialog();
            var voideNote = popupView.viewModel.VoideNoteText;
            if (popupView.viewModel.VodeNoteBoxResult == MessageBoxResult.Yes)
            {
                try
                {
                    var voidRequest = new
                    {
                        orderID = order.ID.ToString(),
                        note = voideNote
                    };
                    ApplicationLogger.Info($"POSLink Attempt VoidOrderPAXValidation");
                    POSDataAccess.VoidOrderPAXValidation_(voidRequest, (xx) =>
                    {
                        // IsBusy is cleared on the UI thread for every response before the status
                        // is examined.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                        }));

                        // A 401 response logs the user out. A status other than 401 or 200 has no
                        // branch here, so it shows nothing.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            ResponsePax responseObject = null;

                            try
                            {
                                // If the body cannot be parsed, the exception text is shown and
                                // the null result is handled below as an unprocessable response.
                                responseObject = JsonConvert.DeserializeObject<ResponsePax>(xx.Content);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }

                            if (responseObject != null)
                            {
                                if (responseObject.Status == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // The refund entries are parsed the same way as in
                                        // VoidCommandHandler, by converting PaymentRefund to a
                                        // string and reading it as a list of RefundTransaction.
                                        List<RefundTransaction> paymentRefund = JsonConvert.DeserializeObject<List<RefundTransaction>>(Convert.ToString(responseObject.PaymentRefund));
                                            // The returned MessageList supplies failureCount and
                                            // MessageListArray, and these decide whether the void
                                            // is saved.
                                            MessageList lstMessageList = VoidTransactionPAXPaymentMethod(paymentRefund);
                                            // Only a failureCount of zero goes on to save. A
                                            // single failed refund stops the whole void.
                                            if (lstMessageList.failureCount == 0)
                                            {
                                                // Passes the OrderDetail property, not the order
                                                // argument, together with the note dialog instance,
                                                // to VoidTransactionSavePAX.
                                                VoidTransactionSavePAX(OrderDetail, popupView);
                                            }
                                            else
                                            {
                                                // On failure the popup closes first, and then one
                                                // dialog lists every message. For example, two
                                                // failures give "Order cannot be voided !" followed
                                                // by each message on its own line.
                                                this.CloseReceiptWindow();
                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                {
                                                    MessageBox.Show("Order cannot be voided !" + Environment.NewLine + string.Join(Environment.NewLine, lstMessageList.MessageListArray));
                                                }));
                                            }
                                    }));
                                }
                                else
                                {
                                    // When validation returns a Status other than 1, the message
                                    // is shown as an alert and logged, and the popup is closed.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        RadWindow.Alert(responseObject.Message);
                                        
                                    }));
                                    ApplicationLogger.Error(responseObject.Message);
                                    this.CloseReceiptWindow();
                                }
                            }
                            else
                            {
                                // A 200 response whose body could not be read ends in the generic
                                // unprocessable-response message.
                                HandleUnprocessableResponseErrorMessage();
                            }
                        }
                    });
                }
                catch(Exception ex)
                {
                    // Exceptions raised within the try block are logged with full details and also
                    // shown to the user.
                    ApplicationLogger.Error(ex);
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// MEF calls this once the imports, such as EventAggregator, have been set. It does no work
        /// here, because the constructor already sets up the commands and data.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
