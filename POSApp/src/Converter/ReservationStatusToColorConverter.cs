/*
 * Chooses the application brush for a reservation from its status string and a date. Unknown
 * statuses and any exception give null.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System;

namespace POSApp.Converter
{
    public class ReservationStatusToColorConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // values[0] must be a string or null and values[1] a DateTime or null. A wrong
                // type or fewer than two values throws, and the catch below turns that into null.
                var status = values[0] != null ? (string)values[0] : "";
                var paidDate = values[1] == null ? default(DateTime) : (DateTime)values[1];

                if (status == Notations.TeeBookingStatus.CheckedIn)
                {
                    return System.Windows.Application.Current.Resources["CheckedInTeeBookingBrush"];
                }
                else if (status == Notations.TeeBookingStatus.Reserved)
                {
                    DateTime teeTimeDate = paidDate;
                    // A reserved booking becomes no-show once its date is more than an hour past.
                    // At 10:00 the cut-off is 09:00, so 08:30 is no-show and 09:30 is reserved. A
                    // null date becomes DateTime.MinValue and is always no-show.
                    if (DateTime.Now.AddHours(-1).CompareTo(teeTimeDate) > 0)
                    {
                        return System.Windows.Application.Current.Resources["NoShowTeeBookingBrush"];
                    }
                    return System.Windows.Application.Current.Resources["ReservedTeeBookingBrush"];
                }
                else if (status == Notations.TeeBookingStatus.Cancelled)
                {
                    return System.Windows.Application.Current.Resources["CancelledTeeBookingBrush"];
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
