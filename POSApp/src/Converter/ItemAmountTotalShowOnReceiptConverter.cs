/*
 * WPF one-way value converter that turns a sales line, an option line or a tee booking member into
 * a "$ "-prefixed amount string for a receipt. Convert matches the exact runtime type, so
 * subclasses and other types fall through to an empty string, and a null value throws on GetType;
 * ConvertBack throws, so binding must be one-way.
 */
using POSApp.Data.DataModels;
using System;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class ItemAmountTotalShowOnReceiptConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string returnValue = "";
            
            if (value.GetType() == typeof(POSApp.Data.DataModels.Sales.OrderDetailMenuItem))
            {
                POSApp.Data.DataModels.Sales.OrderDetailMenuItem data = (POSApp.Data.DataModels.Sales.OrderDetailMenuItem)value;
                // DiscountAmount is added back onto Amount, e.g. Amount 8 and DiscountAmount 2
                // give "$ 10", using default decimal formatting with no fixed decimals.
                returnValue = "$ " + (data.Amount + data.DiscountAmount).ToString();
            }
            else if (value.GetType() == typeof(POSApp.Data.DataModels.Sales.OrderMenuOptionDetail))
            {
                POSApp.Data.DataModels.Sales.OrderMenuOptionDetail data = (POSApp.Data.DataModels.Sales.OrderMenuOptionDetail)value;

                if (data.TotalMenuOptionPrice < 0 && data.UnitDiscount < 0)
                {
                    returnValue = "$ " + (data.TotalMenuOptionPrice + data.UnitDiscount).ToString();
                }
                else if (data.TotalMenuOptionPrice >= 0 && data.UnitDiscount < 0)
                {
                    // A non-negative price with a negative discount adds the discount's size, e.g.
                    // price 5 and discount -1 give "$ 6"; both negative, e.g. -5 and -1, give "$
                    // -6".
                    returnValue = "$ " + (data.TotalMenuOptionPrice - data.UnitDiscount).ToString();
                }
                else
                {
                    returnValue = "$ " + (data.TotalMenuOptionPrice + data.UnitDiscount).ToString();
                }

            }
            else if (value.GetType() == typeof(POSApp.Data.DataModels.TeeBookingGroupMember))
            {
                POSApp.Data.DataModels.TeeBookingGroupMember data = (POSApp.Data.DataModels.TeeBookingGroupMember)value;

                decimal discountAmount = System.Convert.ToDecimal(data.UnitPrice);

                // The sign of UnitPrice decides the direction, e.g. UnitPrice -10 with
                // DiscountAmount 2 gives -12, while UnitPrice 10 gives 12.
                if (data.UnitPrice < 0)
                {
                    discountAmount -= System.Convert.ToDecimal(data.DiscountAmount);
                }
                else
                {
                    discountAmount += System.Convert.ToDecimal(data.DiscountAmount);
                }


                // A zero price with a negative list price flips the result, e.g. 0 + 3 becomes -3,
                // formatted "$ -3.00".
                if (data.UnitPrice == 0 && data.UnitListPrice < 0)
                    discountAmount = discountAmount * (decimal)-1;

                returnValue = "$ " + discountAmount.ToString("0.00");



            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
