namespace POSApp.Data.DataModels.CRM
{
    public class MembershipGroupSitterResponseBody : BaseResponseBody
    {
    }
}
