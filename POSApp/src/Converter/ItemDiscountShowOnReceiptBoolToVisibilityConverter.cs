/*
 * Decides whether a receipt's discount line is visible by recomputing the discount total that
 * ItemDiscountTotalShowOnReceiptConverter formats and hiding it when that total is zero. The
 * receipt setting is checked first. The bound value is then matched by exact runtime type against
 * an order line, a tee booking or a boxed decimal, so subclasses and any other type stay
 * Collapsed.
 */
using POSApp.Data.DataModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    /// <summary>
    /// Shows a discount line only when the receipt setting is on and the computed discount is
    /// nonzero. A null Settings counts as off.
    /// </summary>
    public class ItemDiscountShowOnReceiptBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Used only as a -1 multiplier for sign flips.
            int returnValue = -1;

            // Collapsed is the default, so a disabled setting or an unmatched value type hides the
            // line without further work.
            Visibility returnVisibility = Visibility.Collapsed;

            if (System.Convert.ToBoolean(ApplicationData.Instance.Settings?.ShowDiscountsOnReceipt))
            {
                if (value.GetType() == typeof(POSApp.Data.DataModels.Sales.OrderDetailMenuItem))
                {
                    POSApp.Data.DataModels.Sales.OrderDetailMenuItem data = (POSApp.Data.DataModels.Sales.OrderDetailMenuItem)value;

                    // This must match the calculation in ItemDiscountTotalShowOnReceiptConverter
                    // so that a discount line appears exactly when its amount is nonzero.
                    decimal? selectedMenuOptionTotalDiscount =
                      data.OrderMenuOptionDetailCategories.Sum(a => a.OrderMenuOptionDetail.Sum(b => b.UnitDiscount)) +
                      data.OrderMenuOptionDetail.Where(b => b.CourseFoodItemOptionCategoryId == null || b.CourseFoodItemOptionCategoryId == 0).Sum(a => a.UnitDiscount);

                    decimal? selectedOrderTotalPrice;
                    selectedOrderTotalPrice = selectedMenuOptionTotalDiscount;



                    // Stays 0 when the line has no combo list, so only the line's own option
                    // discounts count.
                    decimal dummyComboMenuOptionPrice = 0;

                    if (data.ComboOrderDetails != null)
                    {
                        // Each combo child adds its uncategorised option discounts plus those
                        // reached through its option categories; the sum is coalesced to 0 below.
                        var comboDiscount = data.ComboOrderDetails.Sum(a =>
                        a.ComboMenuOptionDetail.Where(c => c.CourseFoodItemOptionCategoryId == null || c.CourseFoodItemOptionCategoryId == 0).Sum(b => b.UnitDiscount) +
                        a.ComboMenuOptionDetailCategories.Sum(x => x.OrderMenuOptionDetail.Sum(y => y.UnitDiscount)));
                        dummyComboMenuOptionPrice = comboDiscount ?? 0;

                    }


                    // Same sign handling as the total converter. Only whether the value is zero
                    // matters here, so a null amount also collapses.
                    if (data.Quantity < 0)
                    {
                        var oldDiscountAmount = data.DiscountAmount;
                        // Example: DiscountAmount 2, per-unit option discount 1, quantity -2:
                        // 1*(-1)*(-2)=2, 2-2=0, flipped still 0, so the line is Collapsed.
                        var discount = selectedOrderTotalPrice + dummyComboMenuOptionPrice;
                        decimal test = (decimal)returnValue;
                        decimal? discountMult = discount * test;

                        decimal test2 = (decimal)data.Quantity;
                        decimal? outputAmount = discountMult * test2;

                        decimal? discountAmount = oldDiscountAmount - outputAmount;

                        decimal test3 = (decimal)returnValue;
                        discountAmount = discountAmount * test3;

                        // Under lifted operators a null discountAmount compares unequal to 0,
                        // which gives Visible.
                        returnVisibility = discountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        var oldDiscountAmount = data.DiscountAmount;
                        var discount = selectedOrderTotalPrice + dummyComboMenuOptionPrice;
                        // Example: DiscountAmount -2, per-unit option discount 1, quantity 2:
                        // 1*2=2, -2+2=0, so Collapsed; with quantity 3 the result is -1 and the
                        // line is Visible.
                        decimal test = data.Quantity;
                        decimal? discountMult = discount * test;
                        decimal? discountAmount = oldDiscountAmount + discountMult;
                        decimal test2 = returnValue;
                        discountAmount = discountAmount * test2;

                        returnVisibility = discountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
                else if (value.GetType() == typeof(POSApp.Data.DataModels.TeeBooking))
                {
                    POSApp.Data.DataModels.TeeBooking data = (POSApp.Data.DataModels.TeeBooking)value;

                    // Discounts of all group members are summed, and the unit-price sum below only
                    // decides the sign.
                    decimal discountAmount = System.Convert.ToDecimal(data.TeeBookingGroupMember.Sum(a => a.DiscountAmount));

                    // This lacks the zero-price, negative-list-price case from the total
                    // converter. A sign flip cannot change whether the value is zero.
                    if (data.TeeBookingGroupMember.Sum(a => a.UnitPrice) >= 0)
                    {
                        discountAmount *= (decimal)-1;
                    }
                    returnVisibility = discountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value.GetType() == typeof(decimal))
                {
                    // Only a boxed decimal matches here; an int or double amount falls through and
                    // stays Collapsed.
                    returnVisibility = (decimal)value != 0 ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            return returnVisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hands the bound value back unchanged with no reverse mapping from Visibility.
            return value;
        }
    }
}
