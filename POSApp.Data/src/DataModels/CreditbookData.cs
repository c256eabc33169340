using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A credit book multiple-distribution deposit as the server returns it for the deposit receipt.
    /// </summary>
    public class CreditbookData
    {
        public string CreditBookHoldingAccountVoucherNumber { get; set; }
        public List<VoucherDeposit> VoucherDeposits { get; set; }
    }
}
