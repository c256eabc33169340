using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Golf outing list, loaded a page at a time; opens, adds, copies and deletes outings.
    /// </summary>
    [Export(typeof(GolfOutingManagerViewModel))]
    public class GolfOutingManagerViewModel : EventListManagerViewModelBase
    {
        [ImportingConstructor]
        public GolfOutingManagerViewModel()
            : base("GolfOuting", false)
        {
        }

        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            if (banquetEvent == null)
            {
                AddGolfOutingEventPopup addEventPopup = new AddGolfOutingEventPopup();
                addEventPopup.viewModel = new AddGolfOutingEventPopupViewModel(this.EventAggregator);
                addEventPopup.viewModel.AfterAdd += this.ViewModel_AfterEdit;
                return addEventPopup;
            }
            GolfOutingAddNewEventWindow eventWindow = new GolfOutingAddNewEventWindow(banquetEvent, this.EventAggregator);
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }

        protected override void DeleteEvent(long eventId, Action<IRestResponse> callback)
        {
            POSDataAccess.DeleteGolfOutingEvent(eventId, callback);
        }
    }
}
