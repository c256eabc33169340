/*
 * Response body whose Record holds the ledger lines of one invoice.
 */
namespace POSApp.Data.DataModels.Member
{
    public class InvoiceDetailResponseBody : BaseResponseBody
    {
        public InvoiceDetailRecord Record { get; set; }
    }
}
