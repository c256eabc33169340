/*
 * Answer that carries the membership group sitter record with Status and Message.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class MembershipGroupSitterResponseBody : BaseResponseBody
    {
        public MembershipGroupSitterRecord Record { get; set; }
    }
}
