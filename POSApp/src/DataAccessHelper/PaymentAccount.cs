/*
 * Declares PaymentAccount, a public class with no fields, properties or methods.
 */
namespace POSApp.DataAccessHelper
{
    public class PaymentAccount
    {
    }
}
