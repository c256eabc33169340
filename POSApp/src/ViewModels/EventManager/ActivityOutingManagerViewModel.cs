/*
 * Supplies the windows that the event list base class opens for activity outings: a new-outing
 * popup when no event is given, otherwise the edit window for that event. Both wire their save
 * event to the base's ViewModel_AfterEdit handler.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Activity outing list, loaded a page at a time; opens, adds, copies and deletes outings.
    /// </summary>
    [Export(typeof(ActivityOutingManagerViewModel))]
    public class ActivityOutingManagerViewModel : EventListManagerViewModelBase
    {
        [ImportingConstructor]
        public ActivityOutingManagerViewModel()
            : base("ActivityOuting", false)
        {
        }

        /// <summary>
        /// The add popup raises AfterAdd and the edit window raises AfterEdit; both go to the same
        /// handler.
        /// </summary>
        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            if (banquetEvent == null)
            {
                AddActivityOutingEventPopup addEventPopup = new AddActivityOutingEventPopup();
                addEventPopup.viewModel = new AddActivityOutingEventPopupViewModel(this.EventAggregator);
                addEventPopup.viewModel.AfterAdd += this.ViewModel_AfterEdit;
                return addEventPopup;
            }
            ActivityOutingAddNewEventWindow eventWindow = new ActivityOutingAddNewEventWindow(banquetEvent, this.EventAggregator);
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }
    }
}
