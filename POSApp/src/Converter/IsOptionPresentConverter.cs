/*
 * Reports whether a menu option is among the selected options. The multi-binding supplies the
 * option and an ObservableCollection of selections. A selection matches when its
 * CourseFoodItemOptionID equals the option's ID.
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
    /// IS Option Present Converter
    /// </summary>
    public class IsOptionPresentConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var item = values[0] as MenuOption;
            var selectedMenuOptions = values[1] as ObservableCollection<MenuOption>;
            // If the second value is not that collection type, the result is null rather than
            // false. An empty collection gives false.
            return selectedMenuOptions?.Any(x => x.CourseFoodItemOptionID == item.ID);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
