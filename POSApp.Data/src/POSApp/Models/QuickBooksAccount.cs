/*
 * QuickBooks connection keys, default accounts and tax settings for one club, held as strings.
 */
namespace POSApp.Models
{
    /// <summary>
    /// The club's QuickBooks connection and the default accounts sales are posted to.
    /// </summary>
    public class QuickBooksAccount
    {
        public string CompanyId { get; set; }
        public string ConnectionKey { get; set; }
        public string ConnectionSecret { get; set; }
        /// <summary>
        /// The account references are stored as given; nothing here checks that they name real
        /// accounts.
        /// </summary>
        public string DefaultQBIncomeAccount { get; set; }
        public string DefaultQBAssetAccount { get; set; }
        public string DefaultQBCOGSAccount { get; set; }
        public string DefaultQBGreenFeeIncomeAccount { get; set; }
        public string CreditVoucherSalesIncomeAccount { get; set; }
        public string TaxAgencyVendor { get; set; }
        public string SalesTaxAccount { get; set; }
        public string SalesTaxId { get; set; }
        /// <summary>
        /// A plain bool, so a record that never sets it reads as false.
        /// </summary>
        public bool QBBarcodesEnabled { get; set; }
    }
}
