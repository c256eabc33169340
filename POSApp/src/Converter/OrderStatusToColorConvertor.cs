/*
 * Picks an application-wide brush resource for an order's payment status, matching the value's
 * text exactly.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class OrderStatusToColorConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching is case-sensitive on the full text, so "Partially Paid" needs its space.
            // Any other status, including an empty one, falls to the header background, and a null
            // value throws before the switch.
            switch (value.ToString())
            {
                case "Paid":
                    return Application.Current.Resources["DeepGreem"];

                case "Unpaid":
                    return Application.Current.Resources["RedBackGround"];

                case "Partially Paid":
                    return Application.Current.Resources["AccentBrush"];

                case "Order Cancelled":
                    return Application.Current.Resources["NoShowTeeBookingBrush"];

                default:
                    return Application.Current.Resources["HeaderBackGround"];

            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
