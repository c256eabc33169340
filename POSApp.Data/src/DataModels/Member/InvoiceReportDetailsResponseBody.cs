/*
 * One page of invoice report rows; Page and TotalPages stay null when not sent.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Member
{
    public class InvoiceReportDetailsResponseBody : BaseResponseBody
    {
        public List<InvoiceReportDetails> Record { get; set; }
        public int? Page { get; set; }
        public int? TotalPages { get; set; }
    }
}
