namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A reservation class rule; ClassTypes holds the chosen class type names joined by commas.
    /// </summary>
    public class ReservationClassRuleInfo
    {
        public long ID { get; set; }
        public string ClassTypes { get; set; }
    }
}
