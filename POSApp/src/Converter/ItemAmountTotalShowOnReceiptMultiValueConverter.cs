/*
 * Shows the price of one menu option on a receipt as a "$ " string. A multi-binding supplies the
 * order item list first and the option second. Each value must be of exactly that type, or the
 * result is an empty string. Every item holding the option, directly or inside a combo, rewrites
 * the result, so the last matching item's quantity decides the figure.
 */
using POSApp.Data.DataModels.Sales;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class ItemAmountTotalShowOnReceiptMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string result = "";
            if(values[0].GetType()==typeof(List<OrderDetailMenuItem>))
            {
                List<OrderDetailMenuItem> list = (List<OrderDetailMenuItem>)values[0];
                if (values[1].GetType() == typeof(OrderMenuOptionDetail))
                {
                    OrderMenuOptionDetail menuOptionDetial = (OrderMenuOptionDetail)values[1];
                    foreach (OrderDetailMenuItem item in list)
                    {
                        // A match is by option ID, first on the item's own options, then on the
                        // options of any of its combo lines.
                        var result1 = item.OrderMenuOptionDetail.Any(a => a.ID == menuOptionDetial.ID);
                        if (!result1)
                        {
                            result1 = item.ComboOrderDetails != null && item.ComboOrderDetails.Any(a => a.ComboMenuOptionDetail.Any(b => b.ID == menuOptionDetial.ID));
                        }
                        if(result1)
                        {
                            // Both branches add UnitDiscount times Quantity to the option total.
                            // For example, a total of 10.00 with a discount of 1.50 and a quantity
                            // of 2 gives "$ 13.00", and a quantity of -1 gives "$ 8.50".
                            decimal? discount = null;
                            if(item.Quantity<0)
                            {
                                discount = menuOptionDetial.UnitDiscount * item.Quantity;
                                result = "$ " + (menuOptionDetial.TotalMenuOptionPrice + discount);
                            }
                            else
                            {
                                result = "$ " + (menuOptionDetial.TotalMenuOptionPrice + menuOptionDetial.UnitDiscount * item.Quantity);
                            }
                        }
                    }
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
