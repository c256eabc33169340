/*
 * Declares no members, so an instance carries no data.
 */
namespace POSApp.Data.DataModels
{
    public class PaymentTypeConfig
    {
    }
}
