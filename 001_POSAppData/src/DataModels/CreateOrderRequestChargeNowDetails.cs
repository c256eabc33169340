namespace POSApp.Data.DataModels
{
    public class CreateOrderRequestChargeNowDetails
    {
    }
}
