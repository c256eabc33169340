namespace POSApp.Data.DataModels
{
    public class CompleteTransaction
    {
        public decimal PaymentAmount { get; set; }
    }
}
