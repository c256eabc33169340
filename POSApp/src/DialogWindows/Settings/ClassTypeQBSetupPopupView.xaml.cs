/*
 * Hosts the QuickBooks setup popup for one class type, wrapping it in a view model that serves as
 * DataContext; the close button dismisses the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ClassTypeQBSetupPopupView.xaml
    /// </summary>
    public partial class ClassTypeQBSetupPopupView : Window
    {
        public ClassTypeQBSetupPopupView(ClassType classType)
        {
            // DataContext is set before InitializeComponent, so bindings see the view model as
            // soon as the XAML loads.
            this.DataContext = new ClassTypeQBSetupPopupViewModel(classType);
            InitializeComponent();
        }
        /// <summary>
        /// Evaluates to null if DataContext has been replaced with something other than this view
        /// model type.
        /// </summary>
        public ClassTypeQBSetupPopupViewModel viewModel => this.DataContext as ClassTypeQBSetupPopupViewModel;

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
