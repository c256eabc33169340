/*
 * Response body with the chart of accounts choices for charity contributions.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CharityContributionChartOfAccountsBody : BaseResponseBody
    {
        public CharityContributionChartOfAccountsRecord Record { get; set; }
    }
}
