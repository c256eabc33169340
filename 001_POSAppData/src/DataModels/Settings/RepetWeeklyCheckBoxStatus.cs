namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// Which week days a weekly repetition may use: a day is enabled when every rate rule allows it.
    /// </summary>
    public class RepetWeeklyCheckBoxStatus
    {
        public bool IsMondayEnable { get; set; }
        public bool IsTuesdayEnable { get; set; }
        public bool IsWednesdayEnable { get; set; }
        public bool IsThursdayEnable { get; set; }
        public bool IsFridayEnable { get; set; }
        public bool IsSaturdayEnable { get; set; }
        public bool IsSundayEnable { get; set; }
    }
}
