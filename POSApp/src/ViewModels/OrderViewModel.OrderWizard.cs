/*
 * Three async void entry points turn tee-sheet bookings into a POS order. Each stores the caller's
 * StarterViewModel and event aggregator, builds a fresh Customer copy, and awaits
 * CreateNewOrderWithoutAdding2 for a new order. The order is not yet in ApplicationData at that
 * point. For every group member of every booking, each entry point awaits a price lookup, then
 * picks a pricing plan from the member's CustomerPricingPlans as they stand after that call,
 * builds an inventory line and fills default discounts. Only after that are pending bookings
 * attached and the order passed to ApplicationData.Instance.AddOrder and RefreshSelectedOrder. The
 * last step is either a POS tab switch or the payment window.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Models;
using POSApp.Notations;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds a sales order from tee-sheet bookings and shows it in the POS tab. Runs as async
        /// void, so callers cannot await it, and any exception is logged, so a failure leaves no
        /// order and no alert.
        /// </summary>
        public async void LaunchOrderWizard(StarterViewModel starterViewModel, IEventAggregator eventAggregator, Customer customer = null, List<TeeBooking> teeBooking = null)
        {
            try
            {
                // Both values are kept on the instance before the first await, because the later
                // Publish call goes through the EventAggregator property rather than the
                // parameter.
                this.starterViewModel = starterViewModel;
                this.EventAggregator = eventAggregator;

                Customer custObj = null;

                // A null customer becomes a blank walk-in with CustomerId 0 and gender "M". A
                // given customer is copied field by field into a new object, so the order never
                // holds the caller's instance. GolferId is set to 0 in both branches.
                if (customer == null)
                {
                    
                    custObj = new Customer()
                    {
                        CustomerId = 0,
                        Email = "",
                        FirstName = "",
                        LastName = "",
                        MobileNo = "",
                        GolferId = 0,
                        Gender = "M"
                    };
                }
                else
                {
                    custObj = new Customer()
                    {
                        CustomerId = customer.CustomerId,
                        Email = customer.Email,
                        FirstName = customer.FirstName,
                        LastName = customer.LastName,
                        MobileNo = customer.MobileNo,
                        GolferId = 0,
                        Gender = customer.Gender,
                    };
                }


                // This placeholder is replaced by the returned order on success; on failure the
                // method returns before it is used.
                POSOrder pOSOrder = new POSOrder();

                // The three nulls fill the further parameters; the result's ReturnObject is cast
                // to POSOrder only when Status is true.
                GenericReturnResult result2 = await CreateNewOrderWithoutAdding2(custObj,null,null, null);
                if (result2.Status)
                {
                    pOSOrder = (POSOrder)result2.ReturnObject;
                }
                else
                {
                    // On failure the error text is shown and the method returns, so no order is
                    // added and the tab does not change.
                    AlertManager.ShowAlert(result2.ErrorMessage());
                    return;
                }

                // When teeBooking is null nothing below runs, so the created order is dropped
                // without being added and no tab switch happens.
                if (teeBooking != null)
                {
                    foreach (var bk in teeBooking)
                    {
                        foreach (var mem in bk.TeeBookingGroupMember)
                        {
                            // Every member of a booking is priced with the StartTime of that
                            // booking's first slot.
                            var customerPriority = bk.TeeBookingSlots.FirstOrDefault().StartTime;
                            await GetCustomerPrice(mem.CustomerId, bk.TeeDate , bk.Holes,mem, customerPriority, Convert.ToInt64(bk.CourseId));
                            // RACKRateId takes precedence and ClassRuleId is the fallback. For
                            // example, with RACKRateId null and ClassRuleId 7, the plan with Id 7
                            // is picked. When no plan matches, SelectedCustomerPricingPlans is
                            // null and the else branch clears TeeTimeInventory.
                            var id = mem.RACKRateId == null ? mem.ClassRuleId : mem.RACKRateId;
                            mem.SelectedCustomerPricingPlans = mem.CustomerPricingPlans.Where(x => x.Id == id).FirstOrDefault();
                            // An inventory line is built only for a plan with a positive
                            // CourseFoodItemId. It has quantity 1 and the member's Price, and its
                            // flag is true when BookingSource is "web" in any letter case.
                            if (mem.SelectedCustomerPricingPlans?.CourseFoodItemId != null && mem.SelectedCustomerPricingPlans?.CourseFoodItemId > 0)
                            {
                                mem.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(mem.SelectedCustomerPricingPlans.CourseFoodItemId), 1, mem.SelectedCustomerPricingPlans, mem.Price,bk.BookingSource.ToLower().Equals("web"));
                            }
                            else
                            {
                                mem.TeeTimeInventory = null;
                            }
                            // Values already set are kept; otherwise the discount to apply becomes
                            // "0" and the shown discount the first entry of
                            // ItemDiscountPercentList.
                            mem.SelectedDiscoutToBeApplied = mem.SelectedDiscoutToBeApplied == null ? "0" : mem.SelectedDiscoutToBeApplied;
                            mem.SelectedDiscoutToBeShown = mem.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : mem.SelectedDiscoutToBeShown;
                        }
                    }

                    // Only PENDING bookings are attached, so bookings already paid are not charged
                    // again.
                    if(teeBooking.Any(x=>x.PaymentStatus == TeeBookingPaymentStatus.PENDING))
                    {
                        pOSOrder.TeeBookings.AddRange(teeBooking.Where(x => x.PaymentStatus == TeeBookingPaymentStatus.PENDING));
                    }
                    
                    // The order is added even when no booking was pending, so it can appear with
                    // no tee bookings attached.
                    ApplicationData.Instance.AddOrder(pOSOrder);
                    RefreshSelectedOrder();

                    // Switches the top menu to the POS tab once the order is in ApplicationData.
                    EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);

                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. An exception thrown after AddOrder leaves the order in
                // ApplicationData.
                ApplicationLogger.Error(ex);
            }
        }

        /// <summary>
        /// Works on a given order and creates one only when pOSOrder is null. Slots with a
        /// reservation resource are priced through GetReservationCustomerPrice. The order is added
        /// and shown only when the booking list has at least one entry; otherwise a passed or
        /// created order is left unadded.
        /// </summary>
        public async void LaunchOrderWizard(StarterViewModel starterViewModel, IEventAggregator eventAggregator, POSOrder pOSOrder, Customer customer = null, List<TeeBooking> teeBookings = null)
        {
            try
            {
                this.starterViewModel = starterViewModel;
                this.EventAggregator = eventAggregator;

                // A caller-supplied order skips customer building and order creation entirely, so
                // the customer argument is then ignored.
                if (pOSOrder is null)
                {
                    Customer custObj;

                    if (customer == null)
                    {
                        custObj = new Customer()
                        {
                            CustomerId = 0,
                            Email = "",
                            FirstName = "",
                            LastName = "",
                            MobileNo = "",
                            GolferId = 0,
                            Gender = "M"
                        };
                    }
                    else
                    {
                        custObj = new Customer()
                        {
                            CustomerId = customer.CustomerId,
                            Email = customer.Email,
                            FirstName = customer.FirstName,
                            LastName = customer.LastName,
                            MobileNo = customer.MobileNo,
                            GolferId = 0,
                            Gender = customer.Gender,
                        };
                    }

                    // Only the customer is passed here, unlike the other two entry points, which
                    // supply explicit further arguments.
                    GenericReturnResult result2 = await CreateNewOrderWithoutAdding2(custObj);
                    if (result2.Status)
                    {
                        pOSOrder = (POSOrder)result2.ReturnObject;
                    }
                    else
                    {
                        AlertManager.ShowAlert(result2.ErrorMessage());
                        return;
                    }
                }

                // An empty list is treated like null, whereas the first overload still adds its
                // order for an empty list.
                if (teeBookings != null && teeBookings.Count>0)
                {
                    foreach (var item in teeBookings)
                    {
                        foreach (var mem in item.TeeBookingGroupMember)
                        {
                            var customerPriority = item.TeeBookingSlots.FirstOrDefault().StartTime;
                            // EndTime is parsed as a TimeSpan, so it must be time text such as
                            // "09:10"; text that does not parse throws into the logged catch.
                            var end = TimeSpan.Parse(item.TeeBookingSlots.FirstOrDefault().EndTime);
                            var reservationId = item.TeeBookingSlots.FirstOrDefault().ReservationResourceId;

                            // A positive reservation resource id selects reservation pricing,
                            // which takes the first slot's start and end times and passes a null
                            // CustomerId as 0. The course pricing path receives the nullable id
                            // unchanged.
                            if (reservationId > 0)
                            {
                                await GetReservationCustomerPrice(mem.CustomerId.HasValue ? mem.CustomerId.Value : 0, reservationId, item.TeeDate, customerPriority,end,item.Holes, mem);
                            }
                            else
                            {
                                await GetCustomerPrice(mem.CustomerId, item.TeeDate, item.Holes, mem, customerPriority, Convert.ToInt64(item.CourseId));
                            }

                            var id = mem.RACKRateId == null ? mem.ClassRuleId : mem.RACKRateId;
                            mem.SelectedCustomerPricingPlans = mem.CustomerPricingPlans.Where(x => x.Id == id).FirstOrDefault();
                            if (mem.SelectedCustomerPricingPlans?.CourseFoodItemId != null && mem.SelectedCustomerPricingPlans?.CourseFoodItemId > 0)
                            {
                                mem.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(mem.SelectedCustomerPricingPlans.CourseFoodItemId), 1, mem.SelectedCustomerPricingPlans, mem.Price, item.BookingSource.ToLower().Equals("web"));
                            }
                            else
                            {
                                mem.TeeTimeInventory = null;
                            }
                            mem.SelectedDiscoutToBeApplied = mem.SelectedDiscoutToBeApplied == null ? "0" : mem.SelectedDiscoutToBeApplied;
                            mem.SelectedDiscoutToBeShown = mem.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : mem.SelectedDiscoutToBeShown;
                        }

                        // The PENDING test runs per booking inside the loop, so non-pending
                        // bookings are still priced but never attached.
                        if (item.PaymentStatus == TeeBookingPaymentStatus.PENDING)
                        {
                            pOSOrder.TeeBookings.Add(item);
                        }
                    }

                    // The order is added even if no booking in the list was pending.
                    ApplicationData.Instance.AddOrder(pOSOrder);
                    RefreshSelectedOrder();

                    EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with no alert to the user.
                ApplicationLogger.Error(ex);
            }
        }

        /// <summary>
        /// Quick-pay variant: it builds the order the same way, then goes straight to payment
        /// instead of the sales screen. The order is created with the final argument true, and
        /// errors are logged.
        /// </summary>
        public async void LaunchOrderWizardAsQuickPayment(StarterViewModel starterViewModel, IEventAggregator eventAggregator, Customer customer = null, List<TeeBooking> teeBooking = null)
        {
            try
            {
                this.starterViewModel = starterViewModel;
                this.EventAggregator = eventAggregator;

                Customer custObj = null;

                if (customer == null)
                {

                    custObj = new Customer()
                    {
                        CustomerId = 0,
                        Email = "",
                        FirstName = "",
                        LastName = "",
                        MobileNo = "",
                        GolferId = 0,
                        Gender = "M"
                    };
                }
                else
                {
                    custObj = new Customer()
                    {
                        CustomerId = customer.CustomerId,
                        Email = customer.Email,
                        FirstName = customer.FirstName,
                        LastName = customer.LastName,
                        MobileNo = customer.MobileNo,
                        GolferId = 0,
                        Gender = customer.Gender,
                    };
                }


                POSOrder pOSOrder = new POSOrder();

                // The trailing true is the only argument that differs from the first overload's
                // call.
                GenericReturnResult result2 = await CreateNewOrderWithoutAdding2(custObj, null, null, null, true);
                if (result2.Status)
                {
                    pOSOrder = (POSOrder)result2.ReturnObject;
                }
                else
                {
                    AlertManager.ShowAlert(result2.ErrorMessage());
                    return;
                }

                    // Unlike the other overloads, there is no null check here, so a null booking
                    // list throws into the logged catch and no order is kept.
                    foreach (var bk in teeBooking)
                    {
                        foreach (var mem in bk.TeeBookingGroupMember)
                        {
                            // Members of a booking share the first slot's StartTime as the pricing
                            // time, and no reservation-resource pricing path is used here.
                            var customerPriority = bk.TeeBookingSlots.FirstOrDefault().StartTime;
                            await GetCustomerPrice(mem.CustomerId, bk.TeeDate, bk.Holes, mem, customerPriority, Convert.ToInt64(bk.CourseId));
                            // Plan choice is the same as elsewhere: RACKRateId first, then
                            // ClassRuleId, with a null plan clearing the inventory line.
                            var id = mem.RACKRateId == null ? mem.ClassRuleId : mem.RACKRateId;
                            mem.SelectedCustomerPricingPlans = mem.CustomerPricingPlans.Where(x => x.Id == id).FirstOrDefault();
                            if (mem.SelectedCustomerPricingPlans?.CourseFoodItemId != null && mem.SelectedCustomerPricingPlans?.CourseFoodItemId > 0)
                            {
                                mem.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(mem.SelectedCustomerPricingPlans.CourseFoodItemId), 1, mem.SelectedCustomerPricingPlans, mem.Price, bk.BookingSource.ToLower().Equals("web"));
                            }
                            else
                            {
                                mem.TeeTimeInventory = null;
                            }
                            mem.SelectedDiscoutToBeApplied = mem.SelectedDiscoutToBeApplied == null ? "0" : mem.SelectedDiscoutToBeApplied;
                            mem.SelectedDiscoutToBeShown = mem.SelectedDiscoutToBeShown == null ? ItemDiscountPercentList.FirstOrDefault() : mem.SelectedDiscoutToBeShown;
                        }
                    }

                    // Only PENDING bookings are attached here as well.
                    if (teeBooking.Any(x => x.PaymentStatus == TeeBookingPaymentStatus.PENDING))
                    {
                        pOSOrder.TeeBookings.AddRange(teeBooking.Where(x=> x.PaymentStatus == TeeBookingPaymentStatus.PENDING));
                    }

                    // The order is marked as a tee-sheet quick payment before it is added to
                    // ApplicationData.
                    pOSOrder.ISQuickPayFromTeeSheet = true;

                    ApplicationData.Instance.AddOrder(pOSOrder);
                    RefreshSelectedOrder();

                    // Opens the payment options window with false instead of publishing the POS
                    // tab event.
                    LaunchPaymentMethodOptionsWindow(false);
                
            }
            catch (Exception ex)
            {
                // A failure in the payment window call is logged after the order has already been
                // added.
                ApplicationLogger.Error(ex);
            }
        }
    }
}
