/*
 * Moves order lines between orders, subscribes the order panel to application events, and reprices
 * a tee booking group member when a price plan is picked. OnImportsSatisfied wires the event
 * handlers; the two move methods transfer content into a target order, reapply that customer's
 * discount rules and then save the target asynchronously between StartTransactionProcessing2 and
 * TransactionProcessingFinished2. ChangeUnitPriceAfterSelectingRackRates routes a member either to
 * reservation pricing or to plain tee booking pricing. Reservation pricing snapshots the member,
 * recomputes slot times and price, sends the booking to the server and restores the snapshot's
 * prices and rule ids if the server rejects it.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Payment;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using POSApp.Extensions;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        public Handler.IPaymentProcessor PaymentProcessor { get; set; }

        /// <summary>
        /// The order panel follows the register's selection: POSViewModel publishes the selected
        /// order and the panel shows it.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // When the import left EventAggregator unset, it is fetched from the service locator
            // so the subscriptions below have an aggregator to attach to.
            if (EventAggregator == null)
            {
                EventAggregator = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>();
            }
            EventAggregator.GetEvent<POSApp.Events.POSOrderSelectedEvent>().Subscribe(LoadOrder);
            EventAggregator.GetEvent<POSApp.Events.MoveAllItemsInOrderToAnotherEvent>().Subscribe(MoveAllToExistingOrder);
            EventAggregator.GetEvent<POSApp.Events.SaveOrderEvent>().Subscribe(SaveSeatsOrderOnRighClick);
            EventAggregator.GetEvent<POSApp.Events.UpdateDiscountEvent>().Subscribe(x => LoadDiscountNameList());
            // The customer is read from the Customer property of the event object itself at the
            // moment the event fires, not from the payload x.
            EventAggregator.GetEvent<POSApp.Events.GolfEventPayment>().Subscribe(x => AddEventPaymentOrder(x, EventAggregator.GetEvent<POSApp.Events.GolfEventPayment>().Customer));
            EventAggregator.GetEvent<POSApp.Events.GolfLeagueEventPayment>().Subscribe(x => AddEventPaymentOrder(x, EventAggregator.GetEvent<POSApp.Events.GolfLeagueEventPayment>().Customer));
            EventAggregator.GetEvent<POSApp.Events.ApplyPromoCodeDiscountToOrder>().Subscribe(x => DiscountTypeSelection(null));
            // A minimal Customer is built only when CustomerId is positive; a null or non-positive
            // id passes a null customer. The single voucher is wrapped in a one-item list.
            EventAggregator.GetEvent<POSApp.Events.VoucherAddEvent>().Subscribe(x => CreditBookHoldingBookQuickPayment(x.CustomerId > 0 ? new Customer { CustomerId = x.CustomerId.Value, FirstName = x.FirstName, LastName = x.LastName } : null, new List<Voucher> { x }, x.VoucherNumber, EventAggregator));
            // Discount names are loaded once here and again on every UpdateDiscountEvent.
            LoadDiscountNameList();
        }

        public async void MoveToExistingOrder(POSOrder targetOrder, OrderDetails orderDetail)
        {
            // The item is removed while POSOrder is still the source order; the next assignment
            // makes the target the current order.
            RemoveItem(orderDetail);

            POSOrder = targetOrder;
            // Price and intended seat are reset before the target customer's discount rules are
            // applied, so nothing set under the source order carries over.
            orderDetail.ResetPrice();

            orderDetail.ResetIntendedSeatNumber();

            // POSOrder.Customer must be non-null here. Rules matching both department and
            // sub-department win; only if none match are department rules with a null
            // SubDepartmentId used, and the highest percentage is taken. Example: rules of 10% and
            // 15% for the item's sub-department and 20% for the whole department give 15%.
            if (POSOrder.Customer.CustomerDiscountRule.Count > 0)
            {
                List<CustomerDiscountRule> Rule = POSOrder.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == orderDetail.DepartmentName && x.SubDepartmentId == orderDetail.CategoryID).ToList();
                if (Rule.Count > 0)
                {
                    var maxDis = Rule.Max(x => x.DiscountPercentage);
                    ApplyDiscountRuleToItem(maxDis, orderDetail);
                }
                else
                {
                    var Rule1 = POSOrder.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == orderDetail.DepartmentName && x.SubDepartmentId == null).ToList();
                    if (Rule1.Count > 0)
                    {
                        var maxDis = Rule1.Max(x => x.DiscountPercentage);
                        ApplyDiscountRuleToItem(maxDis, orderDetail);
                    }
                }
            }
            // The item joins the target only after its discount is set, so the totals computed
            // below include it.
            POSOrder.Items.Add(orderDetail);

            POSOrder.IsChecked = true;
            UpdateOrder();
            UpdateTotal();
            UpdateSeatsForMoveToExistingOrder();
            var selectedCourse = ApplicationData.Instance.SelectedCourse;
            var enableKDS = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS);
            // The processing state brackets the save; RefreshSelectedOrder and
            // TransactionProcessingFinished2 run only after the awaited save completes.
            StartTransactionProcessing2();
            await targetOrder.SaveAndRefreshNG2Async(selectedCourse, enableKDS);
            RefreshSelectedOrder();
            TransactionProcessingFinished2();
        }

        public async void MoveAllToExistingOrder(POSOrder targetOrder)
        {
            var oldPosOrder = POSOrder;

            // Moving an order into itself would clear it, so that case returns at once.
            if (oldPosOrder == targetOrder)
            {
                return;
            }

            // Called while POSOrder is still the source order, before the switch below.
            ResetPrice();

            ResetIntendedSeatNumber();

            // Each of the eight collections is copied into the target and then emptied in the
            // source. The references are added before RemoveRange(0, Count) clears the source, so
            // the target keeps them and the source ends up empty.
            targetOrder.Items.AddRange(oldPosOrder.Items);
            oldPosOrder.Items.RemoveRange(0, oldPosOrder.Items.Count);

            targetOrder.CreditVouchers.AddRange(oldPosOrder.CreditVouchers);
            oldPosOrder.CreditVouchers.RemoveRange(0, oldPosOrder.CreditVouchers.Count);

            targetOrder.MembershipIds.AddRange(oldPosOrder.MembershipIds);
            oldPosOrder.MembershipIds.RemoveRange(0, oldPosOrder.MembershipIds.Count);

            targetOrder.OrderLineItems.AddRange(oldPosOrder.OrderLineItems);
            oldPosOrder.OrderLineItems.RemoveRange(0, oldPosOrder.OrderLineItems.Count);

            targetOrder.TeeBookings.AddRange(oldPosOrder.TeeBookings);
            oldPosOrder.TeeBookings.RemoveRange(0, oldPosOrder.TeeBookings.Count);

            targetOrder.TeeGroupBookingCheckins.AddRange(oldPosOrder.TeeGroupBookingCheckins);
            oldPosOrder.TeeGroupBookingCheckins.RemoveRange(0, oldPosOrder.TeeGroupBookingCheckins.Count);

            targetOrder.Tips.AddRange(oldPosOrder.Tips);
            oldPosOrder.Tips.RemoveRange(0, oldPosOrder.Tips.Count);

            targetOrder.VoucherDeposits.AddRange(oldPosOrder.VoucherDeposits);
            oldPosOrder.VoucherDeposits.RemoveRange(0, oldPosOrder.VoucherDeposits.Count);

            POSOrder = targetOrder;
            POSOrder.IsChecked = true;
            // Totals are recalculated here, before the per-item discount rules below are applied.
            UpdateOrder();
            UpdateTotal();
            // The same department and sub-department rule choice as in MoveToExistingOrder is
            // applied to every item now in the target, including items that were already there.
            if (POSOrder.Customer.CustomerDiscountRule.Count > 0)
            {
                foreach (var item in POSOrder.Items)
                {
                    if (POSOrder.Customer.CustomerDiscountRule.Count > 0)
                    {
                        List<CustomerDiscountRule> Rule = POSOrder.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == item.DepartmentName && x.SubDepartmentId == item.CategoryID).ToList();
                        if (Rule.Count > 0)
                        {
                            var maxDis = Rule.Max(x => x.DiscountPercentage);
                            ApplyDiscountRuleToItem(maxDis, item);
                        }
                        else
                        {
                            var Rule1 = POSOrder.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == item.DepartmentName && x.SubDepartmentId == null).ToList();
                            if (Rule1.Count > 0)
                            {
                                var maxDis = Rule1.Max(x => x.DiscountPercentage);
                                ApplyDiscountRuleToItem(maxDis, item);
                            }
                        }
                    }
                    else
                    {
                        UpdateTotal();
                    }
                }
            }
            UpdateSeatsForMoveToExistingOrder();
            var selectedCourse = ApplicationData.Instance.SelectedCourse;
            var enableKDS = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS);
            StartTransactionProcessing2();
            await targetOrder.SaveAndRefreshNG2Async(selectedCourse, enableKDS);
            RefreshSelectedOrder();
            TransactionProcessingFinished2();
        }


        /// <summary>
        /// A member goes to the reservation path when its plan has a positive
        /// ReservationResourceTypeId and to the tee booking path when that id is null or 0. Nothing
        /// happens when prm is not a TeeBookingGroupMember, POSOrder is null, no booking in
        /// POSOrder.TeeBookings has the member's TeeBookingId, or the id is negative.
        /// </summary>
        public void ChangeUnitPriceAfterSelectingRackRates(object prm)
        {
            if (prm is TeeBookingGroupMember TeeBookingGroupMember && POSOrder != null)
            {
                var teeBooking = POSOrder.TeeBookings.Where(x => x.Id == TeeBookingGroupMember.TeeBookingId).FirstOrDefault();
                if (teeBooking != null && TeeBookingGroupMember.SelectedCustomerPricingPlans?.ReservationResourceTypeId != null && TeeBookingGroupMember.SelectedCustomerPricingPlans?.ReservationResourceTypeId > 0)
                {
                    ChangeReservationUnitPriceAfterSelectingRackRates(prm);
                    return;
                }
                if (teeBooking != null && (TeeBookingGroupMember.SelectedCustomerPricingPlans?.ReservationResourceTypeId == null || TeeBookingGroupMember.SelectedCustomerPricingPlans?.ReservationResourceTypeId == 0))
                {
                    ChangeTeebookingUnitPriceAfterSelectingRackRates(prm);
                    return;
                }
            }
        }

        public void ChangeReservationUnitPriceAfterSelectingRackRates(object prm)
        {

            if (prm is TeeBookingGroupMember TeeBookingGroupMember)
            {

                // A JSON round trip builds a separate copy of the member before any field changes;
                // ReservationSelectedPriceplanChangeBookingslot uses it to restore the old values.
                var teeBookingGroupObj = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeBookingGroupMember>(Newtonsoft.Json.JsonConvert.SerializeObject(TeeBookingGroupMember));
                // With no selected plan, each of these fields keeps its current value.
                TeeBookingGroupMember.Price = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.Price : TeeBookingGroupMember.Price;
                TeeBookingGroupMember.UnitPrice = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.Price : TeeBookingGroupMember.UnitPrice;
                TeeBookingGroupMember.UnitListPrice = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.Price : TeeBookingGroupMember.UnitListPrice;
                TeeBookingGroupMember.PunchCardRateId = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.PunchCardRateId : TeeBookingGroupMember.PunchCardRateId;
                // An inventory line is attached only for a positive CourseFoodItemId; otherwise
                // any earlier one is cleared.
                if (TeeBookingGroupMember.SelectedCustomerPricingPlans?.CourseFoodItemId != null && TeeBookingGroupMember.SelectedCustomerPricingPlans?.CourseFoodItemId > 0)
                {
                    TeeBookingGroupMember.TeeTimeInventory = AddTeeTimeInventory(Convert.ToInt64(TeeBookingGroupMember.SelectedCustomerPricingPlans?.CourseFoodItemId), 1, TeeBookingGroupMember.SelectedCustomerPricingPlans, TeeBookingGroupMember.Price, false);
                }
                else
                {
                    TeeBookingGroupMember.TeeTimeInventory = null;
                }
                // The comparison is case-sensitive and only "CLASS" and "Rack" are handled; any
                // other RuleType leaves both rule ids unchanged.
                if (TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleType == "CLASS")
                {
                    TeeBookingGroupMember.ClassRuleId = TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleId;
                    TeeBookingGroupMember.RACKRateId = null;
                }
                else if (TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleType == "Rack")
                {
                    TeeBookingGroupMember.RACKRateId = TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleId;
                    TeeBookingGroupMember.ClassRuleId = null;
                }

                if (POSOrder != null)
                {
                    var teeBooking = POSOrder.TeeBookings.Where(x => x.Id == TeeBookingGroupMember.TeeBookingId).FirstOrDefault();
                    if (teeBooking != null && TeeBookingGroupMember.SelectedCustomerPricingPlans?.ReservationResourceTypeId != null && TeeBookingGroupMember.SelectedCustomerPricingPlans?.ReservationResourceTypeId > 0)
                    {
                        var teeBookingSlot = teeBooking.TeeBookingSlots;
                        if (teeBookingSlot != null)
                        {
                            // Each slot's EndTime is rewritten in place as StartTime plus the plan
                            // Duration, or 60 minutes when Duration is missing or 0, and the price
                            // is summed over the slots. Example: a slot at 09:00 with Duration 30
                            // and Price 20 ends at 09:30. With a positive ReservationResourceId,
                            // hours is 30/30 = 1, so the slot costs 20; without one, hours is 0.5,
                            // so it costs 10.
                            double newPrice = 0;
                            foreach (var item in teeBookingSlot)
                            {
                                var slotDuration = TeeBookingGroupMember.SelectedCustomerPricingPlans?.Duration ?? 0;
                                item.EndTime = Convert.ToDateTime(item.StartTime).AddMinutes(slotDuration == 0 ? 60 : slotDuration).ToString("HH:mm", CultureInfo.InvariantCulture);
                                var hours = (Convert.ToDateTime(item.EndTime) - Convert.ToDateTime(item.StartTime)).TotalHours;
                                var priceValue = Convert.ToDouble(TeeBookingGroupMember.SelectedCustomerPricingPlans?.Price);
                                if (teeBooking.ReservationResourceId > 0)
                                {
                                    var duration = 0;
                                    if (TeeBookingGroupMember.SelectedCustomerPricingPlans != null)
                                    {
                                        priceValue = TeeBookingGroupMember.SelectedCustomerPricingPlans.Price;
                                        duration = TeeBookingGroupMember.SelectedCustomerPricingPlans.Duration.GetValueOrDefault();
                                    }

                                    if (duration == 0)
                                    {
                                        duration = 60;
                                    }
                                    // Because EndTime was just set to StartTime plus the same
                                    // duration, this ratio is 1, so on this path every slot costs
                                    // one plan price.
                                    hours = (Convert.ToDateTime(item.EndTime) - Convert.ToDateTime(item.StartTime)).TotalMinutes / duration;
                                }
                                priceValue *= hours;
                                newPrice = newPrice + priceValue;
                            }
                            // All three price fields take the summed total for the whole booking.
                            // Example: two slots at plan price 20 give 40.
                            TeeBookingGroupMember.Price = newPrice;
                            TeeBookingGroupMember.UnitPrice = newPrice;
                            TeeBookingGroupMember.UnitListPrice = newPrice;
                            // The new prices stay on the member while the server request runs. The
                            // UpdateTotal and RefreshSelectedOrder calls below happen before the
                            // server answers.
                            ReservationSelectedPriceplanChangeBookingslot(teeBooking, TeeBookingGroupMember, teeBookingGroupObj);
                        }
                    }
                }
            }
            UpdateTotal();
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Sends the reservation with the slot times of the newly chosen price plan to the server.
        /// When the server does not take it, the member gets back the prices and plan it had before.
        /// </summary>
        private void ReservationSelectedPriceplanChangeBookingslot(TeeBooking teeBooking, TeeBookingGroupMember teeBookingGroupMember, TeeBookingGroupMember previousTeeBookingGroupMember)
        {
            // The body carries the booking's slots with their rewritten EndTimes and its group
            // members. Players is the number of group members, and TeeDate is formatted as
            // yyyy-MM-dd.
            var body = new EditTeeBookingRequestBody()
            {
                TeeDate = teeBooking.TeeDate.ToString("yyyy-MM-dd"),
                BookingTotal = Convert.ToDouble(teeBooking.BookingTotal),
                Holes = teeBooking.Holes,
                ID = Convert.ToInt64(teeBooking.Id),
                Players = teeBooking.TeeBookingGroupMember.Count(),
                CourseId = teeBooking.CourseId,
                Notes = teeBooking.Notes,
                BookingClerkName = teeBooking.BookingClerkName,
                TeeBookingSlots = teeBooking.TeeBookingSlots,
                TeeBookingGroupMember = teeBooking.TeeBookingGroupMember,
                IsVirtual = teeBooking.IsVirtual
            };
            POSApp.Data.Repository.POSDataAccess.UpdateReservationTeeBooking(body, response =>
            {
                EditTeeBookingResponseBody responseBody = null;
                // The response is parsed only for an OK status with content; any other response
                // leaves responseBody null and is treated as a rejection.
                if (response.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(response.Content);
                }
                // A non-null Record counts as success, and the changes already made stay as they
                // are.
                if (responseBody?.Record != null)
                {
                    return;
                }
                // The rollback and the alert go through the dispatcher because the callback may
                // arrive off the UI thread.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only these six fields are restored from the snapshot taken before the
                    // change.
                    teeBookingGroupMember.Price = previousTeeBookingGroupMember.Price;
                    teeBookingGroupMember.UnitPrice = previousTeeBookingGroupMember.UnitPrice;
                    teeBookingGroupMember.UnitListPrice = previousTeeBookingGroupMember.UnitListPrice;
                    teeBookingGroupMember.PunchCardRateId = previousTeeBookingGroupMember.PunchCardRateId;
                    teeBookingGroupMember.RACKRateId = previousTeeBookingGroupMember.RACKRateId;
                    teeBookingGroupMember.ClassRuleId = previousTeeBookingGroupMember.ClassRuleId;
                    // The server's message is shown when there is one, otherwise a fixed text.
                    POSApp.Common.AlertManager.ShowAlert(responseBody?.Message ?? "The reservation could not be updated.");
                    UpdateTotal();
                    RefreshSelectedOrder();
                }));
            });
        }

        /// <summary>
        /// The fields are set as on the reservation path, but there is no slot-based pricing and no
        /// server call; the member's price is the plan price itself.
        /// </summary>
        public void ChangeTeebookingUnitPriceAfterSelectingRackRates(object prm)
        {
            if (prm is TeeBookingGroupMember TeeBookingGroupMember)
            {

                TeeBookingGroupMember.Price = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.Price : TeeBookingGroupMember.Price;
                TeeBookingGroupMember.UnitPrice = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.Price : TeeBookingGroupMember.UnitPrice;
                TeeBookingGroupMember.UnitListPrice = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.Price : TeeBookingGroupMember.UnitListPrice;
                TeeBookingGroupMember.PunchCardRateId = TeeBookingGroupMember.SelectedCustomerPricingPlans != null ? TeeBookingGroupMember.SelectedCustomerPricingPlans.PunchCardRateId : TeeBookingGroupMember.PunchCardRateId;
                if (TeeBookingGroupMember.SelectedCustomerPricingPlans?.CourseFoodItemId != null && TeeBookingGroupMember.SelectedCustomerPricingPlans?.CourseFoodItemId > 0)
                {

                    TeeBookingGroupMember.TeeTimeInventory = AddTeeTimeInventory(Convert.ToInt64(TeeBookingGroupMember.SelectedCustomerPricingPlans?.CourseFoodItemId), 1, TeeBookingGroupMember.SelectedCustomerPricingPlans, TeeBookingGroupMember.Price, false);
                }
                else
                {
                    TeeBookingGroupMember.TeeTimeInventory = null;
                }

                if (TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleType == "CLASS")
                {
                    TeeBookingGroupMember.ClassRuleId = TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleId;
                    TeeBookingGroupMember.RACKRateId = null;
                }
                else if (TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleType == "Rack")
                {
                    TeeBookingGroupMember.RACKRateId = TeeBookingGroupMember.SelectedCustomerPricingPlans?.RuleId;
                    TeeBookingGroupMember.ClassRuleId = null;
                }

            }
            UpdateTotal();
            RefreshSelectedOrder();
        }
    }
}
