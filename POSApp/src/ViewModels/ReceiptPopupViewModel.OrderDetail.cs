/*
 * Fetches one order from the REST service on a background task and reshapes it into this
 * view-model's receipt state: formatted sale and paid times, tee booking display text, visible
 * menu items with option totals, approved refunds, and tip, line and payment lists. Properties are
 * only filled when the response status is 1. Otherwise the server message is shown in a box. After
 * the lists are set, ShowPaymentsDetails and then UpdateTotal run, reading what was just assigned.
 * When the task reaches its end, it sets the check and void flags from OrderDetail, clears IsBusy
 * and sets IsOpen.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using Xceed.Wpf.Toolkit;
using Windows = System.Windows;
using System.Printing;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Threading.Tasks;
using POSLink;

namespace POSApp.ViewModels
{
    public partial class ReceiptPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Runs its work inside Task.Run, so the caller returns at once and every property below is
        /// set from a thread-pool thread.
        /// </summary>
        private void GetOrderDetail()
        {
            // Set before the task starts so the busy state covers the whole request. It is cleared
            // only as the task's last steps.
            IsBusy = true;
            Task.Run(() =>
            {
                var result = RestServices.GetOrderDetail("Order", OrderID);

                // A null result or null content skips all population but still falls through to
                // the flag and IsOpen settings at the end.
                if (result is not null && result.Content is not null)
                {
                    var baseResult = JsonConvert.DeserializeObject<OrderDetailResponseBody>(result.Content);

                    // Only status 1 is treated as success. Any other value shows the response's
                    // Message with an error icon.
                    if (baseResult.Status == 1)
                    {
                        // The value is parsed from its string form, converted to local time, and
                        // formatted as month/day/year plus a 12-hour time with AM/PM.
                        this.SaleDate = DateTime.Parse(baseResult.Record.Order.OrderDate.ToString()).ToLocalTime().ToString("MM/dd/yyyy, h:mm tt");  
                     
                        // The paid time is only refreshed and shown when PaymentStatus is exactly
                        // "Success". Otherwise the text block collapses and PaidAt keeps its
                        // previous value.
                        if (baseResult.Record.Order.PaymentStatus == "Success")
                        {                           
                            this.PaidAt = DateTime.Parse(baseResult.Record.Order.PaidAt.ToString()).ToLocalTime().ToString("MM/dd/yyyy, h:mm tt");
                            TextBlockVisibility = Visibility.Visible;
                        }
                        else
                            TextBlockVisibility = Visibility.Collapsed;

                        this.TeeBookings = baseResult.Record.Order.TeeBookings;
                        this.TeeBookingDeposits = baseResult.Record.Order?.TeeBookingDeposits;
                        if (this.TeeBookings != null && TeeBookings.Count > 0)
                        {
                            foreach (var tBooking in TeeBookings)
                            {
                                // Only bookings with a positive hole count get display text.
                                // Others keep whatever TeeTimeDetailsForDisplayPurops already
                                // held.
                                if (tBooking.Holes > 0)
                                {
                                    // The course is matched by comparing its string ID with
                                    // CourseId converted to text. With no match, the name part is
                                    // left empty through the null-conditional.
                                    var courseDetail = clubData.Courses.Where(a => a.ID == tBooking.CourseId.ToString()).FirstOrDefault();
                                    var timeDetail = tBooking.Holes.ToString() + " Holes Tee Time @ " + courseDetail?.COURSE_NAME + "\n" + tBooking.TeeDate.ToString("dd MMM yyyy") + " | ";
                                    // The format "hh: mm tt" keeps a space after the colon, so
                                    // 7:30 in the morning renders as "07: 30 AM".
                                    timeDetail += Convert.ToDateTime(tBooking.TeeBookingSlots.FirstOrDefault().StartTime).ToString("hh: mm tt", CultureInfo.InvariantCulture) + " - "
                                    + CommonFunctions.GetCurrentHoleGruopNameFromDefaultValue(tBooking.TeeBookingSlots.FirstOrDefault().HoleGroup, tBooking.CourseId);
                                    // An 18-hole booking with two or more slots also appends the
                                    // last slot's time and group. With one slot, only the first
                                    // slot appears.
                                    if (tBooking.Holes == 18 && tBooking?.TeeBookingSlots?.Count() > 1)
                                    {
                                        timeDetail += " | " + Convert.ToDateTime(tBooking.TeeBookingSlots.LastOrDefault().StartTime).ToString("hh: mm tt", CultureInfo.InvariantCulture) + " - "
                                        + CommonFunctions.GetCurrentHoleGruopNameFromDefaultValue(tBooking.TeeBookingSlots.LastOrDefault().HoleGroup, tBooking.CourseId);
                                    }
                                    tBooking.TeeTimeDetailsForDisplayPurops = timeDetail;
                                }

                            }
                        }
                        var menuItem = baseResult.Record.Order.ItemsOrdered;
                        // Drops lines whose item PaymentType is "Final Payment". Lines with a null
                        // Item stay, because the null-conditional compares null, which is unequal
                        // to that text.
                        menuItem = menuItem.Where(x => x.Item?.PaymentType != "Final Payment").ToList();

                        foreach (var item in menuItem)
                        {
                            // Only under the CC16 environment are credit card convenience fee
                            // lines retitled "Surcharge".
                            if (RestConfig.SelectedEnvironment == "CC16" && item.ItemType == "GF_CreditCardConvenienceFee")
                            {
                                item.Title = "Surcharge";
                            }
                        }
                        // Member order lines are collected only to push their amounts onto group
                        // members. They are removed from MenuItems further down.
                        var teeBookingMenuItem = new List<OrderDetailMenuItem>(menuItem).Where(x => x.ItemType == "GF_TeeBookingMemberOrderLine").ToList();
                        if (teeBookingMenuItem.Count > 0 && this.TeeBookings != null)
                        {
                            foreach (var teeBookingItemOrdered in teeBookingMenuItem)
                            {
                                if (teeBookingItemOrdered.Item != null)
                                {
                                    // Item is round-tripped through JSON so that TeeBookingId can
                                    // be read by name, whatever Item's runtime type is.
                                    var teeBookingResult = JObject.Parse(JsonConvert.SerializeObject(teeBookingItemOrdered.Item));
                                    long teeBookingID = (long)teeBookingResult.SelectToken("TeeBookingId");
                                    var selectedTeeBooking = this.TeeBookings.Where(x => x.Id == teeBookingID).FirstOrDefault();
                                    if (selectedTeeBooking != null)
                                    {
                                        TeeBookingGroupMember getMemberData = null;
                                        // Only refund lines, meaning those with a positive
                                        // RefundedOrderLineItemId, update a member. The member is
                                        // matched by that id against its OrderDetailId, and its
                                        // UnitPrice becomes this line's Amount.
                                        if (teeBookingItemOrdered.RefundedOrderLineItemId != null && teeBookingItemOrdered.RefundedOrderLineItemId > 0)
                                        {
                                            getMemberData = selectedTeeBooking.TeeBookingGroupMember.Where(x => x.TeeBookingId == teeBookingID && x.OrderDetailId == teeBookingItemOrdered.RefundedOrderLineItemId).FirstOrDefault();
                                            if (getMemberData != null)
                                            {
                                                getMemberData.UnitPrice = Convert.ToDouble(teeBookingItemOrdered.Amount);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Member order lines and tee booking transaction lines are excluded, so
                        // the receipt lists only the remaining item types.
                        this.MenuItems = new List<OrderDetailMenuItem>(menuItem).Where(x => x.ItemType != "GF_TeeBookingMemberOrderLine" && x.ItemType != "GF_TeebookingTransaction").ToList();
                        foreach (var item in MenuItems)
                        {
                            if (item.ItemType == "GF_TeeGroupBookingCheckin")
                            {
                                // Check-in lines get an empty combo list, so the combo total pass
                                // below skips them.
                                item.ComboOrderDetails = new List<ComboOrderDetailmenuItem>();
                            }
                        }

                        if (this.MenuItems != null)
                        {
                            MenuItems.ForEach(x =>
                                {
                                    // Each option total is the option unit price times the parent
                                    // item quantity. For example, 1.50 times 3 gives 4.50.
                                    x.OrderMenuOptionDetail.ForEach(y => y.TotalMenuOptionPrice = y.UnitPrice * x.Quantity);
                                });

                            MenuItems.ForEach(x =>
                            {
                                x.OrderMenuOptionDetailCategories?.ForEach(a =>
                                {
                                    a.OrderMenuOptionDetail?.ForEach(y => y.TotalMenuOptionPrice = y.UnitPrice * x.Quantity);
                                });
                            });
                        }

                        if (this.MenuItems != null)
                        {
                            foreach (var item in this.MenuItems)
                            {
                                if (item.ComboOrderDetails != null && item.ComboOrderDetails.Count > 0)
                                {
                                    // Each pass recomputes every combo's option totals from that
                                    // combo's own quantity. Repeated passes yield the same values.
                                    foreach (var combo in item.ComboOrderDetails)
                                    {
                                        item.ComboOrderDetails.ForEach(x =>
                                        {
                                            x.ComboMenuOptionDetail.ForEach(y => y.TotalMenuOptionPrice = y.UnitPrice * x.Quantity);
                                        });

                                        item.ComboOrderDetails.ForEach(x =>
                                        {
                                            x.ComboMenuOptionDetailCategories?.ForEach(a =>
                                            {
                                                a.OrderMenuOptionDetail?.ForEach(y => y.TotalMenuOptionPrice = y.UnitPrice * x.Quantity);
                                            });
                                        });
                                    }
                                }
                            }
                        }
                        TeeGroupBookingCheckins = baseResult.Record.Order.TeeGroupBookingCheckins;
                        OrderDetail = baseResult.Record.Order;
                        // Copies ID into OrderId so that later code reading OrderId sees this
                        // order's identifier.
                        OrderDetail.OrderId = baseResult.Record.Order.ID;
                        if (baseResult.Record.Order.OrderRefunds != null)
                        {
                            // Only refunds with status "A" are kept. Refund totals, tax and types
                            // below are computed from this filtered list.
                            OrderRefunds = new List<OrderRefundItem>(baseResult.Record.Order.OrderRefunds.ToList().Where(x=>x.Status=="A").ToList());
                            foreach (var refund in OrderRefunds)
                            {
                                
                                foreach (var lineitem in refund.LineItems)
                                {
                                    // The refund line is matched to a displayed item by ID, and
                                    // borrows its options and unit price. The amount is the unit
                                    // price, not multiplied by quantity. Unmatched lines keep
                                    // their own values.
                                    var tax = MenuItems.Where(x => x.ID == lineitem.OrderLineItemId).FirstOrDefault();
                                    if (tax != null)
                                    {
                                        lineitem.OrderMenuOptionDetail = tax.OrderMenuOptionDetail;
                                        lineitem.Amount = Convert.ToDecimal(tax.UnitPrice);
                                    }
                                    // OrderRefundLineItems and _TotalOrderRefundLineItem are added
                                    // to rather than replaced, so they accumulate onto any
                                    // existing contents.
                                    OrderRefundLineItems.Add(lineitem);

                                    _TotalOrderRefundLineItem = _TotalOrderRefundLineItem + lineitem.Quantity;
                                }
                            }
                            _TotalAmountOrderRefundLineItem = OrderRefunds.Sum(x => x.RefundTotal);
                            RefundTaxAmount = OrderRefunds.Sum(x => x.RefundTax);
                            // Joins the distinct refund types with ", ". For example, two cash
                            // refunds and one card refund give "Cash, Card".
                            var str = string.Join(", ", OrderRefunds.Select(x => x.RefundType).Distinct());
                            RefundTypes = str;
                        }

                        // The listed payment type codes are all labelled "Credit Card". Every
                        // other code shows PaymentTypeString.
                        this.CardTitle = OrderDetail.PaymentType is "4" or "7" or "8" or "12" or "14" ? "Credit Card" : OrderDetail.PaymentTypeString;


                        this.OrderTips = baseResult.Record.Order.OrderTips.ToList();
                        this.OrderLineItemsList = baseResult.Record.Order.OrderLineItems.ToList();
                        this.PaymentMethods = baseResult.Record.Order.PaymentMethods2.ToList();
                        this.Employee = OrderDetail?.OrderCourseUsers?.FirstOrDefault()?.UserName ?? string.Empty;
                        // Both calls come after the tip, line and payment lists are assigned,
                        // because they read them.
                        ShowPaymentsDetails();
                        UpdateTotal();

                        if (this.OrderDetail.Notes != null)
                        {
                            this.Notes = this.OrderDetail.Notes;
                        }

                        if (this.OrderDetail.PromoCodeV2 != null)
                        {
                            this.PromoCodeV2 = this.OrderDetail.PromoCodeV2;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(baseResult.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // These checks sit outside the status test, so after a failed load they act on
                // whatever OrderDetail was set before.
                if (OrderDetail?.CheckNumber != null)
                {
                    IsPaymentTypeCheck = Visibility.Visible;
                }
                else
                {
                    IsPaymentTypeCheck = Visibility.Collapsed;
                }
                // Status "A" enables the void flag and "V" disables it. Any other status leaves
                // the flag unchanged.
                if (this.OrderDetail?.Status == "A")
                {
                    this.PushChaseHistoryVoid = true;
                }
                if (this.OrderDetail?.Status == "V")
                {
                    this.PushChaseHistoryVoid = false;
                }

                IsBusy = false;
                // The popup opens even when loading failed, once IsBusy has been cleared.
                IsOpen = true;
            });
        }
    }
}
