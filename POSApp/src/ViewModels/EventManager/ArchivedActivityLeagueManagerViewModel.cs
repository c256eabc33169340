/*
 * Lists archived activity leagues by passing the "ActivityLeague" category and the archived flag
 * to the base, which pages the list and offers restore in place of add, delete and copy.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Archived activity league list, loaded a page at a time; opens and restores leagues.
    /// </summary>
    [Export(typeof(ArchivedActivityLeagueManagerViewModel))]
    public class ArchivedActivityLeagueManagerViewModel : EventListManagerViewModelBase
    {
        [ImportingConstructor]
        public ArchivedActivityLeagueManagerViewModel()
            : base("ActivityLeague", true)
        {
        }

        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            AddActivityLeagueManager eventWindow = new AddActivityLeagueManager(banquetEvent, this.EventAggregator);
            // Edits saved in the window make the base reload the list from its first page.
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }
    }
}
