/*
 * Fetches one order together with its refunds from the server and turns the reply into the refund
 * popup's bound state. GetRefundOrderDetails sends a single asynchronous request, and the callback
 * runs on the UI dispatcher. The callback sets Order and the payment setup. It then sorts each
 * ordered line by ItemType into plain goods, tee bookings, group-booking checkins, event
 * transactions or membership payments, and appends one MultiRefundOrderDetails row per line or
 * booking to MenuItemsCollection. After that it adds earlier refunds to the tender lists and marks
 * returned rows. It sets notes, totals and IsOrderRefundable, and calls LoadCostDetails last.
 * Tee-time deposits can stop this midway on a modal manager PIN dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using POSApp;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Threading;
using System.Drawing.Printing;
using POSLink;
using AuthorizeNet;
using POSApp.DialogWindows;
using POSApp.Common;
using Newtonsoft.Json;
using POSApp.Extensions;

namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {

        /// <summary>
        /// Starts the load of order id and returns at once. All state is filled later inside the
        /// callback, so a caller cannot read the lists as soon as this returns. Nothing happens
        /// unless ApplicationData.Instance and its Settings exist.
        /// </summary>
        public void GetRefundOrderDetails(long id)
        {
            // When either is null no request is sent and IsBusy is left as it was.
            if (ApplicationData.Instance != null && ApplicationData.Instance.Settings != null)
            {
                // IsBusy stays true until the callback clears it.
                IsBusy = true;
                // The answer is handled on the UI thread: it fills the bound lists and may open
                // the manager PIN window.
                POSDataAccess.OrderWithRefunds(id.ToString(), result => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
             {
                 // Cleared before any parsing, so the busy indicator is gone even if a later step
                 // stops the callback.
                 this.IsBusy = false;

                 // Record carries both the order and the separate refund orders already made
                 // against it.
                 RefundOrderResponseBody orderResult = JsonConvert.DeserializeObject<RefundOrderResponseBody>(result.Content);
                 
                 // When Record or its Order is missing, the rest is skipped and every bound list
                 // keeps its earlier contents.
                 if (orderResult.Record?.Order != null)
                 {
                     // Set first because later steps read Order.TeeBookingDeposits and
                     // Order.GrandTotal.
                     Order = orderResult.Record.Order;

                     var orderDetail = orderResult.Record.Order;

                     // Runs before the already-refunded sums further down, which add into
                     // PaymentTypeListForAddTips and RefundOptionsForMultiPayment.
                     PreparePaymentMethods(orderDetail);

                     // The comparison is exact and case-sensitive. Any other PaymentTypeString
                     // value falls to the final else, which hides the card number.
                     if (orderResult.Record.Order.PaymentTypeString == "poslinkpayments")
                     {
                         // Only the first PaymentMethods2 entry is read. JsonResponse is dynamic,
                         // so its members are resolved at run time.
                         dynamic cbresult = orderResult.Record.Order.PaymentMethods2.FirstOrDefault().Payment.JsonResponse;
                         // When the first payment has no stored response, the card row is hidden.
                         if (cbresult != null)
                         {
                             // cbresult.Value holds JSON text, which is parsed a second time here.
                             // The untyped DeserializeObject returns a JSON token, so the property
                             // reads below go by name at run time.
                             dynamic rsp = JsonConvert.DeserializeObject(cbresult.Value);
                             string acctNum = rsp?.BogusAccountNum?.ToString();

                             // CardNum gets the account number read from the processor's stored
                             // response.
                             CardNum = acctNum;
                            
                             // The card number row is shown and instructions are enabled only when
                             // the payment has a stored response.
                             HideCreditCardNum = Visibility.Visible;
                             UiInstructionIsEnabled = true;
                         }
                         else
                         {
                             // UiInstructionIsEnabled is not changed on this path.
                             HideCreditCardNum = Visibility.Collapsed;
                         }
                     }
                     else if (orderResult.Record.Order.PaymentTypeString == "soundpayments")
                     {
                         // Same steps as the branch above, but this processor's response is read
                         // for MaskedPAN.
                         dynamic cbresult = orderResult.Record.Order.PaymentMethods2.FirstOrDefault().Payment.JsonResponse;
                         if (cbresult != null)
                         {
                             dynamic rsp = JsonConvert.DeserializeObject(cbresult.Value);
                             // As in the branch above, the null-conditional reads leave CardNum
                             // null when MaskedPAN is missing.
                             string acctNum = rsp?.MaskedPAN?.ToString();
                             CardNum = acctNum;

                             // As above, the row is shown only when a stored response exists.
                             HideCreditCardNum = Visibility.Visible;
                             UiInstructionIsEnabled = true;
                         }
                         else
                         {
                             // UiInstructionIsEnabled is again left unchanged.
                             HideCreditCardNum = Visibility.Collapsed;
                         }
                     }
                     else
                     {
                         // Every other payment type hides the card row and turns the instructions
                         // off.
                         this.HideCreditCardNum = Visibility.Collapsed;
                         this.UiInstructionIsEnabled = false;
                     }

                     // Each bound collection below is replaced by a fresh copy of the server list.
                     // Each source list must be non-null, since the ObservableCollection
                     // constructor rejects null.
                     var orderedItems = orderResult.Record.Order.ItemsOrdered;

                     // OrderedItems feeds both the sorting loop and the per-booking sums further
                     // down.
                     OrderedItems = new ObservableCollection<OrderDetailMenuItem>(orderedItems);

                     // These full refund orders drive the tender sums and TotalRefundedAmount.
                     // RefundedOrders below holds the order's refund records with line items and
                     // is used for the booking and event pass.
                     RefundedOrdersItems = new ObservableCollection<OrderDetail>(orderResult.Record.RefundedOrders);

                     RefundedOrders = new ObservableCollection<OrderRefundItem>(orderResult.Record.Order.OrderRefunds);
                     // The next four lists together decide whether the second refunded-items pass
                     // runs.
                     TeeBookingsList = new ObservableCollection<TeeBooking>(orderResult.Record.Order.TeeBookings);
                     EventItems = new ObservableCollection<OrderLineItem>(orderResult.Record.Order.OrderLineItems);
                     MembershipPayments = new ObservableCollection<MembershipPayment>(orderResult.Record.Order.MembershipPayments);
                     TeegroupBookings = new ObservableCollection<TeeGroupBookingCheckin>(orderResult.Record.Order.TeeGroupBookingCheckins);

                     // Replaced, not cleared, so each load starts empty. Rows are appended in this
                     // order: plain goods in line order, then tee bookings, deposit bookings,
                     // group checkins, event transactions, membership payments.
                     this.MenuItemsCollection = new ObservableCollection<MultiRefundOrderDetails>();

                     // tbItems collects distinct TeeBookingId values. The other three lists
                     // collect the line items themselves.
                     var tbItems = new List<object>();
                     var tbgItems = new List<OrderDetailMenuItem>();
                     var otItems = new List<OrderDetailMenuItem>();
                     var mpItems = new List<OrderDetailMenuItem>();

                     if (OrderedItems != null && OrderedItems.Count > 0)
                     {
                         foreach (OrderDetailMenuItem item in OrderedItems)
                         {
                             // Member lines are grouped by booking: three member lines of booking
                             // 500 leave one entry, 500, in tbItems.
                             if (item.ItemType == "GF_TeeBookingMemberOrderLine")
                             {
                                 // The first id is added here. The Contains check below then finds
                                 // it, so it is not added twice.
                                 if (tbItems.Count == 0)
                                 {
                                     tbItems.Add(item.Item.TeeBookingId);
                                 }

                                 if (!tbItems.Contains(item.Item.TeeBookingId))
                                 {
                                     tbItems.Add(item.Item.TeeBookingId);
                                 }
                             }
                             // This is an else-if, so a tee-booking member line does not fall
                             // through to the final else below as a plain goods line.
                             else if (item.ItemType == "GF_TeeGroupBookingCheckin")
                             {
                                 // The empty-list add plus the Contains check keep each checkin
                                 // line in tbgItems once.
                                 if (tbgItems.Count == 0)
                                 {
                                     tbgItems.Add(item);
                                 }

                                 if (!tbgItems.Contains(item))
                                 {
                                     tbgItems.Add(item);
                                 }
                             }

                             else if (item.ItemType == "GF_MembershipPayment")
                             {
                                 // Membership payment lines are kept once each, in the same way.
                                 if (mpItems.Count == 0)
                                 {
                                     mpItems.Add(item);
                                 }

                                 if (!mpItems.Contains(item))
                                 {
                                     mpItems.Add(item);
                                 }
                             }
                             else if (item.ItemType == "GF_EventTransaction")
                             {
                                 // A deposit line with PaymentType "Deposite" is retyped and
                                 // priced at its Amount. It still stays in otItems, because this
                                 // branch never reaches the plain-goods row below.
                                 if (item.Item.PaymentType == "Deposite")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                     item.UnitPrice = (double)item.Amount;
                                 }

                                 // Each event line is added to otItems once.
                                 if (otItems.Count == 0)
                                 {
                                     otItems.Add(item);
                                 }

                                 if (!otItems.Contains(item))
                                 {
                                     otItems.Add(item);
                                 }
                             }
                             else
                             {
                                 // These checks collapse many line types to GF_OrderDetails, so
                                 // LoadOrderItems sees one type. Any ItemType not listed passes
                                 // through unchanged.
                                 if (item.ItemType == null)
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_MembershipRecurringBillingOrderLineItem")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_MinimumSpendCharge")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_GolfLeagueCheckin")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_EventOrderLine")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_EventRegistrationOrderLine")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_InventoryComboDetailOrderLine")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_CreditCardConvenienceFee")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 // A Refund voucher keeps its price made positive, so -25 becomes
                                 // 25. Any other voucher type is priced at Amount.
                                 if (item.ItemType == "GF_CreditVoucher")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                     if (item.Item.VoucherType == "Refund")
                                     {
                                         item.UnitPrice = Math.Abs(item.UnitPrice);
                                     }
                                     else
                                     {
                                         item.UnitPrice = (double)item.Amount;
                                     }
                                 }
                                 // Voucher deposits are priced at their Amount.
                                 if (item.ItemType == "GF_VoucherDeposit")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                     item.UnitPrice = (double)item.Amount;
                                 }
                                 if (item.ItemType == "GF_PunchCard")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }
                                 if (item.ItemType == "GF_LateFeeOrderLine")
                                 {
                                     item.ItemType = "GF_OrderDetails";
                                 }


                                 // One row per plain line, keyed by the line ID. Its entries are
                                 // built by LoadOrderItems from the ID and the normalised type.
                                 MenuItemsCollection.Add(new MultiRefundOrderDetails
                                 {
                                     MenuItemId = item.ID,
                                     OrderItem = LoadOrderItems(item.ID, item.ItemType)
                                 });
                             }
                         }

                         // Each booking id becomes one entry whose figures sum its member lines.
                         // For example, lines priced 40 and 30 give UnitPrice 70. Quantity comes
                         // from the first matching line, and each option's Tax is that line's tax
                         // divided by its quantity.
                         if (tbItems.Count != 0)
                         {
                             foreach (var tbitem in tbItems)
                             {
                                 // The member lines of the booking become its menu options, each
                                 // starting with IntendedRefundAmount 0.
                                 var Service = new teeBookingItemDetails
                                 {
                                     ItemId = Convert.ToInt64(tbitem),
                                     ItemName = "Booking : " + Convert.ToUInt64(tbitem),
                                     UnitPrice = OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem)).Sum(x => x.UnitPrice),
                                     Tax = OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem)).Sum(i => i.TaxAmount),
                                     ServiceCharge = OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem)).Sum(i => i.ServiceCharge),
                                     Quantity = OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem)).FirstOrDefault().Quantity,
                                     OrderMenuOptionDetails = OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem)).Select(i => new OrderMenuOptionDetail
                                     {
                                         ID = (int)i.ID,
                                         MenuOptionId = i.ID,
                                         MenuOptionName = i.Title,
                                         MenuOptionPrice = i.UnitListPrice,
                                         UnitDiscount = i.DiscountAmount,
                                         UnitPrice = Convert.ToDecimal(i.UnitPrice),
                                         IntendedRefundAmount = Convert.ToDecimal(0),
                                         Tax = i.TaxAmount / i.Quantity,
                                         ServiceCharge = i.ServiceCharge

                                     }).ToList(),
                                     UnitLoyaltyPoint = OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem))?.ToList()?.Count > 0 ? OrderedItems.Where(i => Convert.ToInt64(i.Item.TeeBookingId) == Convert.ToInt64(tbitem)).Sum(i => i.LoyaltyPoint) : null
                                 };

                                 // This method appends to TeeBookingOrderItem and never replaces
                                 // it.
                                 TeeBookingOrderItem.Add(Service);
                             }

                             // The rows are added only after every booking has gone into
                             // TeeBookingOrderItem. Each row's entries come from
                             // LoadTeeBookingOrderItems by booking id.
                             foreach (var tbitem in tbItems)
                             {
                                 MenuItemsCollection.Add(new MultiRefundOrderDetails
                                 {
                                     MenuItemId = Convert.ToInt64(tbitem),
                                     OrderItem = LoadTeeBookingOrderItems(Convert.ToInt64(tbitem))
                                 });
                             }

                         }


                         // Deposits are handled per deposit record. Order.TeeBookingDeposits must
                         // be non-null here.
                         if (Order.TeeBookingDeposits.Count != 0)
                         {                           

                             foreach (var tbitem in Order.TeeBookingDeposits)
                             {
                                 var proceedRefund = false;
                                 // When deposits are marked non-refundable, a permission check
                                 // decides. In lock-screen mode the lock-screen user's manager
                                 // override counts; otherwise the CanOrderDelete flag does.
                                 if (Convert.ToBoolean(ApplicationData.Instance.Settings.MakeTeeTimeDepositNonRefundalbe))
                                 {
                                     var delete = false;
                                     if (ApplicationData.Instance.CurrentTerminal.LockScreen == true)
                                     {
                                         delete = ApplicationData.Instance.LockScreenUser?.HasManagerOvrride() == true;
                                     }
                                     else
                                     {
                                         delete = Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete);
                                     }
                                     // Without permission, a manager PIN dialog decides this
                                     // deposit.
                                     if (!delete)
                                     {
                                         // Built and shown once per deposit that needs permission.
                                         CustomerPinPopupView pinview = new DialogWindows.CustomerPinPopupView();
                                         pinview.EditSubmit.IsEnabled = true;
                                         pinview.EditSubmit.Click += new RoutedEventHandler((s1, e1) =>
                                         {

                                             int pinvalue;
                                             // The parse only gates the request; the raw text is
                                             // what gets sent. A non-numeric PIN does nothing and
                                             // the dialog stays open.
                                             var pinconverted = int.TryParse(pinview.PasswordBoxPassword.Password, out pinvalue);

                                             if (pinconverted)
                                             {
                                                 try
                                                 {
                                                     // The server checks the manager PIN. The dialog closes only when
                                                     // its answer is in, so proceedRefund is set before ShowDialog
                                                     // below returns.
                                                     POSDataAccess.GetUserPin(ApplicationData.Instance.SelectedCourse.Club.ClubId, pinview.PasswordBoxPassword.Password, xx =>
                                                     {
                                                         // The PIN answer is parsed on the request's callback
                                                         // thread, and the decision is then handed to the
                                                         // dispatcher.
                                                         var Model = JsonConvert.DeserializeObject<PinModel>(xx.Content);
                                                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                         {
                                                             // Granted only when Status is 1 and record.Valid is
                                                             // true. Setting DialogResult closes the modal dialog
                                                             // either way.
                                                             proceedRefund = Model != null && Model.Status == 1 && Model.record.Valid;
                                                             pinview.DialogResult = true;
                                                             if (!proceedRefund)
                                                             {
                                                                 // The server's message is shown with the
                                                                 // AppDisplayName setting as the title.
                                                                 System.Windows.MessageBox.Show(Model?.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Warning);
                                                             }
                                                         }));
                                                     });
                                                 }
                                                 catch
                                                 {
                                                 }
                                             }

                                         });


                                         // Owned by the main window so it stays on top of it while
                                         // modal.
                                         pinview.Owner = Application.Current.MainWindow;

                                         // Blocks this callback while the dialog's message loop
                                         // still runs the BeginInvoke above. If the dialog is
                                         // closed without a valid answer, proceedRefund stays
                                         // false.
                                         pinview.ShowDialog();
                                     }
                                     else
                                     {
                                         // A user with permission proceeds without a PIN.
                                         proceedRefund = true;
                                     }
                                 }
                                 else
                                 {
                                     // Deposits that are refundable always proceed.
                                     proceedRefund = true;
                                 }

                                 if (proceedRefund)
                                 {
                                     // Each booking under an approved deposit becomes one entry.
                                     // UnitPrice is BookingTotal plus the member deposits, so 100
                                     // with two 20 deposits gives 140. Tax and service charge are
                                     // 0.
                                     foreach (var booking in tbitem.TeeBookings)
                                     {
                                         var Service = new teeBookingItemDetails
                                         {
                                             ItemId = Convert.ToInt64(booking.Id),
                                             ItemName = "Booking : " + Convert.ToUInt64(booking.Id),
                                             UnitPrice = Convert.ToDouble(booking.BookingTotal + booking.TeeBookingGroupMember.Sum(x => Convert.ToDouble(x.DepositAmount))),
                                             Tax = 0,
                                             ServiceCharge = 0,
                                             Quantity = 1,
                                             OrderMenuOptionDetails = booking.TeeBookingGroupMember.Select(i => new OrderMenuOptionDetail
                                             {
                                                 ID = (int)i.MemberId,
                                                 MenuOptionId = (int)i.MemberId,
                                                 MenuOptionName = "Member : " + Convert.ToUInt64(i.MemberId),
                                                 MenuOptionPrice = i.DepositAmount,
                                                 UnitDiscount = null,
                                                 UnitPrice = Convert.ToDecimal(i.DepositAmount),
                                                 IntendedRefundAmount = Convert.ToDecimal(0),
                                                 Tax = null,
                                                 ServiceCharge = 0

                                             }).ToList(),

                                         };

                                         // The entry goes in before its row, so
                                         // LoadTeeBookingDepositOrderItems below runs after
                                         // TeeBookingOrderItem already holds it.
                                         TeeBookingOrderItem.Add(Service);

                                         // The row is keyed by booking Id, the same key the
                                         // Returned marking at the end looks up.
                                         MenuItemsCollection.Add(new MultiRefundOrderDetails { MenuItemId = Convert.ToInt64(booking.Id), OrderItem = LoadTeeBookingDepositOrderItems(Convert.ToInt64(booking.Id)) });
                                     }

                                 }
                                 else
                                 {
                                     // A denied deposit closes the popup, but the loop and the
                                     // rest of this callback still run.
                                     this.refundOrderPopup.Close();
                                 }


                             }
                         }


                         // Each group checkin line becomes one entry with a single option built
                         // from that line.
                         if (tbgItems.Count != 0)
                         {

                             foreach (var tgbitem in tbgItems)
                             {
                                 var tbgItem = Convert.ToInt64(tgbitem.ID);
                                 // Option Tax is per unit: TaxAmount 6 with Quantity 3 gives 2.
                                 var Service = new teeGroupBookingItemDetails
                                 {
                                     ItemId = Convert.ToInt64(tbgItem),
                                     ItemName = tgbitem.Title,
                                     UnitPrice = tgbitem.UnitPrice,
                                     Tax = tgbitem.TaxAmount,
                                     ServiceCharge = tgbitem.ServiceCharge,
                                     Quantity = tgbitem.Quantity,
                                     OrderMenuOptionDetails = new List<OrderMenuOptionDetail>
                                     {
                                         new OrderMenuOptionDetail
                                         {
                                             ID = Convert.ToInt32(tgbitem.ID),
                                             MenuOptionName = tgbitem.Title,
                                             MenuOptionPrice = tgbitem.UnitListPrice,
                                             UnitDiscount = tgbitem.DiscountAmount,
                                             UnitPrice = Convert.ToDecimal(tgbitem.UnitPrice),
                                             IntendedRefundAmount = Convert.ToDecimal(0),
                                             Tax = tgbitem.TaxAmount/tgbitem.Quantity,
                                             ServiceCharge = tgbitem.ServiceCharge

                                         }
                                     },
                                     UnitLoyaltyPoint = tgbitem.LoyaltyPoint

                                 };

                                 // Appended to TeeGroupBookingOrderItem in checkin order.
                                 TeeGroupBookingOrderItem.Add(Service);
                             }

                             // Rows are added after all entries exist, each from
                             // LoadTeeGroupBookingOrderItems by line ID.
                             foreach (var tbgitem in tbgItems)
                             {
                                 var tbgItem = Convert.ToInt64(tbgitem.ID);
                                 MenuItemsCollection.Add(new MultiRefundOrderDetails
                                 {
                                     MenuItemId = Convert.ToInt64(tbgItem),
                                     OrderItem = LoadTeeGroupBookingOrderItems(Convert.ToInt64(tbgItem))
                                 });
                             }

                         }

                         // Event lines get their row built right here instead of by a loader. Each
                         // holds one MultiOrderedItemDetails priced at Amount.
                         if (otItems.Count != 0)
                         {
                             foreach (var otitem in otItems)
                             {
                                 var otItem = Convert.ToInt64(otitem.ID);
                                 var othItem = new ObservableCollection<MultiOrderedItemDetails>();

                                 // ItemType says GF_OrderDetails while IsTypeEvent keeps the event
                                 // origin, so both facts travel with the row.
                                 var Service = new MultiOrderedItemDetails
                                 {
                                     ItemId = Convert.ToInt64(otItem),
                                     ItemName = otitem.Title,
                                     UnitPrice = (double)otitem.Amount,
                                     Tax = otitem.TaxAmount/otitem.Quantity,
                                     ServiceCharge = otitem.ServiceCharge,
                                     ItemType = "GF_OrderDetails",
                                     IsTypeEvent = "GF_EventTransaction",
                                     Title = otitem.Title,
                                     UnitLoyaltyPoint = otitem.LoyaltyPoint,
                                     ComboOrderDetails = otitem.ComboOrderDetails,
                                     OrderMenuOptionDetails = new List<OrderMenuOptionDetail>
                                     {
                                             new OrderMenuOptionDetail
                                             {
                                                 ID = Convert.ToInt32(otitem.ID),
                                                 MenuOptionName = otitem.Title,
                                                 MenuOptionPrice = Convert.ToDouble(otitem.Amount),
                                                 UnitDiscount = otitem.DiscountAmount,
                                                 UnitPrice = Convert.ToDecimal(otitem.Amount),
                                                 IntendedRefundAmount = Convert.ToDecimal(0),
                                                 Tax = otitem.TaxAmount/otitem.Quantity,
                                                 ServiceCharge = otitem.ServiceCharge

                                             }
                                         }

                                 };

                                 // Each event row holds a collection with this single entry.
                                 othItem.Add(Service);

                                 MenuItemsCollection.Add(new MultiRefundOrderDetails
                                 {
                                     MenuItemId = Convert.ToInt64(otItem),
                                     OrderItem = othItem
                                 });
                             }

                         }

                         // Membership payments are built the same way as events, with
                         // IsTypeMembership marking their origin.
                         if (mpItems.Count != 0)
                         {
                             foreach (var mpitem in mpItems)
                             {
                                 var membershippayment = new ObservableCollection<MultiOrderedItemDetails>();

                                 var tbgItem = Convert.ToInt64(mpitem.ID);
                                 var Service = new MultiOrderedItemDetails
                                 {
                                     ItemId = Convert.ToInt64(tbgItem),
                                     ItemName = mpitem.Title,
                                     UnitPrice=(double)mpitem.Amount,
                                     Tax = mpitem.TaxAmount/mpitem.Quantity,
                                     ServiceCharge = mpitem.ServiceCharge,
                                     ItemType = "GF_OrderDetails",
                                     IsTypeMembership = "GF_MembershipPayment",
                                     Title = mpitem.Title,
                                     UnitLoyaltyPoint = mpitem.LoyaltyPoint,
                                     ComboOrderDetails = mpitem.ComboOrderDetails,
                                     OrderMenuOptionDetails = new List<OrderMenuOptionDetail>
                                         {
                                             new OrderMenuOptionDetail
                                             {
                                                 ID = Convert.ToInt32(mpitem.ID),
                                                 MenuOptionName = mpitem.Title,
                                                 MenuOptionPrice = Convert.ToDouble(mpitem.Amount),
                                                 UnitDiscount = mpitem.DiscountAmount,
                                                 UnitPrice = Convert.ToDecimal(mpitem.Amount),
                                                 IntendedRefundAmount = Convert.ToDecimal(0),
                                                 Tax = mpitem.TaxAmount/mpitem.Quantity,
                                                 ServiceCharge = mpitem.ServiceCharge

                                             }
                                         }

                                 };

                                 membershippayment.Add(Service);

                                 // Each membership row is keyed by its line ID.
                                 MenuItemsCollection.Add(new MultiRefundOrderDetails
                                 {
                                     MenuItemId = Convert.ToInt64(tbgItem),
                                     OrderItem = membershippayment
                                 });
                             }

                         }
                     }

                     // Loyalty payments set the loyalty flag; every other payment type sets the
                     // cash flag.
                     if (order.PaymentType == CommonConstants.PaymentMethod.Loyalty)
                     {
                         IsLoyaltyPayment = true;
                         isCashPayment = false;
                     }
                     else
                     {
                         IsCashPayment = true;
                     }

                     // Recreated empty before the two refunded-items passes below. Its entries
                     // drive the Returned marking at the end.
                     this.RefundedItems = new ObservableCollection<AlreadyRefundItemsForMultiPay>();
                     // Runs only when the order has lines and at least one refund order exists.
                     if (this.OrderedItems.Count != 0 && RefundedOrdersItems != null && RefundedOrdersItems.Count > 0)
                     {

                         // Runs for every refund order, whatever its status.
                         foreach (var od in RefundedOrdersItems)
                         {
                             foreach (var paymentmethod in od.PaymentMethods2)
                             {
                                 // Renamed for every refund order, whatever its status. After the
                                 // rename, such a payment no longer matches a tender typed
                                 // credit_voucher in the sums below.
                                 if (paymentmethod.Type == "credit_voucher" && paymentmethod.Payment.VoucherType == "Raincheck")
                                 {
                                     paymentmethod.Type = "Raincheck Voucher";
                                 }
                             }

                             // Only refund orders with status "A" count toward returned items and
                             // refunded tender sums.
                             if (od.Status == "A")
                             {
                                 // Each ordered line of the refund order goes to
                                 // LoadrefundedOrderDetailsItems.
                                 foreach (var item in od.ItemsOrdered)
                                 {
                                     this.LoadrefundedOrderDetailsItems(item);
                                 }

                                 foreach (var paymentType in PaymentTypeListForAddTips)
                                 {
                                     // Adds this refund's matching payments to the running total,
                                     // with null counting as 0. Two counted refunds paying 10 and
                                     // 5 in cash leave 15.
                                     paymentType.AlreadyRefunded = (paymentType.AlreadyRefunded ?? 0) + od.PaymentMethods2.Where(x => x.Type == paymentType.RefundTendorType || x.Type == paymentType.RefundTendorTypeMatch).Sum(x => x.Amount);
                                 }

                                 foreach (var refundOption in RefundOptionsForMultiPayment)
                                 {
                                     // The refund options get the same running total by tender
                                     // type.
                                     refundOption.AlreadyRefunded = (refundOption.AlreadyRefunded ?? 0) + od.PaymentMethods2.Where(x => x.Type == refundOption.RefundTendorType || x.Type == refundOption.RefundTendorTypeMatch).Sum(x => x.Amount);
                                 }
                             }
                         }
                     }

                     // The second pass runs when the order holds bookings, event lines, membership
                     // payments or group checkins.
                     if (TeeBookingsList.Count != 0 || EventItems.Count != 0 || MembershipPayments.Count != 0 || TeegroupBookings.Count != 0)
                     {

                         if (RefundedOrders != null && RefundedOrders.Count > 0)
                         {
                             foreach (var od in RefundedOrders)
                             {
                                 if (od.Status == "A")
                                 {
                                     // Only refund lines tied to an order detail are loaded.
                                     foreach (var item in od.LineItems.Where(x => x.OrderDetailId != null))
                                     {
                                         LoadrefundedItems(item);
                                     }
                                 }
                             }
                         }
                     }

                     // A refunded quantity of 2.5 marks the first two rows as Returned, checked
                     // and locked. It then marks the row whose ItemId and Quantity match 0.5.
                     if (RefundedItems != null && RefundedItems.Count > 0)
                     {
                         foreach (var item in RefundedItems)
                         {
                             if (MenuItemsCollection.Count > 0)
                             {
                                 // Rows are matched by MenuItemId, which is a line ID or a booking
                                 // ID depending on the row kind.
                                 var obj = MenuItemsCollection.Where(x => x.MenuItemId == item.MenuItemId).FirstOrDefault();
                                 if (obj != null)
                                 {
                                     var itmDetails = obj.OrderItem;
                                     int roundedOff = (int)Math.Truncate(item.Quantity.GetValueOrDefault());
                                     decimal fractionalQuantity = item.Quantity.GetValueOrDefault() - roundedOff;

                                     for (int i = 0; i < roundedOff; i++)
                                     {
                                         // Quantities beyond the row count are ignored.
                                         if (i < itmDetails.Count)
                                         {
                                             itmDetails[i].ItemStatus = "Returned";
                                             itmDetails[i].IsChecked = true;
                                             itmDetails[i].IsEditable = false;
                                         }
                                     }
                                     if (fractionalQuantity > 0)
                                     {
                                         var matchingItem = itmDetails.FirstOrDefault(w => w.ItemId == item.MenuItemId && w.Quantity == fractionalQuantity);
                                         if (matchingItem != null)
                                         {
                                             matchingItem.ItemStatus = "Returned";
                                             matchingItem.IsChecked = true;
                                             matchingItem.IsEditable = false;
                                         }
                                     }
                                 }
                             }

                         }
                     }
                     // With earlier refunds, Notes is replaced by the order's notes. Without them,
                     // the order's notes are appended, so "A" plus "B" gives "AB".
                     if (orderResult.Record.Order.Notes != null && orderResult.Record.RefundedOrders.Count > 0)
                     {
                         this.Notes = orderResult.Record.Order.Notes;
                     }
                     else if (orderResult.Record.Order.Notes != null)
                     {
                         this.Notes = Notes + orderResult.Record.Order.Notes;
                     }
                     // TotalRefundedAmount adds every payment of counted refunds, with null
                     // treated as 0. A total of 100 with 60 refunded stays refundable; with 100
                     // refunded it does not. A null total counts as 0.
                     OrderTotal = Order.GrandTotal;
                     TotalRefundedAmount = RefundedOrdersItems.Where(od => od.Status == "A").Sum(od => od.PaymentMethods2?.Sum(x => x.Amount ?? 0) ?? 0);
                     IsOrderRefundable = TotalRefundedAmount < (OrderTotal ?? 0);
                     // Called last, so it sees every collection and total set above.
                     LoadCostDetails();
                 }
             })));
            }
        }
    }
}
