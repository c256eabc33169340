/*
 * Popup window listing the rules of one customer group. It builds its own view model from the
 * group id and the system-managed flag, and row buttons open a context menu bound to that view
 * model.
 */
using POSApp.Controls;
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for GroupRulesListPopup.xaml
    /// </summary>
    [Export]
    public partial class GroupRulesListPopup : Window
    {
        public GroupRulesListPopup(long CustomerGroupId, bool? IsSystemManaged)
        {
            InitializeComponent();
            // Assigning through the property stores the new view model in DataContext for the XAML
            // bindings.
            viewModel = new GroupRulesListViewModel(CustomerGroupId, IsSystemManaged);
        }


        [Import]
        public GroupRulesListViewModel viewModel { get { return this.DataContext as GroupRulesListViewModel; } set { this.DataContext = value; } }

        private void CloseRulesPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Stops the click from bubbling further before the menu opens.
            e.Handled = true;
            Button btn = sender as Button;
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            // The menu's commands are the view model's; the row is passed through PlacementTarget.
            cm.DataContext = DataContext;
            cm.PlacementTarget = btn;
            cm.IsOpen = true;
        }
    }
}
