namespace POSApp.Data.DataModels.Spreedly
{
    public class CustomerCardWalletRequestBody
    {
    }
}
