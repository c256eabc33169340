/*
 * Hosts the club sale strategy popup for a class type. The constructor sets DataContext to a new
 * view model before InitializeComponent, so the XAML bindings find it as they are built. The view
 * model can only be read back through the viewModel property. Hyperlinks in the window open their
 * address in a separate process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Settings;
using System.Diagnostics;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ClassTypeClubSaleStrategyPopupView.xaml
    /// </summary>
    [Export]
    public partial class ClassTypeClubSaleStrategyPopupView : Window
    {
        public ClassTypeClubSaleStrategyPopupView(ClassType classType)
        {

            this.DataContext = new ClassTypeClubSaleStrategyPopupViewModel(classType);

            InitializeComponent();
        }


        #region Properties

        public ClassTypeClubSaleStrategyPopupViewModel viewModel
        {

            // There is no setter, so the view model can only be replaced by writing DataContext
            // directly.
            get { return DataContext as ClassTypeClubSaleStrategyPopupViewModel; }
        }

        #endregion


        #region Events
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Process.Start is given the link's absolute URI, and the operating system opens it
            // with its registered handler.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops it from routing any further.
            e.Handled = true;
        }
        #endregion
    }
}
