/*
 * Server reply whose Record holds the voucher type expiration strategies, in a list whose name
 * starts with a lower-case letter.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class VoucherTypeExpirationStrategyResponse : BaseResponseBody
    {
        public VoucherTypeExpirationStrategyRecord Record { get; set; }
    }

    public class VoucherTypeExpirationStrategyRecord
    {
        public List<VoucherTypeExpirationStrategy> voucherTypeStrategy { get; set; }
    }
}
