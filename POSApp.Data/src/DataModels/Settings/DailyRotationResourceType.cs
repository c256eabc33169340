namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A tee position key ("Front", "Middle", "Back") and the club's display name for it.
    /// </summary>
    public class DailyRotationResourceType
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
