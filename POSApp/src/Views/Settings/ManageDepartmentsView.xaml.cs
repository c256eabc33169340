/*
 * A window, not exported through MEF, that creates its own ManageDepartmentViewModel as
 * DataContext and closes when its button is clicked.
 */
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ManageDepartmentsView.xaml
    /// </summary>
    public partial class ManageDepartmentsView : Window
    {
        public ManageDepartmentsView()
        {
            InitializeComponent();
            DataContext = new ManageDepartmentViewModel();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
