using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        /// <summary>
        /// Rebuilds the heat map the way the starter screen does (one row per tee-time slot from
        /// StartTime up to EndTime, front, middle and back cells, from this sheet's bookings); the
        /// starter's rows carry the same property names, so they are copied over as they are.
        /// UpdateDataEvent is raised at the end, so the view always refreshes.
        /// </summary>
        public void addFrontMiddleBackData()
        {
            Func<ObservableCollection<customAppt>, ObservableCollection<starterCustomAppt>> asStarter = list => list == null ? null :
                new ObservableCollection<starterCustomAppt>(list.Select(appointment => { var copy = new starterCustomAppt(); copy.CopyFrom(appointment); return copy; }));
            var starter = new StarterViewModel { StartTime = StartTime, EndTime = EndTime, TeeTimeInterval = TeeTimeInterval, Appointments = asStarter(Appointments), AppointmentsMiddle = asStarter(AppointmentsMiddle), AppointmentsBack = asStarter(AppointmentsBack) };
            starter.addFrontMiddleBackData();
            HeatMapTeebookingSlots = JsonConvert.DeserializeObject<ObservableCollection<HeatMapTeeBookingData>>(JsonConvert.SerializeObject(starter.HeatMapTeebookingSlots));
            UpdateDataEvent?.Invoke(this, new Views.LoadEventArgs());
        }
    }
}
