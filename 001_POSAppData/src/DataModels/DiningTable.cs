namespace POSApp.Data.DataModels
{
    public class DiningTable
    {
        public decimal SumPaymentReceived { get; set; }
    }
}
