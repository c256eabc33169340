/*
 * Response body whose Record holds the details of an order payment.
 */
namespace POSApp.Data.DataModels
{
    public class OrderPaymentResponseBody : BaseResponseBody
    {
        public PaymentDetailResponse Record { get; set; }
    }
}
