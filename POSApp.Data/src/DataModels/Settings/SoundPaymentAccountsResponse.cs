/*
 * Server reply whose Record is one club's payment account settings.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SoundPaymentAccountsResponse : BaseResponseBody
    {
        public SoundPaymentAccounts Record { get; set; }
    }
}
