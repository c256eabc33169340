/*
 * Lists non-archived banquets with add, delete and copy enabled, since the flag passed to the base
 * is false, and picks the window used for adding or editing a banquet.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Banquet list, loaded a page at a time; opens, adds, copies and deletes banquets.
    /// </summary>
    [Export(typeof(BanquetManagerViewModel))]
    public class BanquetManagerViewModel : EventListManagerViewModelBase
    {
        [ImportingConstructor]
        public BanquetManagerViewModel()
            : base("Banquet", false)
        {
        }

        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            // A null event, which the base's add command passes, starts a new banquet in
            // AddEventPopup instead of the edit window.
            if (banquetEvent == null)
            {
                AddEventPopup addEventPopup = new AddEventPopup();
                addEventPopup.viewModel = new AddEventPopupViewModel(this.EventAggregator);
                // The popup reports through AfterAdd, which leads to the same first-page reload as
                // an edit.
                addEventPopup.viewModel.AfterAdd += this.ViewModel_AfterEdit;
                return addEventPopup;
            }
            BanquetAddNewEventWindow eventWindow = new BanquetAddNewEventWindow(banquetEvent, this.EventAggregator);
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }
    }
}
