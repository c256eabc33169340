namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPayErrorResponse
    {
    }
}
