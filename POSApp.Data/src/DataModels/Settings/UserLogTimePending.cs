using System;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A user's clock-in that has no clock-out yet.
    /// </summary>
    public class UserLogTimePending
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public DateTime? LogInTime { get; set; }
        public DateTime? LogOutTime { get; set; }
    }
}
