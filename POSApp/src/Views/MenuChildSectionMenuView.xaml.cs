/*
 * Register control for the chosen category's menu items, with its view model imported by MEF. The
 * Loaded event runs the view model's load command. Three click handlers forward the clicked
 * element's Tag to the quick-menu add, quick-menu delete and inventory-edit commands.
 */
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// The menu items of the category picked on the register, grouped by sub-category; clicking an
    /// item adds it to the order.
    /// </summary>
    [Export]
    public partial class MenuChildSectionMenuView : UserControl
    {
        [Import]
        public MenuChildSectionViewModel viewModel
        {
            get { return this.DataContext as MenuChildSectionViewModel; }
            set { this.DataContext = value; }
        }

        public MenuChildSectionMenuView()
        {
            InitializeComponent();
        }

        private void MenuChildSectionMenuView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        private void AddToQuickMenu_Click(object sender, RoutedEventArgs e)
        {
            // Whatever the XAML put in the clicked element's Tag becomes the command parameter;
            // the two handlers below work the same way.
            viewModel.AddToQuickMenuCommand.Execute((sender as FrameworkElement).Tag);
        }

        private void DeleteFromQuickMenu_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteFromQuickMenuCommand.Execute((sender as FrameworkElement).Tag);
        }

        private void EditInventoryItem_Click(object sender, RoutedEventArgs e)
        {
            viewModel.EditInventoryItemCommand.Execute((sender as FrameworkElement).Tag);
        }
    }
}
