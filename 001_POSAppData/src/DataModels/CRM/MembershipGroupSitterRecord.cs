namespace POSApp.Data.DataModels.CRM
{
    public class MembershipGroupSitterRecord
    {
        public MembershipGroupSitter MembershipGroupSitter { get; set; }
    }
}
