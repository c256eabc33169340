/*
 * Picks the label for an order in a seat view. A table order with no primary order and no tab name
 * shows the fixed word "Table". Any other POSOrder gets the customer's name, then the tab name,
 * table number, free-text name, or "Anonymous Guest". Non-orders give an empty string, and
 * ConvertBack throws.
 */
using System;

namespace POSApp.Converter
{
    public class OrganizerNameForSeatsConverter :System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is POSApp.Data.DataModels.POSOrder)
            {
                POSApp.Data.DataModels.POSOrder order = (POSApp.Data.DataModels.POSOrder) value;
                // This test comes before the Customer check, so a table order without a primary
                // order shows "Table" even when a named Customer is linked.
                if (order.PrimaryOrderId == null && String.IsNullOrWhiteSpace(order.TabName))
                {
                    return "Table";
                }
                if (order.Customer != null)
                {
                    if (!String.IsNullOrWhiteSpace(order.Customer.FirstName) || !String.IsNullOrWhiteSpace(order.Customer.LastName))
                    {
                        return order.Customer.FirstName + " " +order.Customer.LastName;
                    }
                }
                // Orders without a primary order reach here only with a non-blank TabName, so for
                // them this branch always returns.
                if (!String.IsNullOrWhiteSpace(order.TabName))
                {
                    return order.TabName;
                }
                else if (!String.IsNullOrWhiteSpace(order.TableNumber))
                {
                    return order.TableNumber;
                }
                else if (!String.IsNullOrWhiteSpace(order.CustomerName))
                {
                    return order.CustomerName;
                }
                else
                {
                    return "Anonymous Guest";
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
