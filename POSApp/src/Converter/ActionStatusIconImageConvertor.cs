/*
 * Turns an integer action code into a vector icon for a WPF binding. Convert unboxes the bound
 * value, picks one Geometry resource by key from the application's resource dictionary and returns
 * it. ConvertBack throws, so the converter suits one-way bindings only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace POSApp.Converter
{
    public class ActionStatusIconImageConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            Geometry geo = null;
            // The cast unboxes directly, so the bound value must be a boxed int. A null value, or
            // another numeric type such as long or short, throws instead of matching a case.
            switch ((int)value)
            {
                // Each code maps to one resource key, but several codes share a key: 3 and 10 give
                // ledger, 11, 15 and 17 give view, 8 and 16 give subAccount, and 7 and 18 give
                // password.
                case 1:
                    // Each lookup casts the resource to Geometry, so a key whose resource is some
                    // other type throws InvalidCastException.
                    geo = (Geometry)Application.Current.Resources["edit"];
                    break;
                case 2:
                    geo = (Geometry)Application.Current.Resources["Campaign_History"];
                    break;
                case 3:
                    geo = (Geometry)Application.Current.Resources["ledger"];
                    break;
                case 4:
                    geo = (Geometry)Application.Current.Resources["Create_Email_Campaign"];
                    break;
                case 5:
                    geo = (Geometry)Application.Current.Resources["delete1"];
                    break;
                case 6:
                    geo = (Geometry)Application.Current.Resources["refund"];
                    break;
                case 7:
                    geo = (Geometry)Application.Current.Resources["password"];
                    break;
                case 8:
                    geo = (Geometry)Application.Current.Resources["subAccount"];
                    break;
                case 9:
                    geo = (Geometry)Application.Current.Resources["settings"];
                    break;
                case 10:
                    geo = (Geometry)Application.Current.Resources["ledger"];
                    break;
                case 11:
                    geo = (Geometry)Application.Current.Resources["view"];
                    break;
                case 12:
                    geo = (Geometry)Application.Current.Resources["charge_Now"];
                    break;
                case 13:
                    geo = (Geometry)Application.Current.Resources["receipt"];
                    break;
                case 14:
                    geo = (Geometry)Application.Current.Resources["flag"];
                    break;
                case 15:
                    geo = (Geometry)Application.Current.Resources["view"];
                    break;
                case 16:
                    geo = (Geometry)Application.Current.Resources["subAccount"];
                    break;
                case 17:
                    geo = (Geometry)Application.Current.Resources["view"];
                    break;
                case 18:
                    geo = (Geometry)Application.Current.Resources["password"];
                    break;
            }
            // Codes outside 1 to 18 match no case and leave geo null, so the bound element gets no
            // icon.
            return geo;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
          System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
