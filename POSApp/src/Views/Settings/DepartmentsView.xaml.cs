/*
 * Code-behind for the departments settings view: MEF supplies the view model through the imported
 * property, which stores it as the DataContext for bindings. A button click opens the shared
 * "cmButton" context menu anchored to that button.
 */
using Telerik.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.ViewModels.Settings;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class DepartmentsView
    {
        [Import]
        public DepartmentsViewModel viewModel
        {
            get { return DataContext as DepartmentsViewModel; }
            set { DataContext = value; }
        }
        public DepartmentsView()
        {
            InitializeComponent();
        }
        #region Context Menu event
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from routing on to parent elements once the menu
            // is shown.
            e.Handled = true;
            var button = sender as Button;
            var cm = FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = button;
            cm.IsOpen = true;
        }
        #endregion
    }
}
