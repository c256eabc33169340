/*
 * Shows or hides a control according to the current user's role permissions. The
 * ConverterParameter names a sub-module under the "POS Section" group's "Event Manager" module,
 * and that sub-module's AccessFlag picks Visible or Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System.Linq;

namespace POSApp.Converter
{
    /// <summary>
    /// creates a converter for Event Visibilty
    /// </summary>
    public class EventVisiblityConverter : IValueConverter
    {
        /// <summary>
        /// Converts
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is ignored. The null-conditional chain gives a null module when the
            // user, role, group, module or sub-module is missing. Groups, modules and sub-modules
            // are matched by exact name, taking the first match.
            Modules module = ApplicationData.Instance.CurrentUser?.Role?.ModuleGroups?
               .FirstOrDefault(p => p.GroupName == "POS Section")?.Modules?.FirstOrDefault(p => p.Name == "Event Manager")?.SubModules?.Where(x => x.Name == parameter.ToString()).FirstOrDefault();

            // A missing sub-module or a null flag counts as no access.
            bool accessivePermession = module?.AccessFlag ?? false;
            if (accessivePermession == false)
            {
                // Collapsed, not Hidden, so a control the user may not use takes no layout space.
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
