/*
 * Enables the pay button only when neither bound flag is true. A null or non-bool value counts as
 * false, so (false, null) gives true and (true, false) gives false. The values array must hold at
 * least two entries, because nothing here guards the indexing.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class PayButtonEnabledConverter : IMultiValueConverter
    {
       
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isPaidForMixedOrder = (values[0] is bool && (bool)values[0]);
            bool isAlreadyPaidForNoDueTransaction= (values[1] is bool && (bool)values[1]);
            return !isPaidForMixedOrder && !isAlreadyPaidForNoDueTransaction ? true: false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
