using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Register;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Input;
using Customer = POSApp.Data.DataModels.Customer;
using POSApp.Extensions;
using POSApp.PrintReceipt;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The state of the register's order panel: the lines of the selected order by kind, the
    /// discount, the totals, the open payment windows, and the commands of the panel's buttons.
    /// </summary>
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region Order lines

        public ObservableCollection<OrderDetails> MenuCollection { get; set; } = new ObservableCollection<OrderDetails>();

        public ObservableCollection<TeeBooking> TeeBookings { get; set; } = new ObservableCollection<TeeBooking>();

        public ObservableCollection<TeeGroupBookingCheckin> TeeGroupBookingCheckins { get; set; } = new ObservableCollection<TeeGroupBookingCheckin>();

        public ObservableCollection<MembershipPayment> MembershipIds { get; set; } = new ObservableCollection<MembershipPayment>();

        public ObservableCollection<PunchCard> PunchCards { get; set; } = new ObservableCollection<PunchCard>();

        /// <summary>
        /// The credit and gift vouchers sold on the selected order (its CreditVouchers).
        /// </summary>
        public ObservableCollection<Voucher> Vouchers { get; set; } = new ObservableCollection<Voucher>();

        /// <summary>
        /// The order request being placed.
        /// </summary>
        public CreateOrderRequestBody Order { get; set; }

        public List<string> MembershipsIds { get; set; }

        public int ItemQuantityAlreadyPresentBeforeTextChange { get; set; }

        public List<CompleteTransaction> CompleteTransactionList { get; set; }

        public DiscountPercentage discountPercentageOrder = new DiscountPercentage();

        /// <summary>
        /// Running values of one pricing pass over the lines: the loyalty points, the booking
        /// totals and whether an item cannot earn loyalty or the lines need redrawing.
        /// </summary>
        public long? _loyaltyTotal;
        public bool anyInvalidItemforLoyalty;
        public bool shouldRefreshItems;
        public double defaultTeeBookingPrice;
        public decimal groupBookingCheckinsTotal;
        public decimal? defaultTeeGroupBookingPrice;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(OrderViewModel));

        #endregion

        #region Discount and exemptions

        public Discount SelectedDiscount
        {
            get { return GetPropertyValue<Discount>(); }
            set
            {
                if (SetPropertyValue(value))
                {
                    DiscountTypeSelection(null);
                }
            }
        }

        public string DiscountType
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public decimal Discount
        {
            get { return GetPropertyValue<decimal>(); }
            set
            {
                if (SetPropertyValue(value))
                {
                    DiscountChanged();
                }
            }
        }

        public decimal CalculatedDiscount
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<Discount> DiscountList
        {
            get { return GetPropertyValue<ObservableCollection<Discount>>(); }
            set { SetPropertyValue(value); }
        }

        public List<string> ItemDiscountPercentList { get; set; }

        public string SelectedDiscoutToBeApplied { get; set; }

        public bool IsApplyDiscountFromDropDown { get; set; }

        public bool IsDiscountTextBoxEnabled
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// "None", "Partial" or "All".
        /// </summary>
        public string TaxExempt
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); if (POSOrder != null) POSOrder.TaxExempt = value; }
        }

        public string ServiceChargeExempt
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); if (POSOrder != null) POSOrder.ServiceChargeExempt = value; }
        }

        public bool? DiscountabilitySettingVisibility { get; set; }

        public bool? TaxExemptVisibility { get; set; }

        #endregion

        #region Totals

        public decimal? CalculateSubTotal
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? CalculateTax
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? CalculateSCharge
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? CalculateShippingTotal
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? CalculateTotal
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? CalculateTotalWithoutServiceCharge { get; set; }

        public decimal? CalculateTotalPaymentReceived { get; set; }

        public decimal? CalculateTotalDueAmount { get; set; }

        public decimal? CalculateRemainingDue { get; set; }

        public decimal TotalNetAmount { get; set; }

        public decimal DefaultTotalAmount { get; set; }

        public bool? ReloadRegisterApplied { get; set; }

        #endregion

        #region Payment state

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool DividePayVisible { get; set; }

        public bool IsTipReceipt { get; set; }

        public bool Open { get; set; }

        public bool IsshouldPrintReceipt { get; set; }

        public bool IsshouldPrintMarchantReceipt { get; set; }

        public bool IsshouldPrintCustomerReceipt { get; set; }

        public bool IsSplitPayment { get; set; }

        public bool IsCreditPaymentReceived { get; set; }

        public bool IsAutoConversion { get; set; }

        public bool Is1pxWindowOpen { get; set; }

        public int? InvoiceId { get; set; }

        public string MemberShipID { get; set; }

        public string MemberShipAmount { get; set; }

        public long? LocationId { get; set; }

        public string VoucherNumber { get; set; }

        public decimal? RemainingVoucherBalance { get; set; }

        public CreditVoucher VoucherSelectedByUser { get; set; }

        public PaymentModeWindow paymentModeWindow;

        public SplitPaymentModeWindow splitPaymentModeWindow;

        public CreditVoucherModeWindow voucherModeWindow;

        public CustomerWalletModeWindow customerWalletModeWindow;

        public DivideAndPayWindow divideAndPayWindow;

        public MembershipFlagAlertPopup objMembershipFlagAlertPopup;

        public CustomerFlagAlertPopup objCustomerFlagAlertPopup;

        public ReopenOrdersPopupView2 reopenOrdersPopupView2;

        public SplitPaymentModeWindowViewModel SplitPaymentModeWindowViewModel { get; set; }

        /// <summary>
        /// The screens a quick payment was started from, kept to hand the result back to them.
        /// </summary>
        public ReserveTeeViewModel reserveTeeViewModel;

        public StarterViewModel starterViewModel;

        public CRM.AddCustomerPopupViewModel addCustomerPopupViewModel;

        public CourseUser SelectedUser { get; set; }

        public long? OrderMasterId { get; set; }

        public bool isFreeItem;

        public bool isQuickCashPaymentButtonSelected;

        /// <summary>
        /// The range-dispenser items of the order still waiting for a pin, and the index of the
        /// next one.
        /// </summary>
        public List<OrderDetails> ErangeMenuCollection { get; set; } = new List<OrderDetails>();

        public int ERangePinCount { get; set; }

        /// <summary>
        /// The memberships of the flag alert as first shown, and whether the order's customer is a
        /// guest rather than the reserved member.
        /// </summary>
        public List<Membership> membershipsCopy;

        public bool isSelectedGuest;

        public GolfLeagueCheckinPopupViewModel golfLeagueCheckinPopupViewModel;

        public ActivityLeagueCheckinPopupViewModel activityLeagueCheckinPopupViewModel;

        public EventManager.GolfLeagueCheckinOptionViewModel golfLeagueCheckinOptionViewModel;

        #endregion

        #region Commands of the order panel

        private ICommand payCommand;
        public ICommand PayCommand => payCommand ?? (payCommand = new DelegateCommand(() => LaunchPaymentMethodOptionsWindow(false)));

        private ICommand splitPayCommand;
        public ICommand SplitPayCommand => splitPayCommand ?? (splitPayCommand = new DelegateCommand(() => SplitPay("RegisterButton")));

        private ICommand dividePayCommand;
        public ICommand DividePayCommand => dividePayCommand ?? (dividePayCommand = new DelegateCommand(OpenDivideAndPay));

        private ICommand saveCommand;
        public ICommand SaveCommand => saveCommand ?? (saveCommand = new DelegateCommand(SaveOrderIntention));

        private ICommand sendCommand;
        public ICommand SendCommand => sendCommand ?? (sendCommand = new DelegateCommand(() => SendTabToKichen(POSOrder)));

        private ICommand openRegisterCommand;
        public ICommand OpenRegisterCommand => openRegisterCommand ?? (openRegisterCommand = new DelegateCommand(OpenRegisterReceipt));

        private ICommand taxExemptCommand;
        public ICommand TaxExemptCommand => taxExemptCommand ?? (taxExemptCommand = new DelegateCommand(ToggleOrderLevelTaxExemptionAction));

        private ICommand serviceChargeExemptCommand;
        public ICommand ServiceChargeExemptCommand => serviceChargeExemptCommand ?? (serviceChargeExemptCommand = new DelegateCommand(UpdateServiceChargePrice));

        private ICommand cancelCommand;
        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new DelegateCommand<object>(PromptPinCheckForCancel));

        #endregion

        /// <summary>
        /// Shows the register's selected order: the selected seat of the table when there is one,
        /// else the selected tab.
        /// </summary>
        public void RefreshSelectedOrder()
        {
            var data = ApplicationData.Instance;
            POSOrder selectedOrder = null;
            if (data.SelectedSeatIndex >= 0 && data.SelectedSeatIndex < data.SeatOrders.Count)
            {
                selectedOrder = data.SeatOrders[data.SelectedSeatIndex];
            }
            else if (data.SelectedPOSOrderIndex >= 0 && data.SelectedPOSOrderIndex < data.POSOrders.Count)
            {
                selectedOrder = data.POSOrders[data.SelectedPOSOrderIndex];
            }
            LoadOrder(selectedOrder);
        }

        /// <summary>
        /// Fills the panel's line lists, exemptions and discount from the order and recomputes
        /// the totals. The lists are refilled rather than replaced, so bindings keep them.
        /// </summary>
        private void LoadOrder(POSOrder order)
        {
            POSOrder = order;
            MenuCollection.Clear();
            TeeBookings.Clear();
            TeeGroupBookingCheckins.Clear();
            MembershipIds.Clear();
            PunchCards.Clear();
            Vouchers.Clear();
            if (order != null)
            {
                order.Items?.ForEach(MenuCollection.Add);
                order.TeeBookings?.ForEach(TeeBookings.Add);
                order.TeeGroupBookingCheckins?.ForEach(TeeGroupBookingCheckins.Add);
                order.MembershipIds?.ForEach(MembershipIds.Add);
                order.PunchCards?.ForEach(PunchCards.Add);
                order.CreditVouchers?.ForEach(Vouchers.Add);
                TaxExempt = order.TaxExempt;
                ServiceChargeExempt = order.ServiceChargeExempt;
                SetPropertyValue(order.SelectedDiscount, nameof(SelectedDiscount));
                SetPropertyValue(order.Discount, nameof(Discount));
                DiscountType = order.DiscountType;
            }
            UpdateTotal();
        }

        /// <summary>
        /// Builds a new order for the customer, with its employees, tab name and table, and saves
        /// it so it has an ID. The order is not put on the register; the caller adds it.
        /// isQuickTab marks an order opened by tapping an item with no tab open; it is built the
        /// same way.
        /// </summary>
        public async Task<GenericReturnResult> CreateNewOrderWithoutAdding2(Customer customer, ObservableCollection<OrderCourseUser> orderCourseUsers = null, string tabName = null, string tableNumber = null, bool isQuickTab = false)
        {
            var result = new GenericReturnResult();
            var order = await CreateNewOrderWithoutAdding(customer, orderCourseUsers, tabName, tableNumber);
            try
            {
                var response = await order.SaveForIdAsync(order.CreateOrderRequestForInitialSave());
                result.Status = response != null && response.Status == 1;
                if (!result.Status)
                {
                    result.Errors.Add(new ErrorWithException { ErrorMessage = response?.Message ?? "The order could not be saved." });
                }
            }
            catch (Exception ex)
            {
                result.Errors.Add(new ErrorWithException { ErrorMessage = ex.Message, Exception = ex });
            }
            result.ReturnObject = order;
            return result;
        }

        /// <summary>
        /// Builds a new order for the customer, with its employees, tab name and table, without
        /// saving it; a reopened order takes its ID from the fetched order.
        /// </summary>
        public Task<POSOrder> CreateNewOrderWithoutAdding(Customer customer, ObservableCollection<OrderCourseUser> orderCourseUsers, string tabName, string tableNumber)
        {
            var order = POSViewModel.CreateNewOrder(customer);
            order.CourseID = ApplicationData.Instance.SelectedCourse.ID;
            order.OrderCourseUsers = orderCourseUsers != null ? new List<OrderCourseUser>(orderCourseUsers) : new List<OrderCourseUser>();
            order.TabName = tabName;
            order.TableNumber = tableNumber;
            return Task.FromResult(order);
        }

        /// <summary>
        /// Asks how the selected order is paid and carries out that payment. With
        /// openPaymentScreen the register is shown first.
        /// </summary>
        public void LaunchPaymentMethodOptionsWindow(bool openPaymentScreen)
        {
            if (openPaymentScreen)
            {
                EventAggregator?.GetEvent<POSApp.Events.TopMenuSelectEvent>().Publish(TopMenuTab.POS);
            }
            var window = new PaymentModeWindow2 { Owner = System.Windows.Application.Current.MainWindow };
            window.ShowDialog();
            if (window.Result != PaymentDialogResult.Cancel)
            {
                // Cash is chosen before the totals are taken, so the register's cash rounding applies.
                POSOrder.PaymentType = window.Result == PaymentDialogResult.Cash ? POSApp.Common.CommonConstants.PaymentMethod.CashPayment : null;
                UpdateTotal();
                Order = CreateOrder();
                paymentModeWindow = window;
                IsshouldPrintReceipt = window.ShouldPrintReciept;
                IsshouldPrintMarchantReceipt = window.ShouldPrintMerchantReceipt;
                IsshouldPrintCustomerReceipt = window.ShouldPrintCustomerReceipt;
                SelectPaymentMethodWindow(null, window, AlreadyAppliedPayments, ApplicationData.Instance.SelectedPOSOrderIndex);
            }
            else
            {
                // Cancel releases the quick pays and check-ins waiting for the order.
                PaymentModeWindow_Cancelled(window, null);
            }
        }

        /// <summary>
        /// One payment of the given type (cash, custom, credit_voucher, membership_id, …) for
        /// what is still due on the order, made at this terminal by the current user.
        /// </summary>
        public PaymentMethods2 CreatePaymentMethodForOrder3(string type)
        {
            return new PaymentMethods2
            {
                OrderId = POSOrder?.ID ?? 0,
                Type = type,
                CreatedDate = DateTime.UtcNow,
                ModifyDate = DateTime.UtcNow,
                Amount = PendingAmount,
                TerminalID = ApplicationData.Instance.TerminalId,
                CreatedBy = ApplicationData.Instance.CurrentUser.Id,
                ModifyBy = ApplicationData.Instance.CurrentUser.Id
            };
        }

        public List<PaymentMethods2> CreatePaymentMethodOrder(string type)
        {
            return new List<PaymentMethods2> { CreatePaymentMethodForOrder3(type) };
        }

        public void MoveToExistingOrder(POSOrder targetOrder, Voucher voucher) => MoveLineToExistingOrder(targetOrder, voucher, o => o.CreditVouchers);

        public void MoveToExistingOrder(POSOrder targetOrder, MembershipPayment membershipPayment) => MoveLineToExistingOrder(targetOrder, membershipPayment, o => o.MembershipIds);

        public void MoveToExistingOrder(POSOrder targetOrder, Tip tip) => MoveLineToExistingOrder(targetOrder, tip, o => o.Tips);

        public void MoveToExistingOrder(POSOrder targetOrder, OrderLineItem orderLineItem) => MoveLineToExistingOrder(targetOrder, orderLineItem, o => o.OrderLineItems);

        public void MoveToExistingOrder(POSOrder targetOrder, TeeBooking teeBooking) => MoveLineToExistingOrder(targetOrder, teeBooking, o => o.TeeBookings);

        public void MoveToExistingOrder(POSOrder targetOrder, TeeGroupBookingCheckin teeGroupBookingCheckin) => MoveLineToExistingOrder(targetOrder, teeGroupBookingCheckin, o => o.TeeGroupBookingCheckins);

        public void MoveToExistingOrder(POSOrder targetOrder, VoucherDeposit voucherDeposit) => MoveLineToExistingOrder(targetOrder, voucherDeposit, o => o.VoucherDeposits);

        /// <summary>
        /// Moves one line of the selected order to another open order, the same way
        /// MoveToExistingOrder moves a menu item: the target becomes the selected order and is
        /// saved.
        /// </summary>
        private async void MoveLineToExistingOrder<T>(POSOrder targetOrder, T line, Func<POSOrder, IList<T>> lines)
        {
            if (targetOrder == null || POSOrder == targetOrder)
            {
                return;
            }
            lines(POSOrder)?.Remove(line);
            lines(targetOrder).Add(line);
            POSOrder = targetOrder;
            POSOrder.IsChecked = true;
            UpdateTotal();
            StartTransactionProcessing2();
            await targetOrder.SaveAndRefreshNG2Async(ApplicationData.Instance.SelectedCourse, Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS));
            RefreshSelectedOrder();
            TransactionProcessingFinished2();
        }

        /// <summary>
        /// Right-click delete of a tab: asks for the PIN, then removes the order.
        /// </summary>
        public void DeleteOrderOnRightClick(POSOrder order)
        {
            PromptPinCheckForRemoveOrder(order, false);
        }

        /// <summary>
        /// Right-click delete of a seat of the table: after a PIN the seat order is saved as it is
        /// and taken off the register, and the table is shown.
        /// </summary>
        public void DeleteIntendedOrderSeatOnRightClick(POSOrder orderSeat)
        {
            if (orderSeat == null)
            {
                return;
            }
            ApplicationData.Instance.SelectedSeatIndex = -1;
            PromptPinCheckForRemoveOrder(orderSeat, false);
        }

        /// <summary>
        /// Lets the user pick the customer sitting at a seat of the table.
        /// </summary>
        public void AddCustomerInIntendedOrderSeat(POSOrder orderSeat)
        {
            if (orderSeat == null)
            {
                return;
            }
            var selectCustomer = new AddSelectCustomerPopupView(orderSeat.Customer, orderSeat, EventAggregator) { Owner = System.Windows.Application.Current.MainWindow };
            selectCustomer.ShowDialog();
            if (!selectCustomer.crossClickedToClose)
            {
                orderSeat.Customer = selectCustomer.Customer;
                RefreshSelectedOrder();
            }
        }

        /// <summary>
        /// Renames a seat of the table, keeping its customer.
        /// </summary>
        public void RenameIntendedOrderSeat(POSOrder orderSeat)
        {
            if (orderSeat == null)
            {
                return;
            }
            var rename = new RenameTabTable(orderSeat.Customer, orderSeat.TabName) { Owner = System.Windows.Application.Current.MainWindow };
            rename.ShowDialog();
            if (!rename.crossClickedToClose)
            {
                orderSeat.TabName = rename.TabName;
                RefreshSelectedOrder();
            }
        }

        /// <summary>
        /// Applies a customer discount rule (a percentage) to one line, the way a percentage
        /// discount is applied to any line.
        /// </summary>
        private void ApplyDiscountRuleToItem(decimal discountPercentage, OrderDetails item)
        {
            ApplyDiscountToTeeTimeInventory(item, discountPercentage);
        }

        /// <summary>
        /// The tax lines of an order line: one per tax of its tax group, on its selling price,
        /// each rounded on its own. A line already saved for the same tax keeps its Id.
        /// </summary>
        public ObservableCollection<OrderLineItemTax> LoadOrderLineItemTax(OrderDetails item, string source = null)
        {
            return BuildOrderLineItemTax(item?.TaxGroup, item?.SellingPrice ?? 0, item?.OrderLineItemTax);
        }

        /// <summary>
        /// The tax lines of a combo part, as LoadOrderLineItemTax; source names where the combo
        /// line comes from ("menu" for a menu item's combo) and does not change the taxes.
        /// </summary>
        public ObservableCollection<OrderLineItemTax> LoadComboOrderLineItemTax(ComboOrderDetail combo, string source = null)
        {
            return BuildOrderLineItemTax(combo?.TaxGroup, combo?.SellingPrice ?? 0, combo?.OrderLineItemTax);
        }

        private static ObservableCollection<OrderLineItemTax> BuildOrderLineItemTax(TaxGroup taxGroup, decimal price, IEnumerable<OrderLineItemTax> savedTaxes)
        {
            var orderLineItemTax = new ObservableCollection<OrderLineItemTax>();
            if (taxGroup?.Taxes == null)
            {
                return orderLineItemTax;
            }
            foreach (var tax in taxGroup.Taxes)
            {
                var savedTax = savedTaxes?.FirstOrDefault(x => x.TaxId == tax.Id && (x.EntityComponent == "Price" || x.EntityComponent == null));
                orderLineItemTax.Add(new OrderLineItemTax
                {
                    Id = savedTax?.Id ?? 0,
                    TaxGroupId = taxGroup.Id,
                    TaxId = tax.Id,
                    TaxPercentage = tax.Percentage,
                    TaxAmount = Math.Round(price * (tax.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero),
                    EntityComponent = "Price"
                });
            }
            return orderLineItemTax;
        }

        /// <summary>
        /// The service charge lines of an order line: one per rate of its service-charge group,
        /// on its selling price.
        /// </summary>
        public ObservableCollection<OrderLineItemServiceCharge> LoadOrderLineItemServiceCharge(OrderDetails item)
        {
            return BuildOrderLineItemServiceCharge(item?.ServiceChargeTaxGroup, item?.SellingPrice ?? 0, item?.OrderLineItemServiceCharge);
        }

        public ObservableCollection<OrderLineItemServiceCharge> LoadComboOrderLineItemServiceCharge(ComboOrderDetail combo)
        {
            return BuildOrderLineItemServiceCharge(combo?.ServiceChargeTaxGroup, combo?.SellingPrice ?? 0, combo?.OrderLineItemServiceCharge);
        }

        private static ObservableCollection<OrderLineItemServiceCharge> BuildOrderLineItemServiceCharge(TaxGroup serviceChargeGroup, decimal price, IEnumerable<OrderLineItemServiceCharge> savedCharges)
        {
            var serviceCharges = new ObservableCollection<OrderLineItemServiceCharge>();
            if (serviceChargeGroup?.Taxes == null)
            {
                return serviceCharges;
            }
            foreach (var rate in serviceChargeGroup.Taxes)
            {
                var saved = savedCharges?.FirstOrDefault(x => x.ServiceChargePercentage == rate.Percentage);
                serviceCharges.Add(new OrderLineItemServiceCharge
                {
                    Id = saved?.Id ?? 0,
                    ClubId = serviceChargeGroup.ClubId,
                    ServiceChargePercentage = rate.Percentage,
                    ServiceCharge = Math.Round(price * (rate.Percentage ?? 0) / 100, 2, MidpointRounding.AwayFromZero)
                });
            }
            return serviceCharges;
        }

        /// <summary>
        /// Puts a new order on the register and shows it.
        /// </summary>
        public void AddOrder(POSOrder order)
        {
            ApplicationData.Instance.AddOrder(order);
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Prints the kitchen and bar copies of one tab.
        /// </summary>
        public void SendTabToKichen(POSOrder order)
        {
            if (order == null)
            {
                return;
            }
            new PrintKitchenAndBarReceipt4().PrintKitchenCopyMultiple(order, new List<POSOrder> { order });
        }

        /// <summary>
        /// Prints the kitchen and bar copies of a table: the order and each of its seats.
        /// </summary>
        public void SendWholeTableToKitchen(POSOrder order)
        {
            if (order == null)
            {
                return;
            }
            var orders = new List<POSOrder> { order };
            orders.AddRange(ApplicationData.Instance.AllPOSOrders.Where(x => x.PrimaryOrderId != null && x.PrimaryOrderId == order.ID));
            new PrintKitchenAndBarReceipt4().PrintKitchenCopyMultiple(order, orders);
        }

        /// <summary>
        /// Recomputes the subtotal, tax and total of the selected order, and what is still due on
        /// it after its successful payments; the order keeps its total and what is due.
        /// </summary>
        public void UpdateTotal()
        {
            DefaultTotalAmount = CalculateDefaultTotal() ?? 0;
            CalculateSubTotalTax();
            // A league check-in order has no lines: what is due on it is the check-in amount typed.
            TotalNetAmount = POSOrder?.TriggersFollowupCheckinOrder == true && golfLeagueCheckinOptionViewModel != null
                ? Convert.ToDecimal(golfLeagueCheckinOptionViewModel.LeagueCheckinAmount)
                : CalculateTotal ?? 0;
            PendingAmount = TotalNetAmount - (POSOrder?.PaymentMethods2?.Where(p => p.Status == "success").Sum(p => p.Amount) ?? 0);
            if (POSOrder != null)
            {
                POSOrder.GrandTotal = CalculateTotal;
                POSOrder.PendingAmount = PendingAmount;
            }
        }

        /// <summary>
        /// Opens the divide-and-pay window for what is still due on the order.
        /// </summary>
        private void OpenDivideAndPay()
        {
            divideAndPayWindow = new DivideAndPayWindow(POSOrder, PendingAmount, ApplicationData.Instance.SelectedPOSOrderIndex, EventAggregator);
            divideAndPayWindow.Owner = System.Windows.Application.Current.MainWindow;
            divideAndPayWindow.ShowDialog();
        }

        /// <summary>
        /// Removes a tab and its seats from the register. With the archive flag the orders are
        /// archived on the server; otherwise they are saved as they are, so they stay in the pull
        /// tabs. The server calls are not awaited: the tab goes away at once.
        /// </summary>
        public void RemoveOrder(POSOrder order, bool intentionIsToArchivePermanently)
        {
            if (order == null)
            {
                return;
            }
            var orders = new List<POSOrder> { order };
            if (order.PrimaryOrderId == null && order.ID != 0)
            {
                orders.AddRange(ApplicationData.Instance.Seats(order));
            }
            if (intentionIsToArchivePermanently)
            {
                POSOrder.ArchiveMultipleAsync(orders);
            }
            else
            {
                POSOrder.SaveMultipleNGAsync(orders);
            }
            ApplicationData.Instance.DeletePOSOrderWithSeats(order);
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Deletes a tab (and its seats) without asking: it is archived on the server. A completed
        /// order is closed on the server already and only leaves the register.
        /// </summary>
        public void DeleteOrder(POSOrder order)
        {
            if (order?.IsCompleted == true)
            {
                ApplicationData.Instance.DeletePOSOrderWithSeats(order);
                RefreshSelectedOrder();
                return;
            }
            RemoveOrder(order, true);
        }

        /// <summary>
        /// Adds seat orders to a table order. The table is saved first when it has no ID yet, since
        /// seats point to it through PrimaryOrderId; seats are numbered after the existing ones and
        /// take the table's name, number, customer and staff.
        /// </summary>
        public async void AddSeatsInOrder(POSOrder primaryOrder, int intendedSeatCount)
        {
            if (primaryOrder == null || intendedSeatCount <= 0)
            {
                return;
            }
            if (primaryOrder.ID == 0)
            {
                await primaryOrder.SaveForIdAsync(primaryOrder.CreateOrderRequestForInitialSave());
                if (primaryOrder.ID == 0)
                {
                    System.Windows.MessageBox.Show("The table could not be saved, so no seats were added.", "Seats");
                    return;
                }
            }
            var existingSeats = ApplicationData.Instance.Seats(primaryOrder).Count;
            var newSeats = new List<POSOrder>();
            for (var i = 1; i <= intendedSeatCount; i++)
            {
                var seat = new POSOrder
                {
                    CourseID = primaryOrder.CourseID,
                    PrimaryOrderId = primaryOrder.ID,
                    Customer = primaryOrder.Customer,
                    CustomerId = primaryOrder.CustomerId,
                    GolferID = primaryOrder.GolferID,
                    TabName = "Seat " + (existingSeats + i),
                    TableNumber = primaryOrder.TableNumber,
                    OrderCourseUsers = primaryOrder.OrderCourseUsers?.ToList() ?? new List<OrderCourseUser>()
                };
                newSeats.Add(seat);
                ApplicationData.Instance.AddOrder(seat);
            }
            await Task.WhenAll(newSeats.Select(seat => seat.SaveForIdAsync(seat.CreateOrderRequestForInitialSave())));
            ApplicationData.Instance.SaveOfflineOrderToStorage();
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Makes the user the one working the lock screen (null when the screen locks again) and
        /// refreshes the register for that user.
        /// </summary>
        public void SetAndSwitchLockScreenUser2(User user)
        {
            ApplicationData.Instance.LockScreenUser = user;
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Builds the inventory line (the food item a tee time, group check-in or punch-card rate
        /// sells) for the given item at the given unit price. The item is looked up in the selected
        /// course's menus by its id (or detail id) and copied the way a menu click copies it;
        /// quantity is the number of players or rate uses. The price comes from the pricing plan,
        /// or from the plan itself when no price is given; web bookings keep the price they were
        /// booked at. Returns null when the item is not on the course's menus.
        /// </summary>
        public OrderDetails AddTeeTimeInventory2(long courseFoodItemId, int quantity, PriceInfo priceInfo, double? price, bool isWebBooking = false)
        {
            var menuItem = FindCourseMenuItem(courseFoodItemId);
            if (menuItem == null)
            {
                return null;
            }

            var line = Newtonsoft.Json.JsonConvert.DeserializeObject<OrderDetails>(Newtonsoft.Json.JsonConvert.SerializeObject(menuItem));
            var unitPrice = Convert.ToDecimal(price ?? priceInfo?.Price ?? Convert.ToDouble(menuItem.SellingPrice));
            if (quantity <= 0)
            {
                quantity = 1;
            }
            line.ID = 0;
            line.CourseFoodItemDetailId = menuItem.Id;
            line.CategoryID = menuItem.CategoryID;
            line.DepartmentName = menuItem.DepartmentName;
            line.MealCourseTypeList = ApplicationData.Instance.MealCourseTypes;
            line.ItemQuantity = quantity;
            line.IndivisualUnitPrice = unitPrice;
            line.IndivisualSellingPrice = unitPrice;
            line.UnitListPrice = unitPrice;
            line.SellingPrice = unitPrice * quantity;
            line.Amount = unitPrice * quantity;
            line.SelectedOptions = new ObservableCollection<MenuOption>();
            line.SelectedOptionCategories = new ObservableCollection<MenuOptionCategory>();
            line.ComboOrderDetails = new ObservableCollection<ComboOrderDetail>();
            line.PosUniqueItemNumber = Guid.NewGuid();
            line.OrderLineItemTax = LoadOrderLineItemTax(line);
            line.OrderLineItemServiceCharge = LoadOrderLineItemServiceCharge(line);
            return line;
        }

        /// <summary>
        /// The menu item of the selected course's menus with the given id (or detail id); null when
        /// it is not on them.
        /// </summary>
        private MenuItem FindCourseMenuItem(long courseFoodItemId)
        {
            var menuItems = ApplicationData.Instance.SelectedCourse?.Menus?
                .Where(m => m.SubCategory != null)
                .SelectMany(m => m.SubCategory)
                .Where(sc => sc.MenuItems != null)
                .SelectMany(sc => sc.MenuItems)
                .ToList() ?? new List<MenuItem>();
            return menuItems.FirstOrDefault(x => x.Id == courseFoodItemId)
                   ?? menuItems.FirstOrDefault(x => x.CourseFoodItemDetailID == courseFoodItemId);
        }

        /// <summary>
        /// Same as AddTeeTimeInventory2; kept for the callers that use the first name.
        /// </summary>
        public OrderDetails AddTeeTimeInventory(long courseFoodItemId, int quantity, PriceInfo priceInfo, double? price, bool isWebBooking = false)
        {
            return AddTeeTimeInventory2(courseFoodItemId, quantity, priceInfo, price, isWebBooking);
        }

        /// <summary>
        /// Reopens a sold or saved order on the register: the order is fetched from the server and
        /// put back as a tab, in place of its open tab when there is one.
        /// </summary>
        public void ReopenOrder(CustomerOrder order)
        {
            ReopenCustomerOrder(order, false);
        }

        /// <summary>
        /// Puts a copy of an order on the register as a new, unsaved and unpaid tab.
        /// </summary>
        public void ReopenOrderAsNewOrder(CustomerOrder order)
        {
            ReopenCustomerOrder(order, true);
        }

        private void ReopenCustomerOrder(CustomerOrder order, bool asNewOrder)
        {
            if (order?.ID == null)
            {
                EndReopenPopup(false);
                return;
            }
            if (!asNewOrder)
            {
                // An open tab of the order is the local copy that the reopen replaces.
                localPOSOrder = ApplicationData.Instance.POSOrders.FirstOrDefault(o => o.ID == order.ID);
                existingIndex = ApplicationData.Instance.AllPOSOrders.IndexOf(localPOSOrder);
            }
            POSApp.Data.Repository.POSDataAccess.GetOrderDetails(order.ID.ToString(), response =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        EndReopenPopup(false);
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    OrderDetailResponseBody body = null;
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        body = Newtonsoft.Json.JsonConvert.DeserializeObject<OrderDetailResponseBody>(response.Content);
                    }
                    var detail = body?.Record?.Order;
                    if (detail == null)
                    {
                        EndReopenPopup(false);
                        System.Windows.MessageBox.Show(body?.Message ?? "The order could not be loaded.", System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        return;
                    }
                    // The reopen ends in ReOpenRemoteOrder, with the fetched order and its seats.
                    if (!asNewOrder)
                    {
                        remoteReopenPrimaryOrder = detail;
                        var seatIds = (detail.OrderSeats ?? new List<OrderSeats>()).Select(seat => seat.ID).ToList();
                        remoteReopenSeatOrders = (await Task.Run(() => seatIds.Select(id => POSOrder.Get(id)).ToList())).Where(seat => seat != null).ToList();
                        ReOpenRemoteOrder();
                        return;
                    }
                    // The new tab is built from the fetched order with its lines, bookings,
                    // check-ins and punch cards, and keeps the order's employees, credit vouchers,
                    // voucher deposits and other lines.
                    var posOrder = await ConvertReopenPrimaryOrder(detail);
                    posOrder.OrderCourseUsers = detail.OrderCourseUsers ?? new List<OrderCourseUser>();
                    posOrder.CreditVouchers = detail.CreditVouchers ?? posOrder.CreditVouchers;
                    posOrder.VoucherDeposits = detail.VoucherDeposits ?? posOrder.VoucherDeposits;
                    posOrder.OrderLineItems = detail.OrderLineItems ?? posOrder.OrderLineItems;
                    posOrder.IsCompleted = false;
                    posOrder.ID = 0;
                    posOrder.PrimaryOrderId = null;
                    posOrder.PaymentMethods2 = null;
                    posOrder.PaymentList = null;
                    posOrder.TotalPaid = null;
                    if (ApplicationData.Instance.CurrentTerminal?.LockScreen == true && ApplicationData.Instance.LockScreenUser != null && ApplicationData.Instance.LockScreenUser.Id != null)
                    {
                        posOrder.OrderCourseUsers = new List<OrderCourseUser> { new OrderCourseUser { AdminUserId = Convert.ToInt64(ApplicationData.Instance.LockScreenUser.Id) } };
                    }
                    ApplicationData.Instance.AddOrder(posOrder);
                    ShowReopenedOrder();
                }));
            });
        }

        private void ShowReopenedOrder()
        {
            EventAggregator.GetEvent<POSApp.Events.SelectedOrderChanged>().Publish(null);
            RefreshSelectedOrder();
            EventAggregator.GetEvent<POSApp.Events.TopMenuSelectEvent>().Publish(TopMenuTab.POS);
            EndReopenPopup(true);
        }

        /// <summary>
        /// Hides the reopen popup's spinner and lets the user use it again; after a reopen the
        /// popup is closed.
        /// </summary>
        private void EndReopenPopup(bool close)
        {
            if (reopenOrdersPopupView2 == null)
            {
                return;
            }
            reopenOrdersPopupView2.viewModel.SpinnerVisibility = System.Windows.Visibility.Hidden;
            reopenOrdersPopupView2.IsEnabled = true;
            if (close)
            {
                reopenOrdersPopupView2.CloseWindow();
                reopenOrdersPopupView2 = null;
            }
        }
    }
}
