/*
 * Record that holds one MembershipGroupSitter from the DataModels namespace, not from CRM.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class MembershipGroupSitterRecord
    {
        public POSApp.Data.DataModels.MembershipGroupSitter MembershipGroupSitter { get; set; }
    }
}
