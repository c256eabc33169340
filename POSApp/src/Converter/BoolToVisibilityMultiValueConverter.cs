/*
 * A WPF multi-binding converter that returns a boolean, not a Visibility. It is false for five
 * fixed pairs of first and second bound values, compared as text, and true for every other pair.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class BoolToVisibilityMultiValueConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {

            // Each check calls ToString on values[0] and values[1], so a null in either slot
            // throws out of Convert.
            if (values[0].ToString() == "SubAccount" && values[1].ToString() == "Sub Accounts")
            {
                return false;
            }

            if (values[0].ToString() == "SubAccount" && values[1].ToString() == "Edit")
            {
                return false;
            }

            if (values[0].ToString() == "Void" && values[1].ToString() == "Refund")
            {
                return false;
            }
            if (values[0].ToString() == "Pending" && values[1].ToString() == "Refund")
            {
                return false;
            }

            if (values[0].ToString() == "Success" && values[1].ToString() == "Re-Open")
            {
                return false;
            }

            return true;
        }
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack throws, so bindings that use this converter must stay one-way.
            throw new System.NotImplementedException();
        }
    }
}
