/*
 * Lists archived banquets by passing the "Banquet" category and the archived flag to the base,
 * which pages the list and offers restore in place of add, delete and copy.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Archived banquet list, loaded a page at a time; opens and restores banquets.
    /// </summary>
    [Export(typeof(ArchivedBanquetManagerViewModel))]
    public class ArchivedBanquetManagerViewModel : EventListManagerViewModelBase
    {
        [ImportingConstructor]
        public ArchivedBanquetManagerViewModel()
            : base("Banquet", true)
        {
        }

        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            BanquetAddNewEventWindow eventWindow = new BanquetAddNewEventWindow(banquetEvent, this.EventAggregator);
            // Edits saved in the window reload the list from its first page.
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }
    }
}
