using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using System;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs the league check-in popup of one event: the event, the tee booking date and the
    /// schedule the check-ins are for, and whether a checkbox change came from select-all or from
    /// the event.
    /// </summary>
    [Export(typeof(ActivityLeagueCheckinPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActivityLeagueCheckinPopupViewModel : ViewModelBase
    {
        public BanquetEvent Event { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        public string TeeBookingDate { get; set; }

        public long? EventScheduleId { get; set; }

        public bool IsFromSelectAll { get; set; }

        public bool IsFromEvent { get; set; }

        /// <summary>
        /// The check-in is paid with a rain check to print; cleared once the rain-check vouchers are
        /// printed so a later payment does not print them again.
        /// </summary>
        public bool IsPrintRainCheck { get; set; }

        /// <summary>
        /// Raised once the check-ins are saved; the tee sheet reloads and closes the popup.
        /// </summary>
        public event EventHandler AfterEdit;

        public ActivityLeagueCheckinPopupViewModel()
        {
        }

        public ActivityLeagueCheckinPopupViewModel(BanquetEvent eventobj)
        {
            Event = eventobj;
        }
    }
}
