/*
 * Hosts the modifier management window, whose data context is a ManageModifierViewModel built from
 * the event aggregator. Pressing Return in the search box passes its text to the view model and
 * runs the search command.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ManageModifierPopup.xaml
    /// </summary>
    public partial class ManageModifierPopup : Window
    {
        public ManageModifierPopup(IEventAggregator eventAggregator)
        {
            InitializeComponent();

            DataContext = new ManageModifierViewModel(eventAggregator);

        }

        public ManageModifierViewModel viewModel
        {
            // Returns null if the data context has been replaced by something other than a
            // ManageModifierViewModel.
            get { return DataContext as ManageModifierViewModel; }
            set { DataContext = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textbox = sender as TextBox;
                // The term is set before the command runs, so the search sees the current text.
                viewModel.SearchTerm = textbox.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
