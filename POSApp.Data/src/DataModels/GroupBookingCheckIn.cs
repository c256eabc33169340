namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One check-in of a group tee booking; TotalAmount is Total plus Tax, filled in by the app.
    /// </summary>
    public class GroupBookingCheckIn
    {
        public decimal Total { get; set; }
        public decimal Tax { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
