/*
 * Code-behind for a class-management settings view that creates its own ManageClassViewModel as
 * DataContext before the XAML loads. It handles two interactions: closing a split button's
 * drop-down once an item is picked from its list, and opening a shared context menu under a
 * clicked button. The split button is captured when its drop-down opens, so the list handler
 * depends on that event firing first.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ManageClassCenterView : UserControl
    {
        public ManageClassCenterView()
        {
           this.DataContext = new ManageClassViewModel();
           InitializeComponent();
        }
        public ManageClassViewModel viewModel
        {
            get
            {
                return this.DataContext as ManageClassViewModel;
            }
        }
        private Telerik.Windows.Controls.RadSplitButton spltBtn;
        
        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as Telerik.Windows.Controls.RadSplitButton;
        }        

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Expects spltBtn to have been captured by the DropDownOpened handler beforehand.
            spltBtn.IsOpen = false;
            ListBox lstBox = sender as ListBox;
            if (lstBox.SelectedIndex == -1) return;
            // Clearing the selection lets the same item be picked again. The reset raises this
            // event once more with index -1, which the check above returns from early.
            lstBox.SelectedIndex = -1;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements.
            e.Handled = true;
            var btn = sender as Button;

            var contextmenu = this.FindResource("cmButton") as ContextMenu;
            contextmenu.PlacementTarget = btn;
            contextmenu.IsOpen = true;
        }
    }
}
