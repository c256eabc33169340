/*
 * Paged response carrying a record of membership invoices plus a Page number.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MembershipInvoiceResponseBody : BaseResponseBodyWithPagingSupport
    {
        public MembershipInvoiceRecord Record { get; set; }
        public int Page { get; set; }
    }
}
