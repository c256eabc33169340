/*
 * One minimum-spend ledger entry, identified here only by its nullable order id.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MinimumLedger
    {
        public long? OrderID { get; set; }
    }
}
