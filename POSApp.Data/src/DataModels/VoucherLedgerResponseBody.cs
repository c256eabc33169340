using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One page of a voucher's ledger; the rows keep the columns the server sends.
    /// </summary>
    public class VoucherLedgerResponseBody : BaseResponseBody
    {
        public List<JObject> Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
