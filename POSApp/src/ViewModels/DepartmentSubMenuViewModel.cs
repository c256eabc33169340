/*
 * Listens for department selections, shows that department's categories in the menu region, and
 * publishes which category is checked. A department event stores the department, exposes its
 * categories to bindings, activates the child section view, then publishes a category payload. The
 * bound command repeats that publish. The subscription is made once MEF has filled the imports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels.EventManager;
using POSApp.Events;
using POSApp.Models;
using POSApp.Views;

namespace POSApp.ViewModels
{
    [Export]
    public class DepartmentSubMenuViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private Department _department;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand MenuSelectetionCommand { get; }

        public DepartmentSubMenuViewModel()
        {
            // The command reuses the stored department, so it only works after a department event
            // has set _department and Categories.
            MenuSelectetionCommand = new DelegateCommand(RefreshSubDepartmentMenus);
        }

        public IEnumerable<Category> Categories { get; set; }

        private void OnDepartmentSelected(Department department)
        {
            _department = department;
            Categories = department.Categories;
            // Categories is a plain auto-property, so bindings learn of the new list only through
            // this explicit notification.
            RaisePropertyChanged(nameof(Categories));
            NavigateToView(typeof(MenuChildSectionMenuView));
            RefreshSubDepartmentMenus();
        }

        private void RefreshSubDepartmentMenus()
        {
            // Subscribers read the Department and Category members of this expando dynamically.
            dynamic category = new System.Dynamic.ExpandoObject();
            category.Department = _department;
            var filesSelected = Categories.Any();
            if (!filesSelected)
            {
                // With no categories, the department is still published, with a null Category.
                category.Category = null;
                EventAggregator.GetEvent<CategorySelectedEvent>().Publish(category);
                
            }
            else
            {
                // Single needs exactly one checked category; none or several throw
                // InvalidOperationException.
                var department = Categories.Single(x => x.IsChecked);
                category.Category = department;
                EventAggregator.GetEvent<CategorySelectedEvent>().Publish(category);
                long? categoryId = Categories.Single(x => x.IsChecked)?.ID;
                // A null setting converts to 0. If the setting is 5 and the checked category's ID
                // is 5, a rate refresh is published.
                var rackId = Convert.ToInt32(ApplicationData.Instance.Settings.RackRateInventoryCategory?.ToString());
                    if (categoryId == rackId)
                    {
                        EventAggregator.GetEvent<EventRateRefresh>().Publish(true);
                    }
                }
            
        }
        private void NavigateToView(Type view)
        {
            var menuItem = RegionManager.Regions[RegionEnums.MenuItemRegion.ToString()];
            // Views are keyed by full type name, so repeated selections reuse one instance.
            var reportViewer = menuItem.GetView(view.FullName);
            if (reportViewer == null)
            {
                reportViewer= ServiceLocator.GetInstance(view);
                menuItem.Add(reportViewer, view.FullName);
            }
            menuItem.Activate(reportViewer);
        }

        public void OnImportsSatisfied()
        {
            // The event aggregator is not yet imported when the constructor runs, so subscribing
            // waits until here.
            EventAggregator.GetEvent<DepartmentSelectedEvent>().Subscribe(OnDepartmentSelected);
        }
    }
}
