/*
 * Decides whether a row button in a multi-binding is enabled for a minimum-spend rule. The first
 * bound value is cast to the rule, and the second is read as the button's caption. Edit and Delete
 * are disabled once the rule is closed, and every other caption stays enabled.
 */
using POSApp.Data.DataModels.Settings;
using System;
using System.Globalization;
using System.Windows.Data;

namespace POSApp.Converter
{
    /// <summary>
    /// Creates converter BooleanObjectToEnableConverter for Boolean Object to Enable
    /// </summary>
    public class BooleanObjectToEnableConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            CustomerMinimumSpendRule customerMinimumSpendRule = (CustomerMinimumSpendRule)value[0];
            // The caption comparison is exact and case-sensitive, so a caption such as "edit"
            // falls through to the enabled branch.
            if (value[1].ToString() == "Edit" || value[1].ToString() == "Delete")
            {
                if (customerMinimumSpendRule.IsClosed)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// ConvertBack throws, so bindings using this converter can only flow from source to
        /// target.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
