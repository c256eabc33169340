namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A card payment of the order that a tip or signature can be added to. JsonResponse keeps the
    /// gateway reply, which terminal tips need.
    /// </summary>
    public class OriginalPaymentMethods
    {
        public long Id { get; set; }
        public string Type { get; set; }
        public decimal? Amount { get; set; }
        public string JsonResponse { get; set; }
    }
}
