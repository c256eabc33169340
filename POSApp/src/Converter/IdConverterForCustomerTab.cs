/*
 * Produces the same "G" or "C" prefixed code for customer-tab rows that are bound as Json.NET
 * JObjects. GolferId is preferred, then CustomerId. A key that is missing, empty or "0" is
 * skipped. A value that is not a JObject fails the cast and is caught, which returns an empty
 * string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Data;

namespace POSApp.Converter
{
    /// <summary>
    /// Creates converter IdConverterForCustomerTab for customer tab
    /// </summary>
    class IdConverterForCustomerTab : IValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                JObject o = (JObject)value;
                // The string cast turns a missing key into null and a numeric 0 into "0", so both
                // count as absent. For example, GolferId 0 with CustomerId 45 gives "C45".
                if (!string.IsNullOrEmpty((string)o["GolferId"]) && !((string)o["GolferId"]).Equals("0"))
                {
                    return "G" + o["GolferId"];
                }
                else if (!string.IsNullOrEmpty((string)o["CustomerId"]) && !((string)o["CustomerId"]).Equals("0"))
                {
                    return "C" + o["CustomerId"];
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (Exception)
            {
                // Any cast or lookup failure falls back to an empty label instead of breaking the
                // row.
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
