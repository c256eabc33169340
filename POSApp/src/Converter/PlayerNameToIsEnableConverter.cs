/*
 * Enables a control only for an appointment whose PlayerName has non-whitespace characters.
 */
using POSApp.ViewModels;
using System;

namespace POSApp.Converter
{
    public class PlayerNameToIsEnableConverter : System.Windows.Data.IValueConverter
    {

        /// <summary>
        /// Kept between calls: a value that is not a customAppt returns whatever the previous call
        /// set, or false before any call.
        /// </summary>
        bool result;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is customAppt)
            {
                if (String.IsNullOrEmpty((((customAppt)value).PlayerName).Trim()))
                    result = false;
                else
                    result = true;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
