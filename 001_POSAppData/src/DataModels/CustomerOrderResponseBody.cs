namespace POSApp.Data.DataModels
{
    public class CustomerOrderResponseBody : BaseResponseBody
    {
    }
}
