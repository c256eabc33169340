using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System;
using System.Windows;
using System.Windows.Controls;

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

        /// <summary>
        /// Asks for the next page of messages when the list is scrolled to the bottom, or does not
        /// fill the view, while pages remain.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double maxVerticalOffset = svCommunication.ExtentHeight - svCommunication.ViewportHeight;
            if ((maxVerticalOffset < 0 || svCommunication.VerticalOffset == maxVerticalOffset) && viewModel.CurrentPage < viewModel.TotalPages)
            {
                viewModel.GetNextPage();
            }
        }

        /// <summary>
        /// Asks for the next page of check-ins when the grid is scrolled to the bottom, while
        /// pages remain. The view model sends CurrentPage1 as it is, so it is advanced here.
        /// </summary>
        private void Checkins_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0 && e.VerticalOffset >= e.ExtentHeight - e.ViewportHeight && !viewModel.IsAllDataLoaded && viewModel.CurrentPage1 < viewModel.TotalPages1)
            {
                viewModel.CurrentPage1++;
                viewModel.LoadNextGolfLeagueCheckins();
            }
        }
    }
}
