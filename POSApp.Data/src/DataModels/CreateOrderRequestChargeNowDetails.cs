/*
 * Invoice id, invoice amount and account type, each nullable so that any may be absent.
 */
namespace POSApp.Data.DataModels
{
    public class CreateOrderRequestChargeNowDetails
    {
        public long? InvoiceId { get; set; }
        public decimal? InvoiceAmount { get; set; }
        public int? AccountType { get; set; }
    }
}
