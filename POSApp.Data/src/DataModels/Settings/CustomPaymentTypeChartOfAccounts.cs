/*
 * Pairs a non-nullable account id with its code-and-name display text.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypeChartOfAccounts
    {
        public long Id { get; set; }
        public string CodeAndName { get; set; }
    }
}
