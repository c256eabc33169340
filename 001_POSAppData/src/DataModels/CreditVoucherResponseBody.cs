namespace POSApp.Data.DataModels
{
    public class CreditVoucherResponseBody : BaseResponseBody
    {
    }
}
