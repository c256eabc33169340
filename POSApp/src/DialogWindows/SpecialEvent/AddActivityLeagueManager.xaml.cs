/*
 * Dialog for adding or editing an activity league through AddActivityLeagueManagerViewModel, built
 * from the event and the event aggregator. It relays the view model's AfterAdd, so callers can
 * subscribe on the window without reaching into its DataContext.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Adds or edits an activity league.
    /// </summary>
    public partial class AddActivityLeagueManager : Window
    {
        /// <summary>
        /// Raised when a new league has been saved.
        /// </summary>
        public event EventHandler AfterAdd;

        public AddActivityLeagueManager(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddActivityLeagueManagerViewModel(eventobj, eventAggregator);
            // The lambda passes on the view model's sender, not this window; with no subscriber,
            // the ?. makes it do nothing.
            viewModel.AfterAdd += (sender, e) => AfterAdd?.Invoke(sender, e);
        }

        public AddActivityLeagueManagerViewModel viewModel
        {
            get { return DataContext as AddActivityLeagueManagerViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
