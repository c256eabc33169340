/*
 * Enables or disables a membership invoice row button from a multi-binding. The first value is the
 * invoice and the second is the button caption. Pay and Pay Now need both flags true and a balance
 * still owed. Re-Generate needs only the flag, and any other caption is always enabled.
 */
using POSApp.Data.DataModels.Settings;
using System;
using System.Globalization;
using System.Windows.Data;

namespace POSApp.Converter
{
    /// <summary>
    /// Creates converter DecimalObjectToEnableConverter for Decimal Object to Enable
    /// </summary>
    public class DecimalObjectToEnableConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            MembershipInvoice membershipInvoice = (MembershipInvoice)value[0];
            if (value[1].ToString() == "Pay" || value[1].ToString() == "Pay Now")
            {
                // A null PaidAmount counts as zero. For example, ClosingBalance 100 with
                // PaidAmount null leaves 100 owed, so the button is enabled, while PaidAmount 100
                // leaves 0 and disables it.
                if (membershipInvoice.flag == true && membershipInvoice.isEnable == true && (decimal)membershipInvoice.ClosingBalance - (membershipInvoice.PaidAmount ?? 0) > 0 && membershipInvoice.ClosingBalance > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (value[1].ToString() == "Re-Generate")
            {
                // Any flag value other than true disables Re-Generate.
                if (membershipInvoice.flag != true)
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

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
