/*
 * Turns a bound bool into text. A true value returns the converter parameter when it is a string;
 * every other case, including null, non-bool values or a missing parameter, returns an empty
 * string. The binding can only be one-way, because ConvertBack always throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace POSApp.Converter
{
    public class BoolToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool flag = false;
            if (value is bool)
            {
                flag = (bool)value;
            }
            if (flag)
            {
                var param = parameter as string;
                if (param != null)
                    return param;
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
