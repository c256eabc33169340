/*
 * Code-behind for a window that edits a RACKRate. The constructor wraps the given rate in an
 * AddRackPopupViewModel and makes it the DataContext, and the button closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddRackPopupView.xaml
    /// </summary>
    public partial class AddRackPopupView : Window
    {
        public AddRackPopupViewModel addRackPopupViewModel;
        public AddRackPopupView(RACKRate rackRate)
        {
            InitializeComponent();
            addRackPopupViewModel = new AddRackPopupViewModel(rackRate);
            this.DataContext = addRackPopupViewModel;
        }

        /// <summary>
        /// Reads and writes DataContext, so it matches the addRackPopupViewModel field only until
        /// something assigns a new value.
        /// </summary>
        public AddRackPopupViewModel viewModel
        {
            get { return DataContext as AddRackPopupViewModel; }
            set { DataContext = value; }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
