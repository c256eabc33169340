/*
 * Returns whether the logged-in user's role sets AccessFlag on the "Allow Modification Of Flags"
 * submodule of the CRM module in the "POS Section" group. The result is false when any link in
 * that chain is missing.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;


namespace POSApp.Converter
{
    public class FlagDeactivationVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isFlagEnabled = false;
            try
            {
                // Module and submodule names are matched case-insensitively, but the group name
                // exactly. With no CRM module, .SubModules is read on null and throws, and the
                // empty catch keeps false.
                isFlagEnabled = DataAccess.GetLoggedInUser().Role?
                       .ModuleGroups?.FirstOrDefault(p => p.GroupName == "POS Section")?
                       .Modules?.FirstOrDefault(p => p.Name.ToLower() == "CRM".ToLower()).SubModules?
                       .FirstOrDefault(p => p.Name.ToLower() == "Allow Modification Of Flags".ToLower())?.AccessFlag ?? false;

            }
            catch (Exception)
            {

            }

            return isFlagEnabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack hands the value back unchanged.
            return value;
        }
    }
}
