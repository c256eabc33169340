namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The club's Range Express ball machine connection and the defaults of the codes it issues.
    /// </summary>
    public class RangeExpressRecord
    {
        public string Site { get; set; }
        public string TargetIP { get; set; }
        public string Port { get; set; }
        public int? ExpiryInDays { get; set; }
        public int? NoOfUses { get; set; }
    }
}
