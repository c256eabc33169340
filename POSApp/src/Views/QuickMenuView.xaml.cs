/*
 * Code-behind for a quick-menu view whose DataContext is the MEF-imported QuickMenuViewModel. On
 * load it runs the view model's loaded command. Menu clicks pass the clicked element's Tag to the
 * add, delete or edit commands. Category removal calls POSDataAccess directly and, on success,
 * reloads the menus through the view model. Before the context menu opens, it searches the
 * selected course's menus to decide whether to offer adding to or deleting from the quick menu.
 */
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows;

namespace POSApp.Views
{
    [Export]
    public partial class QuickMenuView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The property wraps DataContext, so setting it replaces the context. Reading it returns
        /// null when DataContext holds another type, which is why the loaded handler uses ?.
        /// </summary>
        [Import]
        public QuickMenuViewModel viewModel { set { this.DataContext = value; } get { return this.DataContext as QuickMenuViewModel; } }
        public QuickMenuView()
        {
            InitializeComponent();
        }
        public void OnImportsSatisfied()
        {

        }

        private void QuickMenuView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        private void MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            QuickMenuViewModel quickMenuViewModel = this.DataContext as QuickMenuViewModel;
            // The clicked element's Tag is the command parameter. The cast assumes DataContext is
            // a QuickMenuViewModel.
            quickMenuViewModel.DeleteFromQuickMenuCommand.Execute(((FrameworkElement)sender).Tag);
        }

        private void CategoryRemoveHandler(object sender, RoutedEventArgs e)
        {
            // The ID comes from the SubCategory bound to the clicked button and is sent as an
            // anonymous object. The lambda runs when the request completes.
            POSDataAccess.DeleteCategory(new { ID = (((Button)sender).DataContext as SubCategory).ID }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // On success, the menus are repopulated on the application dispatcher before
                    // the confirmation is shown.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        viewModel.PopulateMenus2();
                        MessageBox.Show("Category deleted successfully");
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        private void EditInventoryItem_Click(object sender, RadRoutedEventArgs e)
        {
            QuickMenuViewModel quickMenuViewModel = this.DataContext as QuickMenuViewModel;
            quickMenuViewModel.EditInventoryItemCommand.Execute(((FrameworkElement)sender).Tag);
        }

        private void RadContextMenu_Opening(object sender, RadRoutedEventArgs e)
        {
            var rmenu = sender as RadContextMenu;
            // When adding inventory is not allowed, the third context-menu entry is disabled.
            // Entries are found by position here but by header text below.
            if (!viewModel.AddInventoryVisible)
            {
                (rmenu.Items[2] as RadMenuItem).IsEnabled = false;
            }
            var menu = rmenu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add To Quick Menu");
            var menu2 = rmenu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Delete from Quick Menu");
            var item = rmenu.DataContext as Models.MenuItem;
            // Each subcategory is copied with only the items whose Id matches the clicked item and
            // that are flagged IsQuickMenu, and empty copies are dropped. Example: item Id 7
            // marked quick in one subcategory gives one result, so Delete is shown and Add is
            // hidden.
            var searchResult = ApplicationData.Instance.SelectedCourse.Menus.SelectMany(courseMenu =>
            {
                return courseMenu.SubCategory.Select(s => new SubCategory()
                {
                    ID = s.ID,
                    Name = s.Name,
                    CategoryID = s.CategoryID,
                    MenuItems = s.MenuItems.FindAll(m => m.Id == item.Id ? m.IsQuickMenu == true : false).ToList()
                })
                    .Where(subCategory => subCategory.MenuItems.Count > 0)
                    .ToList();
            })
            .Where(subCategories => subCategories.MenuItems.Count > 0)
            .ToList();
            if (searchResult.Count > 0)
            {
                menu.Visibility = Visibility.Collapsed;
                menu2.Visibility = Visibility.Visible;
            }
            else
            {
                menu.Visibility = Visibility.Visible;
                menu2.Visibility = Visibility.Collapsed;
            }
        }
        private void RadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            QuickMenuViewModel quickMenuViewModel = this.DataContext as QuickMenuViewModel;
            quickMenuViewModel.AddItemToQuickMenueCommand.Execute(((FrameworkElement)sender).Tag);
        }
    }
}
