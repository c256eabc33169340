/*
 * Maps a payment type name to "custom" when it exactly matches the Name of a custom payment type
 * in ApplicationData.Instance. Any other value comes back as its own text.
 */
using POSApp.Data.DataModels.Settings;
using PusherClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class CheckCustomPaymentTypeConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            List<CustomPaymentTypes> customPaymentTypes = ApplicationData.Instance.CustomPaymentTypes;
            // A null value throws here before the list is checked.
            string paymentType = value.ToString();
            // Names are compared with case-sensitive string equality, so "Voucher" and "voucher"
            // are treated as different types.
            if (customPaymentTypes != null && customPaymentTypes.Count>0 && customPaymentTypes.Where(x=>x.Name==value.ToString())?.FirstOrDefault() != null) 
            {
                paymentType = "custom";
            }
            return paymentType;
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new System.NotImplementedException();
        }
    }
}
