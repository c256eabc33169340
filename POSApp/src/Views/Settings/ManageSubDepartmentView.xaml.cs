/*
 * A window that builds its own sub-department view model and closes when its button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ManageSubDepartmentView.xaml
    /// </summary>
    public partial class ManageSubDepartmentView : Window
    {
        public ManageSubDepartmentView()
        {
            InitializeComponent();
            // Unlike the MEF-exported views, this window creates its view model directly in the
            // constructor.
            this.DataContext = new ManageSubDepartmentViewModel();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
