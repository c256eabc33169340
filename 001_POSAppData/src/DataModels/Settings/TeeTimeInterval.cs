namespace POSApp.Data.DataModels.Settings
{
    public class TeeTimeInterval
    {
        /// <summary>
        /// Minutes between two tee times.
        /// </summary>
        public int? Interval { get; set; }
    }
}
