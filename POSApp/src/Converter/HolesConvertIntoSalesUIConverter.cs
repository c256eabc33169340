/*
 * Turns a hole count into the label shown on the sales screen. A value of 9 or 18 maps to a
 * display string held on ApplicationData.Instance. Null or blank input gives an empty string, and
 * any other value is shown as its own text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace POSApp.Converter
{
    /// <summary>
    /// Holes Convert into Sales UI Converter on for Value 9 and 18
    /// </summary>
    public class HolesConvertIntoSalesUIConverter : IValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string holeStr = value.ToString();

            if (string.IsNullOrWhiteSpace(holeStr))
            {
                return string.Empty;
            }

            // Matching is on the string form, so both the integer 9 and the text "9" map to
            // NineUiValue. Text with padding, such as " 9", does not match and is returned
            // unchanged.
            switch (holeStr)
            {
                case "9":
                    return ApplicationData.Instance.NineUiValue;
                case "18":
                    return ApplicationData.Instance.EighteenUiValue;
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// ConvertBack throws, so only one-way bindings are supported.
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
