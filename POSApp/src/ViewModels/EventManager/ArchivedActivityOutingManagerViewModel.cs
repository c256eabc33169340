/*
 * Lists archived activity outings by passing the "ActivityOuting" category and the archived flag
 * to the base, which pages the list and offers restore in place of add, delete and copy.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Archived activity outing list, loaded a page at a time; opens and restores outings.
    /// </summary>
    [Export(typeof(ArchivedActivityOutingManagerViewModel))]
    public class ArchivedActivityOutingManagerViewModel : EventListManagerViewModelBase
    {
        [ImportingConstructor]
        public ArchivedActivityOutingManagerViewModel()
            : base("ActivityOuting", true)
        {
        }

        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            ActivityOutingAddNewEventWindow eventWindow = new ActivityOutingAddNewEventWindow(banquetEvent, this.EventAggregator);
            // Edits saved in the outing window make the base reload the list from its first page.
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }
    }
}
