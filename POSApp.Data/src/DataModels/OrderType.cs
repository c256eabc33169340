namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The kind of order; ReceiptCode "TO" marks take-out.
    /// </summary>
    public class OrderType
    {
        public string ReceiptCode { get; set; }

        public const int Golf = 1;
    }
}
