/*
 * Customer profile answer: Status, Message and the record holding the profile.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomerProfileResponseBody : BaseResponseBody
    {
        public CustomerProfileRecord Record { get; set; }
    }
}
