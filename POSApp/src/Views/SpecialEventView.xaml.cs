/*
 * Code-behind for the special event screen; on load it checks the first radio button and asks the
 * imported view model to show the banquet manager view.
 */
using System.ComponentModel.Composition;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.Extensions;
using POSApp.Helpers;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for SpecialEventView
    /// </summary>
    [Export]
    public partial class SpecialEventView
    {
        public SpecialEventView()
        {
            InitializeComponent();
        }
        private void SpecialEventView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // viewModel stays null until the imported value is assigned, since the constructor
            // never sets it; the IsChecked test keeps repeated Loaded events from rerunning the
            // command.
            if (viewModel != null && rdBtn1.IsChecked != true)
            {
                rdBtn1.IsChecked = true;
                viewModel.ViewLoadedCommand.Execute("Views.EventManager.BanquetManagerView");
            }
        }

        [Import]
        public SpecialEventViewModel viewModel
        {
            get { return DataContext as SpecialEventViewModel; }
            set
            {
                DataContext = value;
            }
        }
    }
}
