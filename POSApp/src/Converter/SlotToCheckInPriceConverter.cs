/*
 * Builds the check-in price caption for a tee block slot. The slot's group booking slot is looked
 * up in the loaded day's bookings, and a group size taken from the converter parameter is matched
 * against that slot's pricing options.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace POSApp.Converter
{
    public class SlotToCheckInPriceConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TeeBlockSlot slot = value as TeeBlockSlot;
            string param = parameter.ToString();
            TeeGroupBookingSlot blockSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.FirstOrDefault(x => x.ID == slot.Id);
            double totalPrice = 0;
            long size = 0;
            // Splitting on runs of non-digits leaves only the digit runs, and the last one wins:
            // "Group4" gives 4, and "2of4" also gives 4.
            foreach (string val in Regex.Split(param, @"\D+"))
            {
                if (!string.IsNullOrEmpty(val))
                {
                    size = int.Parse(val);
                }
            }
            foreach (TeeGroupBookingPricingOption option in blockSlot.TeeGroupBookingPricingOptions)
            {
                // A later option with the same GroupId overwrites an earlier one, and a null Price
                // counts as 0.
                if (size == option.GroupId)
                {
                    totalPrice = option.Price.GetValueOrDefault();
                }
            }
            // A zero or negative price prints as "$0" rather than its own value.
            if (totalPrice > 0)
            {
                return "Check-in Price " + size.ToString() + " ($" + totalPrice.ToString() + ")";
            }
            return "Check-in Price " + size + " ($0)";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
