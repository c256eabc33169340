namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupResponseBody : BaseResponseBody
    {
    }
}
