/*
 * Builds point-of-sale orders for quick payments that start outside the order screen: league
 * check-ins, rain checks, event deposits, credit book distributions, holding accounts, a
 * membership charge-now and a group check-in. Most methods follow one path. They copy the
 * customer, or use an anonymous placeholder when it is null, and create an order through
 * CreateNewOrderWithoutAdding2. They then attach items and flags, register the order with
 * ApplicationData.Instance, call RefreshSelectedOrder and open LaunchPaymentMethodOptionsWindow
 * with openPaymentScreen false. The methods share instance state such as EventAggregator, the
 * popup view model fields, POSOrder, Order and TotalNetAmount, so the last caller's values stay in
 * place. All the methods are async void, so callers cannot await them, and most discard exceptions
 * in an empty catch.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using POSApp.Models;
using POSApp.Data.DataModels.Member;
using POSApp.Events;
using POSApp.ViewModels.Payment;
using POSApp.DataAccessHelper;
using POSApp.DialogWindows;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using POSApp.ViewModels.CRM;
using POSApp.ViewModels.EventManager;
using Newtonsoft.Json;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Starts a league check-in deposit payment. It creates a fresh order for the customer,
        /// attaches the given line items, sets TotalNetAmount to the popup's LeagueCheckinAmount
        /// and marks the order to trigger a follow-up check-in order, then opens the payment method
        /// options. Any exception after the try begins is discarded, so apart from the alert for a
        /// failed order creation the user sees nothing when a step fails.
        /// </summary>
        public async void EventGolferQuickDepositPayment(POSApp.ViewModels.EventManager.GolfLeagueCheckinOptionViewModel golfLeagueCheckinOptionPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator)
        {
            try
            {
                // The aggregator and popup are stored on this instance before the await, so they
                // stay set even when order creation fails and the method returns early.
                EventAggregator = eventAggregator;
                golfLeagueCheckinOptionViewModel = golfLeagueCheckinOptionPopupViewModel;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var posOrder = new POSOrder();
                // The order is created from a copy of the customer, never the caller's object,
                // with GolferId forced to 0. A null customer becomes a placeholder with CustomerId
                // 0, empty name and contact fields and Gender "M". No employee collection or other
                // optional arguments are passed.
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                // ReturnObject is cast to POSOrder only when Status is true. On failure the error
                // text is shown and nothing is registered or opened.
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                // The caller's items are appended, so the order holds the same OrderLineItem
                // instances as the list passed in. A null list leaves the order's items as they
                // were created.
                if (orderLineItem != null)
                    posOrder.OrderLineItems.AddRange(orderLineItem);
                // The total comes from the popup's check-in amount, not from summing the line
                // items. It is set before the order is registered and before the payment options
                // window opens.
                TotalNetAmount = Convert.ToDecimal(golfLeagueCheckinOptionViewModel.LeagueCheckinAmount);
                posOrder.TriggersFollowupCheckinOrder = true;
                // The order is tracked in the popup's ProcessingOrders as well as in
                // ApplicationData. RefreshSelectedOrder runs after AddOrder, and the payment
                // options window comes last, once the order is in place.
                golfLeagueCheckinOptionViewModel.ProcessingOrders.Add(posOrder);
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the same steps as EventGolferQuickDepositPayment, setting the same fields, using
        /// the same amount source and setting the same follow-up check-in flag.
        /// </summary>
        public async void EventGolferQuickEventDepositPayment(POSApp.ViewModels.EventManager.GolfLeagueCheckinOptionViewModel golfLeagueCheckinOptionPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator)
        {
            try
            {
                EventAggregator = eventAggregator;
                golfLeagueCheckinOptionViewModel = golfLeagueCheckinOptionPopupViewModel;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (orderLineItem != null)
                    posOrder.OrderLineItems.AddRange(orderLineItem);
                // As in the deposit variant, the league check-in amount overrides TotalNetAmount
                // whatever the line items add up to.
                TotalNetAmount = Convert.ToDecimal(golfLeagueCheckinOptionViewModel.LeagueCheckinAmount);
                posOrder.TriggersFollowupCheckinOrder = true;
                golfLeagueCheckinOptionViewModel.ProcessingOrders.Add(posOrder);
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Quick tee-sheet payment for a golf league check-in. The order is marked
        /// ISQuickPayFromTeeSheet and records whether the user chose to pay from event deposits.
        /// Unlike the event deposit variants, this method leaves TotalNetAmount as it is and adds
        /// the order to no popup collection.
        /// </summary>
        public async void GolfLeagueQuickCheckinPayment(GolfLeagueCheckinPopupViewModel golfLeagueCheckinPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator, bool isPayFromEventDeposits)
        {
            try
            {
                // The "this." qualifier is needed because the parameter has the same name as the
                // field. Without it the parameter would be assigned to itself and the field would
                // keep its old value.
                this.golfLeagueCheckinPopupViewModel = golfLeagueCheckinPopupViewModel;
                EventAggregator = eventAggregator;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M",
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender,
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (orderLineItem != null)
                    posOrder.OrderLineItems.AddRange(orderLineItem);
                // Both flags are set before AddOrder, so the order carries them from the moment it
                // is registered and the payment window opens.
                posOrder.ISQuickPayFromTeeSheet = true;
                posOrder.IsUserIntenseTopaywithEventDeposit = isPayFromEventDeposits;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Follows the same flow as GolfLeagueQuickCheckinPayment for an activity league popup. The
        /// parameter keeps its golf name, but the value is stored in
        /// activityLeagueCheckinPopupViewModel.
        /// </summary>
        public async void ActivityLeagueQuickCheckinPayment(ActivityLeagueCheckinPopupViewModel golfLeagueCheckinPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator, bool isPayFromEventDeposits)
        {
            try
            {
                // The field name differs from the parameter name, so no "this." qualifier is
                // needed here.
                activityLeagueCheckinPopupViewModel = golfLeagueCheckinPopupViewModel;
                EventAggregator = eventAggregator;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M",
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender,
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (orderLineItem != null)
                    posOrder.OrderLineItems.AddRange(orderLineItem);
                // This sets the same tee-sheet flag as the golf league path, so later steps that
                // read the flag handle activity league orders in the same way.
                posOrder.ISQuickPayFromTeeSheet = true;
                posOrder.IsUserIntenseTopaywithEventDeposit = isPayFromEventDeposits;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rain-check variant for golf leagues. Where GolfLeagueQuickCheckinPayment sets
        /// ISQuickPayFromTeeSheet, this marks the order ISGolfLeaguePrintRainCheck; every other
        /// step is the same.
        /// </summary>
        public async void GolfLeaguePrintRainCheckinPayment(GolfLeagueCheckinPopupViewModel golfLeagueCheckinPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator, bool isPayFromEventDeposits)
        {
            try
            {
                this.golfLeagueCheckinPopupViewModel = golfLeagueCheckinPopupViewModel;
                EventAggregator = eventAggregator;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (orderLineItem != null)
                    posOrder.OrderLineItems.AddRange(orderLineItem);
                // Only the rain-check flag is set here; ISQuickPayFromTeeSheet keeps whatever
                // value CreateNewOrderWithoutAdding2 gave the new order.
                posOrder.ISGolfLeaguePrintRainCheck = true;
                posOrder.IsUserIntenseTopaywithEventDeposit = isPayFromEventDeposits;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Activity league rain-check variant. It stores the popup in
        /// activityLeagueCheckinPopupViewModel and sets ISGolfLeaguePrintRainCheck, the same flag
        /// the golf rain-check path sets.
        /// </summary>
        public async void ActivityLeaguePrintRainCheckinPayment(ActivityLeagueCheckinPopupViewModel golfLeagueCheckinPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator, bool isPayFromEventDeposits)
        {
            try
            {
                activityLeagueCheckinPopupViewModel = golfLeagueCheckinPopupViewModel;
                EventAggregator = eventAggregator;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (orderLineItem != null)
                    posOrder.OrderLineItems.AddRange(orderLineItem);
                posOrder.ISGolfLeaguePrintRainCheck = true;
                posOrder.IsUserIntenseTopaywithEventDeposit = isPayFromEventDeposits;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Builds an order for one membership charge, checks its limits, and then takes cash, check
        /// or card through the charge-now dialog. Unlike the quick payments, this method has no
        /// surrounding try block; an amount that is not a number is refused with an alert first.
        /// </summary>
        public async void ChargeNowPayment(POSApp.ViewModels.CRM.AddCustomerPopupViewModel addCustomerPopupViewModel,
            MembershipPaymentEvent membershipPayment, string MemberShipId, string MemberShipAmount, int? InvoiceId = null)
        {
            // The popup is stored before the amount is checked, so it stays set even when the
            // amount is refused.
            this.addCustomerPopupViewModel = addCustomerPopupViewModel;
            decimal parsedMemberShipAmount;
            // A null amount passes this check. For example, "25.00" goes on, while "abc" stops
            // here with an alert before any order is created.
            if (MemberShipAmount != null && !decimal.TryParse(MemberShipAmount, out parsedMemberShipAmount))
            {
                AlertManager.ShowAlert("Invalid membership amount");
                return;
            }
            // Customer fields come from membershipPayment.Customer, whose id property is ID rather
            // than CustomerId. A null membershipPayment makes this line throw, and with no try
            // block the exception is not caught in this method.
            var customerData = (membershipPayment.Customer == null) ? new Customer
            {
                CustomerId = 0,
                Email = "",
                FirstName = "",
                LastName = "",
                MobileNo = "",
                GolferId = 0,
                Gender = "M"
            } : new Customer
            {
                CustomerId = membershipPayment.Customer.ID,
                Email = membershipPayment.Customer.Email,
                FirstName = membershipPayment.Customer.FirstName,
                LastName = membershipPayment.Customer.LastName,
                MobileNo = membershipPayment.Customer.MobileNo,
                GolferId = 0,
                Gender = membershipPayment.Customer.Gender
            };
            var posOrder = new POSOrder();
            var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
            if (postOrderResult.Status)
            {
                posOrder = (POSOrder)postOrderResult.ReturnObject;
            }
            else
            {
                AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                return;
            }
            // The new order is marked IsChecked and becomes the current POSOrder before it is
            // registered. The checks below therefore work on this order, not on whatever order was
            // selected before.
            posOrder.IsChecked = true;
            POSOrder = posOrder;
            ApplicationData.Instance.AddOrder(posOrder);

            // A single MembershipPayment, with PaymentAmount and Total both equal to the amount,
            // goes into both the view model's MembershipIds and the order's. UpdateTotal runs only
            // after both lists hold it.
            var payment = new MembershipPayment();
            payment.MembershipId = MemberShipId;
            // MemberShipAmount is parsed with Convert.ToDecimal, which uses the current culture. A
            // null string gives zero, and text that is not a number was refused at the start.
            payment.PaymentAmount = Convert.ToDecimal(MemberShipAmount);
            payment.Total = Convert.ToDecimal(MemberShipAmount);

            MembershipIds.Add(payment);
            POSOrder.MembershipIds.Add(payment);

            UpdateTotal();

            if (POSOrder == null)
            {
                System.Windows.Forms.MessageBox.Show("Please select order before payment", "Fenvoria");
                return;
            }

            // An order passes this guard only if at least one of these nine collections has an
            // entry.
            if (POSOrder.Items.Count == 0 && POSOrder.TeeBookings.Count == 0 && POSOrder.TeeGroupBookingCheckins.Count == 0
                && POSOrder.Tips.Count == 0 && POSOrder.MembershipIds.Count == 0 && POSOrder.CreditVouchers.Count == 0 && POSOrder.OrderLineItems.Count == 0 && POSOrder.VoucherDeposits.Count == 0
                && POSOrder.PunchCards.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please select any item before payment!", "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // The minimum total comes from the course setting named "Order Limit". A missing
            // setting leaves orderlimit null and makes the Parse line throw, and so does a value
            // that is not a decimal. Both cases land in the catch, which shows a message and
            // stops.
            decimal minumumPayment = 0;
            var orderlimit = ApplicationData.Instance.SelectedCourse.Setting.Where(x => x.Name == "Order Limit").FirstOrDefault();
            try
            {
                minumumPayment = decimal.Parse(orderlimit.Value);
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Unable to determine order limit", "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The comparison is strict, so a total equal to the limit passes. With a limit of
            // "10", a total of 9.99 is refused and 10.00 goes on.
            if (TotalNetAmount < minumumPayment)
            {
                System.Windows.Forms.MessageBox.Show("Order total should be more than $" + orderlimit.Value, "Fenvoria");
                return;
            }

            // Each menu line must sell for at least its floor price times its quantity. A floor of
            // 4.00 with quantity 3 gives 12.00, so a selling price of 11.50 is refused and the
            // message names the item and $12.00. Lines with no floor price are skipped. The loop
            // runs over a ToList snapshot of MenuCollection.
            foreach (var menuCollectionItem in MenuCollection.ToList())
            {
                if (menuCollectionItem.DiscountedFloorPrice != null
                    && menuCollectionItem.SellingPrice < (menuCollectionItem.DiscountedFloorPrice * menuCollectionItem.ItemQuantity))
                {
                    System.Windows.Forms.MessageBox.Show(menuCollectionItem.Name + " selling price cannot be less than $" + (menuCollectionItem.DiscountedFloorPrice * menuCollectionItem.ItemQuantity));
                    return;
                }
            }

            if (POSOrder == null)
                POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();

            // A saved order (ID above 0) with nothing pending counts as already paid. The user may
            // reprint through PrintTipsRecipt, and the method returns either way without taking
            // payment. An order with ID 0 always goes on.
            if (POSOrder.ID > 0 && POSOrder.PendingAmount <= 0.0M)
            {
                var result = System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, "Order already paid in full. Do you want to Reprint the receipt?", "Order Paid", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    var printReceipt = new PrintReciept(POSOrder);
                    printReceipt.PrintTipsRecipt();
                }
                return;
            }
            var paymentDialogWindow = new PaymentModeChargenowWindow();


            // The swipe handler is attached before ShowDialog, so card swipes made while the modal
            // dialog is open reach CardSwipeDetected. ShowDialog blocks until the dialog closes,
            // and its Result picks the branch below.
            paymentDialogWindow.CardSwipeDetectedEventHandler += CardSwipeDetected;
            paymentDialogWindow.ShowDialog();

            // The Order is built only after the dialog closes. With an InvoiceId, the invoice
            // amount is the membership amount converted from text again.
            Order = CreateOrder();
            if (InvoiceId != null)
            {
                Order.InvoiceId = InvoiceId;
                Order.InvoiceAmount = Convert.ToDecimal(MemberShipAmount);
            }
            // This local stays false, so the inner blocks of the cash and check branches always
            // run.
            bool responseWithPaymentTerminal = false;
            if (paymentDialogWindow.Result == PaymentDialogResult.Cash)
            {
                // The cash received equals the membership amount exactly. All three receipt
                // arguments of PlaceOrder2 take the dialog's single ShouldPrintReciept choice.
                Order.CashReceived = Convert.ToDecimal(MemberShipAmount);
                Order.PaymentType = CommonConstants.PaymentMethod.CashPayment;
                if (!responseWithPaymentTerminal)
                {
                    Order.AccountType = 0;
                    PlaceOrder2(Order, paymentDialogWindow.ShouldPrintReciept, paymentDialogWindow.ShouldPrintReciept, paymentDialogWindow.ShouldPrintReciept, Order.AlreadyAppliedPayments);
                }
            }
            else if (paymentDialogWindow.Result == PaymentDialogResult.Checks)
            {
                // A check payment sets no cash received and calls StartTransactionProcessing
                // before the order is placed.
                Order.PaymentType = CommonConstants.PaymentMethod.CheckPayment;

                if (!responseWithPaymentTerminal)
                {
                    StartTransactionProcessing();

                    Order.AccountType = 0;
                    PlaceOrder2(Order, paymentDialogWindow.ShouldPrintReciept, paymentDialogWindow.ShouldPrintReciept, paymentDialogWindow.ShouldPrintReciept, Order.AlreadyAppliedPayments);
                }
            }
            else if (paymentDialogWindow.Result == PaymentDialogResult.FirstPay)
            {
                // FirstPay and SoundPayments both install FirstPayPaymentProcessor and differ only
                // in the callback they pass to CreateOrder. That callback continues the payment
                // once the order is created.
                PaymentProcessor = new Handler.FirstPayPaymentProcessor();
                new OrderDataAccess()
                    .CreateOrder(Order, OrderCreatedForSinglePayment);
            }
            else if (paymentDialogWindow.Result == PaymentDialogResult.SoundPayments)
            {
                PaymentProcessor = new Handler.FirstPayPaymentProcessor();
                new OrderDataAccess()
                    .CreateOrder(Order, OrderCreatedForSoundPaymentsSinglePayment);
            }
            else if (paymentDialogWindow.Result == PaymentDialogResult.FirstPayManual)
            {

                // BeginInvoke queues the manual card entry on the UI dispatcher, so
                // ChargeNowPayment returns before the card window appears. Any dialog result not
                // handled here leaves the order registered but takes no payment.
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var manualCardWindow = new ManualCardWindowCardConnect(POSOrder.Customer, null, POSOrder);
                    manualCardWindow.ShowDialog();

                    // Nothing is created unless the card window returns Ok. The payment event
                    // handler is attached before CreateOrder, so it is in place when the callback
                    // runs.
                    if (manualCardWindow.Result == CardSwipeDialogResult.Ok)
                    {
                        PaymentModel = new PaymentsViewModel();
                        PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                        PaymentModel.CardInfo = manualCardWindow.CCInformation;
                        // For an anonymous order, the customer's name is replaced with the
                        // cardholder's first and last name from the card window.
                        if (IsOrderAnonymous(Order))
                        {
                            Order.Customer.FirstName = manualCardWindow.GetCardHolderFirstName();
                            Order.Customer.LastName = manualCardWindow.GetCardHolderLastName();
                        }

                        Order.AccountType = 0;

                        new OrderDataAccess()
                        .CreateOrder(Order, OrderCreatedForManualPayment);
                    }
                }));
            }
        }

        /// <summary>
        /// Quick payment for a credit book distribution. It attaches the vouchers and voucher
        /// deposits, skipping a null collection, flags the order as a distribution payment and
        /// records both the holding account voucher id and number before opening the payment
        /// options.
        /// </summary>
        public async void CreditBookMultipleDistributionQuickPayment(CreditBookMultipleDistributionViewModel distributionViewModel, Customer customer, ObservableCollection<Voucher> vouchersData, ObservableCollection<VoucherDeposit> voucherDeposits, string creditBookHoldingAccountVoucherNumber, long creditBookHoldingAccountVoucherId, IEventAggregator eventAggregator)
        {
            try
            {
                EventAggregator = eventAggregator;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (vouchersData != null)
                    posOrder.CreditVouchers.AddRange(vouchersData);

                if (voucherDeposits != null)
                    posOrder.VoucherDeposits.AddRange(voucherDeposits);
                // The flag and both holding account values are set before AddOrder, so the
                // registered order already carries the distribution details.
                posOrder.IsCreditBookDistributionPayment = true;
                posOrder.CreditBookHoldingAccountVoucherId = creditBookHoldingAccountVoucherId;
                posOrder.CreditBookHoldingAccountVoucherNumber = creditBookHoldingAccountVoucherNumber;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }

        public async void CreditBookMultipleDistributionPayments(ObservableCollection<Voucher> vouchersData, ObservableCollection<VoucherDeposit> voucherDeposits, string creditBookHoldingAccountVoucherNumber, long creditBookHoldingAccountVoucherId, IEventAggregator eventAggregator, bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt, bool shouldPrintVoucherReceipt)
        {
            // Sends the distribution straight through POSDataAccess with the club, terminal and
            // current user ids. No POSOrder is created, and the result is handled only in the
            // callback.
            POSDataAccess.CreditbookmultipledistributionPayment(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CreditBookHoldingAccountVoucherNumber = creditBookHoldingAccountVoucherNumber,
                CreditBookHoldingAccountVoucherId = creditBookHoldingAccountVoucherId,
                Vouchers = vouchersData,
                VoucherDeposits = voucherDeposits,
                TerminalId = ApplicationData.Instance.TerminalId,
                UserId = ApplicationData.Instance.CurrentUser.Id
            }, (response) =>
            {
                // The response body is read as GenericReturnResult. When Status is false, its
                // error text is shown and nothing is printed.
                var ret = JsonConvert.DeserializeObject<GenericReturnResult>(response.Content);

                if (ret.Status)
                {
                    var printMgr = new POSApp.Common.PrintManager();
                    var msgPrefix = "";
                    if (shouldPrintCustomerReceipt)
                    {

                        // Each receipt deserializes the ReturnObject text again. The customer and
                        // merchant copies read it as CreditbookData.
                        printMgr.PrintCreditBookDeposit(
                                        JsonConvert.DeserializeObject<CreditbookData>(ret.ReturnObject.ToString()),

                                        ApplicationData.Instance.CurrentUser as EmployeeUser,
                                        "Customer Copy", "CustomerCopy", false);

                        msgPrefix += "Customer Copy, ";
                    }
                    if (shouldPrintMerchantReceipt)
                    {
                        printMgr.PrintCreditBookDeposit(
                                        JsonConvert.DeserializeObject<CreditbookData>(ret.ReturnObject.ToString()),
                                        ApplicationData.Instance.CurrentUser as EmployeeUser,
                                        "Merchant Copy", "MerchantCopy", false);
                        msgPrefix += "Merchant Copy, ";
                    }
                    if (shouldPrintVoucherReceipt)
                    {
                        // For voucher copies the same ReturnObject text is read as a collection of
                        // VoucherDeposit, and one receipt is printed for each deposit.
                        var tranVoucherDeposits = JsonConvert.DeserializeObject<ObservableCollection<VoucherDeposit>>(ret.ReturnObject.ToString());
                        foreach (VoucherDeposit voucher in tranVoucherDeposits)
                        {
                            // Each voucher receipt is printed with the selected course, 0, a new
                            // empty User, two empty strings and true.
                            printMgr.PrintCreditbook(voucher, ApplicationData.Instance.SelectedCourse, 0, new Data.DataModels.User(),"","", true);
                        }
                        msgPrefix += "Voucher Copy, ";
                    }
                    // The message lists the printed copies. Customer and voucher copies build
                    // "Customer Copy, Voucher Copy, ", and TrimEnd removes the trailing comma and
                    // space. With no copies chosen, no alert appears.
                    if (shouldPrintMerchantReceipt || shouldPrintCustomerReceipt || shouldPrintVoucherReceipt)
                    {
                        AlertManager.ShowAlert(msgPrefix.TrimEnd(new char[] { ' ', ',' }));
                    }
                }
                else
                {
                    AlertManager.ShowAlert(ret.ErrorMessage());
                }
            });
        }

        public void CreditbookmultipledistributionPaymentMode()
        {

        }


        /***
         * 
         * CREDIT BOOK HOLDIN ACCOUNT
         * 
         */
        public async void CreditBookHoldingBookQuickPayment(Customer customer, List<Voucher> vouchersData, string creditBookHoldingAccountVoucherNumber, IEventAggregator eventAggregator)
        {
            try
            {
                // Quick payment into a credit book holding account. The vouchers go into
                // CreditVouchers, a null list is skipped, and the order is flagged
                // IsCreditBookHoldingAccountPayment with the voucher number only. Unlike the
                // distribution path, no holding account id is set.
                EventAggregator = eventAggregator;
                // Fill the blank spaces so we always have a proper Customer object
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                if (vouchersData != null)
                    posOrder.CreditVouchers.AddRange(vouchersData);

                // The flag and voucher number are set before AddOrder, so the order is registered
                // with them already in place.
                posOrder.IsCreditBookHoldingAccountPayment = true;
                posOrder.CreditBookHoldingAccountVoucherNumber = creditBookHoldingAccountVoucherNumber;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();

                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Group reservation check-in. The customer goes to order creation as given, with no
        /// placeholder copy. The employee collection is built from the current pin lock user.
        /// </summary>
        public async void CheckinGroupReservation(Customer customer, List<TeeGroupBookingCheckin> teeGroupBookingCheckins1)
        {
            try
            {
                var selectedEmployeeUserCollection = PrepareSelectedEmployeForOrder(ApplicationData.Instance.CurrentPinLockUser);
                var posOrder = new POSOrder();
                var postOrderResult = await CreateNewOrderWithoutAdding2(customer, selectedEmployeeUserCollection, null, null, true);
                if (postOrderResult.Status)
                {
                    posOrder = (POSOrder)postOrderResult.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                // The group check-ins are attached and the order is registered and refreshed, but
                // no payment window opens here. A failure at this point is discarded by the empty
                // catch.
                posOrder.TeeGroupBookingCheckins.AddRange(teeGroupBookingCheckins1);
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
            }
            catch (Exception)
            {
            }
        }
    }
}
