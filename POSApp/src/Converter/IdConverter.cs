/*
 * Builds a prefixed person code for a sales row: "G" plus the golfer id, or "C" plus the customer
 * id. Three row types are handled, and they do not share the same precedence. An unrecognised type
 * or a row with no usable id gives an empty string, as does any exception raised while converting.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;

namespace POSApp.Converter
{
    /// <summary>
    /// Creates converter for ID
    /// </summary>
    public class IdConverter : IValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // On CustomerOrder the ids are strings and the golfer is checked first. An order
                // with GolferID "12" and CustomerId "7" shows "G12", and an empty string counts as
                // no id.
                if (value is CustomerOrder)
                {
                    CustomerOrder order = (CustomerOrder)value;
                    if (!string.IsNullOrEmpty(order.GolferID))
                    {
                        return "G" + order.GolferID;
                    }
                    else if (!string.IsNullOrEmpty(order.CustomerId))
                    {
                        return "C" + order.CustomerId;
                    }
                    else
                    {
                        return string.Empty;
                    }

                }
                else if (value is OrderDetail)
                {
                    var orderDetails = value as OrderDetail;
                    // OrderDetail reverses the precedence and checks the customer first. Its ids
                    // are compared with 0, so null and 0 both mean no id. With CustomerId 7 and
                    // GolferID 12 the result is "C7".
                    if (orderDetails.CustomerId != null && orderDetails.CustomerId != 0)
                    {
                        return "C" + orderDetails.CustomerId;
                    }
                    else if (orderDetails.GolferID != null && orderDetails.GolferID != 0)
                    {
                        return "G" + orderDetails.GolferID;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else if (value is PlaysSummary)
                {
                    var playsSummary = value as PlaysSummary;
                    // PlaysSummary goes back to golfer first, with the same rule that null or 0
                    // means no id.
                    if (playsSummary.GolferId != null && playsSummary.GolferId != 0)
                    {
                        return "G" + playsSummary.GolferId;
                    }
                    else if(playsSummary.CustomerId != null && playsSummary.CustomerId != 0)
                    {
                        return "C" + playsSummary.CustomerId;
                    }
                    return string.Empty;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
                // A failure inside any branch yields an empty string, so the binding never
                // receives an exception.
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
