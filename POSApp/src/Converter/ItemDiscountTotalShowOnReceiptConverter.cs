/*
 * WPF one-way value converter that builds the discount total shown for a receipt line. For an
 * order line it sums option unit discounts from categorised options, uncategorised options and
 * combo options, scales them by quantity, combines them with the line's own DiscountAmount, and
 * multiplies by returnValue to flip the sign. For a tee booking it sums member discounts and picks
 * the sign from the members' price totals. Other types give an empty string, a null value throws
 * on GetType, and ConvertBack throws.
 */
using POSApp.Data.DataModels;
using System;
using System.Linq;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class ItemDiscountTotalShowOnReceiptConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Never changed, so the -1 only acts as a sign-flipping multiplier in the order-line
            // branches.
            int returnValue = -1;
            string discountTotalPrice = "";

            if (value.GetType() == typeof(POSApp.Data.DataModels.Sales.OrderDetailMenuItem))
            {
                POSApp.Data.DataModels.Sales.OrderDetailMenuItem data = (POSApp.Data.DataModels.Sales.OrderDetailMenuItem)value;

                // The flat option list contributes only entries whose category id is null or 0,
                // while every option under OrderMenuOptionDetailCategories is counted.
                decimal? selectedMenuOptionTotalDiscount =
                  data.OrderMenuOptionDetailCategories.Sum(a => a.OrderMenuOptionDetail.Sum(b => b.UnitDiscount)) +
                  data.OrderMenuOptionDetail.Where(b => b.CourseFoodItemOptionCategoryId == null || b.CourseFoodItemOptionCategoryId == 0).Sum(a => a.UnitDiscount);

                decimal? selectedOrderTotalPrice;
                selectedOrderTotalPrice = selectedMenuOptionTotalDiscount;

                decimal dummyComboMenuOptionPrice = 0;

                // With no combo list the combo contribution stays 0; a null sum also becomes 0.
                if (data.ComboOrderDetails != null)
                {
                    var comboDiscount = data.ComboOrderDetails.Sum(a =>
                    a.ComboMenuOptionDetail.Where(c => c.CourseFoodItemOptionCategoryId == null || c.CourseFoodItemOptionCategoryId == 0).Sum(b => b.UnitDiscount) +
                    a.ComboMenuOptionDetailCategories.Sum(x => x.OrderMenuOptionDetail.Sum(y => y.UnitDiscount)));
                    dummyComboMenuOptionPrice = comboDiscount ?? 0;

                }


                // Traced with option discount 1, combo 0, Quantity -2, DiscountAmount 3: 1 × -1 =
                // -1, × -2 = 2, 3 − 2 = 1, × -1 gives "$-1", with no space after the sign, unlike
                // the tee branch.
                if (data.Quantity < 0)
                {
                    var currencySign = "$";
                    var oldDiscountAmount = data.DiscountAmount;
                    var discount = selectedOrderTotalPrice + dummyComboMenuOptionPrice;
                    decimal test = (decimal)returnValue;
                    decimal? discountMult = discount * test;

                    decimal test2 = (decimal)data.Quantity;
                    decimal? outputAmount = discountMult * test2;

                    decimal? discountAmount = oldDiscountAmount - outputAmount;

                    decimal test3 = (decimal)returnValue;
                    discountAmount = discountAmount * test3;


                    discountTotalPrice = currencySign + discountAmount.ToString();
                }
                else
                {
                    // Traced with option discount 1, Quantity 2, DiscountAmount 3: 3 + 2 = 5, × -1
                    // gives "$-5".
                    var currencySign = "$";

                    var oldDiscountAmount = data.DiscountAmount;
                    var discount = selectedOrderTotalPrice + dummyComboMenuOptionPrice;
                    decimal test = data.Quantity;
                    decimal? discountMult = discount * test;
                    decimal? discountAmount = oldDiscountAmount + discountMult;

                    decimal test2 = returnValue;

                    discountAmount = discountAmount * test2;
                    discountTotalPrice = currencySign + discountAmount.ToString();
                }
            }
            else if (value.GetType() == typeof(POSApp.Data.DataModels.TeeBooking))
            {
                POSApp.Data.DataModels.TeeBooking data = (POSApp.Data.DataModels.TeeBooking)value;

                decimal discountAmount = System.Convert.ToDecimal(data.TeeBookingGroupMember.Sum(a => a.DiscountAmount));
                double? unitPriceTotal = data.TeeBookingGroupMember.Sum(a => a.UnitPrice);

                // A null price total compares false, so no negation happens; e.g. discounts 2 + 3
                // with prices summing to 20 give "$ -5.00".
                if (unitPriceTotal >= 0)
                {
                    discountAmount *= (decimal)-1;
                }

                // A zero price total with a negative list-price sum restores the positive discount
                // sum, undoing the negation above.
                if (unitPriceTotal == 0 && data.TeeBookingGroupMember.Sum(a => a.UnitListPrice) < 0)
                    discountAmount = System.Convert.ToDecimal(data.TeeBookingGroupMember.Sum(a => a.DiscountAmount));

                discountTotalPrice = "$ " + discountAmount.ToString("0.00");
            }

            return discountTotalPrice;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
