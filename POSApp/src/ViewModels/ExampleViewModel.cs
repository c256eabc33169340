/*
 * Loads a list of appointments from a XAML resource on first read of Appointments and moves them
 * all into the current week. Set AppointmentsSource before anything reads Appointments, because
 * the loaded collection is cached and never rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public class ExampleViewModel<T> : ViewModelBase where T : IAppointment
    {
        private Uri appointmentsSource;
        private ObservableCollection<T> appointments;

        public Uri AppointmentsSource
        {
            get
            {
                return this.appointmentsSource;
            }
            set
            {
                this.appointmentsSource = value;
            }
        }

        public ObservableCollection<T> Appointments
        {
            get
            {
                if (this.appointments == null)
                {
                    this.appointments = new ObservableCollection<T>(LoadAppointmentsSource(this.AppointmentsSource));
                }
                return this.appointments;
            }
        }

        /// <summary>
        /// With a null source this returns an empty sequence. Otherwise every Start and End is
        /// moved by the same offset, so durations and times of day are kept.
        /// </summary>
        protected static IEnumerable<T> LoadAppointmentsSource(Uri appointmentsSource)
        {
            if (appointmentsSource != null)
            {
                IEnumerable<T> loadResult = Application.LoadComponent(appointmentsSource) as IEnumerable<T>;
                DateTime min = loadResult.Min(GetStart);
                var firstDayOfTheWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                // Sunday counts as 7, so with Monday as first day a Sunday steps back 7 - 1 = 6
                // days; Wednesday (3) steps back 3 - 1 = 2 days, landing on Monday.
                var today = (int)(DateTime.Today.DayOfWeek == DayOfWeek.Sunday ? DayOfWeek.Saturday + 1 : DateTime.Today.DayOfWeek);
                // The offset is that week start minus the earliest start date; the loop adds it to
                // each appointment.
                var offset = (DateTime.Today.Subtract(TimeSpan.FromDays(today - (int)firstDayOfTheWeek))) - min;
                foreach (IAppointment appointment in loadResult)
                {
                    appointment.Start += offset;
                    appointment.End += offset;
                }
                return loadResult;
            }
            return Enumerable.Empty<T>();
        }

        private static DateTime GetStart(T a)
        {
            return a.Start.Date;
        }
    }
}
