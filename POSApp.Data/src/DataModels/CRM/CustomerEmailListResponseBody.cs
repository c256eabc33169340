/*
 * Response envelopes for customer email entries: one carries a list and the other a single entry,
 * each with a boolean Status and a Message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomerEmailListResponseBody
    {
        public List<CustomerEmailList> Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class CustomerEmailResponseBody
    {
        public CustomerEmailList Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

}
