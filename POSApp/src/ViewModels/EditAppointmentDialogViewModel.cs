using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The tee booking dialog as the tee sheet opens it from a booking's menu: the add/edit tee
    /// booking popup's view model for the given tee sheet, on hole group 1.
    /// </summary>
    public class EditAppointmentDialogViewModel : AddEditTeeBookingPopupViewModel
    {
        public EditAppointmentDialogViewModel(IRegionManager regionManager, IServiceLocator serviceLocator, IEventAggregator eventAggregator, ReserveTeeViewModel reserveTeeViewModel)
            : base(null, "ReserveTeeView", regionManager, serviceLocator, eventAggregator, 1, DateTime.Now, DateTime.Now, null, null, reserveTeeViewModel)
        {
        }
    }
}
