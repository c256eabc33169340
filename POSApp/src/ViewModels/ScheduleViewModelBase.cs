using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    /// <summary>
    /// A schedule of bookings with one resource per bookable place (venue center, activity
    /// reservations): the day shown, its resources and bookings, and the reply check of its calls.
    /// </summary>
    public abstract class ScheduleViewModelBase<TAppointment> : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Raised once the bookings of a load are on the schedule.
        /// </summary>
        public event Action LoadComplete;

        private DateTime selectedDate = DateTime.Today;
        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set
            {
                selectedDate = value;
                RaisePropertyChanged("SelectedDate");
                if (IsViewLoad)
                {
                    LoadSelectedDate();
                }
            }
        }

        /// <summary>
        /// True once the resources are loaded; the day view reloads its bookings only then.
        /// </summary>
        public bool IsViewLoad { get; set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private ObservableCollection<TAppointment> appointments = new ObservableCollection<TAppointment>();
        public ObservableCollection<TAppointment> Appointments
        {
            get { return appointments; }
            set { appointments = value; RaisePropertyChanged("Appointments"); }
        }

        private ObservableCollection<ResourceType> resourceTypes = new ObservableCollection<ResourceType>();
        public ObservableCollection<ResourceType> ResourceTypes
        {
            get { return resourceTypes; }
            set { resourceTypes = value; RaisePropertyChanged("ResourceTypes"); }
        }

        /// <summary>
        /// Loads the bookings of the selected date.
        /// </summary>
        protected abstract void LoadSelectedDate();

        protected void RaiseLoadComplete()
        {
            LoadComplete?.Invoke();
        }

        /// <summary>
        /// True for an OK reply; otherwise the busy flag is cleared and an unauthorized reply ends
        /// the session, any other shows its error.
        /// </summary>
        protected bool IsOkResponse(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                IsBusy = false;
                LogoutonUnAuthorizedAccess();
                return false;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                IsBusy = false;
                HandleUnprocessableResponseErrorMessage(true, response);
                return false;
            }
            return true;
        }
    }
}
