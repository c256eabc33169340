/*
 * Wraps the single membership group returned by the sub-account listing.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SubAccountMembershipsRecord
    {
        public SubAccountMembershipGroup MembershipGroup { get; set; }
    }
}
