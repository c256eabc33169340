/*
 * Golf-outing form of the add-event popup: same validation and parameters, saved through
 * AddGolfOutingEvent. Nothing here sets Eventobj, so a successful save raises AfterAdd as well as
 * AfterEdit.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.Repository;
using RestSharp;
using System;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Adds a golf outing.
    /// </summary>
    public class AddGolfOutingEventPopupViewModel : AddEventPopupViewModel
    {
        public AddGolfOutingEventPopupViewModel(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        protected override void AddEvent(object parameter, Action<IRestResponse> callback)
        {
            POSDataAccess.AddGolfOutingEvent(parameter, callback);
        }
    }
}
