/*
 * Builds the quick pay caption for a tee block slot in the same way as the check-in caption. The
 * slot is looked up in the loaded day's group booking slots, and a size parsed from the parameter
 * is matched to a pricing option.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace POSApp.Converter
{
    public class SlotToQuickPayConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TeeBlockSlot slot = value as TeeBlockSlot;
            string param = parameter.ToString();
            TeeGroupBookingSlot blockSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            double totalPrice = 0;
            long size = 0;
            foreach (string val in Regex.Split(param, @"\D+"))
            {
                if (!string.IsNullOrEmpty(val))
                {
                    size = int.Parse(val);
                }
            }
            foreach (TeeGroupBookingPricingOption option in blockSlot.TeeGroupBookingPricingOptions)
            {
                if (size == option.GroupId)
                {
                    totalPrice = option.Price.GetValueOrDefault();
                }
            }
            // Unlike the check-in caption, the price is printed as it is, so no match shows "($0)"
            // and a negative price keeps its sign. A size of 6 priced 120 reads "Quick Pay Price 6
            // ($120)".
            return "Quick Pay Price " + size.ToString() + " ($" + totalPrice.ToString() + ")";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
