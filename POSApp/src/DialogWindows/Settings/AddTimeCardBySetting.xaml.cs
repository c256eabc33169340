/*
 * Hosts the time card settings dialog as a MEF export, building its view model with a reference to
 * this window so the view model can act on it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddTimeCardBySetting.xaml
    /// </summary>
    [Export]
    public partial class AddTimeCardBySetting : Window
    {
        [ImportingConstructor]
        public AddTimeCardBySetting()
        {
            InitializeComponent();
            DataContext = new AddTimeCardBySettingViewModel(this);
        }

        /// <summary>
        /// Reads and writes DataContext directly, so an instance MEF imports after construction
        /// replaces the one the constructor created.
        /// </summary>
        [Import]
        public AddTimeCardBySettingViewModel viewModel
        {
            get { return DataContext as AddTimeCardBySettingViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
