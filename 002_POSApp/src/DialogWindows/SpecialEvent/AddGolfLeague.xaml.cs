using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Adds or edits a golf league through AddGolfLeaguePopupViewModel.
    /// </summary>
    public partial class AddGolfLeague : Window
    {
        /// <summary>
        /// Raised when the view model has added a new league.
        /// </summary>
        public event EventHandler AfterAdd;

        public AddGolfLeague(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddGolfLeaguePopupViewModel(eventobj, this, eventAggregator);
            viewModel.AfterAdd += (sender, e) => AfterAdd?.Invoke(sender, e);
        }

        public AddGolfLeaguePopupViewModel viewModel
        {
            get { return DataContext as AddGolfLeaguePopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
