/*
 * Turns a bound POSOrder into the name shown for whoever owns the order, and returns an empty
 * string for any other value. Two fallback chains are used, chosen by whether the order has a
 * PrimaryOrderId. Both try the linked Customer's full name first and end with "Anonymous Guest",
 * but they differ in whether the tab name or the table number is tried first. ConvertBack throws.
 */
using log4net;
using System;

namespace POSApp.Converter
{
    public class OrganizerNameConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Every check uses IsNullOrWhiteSpace, so a field holding only spaces counts as missing
        /// and the next fallback is tried.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is POSApp.Data.DataModels.POSOrder)
            {
                POSApp.Data.DataModels.POSOrder order = (POSApp.Data.DataModels.POSOrder)value;
                // With a primary order and no Customer, the tab, table and name fallbacks still apply.
                if (order.PrimaryOrderId != null)
                {
                    if (order.Customer != null)
                    {
                        if (!String.IsNullOrWhiteSpace(order.Customer.FirstName) || !String.IsNullOrWhiteSpace(order.Customer.LastName))
                        {
                            // Either name part alone is enough, and a null part adds nothing, so a
                            // customer with only a LastName shows that name after one leading
                            // space.
                            return order.Customer.FirstName + " " + order.Customer.LastName;
                        }
                        else if (!String.IsNullOrWhiteSpace(order.TabName))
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
                    else if (!String.IsNullOrWhiteSpace(order.TabName))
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
                else
                {
                    // Without a primary order the Customer block has no else, so a Customer with
                    // both names blank falls through to the same chain as no Customer at all.
                    if (order.Customer != null)
                    {
                        if (!String.IsNullOrWhiteSpace(order.Customer.FirstName) || !String.IsNullOrWhiteSpace(order.Customer.LastName))
                        {
                            return order.Customer.FirstName + " " + order.Customer.LastName;
                        }
                    }
                    // Here the table number outranks the tab name, the reverse of the
                    // primary-order chain: an order with TableNumber "12" and TabName "Bar" shows
                    // "12" here but "Bar" when it has a PrimaryOrderId.
                    if (!String.IsNullOrWhiteSpace(order.TableNumber))
                    {
                        return order.TableNumber;
                    }
                    else if (!String.IsNullOrWhiteSpace(order.TabName))
                    {
                        return order.TabName;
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
            }
            // Null or any non-POSOrder value binds as an empty string.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
