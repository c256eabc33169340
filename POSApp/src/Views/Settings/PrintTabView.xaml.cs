/*
 * Printer settings view that creates its own PrintTabViewModel. A reset button reruns the view
 * model's load step. Each clicked button opens one shared context menu beside it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PrinterTabView.xaml
    /// </summary>
    [Export]
	public partial class PrinterTabView : UserControl
    {
        public PrinterTabView()
        {
            // DataContext is set before InitializeComponent, so XAML bindings resolve against this
            // view model as soon as they are created.
            this.DataContext = new PrintTabViewModel();
            InitializeComponent();
        }

        private void DataGrid_CustomerScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        /// <summary>
        /// Reset reloads the existing view model instead of creating a new one.
        /// </summary>
        private void ResetButton(object sender, RoutedEventArgs e)
        {
            ((PrintTabViewModel)this.DataContext).OnViewLoaded();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Button thebutton = sender as Button;
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = thebutton;
            cm.IsOpen = true;
        }
    }
}
