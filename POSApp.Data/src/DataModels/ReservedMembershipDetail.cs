/*
 * Carries only a nullable member ID, so null means no member is set.
 */
namespace POSApp.Data.DataModels
{
    public class ReservedMembershipDetail
    {
        public long? MemberID { get; set; }
    }
}
