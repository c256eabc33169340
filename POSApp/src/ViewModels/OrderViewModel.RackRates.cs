/*
 * Turns tee bookings, starter lists, league check-ins and event payment lines into new POS orders,
 * or merges a booking into the order already selected. Most entry points first build a fresh
 * Customer from the caller's customer, or a walk-in with Gender "M", and then ask
 * CreateNewOrderWithoutAdding2 for an order. The tee paths then price group members through a REST
 * call and, in most of them, pick each member's plan by its RACK rate id, falling back to its
 * class rule id. Only bookings whose PaymentStatus is PENDING are attached before ApplicationData
 * registers the order and RefreshSelectedOrder runs. The path ends by publishing
 * TopMenuSelectEvent for the POS tab or by opening the payment options window. Pricing is awaited
 * before plan selection, because selection reads the list that the pricing call fills.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Events;
using POSApp.Notations;
using POSApp.ViewModels.EventManager;
using POSApp.ViewModels.Payment;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GolfLeagueCheckinOptionViewModel = POSApp.ViewModels.EventManager.GolfLeagueCheckinOptionViewModel;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel,
        IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds a new order from a reserved tee booking, but only when pOSOrder is null; with an
        /// existing order nothing runs past the customer copy. tablename is passed on to order
        /// creation, which none of the other entry points here do. Each group member is priced, and
        /// a member with a punch card rate only takes a plan whose PunchCardRateId also matches.
        /// </summary>
        public async void ReservationFillRackRuleRate(ReserveTeeViewModel reserveTeeViewModel, POSOrder pOSOrder, Customer customer, TeeBooking teeBooking, OrderDetail orderDetail, IEventAggregator eventAggregator, string tablename)
        {
            try
            {
                // Both values are stored on the instance so later order and payment steps can
                // reach them; EventAggregator is read again when the POS tab event is published
                // below.
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;
                // A new Customer is always built, so the caller's object is not the one handed to
                // order creation. GolferId is set to 0 in both branches. A null customer becomes a
                // walk-in with id 0, empty text fields and Gender "M".
                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }
                // Everything below runs only when the caller has no order yet; an existing
                // pOSOrder is left as it is and the method ends.
                if (pOSOrder == null)
                {
                    // This empty POSOrder is replaced by the returned order on success.
                    POSOrder NewOrder = new POSOrder();
                    // On failure the error is shown and the method returns before any booking is
                    // priced, so no order is registered.
                    GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, tablename);
                    if (result.Status)
                    {
                        NewOrder = (POSOrder)result.ReturnObject;
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.ErrorMessage());
                        return;
                    }
                    if (teeBooking != null)
                    {
                        // Members are priced one at a time. Each await completes its REST call and
                        // fills items.CustomerPricingPlans before the selection on the following
                        // lines reads that list.
                        foreach (var items in teeBooking.TeeBookingGroupMember)
                        {
                            // Only the first slot's times are used, and they are the same for
                            // every member. EndTime is stored as text and parsed as a TimeSpan,
                            // e.g. "09:00" becomes 9 hours 0 minutes.
                            var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                            var slotEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                            // A member without a customer id is priced as customer 0.
                            var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                            await GetReservationCustomerPrice(CustomerId, teeBooking.ReservationResourceId, teeBooking.TeeDate, slotStartTime, slotEndTime, teeBooking.Holes, items);
                            // The RACK rate id wins when it is set; otherwise the class rule id is
                            // used. Example: RACKRateId null and ClassRuleId 12 selects the first
                            // plan whose RuleId is 12.
                            var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                            // With no punch card rate, the first plan matching the rule id is
                            // taken; if none matches, SelectedCustomerPricingPlans becomes null.
                            if (items.PunchCardRateId == null)
                            {
                                items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                                .FirstOrDefault();
                            }
                            else
                            {
                                // A punch card member needs both ids to match, so a plan for the
                                // same rule but a different punch card rate is not picked.
                                items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId && x.PunchCardRateId == items.PunchCardRateId)
                                .FirstOrDefault();
                            }
                        }
                        // Bookings that are not pending are still priced but are not attached; the
                        // order is registered and selected all the same.
                        if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                        {
                            NewOrder.TeeBookings.Add(teeBooking);
                        }
                        // The order goes into ApplicationData first and the selection is refreshed
                        // after that, the same order of steps every entry point here follows.
                        ApplicationData.Instance.AddOrder(NewOrder);
                        RefreshSelectedOrder();
                        // The tab switch is published through the WPF dispatcher so subscribers
                        // run on the UI thread; awaiting the DispatcherOperation holds the method
                        // until the publish has run.
                        await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                        }));
                    }
                }
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Quick-pay counterpart of ReservationFillRackRuleRate, with the same customer copy, order
        /// creation (without a table name) and per-member pricing, but no punch card matching.
        /// Instead of switching to the POS tab it flags the order as quick pay from the tee sheet
        /// and opens the payment options window.
        /// </summary>
        public async void QuickReservationFillRackRuleRate(ReserveTeeViewModel reserveTeeViewModel, POSOrder pOSOrder, Customer customer, TeeBooking teeBooking, OrderDetail orderDetail, IEventAggregator eventAggregator)
        {
            try
            {
                // Kept on the instance for the later order and payment steps.
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;
                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }
                // As in the reservation path, an existing pOSOrder means no new order and no
                // payment window.
                if (pOSOrder == null)
                {
                    POSOrder NewOrder = new POSOrder();
                    GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
                    if (result.Status)
                    {
                        NewOrder = (POSOrder)result.ReturnObject;
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.ErrorMessage());
                        return;
                    }
                    if (teeBooking != null)
                    {
                        // Members are priced one after another, each call awaited before its plan
                        // is chosen.
                        foreach (var items in teeBooking.TeeBookingGroupMember)
                        {
                            var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                            var slotEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                            var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                            await GetReservationCustomerPrice(CustomerId, teeBooking.ReservationResourceId, teeBooking.TeeDate, slotStartTime, slotEndTime, teeBooking.Holes, items);
                            var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                            // The plan is chosen by RACK rate id, else by class rule id; no match
                            // leaves the selection null.
                            items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                            .FirstOrDefault();
                        }
                        // Only a pending booking is attached; the order is registered either way.
                        if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                        {
                            NewOrder.TeeBookings.Add(teeBooking);
                        }
                        // Set before AddOrder, so the registered order already carries the
                        // quick-pay flag.
                        NewOrder.ISQuickPayFromTeeSheet = true;
                        ApplicationData.Instance.AddOrder(NewOrder);
                        RefreshSelectedOrder();
                        // Called only after the order has been added and the selection refreshed.
                        LaunchPaymentMethodOptionsWindow(false);
                    }
                }
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Builds one order holding several bookings. Only bookings with no reservation resource
        /// (ReservationResourceId 0 or null) are priced and considered; the others in the list are
        /// left out entirely. Of those, only pending bookings are attached.
        /// </summary>
        public async void TeeBookingFillRackRuleRate(ReserveTeeViewModel reserveTeeViewModel, POSOrder pOSOrder, Customer customer, List<TeeBooking> teeBookings, OrderDetail orderDetail, IEventAggregator eventAggregator)
        {
            try
            {
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;

                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }
                if (pOSOrder == null)
                {
                    POSOrder NewOrder = new POSOrder();


                    // A failed creation shows the error and returns before any booking is looked
                    // at.
                    GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
                    if (result.Status)
                    {
                        NewOrder = (POSOrder)result.ReturnObject;
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.ErrorMessage());
                        return;
                    }

                    if (pOSOrder == null)
                    {
                        // A null list leaves the new order unregistered, since AddOrder sits
                        // inside this block.
                        if (teeBookings != null)
                        {
                            // Example: bookings with resource ids null, 0 and 5 give two processed
                            // bookings; the one with 5 does not reach the order.
                            foreach (TeeBooking teeBooking in teeBookings.Where(x => x.ReservationResourceId == 0 || x.ReservationResourceId == null))
                            {
                                foreach (var items in teeBooking.TeeBookingGroupMember)
                                {
                                    // The slot start and end come from each booking's first slot,
                                    // so members of one booking share them.
                                    var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                                    var slotEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                                    var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                                    await GetReservationCustomerPrice(CustomerId, teeBooking.ReservationResourceId, teeBooking.TeeDate, slotStartTime, slotEndTime, teeBooking.Holes, items);
                                    // As elsewhere, the RACK rate id is preferred and the class
                                    // rule id is the fallback.
                                    var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                                    items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                                    .FirstOrDefault();
                                }
                                // Pending bookings are added in list order. If none pass both
                                // filters, the order is still registered, holding no bookings.
                                if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                                {
                                    NewOrder.TeeBookings.Add(teeBooking);
                                }
                            }
                            // Registered once after the loop, so all qualifying bookings land on a
                            // single order.
                            ApplicationData.Instance.AddOrder(NewOrder);
                            RefreshSelectedOrder();
                            await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                            }));
                        }
                    }
                }
            }
            catch (Exception exception)
            { }
        }

        /// <summary>
        /// Same flow as TeeBookingFillRackRuleRate, started from the starter screen. The
        /// StarterViewModel is stored instead of the tee reservation view model, and the same
        /// resource and PENDING filters decide which bookings land on the one new order.
        /// </summary>
        public async void StarterTeeBookingFillRackRuleRate(StarterViewModel starterViewModel, POSOrder pOSOrder, Customer customer, List<TeeBooking> teeBookings, OrderDetail orderDetail, IEventAggregator eventAggregator)
        {
            try
            {
                this.starterViewModel = starterViewModel;
                this.EventAggregator = eventAggregator;

                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }
                if (pOSOrder == null)
                {
                    POSOrder NewOrder = new POSOrder();
                    // Order creation here passes no table name.
                    GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
                    if (result.Status)
                    {
                        NewOrder = (POSOrder)result.ReturnObject;
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.ErrorMessage());
                        return;
                    }

                    if (pOSOrder == null)
                    {
                        if (teeBookings != null)
                        {
                            // Bookings tied to a reservation resource are skipped here too, e.g. a
                            // booking with resource id 5 is neither priced nor added.
                            foreach (TeeBooking teeBooking in teeBookings.Where(x => x.ReservationResourceId == 0 || x.ReservationResourceId == null))
                            {
                                foreach (var items in teeBooking.TeeBookingGroupMember)
                                {
                                    var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                                    var slotEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                                    var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                                    await GetReservationCustomerPrice(CustomerId, teeBooking.ReservationResourceId, teeBooking.TeeDate, slotStartTime, slotEndTime, teeBooking.Holes, items);
                                    var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                                    items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                                    .FirstOrDefault();
                                }
                                // Non-pending bookings are priced but not attached.
                                if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                                {
                                    NewOrder.TeeBookings.Add(teeBooking);
                                }
                            }
                            // One registration for the whole list, followed by the POS tab switch.
                            ApplicationData.Instance.AddOrder(NewOrder);
                            RefreshSelectedOrder();
                            await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                            }));
                        }
                    }
                }
            }
            catch (Exception exception)
            { }
        }

        /// <summary>
        /// Saves the selected order, already on the server, with its changed bookings and
        /// refreshes it.
        /// </summary>
        private async void UpdateExistingOrder()
        {
            // The save is given the selected course and the KDS setting converted to a bool.
            await POSOrder.SaveAndRefreshNG2Async(ApplicationData.Instance.SelectedCourse, Convert.ToBoolean(ApplicationData.Instance.Settings.EnableKDS));
            // Runs only once the awaited save has completed.
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Merges a tee booking into the currently selected order instead of creating one. Members
        /// are priced and plans chosen as in the other paths. A pending booking then replaces any
        /// order booking with the same Id, or is appended. An order with ID 0 or below is
        /// registered with its bookings; an order with a positive ID is saved again. Nothing
        /// happens when POSOrder is null.
        /// </summary>
        public async void UpdateTeeBookingIntoPosOrder(TeeBooking teeBooking, IEventAggregator eventAggregator)
        {
            try
            {
                // Stored for later steps, while the tab switch below uses the argument directly.
                this.EventAggregator = eventAggregator;
                if (teeBooking != null)
                {
                    if (POSOrder != null)
                    {
                        if (teeBooking != null)
                        {
                            // Same per-member pricing and plan choice as the reservation paths,
                            // using the first slot's times.
                            foreach (var items in teeBooking.TeeBookingGroupMember)
                            {
                                var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                                var slotEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                                var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                                await GetReservationCustomerPrice(CustomerId, teeBooking.ReservationResourceId, teeBooking.TeeDate, slotStartTime, slotEndTime, teeBooking.Holes, items);
                                var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                                items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                                .FirstOrDefault();
                            }
                            if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                            {
                                // Matching is by booking Id, so a booking already on the order is
                                // replaced in place rather than added a second time.
                                if (POSOrder.TeeBookings.Any(x => x.Id == teeBooking.Id))
                                {
                                    // ToList copies the bookings in the same order, so the index
                                    // found in the copy points at the same position in
                                    // POSOrder.TeeBookings. Example: Ids 3, 7 and 9 with an
                                    // incoming Id 7 give index 1, and position 1 is overwritten.
                                    var foundIndex = POSOrder.TeeBookings.ToList().FindIndex(x => x.Id == teeBooking.Id);
                                    POSOrder.TeeBookings[foundIndex] = teeBooking;
                                }
                                else {
                                    POSOrder.TeeBookings.Add(teeBooking);
                                }
                               
                            }
                            // An ID of 0 or less marks an order not yet stored on the server; it
                            // is registered through AddOrderWithTeeBooking and then reselected. A
                            // positive ID leads to a save instead.
                            if (POSOrder.ID <= 0)
                            {
                                ApplicationData.Instance.AddOrderWithTeeBooking(POSOrder);
                                RefreshSelectedOrder();
                            }
                            else
                            {
                                // UpdateExistingOrder is async void and is not awaited, so the tab
                                // switch below can run while the save is still in progress.
                                UpdateExistingOrder();
                            }
                            await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                eventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                            }));
                        }
                    }
                }
                else {
                    // With no booking passed in, a new empty TeeBooking is created and run through
                    // the same filter and pricing loop. On this path the order is neither
                    // registered nor saved.
                    teeBooking = new TeeBooking();
                    if (POSOrder != null)
                    {
                        if (teeBooking != null)
                        {
                            List<TeeBooking> teeBookings = new List<TeeBooking>() { teeBooking };

                            // The single-item list goes through the same no-resource filter as the
                            // multi-booking paths, so the booking is processed only when its
                            // ReservationResourceId is 0 or null.
                            foreach (TeeBooking teeBookings_to_save in teeBookings.Where(x => x.ReservationResourceId == 0 || x.ReservationResourceId == null))
                            {
                                foreach (var items in teeBookings_to_save.TeeBookingGroupMember)
                                {
                                    var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                                    var slotEndTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                                    var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                                    await GetReservationCustomerPrice(CustomerId, teeBooking.ReservationResourceId, teeBooking.TeeDate, slotStartTime, slotEndTime, teeBooking.Holes, items);
                                    var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                                    items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                                    .FirstOrDefault();
                                }
                                // Attached only when its PaymentStatus is PENDING.
                                if (teeBookings_to_save.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                                {
                                    POSOrder.TeeBookings.Add(teeBookings_to_save);
                                }
                            }
                            // Only the POS tab switch happens on this path.
                            await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                eventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                            }));
                        }
                    }

                }

            }
            catch (Exception exception)
            {

            }
        }



        /// <summary>
        /// Quick check-in for several bookings, each getting its own order. For every booking a new
        /// order is created, its members are priced, the booking is attached if pending, and the
        /// payment options window is called. If order creation fails partway, the alert is shown
        /// and the method returns; orders already made for earlier bookings stay registered.
        /// </summary>
        public async void TeeBookingMultipleQuickCheckinPayment(ReserveTeeViewModel reserveTeeViewModel, Customer customer, List<TeeBooking> teeBooking, IEventAggregator eventAggregator)
        {
            try
            {
                // Kept on the instance for the payment steps that follow.
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;
                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }
                // The condition is the constant true, so the loop always runs.
                if (true)
                {
                    foreach (var Teebooking in teeBooking)
                    {

                        POSOrder NewOrder = new POSOrder();
                        // Order creation is awaited inside the loop, so orders are created one at
                        // a time in list order.
                        GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
                        if (result.Status)
                        {
                            NewOrder = (POSOrder)result.ReturnObject;
                        }
                        else
                        {
                            AlertManager.ShowAlert(result.ErrorMessage());
                            return;
                        }
                        // A null entry in the list still gets an order from the call above, but
                        // that order is neither registered nor paid.
                        if (Teebooking != null)
                        {
                            foreach (var items in Teebooking.TeeBookingGroupMember)
                            {
                                // Each booking uses its own first slot for start and end times.
                                var slotStartTime = Teebooking.TeeBookingSlots.FirstOrDefault().StartTime;
                                var slotEndTime = TimeSpan.Parse(Teebooking.TeeBookingSlots.FirstOrDefault().EndTime);
                                var CustomerId = items.CustomerId != null ? items.CustomerId.Value : 0;
                                await GetReservationCustomerPrice(CustomerId, Teebooking.ReservationResourceId, Teebooking.TeeDate, slotStartTime, slotEndTime, Teebooking.Holes, items);
                                // RACK rate id first, class rule id as fallback; no match leaves
                                // the selection null.
                                var PrefferedRateRuleId = items.RACKRateId != null ? items.RACKRateId : items.ClassRuleId;
                                items.SelectedCustomerPricingPlans = items.CustomerPricingPlans.Where(x => x.RuleId == PrefferedRateRuleId)
                                .FirstOrDefault();
                            }
                            if (Teebooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                            {
                                NewOrder.TeeBookings.Add(Teebooking);
                            }
                            // Each order is flagged for quick pay before it is registered.
                            NewOrder.ISQuickPayFromTeeSheet = true;
                            ApplicationData.Instance.AddOrder(NewOrder);
                            RefreshSelectedOrder();
                            // Called once per booking, so a list of three bookings calls the
                            // payment window three times, each after its own order has been added
                            // and selected.
                            LaunchPaymentMethodOptionsWindow(false);
                        }

                    }
                }
            }
            catch (Exception exception)
            {

            }
        }

        #region Tee booking QuickCheckin Group Booking
        /// <summary>
        /// Order-level list of pricing plans, read and written through the base class's
        /// GetPropertyValue and SetPropertyValue helpers. It is separate from each group member's
        /// CustomerPricingPlans, which the pricing calls below fill.
        /// </summary>
        public ObservableCollection<PriceInfo> CustomerPricingPlans
        {
            get
            { return GetPropertyValue<ObservableCollection<PriceInfo>>(); }
            set
            { SetPropertyValue(value: value); }
        }

        /// <summary>
        /// Holds the customer id of the last organiser priced by GetCustomerPrice. It is written
        /// only when the member is an organiser, so later non-organiser members send the earlier
        /// organiser's id; before any organiser is priced it is 0.
        /// </summary>
        private int OrganiserCustomerId { get; set; }

        /// <summary>
        /// Fetches the plans one group member may be charged and stores them, labelled and sorted,
        /// on that member. The member's list is reset to empty first, so a reply without records or
        /// with a status other than 1 leaves it empty. The club id comes from the selected course's
        /// club, while courseID comes from the caller.
        /// </summary>
        public async Task GetCustomerPrice(int? customerId, DateTime TeeDate, int Holes, TeeBookingGroupMember teeBookingGroupMember, string StartTime, long courseID)
        {
            teeBookingGroupMember.CustomerPricingPlans = new List<PriceInfo>();
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // StartTime is parsed as a TimeSpan and only its hours and minutes are kept on the tee
            // date. Example: "07:30:45" gives reservedTime text ending in "07:30:00"; the seconds
            // are dropped.
            TimeSpan startTime = TimeSpan.Parse(StartTime);
            DateTime slotStartTime = new DateTime(TeeDate.Year, TeeDate.Month, TeeDate.Day, startTime.Hours, startTime.Minutes, 0);
            string SelectedTeeBookingTime = slotStartTime.ToString("yyyy-MM-dd HH:mm:ss");
            DateTime.Parse(SelectedTeeBookingTime, CultureInfo.InvariantCulture);

            // The organiser flag is sent as isOrganiser and decides whether OrganiserCustomerId is
            // updated.
            var istransfer = teeBookingGroupMember.IsOrganiser;
            if (istransfer)
            {
                // A null customer id is stored as 0.
                OrganiserCustomerId = customerId.GetValueOrDefault();
            }

            // A new RestClient is built for each call, pointed at the configured endpoint.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingPrice, Method.GET);
            // Nullable ids are sent as 0 when unset, e.g. a member with no RACK rate sends
            // rackRateId 0.
            request.AddParameter("customerid", customerId.GetValueOrDefault());
            request.AddParameter("courseId", courseID);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservedTime", SelectedTeeBookingTime);
            request.AddParameter("hole", Holes);
            request.AddParameter("teebookingid", teeBookingGroupMember?.TeeBookingId.GetValueOrDefault());
            // The slot interval is always sent as 0.
            request.AddParameter("slotIntervalMinute", 0);
            request.AddParameter("classRuleId", teeBookingGroupMember?.ClassRuleId.GetValueOrDefault());
            request.AddParameter("rackRateId", teeBookingGroupMember?.RACKRateId.GetValueOrDefault());
            request.AddParameter("isOrganiser", istransfer);
            request.AddParameter("organiserCustomerId", OrganiserCustomerId);
            request.AddParameter("teeBookingGroupMemberId", teeBookingGroupMember.ID);

            // The same API key, POS version and user token headers as the discount rule call
            // below.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // The token source is never cancelled, so the request runs until it completes or
            // fails.
            var source = new System.Threading.CancellationTokenSource();
            // The response body is deserialised straight into GetTeeBookingPriceresponse; only
            // fields of the body are checked, not the HTTP status.
            var returnObj = Newtonsoft.Json.JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>((await client.ExecuteTaskAsync(request, source.Token)).Content);
            // A reply without records changes nothing further, leaving the member's list empty
            // from the reset above.
            if (returnObj.Record != null)
            {
                try
                {
                    // Status 0 carries a message for the user and keeps the list empty; status 1
                    // carries the plans; any other status is ignored.
                    if (returnObj.Status == 0)
                    {
                        AlertManager.ShowAlert(returnObj.Message);
                    }
                    else if (returnObj.Status == 1)
                    {
                        returnObj.Record.ForEach(item =>
                        {
                            // Plans without a title are labelled from class, cart and price.
                            // Example: ClassName "Member", IsCart true and a price of 45 become
                            // "Member - Ride - $45", and IsCart false gives "Walk" instead. A
                            // titled plan shows its title alone.
                            if (string.IsNullOrEmpty(item.Title))
                            {
                                item.ClassName = item.ClassName + " - " + (item.IsCart ? "Ride" : "Walk") + " - $" + item.Price;
                            }
                            else
                            {
                                item.ClassName = item.Title;
                            }
                        });
                        // Sorted by DisplaySequence, with ties broken by ascending price. Distinct
                        // then removes duplicates under PriceInfo's default equality and keeps the
                        // first of each, and the result is copied into a new list.
                        var list = returnObj.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList();
                        teeBookingGroupMember.CustomerPricingPlans = new List<PriceInfo>(list);
                    }
                }
                catch (Exception err)
                {
                    // Errors while labelling or sorting are shown in a message box and are not
                    // passed to the caller.
                    MessageBox.Show(err.ToString());
                }
            }
        }
        /// <summary>
        /// Loads the customer's discount rules, wallets, credit vouchers, membership id and pricing
        /// schedule from the server and writes them onto the same Customer object. The clubID
        /// parameter is filled from the selected course's ID, and orderID is null when no order is
        /// selected.
        /// </summary>
        public async Task GetCustomerDiscountRule(Customer customer)
        {
            var clubId = ApplicationData.Instance.SelectedCourse.ID;

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAssociatedCustomersToOrder, Method.GET);
            request.AddParameter("customerID", customer.CustomerId);
            request.AddParameter("clubID", clubId);
            request.AddParameter("orderID", this.POSOrder?.ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var source = new System.Threading.CancellationTokenSource();
            // Deserialised directly from the response body, as in the pricing calls.
            var returnObj = Newtonsoft.Json.JsonConvert.DeserializeObject<AssociateCustomerToOrderResponse>((await client.ExecuteTaskAsync(request, source.Token)).Content);
            // Nothing is written when the reply has no record, so values the customer already held
            // stay.
            if (returnObj.Record != null)
            {
                try
                {
                    if (returnObj.Status == 0)
                    {
                        // Status 0 shows the server's message and leaves the customer unchanged.
                        AlertManager.ShowAlert(returnObj.Message);
                    }
                    else if (returnObj.Status == 1)
                    {
                        // Each field is overwritten, with null where the record lacks a value.
                        customer.CustomerDiscountRule = returnObj.Record?.CustomerDiscountRuleList;
                        customer.CustomerWallets = returnObj.Record?.CustomerWallets;
                        customer.CustomerCreditVouchers = returnObj.Record?.CustomerCreditVouchers;
                        customer.MembershipId = returnObj.Record?.MembershipId;
                        customer.MultipleInventoryPricingSchedule = returnObj.Record?.MultipleInventoryPricingSchedule;
                    }
                }
                catch (Exception err)
                {
                    // Errors while copying the fields are shown in a message box.
                    MessageBox.Show(err.ToString());
                }
            }
        }
        /// <summary>
        /// Refreshes the customer's discount data and then recomputes the order total. The
        /// recompute runs only after the awaited lookup has finished.
        /// </summary>
        public async System.Threading.Tasks.Task AssociateCustomerToOrderAndCheckAndDisplayCustomerFlags(POSOrder order, Customer customer, bool checkflags = true)
        {
            await GetCustomerDiscountRule(customer);
            UpdateTotal();
        }

        /// <summary>
        /// Prices a member for a reserved slot, sending the slot end time and the reservation
        /// resource along with the usual ids. Unlike GetCustomerPrice it does not reset the
        /// member's plans first, so with no records or a status other than 1 the member keeps
        /// whatever plans it had. It also sends no POS version header and no organiser data.
        /// </summary>
        public async Task GetReservationCustomerPrice(int customerId, long? reservationResourceId, DateTime TeeDate, string StartTime, TimeSpan EndTime, int Holes, TeeBookingGroupMember teeBookingGroupMember)
        {
            // Course and club both come from the selected course; this method takes no course
            // argument.
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;


            // Only hours and minutes of the start time are kept, as in GetCustomerPrice.
            TimeSpan startTime = TimeSpan.Parse(StartTime);
            DateTime slotStartTime = new DateTime(TeeDate.Year, TeeDate.Month, TeeDate.Day, startTime.Hours, startTime.Minutes, 0);
            // The nullable resource id is sent as text.
            var resourceId = reservationResourceId.ToString();
            string SelectedTeeBookingTime = slotStartTime.ToString("yyyy-MM-dd HH:mm:ss");
            DateTime.Parse(SelectedTeeBookingTime, CultureInfo.InvariantCulture);


            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetResevationTeeBookingPrice, Method.GET);
            request.AddParameter("customerid", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservedTime", SelectedTeeBookingTime);
            // EndTime is sent as a TimeSpan value, not as a formatted date and time.
            request.AddParameter("endTime", EndTime);
            request.AddParameter("hole", Holes);
            // TeeBookingId is sent as the nullable value itself, not defaulted to 0 as in
            // GetCustomerPrice.
            request.AddParameter("teebookingid", teeBookingGroupMember.TeeBookingId);
            request.AddParameter("reservationResourceId", resourceId);
            request.AddParameter("rackRateId", teeBookingGroupMember?.RACKRateId.GetValueOrDefault());
            request.AddParameter("classRuleId", teeBookingGroupMember?.ClassRuleId.GetValueOrDefault());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var source = new System.Threading.CancellationTokenSource();
            // The call runs without a cancellation token.
            var returnObj = Newtonsoft.Json.JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>((await client.ExecuteTaskAsync(request)).Content);
            if (returnObj.Record != null)
            {
                try
                {
                    // Status 0 shows the message and keeps the previous plans; status 1 replaces
                    // them.
                    if (returnObj.Status == 0)
                    {
                        AlertManager.ShowAlert(returnObj.Message);
                    }
                    else if (returnObj.Status == 1)
                    {
                        returnObj.Record.ForEach(item =>
                        {
                            // Every label here ends with the price, whether or not the plan has a
                            // title. Example: Title "Twilight" and a price of 30 give "Twilight -
                            // $30"; with no title, ClassName "Guest" gives "Guest - $30".
                            if (string.IsNullOrEmpty(item.Title))
                            {
                                item.ClassName = item.ClassName + " - $" + item.Price;
                            }
                            else
                            {
                                item.ClassName = item.Title + " - $" + item.Price;
                            }
                        });
                        // Same ordering and duplicate removal as in GetCustomerPrice before the
                        // member's list is replaced.
                        var list = returnObj.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList();
                        teeBookingGroupMember.CustomerPricingPlans = new List<PriceInfo>(list);
                    }
                }
                catch (Exception err)
                {
                    // Errors while labelling or sorting are shown in a message box.
                    MessageBox.Show(err.ToString());
                }
            }
        }

        /// <summary>
        /// Because this method is async void, any exception thrown here is caught inside the
        /// method and shown in an alert.
        /// </summary>
        public async void TeeBookingQuickCheckinPayment(ReserveTeeViewModel reserveTeeViewModel, Customer customer, TeeBooking teeBooking, decimal Price, IEventAggregator eventAggregator)
        {
            // Single-booking quick check-in: creates an order, loads prices for the booking's
            // first member only, attaches the booking if pending, and opens the payment window.
            try
            {

            this.reserveTeeViewModel = reserveTeeViewModel;
            this.EventAggregator = eventAggregator;
            // Same customer copy as the other entry points: walk-in defaults when customer is
            // null, GolferId 0 either way.
            Customer Customer = null;
            if (customer == null)
            {
                Customer = new Customer();
                Customer.CustomerId = 0;
                Customer.Email = "";
                Customer.FirstName = "";
                Customer.LastName = "";
                Customer.MobileNo = "";
                Customer.GolferId = 0;
                Customer.Gender = "M";
            }
            else
            {
                Customer = new Customer();
                Customer.CustomerId = customer.CustomerId;
                Customer.Email = customer.Email;
                Customer.FirstName = customer.FirstName;
                Customer.LastName = customer.LastName;
                Customer.MobileNo = customer.MobileNo;
                Customer.GolferId = 0;
                Customer.Gender = customer.Gender;
            }

            // There is no check for an existing order here; a new one is always created.
            POSOrder NewOrder = new POSOrder();
            GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
            if (result.Status)
            {
                NewOrder = (POSOrder)result.ReturnObject;
            }
            else
            {
                // A failed creation returns before any pricing or payment step.
                AlertManager.ShowAlert(result.ErrorMessage());
                return;
            }
            if (teeBooking != null)
            {
                // Start time from the first slot only; GetCustomerPrice needs no end time.
                var slotStartTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                var CustomerId = 0;
                // Pricing here uses customer 0 and the first group member only. The selected
                // course's id is passed as the course id.
                await GetCustomerPrice(CustomerId, teeBooking.TeeDate, teeBooking.Holes, teeBooking.TeeBookingGroupMember.FirstOrDefault(), slotStartTime, ApplicationData.Instance.SelectedCourse.ID);
                // No plan is selected after pricing. The booking is attached only when pending,
                // and the order is registered and the payment window called either way.
                if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                {
                    NewOrder.TeeBookings.Add(teeBooking);
                }
                // The new order is registered with ApplicationData before the payment window
                // opens, as in the quick reservation path.
                ApplicationData.Instance.AddOrder(NewOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(false);
            }
            }
            catch (Exception exception)
            {
                // Only the exception message is shown, not its type or stack trace.
                AlertManager.ShowAlert(exception.Message);
            }
        }

        /// <summary>
        /// Group check-in: all bookings go onto one new order, each priced against its own first
        /// member as customer 0, and the payment window is then called once. Order creation here
        /// uses the three-argument call.
        /// </summary>
        public async void GroupCheckinTeeBookingFillRackRuleRate(ReserveTeeViewModel reserveTeeViewModel, Customer customer, List<TeeBooking> teeBooking, IEventAggregator eventAggregator)
        {
            try
            {
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;

                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }

                POSOrder NewOrder = new POSOrder();

                // A failure shows the error and ends the method before any booking is priced.
                GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null);
                if (result.Status)
                {
                    NewOrder = (POSOrder)result.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(result.ErrorMessage());
                    return;
                }

                // A null list creates the order but neither registers it nor opens payment.
                if (teeBooking != null)
                {
                    foreach (TeeBooking teeBookings_to_save in teeBooking)
                    {
                        var slotStartTime = teeBookings_to_save.TeeBookingSlots.FirstOrDefault().StartTime;
                        var CustomerId = 0;
                        // Each booking is priced against its own first member, for the selected
                        // course.
                        await GetCustomerPrice(CustomerId, teeBookings_to_save.TeeDate, teeBookings_to_save.Holes, teeBookings_to_save.TeeBookingGroupMember.FirstOrDefault(), slotStartTime, ApplicationData.Instance.SelectedCourse.ID);
                        // Every booking is priced, but only pending ones are attached.
                        if (teeBookings_to_save.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                        {
                            NewOrder.TeeBookings.Add(teeBookings_to_save);
                        }
                    }
                    // Registered once after all bookings are processed; payment then covers the
                    // whole group.
                    ApplicationData.Instance.AddOrder(NewOrder);
                    RefreshSelectedOrder();
                    LaunchPaymentMethodOptionsWindow(false);
                }
            }
            catch (Exception exception)
            { }
        }

        #endregion
        #region Edit Order/EventCheckin

        /// <summary>
        /// Creates a checked order for a league check-in from its line items. The popup's
        /// IsquickPay flag sets the follow-up flag on the order and picks the next screen: quick
        /// pay opens the payment window, otherwise the POS tab is shown. payFromEventDeposit is
        /// stored on the order unchanged.
        /// </summary>
        public async void GolfLeagueOptionCheckinWithRosterDepositPayment(GolfLeagueCheckinOptionViewModel golfLeagueCheckinOptionPopupViewModel, Customer customer, List<OrderLineItem> orderLineItem, IEventAggregator eventAggregator, bool payFromEventDeposit)
        {
            try
            {
                this.EventAggregator = eventAggregator;
                // Kept on the instance for the steps that follow the check-in.
                golfLeagueCheckinOptionViewModel = golfLeagueCheckinOptionPopupViewModel;
                Customer Customer = null;
                if (customer == null)
                {
                    Customer = new Customer();
                    Customer.CustomerId = 0;
                    Customer.Email = "";
                    Customer.FirstName = "";
                    Customer.LastName = "";
                    Customer.MobileNo = "";
                    Customer.GolferId = 0;
                    Customer.Gender = "M";
                }
                else
                {
                    Customer = new Customer();
                    Customer.CustomerId = customer.CustomerId;
                    Customer.Email = customer.Email;
                    Customer.FirstName = customer.FirstName;
                    Customer.LastName = customer.LastName;
                    Customer.MobileNo = customer.MobileNo;
                    Customer.GolferId = 0;
                    Customer.Gender = customer.Gender;
                }

                POSOrder NewOrder = new POSOrder();
                // Order creation here passes no table name.
                GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
                if (result.Status)
                {
                    NewOrder = (POSOrder)result.ReturnObject;
                }
                else
                {
                    // A failed creation returns before any line item is added.
                    AlertManager.ShowAlert(result.ErrorMessage());
                    return;
                }
                // A null list leaves the order without line items, but the order is still
                // registered.
                if (orderLineItem != null)
                {
                    NewOrder.OrderLineItems.AddRange(orderLineItem);
                }
                NewOrder.IsChecked = true;
                // The new order is made current before it is registered and before the total and
                // discounts are recomputed.
                this.POSOrder = NewOrder;

                // Example: IsquickPay true sets IsFollowupLeagueCheckinAfterEventDepositOrder to
                // true and later opens payment; false sets it to false and shows the POS tab.
                if (golfLeagueCheckinOptionPopupViewModel.IsquickPay)
                {

                    NewOrder.IsFollowupLeagueCheckinAfterEventDepositOrder = true;
                }
                else
                {
                    NewOrder.IsFollowupLeagueCheckinAfterEventDepositOrder = false; ;
                }
                // The caller's choice to pay from the event deposit is copied onto the order
                // before registration.
                NewOrder.IsUserIntenseTopaywithEventDeposit = payFromEventDeposit;
                ApplicationData.Instance.AddOrder(NewOrder);
                // The total is recomputed first and discounts are applied to the items after it.
                UpdateTotal();
                ApplyDiscountsToItems();

                if (golfLeagueCheckinOptionPopupViewModel.IsquickPay)
                {
                    LaunchPaymentMethodOptionsWindow(false);
                }
                else
                {
                    // Published directly, not through the dispatcher as in the tee booking paths.
                    EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Takes an event payment line sent from an event window: a new order for the event's
        /// customer holding the line, left open on the POS screen.
        /// </summary>
        public async void AddEventPaymentOrder(OrderLineItem orderLineItem, POSApp.Data.DataModels.EventManager.GF_Customer eventCustomer)
        {
            try
            {
                // Each field falls back to a walk-in default when eventCustomer or that field is
                // null; Gender falls back to "M", and GolferId is always 0.
                Customer Customer = new Customer();
                Customer.CustomerId = eventCustomer?.ID ?? 0;
                Customer.Email = eventCustomer?.Email ?? "";
                Customer.FirstName = eventCustomer?.FirstName ?? "";
                Customer.LastName = eventCustomer?.LastName ?? "";
                Customer.MobileNo = eventCustomer?.MobileNo ?? "";
                Customer.GolferId = 0;
                Customer.Gender = eventCustomer?.Gender ?? "M";

                // Order creation here passes no table name.
                GenericReturnResult result = await CreateNewOrderWithoutAdding2(Customer, null, null, null);
                // On failure the error is shown and the line item is not added to any order.
                if (!result.Status)
                {
                    AlertManager.ShowAlert(result.ErrorMessage());
                    return;
                }
                POSOrder NewOrder = (POSOrder)result.ReturnObject;
                // The single line item is added before the order is made current and registered.
                NewOrder.OrderLineItems.Add(orderLineItem);
                NewOrder.IsChecked = true;
                this.POSOrder = NewOrder;
                // Registration comes before the total and discount steps, the same order used by
                // the league check-in path.
                ApplicationData.Instance.AddOrder(NewOrder);
                UpdateTotal();
                ApplyDiscountsToItems();
            }
            catch (Exception exception)
            {
            }
        }
        #endregion
    }
}
