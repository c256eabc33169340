using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class CreditVoucherResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<Voucher> Record { get; set; }
        public int Page { get; set; }
        /// <summary>
        /// Sum of the voucher amounts of the whole search; empty when the server sends none.
        /// </summary>
        public object Totals { get; set; }
    }
}
