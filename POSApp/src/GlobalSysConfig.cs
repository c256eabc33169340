using System.Collections.Generic;
using System.Linq;
using POSApp.Data.DataModels.Settings;

namespace POSApp
{
    /// <summary>
    /// Terminal-wide switches and connection strings of a provisioned terminal. The defaults are
    /// those of a terminal that is not provisioned.
    /// </summary>
    public static class GlobalSysConfig
    {
        public static int HotID { get; set; }
        public static string TerminalID { get; set; }
        public static string TerminalPcon { get; set; }
        public static string DB_Oracle_ConStr { get; set; }
        public static string DB_Sql_ConStr { get; set; }
        public static bool AllowMultipleUsersLogin { get; set; }
        public static bool IsInMaintenance { get; set; }
        public static bool? FPCallCenterOn { get; set; }
        public static bool DepartmentMemberSearch { get; set; }
        /// <summary>
        /// The provisioning key; empty until the terminal is provisioned.
        /// </summary>
        public static string EncryptionKey { get; set; } = string.Empty;

        /// <summary>
        /// The course user whose PIN this is, filtered to the caddie department when department
        /// search is on. Users with no call-center flag, a false flag, or a flag equal to the
        /// terminal's setting all match. An empty PIN matches nobody.
        /// </summary>
        public static CourseUser UserByPin(IEnumerable<CourseUser> users, IEnumerable<CourseDepartment> departments, string pin)
        {
            if (string.IsNullOrEmpty(pin))
                return null;
            var call = FPCallCenterOn;
            return DepartmentMemberSearch ? users.FirstOrDefault(u => u.Pin == pin && u.DepartmentId == departments.FirstOrDefault(d => d.Description.StartsWith("Caddies"))?.DepartmentId && (u.Fp_Call_Center == null || u.Fp_Call_Center == call || u.Fp_Call_Center == false)) : users.FirstOrDefault(u => u.Pin == pin && (u.Fp_Call_Center == null || u.Fp_Call_Center == call || u.Fp_Call_Center == false));
        }
    }
}
