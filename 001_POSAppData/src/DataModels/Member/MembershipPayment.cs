namespace POSApp.Data.DataModels.Member
{
    public class MembershipPayment
    {
    }
}
