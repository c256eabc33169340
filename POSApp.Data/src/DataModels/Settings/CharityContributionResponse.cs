/*
 * Response body whose Record holds the charity contribution rows.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CharityContributionResponse : BaseResponseBody
    {
        public CharityContributionRecord Record { get; set; }
    }
}
