/*
 * Base for view models that raises property changes named by lambda expressions and shows errors
 * and messages on the UI dispatcher. It also swaps the view in a Prism region and answers
 * role-based menu access questions. GetSections and ValidateMenuRole both find a module in the
 * current user's role under the "POS Section" group. Both pass its submodule list to
 * RemoveObsoletedSubModules first, which changes that list in place by clearing AccessFlag values
 * or removing entries. Because the list belongs to ApplicationData.Instance.CurrentUser, these
 * changes remain for later lookups. LogoutonUnAuthorizedAccess stops background updaters, clears
 * the stored session, restarts through BootStrapper and hides open windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Microsoft.HockeyApp;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using POSApp.Data.DataModels.Settings;
using Application = System.Windows.Application;

namespace POSApp
{
    public abstract class ViewModelBase : Bindable
    {
        /// <summary>
        /// Raises PropertyChanged for the property the expression names, e.g. () => Time.
        /// </summary>
        protected void OnPropertyChanged(System.Linq.Expressions.Expression<Func<object>> property)
        {
            // A property of value type returned as object is wrapped in a Convert node. For
            // example, () => Count for an int property gives Convert(Count), so the node is
            // unwrapped to reach the member access.
            var body = property.Body is System.Linq.Expressions.UnaryExpression convert ? convert.Operand : property.Body;
            RaisePropertyChanged(((System.Linq.Expressions.MemberExpression)body).Member.Name);
        }

        /// <summary>
        /// Raises PropertyChanged for the property the typed expression names, e.g.
        /// () => TotalCash.
        /// </summary>
        protected void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            // Here the body is used as-is, so it must be a direct member access; any other
            // expression makes the cast throw.
            RaisePropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Names are compared after underscores become spaces, so Tee_Time_Info matches a submodule
        /// named "Tee Time Info".
        /// </summary>
        enum ObsoletedSubmodules
        {
            Tee_Time_Info,
            Membership_Class_Setting
        }

        protected void LogoutonUnAuthorizedAccess()
        {
            // All the work is queued on the UI dispatcher, so a caller on a background thread
            // returns before logout happens.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                TimeUpdater.Instance.Stop();
                WeatherUpdater.Instance.Stop();
                InventoryPricingScheduleManager.Instance.StopTimer();
                PusherHandler.Instance.unsubscribeClub();
                PusherHandler.Instance.unsubscribeCourse();
                DataAccess.DeleteLoggedInUser();
                DataAccess.DeleteClub();
                DataAccess.DeleteSelectedCourse();
                ApplicationData.Instance.SelectedCourse = null;
                ApplicationData.Instance.CourseUserList = null;
                // This nested call is queued behind the current one, so the hiding loop below runs
                // first. The old main window is captured before BootStrapper runs and is closed
                // afterwards.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var mainWindow = Application.Current.MainWindow;
                    new BootStrapper().Run();
                    mainWindow.Close();
                }));
                // Windows are hidden in collection order until one named "LogiinView" is found.
                // That window and any after it are left as they are.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Name!="LogiinView")
                    window.Hide();
                    else
                    break;
                }
            }));
        }

        protected void HandleUnprocessableResponseErrorMessage(bool alertUser = true, IRestResponse response = null)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The event is recorded every time, even when alertUser is false and no message is
                // shown.
                HockeyClient.Current.TrackEvent("DefaultUnprocessableResponseError");
                if (alertUser)
                    MessageBox.Show("Something went wrong");
            }));
        }

        protected void HandleExceptionErrorMessage(bool alertUser, Exception ex = null)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // With a null ex the message ends in ": " followed by nothing.
                HockeyClient.Current.TrackEvent("HandledExceptionError");
                if (alertUser)
                    MessageBox.Show(String.Format("{0}: {1}", "An internal error has occurred", ex?.Message));
            }));
        }

        protected void HandleResponseMessage(string message, IRestResponse response = null)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                MessageBox.Show(message);
            }));
        }

        protected void DoNavigateToView(string viewFullyQualifiedName, IRegionManager regionManager, IServiceLocator serviceLocator, string regionName)
        {
            // The given name is prefixed with the executing assembly's name. For an assembly named
            // POSApp, "Views.AccountingView" becomes "POSApp.Views.AccountingView".
            var viewObjectType = Type.GetType(Assembly.GetExecutingAssembly().GetName().Name + "." + viewFullyQualifiedName);

            // Resolution happens outside the try, so a failure here reaches the caller instead of
            // being shown to the user.
            var view = serviceLocator.GetInstance(viewObjectType);
            try
            {
                // If no region has this name, nothing is navigated and no message is shown.
                if (regionManager.Regions.ContainsRegionWithName(regionName))
                {
                    IRegion region = regionManager.Regions[regionName];
                    // This removes entries from the region while enumerating a copy of its
                    // ActiveViews. Any exception is reported to the user, and the new view is
                    // then not added.
                    foreach (object item in region.ActiveViews.ToList())
                    {
                        regionManager.Regions[regionName].Remove(item);
                    }
                    region.Add(view);
                    region.Activate(view);
                }
            }
            catch (Exception exception)
            {
                HandleExceptionErrorMessage(true, exception);
            }

            
        }

        protected List<SettingsSection> GetSections(string moduleName
            )
        {
            // Any missing link in this chain yields null. RemoveObsoletedSubModules returns early
            // on null, and the Count check below then falls through to an empty list.
            var subModules = ApplicationData.Instance.CurrentUser?
                .Role?.ModuleGroups?.FirstOrDefault(p => p.GroupName == "POS Section")?.Modules?.
                FirstOrDefault(p => p.Name == moduleName)?.SubModules;
            RemoveObsoletedSubModules(subModules);
            if (subModules?.Count > 0)
            {
                // Keeps only entries with AccessFlag set and sorts them by OrderBy. The icon is
                // looked up as an application resource, using the key "TeeSheet" when Icon is
                // null.
                return  
                     subModules.Where(item => item.AccessFlag)
                      .OrderBy(item => item.OrderBy)
                      .Select(item => new SettingsSection((int)item.ID, item.Name, (System.Windows.Media.Geometry)Application.Current.Resources[item.Icon ?? "TeeSheet"], item.Path, moduleName))
                      .ToList();
            }

            return new List<SettingsSection>();
           
        }

        protected  bool ValidateMenuRole(string moduleName = "", string subModuleName = "")
        {
            // Names are matched ignoring case here, unlike the exact match in GetSections.
            var module = ApplicationData.Instance.CurrentUser?
                .Role?.ModuleGroups?.FirstOrDefault(p => p.GroupName == "POS Section")?.Modules?.FirstOrDefault(p => p.Name.ToLower() == moduleName.ToLower());

            if(module != null)
            RemoveObsoletedSubModules(module.SubModules);

            // With no submodule name, the module's own flag decides; a missing module gives false.
            if (string.IsNullOrWhiteSpace(subModuleName))
                return module?.AccessFlag ?? false;

            var subModule = module?.SubModules?.FirstOrDefault(p => p.Name.ToLower() == subModuleName.ToLower());

            if (subModule == null)
                return false;

            return subModule.AccessFlag;
        }

        /// <summary>
        /// To Remove Obsolete Submodules
        /// </summary>
        private static void RemoveObsoletedSubModules(List<Modules> subModules)
        {
            if (subModules == null)
                return;
            // These two lookups choose which of the three rules below applies, and the CRM group
            // path takes precedence.
            var storeModoule = subModules.FirstOrDefault(s => s.Path == "Views.CRM.CRMManageGroupView");
            var inventoryModule = subModules.FirstOrDefault(s => s.Path == "Views.Settings.InventoryCentersView");

            for (var i = 0; i < subModules.Count; i++)
            {
                // When the CRM group path is present, every submodule except the five listed paths
                // loses access.
                if (storeModoule != null)
                {
                    if (subModules[i].Path != "Views.CRM.CustomerCentersView" &&
                        subModules[i].Path != "Views.Members.MemberCentersView" &&
                        subModules[i].Path != "Views.CRM.CRMCentersView" &&
                        subModules[i].Path != "Views.Posts.PostsCentersView" &&
                        subModules[i].Path != "Views.CRM.MessagingCenterView"
                        )
                    {
                        subModules[i].AccessFlag = false;
                    }
                }
                else if (inventoryModule != null && inventoryModule.AccessFlag)
                {
                    if (subModules[i].Path == "Views.Settings.InventoryManagementView" || subModules[i].Path == "Views.Settings.ReceiveInventoryView")
                    {
                        subModules[i].AccessFlag = false;
                    }
                }
                else
                {
                    // In the remaining case, entries with these two names are removed from the
                    // list instead of being flagged.
                    if (subModules[i].Name == ObsoletedSubmodules.Membership_Class_Setting.ToString().Replace("_", " "))
                    {
                        subModules.Remove(subModules[i]);
                    }
                    else if (subModules[i].Name == ObsoletedSubmodules.Tee_Time_Info.ToString().Replace("_", " "))
                    {
                        subModules.Remove(subModules[i]);
                    }
                }
            } 
        }
    }
}
