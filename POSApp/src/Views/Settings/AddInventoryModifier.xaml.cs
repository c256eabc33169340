/*
 * Code-behind for an exported modifier user control whose view model MEF injects through the
 * imported viewModel property, which wraps DataContext. Its handlers filter numeric text input.
 * They also open four context menus, each looked up from resources and placed on the clicked
 * button.
 */
using MahApps.Metro.SimpleChildWindow;
using POSApp.ViewModels;
using POSApp.Views.Settings;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddInventoryModifier.xaml
    /// </summary>
    [Export]
    public partial class AddInventoryModifier : UserControl
    {
        public AddInventoryModifier()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF sets this after construction; the setter replaces DataContext, so bindings switch to
        /// the injected view model.
        /// </summary>
        [Import]
        public AddInventoryModifierViewModel viewModel
        {
            get
            {
                return DataContext as AddInventoryModifierViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Tests the text as it would read after the keystroke, and digits with at most one dot
            // pass. For example, "12" plus "." gives "12." and is accepted, while "1.2" plus "."
            // gives "1.2." and is blocked by setting Handled.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements before the menu
            // opens.
            e.Handled = true;

            var button = sender as Button;
            var contextMenu = FindResource("cmButton") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
        protected void Button1_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var button = sender as Button;
            var contextMenu = FindResource("cmButton1") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        protected void Import_Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            var button = sender as Button;
            var contextMenu = FindResource("BulkImportModifierContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
        private void btnBulkExport_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var contextMenu = FindResource("BulkExportContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
    }
}
