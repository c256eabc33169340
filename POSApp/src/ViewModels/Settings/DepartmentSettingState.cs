using System.Collections.Generic;
using System.Linq;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Values shared by the department setting screens: the known department tags and the names
    /// of the printers loaded at login.
    /// </summary>
    public static class DepartmentSettingState
    {
        public static List<string> DepartmentTags { get; set; } = new List<string>();

        public static IEnumerable<string> Printers
        {
            get { return ApplicationData.Instance.Printers?.Select(p => p.PrinterName) ?? Enumerable.Empty<string>(); }
        }
    }
}
