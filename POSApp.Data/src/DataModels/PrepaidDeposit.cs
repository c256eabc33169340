/*
 * Prepaid deposit record pairing a numeric id with a decimal amount.
 */
namespace POSApp.Data.DataModels
{
    public class PrepaidDeposit
    {
        public long Id { get; set; }
        public decimal Amount { get; set; }
    }
}
