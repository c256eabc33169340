/*
 * Response whose Record is a single card-terminal link account.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class POSLinkAccountsResponse : BaseResponseBody
    {
        public POSLinkAccounts Record { get; set; }
    }
}
