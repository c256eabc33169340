/*
 * Holds credit voucher statistics: a named count and amount per entry, delivered inside a Record
 * wrapper on the shared base response.
 */
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.Models
{
    public class CreditVoucherStatisticsResponseBody : BaseResponseBody
    {
        public CreditVouchers Record { get; set; }
    }
    public class CreditVouchers
    {
        public List<CreditVoucherStatistics> CreditVouchersReport { get; set; }
    }
    public class CreditVoucherStatistics
    {
        public string Name { get; set; }

        public long Count { get; set; }

        public decimal Amount { get; set; }
    }
}
