/*
 * Turns tee-sheet bookings into POS orders. Each method either reuses a given order or builds one
 * through CreateNewOrderWithoutAdding2, using a detached copy of the customer or a blank walk-in
 * placeholder. It then prices every group member of each booking and attaches a tee-time inventory
 * item when the chosen pricing plan maps to a course food item. The order is registered with
 * ApplicationData.Instance and the selected order is refreshed. The two quick-book methods flag
 * the order ISQuickPayFromTeeSheet and open the payment method window, while TeeSheetToOrderPage
 * switches the top menu to the POS tab instead. All three are async void, so callers cannot await
 * them or observe their exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using System.ComponentModel.Composition;
using POSApp.Common;
using POSApp.Models;
using POSApp.Events;
using POSApp.Notations;
using POSApp.ViewModels.Payment;
using Microsoft.Practices.Prism.Events;


namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Quick-pays a single tee booking from the starter view: creates a new order without an
        /// employee, attaches the booking if still pending and goes straight to payment.
        /// </summary>
        public async void QuickBookfromTeeSHeet(StarterViewModel starterViewModel, IEventAggregator eventAggregator, Customer customer, TeeBooking teeBooking)
        {
            try
            {
                // These are instance fields shared by the other entry points, so each call
                // overwrites what an earlier call stored.
                this.starterViewModel = starterViewModel;
                this.EventAggregator = eventAggregator;

                Customer currentCustomer;
                // A missing customer becomes a walk-in placeholder with CustomerId 0, empty
                // contact fields, GolferId 0 and Gender "M".
                if (customer == null)
                {
                    currentCustomer = new Customer() { CustomerId = 0, Email = "", FirstName = "", LastName = "", MobileNo = "", GolferId = 0, Gender = "M" };
                }
                else
                {
                    // A copy is built rather than using the caller's object, and GolferId is reset
                    // to 0 whatever the source customer held.
                    currentCustomer = new Customer()
                    {
                        CustomerId = customer.CustomerId,
                        Email = customer.Email,
                        FirstName = customer.FirstName,
                        LastName = customer.LastName,
                        MobileNo = customer.MobileNo,
                        GolferId = 0,
                        Gender = customer.Gender
                    };
                }

                if (teeBooking != null)
                {
                    // Members are priced one after another; each await finishes before the next
                    // member starts.
                    foreach (TeeBookingGroupMember teeBookingGroupMember in teeBooking.TeeBookingGroupMember)
                    {

                        // Every member is priced at the start time of the booking's first slot,
                        // whatever other slots it has.
                        string selectedTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                        // Awaited before the lines below because they read the member's
                        // RACKRateId, ClassRuleId, CustomerPricingPlans and Price.
                        await GetCustomerPrice(teeBookingGroupMember.CustomerId, teeBooking.TeeDate, teeBooking.Holes, teeBookingGroupMember, selectedTime, Convert.ToInt64(teeBooking.CourseId));

                        // The rack rate wins when present, otherwise the class rule is used; e.g.
                        // RACKRateId null and ClassRuleId 7 gives id 7, and plans are still
                        // matched on their RACKRateId.
                        var id = teeBookingGroupMember.RACKRateId == null ? teeBookingGroupMember.ClassRuleId : teeBookingGroupMember.RACKRateId;

                        // Takes the first plan whose RACKRateId equals id, or null when none
                        // matches.
                        teeBookingGroupMember.SelectedCustomerPricingPlans = teeBookingGroupMember.CustomerPricingPlans.Where(d => (d.RACKRateId == id)).FirstOrDefault();
                        // An inventory line is built only when a plan was found and its
                        // CourseFoodItemId is above zero.
                        if (teeBookingGroupMember.SelectedCustomerPricingPlans != null && teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId != null && teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId > 0)
                        {
                            // Quantity is fixed at 1 and the member's Price is passed through; the
                            // last flag is true when BookingSource lowercases to "web", so "Web"
                            // and "WEB" both count.
                            teeBookingGroupMember.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId), 1, teeBookingGroupMember.SelectedCustomerPricingPlans, teeBookingGroupMember.Price, teeBooking.BookingSource.ToLower().Equals("web"));
                        }
                        else
                        {
                            // Cleared explicitly so a member without a matching food item carries
                            // no inventory line into the order.
                            teeBookingGroupMember.TeeTimeInventory = null;
                        }

                        // Existing discounts are kept; a missing applied discount defaults to the
                        // string "0".
                        teeBookingGroupMember.SelectedDiscoutToBeApplied = teeBookingGroupMember.SelectedDiscoutToBeApplied == null ? "0" : teeBookingGroupMember.SelectedDiscoutToBeApplied;
                        // A missing shown discount defaults to the first entry of
                        // ItemDiscountPercentList, or null if that list is empty.
                        teeBookingGroupMember.SelectedDiscoutToBeShown = teeBookingGroupMember.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : teeBookingGroupMember.SelectedDiscoutToBeShown;

                    }
                }
                // Placeholder only; it is replaced by the created order on success.
                var currentOrder = new POSOrder();
                // No employee is passed here, unlike the other two methods, and the last flag is
                // true as in QuickBookfromComnEdit.
                GenericReturnResult generic = await CreateNewOrderWithoutAdding2(currentCustomer, null, null, null, true);
                if (generic.Status)
                {
                    currentOrder = (POSOrder)generic.ReturnObject;
                }
                else
                {
                    // On failure the error is shown and nothing is registered or opened.
                    AlertManager.ShowAlert(generic.ErrorMessage());
                    return;
                }

                // Only a PENDING booking is attached; for any other status the order still goes to
                // payment without the booking.
                if (teeBooking.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                {
                    currentOrder.TeeBookings.Add(teeBooking);
                }
                // Marks the order as a tee-sheet quick pay before it is registered and the payment
                // window opens.
                currentOrder.ISQuickPayFromTeeSheet = true;
                ApplicationData.Instance.AddOrder(currentOrder);
                RefreshSelectedOrder();
                // Passing false matches the call in QuickBookfromComnEdit.
                LaunchPaymentMethodOptionsWindow(false);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Moves one or more tee bookings onto an order for the POS page, reusing pOSOrder when
        /// given, and switches the top menu to POS rather than opening payment.
        /// </summary>
        public async void TeeSheetToOrderPage(ReserveTeeViewModel reserveTeeViewModel, IEventAggregator eventAggregator, POSOrder pOSOrder, Customer customer, List<TeeBooking> teeBookings = null)
        {
            try
            { 
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;

                POSOrder currentOrder;
                // When an order is supplied the customer argument is ignored.
                if (pOSOrder != null)
                {
                   currentOrder = pOSOrder;
                }
                else
                {
                    Customer currentCustomer;
                    if (customer == null)
                    {
                        currentCustomer = new Customer() { CustomerId = 0, Email = "", FirstName = "", LastName = "", MobileNo = "", GolferId = 0, Gender = "M" };
                    }
                    else
                    {
                        currentCustomer = new Customer()
                        {
                            CustomerId = customer.CustomerId,
                            Email = customer.Email,
                            FirstName = customer.FirstName,
                            LastName = customer.LastName,
                            MobileNo = customer.MobileNo,
                            GolferId = 0,
                            Gender = customer.Gender
                        };
                    }
                    // The current pin-lock user becomes the order's employee.
                    var selEmp = PrepareSelectedEmployeForOrder(ApplicationData.Instance.CurrentPinLockUser);
                    // Unlike the quick-book methods, the last flag is false here.
                    GenericReturnResult generic = await CreateNewOrderWithoutAdding2(currentCustomer, selEmp, null, null, false);
                    if (generic.Status)
                    {
                        currentOrder = (POSOrder)generic.ReturnObject;
                    }
                    else
                    {
                        AlertManager.ShowAlert(generic.ErrorMessage());
                        return;
                    }
                }


                // With no bookings nothing is registered or shown, so a freshly created order is
                // dropped.
                if (teeBookings != null && teeBookings.Count > 0)
                {
                    // An existing deposit list on a reused order is kept and appended to.
                    if (currentOrder.PrepaidDeposits == null)
                    {
                        currentOrder.PrepaidDeposits = new List<PrepaidDeposit>();
                    }
                    foreach (TeeBooking teeBooking in teeBookings)
                    {

                        foreach (TeeBookingGroupMember teeBookingGroupMember in teeBooking.TeeBookingGroupMember)
                        {
                            string selectedTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
                            // EndTime must parse as a TimeSpan, e.g. "14:30" becomes 14 h 30 min;
                            // a bad format throws and lands in the logging catch.
                            TimeSpan endTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
                            long? resid = teeBooking.TeeBookingSlots.FirstOrDefault().ReservationResourceId;
                          
                            // A slot tied to a reservation resource above zero is priced through
                            // GetReservationCustomerPrice, with a null CustomerId sent as 0;
                            // otherwise the course pricing path is used.
                            if (resid != null && resid>0)
                            {
                                await GetReservationCustomerPrice(teeBookingGroupMember.CustomerId == null ? 0 : teeBookingGroupMember.CustomerId.Value, resid, teeBooking.TeeDate, selectedTime, endTime, teeBooking.Holes, teeBookingGroupMember);
                            }
                            else
                            {
                                await GetCustomerPrice(teeBookingGroupMember.CustomerId, teeBooking.TeeDate, teeBooking.Holes, teeBookingGroupMember, selectedTime, Convert.ToInt64(teeBooking.CourseId));
                            }
                            // Same rack-rate-then-class-rule choice as in QuickBookfromTeeSHeet.
                            var id = teeBookingGroupMember.RACKRateId == null ? teeBookingGroupMember.ClassRuleId : teeBookingGroupMember.RACKRateId;
                            var ruleType = teeBookingGroupMember.RACKRateId == null ? "CLASS" : "Rack";

                            teeBookingGroupMember.SelectedCustomerPricingPlans = teeBookingGroupMember.CustomerPricingPlans.Where(d => (d.RACKRateId == id)).FirstOrDefault();

                            if (teeBookingGroupMember.SelectedCustomerPricingPlans != null && teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId != null && teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId > 0)
                            {
                                teeBookingGroupMember.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId), 1, teeBookingGroupMember.SelectedCustomerPricingPlans, teeBookingGroupMember.Price, teeBooking.BookingSource.ToLower().Equals("web"));
                            }
                            else
                            {
                                teeBookingGroupMember.TeeTimeInventory = null;
                            }

                            teeBookingGroupMember.SelectedDiscoutToBeApplied = teeBookingGroupMember.SelectedDiscoutToBeApplied == null ? "0" : teeBookingGroupMember.SelectedDiscoutToBeApplied;
                            teeBookingGroupMember.SelectedDiscoutToBeShown = teeBookingGroupMember.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : teeBookingGroupMember.SelectedDiscoutToBeShown;

                        }
                        // Fully paid bookings are priced but not attached; every other booking is
                        // added together with all of its prepaid deposits.
                        if (teeBooking.PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                        {
                            currentOrder.TeeBookings.Add(teeBooking);
                            currentOrder.PrepaidDeposits.AddRange(teeBooking.PrepaidDeposits);
                        }

                    }
                    // Registration, refresh and the tab switch happen once, after all bookings are
                    // processed.
                    ApplicationData.Instance.AddOrder(currentOrder);
                    RefreshSelectedOrder();
                    // Publishing TopMenuSelectEvent with TopMenuTab.POS moves the user to the POS
                    // page instead of opening payment.
                    EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                }
            }
            catch (Exception ex)
            {
                // This method logs failures, while the two quick-book methods swallow them
                // silently.
                ApplicationLogger.Error(ex);
            }
        }

        /// <summary>
        /// Quick-pays a list of tee bookings: always creates a new order with the pin-lock
        /// employee, attaches the bookings that are not fully paid with their deposits and opens
        /// payment.
        /// </summary>
        public async void QuickBookfromComnEdit(ReserveTeeViewModel reserveTeeViewModel, IEventAggregator eventAggregator, Customer customer, List<TeeBooking> teeBooking)
        {
            try
            {
                this.reserveTeeViewModel = reserveTeeViewModel;
                this.EventAggregator = eventAggregator;

                POSOrder currentOrder;
                Customer currentCustomer;
                if (customer == null)
                {
                    currentCustomer = new Customer() { CustomerId = 0, Email = "", FirstName = "", LastName = "", MobileNo = "", GolferId = 0, Gender = "M" };
                }
                else
                {
                    currentCustomer = new Customer()
                    {
                        CustomerId = customer.CustomerId,
                        Email = customer.Email,
                        FirstName = customer.FirstName,
                        LastName = customer.LastName,
                        MobileNo = customer.MobileNo,
                        GolferId = 0,
                        Gender = customer.Gender
                    };
                }
                var selEmp = PrepareSelectedEmployeForOrder(ApplicationData.Instance.CurrentPinLockUser);
                // This instance is overwritten on success and unused on failure.
                currentOrder = new POSOrder();
                GenericReturnResult generic = await CreateNewOrderWithoutAdding2(currentCustomer, selEmp, null, null, true);
                if (generic.Status)
                {
                    currentOrder = (POSOrder)generic.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(generic.ErrorMessage());
                    // Here the selected order is also refreshed before returning on failure.
                    RefreshSelectedOrder();
                    return;
                }


                // Starts a fresh deposit list, since the order was just created.
                currentOrder.PrepaidDeposits = new List<PrepaidDeposit>();
                // Here teeBookings names one booking, taken from the list parameter teeBooking.
                foreach (TeeBooking teeBookings in teeBooking)
                {

                    foreach (TeeBookingGroupMember teeBookingGroupMember in teeBookings.TeeBookingGroupMember)
                    {

                        string selectedTime = teeBookings.TeeBookingSlots.FirstOrDefault().StartTime;
                        // Only the course pricing path is used here, even for slots with a
                        // reservation resource.
                        await GetCustomerPrice(teeBookingGroupMember.CustomerId, teeBookings.TeeDate, teeBookings.Holes, teeBookingGroupMember, selectedTime, Convert.ToInt64(teeBookings.CourseId));
                        var id = teeBookingGroupMember.RACKRateId == null ? teeBookingGroupMember.ClassRuleId : teeBookingGroupMember.RACKRateId;

                        teeBookingGroupMember.SelectedCustomerPricingPlans = teeBookingGroupMember.CustomerPricingPlans.Where(d => (d.RACKRateId == id)).FirstOrDefault();


                        if (teeBookingGroupMember.SelectedCustomerPricingPlans != null && teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId != null && teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId > 0)
                        {
                            teeBookingGroupMember.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId), 1, teeBookingGroupMember.SelectedCustomerPricingPlans, teeBookingGroupMember.Price, teeBookings.BookingSource.ToLower().Equals("web"));
                        }
                        else
                        {
                            teeBookingGroupMember.TeeTimeInventory = null;
                        }

                        teeBookingGroupMember.SelectedDiscoutToBeApplied = teeBookingGroupMember.SelectedDiscoutToBeApplied == null ? "0" : teeBookingGroupMember.SelectedDiscoutToBeApplied;
                        teeBookingGroupMember.SelectedDiscoutToBeShown = teeBookingGroupMember.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : teeBookingGroupMember.SelectedDiscoutToBeShown;

                    }
                    // Fully paid bookings are skipped, so their deposits are not carried over
                    // either.
                    if (teeBookings.PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                    {
                        currentOrder.TeeBookings.Add(teeBookings);
                        currentOrder.PrepaidDeposits.AddRange(teeBookings.PrepaidDeposits);
                    }

                }
                // If every booking was fully paid, the new order is neither registered nor sent to
                // payment.
                if (currentOrder.TeeBookings.Count > 0)
                {
                    currentOrder.ISQuickPayFromTeeSheet = true;
                    ApplicationData.Instance.AddOrder(currentOrder);
                    RefreshSelectedOrder();
                    LaunchPaymentMethodOptionsWindow(false);
                }

            }
            catch (Exception ex)
            {
            }
        }



    }
}
