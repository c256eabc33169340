namespace POSApp.Data.DataModels.Member
{
    public class MembershipLedger
    {
    }
}
