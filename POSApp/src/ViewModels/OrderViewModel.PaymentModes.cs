/*
 * Takes payment for an order: it sends the mode picked in the payment mode window to its handler,
 * checks membership flags before split and membership-ID orders, and runs single card and terminal
 * sales. A card or terminal sale first saves the order as incomplete through
 * OrderDataAccess.CreateOrder. InitiateSinglePayment then copies the saved ID onto Order and opens
 * a pending payment before the charge runs, and RecordSinglePayment writes the gateway's answer
 * onto that payment. OnPaymentModelEventReceivedFromSubscriber then places the completed order or
 * unlocks it. The handlers share the Order, POSOrder, PaymentModel, objMembershipFlagAlertPopup,
 * terminalPaymentWindow and terminalSaleResponse fields, so a new payment replaces the previous
 * one's state. On cancel and failure paths, TransactionProcessEvent(false) and a null
 * POSOrderPlacedSuccessfullyEvent release the register and the tee-sheet quick-pay or charge-now
 * callers that wait on the order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Timers;
using System.Windows.Threading;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.Properties;
using POSApp.DataAccessHelper;
using POSApp.ViewModels.EventManager;
using POSApp.ViewModels.Payment;
using POSApp.Views.EventManager;
using POSApp.Events;
using RestSharp;
using Microsoft.Win32;
using POSApp.DialogWindows.Members;
using POSApp.DialogWindows.Settings;
using System.Security.Cryptography;
using System.Reflection;
using static POSApp.ViewModels.Payment.PaymentBaseViewModel;
using System.Web.UI.WebControls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using System.Net;
using POSApp.Data.DataModels.Settings;
using RestSharp.Extensions;
using System.Windows.Media.Animation;
using System.Security.Policy;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region AlreadyAppliedPayments

        /// <summary>
        /// Chooses how the member's outstanding membership flags are handled for a split payment,
        /// then places the order. With DeleteAll it places the order at once and skips flag
        /// validation. The other options delete flags first and, unless the selected flags are
        /// deleted through the popup, then fall through to server validation. The order can be
        /// placed from several callbacks, but only one of them runs per call.
        /// </summary>
        private void SplitPayByWeb(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, bool finalizeOrder, bool? isIntendedAsAPartialPayment)
        {
            // An exception thrown while the branches run or a call is started is logged here, and
            // a null POSOrderPlacedSuccessfullyEvent is published so that listeners waiting for
            // the order are released and do not wait forever.
            try
            {
                // The shared PaymentMethods are put on the request before any branch, so every
                // later PlaceSplitOrder2 call sends them, including the DeleteAll call that
                // returns at once.
                orderRequestBody.PaymentMethods = PaymentMethods;
                ApplicationLogger.Error("Please wait, while re-validating the membership details.");
                // Delete flags from Db
                if (SplitPaymentModeWindowViewModel.selectedDeleteOption == DeleteMembershipFlagOptions.DeleteAll)
                {
                    // DeleteAll places the split order with the split window's receipt, merchant
                    // and customer print choices, and the return skips the flag validation below.
                    PlaceSplitOrder2(orderRequestBody, this.splitPaymentModeWindow.ShouldPrintReciept, this.splitPaymentModeWindow.ShouldPrintMerchantReceipt, this.splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment); return;
                }
                else if (SplitPaymentModeWindowViewModel.selectedDeleteOption == DeleteMembershipFlagOptions.DeleteFlagsOnlyWithNotEnoughBalance && POSOrder != null && (isSelectedGuest || POSOrder.ReservedMembershipDetail != null))
                {
                    // For a guest the customer ID is used as the member key; otherwise the
                    // reserved membership's member ID is used. The
                    // DeleteFlagsOnlyWithNotEnoughBalance branch requires
                    // ReservedMembershipDetail when the member is not a guest.
                    string uniqueMember = isSelectedGuest ? POSOrder.Customer.CustomerId.ToString() : Convert.ToString(POSOrder.ReservedMembershipDetail.MemberID);
                    // The grand total is passed as a double, the member key goes through
                    // CommonFunctions.ConvertToInt, and the club ID is passed as a long. For
                    // example, a guest with CustomerId 42 is sent as member 42. No return follows,
                    // so after the delete the code still runs the server validation below.
                    POSApp.DataAccessHelper.CustomerDataAccess.DeleteMembershipFlagsWithNotEnoughBalance(Convert.ToDouble(orderRequestBody.GrandTotal),CommonFunctions.ConvertToInt(uniqueMember),Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId));
                    
                }
                else if (SplitPaymentModeWindowViewModel.selectedDeleteOption == DeleteMembershipFlagOptions.DeleteFlagsWithSelection && POSOrder != null && POSOrder.ReservedMembershipDetail != null)
                {
                    // This branch also requires ReservedMembershipDetail for a guest. A guest
                    // without a reserved membership therefore skips both the delete and the popup
                    // handling and goes straight to validation.
                    string uniqueMember = isSelectedGuest ? POSOrder.Customer.CustomerId.ToString() : Convert.ToString(POSOrder.ReservedMembershipDetail.MemberID);
                    POSApp.DataAccessHelper.CustomerDataAccess.DeleteMembershipFlagsWithNotEnoughBalance(Convert.ToDouble(orderRequestBody.GrandTotal), CommonFunctions.ConvertToInt(uniqueMember),Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId));
                    // The popup exists only after an earlier validation in this view model has
                    // shown it. Without it there is no selection to send, and the code falls
                    // through to validation, which can open the popup.
                    if (objMembershipFlagAlertPopup != null)
                    {
                        // Collects the popup rows that will be sent to the server for deletion.
                        List<Membership> memberships = new List<Membership>();
                        // The snapshot is taken only the first time and the field is kept
                        // afterwards, so later calls match the current rows against the IDs seen
                        // when it was first filled.
                        if (membershipsCopy == null)
                        {
                            // The new list holds the same Membership objects as the popup's view
                            // model, not copies of them.
                            membershipsCopy = new List<Membership>(objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.Memberships);
                        }
                        // Each current popup row is checked against the snapshot to build the
                        // delete list.
                        foreach (var m in objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.Memberships)
                        {
                            // A row is kept when it is selected and its MemberShipId appears in
                            // the snapshot. For example, with rows 5, 7 and 9 in the snapshot and
                            // only 7 ticked, memberships ends as [7]. An empty snapshot keeps no
                            // rows.
                            if (membershipsCopy.Any(s => m.IsSelected == true && s.MemberShipId == m.MemberShipId))
                            {                                
                                    // Adds the current row object, not the snapshot's, so the
                                    // row's present state is what is sent.
                                    memberships.Add(m);                              
                            }
                        }
                        // The selected flags are sent with the club ID. Once the delete responds,
                        // the order is placed from the callback whatever the response status,
                        // and ValidateMemberFlags is not run.
                        Data.Repository.POSDataAccess.DeleteMembershipFlag(new Tuple<long, object>(ApplicationData.Instance.SelectedCourse.Club.ClubId, memberships),
                            (response) =>
                            {
                                PlaceSplitOrder2(orderRequestBody, this.splitPaymentModeWindow.ShouldPrintReciept, this.splitPaymentModeWindow.ShouldPrintMerchantReceipt, this.splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                            });                       
                        // The order is placed from the delete callback, so returning here stops a
                        // second placement through the validation path below.
                        return;
                    }
                    
                }

                //Validate member flags for split pay
                object requestBody = new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, membershipIds = MembershipsIds , total = orderRequestBody.GrandTotal};

                // The server checks the active flags of every ID in MembershipsIds against the
                // grand total. Every outcome below ends in PlaceSplitOrder2, except the case where
                // the user does not deactivate the flags.
                OrderDataAccess.ValidateMemberFlags((requestBody), (System.Action<RestSharp.IRestResponse>)(x =>
                {
                    // An OK status is handled on the UI thread because it may open a modal popup.
                    // Any other status places the order without checking flags.
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // BeginInvoke queues the work on the UI dispatcher, so the popup and its
                        // ShowDialog run on the thread that owns the windows.
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            // The body is read as a FlagMemberResponse, and its message is written
                            // to the application log before the status is checked.
                            var flagMemberResponse = JsonConvert.DeserializeObject<FlagMemberResponse>(x.Content);
                            ApplicationLogger.Error(flagMemberResponse.Message);
                            // The popup path needs Status 1, an available record and a non-null
                            // flag list. Any other answer falls to the else branch, which places
                            // the order without a popup.
                            if (flagMemberResponse.Status == 1 && flagMemberResponse.Record.Availabilty && flagMemberResponse.Record.MembershipFlags != null)
                            {
                                if (flagMemberResponse.Record.MembershipFlags != null)
                                {
                                    // An empty flag list skips the popup and goes directly to
                                    // placing the order below.
                                    if (flagMemberResponse.Record.MembershipFlags.Count > 0)
                                    {
                                        // The popup is built from the same MembershipsIds and
                                        // grand total that were sent for validation. The field is
                                        // overwritten, so the DeleteFlagsWithSelection branch
                                        // above reads this popup on the next split payment.
                                        objMembershipFlagAlertPopup = new MembershipFlagAlertPopup(MembershipsIds, null, orderRequestBody.GrandTotal);
                                        // Users who lack CanDeleteFlags do not see the Deactivate
                                        // All button, so they cannot start the deactivation from
                                        // this popup.
                                        if (!ApplicationData.Instance.CanDeleteFlags())
                                        {
                                            objMembershipFlagAlertPopup.DeactivateAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                                        }
                                        // Clicking Deactivate All runs OnDeactivateFlag on the
                                        // popup's view model. AfterDeactivateFlag then closes the
                                        // popup when the deactivation succeeded, and that ends the
                                        // ShowDialog below.
                                        objMembershipFlagAlertPopup.DeactivateAllBtn.Click += new RoutedEventHandler(DeactivateAllBtn_Click1);
                                        objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag;
                                        // ShowDialog blocks this dispatcher callback until the
                                        // popup closes.
                                        objMembershipFlagAlertPopup.ShowDialog();
                                        // When the flags are not deactivated, the order is not
                                        // placed and PaymentComplete is left unchanged.
                                        if (!objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
                                        {
                                            return;
                                        }
                                    }
                                    // The request is refreshed from the current state before
                                    // placement. An order already saved (ID above zero) also takes
                                    // its ID, customer, terminal and PIN-lock admin.
                                    orderRequestBody.PaymentMethods = PaymentMethods;
                                    if (POSOrder != null && POSOrder.ID > 0)
                                    {
                                        orderRequestBody.ID = POSOrder.ID;
                                        orderRequestBody.Customer = POSOrder.Customer;
                                        orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                                        // The PIN-lock user's Id is used only when it parses as a
                                        // long. For example, "17" gives 17, while "abc" or no
                                        // current user gives null.
                                        orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long pinAdminUid) ? pinAdminUid : (long?)null;
                                    }
                                    ApplicationLogger.Info("Split pay reset payment sequence count.");
                                    ResetPaymentSequenceCount();
                                    PlaceSplitOrder2(orderRequestBody, this.splitPaymentModeWindow.ShouldPrintReciept, this.splitPaymentModeWindow.ShouldPrintMerchantReceipt, this.splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                                    // PaymentComplete on the split window's view model is set once
                                    // PlaceSplitOrder2 has returned.
                                    SplitPaymentModeWindowViewModel.PaymentComplete = true;
                                    return;
                                }
                            }
                            else
                            {
                                // A failed status, an unavailable record or a null flag list takes
                                // this path: the same refresh and placement as above, with no
                                // popup.
                                orderRequestBody.PaymentMethods = PaymentMethods;
                                if (POSOrder != null && POSOrder.ID > 0)
                                {
                                    orderRequestBody.ID = POSOrder.ID;
                                    orderRequestBody.Customer = POSOrder.Customer;
                                    orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                                    orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long pinAdminUid) ? pinAdminUid : (long?)null;
                                }
                                ApplicationLogger.Info("Split pay reset payment sequence count.");
                                ResetPaymentSequenceCount();
                                PlaceSplitOrder2(orderRequestBody, this.splitPaymentModeWindow.ShouldPrintReciept, this.splitPaymentModeWindow.ShouldPrintMerchantReceipt, this.splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                                SplitPaymentModeWindowViewModel.PaymentComplete = true;

                            }
                        }));

                        
                    }
                    else
                    {
                        // This path runs outside the dispatcher, on whatever thread the response
                        // callback runs on, and it places the order after a non-OK HTTP status
                        // without checking flags.
                        orderRequestBody.PaymentMethods = PaymentMethods;
                        if (POSOrder != null && POSOrder.ID > 0)
                        {
                            orderRequestBody.ID = POSOrder.ID;
                               orderRequestBody.Customer = POSOrder.Customer;
                            orderRequestBody.TerminalId = ApplicationData.Instance.TerminalId;
                            orderRequestBody.CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long pinAdminUid) ? pinAdminUid : (long?)null;
                        }
                        ApplicationLogger.Info("Split pay reset payment sequence count.");
                        ResetPaymentSequenceCount();
                        PlaceSplitOrder2(orderRequestBody, this.splitPaymentModeWindow.ShouldPrintReciept, this.splitPaymentModeWindow.ShouldPrintMerchantReceipt, this.splitPaymentModeWindow.ShouldPrintCustomerReceipt, finalizeOrder, isIntendedAsAPartialPayment);
                        SplitPaymentModeWindowViewModel.PaymentComplete = true;
                    }
                }));
            }
            catch (Exception exp)
            {
                // The exception text is added after the ErrorLog resource prefix.
                ApplicationLogger.Error(Resources.ErrorLog + exp);
                // The null-conditional calls let this run without an event aggregator and without
                // throwing a second time.
                EventAggregator?.GetEvent<POSOrderPlacedSuccessfullyEvent>()?.Publish(null);
            }
        }
        #endregion AlreadyAppliedPayments

        #region PaymentMode

        #region BELBEMEX
        /// <summary>
        /// Routes the chosen payment mode to its window or handler (cash, check, card processors,
        /// voucher, member, wallet, custom, split; FirstPay card entry below). The return value is
        /// false except for a voucher window that reports success. Success is otherwise reported
        /// through OnPaymentModelEventReceivedFromSubscriber or the order-created callback.
        /// </summary>
        public bool SelectPaymentMethodWindow(Action callback, POSApp.DialogWindows.PaymentModeWindow2 paymentModeWindow, List<PaymentMethods2> AlreadyAppliedPayments, int registerTabNumber)
        {
            // The value stays false on every path, so only DisplayVoucherWindow's own result can
            // make this method return true.
            bool paySuccess = false;

            // The modes that have their own window or handler, routed as the check-in charge does.
            switch (paymentModeWindow.Result)
            {
                // Cash is rounded and collected in PayByCash, which places the order itself.
                case PaymentDialogResult.Cash:
                    PayByCash(registerTabNumber);
                    return paySuccess;
                // The check swipe flow starts on the current order request.
                case PaymentDialogResult.Checks:
                    InitiateCheckSwipe(Order);
                    return paySuccess;
                // The no-fee flag on POSOrder is set before the CardConnect charge window opens,
                // so that window can read it.
                case PaymentDialogResult.CardConnectWithoutConvenienceFee:
                    POSOrder.isSelectedCardConnectDebitCreditWithoutConvenienceFees = true;
                    ShowCardConnectChargeNowPayment(null);
                    return paySuccess;
                case PaymentDialogResult.CardConnect:
                    ShowCardConnectChargeNowPayment(null);
                    return paySuccess;
                // Both manual CardConnect variants share one launcher, which receives the payment
                // mode window and can tell them apart through it.
                case PaymentDialogResult.CardConnectManual:
                case PaymentDialogResult.CardConnectManualWithoutConvenienceFee:
                    LaunchManualCardChargeNowPaymentForMode(paymentModeWindow, registerTabNumber, null);
                    return paySuccess;
                case PaymentDialogResult.CloverConnectWithoutConvenienceFee:
                    POSOrder.isSelectedCloverConnectDebitCreditWithoutConvenienceFees = true;
                    ShowCloverChargeNowPayment(null);
                    return paySuccess;
                case PaymentDialogResult.CloverConnect:
                    ShowCloverChargeNowPayment(null);
                    return paySuccess;
                // The no-fee flag is assigned on both cases, true only for
                // FirstPayWithoutConvenienceFee, so a plain FirstPay clears a value left by an
                // earlier sale.
                case PaymentDialogResult.FirstPayWithoutConvenienceFee:
                case PaymentDialogResult.FirstPay:
                    POSOrder.isSelectedFirstPayDebitCreditWithoutConvenienceFees = paymentModeWindow.Result == PaymentDialogResult.FirstPayWithoutConvenienceFee;
                    // PaymentProcessor is set only on this FirstPay path. The terminal window then
                    // opens, the order is created, and OrderCreatedForSinglePayment takes the
                    // payment over the web socket.
                    PaymentProcessor = new Handler.FirstPayPaymentProcessor();
                    PayOnTerminal(new FirstPayPaymentWindow(), "txtFirstPayMessage", OrderCreatedForSinglePayment);
                    return paySuccess;
                // SoundPayments follows the FirstPay pattern: the fee flag matches the variant,
                // and the terminal sale runs in OrderCreatedForSoundPaymentsSinglePayment.
                case PaymentDialogResult.SoundPaymentsWithoutConvenienceFee:
                case PaymentDialogResult.SoundPayments:
                    POSOrder.isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees = paymentModeWindow.Result == PaymentDialogResult.SoundPaymentsWithoutConvenienceFee;
                    PayOnTerminal(new SoundPaymentsPaymentWindow(), "txtSoundPaymentsMessage", OrderCreatedForSoundPaymentsSinglePayment);
                    return paySuccess;
                // A PAX sale goes through the same steps with its own window, message block and
                // order-created handler.
                case PaymentDialogResult.POSLinkPaxsWithoutConvenienceFee:
                case PaymentDialogResult.POSLinkPaxPayments:
                    POSOrder.isSelectedPOSLinkPaxsDebitCreditWithoutConvenienceFees = paymentModeWindow.Result == PaymentDialogResult.POSLinkPaxsWithoutConvenienceFee;
                    PayOnTerminal(new POSLinkPaxPaymentWindow(), "txtPOSLinkPaxPaymentsMessage", OrderCreatedForPOSLinkPaxSinglePayment);
                    return paySuccess;
                case PaymentDialogResult.CreditVoucher:
                    // The voucher window's result is returned directly, and it is the only case
                    // that can return true.
                    return DisplayVoucherWindow(registerTabNumber, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, AlreadyAppliedPayments);
                case PaymentDialogResult.MembershipId:
                    // The membership window is kept in a field because ValidateMemberShipId reads
                    // its text box and MembershipId later, inside a web callback.
                    membershipIdWindow = new MembershipIdWindow(null, EventAggregator, registerTabNumber, POSOrder) { Owner = Application.Current.MainWindow };
                    membershipIdWindow.ShowDialog();
                    // On Ok the entered ID is checked on the server. Any other result releases the
                    // waiting callers through UnlockOrder.
                    if (membershipIdWindow.Result == MembershipIdDialogResult.Ok)
                    {
                        ValidateMemberShipId(Order, paymentModeWindow);
                    }
                    else
                    {
                        UnlockOrder(Order);
                    }
                    return paySuccess;
                // Both wallet results charge a card saved in the customer's wallet.
                case PaymentDialogResult.Wallet:
                case PaymentDialogResult.CustomerWallet:
                    PayByCustomerWallet();
                    return paySuccess;
                case PaymentDialogResult.CustomPaymentType:
                    // The custom type tied to the TSW integration is charged to a guest room.
                    if (ApplicationData.Instance.TswIntegration?.Count > 0 && ApplicationData.Instance.TswIntegration[0].CustomPaymentTypeId == paymentModeWindow.SelectedCustomPaymentType?.Id)
                    {
                        // The TSW option window is modal. Its OK button creates the order and
                        // passes the response, the window's view model and the applied payments to
                        // PlaceOrderWithTswPay on the UI thread.
                        tSWPaymentOption = new TSWPaymentOption { Owner = Application.Current.MainWindow };
                        // The handler creates the order each time OK is clicked, so it runs once
                        // per click.
                        tSWPaymentOption.ButtonOk.Click += (sender, e) => new DataAccessHelper.OrderDataAccess().CreateOrder(Order, orderResponse =>
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => PlaceOrderWithTswPay(Order, (TSWPaymentOptionViewModel)tSWPaymentOption.DataContext, orderResponse, paymentModeWindow, AlreadyAppliedPayments))));
                        // Closing the TSW window releases waiting callers the same way a cancelled
                        // payment mode window does.
                        tSWPaymentOption.ButtonClose.Click += TswPaymentOption_Cancelled;
                        tSWPaymentOption.ShowDialog();
                        return paySuccess;
                    }
                    // Custom payment types without the TSW link open a generic window whose OK
                    // button places the order through PlaceOrderWithCustomPay.
                    var customPaymentModeWindow = new CustomPaymentModeWindow(paymentModeWindow.SelectedCustomPaymentType, registerTabNumber, POSOrder) { Owner = Application.Current.MainWindow };
                    customPaymentModeWindow.ButtonOk.Click += (sender, e) => PlaceOrderWithCustomPay(Order, customPaymentModeWindow, paymentModeWindow, AlreadyAppliedPayments);
                    customPaymentModeWindow.ShowDialog();
                    return paySuccess;
                case PaymentDialogResult.Split:
                    // Split payments start from the register button context with the view model's
                    // current print choices.
                    SplitPay("RegisterButton", IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt);
                    return paySuccess;
            }

            // Results that the switch does not handle are matched by enum name as text. Renaming
            // these members breaks the matches without a compile error.
            if (paymentModeWindow.Result.ToString() == "FirstPayTSW")
            {
                try
                {
                    // The flag is cleared before processing starts, and nothing else in this
                    // branch reads it.
                    if (Is1pxWindowOpen)
                    {
                        Is1pxWindowOpen = false;
                    }
                    // The processing state wraps the ProcessForTSW call, and it ends before the
                    // result is examined.
                    StartTransactionProcessing2();
                    PaymentModel = new PaymentsViewModel();
                    PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                    // ProcessForTSW returns null, so this branch shows the message and releases
                    // quick-pay callers.
                    PaymentTransactionResult t = ProcessForTSW();
                    TransactionProcessingFinished2();
                    if (t != null)
                    {
                        // A non-null result would be stored on PaymentModel and complete the order
                        // through the success path.
                        PaymentModel.Result = t;
                        OnPaymentModelEventReceivedFromSubscriber(
                            PaymentModelStateChangedEvent.PaymentProcessingSucceeded,
                            false);
                        return paySuccess;
                    }
                    else
                    {
                        // The information box is modal, so the quick-pay release below happens
                        // only after it is dismissed.
                        MessageBox.Show(Resources.MsgLog, Resources.Payment, MessageBoxButton.OK,
                                   MessageBoxImage.Information);
                        if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                        {
                            if (EventAggregator != null)
                            { EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null); }
                        }
                        return paySuccess;
                    }
                }
                catch (Exception e)
                {
                    // On an exception the processing state is cleared for all listeners, and
                    // quick-pay callers get the null placed-order event.
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                    if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                    {
                        if (EventAggregator != null)
                        { EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null); }
                    }
                    return paySuccess;
                }
            }
            else if (paymentModeWindow.Result.ToString() == "FirstPayManual")
            {
                // The card window gets the customer, the register tab and the order. Its
                // DataContext is set to the window itself so that its bindings resolve against its
                // own properties.
                DialogWindows.ManualCardWindowCardConnect manualCardWindow = new DialogWindows.ManualCardWindowCardConnect(POSOrder.Customer, registerTabNumber, POSOrder);
                manualCardWindow.Owner = Application.Current.MainWindow;
                manualCardWindow.DataContext = manualCardWindow;
                manualCardWindow.ShowDialog();

                // Ok means the card details were typed (CCInformation). CardSwipe means a card was
                // swiped in the window, and then both CCInformation and CardData are kept.
                switch (manualCardWindow.Result)
                {
                    case CardSwipeDialogResult.Ok:
                        StartTransactionProcessing2();
                        PaymentModel = new PaymentsViewModel();
                        PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                        PaymentModel.CardInfo = manualCardWindow.CCInformation;
                        // An anonymous order takes the cardholder's first and last name from the
                        // window.
                        if (IsOrderAnonymous(Order))
                        {
                            Order.Customer.FirstName = (manualCardWindow.GetCardHolderFirstName());
                            Order.Customer.LastName = (manualCardWindow.GetCardHolderLastName());
                        }
                        // The order is saved as incomplete before the charge.
                        // OrderCreatedForManualPayment charges the card, and only a recorded
                        // success sets IsCompleted to true.
                        Order.IsCompleted = false;
                        new DataAccessHelper.OrderDataAccess().CreateOrder(Order, OrderCreatedForManualPayment);
                        break;
                    case CardSwipeDialogResult.CardSwipe:
                        StartTransactionProcessing2();
                        PaymentModel = new PaymentsViewModel();
                        PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                        PaymentModel.CardInfo = manualCardWindow.CCInformation;
                        // CardData marks the sale as a swipe for OrderCreatedForManualPayment,
                        // which prefers it over the typed card info.
                        PaymentModel.CardData = manualCardWindow.CardData;
                        if (IsOrderAnonymous(Order))
                        {
                            Order.Customer.FirstName = PaymentModel.CardData.FirstName;
                            Order.Customer.LastName = PaymentModel.CardData.LastName;
                        }
                        Order.IsCompleted = false;
                        new DataAccessHelper.OrderDataAccess().CreateOrder(Order, OrderCreatedForManualPayment);

                        break;
                    // A cancelled card window releases only quick-pay and charge-now callers, and
                    // only when an event aggregator exists.
                    default:
                        if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                        {
                            if (EventAggregator != null)
                            {
                                EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                            }
                        }
                        break;
                }

            }
            else if (paymentModeWindow.Result.ToString() == "FirstPayKSNMagtek")
            {
                // The swipe window gets the chosen result so it can tell which reader flow was
                // picked.
                CardSwipeWindow cardSwipeWindow = new CardSwipeWindow(paymentModeWindow.Result);
                cardSwipeWindow.Owner = Application.Current.MainWindow;
                cardSwipeWindow.ShowDialog();

                // A swipe fills only CardData; CardInfo stays unset on the new PaymentsViewModel,
                // so the swipe or KSN path is used for the charge.
                if (cardSwipeWindow.Result == CardSwipeDialogResult.Ok)
                {
                    StartTransactionProcessing2();
                    PaymentModel = new PaymentsViewModel();
                    PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                    PaymentModel.CardData = cardSwipeWindow.CardData;
                    if (IsOrderAnonymous(Order))
                    {
                        Order.Customer.FirstName = PaymentModel.CardData.FirstName;
                        Order.Customer.LastName = PaymentModel.CardData.LastName;
                    }
                    Order.IsCompleted = false;
                    new DataAccessHelper.OrderDataAccess().CreateOrder(Order, OrderCreatedForManualPayment);
                }
                else
                {
                    // When the swipe is not accepted, the release rules are the same as for a
                    // cancelled manual card window.
                    if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                    {
                        if (EventAggregator != null)
                        {
                            EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                            EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                        }
                    }
                }

            }
            else if (paymentModeWindow.Result.ToString() == "FirstPayManualWithoutConvenienceFee")
            {
                // The no-fee flag is set before the window opens. The flow then matches
                // FirstPayManual, except that a swiped card's holder name comes from the window's
                // name getters rather than from CardData.
                POSOrder.isSelectedManualCardWithoutConvenienceFees = true;
                DialogWindows.ManualCardWindowCardConnect manualCardWindow = new DialogWindows.ManualCardWindowCardConnect(POSOrder.Customer, registerTabNumber, POSOrder);
                manualCardWindow.Owner = Application.Current.MainWindow;
                manualCardWindow.DataContext = manualCardWindow;
                manualCardWindow.ShowDialog();

                switch (manualCardWindow.Result)
                {
                    case CardSwipeDialogResult.Ok:
                        StartTransactionProcessing2();
                        PaymentModel = new PaymentsViewModel();
                        PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                        PaymentModel.CardInfo = manualCardWindow.CCInformation;
                        if (IsOrderAnonymous(Order))
                        {
                            Order.Customer.FirstName = (manualCardWindow.GetCardHolderFirstName());
                            Order.Customer.LastName = (manualCardWindow.GetCardHolderLastName());
                        }
                        Order.IsCompleted = false;
                        new DataAccessHelper.OrderDataAccess().CreateOrder(Order, OrderCreatedForManualPayment);
                        break;
                    case CardSwipeDialogResult.CardSwipe:
                        StartTransactionProcessing2();
                        PaymentModel = new PaymentsViewModel();
                        PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
                        PaymentModel.CardInfo = manualCardWindow.CCInformation;
                        PaymentModel.CardData = manualCardWindow.CardData;
                        if (IsOrderAnonymous(Order))
                        {
                            Order.Customer.FirstName = manualCardWindow.GetCardHolderFirstName();
                            Order.Customer.LastName = manualCardWindow.GetCardHolderLastName();
                        }
                        Order.IsCompleted = false;
                        new DataAccessHelper.OrderDataAccess().CreateOrder(Order, OrderCreatedForManualPayment);
                        break;
                    default:
                        if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                        {
                            if (EventAggregator != null)
                            {
                                EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                                EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                            }
                        }
                        break;
                }
            }
            // Text-matched results and unknown results end here with false; their outcome arrives
            // through callbacks.
            return paySuccess;
        }

        #endregion BELBEMEX

        #region Payment Mode Window Handlers

        /// <summary>
        /// Item department names are compared with the department's name by ordinal, case-sensitive
        /// equality. For example, "Pro Shop" does not match "pro shop".
        /// </summary>
        private bool IsDepartmentInOrder(ManageDepartment department)
        {
            return POSOrder.Items.Select(i => i.DepartmentName).Contains(department.Name);
        }

        /// <summary>
        /// A voucher with no departments fits any order. Otherwise every ID in the set must be
        /// among its departments. For example, a voucher for {3, 5} fits the set {3} but not {3,
        /// 8}. An empty set always fits, because All over no items is true.
        /// </summary>
        private static bool IsVoucherValidForDepartments(POSApp.Data.DataModels.Voucher voucher, HashSet<long> departmentIdSet)
        {
            return departmentIdSet.All(id => voucher.VoucherDepartments.Count() == 0 || voucher.VoucherDepartments.Any(d => d.DepartmentId == id));
        }

        /// <summary>
        /// Only the first contribution entry takes the selected charity's ID. An empty list or no
        /// selection leaves everything unchanged.
        /// </summary>
        private void CharityContributionSelectionChanged(POSApp.DialogWindows.PaymentModeWindow2 paymentModeWindow)
        {
            if (CharityContributiondetails.Count > 0)
            {
                var selectedCharity = paymentModeWindow.SelectedCharityContribution;
                if (selectedCharity != null)
                {
                    CharityContributiondetails[0].CharityID = selectedCharity.Id;
                }
            }
        }

        /// <summary>
        /// A cancelled payment window matters only to the tee-sheet quick-pay and charge-now
        /// callers, which wait on the placed-order event.
        /// </summary>
        private void PaymentModeWindow_Cancelled(object sender, RoutedEventArgs e)
        {
            if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
            {
                if (EventAggregator != null)
                {
                    EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                    EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                }
            }
        }

        /// <summary>
        /// The release runs before the window is closed.
        /// </summary>
        private void TswPaymentOption_Cancelled(object sender, RoutedEventArgs e)
        {
            PaymentModeWindow_Cancelled(sender, e);
            tSWPaymentOption.Close();
        }

        #endregion Payment Mode Window Handlers

        #endregion PaymentMode

        /// <summary>
        /// Starts as an empty list, so the count check in CharityContributionSelectionChanged can
        /// run before any contribution is added.
        /// </summary>
        public List<CharityContributiondetails> CharityContributiondetails { get; set; } = new List<CharityContributiondetails>();

        private MembershipIdWindow membershipIdWindow;

        /// <summary>
        /// Only a successful deactivation closes the popup. On failure it stays open, so the user
        /// can try again or close it.
        /// </summary>
        private void ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag(object sender, EventArgs e)
        {
            if (objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
            {
                objMembershipFlagAlertPopup.Close();
            }
        }

        /// <summary>
        /// The membership-ID path subscribes this handler; it behaves exactly like the handler it
        /// calls.
        /// </summary>
        private void ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag1(object sender, EventArgs e)
        {
            ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag(sender, e);
        }

        /// <summary>
        /// Deactivate All asks the popup's view model to deactivate the flags, and
        /// AfterDeactivateFlag reports the result.
        /// </summary>
        private void DeactivateAllBtn_Click(object sender, RoutedEventArgs e)
        {
            objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.OnDeactivateFlag();
        }

        /// <summary>
        /// The split-payment path subscribes this handler; it behaves exactly like
        /// DeactivateAllBtn_Click.
        /// </summary>
        private void DeactivateAllBtn_Click1(object sender, RoutedEventArgs e)
        {
            DeactivateAllBtn_Click(sender, e);
        }

        #region ValidateMemberShipId
        /// <summary>
        /// The request's payment methods, payment type and membership ID are replaced only after
        /// the server accepts the ID. The order is then placed from the flag check's callback.
        /// </summary>
        private void ValidateMemberShipId(POSApp.Data.DataModels.CreateOrderRequestBody orderRequestBody, POSApp.DialogWindows.PaymentModeWindow2 paymentModeWindow)
        {
            // Without network access the method returns at once, and none of the release events
            // below are published.
            if (!WebApiCommunication.CheckNetworkConnectivity())
            {
                return;
            }
            // The check sends the MemberShipID property, the club ID and the raw text from the
            // window's text box.
            OrderDataAccess.ValidateCreditorVoucher(MemberShipID, Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId), membershipIdWindow.TextBoxMembershipId.Text,
                                 ((x) =>
                                 {
                                     // A null body, a Status other than 1 or an unavailable record
                                     // all go to the message and release path.
                                     var membershipIdAvailabilityResponse = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse>(x.Content);
                                     if (membershipIdAvailabilityResponse != null && membershipIdAvailabilityResponse.Status == 1 && membershipIdAvailabilityResponse.Record.Availabilty == true)
                                     {
                                         // The single payment method uses the "membership_id"
                                         // code. Its Payment pair holds 0 and the ID entered in
                                         // the window.
                                         var membershipIdpaymentMethods = CreatePaymentMethodForOrder3("membership_id");

                                         membershipIdpaymentMethods.Payment = new Dummy<int, string>(0, membershipIdWindow.MembershipId);
                                         // PaymentMethods2 is replaced, not appended to, so the
                                         // membership ID is the order's only payment method.
                                         orderRequestBody.PaymentMethods2 = new List<PaymentMethods2> { membershipIdpaymentMethods };
                                         orderRequestBody.PaymentType = CommonConstants.PaymentMethod.MembershipPayment;
                                         orderRequestBody.MemberShipID = membershipIdWindow.MembershipId;

                                         // The flag check sends the view model's MembershipsIds
                                         // with the grand total, as the split path does.
                                         object bodyContent = new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, membershipIds = MembershipsIds, total = orderRequestBody.GrandTotal };
                                         POSDataAccess.GetActiveMembershipFlags(bodyContent, (response) =>
                                         {
                                             var flagMemberResponse = JsonConvert.DeserializeObject<FlagMemberResponse>(response.Content);
                                             // Any non-success Status or an unavailable record
                                             // skips the popup and places the order. A record
                                             // whose MembershipFlags is null also places the
                                             // order.
                                             if (flagMemberResponse.Status == 1 && flagMemberResponse.Record.Availabilty && flagMemberResponse.Record.MembershipFlags != null)
                                             {
                                                 if (flagMemberResponse.Record.MembershipFlags != null)
                                                 {
                                                     if (flagMemberResponse.Record.MembershipFlags.Count > 0)
                                                     {
                                                         // The popup is built and wired as in the split path,
                                                         // with the main window as its owner.
                                                         objMembershipFlagAlertPopup = new MembershipFlagAlertPopup(MembershipsIds, null, orderRequestBody.GrandTotal);
                                                         if (!ApplicationData.Instance.CanDeleteFlags())
                                                         {
                                                             objMembershipFlagAlertPopup.DeactivateAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                                                         }
                                                         objMembershipFlagAlertPopup.DeactivateAllBtn.Click += new RoutedEventHandler(DeactivateAllBtn_Click);
                                                         objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag1;
                                                         objMembershipFlagAlertPopup.Owner = Application.Current.MainWindow;
                                                         objMembershipFlagAlertPopup.ShowDialog();
                                                         if (!objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
                                                         {
                                                             // If the flags were not deactivated the order is
                                                             // abandoned here, and the processing state and
                                                             // quick-pay waiters are released.
                                                             EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                                                             if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                                                             {
                                                                 if (EventAggregator != null)
                                                                 { EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null); }
                                                             }
                                                             TransactionProcessingFinished2();
                                                             return;
                                                         }
                                                     }
                                                     // The order is placed with the membership window's
                                                     // print choices and the view model's
                                                     // AlreadyAppliedPayments.
                                                     PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                                 }
                                             }
                                             else
                                             {
                                                 // Any other flag answer places the order without a
                                                 // popup.
                                                 PlaceOrder2(orderRequestBody, paymentModeWindow.ShouldPrintReciept, paymentModeWindow.ShouldPrintMerchantReceipt, paymentModeWindow.ShouldPrintCustomerReceipt, AlreadyAppliedPayments);
                                             }
                                         });
                                     }
                                     else
                                     {
                                         // The server's message is shown when there is one; a null
                                         // response gives an empty message box.
                                         MessageBox.Show(membershipIdAvailabilityResponse?.Message, Resources.Fenvoria, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                         EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
                                         if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
                                         {
                                             if (EventAggregator != null)
                                             { EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null); }
                                         }
                                         TransactionProcessingFinished2();
                                     }
                                 }));
        }
        #endregion ValidateMemberShipId

        #region FirstPay card payment

        public bool PaymentCancelled { get; set; }

        /// <summary>
        /// Releases the quick-pay flows that wait on an order whose card payment was cancelled.
        /// </summary>
        private void UnlockOrder(CreateOrderRequestBody order)
        {
            // TransactionProcessEvent(false) is always published. The placed-order event with null
            // goes only to quick-pay and charge-now callers, when an event aggregator exists.
            EventBroadcastManager.Instance.EventAggregator.GetEvent<TransactionProcessEvent>().Publish(false);
            if (POSOrder.ISQuickPayFromTeeSheet || POSOrder.ISCashChargeNowPayment)
            {
                if (EventAggregator != null)
                {
                    EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Publish(null);
                }
            }
        }

        /// <summary>
        /// A card swiped in the charge-now dialog: the order is created, then the swiped card is charged.
        /// </summary>
        private void CardSwipeDetected(object sender, CardSwipeEventHandlerArguments e)
        {
            // The print choice comes from the swipe event. The new PaymentsViewModel replaces any
            // earlier one, with its answer handler attached.
            IsshouldPrintReceipt = e.ShouldPrintReceipt;
            PaymentModel = new PaymentsViewModel();
            PaymentModel.PaymentsModelEvent += FirstPayPaymentModelEventRaised;
            // The sender is used as CardData only when it is one; otherwise CardData stays null.
            PaymentModel.CardData = sender as CardData;
            // Order is rebuilt by CreateOrder, saved as incomplete, and charged by
            // OrderCreatedForManualPayment once the server responds.
            Order = CreateOrder();
            Order.IsCompleted = false;
            StartTransactionProcessing2();
            new DataAccessHelper.OrderDataAccess().CreateOrder(Order, OrderCreatedForManualPayment);
        }

        /// <summary>
        /// Charges the entered (CardInfo) or swiped (CardData) card of PaymentModel for the created order.
        /// </summary>
        private void OrderCreatedForManualPayment(CreateOrderResponseBody orderResponse)
        {
            // InitiateSinglePayment has already set Order.ID and opened the pending payment before
            // this request is built.
            InitiateSinglePayment(orderResponse, PaymentMethodEnum.FirstPayPayment, () =>
            {
                // The merchant key and processor ID come from the FirstPay sale account and are
                // null when there is none.
                var firstPayAccount = Models.CommonFunctions.GetFPAccountForSale();
                var request = new POSApp.Data.DataModels.FirstPay.FirstPayReqeust
                {
                    merchantKey = firstPayAccount?.RestAPIMerchantKey,
                    processorId = firstPayAccount?.RestAPIProcessorID,
                    orderId = Order.ID.ToString(),
                    transactionAmount = Order.GrandTotal.ToString(),
                    ownerName = Order.Customer?.FirstName + " " + Order.Customer?.LastName
                };
                var firstPayDataAccess = new FirstPayDataAccess();
                var card = PaymentModel.CardData;
                // A swipe that has a usable KSN skips card-number parsing and tokenization.
                if (card != null && (card.CanAttemptPaymentWithKSN || card.IsHIDSwipeKSNUsable()))
                {
                    // An encrypted swipe is sent with its KSN as it is; there is no token step.
                    request.ksn = card.KSN;
                    request.magData = card.MagDataForKSN;
                    firstPayDataAccess.Purchase(request, FirstPaySaleCompleted, FirstPaySaleFailed);
                    return;
                }
                if (card != null)
                {
                    // A plain swipe: the expiry is the YYMM at the start of track 1's third '^'
                    // field, the card number is track 2 before '=' without its ';' sentinel.
                    var expiry = card.Track1.Split('^')[2];
                    // For example, a third track-1 field that starts with "2712" gives an expiry
                    // year of "27" and a month of "12".
                    request.cardNumber = card.Track2.Split('=')[0].TrimStart().Replace(";", "");
                    request.cardExpYear = expiry.Substring(0, 2);
                    request.cardExpMonth = expiry.Substring(2, 2);
                }
                else
                {
                    // Typed card details are used when no swipe is present.
                    request.cardNumber = PaymentModel.CardInfo?.CCNumber;
                    request.cardExpMonth = PaymentModel.CardInfo?.ExpirationMonth;
                    request.cardExpYear = PaymentModel.CardInfo?.ExpirationYear;
                }
                // The card number is cleared once the token arrives, so the purchase carries only
                // the token. A token failure reaches FirstPaySaleFailed, just as a purchase
                // failure does.
                firstPayDataAccess.GenerateFirstPayCCToken(request, token =>
                {
                    request.cardNumber = null;
                    request.creditCardToken = token.creditCardToken;
                    firstPayDataAccess.Purchase(request, FirstPaySaleCompleted, FirstPaySaleFailed);
                }, FirstPaySaleFailed);
            });
        }

        /// <summary>
        /// The gateway's answer to a FirstPay card sale is recorded on the order's payment, as the
        /// split FirstPay tab records it; an approval then completes the order.
        /// </summary>
        private void FirstPaySaleCompleted(POSApp.Data.DataModels.FirstPay.FirstPaySaleResponse response)
        {
            // Success needs isSuccess to be exactly "true". A null response or any other value
            // counts as Failed.
            var status = response?.isSuccess == "true" ? CommonConstants.PaymentMethodStatus.Success : CommonConstants.PaymentMethodStatus.Failed;
            if (status != CommonConstants.PaymentMethodStatus.Success)
            {
                // The error box is queued on the UI thread and does not stop the recording below,
                // so a failed sale is still written to the payment.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    MessageBox.Show(string.Join(Environment.NewLine, response?.errorMessages ?? new List<string>()), Resources.Payment, MessageBoxButton.OK, MessageBoxImage.Hand)));
            }
            // The response is stored whole as JSON, along with its auth code, reference number and
            // card type. AmountPaid is the order's grand total.
            var details = new FirstPayResponseDetails
            {
                FirstPaySTIN = "FirstPayToken:",
                FirstPayJsonResponse = JsonConvert.SerializeObject(response),
                FirstPayApprovalCode = response?.data?.authCode,
                FirstPayReferenceNumber = response?.data?.referenceNumber,
                CardType = response?.data?.cardType,
                PaymentStatus = status,
                AmountPaid = Order.GrandTotal
            };
            RecordSinglePayment(details, status, PaymentMethodEnum.FirstPayPayment, Models.CommonFunctions.GetFPAccountForSale());
        }

        /// <summary>
        /// Gateway errors are joined one per line. The failure is then reported on the UI thread,
        /// and that unlocks the order.
        /// </summary>
        private void FirstPaySaleFailed(POSApp.Data.DataModels.FirstPay.FirstPayErrorResponse error)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageBox.Show(string.Join(Environment.NewLine, error?.errors?.Select(e => e.message) ?? new List<string>()), Resources.Payment, MessageBoxButton.OK, MessageBoxImage.Hand);
                OnPaymentModelEventReceivedFromSubscriber(PaymentModelStateChangedEvent.PaymentProcessingFailed, false);
            }));
        }

        /// <summary>
        /// Takes the payment for the created order on the FirstPay terminal.
        /// </summary>
        private void OrderCreatedForSinglePayment(CreateOrderResponseBody orderResponse)
        {
            // The handler is assigned, not added, before the socket connects. This sale's answer
            // therefore replaces any earlier handler and reaches only this order.
            InitiateSinglePayment(orderResponse, PaymentMethodEnum.FirstPayPayment, () =>
            {
                Handler.WebSocketHelper.FirstPayResponseEvent = (sender, args) =>
                {
                    var details = sender as FirstPayResponseDetails;
                    // A null detail or any non-success status is recorded as Failed.
                    RecordSinglePayment(details, details?.PaymentStatus == CommonConstants.PaymentMethodStatus.Success ? CommonConstants.PaymentMethodStatus.Success : CommonConstants.PaymentMethodStatus.Failed,
                        PaymentMethodEnum.FirstPayPayment, Models.CommonFunctions.GetFPAccountForSale());
                };
                Handler.WebSocketHelper.instance.ConnectToWebSocket(Order.GrandTotal, Order.ID, FirstPayTerminalType.TerminaliSC250);
            });
        }

        /// <summary>
        /// Takes the payment for the created order on the SoundPayments terminal.
        /// </summary>
        private void OrderCreatedForSoundPaymentsSinglePayment(CreateOrderResponseBody orderResponse)
        {
            // The response event stores the terminal's answer in terminalSaleResponse. The sale
            // runs only when CheckConnection succeeds, because && skips ProcessPayment otherwise.
            var handler = Handler.SoundPaymentsHandler.instance;
            Handler.SoundPaymentsHandler.SoundPaymentsResponseEvent = (sender, args) => terminalSaleResponse = sender;
            PayCreatedOrderOnTerminal(orderResponse, PaymentMethodEnum.SoundPayments, (amount, orderId) => handler.CheckConnection() && handler.ProcessPayment(amount, orderId, CommonConstants.SPTransType.SALE));
        }

        /// <summary>
        /// Takes the payment for the created order on the PAX terminal.
        /// </summary>
        private void OrderCreatedForPOSLinkPaxSinglePayment(CreateOrderResponseBody orderResponse)
        {
            // The PAX answer is captured in the same field as SoundPayments, and the sale's bool
            // result decides success.
            Handler.POSLinkPaxPaymentsHandler.POSLinkPaxPaymentsResponseEvent = (sender, args) => terminalSaleResponse = sender;
            PayCreatedOrderOnTerminal(orderResponse, PaymentMethodEnum.POSLinkPayments, (amount, orderId) => Handler.POSLinkPaxPaymentsHandler.instance.ProcessPayment(amount, orderId, CommonConstants.POSLinkTransType.SALE));
        }

        /// <summary>
        /// What the SoundPayments or PAX handler answered for the running sale (its response event).
        /// </summary>
        private object terminalSaleResponse;

        /// <summary>
        /// Runs the terminal's sale for the created order off the UI thread and records its answer.
        /// </summary>
        private void PayCreatedOrderOnTerminal(CreateOrderResponseBody orderResponse, PaymentMethodEnum paymentMethod, Func<decimal, long, bool> sale)
        {
            // The amount and ID are read before the background task starts, so the sale uses this
            // moment's values.
            InitiateSinglePayment(orderResponse, paymentMethod, () =>
            {
                var amount = Order.GrandTotal;
                var orderId = Order.ID;
                // The previous sale's answer is cleared, so a missing answer is recorded as null
                // rather than as an old response.
                terminalSaleResponse = null;
                // The terminal call blocks, so it runs on a thread-pool thread.
                // RecordSinglePayment gets whatever the response event has stored by the time the
                // sale returns.
                System.Threading.Tasks.Task.Run(() =>
                {
                    var paid = sale(amount, orderId);
                    RecordSinglePayment(terminalSaleResponse, paid ? CommonConstants.PaymentMethodStatus.Success : CommonConstants.PaymentMethodStatus.Failed, paymentMethod, null);
                });
            });
        }

        /// <summary>
        /// Takes the created order's ID and starts its pending payment, as the split tabs do, so
        /// the sale's answer can be recorded on it; charge then takes the payment.
        /// </summary>
        private void InitiateSinglePayment(CreateOrderResponseBody orderResponse, PaymentMethodEnum paymentMethod, Action charge)
        {
            // A create-order answer without a record fails the payment, which unlocks the order.
            // No pending payment is opened.
            if (orderResponse?.Record == null)
            {
                OnPaymentModelEventReceivedFromSubscriber(PaymentModelStateChangedEvent.PaymentProcessingFailed, false);
                return;
            }
            // The saved ID is copied onto Order, so the pending payment and the sale both refer to
            // the order on the server.
            Order.ID = orderResponse.Record.ID;
            // The pending payment uses the chosen method and the full grand total.
            InitiatePaymentBeforeComplete(SetPaymentMethodsBeforeComplete(paymentMethod, Order.GrandTotal), paymentResponse =>
            {
                // If the server refuses the pending payment, the charge is not attempted. The
                // response is still raised, and the failure is reported on the UI thread.
                if (paymentResponse?.Status != 1 || paymentResponse.Record == null)
                {
                    PaymentCompleteEventRaised(paymentResponse);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => OnPaymentModelEventReceivedFromSubscriber(PaymentModelStateChangedEvent.PaymentProcessingFailed, false)));
                    return;
                }
                // The accepted payment details are applied to the POS before the charge starts.
                UpdatePaymentDetailsOnPOS(paymentResponse);
                charge();
            });
        }

        /// <summary>
        /// Records the sale's answer on the order's pending payment (SetPaymentMethodsAfterComplete
        /// and UpdatePaymentAfterComplete, as the split tabs do); a successful payment that the
        /// server recorded then completes the order.
        /// </summary>
        private void RecordSinglePayment(object response, string status, PaymentMethodEnum paymentMethod, FirstPayAccount firstPayAccount)
        {
            // The sale's answer is attached to the pending payment with the grand total, status
            // and method. FirstPay sales also pass their account.
            UpdatePaymentAfterComplete(SetPaymentMethodsAfterComplete(response, Order.GrandTotal, status, paymentMethod, firstPayAccount), paymentResponse =>
            {
                PaymentCompleteEventRaised(paymentResponse);
                // The order completes only when the sale succeeded and the server answered with
                // Status 1. For example, an approved sale that the server answers with Status 0 is
                // reported as failed.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    OnPaymentModelEventReceivedFromSubscriber(status == CommonConstants.PaymentMethodStatus.Success && paymentResponse?.Status == 1
                        ? PaymentModelStateChangedEvent.PaymentProcessingSucceeded
                        : PaymentModelStateChangedEvent.PaymentProcessingFailed, false)));
            });
        }

        /// <summary>
        /// The notice window of the terminal that takes the sale; it closes when the sale ends.
        /// </summary>
        private Window terminalPaymentWindow;

        /// <summary>
        /// Shows the terminal's notice window and creates the order; orderCreated takes the
        /// payment on the terminal.
        /// </summary>
        private void PayOnTerminal(Window window, string messageName, Action<CreateOrderResponseBody> orderCreated)
        {
            // The window is kept so that OnPaymentModelEventReceivedFromSubscriber can close it
            // when the sale ends.
            terminalPaymentWindow = window;
            window.Owner = Application.Current.MainWindow;
            // Windows that lack the named message block or a ButtonClose are shown without the
            // text or the close handler.
            if (window.FindName(messageName) is System.Windows.Controls.TextBlock message)
            {
                message.Text = "Order has been created / updated and payment process has been started.";
            }
            if (window.FindName("ButtonClose") is System.Windows.Controls.Button close)
            {
                // The close button only closes the notice; it does not cancel the sale.
                close.Click += (sender, e) => window.Close();
            }
            // Show is not modal, so order creation starts while the notice stays open.
            window.Show();
            StartTransactionProcessing2();
            new DataAccessHelper.OrderDataAccess().CreateOrder(Order, orderCreated);
        }

        /// <summary>
        /// Takes cash for the order. The total is rounded by the terminal's cash rounding rule, the
        /// cash window asks for the cash received, and the rounding adjustment goes with the order.
        /// </summary>
        private void PayByCash(int registerTabNumber)
        {
            // When no rounding result comes back, the cash window asks for the unrounded grand
            // total.
            var rounding = CashRoundingHelper.Calculate(Order.GrandTotal, ApplicationData.Instance.CashRoundingRule);
            var cashWindow = new CashModeWindow(rounding?.RoundedTotal ?? Order.GrandTotal, registerTabNumber, POSOrder) { Owner = Application.Current.MainWindow };
            cashWindow.ShowDialog();
            // Any result other than Ok unlocks the order, and nothing is placed.
            if (cashWindow.Result != CashDialogResult.Ok)
            {
                UnlockOrder(Order);
                return;
            }
            Order.PaymentType = CommonConstants.PaymentMethod.CashPayment;
            Order.CashReceived = cashWindow.CashRecieved;
            // The rounding detail travels with the order, and AccountType is set to 0 for cash.
            Order.CashRounding = CashRoundingHelper.BuildCashRoundingDetail(rounding);
            Order.AccountType = 0;
            PlaceOrder2(Order, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, AlreadyAppliedPayments);
        }

        /// <summary>
        /// Charges a card saved in the customer's wallet; the order is placed when the charge is
        /// confirmed (CustomerWalletModeWindow_OnEndTransactionFinished).
        /// </summary>
        private void PayByCustomerWallet()
        {
            // The modal wallet window returns the text result and the chosen wallet ID.
            customerWalletModeWindow = new CustomerWalletModeWindow(POSOrder) { Owner = Application.Current.MainWindow };
            customerWalletModeWindow.ShowDialog();
            // A wallet ID of 0 is treated as no wallet chosen, even when the result is Ok.
            if (customerWalletModeWindow.Result != "Ok" || customerWalletModeWindow.WalletId == 0)
            {
                UnlockOrder(Order);
                return;
            }
            // The processing state starts before the charge request is sent. The request carries
            // the club, the customer, the wallet and the grand total.
            StartTransactionProcessing2();
            var body = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                customerId = Order.Customer?.CustomerId,
                customerWalletId = customerWalletModeWindow.WalletId,
                amount = Order.GrandTotal
            };
            // The charge response is handled on the UI thread, where
            // CustomerWalletModeWindow_OnEndTransactionFinished continues the sale.
            POSDataAccess.PaymentByCustomerWallet(body, response =>
                Application.Current.Dispatcher.BeginInvoke(new Action(() => CustomerWalletModeWindow_OnEndTransactionFinished(response))));
        }

        /// <summary>
        /// The card gateway's answer raised by PaymentModel (a BasysPaymentResponse).
        /// </summary>
        private void FirstPayPaymentModelEventRaised(object response, EventArgs args)
        {
            // A response that is not a BasysPaymentResponse counts as not approved, and the
            // message box then shows an empty message.
            var paymentResponse = response as BasysPaymentResponse;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (paymentResponse != null && paymentResponse.Result == BasysPaymentStatus.Approved)
                {
                    // A new empty result is stored before the success event so that completion
                    // finds a non-null result.
                    PaymentModel.Result = new PaymentTransactionResult();
                    OnPaymentModelEventReceivedFromSubscriber(PaymentModelStateChangedEvent.PaymentProcessingSucceeded, false);
                }
                else
                {
                    MessageBox.Show(paymentResponse?.RespMSG, Resources.Payment, MessageBoxButton.OK, MessageBoxImage.Hand);
                    OnPaymentModelEventReceivedFromSubscriber(PaymentModelStateChangedEvent.PaymentProcessingFailed, false);
                }
            }));
        }

        /// <summary>
        /// Completes the order once the card was charged (a terminal or FirstPay sale once its
        /// payment is recorded); otherwise (or when cancelled) unwinds the transaction state for the
        /// register and quick-pay callers.
        /// </summary>
        private void OnPaymentModelEventReceivedFromSubscriber(PaymentModelStateChangedEvent paymentEvent, bool isCancelled)
        {
            // The processing state ends first, on every outcome.
            TransactionProcessingFinished2();
            // The field is cleared before the close is queued, so a later event does not close the
            // same notice twice.
            var noticeWindow = terminalPaymentWindow;
            terminalPaymentWindow = null;
            if (noticeWindow != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(noticeWindow.Close));
            }
            // Only a success that was not cancelled marks the order complete and places it with
            // the order's own AlreadyAppliedPayments. Failures and cancels unlock it.
            if (paymentEvent == PaymentModelStateChangedEvent.PaymentProcessingSucceeded && !isCancelled)
            {
                Order.IsCompleted = true;
                PlaceOrder2(Order, IsshouldPrintReceipt, IsshouldPrintMarchantReceipt, IsshouldPrintCustomerReceipt, Order.AlreadyAppliedPayments);
                return;
            }
            UnlockOrder(Order);
        }

        /// <summary>
        /// A terminal (TSW) sale; no TSW terminal library is part of this build, so no terminal
        /// takes the payment and the result is null.
        /// </summary>
        private PaymentTransactionResult ProcessForTSW()
        {
            return null;
        }

        #endregion FirstPay card payment
    }
}
