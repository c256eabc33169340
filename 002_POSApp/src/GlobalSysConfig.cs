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
    }
}
