namespace POSApp.Data.DataModels
{
    public class CreateOrderRequestBody
    {
    }
}
