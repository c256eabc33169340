namespace POSApp.Data.DataModels
{
    /// <summary>
    /// An open order on a floor-plan table.
    /// </summary>
    public class PendingOrders
    {
        public string TableNumber { get; set; }

        public long? TerminalLocationId { get; set; }
    }
}
