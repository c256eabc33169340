namespace POSApp.Data.DataModels
{
    public class OrderPaymentResponseBody
    {
    }
}
