/*
 * Terminal summary reply: key-value Summary lines and per-payment-type sale, refund and total
 * amounts, all as strings. TerminalSummaryResponseBody inherits the request's filter fields and
 * adds Record, Status and Message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class Summary
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    public class PaymentSummary
    {

        public string PaymentType { get; set; }
        /// <summary>
        /// Amounts arrive as text, so any arithmetic needs parsing first.
        /// </summary>
        public string SaleAmount { get; set; }
        public string RefundAmount { get; set; }

        public string TotalAmount { get; set; }

    }


    public class TerminalSummaryData
    {
        public List<Summary> Summary { get; set; }

        public List<PaymentSummary> PaymentSummary { get; set; }
    }


    public class TerminalSummaryResponseBody : TerminalSummaryRequestBody
    {
        public TerminalSummaryData Record { get; set; }

        public int? Status { get; set; }

        public string Message { get; set; }
    }
}
