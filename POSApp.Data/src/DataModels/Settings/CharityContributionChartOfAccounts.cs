/*
 * Chart of accounts choice reduced to its ID.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CharityContributionChartOfAccounts
    {
        public long Id { get; set; }
    }
}
