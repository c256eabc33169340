namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupMemberResponseBody : BaseResponseBody
    {
    }
}
