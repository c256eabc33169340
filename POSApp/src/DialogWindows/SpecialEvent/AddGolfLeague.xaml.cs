using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System;
using System.Windows;
using System.Windows.Controls;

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

        /// <summary>
        /// True when a downward scroll has reached the end of the list.
        /// </summary>
        private static bool IsScrolledToEnd(ScrollChangedEventArgs e)
        {
            return e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight;
        }

        private void Roster_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsScrolledToEnd(e) && viewModel.CurrentPage2 < viewModel.TotalPages2)
            {
                viewModel.CurrentPage2++;
                viewModel.GetEventGolfers();
            }
        }

        private void Checkins_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // LoadNextGolfLeagueCheckins asks for CurrentPage1 as it stands, so the page is advanced here.
            if (IsScrolledToEnd(e) && !viewModel.IsAllDataLoaded && viewModel.CurrentPage1 < viewModel.TotalPages1)
            {
                viewModel.CurrentPage1++;
                viewModel.LoadNextGolfLeagueCheckins();
            }
        }

        private void Communication_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsScrolledToEnd(e) && !viewModel.IsBusy && viewModel.CurrentPage < viewModel.TotalPages)
            {
                viewModel.GetNextPage();
            }
        }
    }
}
