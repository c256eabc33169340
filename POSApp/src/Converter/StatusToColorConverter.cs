/*
 * Chooses brushes and opacity text for tee sheet and lottery bookings. Two multi-value converters
 * pick a brush from the application resources by booking status. The starter one also marks a
 * reserved booking as a no-show once its time is more than an hour past; for a tee turn it takes
 * that time from the booking's other slot in the day's data held by ApplicationData.Instance. Two
 * single-value converters return "0.4" for bookings with a visible starter check-in icon and "0"
 * otherwise.
 */
using POSApp.Notations;
using POSApp.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class LotteryStatusToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the status string picks the brush, but the date and appointment values are
            // still cast. So the second value must be a DateTime or null, and the third must be
            // castable to lotteryAppt. Unknown statuses return null.
            var status = values[0] != null ? (string)values[0] : "";
            var date = values[1] != null ? (DateTime)values[1] : default(DateTime);
            var appt = (POSApp.ViewModels.Settings.lotteryAppt)values[2];

            if (status == LotteryRequestStatus.Requested)
            {
                return Application.Current.Resources["RequestedLotteryColorBrush"];
            }
            if (status == LotteryRequestStatus.Awarded)
            {
                return Application.Current.Resources["AwardedLotteryColorBrush"];
            }
            return null;
        }

        /// <summary>
        /// Returning null means the binding pushes nothing back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    internal class TeeSheetCheckedInBookingBgConverter : IValueConverter
    {
        public object Convert(object values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The result is the text "0" or "0.4", not a number. A visible single or double
            // check-in icon selects "0.4". The bound value must be a customAppt, or the cast
            // throws.
            string isStarterCheckedIn = "0";
            customAppt starterCustomAppt = (customAppt)values;
            if (starterCustomAppt.StarterCheckedInIconVisibility == Visibility.Visible || starterCustomAppt.StarterDoubleCheckedInIconVisibility == Visibility.Visible)
            {
                isStarterCheckedIn = "0.4";
            }
            return isStarterCheckedIn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hands the value back unchanged.
            return value;
        }
    }

    internal class StarterCheckedInBookingBgConverter : IValueConverter
    {
        public object Convert(object values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Works the same as the tee-sheet version, but the bound value must be a
            // starterCustomAppt.
            string isStarterCheckedIn = "0";
            starterCustomAppt starterCustomAppt = (starterCustomAppt)values;
            if (starterCustomAppt.StarterCheckedInIconVisibility == Visibility.Visible || starterCustomAppt.StarterDoubleCheckedInIconVisibility == Visibility.Visible)
            {
                isStarterCheckedIn = "0.4";
            }
            return isStarterCheckedIn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    internal class StarterStatusToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var status = values[0] != null ? (string)values[0] : "";
            var date = values[1] == null ? default(DateTime) : (DateTime)values[1];
            var appt = (starterCustomAppt)values[2];

            if (status == TeeBookingStatus.CheckedIn)
            {
                return Application.Current.Resources["CheckedInTeeBookingBrush"];
            }
            if (status == TeeBookingStatus.Reserved)
            {
                // A reserved booking is a no-show when the current time minus one hour is later
                // than its date. At 10:30 the cut-off is 9:30, so a 9:00 booking is a no-show and
                // a 9:45 booking stays reserved.
                var tempDate = date;
                var currentDate = DateTime.Now;
                // The cut-off is taken from the real clock before currentDate is reused below for
                // the other slot's tee date, so the tee-turn check still compares against now.
                var fromNow = currentDate.AddHours(-1);
                var isNoShow = fromNow.CompareTo(tempDate) > 0;

                // For a tee turn the time comes from the other slot of the same booking, built
                // from its tee date plus StartTime; slots with no bookings are skipped, and with
                // no such slot the booking's own date is kept. StartTime must parse, or it throws.
                if (appt.IsTeeTurn)
                {
                    var prevAppt = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == appt.TeeBookingId)
                        .FirstOrDefault(s => s.ID != appt.ID);

                    if (prevAppt != null)
                    {
                        currentDate = prevAppt.TeeBooking.FirstOrDefault().TeeDate.Date;
                        // Only the time of day of the other slot's StartTime is used, added to the
                        // start of its tee date.
                        tempDate = currentDate + DateTime.Parse(prevAppt.StartTime).TimeOfDay;

                        isNoShow = fromNow.CompareTo(tempDate) > 0;
                    }
                }

                if (isNoShow)
                {

                    return Application.Current.Resources["NoShowTeeBookingBrush"];
                }
                return Application.Current.Resources["ReservedTeeBookingBrush"];
            }
            if (status == TeeBookingStatus.Cancelled)
            {
                return Application.Current.Resources["CancelledTeeBookingBrush"];
            }
            if (status == TeeBookingStatus.Raincheck)
            {
                return Application.Current.Resources["RaincheckTeeBookingBrush"];
            }
            // Statuses other than checked in, reserved, cancelled and raincheck get no brush.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
