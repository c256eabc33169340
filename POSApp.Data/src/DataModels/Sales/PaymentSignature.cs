/*
 * Declares no members, so an instance carries no data.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class PaymentSignature
    {
    }
}
