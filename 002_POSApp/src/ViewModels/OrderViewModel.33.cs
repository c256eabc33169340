using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using POSApp.ViewModels.Payment;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Customer = POSApp.Data.DataModels.Customer;
using CreateOrderRequestBody = POSApp.Data.DataModels.CreateOrderRequestBody;
using POSApp.ApplicationModules.Logging;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds a quick payment order for one credit book: either a new voucher for the customer
        /// or a top-up deposit on an existing book (then customer and voucher are null). The order
        /// is put on the register and the payment options open, as for the multiple distribution.
        /// </summary>
        public async void CreditBookDistributionQuickPayment(CreditBookDistributionViewModel distributionViewModel, Customer customer, Voucher voucher, VoucherDeposit voucherDeposit, IEventAggregator eventAggregator)
        {
            try
            {
                EventAggregator = eventAggregator;
                // Fill the blank spaces so the order always has a proper Customer object.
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
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (!postOrderResult.Status)
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                var posOrder = (POSOrder)postOrderResult.ReturnObject;
                if (voucher != null)
                {
                    posOrder.CreditVouchers.Add(voucher);
                }
                if (voucherDeposit != null)
                {
                    posOrder.VoucherDeposits.Add(voucherDeposit);
                }
                posOrder.IsCreditBookDistributionPayment = true;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error("CreditBookDistributionQuickPayment: " + ex);
            }
        }

        /// <summary>
        /// What follows a successful sale on this register: receipts, vouchers, follow-up events
        /// and the tip and signature flow for the selected order.
        /// </summary>
        public Task HandleAfterPaymentResponse2(CreateOrderRequestBody orderRequestBody, CreateOrderResponseBody orderResponse, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool? isIntendedAsAPartialPayment, List<PaymentMethods2> alreadyAppliedPayments)
        {
            return ProcessCreateOrderResponseOnTransactionComplete(alreadyAppliedPayments, orderResponse, isIntendedAsAPartialPayment, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, POSOrder);
        }

        /// <summary>
        /// The same follow-up for a sale paid from another screen's payment window, for the order
        /// that screen paid.
        /// </summary>
        public Task HandleAfterPaymentResponseExternal(POSOrder order, CreateOrderRequestBody orderRequestBody, CreateOrderResponseBody orderResponse, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool isIntendedAsAPartialPayment, List<PaymentMethods2> alreadyAppliedPayments)
        {
            return PlacOrder(order ?? POSOrder, EventAggregator, orderResponse, alreadyAppliedPayments, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment);
        }

        /// <summary>
        /// Server answer to a whole-order payment: the payments applied before this one are kept so
        /// only the new ones are printed and offered for tip.
        /// </summary>
        private void HandleAfterOrderPaymentResponse(IRestResponse response, CreateOrderRequestBody orderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, List<PaymentMethods2> alreadyAppliedPayments)
        {
            if (alreadyAppliedPayments != null)
            {
                AlreadyAppliedPayments = alreadyAppliedPayments;
            }
            HandleResponse(response, orderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
        }

        /// <summary>
        /// Server answer to a split payment.
        /// </summary>
        private void HandleAfterSplitOrderPaymentResponse(IRestResponse response, CreateOrderRequestBody createOrderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool? isIntendedAsAPartialPayment)
        {
            HandleSplitPayResponse(response, createOrderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment);
        }

        /// <summary>
        /// Shows the flag alert when any of the memberships or customers has an active flag; the
        /// task ends when the alert is closed (or at once when there is nothing to show).
        /// </summary>
        public Task CheckIfMemberHasActiveFlags(List<string> membershipIds, List<string> customerIds)
        {
            var completion = new TaskCompletionSource<bool>();
            var memberships = membershipIds ?? new List<string>();
            var customers = (customerIds ?? new List<string>()).Where(x => !string.IsNullOrWhiteSpace(x) && x != "0").ToList();
            if (memberships.Count == 0 && customers.Count == 0)
            {
                completion.SetResult(false);
                return completion.Task;
            }
            POSDataAccess.GetActiveCustomerFlags(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, GrandTotal = 0m, MembershipsIds = memberships, CustomerIds = customers }, response =>
            {
                FlagMemberResponse flags = null;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        flags = JsonConvert.DeserializeObject<FlagMemberResponse>(response.Content);
                    }
                    catch (JsonException ex)
                    {
                        ApplicationLogger.Error("CheckIfMemberHasActiveFlags: " + ex.Message);
                    }
                }
                if (flags?.Status != 1 || flags.Record?.MembershipFlags == null || flags.Record.MembershipFlags.Count == 0)
                {
                    completion.TrySetResult(false);
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        var alert = new CustomerFlagAlertPopup(memberships, customers, 0);
                        if (!ApplicationData.Instance.CanDeleteFlags())
                        {
                            alert.DeactivateAllBtn.Visibility = Visibility.Collapsed;
                        }
                        alert.Owner = Application.Current.MainWindow;
                        alert.ShowDialog();
                    }
                    finally
                    {
                        completion.TrySetResult(true);
                    }
                }));
            });
            return completion.Task;
        }

        /// <summary>
        /// Refreshes whether this terminal's location has events that orders can be tracked with
        /// (asked on a timer); the register asks for an event on pay only when there are some.
        /// </summary>
        public void GetActiveEvents()
        {
            var course = ApplicationData.Instance.SelectedCourse;
            var terminal = ApplicationData.Instance.CurrentTerminal;
            if (course?.Club == null || terminal == null)
            {
                return;
            }
            var request = new EventSerachRequestModel
            {
                SearchTerm = "",
                ClubId = course.Club.ClubId,
                Page = 1,
                PageSize = 1,
                StartDate = DateTime.Today,
                EndDate = DateTime.Today,
                TerminalLocationId = terminal.TerminalLocationId
            };
            POSDataAccess.GetNonFinalizeEventForTracking(request, response =>
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                try
                {
                    var events = JsonConvert.DeserializeObject<BanquetEventResponse>(response.Content);
                    ApplicationData.Instance.AreEventsAvailableForEventTrackingWithOrders = events?.Record?.Events != null && events.Record.Events.Any();
                }
                catch (JsonException ex)
                {
                    ApplicationLogger.Error("GetActiveEvents: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Asks why the order is tax exempt and keeps the answer on the order; closing the window
        /// without saving leaves the reason empty.
        /// </summary>
        private void AddTaxExemptReasonInToExistingOrder()
        {
            if (POSOrder == null)
            {
                return;
            }
            var reasonWindow = new POSApp.DialogWindows.TaxExemptReasonWindow { Owner = Application.Current.MainWindow };
            reasonWindow.ShowDialog();
            if (reasonWindow.viewModel?.TaxExemptReasonBoxResult == MessageBoxResult.Yes)
            {
                POSOrder.TaxExemptReason = reasonWindow.viewModel.TaxExemptReasonText;
            }
        }

        /// <summary>
        /// Applies the selected discount's department rules line by line: each line of a
        /// department (or sub-department) with a percentage rule gets that percentage. Discounts
        /// without rules are applied to the order total, not to the lines.
        /// </summary>
        private void ApplyDiscountsToItems()
        {
            var rules = SelectedDiscount?.DepartmentRules;
            if (rules == null || rules.Count == 0)
            {
                return;
            }
            foreach (var item in MenuCollection.ToList())
            {
                var rule = rules.FirstOrDefault(r => r.ValuePercentage != null
                    && !string.IsNullOrEmpty(item.DepartmentName)
                    && (string.Equals(r.SelectedDepartment?.Name, item.DepartmentName, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(r.SelectedDepartment?.DepartmentName, item.DepartmentName, StringComparison.OrdinalIgnoreCase)));
                if (rule != null)
                {
                    ApplyDiscountRuleToItem(rule.ValuePercentage.Value, item);
                }
            }
            UpdateTotal();
        }

        /// <summary>
        /// The request that saves or pays the selected order as it stands.
        /// </summary>
        private CreateOrderRequestBody CreateOrder()
        {
            return POSOrder?.CreateOrderRequest();
        }

        /// <summary>
        /// Records who opened the cash drawer without a sale, when and on which terminal. There is
        /// no server route for this, so the record goes to the application log.
        /// </summary>
        public void SaveOpenRegisterData()
        {
            var user = ApplicationData.Instance.LockScreenUser ?? ApplicationData.Instance.CurrentUser;
            ApplicationLogger.Info("Open register (no sale): user " + user?.Id + " " + user?.FirstName + " " + user?.LastName
                + ", terminal " + ApplicationData.Instance.TerminalId + ", at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Takes one line (an item, tee booking, check-in, voucher, deposit, membership, punch
        /// card, tip or other line) off the selected order and recomputes the totals.
        /// </summary>
        public void RemoveItem(object item)
        {
            if (POSOrder == null || item == null)
            {
                return;
            }
            switch (item)
            {
                case POSApp.Models.OrderDetails line:
                    POSOrder.Items?.Remove(line);
                    MenuCollection.Remove(line);
                    break;
                case TeeBooking teeBooking:
                    POSOrder.TeeBookings?.Remove(teeBooking);
                    TeeBookings.Remove(teeBooking);
                    break;
                case TeeGroupBookingCheckin checkin:
                    POSOrder.TeeGroupBookingCheckins?.Remove(checkin);
                    TeeGroupBookingCheckins.Remove(checkin);
                    break;
                case Voucher voucher:
                    POSOrder.CreditVouchers?.Remove(voucher);
                    Vouchers.Remove(voucher);
                    break;
                case VoucherDeposit deposit:
                    POSOrder.VoucherDeposits?.Remove(deposit);
                    break;
                case MembershipPayment membership:
                    POSOrder.MembershipIds?.Remove(membership);
                    MembershipIds.Remove(membership);
                    break;
                case PunchCard punchCard:
                    POSOrder.PunchCards?.Remove(punchCard);
                    PunchCards.Remove(punchCard);
                    break;
                case Tip tip:
                    POSOrder.Tips?.Remove(tip);
                    break;
                case OrderLineItem orderLineItem:
                    POSOrder.OrderLineItems?.Remove(orderLineItem);
                    break;
                default:
                    return;
            }
            UpdateTotal();
            UpdateOrder();
        }

        /// <summary>
        /// Puts the selected order, as the panel now holds it, back in the register's lists and
        /// the offline copy.
        /// </summary>
        public void UpdateOrder()
        {
            if (POSOrder != null)
            {
                ApplicationData.Instance.UpdatePOSOrder(POSOrder);
            }
        }

        /// <summary>
        /// After lines were moved into another order, that order's tab (or its table's tab when
        /// it is a seat) becomes the selected one, with no intended seat picked.
        /// </summary>
        public void UpdateSeatsForMoveToExistingOrder()
        {
            if (POSOrder == null)
            {
                return;
            }
            var tab = POSOrder.PrimaryOrderId == null
                ? POSOrder
                : ApplicationData.Instance.POSOrders.FirstOrDefault(o => o.ID == POSOrder.PrimaryOrderId) ?? POSOrder;
            var index = ApplicationData.Instance.POSOrders.IndexOf(tab);
            if (index >= 0)
            {
                ApplicationData.Instance.SelectedPOSOrderIndex = index;
            }
            ApplicationData.Instance.SelectedIntendedOrderSeatIndex = -1;
            UpdateOrder();
        }
    }
}
