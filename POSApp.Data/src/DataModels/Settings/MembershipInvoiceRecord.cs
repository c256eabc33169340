/*
 * Holds the list of membership invoices that MembershipInvoiceResponseBody carries in Record.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class MembershipInvoiceRecord
    {
        public List<MembershipInvoice> MembershipInvoices { get; set; }
    }
}
