/*
 * Computes service charges and taxes for tee-sheet bookings at three levels: a group check-in, a
 * single group member, and a whole booking summed over its members. Each calculation takes one of
 * three paths. When a tee time inventory has combo lines, each combo's lines are built by the
 * combo helpers, rounded to cents and summed. When it has no combo lines, the inventory's own
 * lines are built. With no inventory, tax comes from the pricing plan's tax group or from the
 * default tee-time tax percentage in application settings. Results are written back onto the
 * inventory, combo lines and members as well as returned, and LoadTaxAmountTeeBooking mostly reads
 * those stored values instead of recalculating.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using Telerik.Windows.Controls.GridView;
using Xceed.Wpf.Toolkit.Primitives;
using POSApp.Printing;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region Calculate Tax for TeeSheet Item
        /// <summary>
        /// Returns the check-in's service charge and stores it on its tee time inventory. With no
        /// inventory it returns 0 and changes nothing.
        /// </summary>
        private decimal LoadServiceChargeForTeeGroupBooking(TeeGroupBookingCheckin x)
        {
            decimal customerServiceCharge = 0;
            if(x.TeeTimeInventory != null)
            {
                if(x.TeeTimeInventory.ComboOrderDetails != null && x.TeeTimeInventory.ComboOrderDetails.Count > 0)
                {
                    foreach (var co in x.TeeTimeInventory.ComboOrderDetails)
                    {
                        decimal csc = 0;
                        if (co.ServiceChargePercentage != null && co.ServiceChargePercentage > 0)
                        {
                            // Only combos with a positive percentage get their charge lines
                            // rebuilt. Other combos keep their stored ServiceCharge and add 0 to
                            // the total.
                            co.OrderLineItemServiceCharge = LoadComboOrderLineItemServiceCharge(co);
                            if (co.OrderLineItemServiceCharge != null && co.OrderLineItemServiceCharge.Count > 0)
                            {
                                // ToEven rounding sends a midpoint to the even cent, so a sum of
                                // 3.375 becomes 3.38 and a sum of 3.365 becomes 3.36.
                                csc = Math.Round(co.OrderLineItemServiceCharge.Sum(y => y.ServiceCharge) ?? 0, 2, MidpointRounding.ToEven);
                            }
                            co.ServiceCharge = csc;
                        }
                        customerServiceCharge+= csc;
                    }
                    // The inventory total is overwritten with the combo sum even when it is 0, so
                    // any charge set earlier for the whole inventory is replaced.
                    x.TeeTimeInventory.ServiceCharge = customerServiceCharge;
                }
                else
                {
                    // Without combo lines the inventory's own percentage decides. If it is null or
                    // 0, the stored ServiceCharge is left untouched and 0 is returned.
                    if (x.TeeTimeInventory.ServicePercentage != null && x.TeeTimeInventory.ServicePercentage > 0)
                    {
                        x.TeeTimeInventory.OrderLineItemServiceCharge = LoadOrderLineItemServiceCharge(x.TeeTimeInventory);
                        if (x.TeeTimeInventory.OrderLineItemServiceCharge != null && x.TeeTimeInventory.OrderLineItemServiceCharge.Count > 0)
                        {
                            customerServiceCharge = Math.Round(x.TeeTimeInventory.OrderLineItemServiceCharge.Sum(y => y.ServiceCharge) ?? 0, 2, MidpointRounding.ToEven);
                        }
                        x.TeeTimeInventory.ServiceCharge = customerServiceCharge;
                    }
                }
            }

            return customerServiceCharge;
        }

        /// <summary>
        /// Returns the check-in's tax and also stores it in x.Tax. If an inventory exists but has
        /// neither combo lines nor a tax group or service charge lines, x.Tax keeps its earlier
        /// value and that value is returned.
        /// </summary>
        private decimal LoadTaxAmountTeeGroupBooking(TeeGroupBookingCheckin x)
        {
            // When TaxExempt is "All", the tax is zeroed and the inventory is handed to
            // UpdateTeeTimeInventoryTaxExempt instead of being calculated.
            if (TaxExempt == "All")
            {
                x.Tax = decimal.Zero;
                if (x?.TeeTimeInventory != null)
                {
                    UpdateTeeTimeInventoryTaxExempt(x.TeeTimeInventory);
                }
                return x.Tax;
            }
            if (x.TeeTimeInventory != null)
            {
                decimal tt = 0;
                if (x.TeeTimeInventory.ComboOrderDetails != null && x.TeeTimeInventory.ComboOrderDetails.Count > 0)
                {
                    foreach (var co in x.TeeTimeInventory.ComboOrderDetails)
                    {
                        decimal ct = 0;
                        // A combo is recalculated when it has a tax group or service charge lines.
                        // Otherwise it adds 0 and keeps its stored TaxAmount.
                        if (co.TaxGroup != null || co.OrderLineItemServiceCharge != null)
                        {
                            co.OrderLineItemTax = LoadComboOrderLineItemTax(co);
                            if (co.OrderLineItemTax != null && co.OrderLineItemTax.Count > 0)
                            {
                                ct = Math.Round(co.OrderLineItemTax.Sum(y => y.TaxAmount) ?? 0, 2, MidpointRounding.ToEven);
                            }
                            co.TaxAmount = ct;
                        }
                        tt += ct;
                    }
                    x.TeeTimeInventory.TaxAmount = tt;
                    // tt is a sum of values already rounded to cents, so this rounding leaves it
                    // unchanged.
                    x.Tax = Math.Round(tt, 2, MidpointRounding.ToEven);
                }
                else if (x.TeeTimeInventory.TaxGroup != null || x.TeeTimeInventory.OrderLineItemServiceCharge != null)
                {
                    x.TeeTimeInventory.OrderLineItemTax = LoadOrderLineItemTax(x.TeeTimeInventory);
                    if (x.TeeTimeInventory.OrderLineItemTax != null && x.TeeTimeInventory.OrderLineItemTax.Count > 0)
                    {
                        tt = Math.Round(x.TeeTimeInventory.OrderLineItemTax.Sum(y => y.TaxAmount) ?? 0, 2, MidpointRounding.ToEven);
                    }
                    x.TeeTimeInventory.TaxAmount = tt;
                    x.Tax = Math.Round(tt, 2, MidpointRounding.ToEven);
                }
            }
            else
            {
                // Without an inventory, the default tee-time tax percentage is applied per player
                // and rounded before multiplying. For example, a Total of 250 for 3 players at 7
                // gives 83.333 × 7 / 100 = 5.8333, rounded to 5.83 and multiplied to 17.49, not
                // 17.50. If Total or the setting is null, the tax becomes 0.
                var baseprice = x.Total / x.Players;
                var taxbase = baseprice * ApplicationData.Instance.Settings.DefaultTeeTimeTax;
                var tax = taxbase / 100;
                x.Tax = Math.Round(tax ?? 0, 2, MidpointRounding.AwayFromZero) * x.Players;
            }
            return x.Tax;
        }

        /// <summary>
        /// Returns the member's tax as a double and stores it in member.TaxAmount. An inventory is
        /// used first, then the pricing plan's tax group, then the default tee-time tax.
        /// </summary>
        private double? LoadTaxAmountTeeBookingGroupMember(TeeBookingGroupMember member)
        {
            if(TaxExempt == "All")
            {
                member.TaxAmount = 0;
                // Clearing the tax lines to null matters: LoadTaxAmountTeeBooking treats a member
                // with null OrderLineItemTax as not yet calculated and calls this method for it.
                member.OrderLineItemTax = null;
                if(member?.TeeTimeInventory != null)
                {
                    UpdateTeeTimeInventoryTaxExempt(member.TeeTimeInventory);
                }
                return member.TaxAmount;
            }
            POSApp.Models.MenuItem foodItem = new POSApp.Models.MenuItem();
            var menuList = ApplicationData.Instance.SelectedCourse.Menus;
            if (member?.SelectedCustomerPricingPlans?.CourseFoodItemId != null && menuList != null && menuList?.Count > 0)
                foodItem = menuList.SelectMany(x => x.SubCategory).SelectMany(s => s.MenuItems).FirstOrDefault(m => m.CourseFoodItemDetailID == member.SelectedCustomerPricingPlans.CourseFoodItemId);
            if(member.TeeTimeInventory != null)
            {
                decimal taxAmt = 0;
                // The reset means a member whose inventory has neither combo lines nor a tax group
                // or service charge lines returns 0. The inventory's own TaxAmount is left as it
                // was.
                member.TaxAmount = 0;
                if (member.TeeTimeInventory.ComboOrderDetails != null && member.TeeTimeInventory.ComboOrderDetails.Count > 0)
                {
                    foreach (var co in member.TeeTimeInventory.ComboOrderDetails)
                    {
                        decimal ct = 0;
                        if (co.TaxGroup != null || co.OrderLineItemServiceCharge != null)
                        {
                            co.OrderLineItemTax = LoadComboOrderLineItemTax(co);
                            if (co.OrderLineItemTax != null && co.OrderLineItemTax.Count > 0)
                            {
                                ct = Math.Round(co.OrderLineItemTax.Sum(y => y.TaxAmount) ?? 0, 2, MidpointRounding.ToEven);
                            }
                            co.TaxAmount = ct;
                        }
                        taxAmt += ct;
                    }
                    member.TeeTimeInventory.TaxAmount = taxAmt;
                    // The tax is kept in decimal for the sums and converted to double only for the
                    // member's field.
                    member.TaxAmount = Convert.ToDouble(taxAmt);
                }
                else if (member.TeeTimeInventory.TaxGroup != null || member.TeeTimeInventory.OrderLineItemServiceCharge != null)
                {
                    member.TeeTimeInventory.OrderLineItemTax = LoadOrderLineItemTax(member.TeeTimeInventory);
                    if (member.TeeTimeInventory.OrderLineItemTax != null && member.TeeTimeInventory.OrderLineItemTax.Count > 0)
                    {
                        taxAmt = Math.Round(member.TeeTimeInventory.OrderLineItemTax.Sum(x => x.TaxAmount) ?? 0, 2, MidpointRounding.ToEven);
                    }
                    member.TeeTimeInventory.TaxAmount = taxAmt;
                    member.TaxAmount = Convert.ToDouble(taxAmt);
                }
            }
            else if (member.SelectedCustomerPricingPlans?.TaxGroup != null)
            {
                decimal totalTaxAmount = 0;
                member.TaxAmount = 0;
                var orderLineItemTax = new ObservableCollection<OrderLineItemTax>();

                var taxesGroup = member.SelectedCustomerPricingPlans.TaxGroup;

                var taxgroupId = taxesGroup.Id;
                var unitprice = Convert.ToDecimal(member.UnitPrice);
                var taxes = taxesGroup.Taxes;
                // A group with no taxes leaves the member's existing tax lines in place and
                // returns 0.
                if (taxes.Count != 0)
                {
                    foreach (var taxtype in taxes)
                    {
                        // The multiplication binds tighter than ??, so a null percentage or a null
                        // unit price makes the product 0. For example, a unit price of 45.50 at
                        // 8.25 gives 375.375 / 100 = 3.75375, rounded away from zero to 3.75.
                        decimal totalAmount = unitprice * taxtype.Percentage ?? default(decimal);
                        decimal taxAmount = Math.Round(totalAmount / 100, 2, MidpointRounding.AwayFromZero);

                        // A saved line with the same tax id and a Price or null component lends
                        // its Id, so the rebuilt line carries the saved line's Id. Lines with no
                        // saved match get Id 0.
                        var savedTax = member.OrderLineItemTax?.FirstOrDefault(x => x.TaxId == taxtype.Id && (x.EntityComponent == "Price" || x.EntityComponent == null));
                        if (savedTax != null)
                        {
                            orderLineItemTax.Add(new OrderLineItemTax
                            {
                                Id = savedTax.Id,
                                TaxGroupId = taxgroupId,
                                TaxId = taxtype.Id,
                                TaxPercentage = taxtype.Percentage,
                                TaxAmount = taxAmount,
                                EntityComponent = "Price"
                            });
                        }
                        else
                        {
                            orderLineItemTax.Add(new OrderLineItemTax
                            {
                                Id = 0,
                                TaxGroupId = taxgroupId,
                                TaxId = taxtype.Id,
                                TaxPercentage = taxtype.Percentage,
                                TaxAmount = taxAmount,
                                EntityComponent = "Price"
                            });
                        }
                    }
                    // The new collection replaces the old one whole, so saved lines for taxes no
                    // longer in the group are dropped from the member.
                    member.OrderLineItemTax = orderLineItemTax;
                    if (member.OrderLineItemTax != null && member.OrderLineItemTax.Count > 0)
                    {
                        var calculateSum = member.OrderLineItemTax.Sum(x => x.TaxAmount);
                        // The total is the sum of the per-tax amounts, each already rounded. For
                        // example, 3.75 and 1.14 give 4.89.
                        totalTaxAmount = Math.Round(calculateSum ?? 0, 2, MidpointRounding.ToEven);
                    }
                    member.TaxAmount = Convert.ToDouble(totalTaxAmount);
                }
            }
            else
            {
                // A null unit price or setting gives 0. For example, a unit price of 60 at 7 gives
                // 420 / 100 = 4.20.
                double? taxAmount = member.UnitPrice * Convert.ToDouble(ApplicationData.Instance.Settings.DefaultTeeTimeTax ?? 0);
                const double divideBy = 100;
                var tax = taxAmount / divideBy;
                member.TaxAmount = Math.Round(tax ?? 0, 2, MidpointRounding.AwayFromZero);
            }

            return member.TaxAmount;
        }

        /// <summary>
        /// The service charge of a combo line: the sum of its service charges, rounded to cents.
        /// </summary>
        private decimal GetServiceChargeAmount(ComboOrderDetail comboOrderDetail)
        {
            // Sum throws on a null collection, so the caller checks OrderLineItemServiceCharge
            // before calling.
            return Math.Round(comboOrderDetail.OrderLineItemServiceCharge.Sum(x => x.ServiceCharge).GetValueOrDefault(), 2, MidpointRounding.ToEven);
        }

        /// <summary>
        /// Totals the booking's tax over all members. Stored amounts are reused wherever they
        /// exist, and only missing ones are filled in and written back.
        /// </summary>
        private double? LoadTaxAmountTeeBooking(TeeBooking teeBooking)
        {
            var sum = teeBooking.TeeBookingGroupMember.Sum(a =>
            {
                if (a.TeeTimeInventory != null)
                {
                    var tax = a.TeeTimeInventory.TaxAmount;

                    if (a.TeeTimeInventory.ComboOrderDetails != null && a.TeeTimeInventory.ComboOrderDetails.Count > 0)
                    {
                        foreach (var co in a.TeeTimeInventory.ComboOrderDetails)
                        {
                            decimal ctt = co.TaxAmount;
                            decimal ctp = co.TaxPercentage;
                            if (co.TaxAmount == null && co.TaxPercentage != null)
                            {
                                var matchingItems = from l2 in a.TeeTimeInventory.ComboInventoryDetails.Where(x => x.CourseFoodItemDetailId == co.CourseFoodItemDetailId)
                                             select l2;
                                var price = matchingItems.FirstOrDefault()?.Price ?? 0;

                                ctt = Math.Round(((price * Convert.ToDecimal(ctp)) / 100), 2, MidpointRounding.ToEven);
                                co.TaxAmount = ctt;
                            }
                            tax += ctt;
                        }
                        a.TeeTimeInventory.TaxAmount = tax;
                    }
                    else if (a.TeeTimeInventory.OrderLineItemTax != null && a.TeeTimeInventory.OrderLineItemTax.Count > 0)
                    {
                        // For inventory tax lines, only a line with no amount but with a
                        // percentage is given an amount. A line with neither counts as 0.
                        tax = a.TeeTimeInventory.OrderLineItemTax.Sum(b =>
                        {
                            decimal ctt = b.TaxAmount ?? 0;
                            decimal? totalAmt = 0;
                            decimal ctp = b.TaxPercentage ?? 0;

                            // The tax base of a line tied to an order line is that line's price
                            // times its quantity plus its rounded service charge. For example, a
                            // price of 20 × 2 plus 4 of service charge at 7.5 gives 44 × 7.5 / 100
                            // = 3.30.
                            if (b.OrderLineItem != null && b.OrderLineItem.Quantity != null)
                            {
                                var i = b.OrderLineItem;
                                totalAmt += (decimal)(i.ItemPrice * i.Quantity);

                                if (i.OrderLineItemServiceCharge != null)
                                {
                                    totalAmt += (decimal)GetServiceChargeAmount(i);
                                }
                            }
                            else if (b.TeeTimeInventory != null)
                            {
                                // A line tied to an inventory is taxed on the member's inventory
                                // price plus that inventory's ServiceCharge. A line tied to
                                // neither keeps a base of 0, so a missing amount becomes 0.
                                totalAmt = (decimal)(a.TeeTimeInventory.ItemPrice ?? 0);

                                if (a.TeeTimeInventory.OrderLineItemServiceCharge != null)
                                {
                                    totalAmt += (decimal)(a.TeeTimeInventory.ServiceCharge);
                                }
                            }
                            // A line that already has an amount is left as it is and counts at
                            // that amount; only lines without one get a new amount.
                            if (b.TaxAmount == null && b.TaxPercentage != null)
                            {
                                ctt = (decimal)((totalAmt * ctp) / 100);
                                ctt = Math.Round(ctt, 2, MidpointRounding.ToEven);
                                b.TaxAmount = ctt;
                            }
                            return ctt;
                        });
                        // The inventory total becomes the sum of its lines, replacing the earlier
                        // stored amount.
                        a.TeeTimeInventory.TaxAmount = tax;
                    }
                    return (double?)tax;
                }
                else
                {
                    // Members without an inventory are priced from their pricing plan or the
                    // default tee-time tax.
                    TeeBookingGroupMember member = a;
                    POSApp.Models.MenuItem foodItem = new POSApp.Models.MenuItem();
                    var menuList = ApplicationData.Instance.SelectedCourse.Menus;
                    if (member?.SelectedCustomerPricingPlans?.CourseFoodItemId != null && menuList != null && menuList?.Count > 0)
                        foodItem = menuList.SelectMany(x => x.SubCategory).SelectMany(s => s.MenuItems).FirstOrDefault(m => m.CourseFoodItemDetailID == member.SelectedCustomerPricingPlans.CourseFoodItemId);


                    if (member?.SelectedCustomerPricingPlans?.TaxGroup != null)
                    {
                        decimal totalTaxAmount = 0;

                        // A member not yet calculated has no tax lines, so the full member
                        // calculation is run to build them, and the tax it gives is kept.
                        if (member.OrderLineItemTax == null)
                        {
                            totalTaxAmount = Convert.ToDecimal(LoadTaxAmountTeeBookingGroupMember(member) ?? 0);
                        }
                        else if (member.OrderLineItemTax != null && member.OrderLineItemTax.Count > 0)
                        {
                            // Existing tax lines are only summed and rounded, not rebuilt, so a
                            // changed unit price shows up only after
                            // LoadTaxAmountTeeBookingGroupMember rebuilds them. An empty
                            // collection gives 0.
                            var calculateSum = member.OrderLineItemTax.Sum(x => x.TaxAmount);
                            totalTaxAmount = Math.Round(calculateSum ?? 0, 2, MidpointRounding.ToEven);
                        }

                        member.TaxAmount = Convert.ToDouble(totalTaxAmount);
                    }
                    else
                    {
                        // This uses the same default tee-time formula and away-from-zero rounding
                        // as the member calculation, so both paths give the same amount for the
                        // same unit price.
                        double? taxAmount = member.UnitPrice * Convert.ToDouble(ApplicationData.Instance.Settings.DefaultTeeTimeTax ?? 0);
                        const double divideBy = 100;

                        var tax = taxAmount / divideBy;

                        member.TaxAmount = Math.Round(tax ?? 0, 2, MidpointRounding.AwayFromZero);
                    }
                    return member.TaxAmount;
                }
            });
            // The double? Sum skips null member results and gives 0 for a booking with no members.
            return sum;
        }

        #endregion
    }

}
