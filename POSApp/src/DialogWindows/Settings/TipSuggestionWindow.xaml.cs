/*
 * Tip suggestion manager for a location whose id may be null. The view model is built before
 * InitializeComponent runs, and its ViewLoadedCommand runs when the window's Loaded event fires.
 */
using System.Windows;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Manages the tip suggestions of one terminal location.
    /// </summary>
    public partial class TipSuggestionWindow : Window
    {
        /// <summary>
        /// Read-only: the constructor sets DataContext and nothing here changes it.
        /// </summary>
        public TipSuggestionViewModel viewModel
        {
            get { return DataContext as TipSuggestionViewModel; }
        }

        public TipSuggestionWindow(long? locationId)
        {
            DataContext = new TipSuggestionViewModel(locationId);
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.ViewLoadedCommand.Execute(null);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
