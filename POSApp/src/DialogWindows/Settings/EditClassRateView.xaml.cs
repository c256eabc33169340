/*
 * Lets the user choose a menu item for a class rule from an autocomplete list. The selection is
 * kept on the shared rule management view model, and Save copies the chosen item's detail ID onto
 * the class rule that the caller supplied.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using MenuItem = POSApp.Models.MenuItem;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for EditClassRateView.xaml
    /// </summary>
    [Export]
    public partial class EditClassRateView : Window
    {
        RuleManagementViewModel ruleManagementModel;
        ClassRuleInfo classRuleInfo;
        public EditClassRateView(RuleManagementViewModel ruleManagementViewModel, ClassRuleInfo ruleInfo)
        {
            ruleManagementModel = ruleManagementViewModel;
            classRuleInfo = ruleInfo;
            // Both fields are stored before InitializeComponent, and LoadData runs after it
            // because it writes to the named controls.
            InitializeComponent();
            LoadData();
        }

        public void LoadData()
        {
            // If the view model or its MenuItems is null, the list gets a null ItemsSource and
            // shows nothing.
            CompleteBoxSearch.ItemsSource = ruleManagementModel?.MenuItems?.ToList();
            ItemName.Text = ruleManagementModel?.SelectedItem?.Name;
        }
        private void CompleteBoxSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MenuItem menuItem = (MenuItem)((RadAutoCompleteBox)sender).SelectedItem;
            if (menuItem != null)
            {
                // A null class rule or rate counts as a rate of 0; when the check fails, the alert
                // shows and the earlier selection stays as it was.
                if (new CommonFunctions().TeeTimeInventoryGreaterThanRate(menuItem, (classRuleInfo?.Rate).GetValueOrDefault()))
                {
                    AlertManager.ShowAlert("Class Rate should not be less than the inventory price");
                    return;
                }

                ItemName.Text = menuItem.Name;
                // The selection is written to the shared view model, so it remains after this
                // window closes.
                ruleManagementModel.SelectedItem = menuItem;
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // A missing selection stores 0; the change is made on the caller's ClassRuleInfo
            // object.
            classRuleInfo.CourseFoodItemId = (ruleManagementModel?.SelectedItem?.CourseFoodItemDetailID).GetValueOrDefault();
            base.Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching classRuleInfo, although a selection already made stays on
            // the shared view model.
            base.Close();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            ItemName.Text = string.Empty;
            // Clears the shared selection, so a later Save stores 0 as the item ID.
            ruleManagementModel.SelectedItem = null;
        }
    }
}
