namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A fee added to the order on top of its lines (deposit or additional fee).
    /// </summary>
    public class OrderFee
    {
        public decimal? Amount { get; set; }
    }
}
