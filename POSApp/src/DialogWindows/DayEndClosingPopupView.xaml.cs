/*
 * Hosts the day-end closing screen and creates its view model in the constructor. The viewModel
 * property reads and writes DataContext, so assigning it, whether from code or through the import,
 * replaces that instance and rebinds the window.
 */
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using POSApp.Services;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for DayEndClosingPopupView.xaml
    /// </summary>
    public partial class DayEndClosingPopupView : Window
    {

        [Import]
        public DayEndClosingViewModel viewModel
        {
            get { return this.DataContext as DayEndClosingViewModel; }
            set { this.DataContext = value; }
        }
        [ImportingConstructor]
        public DayEndClosingPopupView()
        {
            InitializeComponent();
            
            this.DataContext = new DayEndClosingViewModel();
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
