/*
 * Response to updating gateway accounts. Record holds the course ID and the account list.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AuthorizeNetAccountUpdateResponse : BaseResponseBody
    {
        public AuthorizeNetAccountsInfo Record { get; set; }
    }
}
