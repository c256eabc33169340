/*
 * Maps a customer status text to a brush for display. After trimming, "Active" is green,
 * "Inactive" is red, "Suspended" is orange and any other text is black.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace POSApp.Converter
{
    public class LorrivexCustomerStatusColorConverter : IValueConverter
    {
        /// <summary>
        /// Holds the brush that is returned, and each non-null conversion replaces it. A null value
        /// returns whatever it last held, which may be a value set from markup, or null.
        /// </summary>
        public SolidColorBrush NormalColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value.ToString().Trim() == "Active")
                {
                    NormalColor = new SolidColorBrush(Colors.Green);
                }
                else if (value.ToString().Trim() == "Inactive")
                {
                    NormalColor = new SolidColorBrush(Colors.Red);
                }
                else if (value.ToString().Trim() == "Suspended")
                {
                    NormalColor = new SolidColorBrush(Colors.Orange);
                }
                else
                {
                    NormalColor = new SolidColorBrush(Colors.Black);
                }
            }
            return NormalColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
