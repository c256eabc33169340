namespace POSApp.Data.DataModels
{
    public class CreateOrderResponseBody
    {
    }
}
