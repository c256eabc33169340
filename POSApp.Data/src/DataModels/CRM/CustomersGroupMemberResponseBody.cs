/*
 * Answer that lists customers group members inside Record, with Status and Message.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupMemberResponseBody : BaseResponseBody
    {
        public CustomersGroupMemberRecord Record { get; set; }
    }
}
