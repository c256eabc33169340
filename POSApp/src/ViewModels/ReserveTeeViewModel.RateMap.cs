/*
 * Builds the rate map rows for the reserve-tee screen. It first keeps only the active rack rates
 * that have a value and are valid on the selected weekday. It then walks the day in steps of the
 * tee-time interval, giving each slot its 9- and 18-hole rate range and the player places left
 * after that slot's bookings. The finished list replaces RateMapTeebookingSlots, and
 * UpdateRateDataEvent is raised after every rebuild, including one that failed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels.Settings;
using POSApp.Views;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        /// <summary>
        /// Rebuilds the rate map, one row per tee-time slot from StartTime to EndTime: the lowest
        /// and highest active rack rate for 9 and for 18 holes that covers the slot on the selected
        /// weekday, and the player places still open in the slot ("0" shows gray).
        /// </summary>
        public void addRateMapData()
        {
            var slots = new ObservableCollection<HeatMapTeeBookingData>();
            try
            {
                // A null TeeTimeInterval or a null Interval throws here, and the catch below
                // leaves an empty map.
                var interval = TimeSpan.FromMinutes((int)TeeTimeInterval.Interval);
                var day = SelectedDate.DayOfWeek;
                // Rates without a value are dropped here, so the later Rate.Value reads cannot
                // fail. A null list gives no rates.
                var dayRates = (RackRateMapList ?? new ObservableCollection<RACKRate>())
                    .Where(r => r.IsActive && r.Rate.HasValue && IsRateOnDay(r, day)).ToList();
                for (var slot = StartTime; slot < EndTime; slot = slot.Add(interval))
                {
                    var next = slot.Add(interval);
                    // A rate covers a slot when the slot start falls in [StartTime, EndTime). For
                    // example, a 07:00–12:00 rate covers the 11:50 slot but not the 12:00 one.
                    var rates = dayRates.Where(r => r.StartTime <= slot && slot < r.EndTime).ToList();
                    var nine = rates.Where(r => r.Holes == 9).Select(r => r.Rate.Value).ToList();
                    var eighteen = rates.Where(r => r.Holes == 18).Select(r => r.Rate.Value).ToList();
                    // Counts players, not bookings. With a 10-minute interval, bookings at 08:00
                    // with 3 members and at 08:05 with 2 give booked 5 for the 08:00 slot. With
                    // MaxGolfersPerSlot 4, the open count is max(4 − 5, 0) = 0.
                    var booked = (Appointments ?? new ObservableCollection<customAppt>())
                        .Where(a => a.Start.TimeOfDay >= slot && a.Start.TimeOfDay < next)
                        .Sum(a => a.MemBerList?.Count ?? 0);
                    // A hole count with no covering rate shows empty strings. Open places are
                    // clamped at zero, so an overbooked slot never shows a negative number.
                    slots.Add(new HeatMapTeeBookingData
                    {
                        FrontSlotDetails = new FrontSlotDetails
                        {
                            TimeFront = DateTime.Today.Add(slot).ToString("hh:mm tt"),
                            col1Front = nine.Any() ? nine.Min().ToString("0.00") : "",
                            col2Front = nine.Any() ? nine.Max().ToString("0.00") : "",
                            col3Front = eighteen.Any() ? eighteen.Min().ToString("0.00") : "",
                            col4Front = eighteen.Any() ? eighteen.Max().ToString("0.00") : "",
                            col5Front = Math.Max(MaxGolfersPerSlot - booked, 0).ToString()
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex);
                // Rows built before the failure are discarded, but the assignment and the event
                // below still run.
                slots = new ObservableCollection<HeatMapTeeBookingData>();
            }
            RateMapTeebookingSlots = slots;
            UpdateRateDataEvent?.Invoke(this, new LoadEventArgs());
        }

        /// <summary>
        /// Sunday is the default branch, since it is the only DayOfWeek value not listed.
        /// </summary>
        private static bool IsRateOnDay(RACKRate rate, DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return rate.Monday;
                case DayOfWeek.Tuesday: return rate.Tuesday;
                case DayOfWeek.Wednesday: return rate.Wednesday;
                case DayOfWeek.Thursday: return rate.Thursday;
                case DayOfWeek.Friday: return rate.Friday;
                case DayOfWeek.Saturday: return rate.Saturday;
                default: return rate.Sunday;
            }
        }
    }
}
