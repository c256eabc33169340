using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Adds or edits a golf league from the starter screen through StarterAddGolfLeaguePopupViewModel.
    /// </summary>
    public partial class StarterAddGolfLeague : Window
    {
        /// <summary>
        /// Raised when the view model has added a new league.
        /// </summary>
        public event EventHandler AfterAdd;

        public StarterAddGolfLeague(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new StarterAddGolfLeaguePopupViewModel(eventobj, this, eventAggregator);
            viewModel.AfterAdd += (sender, e) => AfterAdd?.Invoke(sender, e);
        }

        public StarterAddGolfLeaguePopupViewModel viewModel
        {
            get { return DataContext as StarterAddGolfLeaguePopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
