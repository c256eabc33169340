/*
 * Extends the shared payment record with a single reference string.
 */
namespace POSApp.Data.DataModels
{
    public class BasysPaymentMethod : POSApp.Data.DataModels.PaymentMethods
    {
        public string PNRef { get; set; }
    }
}
