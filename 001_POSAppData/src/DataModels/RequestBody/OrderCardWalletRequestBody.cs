namespace POSApp.Data.DataModels.RequestBody
{
    public class OrderCardWalletRequestBody
    {
    }
}
