/*
 * Read-only popup that shows the details of one inventory change by wrapping the given object in a
 * ChangeLogInventoryChangeDetailsViewModel used as DataContext; the close button closes it.
 */
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ChangeLogInventoryChangeDetailsPopUp.xaml
    /// </summary>
    public partial class ChangeLogInventoryChangeDetailsPopUp : Window
    {
        private object obj;

        /// <summary>
        /// This constructor attaches no view model, so the bindings have no data source.
        /// </summary>
        public ChangeLogInventoryChangeDetailsPopUp()
        {
            this.InitializeComponent();

        }
        public ChangeLogInventoryChangeDetailsPopUp(object obj)
        {
            this.InitializeComponent();
            this.obj = obj;
            // The object is kept in a field and also given to the view model that the XAML binds
            // to.
            this.DataContext = new ChangeLogInventoryChangeDetailsViewModel(obj);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
