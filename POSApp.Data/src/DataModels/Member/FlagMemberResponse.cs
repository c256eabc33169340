/*
 * Response body whose Record holds availability and membership flags.
 */
namespace POSApp.Data.DataModels.Member
{
    public class FlagMemberResponse : BaseResponseBody
    {
        public FlagMemberRecord Record { get; set; }
    }
}
