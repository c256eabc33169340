/*
 * Specialises the reservation booking add/edit view model for the window named
 * ReservationTeeBookingWindow; MEF gives each import its own instance.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The reservation booking dialog as the reservation tee booking window opens it.
    /// </summary>
    [Export(typeof(ReservationTeeBookingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReservationTeeBookingViewModel : ReservationBookingAddEditViewModel
    {
        /// <summary>
        /// Passes the window name and the injected services, including the schedule's
        /// ReservationsViewModel, unchanged to the base constructor.
        /// </summary>
        public ReservationTeeBookingViewModel(IRegionManager regionManager, IServiceLocator serviceLocator, IEventAggregator eventAggregator, ReservationsViewModel reservationsViewModel)
            : base("ReservationTeeBookingWindow", regionManager, serviceLocator, eventAggregator, reservationsViewModel)
        {
        }
    }
}
