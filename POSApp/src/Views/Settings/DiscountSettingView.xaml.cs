/*
 * Discount settings panel bound to a DiscountSettingViewModel that arrives only through MEF import
 * into viewModel, which stores it as DataContext. The constructor creates none. A reset unchecks
 * the ADDDisc toggle, and pressing Enter in the search box runs the view model's search.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class DiscountSettingView : UserControl
    {
        public DiscountSettingView()
        {
            InitializeComponent();
        }

        [Import]
        public DiscountSettingViewModel viewModel
        {
            get { return this.DataContext as ViewModels.Settings.DiscountSettingViewModel; }
            set { this.DataContext = value; }
        }

        private void ResetButton(object sender, RoutedEventArgs e)
        {
            // Only a checked ADDDisc is changed, so a reset never turns it on.
            if (this.ADDDisc.IsChecked == true)
            {
                this.ADDDisc.IsChecked = false;
            }
        }
        private void txtSearchBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The typed text is copied into SearchText before SearchCommand runs, with the
                // view model as its parameter.
                var textBox = sender as TextBox;
                this.viewModel.SearchText = textBox.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
        private void DataGrid_CustomerScrollChanged(object sender, RoutedEventArgs e)
        {
          
        }

        private void DataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            int index = e.Row.GetIndex();
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
