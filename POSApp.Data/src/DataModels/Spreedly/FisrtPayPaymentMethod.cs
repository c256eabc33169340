/*
 * Holds just one order id and no other payment data.
 */
namespace POSApp.Data.DataModels.Spreedly
{
    public class FisrtPayPaymentMethod
    {
        public long OrderId { get; set; }
    }
}
