/*
 * Server reply whose Record carries the user name, tenant and passkey record.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SelectPiResponseBody : BaseResponseBody
    {
        public SelectPiRecord Record { get; set; }
    }
}
