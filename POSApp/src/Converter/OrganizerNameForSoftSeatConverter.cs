/*
 * Builds the name shown for a seat order: the customer's name when it has one, else the tab name,
 * else the free-text customer name, else "Anonymous Guest". Any value that is not an OrderSeats
 * shows an empty string.
 */
using POSApp.Data.DataModels.Register;
using System;
using System.Globalization;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class OrganizerNameForSoftSeatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is OrderSeats order)
            {
                if (order.Customer != null)
                {
                    // Either name part is enough. The two are always joined with one space, so a
                    // customer with only the first name "Ann" shows "Ann ".
                    if (!string.IsNullOrWhiteSpace(order.Customer.FirstName) || !string.IsNullOrWhiteSpace(order.Customer.LastName))
                    {
                        return order.Customer.FirstName + " " + order.Customer.LastName;
                    }
                    if (!string.IsNullOrWhiteSpace(order.TabName))
                    {
                        return order.TabName;
                    }
                    else if (!string.IsNullOrWhiteSpace(order.CustomerName))
                    {
                        return order.CustomerName;
                    }
                    else
                    {
                        return "Anonymous Guest";
                    }
                }
                else
                {
                    // With no customer record, the same tab name, customer name and anonymous
                    // fallback applies as for a customer with no name.
                    if (!string.IsNullOrWhiteSpace(order.TabName))
                    {
                        return order.TabName;
                    }
                    else if (!string.IsNullOrWhiteSpace(order.CustomerName))
                    {
                        return order.CustomerName;
                    }
                    else
                    {
                        return "Anonymous Guest";
                    }
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
