/*
 * Picks the tee-sheet brush for an appointment from three bound values: a status string, a date
 * and the customAppt. Checked-in, cancelled and raincheck statuses map straight to their
 * resources. A reserved booking becomes no-show when its tee time is more than an hour past or the
 * appointment is flagged NoShow. For a tee-turn appointment, the tee time comes from another slot
 * of the same booking. Unknown statuses give null.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System;
using System.Linq;

namespace POSApp.Converter
{
    public class StatusToColorConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string status = values[0] != null ? (string)values[0] : "";
            DateTime paidDate = values[1] == null ? default(DateTime) : (DateTime)values[1];
            // values[2] must be a customAppt, and there is no catch here, so a wrong type or too
            // few values throws out of Convert.
            customAppt appt = (customAppt)values[2];

            if (status == Notations.TeeBookingStatus.CheckedIn)
            {
                return System.Windows.Application.Current.Resources["CheckedInTeeBookingBrush"];
            }
            else if (status == Notations.TeeBookingStatus.Reserved)
            {
                DateTime teeTimeDate = paidDate;
                DateTime noShowThreshold = DateTime.Now.AddHours(-1);
                // At 10:00 the threshold is 09:00, so a tee time of 08:30 is no-show and 09:30 is
                // not.
                bool isNoShow = noShowThreshold.CompareTo(teeTimeDate) > 0;
                if (appt.IsTeeTurn)
                {
                    // The first slot whose booking id matches and whose ID differs is taken; slots
                    // with no bookings are skipped, and with none found the paid date is kept.
                    var parentTerminalAppt = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == appt.TeeBookingId).Where(s => s.ID != appt.ID).FirstOrDefault();

                    if (parentTerminalAppt != null)
                    {
                        // The matched slot's StartTime text gives the time of day and its
                        // booking's TeeDate gives the day, so a StartTime of "14:30" sets the tee
                        // time to 14:30 on that date.
                        teeTimeDate = parentTerminalAppt.TeeBooking.FirstOrDefault().TeeDate.Date + DateTime.Parse(parentTerminalAppt.StartTime).TimeOfDay;
                        isNoShow = noShowThreshold.CompareTo(teeTimeDate) > 0;
                    }
                }

                if (isNoShow || appt.NoShow)
                {
                    return System.Windows.Application.Current.Resources["NoShowTeeBookingBrush"];
                }
                return System.Windows.Application.Current.Resources["ReservedTeeBookingBrush"];
            }
            else if (status == Notations.TeeBookingStatus.Cancelled)
            {
                return System.Windows.Application.Current.Resources["CancelledTeeBookingBrush"];
            }
            else if (status == Notations.TeeBookingStatus.Raincheck)
            {
                return System.Windows.Application.Current.Resources["RaincheckTeeBookingBrush"];
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
