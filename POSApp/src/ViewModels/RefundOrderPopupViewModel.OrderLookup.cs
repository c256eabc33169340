/*
 * Handles the server's answer to a refund order lookup and turns it into the state the refund
 * popup shows. It deserializes the response, then sets how the card number is shown based on the
 * payment type. It sorts the ordered lines into plain items, tee bookings, tee group bookings,
 * event items and membership payments, and builds one RefundOrderDetails entry per refundable unit
 * in MenuItemsCollection. Tee booking deposits may first need a manager PIN. Lines already covered
 * by approved refunds are then marked Returned, notes are merged, and LoadCostDetails runs last on
 * the finished collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using RestSharp;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows;

namespace POSApp.ViewModels
{
    public partial class RefundOrderPopupViewModel : ViewModelBase
    {

        /// <summary>
        /// Callback for the order lookup request. Any exception while reading the response is
        /// caught, and then only IsBusy is cleared. Properties assigned before the failing step
        /// keep their new values.
        /// </summary>
        void GetOrdersResponse(IRestResponse response)
        {
            try
            {
                // The busy flag is cleared first, so the spinner stops whether or not the response
                // yields an order.
                IsBusy = false;
                // If Record or Order is missing, nothing besides IsBusy is changed and the popup
                // keeps its previous state.
                RefundOrderResponseBody refundOrderResponseBody = JsonConvert.DeserializeObject<RefundOrderResponseBody>(response.Content);
                if (refundOrderResponseBody.Record != null && refundOrderResponseBody.Record.Order != null)
                {
                    Order = refundOrderResponseBody.Record.Order;
                    // Card payments keep the gateway reply in the first payment method's
                    // JsonResponse. Its Value is JSON text, so it is parsed a second time to read
                    // the card number.
                    if (refundOrderResponseBody.Record.Order.PaymentTypeString == "poslinkpayments")
                    {
                        dynamic jData = refundOrderResponseBody.Record.Order.PaymentMethods2.FirstOrDefault().Payment.JsonResponse;
                        if (jData != null)
                        {
                            // The null-conditional chain leaves CardNum null when the parsed reply
                            // lacks BogusAccountNum. The field is still shown and instructions are
                            // enabled.
                            CardNum = JsonConvert.DeserializeObject<dynamic>(jData.Value)?.BogusAccountNum?.ToString();
                            HideCreditCardNum = Visibility.Visible;
                            UiInstructionIsEnabled = true;
                        }
                        else {
                            // In this branch UiInstructionIsEnabled is left at whatever value it
                            // already had. Only the final else branch turns it off.
                            HideCreditCardNum = Visibility.Collapsed;
                        }
                    }
                    else if (refundOrderResponseBody.Record.Order.PaymentTypeString == "soundpayments")
                    {
                        dynamic jData = refundOrderResponseBody.Record.Order.PaymentMethods2.FirstOrDefault().Payment.JsonResponse;
                        if (jData != null)
                        {
                            // As in the branch above, the null-conditional chain leaves CardNum
                            // null when MaskedPAN is missing.
                            CardNum = JsonConvert.DeserializeObject<dynamic>(jData.Value)?.MaskedPAN?.ToString();
                            HideCreditCardNum = Visibility.Visible;
                            UiInstructionIsEnabled = true;
                            
                        }
                        else
                        {
                            HideCreditCardNum = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // Payment types other than the two card gateways hide the card number and
                        // disable the refund instruction input.
                        HideCreditCardNum = Visibility.Collapsed;
                        UiInstructionIsEnabled = false;
                    }

                    // OrderInformation and Order refer to the same deserialized order object.
                    OrderInformation = refundOrderResponseBody.Record.Order;
                    var orders = refundOrderResponseBody.Record.Order.ItemsOrdered;
                    // The ObservableCollection constructor throws on a null source. A missing list
                    // in the response therefore jumps to the catch block, and the collections
                    // after it are not rebuilt.
                    OrderedItems = new ObservableCollection<OrderDetailMenuItem>(orders);
                    RefundedOrdersItems = new ObservableCollection<OrderDetail>(refundOrderResponseBody.Record.RefundedOrders);
                    RefundedOrders = new ObservableCollection<OrderRefundItem>(refundOrderResponseBody.Record.Order.OrderRefunds);
                    TeeBookingsList = new ObservableCollection<TeeBooking>(refundOrderResponseBody.Record.Order.TeeBookings);
                    EventItems = new ObservableCollection<OrderLineItem>(refundOrderResponseBody.Record.Order.OrderLineItems);
                    MembershipPayments = new ObservableCollection<MembershipPayment>(refundOrderResponseBody.Record.Order.MembershipPayments);
                    TeegroupBookings = new ObservableCollection<TeeGroupBookingCheckin>(refundOrderResponseBody.Record.Order.TeeGroupBookingCheckins);
                    // Rebuilt on every response, so entries from an earlier lookup never mix with
                    // this order's entries.
                    MenuItemsCollection = new ObservableCollection<RefundOrderDetails>();
                    // These four lists collect lines that are grouped or built separately after
                    // the main loop, rather than being loaded one by one in its final else branch.
                    List<long?> teeBookingsIds = new List<long?>();
                    var teeGroupBookings = new List<OrderDetailMenuItem>();
                    var eventItems = new List<OrderDetailMenuItem>();
                    var membershipPayments = new List<OrderDetailMenuItem>();

                    if (OrderedItems != null && OrderedItems.Count > 0)
                    {
                        //Refund from tee time
                        foreach (var orderedItem in OrderedItems)
                        {


                            // Tee booking member lines are grouped by booking. For example, lines
                            // with TeeBookingId 7, 7 and 9 leave teeBookingsIds as [7, 9].
                            if (orderedItem.ItemType == "GF_TeeBookingMemberOrderLine")
                            {
                                if (teeBookingsIds.Count == 0)
                                {
                                    teeBookingsIds.Add(orderedItem.Item.TeeBookingId);
                                }
                                // The Contains check keeps each booking id once, even when it was
                                // just added by the empty-list case above.
                                if (!(teeBookingsIds.Contains(orderedItem.Item.TeeBookingId)))
                                {
                                    teeBookingsIds.Add(orderedItem.Item.TeeBookingId);
                                }
                            }

                            // This check begins a new if/else chain, separate from the tee booking
                            // check above. A line's type is compared here even when it already
                            // matched the tee booking case.
                            if (orderedItem.ItemType == "GF_TeeGroupBookingCheckin")
                            {
                                if (teeGroupBookings.Count == 0)
                                {
                                    teeGroupBookings.Add(orderedItem);
                                }
                                // Contains keeps the same line from being queued twice for the
                                // group booking loop below.
                                if (!(teeGroupBookings.Contains(orderedItem)))
                                {
                                    teeGroupBookings.Add(orderedItem);
                                }
                            }

                            else if (orderedItem.ItemType == "GF_MembershipPayment")
                            {
                                if (membershipPayments.Count == 0)
                                {
                                    membershipPayments.Add(orderedItem);
                                }
                                if (!(membershipPayments.Contains(orderedItem)))
                                {
                                    membershipPayments.Add(orderedItem);
                                }
                            }

                            else if (orderedItem.ItemType == "GF_EventTransaction")
                            {
                                // Event lines marked "Deposite" are retagged as plain details and
                                // priced at their Amount. They still go into eventItems, because
                                // that branch has already been chosen.
                                if (orderedItem.Item.PaymentType == "Deposite") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                    orderedItem.UnitPrice = (double)orderedItem.Amount;
                                }
                               
                                if (eventItems.Count == 0)
                                {
                                    eventItems.Add(orderedItem);
                                }
                                if (!(eventItems.Contains(orderedItem)))
                                {
                                    eventItems.Add(orderedItem);
                                }
                            }

                            else
                            {
                                // Untyped lines and each of the line types below are retagged
                                // "GF_OrderDetails", so LoadOrderItems treats them as ordinary
                                // order details.
                                if (orderedItem.ItemType == null)
                                    orderedItem.ItemType = "GF_OrderDetails";
                                if (orderedItem.ItemType == "GF_MembershipRecurringBillingOrderLineItem") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_MinimumSpendCharge")
                                {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_GolfLeagueCheckin") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_EventOrderLine") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_EventRegistrationOrderLine") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_InventoryComboDetailOrderLine") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_CreditCardConvenienceFee") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_CreditVoucher") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                    // Refund vouchers are stored with a negative unit price, which
                                    // is flipped to positive; for example, -20 becomes 20. Other
                                    // vouchers take their price from Amount instead.
                                    if (orderedItem.Item.VoucherType == "Refund")
                                    {
                                        orderedItem.UnitPrice = Math.Abs(orderedItem.UnitPrice);
                                    }
                                    else {
                                        orderedItem.UnitPrice = (double)orderedItem.Amount;
                                    }
                                }
                                // Voucher deposits are priced from Amount rather than from their
                                // stored unit price.
                                if (orderedItem.ItemType == "GF_VoucherDeposit") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                    orderedItem.UnitPrice = (double)orderedItem.Amount;
                                }
                                if (orderedItem.ItemType == "GF_PunchCard") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                if (orderedItem.ItemType == "GF_LateFeeOrderLine") {
                                    orderedItem.ItemType = "GF_OrderDetails";
                                }
                                  // Each ordinary line gets its own entry keyed by its ID.
                                  // LoadOrderItems is given the possibly retagged ItemType.
                                  MenuItemsCollection.Add(new RefundOrderDetails { MenuItemId = orderedItem.ID, OrderItem = LoadOrderItems(orderedItem.ID, orderedItem.ItemType) });

                            }
                        }

                        //Get TeeBookingItemDetails
                        if (teeBookingsIds.Count != 0)
                        {
                            // Builds one summary per booking from all of its member lines. For
                            // example, two lines for booking 7 with UnitListPrice 30 and 25 give
                            // UnitPrice 55. Tax and ServiceCharge are summed the same way, and
                            // Quantity comes from the first matching line.
                            foreach (var id in teeBookingsIds)
                            {
                                var teeBookingItemDetails = new teeBookingItemDetails
                                {
                                    ItemId = Convert.ToInt64(id),
                                    ItemName = "Booking : " + Convert.ToUInt64(id),
                                    UnitPrice = OrderedItems.Where(x => x.Item.TeeBookingId == id).Sum(x => x.UnitListPrice),
                                    Tax = OrderedItems.Where(x => x.Item.TeeBookingId == id).Sum(x => x.TaxAmount),
                                    ServiceCharge = OrderedItems.Where(x => x.Item.TeeBookingId == id).Sum(x => x.ServiceCharge),
                                    Quantity = OrderedItems.Where(x => x.Item.TeeBookingId == id).FirstOrDefault().Quantity,
                                    OrderMenuOptionDetails = OrderedItems.Where(x => x.Item.TeeBookingId == id).Select(orderedeet).ToList()//To get teebooking item Modifier option details
                                };
                                // Loyalty points are summed across the booking's lines. Each value
                                // is cast to long? so that null points drop out of the sum.
                                var teebookings = OrderedItems.Where(x => x.Item.TeeBookingId == id).ToList();

                                if (teebookings != null && teebookings != null && teebookings.Count() > 0)
                                {
                                    teeBookingItemDetails.UnitLoyaltyPoint = teebookings.Sum(x => (long?)x.Item.LoyaltyPoints);
                                }
                                // Every booking summary is added to TeeBookingOrderItem before the
                                // next loop calls LoadTeeBookingOrderItems for any booking.
                                TeeBookingOrderItem.Add(teeBookingItemDetails);

                            }

                            foreach (var id in teeBookingsIds)
                            {
                                // One MenuItemsCollection entry per booking, keyed by the booking
                                // id rather than by an order line ID.
                                MenuItemsCollection.Add(new RefundOrderDetails { MenuItemId = Convert.ToInt64(id), OrderItem = LoadTeeBookingOrderItems(Convert.ToInt64(id)) });
                            }
                        }

                        //Get TeeBookingDeposit
                        if (Order.TeeBookingDeposits.Count != 0)
                        {
                            // Each deposit is checked on its own. When the club setting makes tee
                            // time deposits non-refundable, its bookings are listed only if the
                            // user has an override right or a manager approves with a PIN.
                            foreach (var teeBookingDeposit in Order.TeeBookingDeposits)
                            {
                                //For Restricting the userss from Refund Tee Bookins with Deposits
                                var proceedRefund = false;
                                // When the setting is off, no check runs and the deposit's
                                // bookings are listed straight away.
                                if (Convert.ToBoolean(ApplicationData.Instance.Settings.MakeTeeTimeDepositNonRefundalbe))
                                {
                                    var hasOverrideRight = false;
                                    if (ApplicationData.Instance.CurrentTerminal.LockScreen == true)
                                    {
                                        // With the lock screen on, the right comes from the
                                        // signed-in lock screen user. A null user counts as no
                                        // right.
                                        hasOverrideRight = ApplicationData.Instance.LockScreenUser?.HasManagerOvrride() == true;
                                    }
                                    else
                                    {
                                        // Without the lock screen, the terminal-wide
                                        // CanOrderDelete flag decides the override right.
                                        hasOverrideRight = Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete);
                                    }
                                    if (!(hasOverrideRight))
                                    {
                                        // A PIN window asks for manager approval when the current
                                        // user lacks the override right.
                                        CustomerPinPopupView pinview = new CustomerPinPopupView();
                                        pinview.EditSubmit.IsEnabled = true;
                                        // The click handler is attached before ShowDialog. It sets
                                        // the captured proceedRefund local, which is read once the
                                        // dialog returns.
                                        pinview.EditSubmit.Click += delegate
                                        {
                                            bool adminExits = false;
                                            List<SUser> terminalAdmins = ApplicationData.Instance.TerminalAdminUserList;
                                            // If the admin list is null, pinUser stays this empty
                                            // SUser. The later checks then need its Pin to equal
                                            // the typed PIN before it can count.
                                            SUser pinUser = new SUser();

                                            if (terminalAdmins != null)
                                            {
                                                // The typed PIN is matched against the terminal
                                                // admin list. A missing list or unknown PIN means
                                                // no local approval.
                                                pinUser = terminalAdmins.Where(x => x.Pin != null && x.Pin.Trim() == pinview.PasswordBoxPassword.Password.Trim()).FirstOrDefault();
                                            }
                                            
                                            if (pinUser != null)
                                            {
                                                if (!String.IsNullOrEmpty(pinUser.Pin))
                                                {
                                                    if (pinUser.Pin.Trim() == pinview.PasswordBoxPassword.Password.Trim())
                                                    {
                                                        // Only admins with an AccessLevel below 5 count as
                                                        // approving managers. For example, a matching PIN at
                                                        // level 5 is still refused.
                                                        if (pinUser.AccessLevel < 5)
                                                        {
                                                            adminExits = true;
                                                        }
                                                    }
                                                }
                                                
                                            }

                                            // With the lock screen on and manager sign-in enabled,
                                            // the server check on the PIN decides. The local admin
                                            // match above is then ignored. The PIN window closes
                                            // only when the answer is in, so proceedRefund is set
                                            // before ShowDialog below returns.
                                            if (ApplicationData.Instance.CurrentTerminal.LockScreen == true && ApplicationData.Instance.IsManagerSignInEnabled)
                                            {
                                                // Asynchronous server check of the typed PIN for the
                                                // selected course's club. The callback decides
                                                // approval.
                                                POSDataAccess.GetUserPin(ApplicationData.Instance.SelectedCourse.Club.ClubId, pinview.PasswordBoxPassword.Password, xx =>
                                                {
                                                    var hasOverrideRight3 = false;
                                                    try
                                                    {
                                                        var Model = JsonConvert.DeserializeObject<POSApp.Views.PinModel>(xx.Content);
                                                        // Approval needs a parsed reply with Status 1 and a
                                                        // valid record. Unparsable content leaves
                                                        // hasOverrideRight3 false.
                                                        hasOverrideRight3 = Model != null && Model.Status == 1 && Model.record.Valid;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                    }
                                                    // The reply may arrive off the UI thread, so closing
                                                    // the window and showing the message are marshalled
                                                    // to the dispatcher.
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        pinview.Close();
                                                        if (hasOverrideRight3)
                                                        {
                                                            proceedRefund = true;
                                                        }
                                                        else
                                                        {
                                                            // A refused PIN on the server path shows a message
                                                            // box. The local path below only sets
                                                            // ValidationMessage.
                                                            MessageBox.Show("A manager is required to authorize refund. In the meantime you can try another order. Please click Cancel to continue.", "Need Manager Authorization", MessageBoxButton.OK, MessageBoxImage.Information);
                                                        }
                                                    }));
                                                });
                                            }
                                            else
                                            {
                                                // Local path: the window closes at once and the
                                                // result comes from the admin PIN match above.
                                                pinview.Close();
                                                if (adminExits)
                                                {
                                                    proceedRefund = true;
                                                    // Clearing ValidationMessage removes an earlier
                                                    // refusal message once a manager approves.
                                                    ApplicationData.Instance.ValidationMessage = null;
                                                }
                                                else
                                                {
                                                    ApplicationData.Instance.ValidationMessage = "A manager is required to authorize refund. In the meantime you can try another order. Please click Cancel to continue";
                                                }
                                            }

                                        };
                                        pinview.Owner = System.Windows.Application.Current.MainWindow;
                                        // ShowDialog blocks until the PIN window closes. If the
                                        // user closes it without submitting, proceedRefund stays
                                        // false.
                                        pinview.ShowDialog();

                                    }
                                    else
                                    {
                                        // A user who already has the override right skips the PIN
                                        // prompt.
                                        proceedRefund = true;
                                    }
                                }
                                else
                                {
                                    proceedRefund = true;
                                } 
                                if (proceedRefund) {
                                foreach (var booking in teeBookingDeposit.TeeBookings)
                                {
                                    // A deposit booking is priced as its BookingTotal plus what
                                    // its group members still owe. For example, 40 plus member
                                    // balances of 10 and 15 gives 65. Tax and service charge are 0
                                    // and quantity is 1.
                                    var teeBookingItemDetails = new teeBookingItemDetails
                                    {
                                        ItemId = Convert.ToInt64(booking.Id),
                                        ItemName = "Booking : " + Convert.ToUInt64(booking.Id),
                                        UnitPrice = Convert.ToDouble(booking.BookingTotal + booking.TeeBookingGroupMember.Sum(x => x.ParticipatingMembersBalanceDue)),
                                        Tax = 0,
                                        ServiceCharge = 0,
                                        Quantity = 1,
                                        OrderMenuOptionDetails = booking.TeeBookingGroupMember.Select(x => new OrderMenuOptionDetail
                                        {
                                            ID = Convert.ToInt32(booking.Id),
                                            MenuOptionName = x.FirstName + " " + x.LastName,
                                            MenuOptionPrice = Convert.ToDouble(x.ParticipatingMembersBalanceDue),
                                        }).ToList()
                                    };
                                    TeeBookingOrderItem.Add(teeBookingItemDetails);

                                    // Keyed by the booking id, after the summary has been added to
                                    // TeeBookingOrderItem.
                                    MenuItemsCollection.Add(new RefundOrderDetails { MenuItemId = Convert.ToInt64(booking.Id), OrderItem = LoadTeeBookingDepositOrderItems(Convert.ToInt64(booking.Id)) });

                                }
                                }
                                else
                                {
                                    // Without approval the refund popup is closed. The loop still
                                    // goes on to any remaining deposits, and the rest of this
                                    // method still runs.
                                    refundOrderPopup.Close();
                                }
                            }
                        }

                        //Refund from tee group bookings
                        if (teeGroupBookings.Count != 0)
                        {
                            // Each group booking check-in line becomes one summary, with one
                            // option that carries its list price, discount and per-unit tax.
                            foreach (var teeGroupBooking in teeGroupBookings)
                            {
                                var id = Convert.ToInt64(teeGroupBooking.ID);
                                var teeGroupBookingItemDetails = new teeGroupBookingItemDetails
                                {
                                    ItemId = Convert.ToInt64(id),
                                    ItemName = teeGroupBooking.Title,
                                    UnitPrice = teeGroupBooking.UnitPrice,
                                    Tax = teeGroupBooking.TaxAmount,
                                    ServiceCharge = teeGroupBooking.ServiceCharge,
                                    Quantity = teeGroupBooking.Quantity,
                                    OrderMenuOptionDetails = new List<OrderMenuOptionDetail>()
                            {
                                new OrderMenuOptionDetail
                                {
                                    // The option's Tax is the line's TaxAmount divided by
                                    // Quantity, giving a per-unit value. For example, 3 over a
                                    // quantity of 2 gives 1.5.
                                    ID = Convert.ToInt32(teeGroupBooking.ID),
                                MenuOptionName = teeGroupBooking.Title,
                                MenuOptionPrice = Convert.ToDouble(teeGroupBooking.UnitListPrice),
                                UnitDiscount=teeGroupBooking.DiscountAmount,
                                UnitPrice = Convert.ToDecimal(teeGroupBooking.UnitPrice),
                                IntendedRefundAmount = Convert.ToDecimal(0),
                                Tax=teeGroupBooking.TaxAmount / teeGroupBooking.Quantity,
                                ServiceCharge = teeGroupBooking.ServiceCharge
                            }
                            }
                                };
                                // All summaries are added to TeeGroupBookingOrderItem before any
                                // LoadTeeGroupBookingOrderItems call in the next loop.
                                TeeGroupBookingOrderItem.Add(teeGroupBookingItemDetails);
                            }

                            foreach (var teeGroupBooking in teeGroupBookings)
                            {
                                var id = Convert.ToInt64(teeGroupBooking.ID);
                                // Entries are keyed by the check-in line's own ID.
                                MenuItemsCollection.Add(new RefundOrderDetails { MenuItemId = Convert.ToInt64(id), OrderItem = LoadTeeGroupBookingOrderItems(Convert.ToInt64(id)) });

                            }
                        }

                        //Refund from event item 
                        if (eventItems.Count != 0)
                        {
                            // Event lines are built here directly and not through a loader. Each
                            // gets its own one-item collection.
                            foreach (var eventItem in eventItems)
                            {
                                ObservableCollection<OrderedItemDetails> teeGroupBookingItems = new ObservableCollection<OrderedItemDetails>();
                                var id = Convert.ToInt64(eventItem.ID);
                                // Priced from Amount, with per-unit tax computed as TaxAmount over
                                // Quantity. ItemType is set to plain details, and IsTypeEvent
                                // keeps the event origin.
                                var OrderedItem = new OrderedItemDetails
                                {
                                    ItemId = Convert.ToInt64(id),
                                    ItemName = eventItem.Title,
                                    UnitPrice = (double)eventItem.Amount,
                                    Tax = eventItem.TaxAmount / eventItem.Quantity,
                                    ServiceCharge = eventItem.ServiceCharge,
                                    ItemType = "GF_OrderDetails",
                                    IsTypeEvent = "GF_EventTransaction",
                                    Title = eventItem.Title,
                                    UnitLoyaltyPoint = eventItem.LoyaltyPoint,
                                    ComboOrderDetails = eventItem.ComboOrderDetails,
                                    OrderMenuOptionDetails = new List<OrderMenuOptionDetail>()
                                {
                                    new OrderMenuOptionDetail
                                    {
                                        ID = Convert.ToInt32(eventItem.ID),
                                        MenuOptionName = eventItem.Title,
                                        MenuOptionPrice = Convert.ToDouble(eventItem.Amount),
                                        UnitDiscount=eventItem.DiscountAmount,
                                        UnitPrice = Convert.ToDecimal(eventItem.Amount),
                                        IntendedRefundAmount = Convert.ToDecimal(0),
                                        Tax=eventItem.TaxAmount / eventItem.Quantity,
                                        ServiceCharge = eventItem.ServiceCharge
                                    }
                                }
                                };
                                teeGroupBookingItems.Add(OrderedItem);
                                // The MenuItemsCollection entry is keyed by the event line's ID.
                                MenuItemsCollection.Add(new RefundOrderDetails { MenuItemId = Convert.ToInt64(id), OrderItem = teeGroupBookingItems });

                            }
                        }

                        //Refund Membership Payment
                        if (membershipPayments.Count != 0)
                        {
                            // Membership payment lines follow the same one-item pattern as event
                            // lines, priced from Amount.
                            foreach (var membershipPayment in membershipPayments)
                            {
                                ObservableCollection<OrderedItemDetails> teeGroupBookingItems = new ObservableCollection<OrderedItemDetails>();
                                var id = Convert.ToInt64(membershipPayment.ID);
                                var OrderedItem = new OrderedItemDetails
                                {
                                    ItemId = Convert.ToInt64(id),
                                    ItemName = membershipPayment.Title,
                                    UnitPrice = (double)membershipPayment.Amount,
                                    Tax = membershipPayment.TaxAmount / membershipPayment.Quantity,
                                    ServiceCharge = membershipPayment.ServiceCharge,
                                    ItemType = "GF_OrderDetails",
                                    IsTypeMembership = "GF_MembershipPayment",
                                    Title = membershipPayment.Title,
                                    UnitLoyaltyPoint = membershipPayment.LoyaltyPoint,
                                    ComboOrderDetails = membershipPayment.ComboOrderDetails,
                                    OrderMenuOptionDetails = new List<OrderMenuOptionDetail>()
                                {
                                    new OrderMenuOptionDetail
                                    {
                                        ID = Convert.ToInt32(membershipPayment.ID),
                                        MenuOptionName = membershipPayment.Title,
                                        MenuOptionPrice = Convert.ToDouble(membershipPayment.Amount),
                                        UnitDiscount=membershipPayment.DiscountAmount,
                                        UnitPrice = Convert.ToDecimal(membershipPayment.Amount),
                                        IntendedRefundAmount = Convert.ToDecimal(0),
                                        Tax=membershipPayment.TaxAmount / membershipPayment.Quantity,
                                        ServiceCharge = membershipPayment.ServiceCharge
                                    }
                                }
                                };
                                teeGroupBookingItems.Add(OrderedItem);
                                // The MenuItemsCollection entry is keyed by the membership payment
                                // line's ID.
                                MenuItemsCollection.Add(new RefundOrderDetails { MenuItemId = Convert.ToInt64(id), OrderItem = teeGroupBookingItems });

                            }
                        }
                    }
                    // An order paid with loyalty switches the popup to loyalty mode. Every other
                    // payment type sets IsCashPayment.
                    if (order.PaymentType == CommonConstants.PaymentMethod.Loyalty)
                    {
                        IsLoyaltyPayment = true;
                        isCashPayment = false;
                    }
                    else
                    {
                        IsCashPayment = true;
                    }

                    // RefundedItems is reset before the loaders below run, so it reflects only
                    // this order's earlier refunds.
                    RefundedItems = new ObservableCollection<AlreadyRefundItems>();
                    if (OrderedItems.Count != 0)
                    {
                        if (RefundedOrdersItems != null && RefundedOrdersItems.Count > 0)
                        {
                            foreach (var ro in RefundedOrdersItems)
                            {
                                // Only refunds with status "A" are read. Refunds with other
                                // statuses leave their items refundable.
                                if (ro.Status == "A")
                                {
                                    foreach (var inner in ro.ItemsOrdered)
                                    {
                                        LoadrefundedOrderDetailsItems(inner);
                                    }
                                }
                            }
                         
                        }
                    }

                    
                    // Line-item refunds are read only when the order has tee bookings, events,
                    // membership payments or group check-ins.
                    if (TeeBookingsList.Count != 0 || EventItems.Count != 0 || MembershipPayments.Count != 0 || TeegroupBookings.Count != 0)
                    {
                        if (RefundedOrders != null && RefundedOrders.Count > 0)
                        {
                            foreach (var ro in RefundedOrders)
                            {
                                if (ro.Status == "A")
                                {
                                    // Golf league check-in line items are skipped when collecting
                                    // earlier refunds.
                                    foreach (var inner in ro.LineItems.Where(x => x.CheckinType != "GolfLeagueCheckin"))
                                    {
                                        LoadrefundedItems(inner);
                                    }
                                }
                            }
                           
                        }
                    }


                    if (RefundedItems != null && RefundedItems.Count > 0)
                    {
                        // Each earlier refund locks the first item.Quantity units of the matching
                        // entry. For example, a quantity of 3 against an entry with 2 units marks
                        // units 0 and 1, and the bound check skips index 2.
                        foreach (var item in RefundedItems)
                        {
                            if (MenuItemsCollection.Count > 0)
                            {
                                // Only the first entry with a matching MenuItemId is updated.
                                var menuItem = MenuItemsCollection.Where(x => x.MenuItemId == item.MenuItemId).FirstOrDefault();
                                if (menuItem != null)
                                {
                                    var orderedItems = menuItem.OrderItem;
                                    for (var i = 0; i < item.Quantity; i++)
                                    {
                                        if (i < orderedItems.Count)
                                        {
                                            // Marked Returned, pre-checked and read-only, so the
                                            // user cannot select these units for refund again.
                                            orderedItems[i].ItemStatus = "Returned";
                                            orderedItems[i].IsChecked = true;
                                            orderedItems[i].IsEditable = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // When earlier refunds exist, the order's notes replace Notes. Otherwise they
                    // are appended to whatever Notes already held.
                    if (refundOrderResponseBody.Record.Order.Notes != null && refundOrderResponseBody.Record.RefundedOrders.Count > 0)
                    {
                        Notes = refundOrderResponseBody.Record.Order.Notes;
                    }
                    else if (refundOrderResponseBody.Record.Order.Notes != null)
                    {
                        Notes = Notes + refundOrderResponseBody.Record.Order.Notes;
                    }

                    // Runs after every collection and Returned flag is set, so cost figures are
                    // worked out from the final state of the popup.
                    LoadCostDetails();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
        }
}
}
