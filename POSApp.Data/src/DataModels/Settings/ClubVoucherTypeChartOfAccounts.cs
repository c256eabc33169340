/*
 * Pairs a nullable account id with its combined code-and-name display text.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherTypeChartOfAccounts
    {
        public string CodeAndName { get; set; }
        public long? Id { get; set; }
    }
}
