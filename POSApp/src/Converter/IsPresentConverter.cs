/*
 * Reports whether a menu option is in the selected collection by comparing the two entries' IDs
 * directly. Unlike IsOptionPresentConverter, it does not use CourseFoodItemOptionID.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace POSApp.Converter
{
    /// <summary>
    /// creats a converter for Is Present Converter
    /// </summary>
    public class IsPresentConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var item = values[0] as MenuOption;
            var selectedMenuOptions = values[1] as ObservableCollection<MenuOption>;
            // The result is null when the second value is not an ObservableCollection of
            // MenuOption. An empty collection gives false.
            return selectedMenuOptions?.Any(x => x.ID == item.ID);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
