using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using System;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// The payment calls of OrderDataAccess for the V1 payment windows: the callback also gets a
    /// GenericReturnResult, whose Status is true only for a reply with Status 1.
    /// </summary>
    public class OrderDataAccessV1
    {
        public void SavePayment(string paymentRequestUri, PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody, GenericReturnResult> callback)
        {
            new OrderDataAccess().SavePayment(paymentRequestUri, paymentRequestBody, response => callback(response, ToReturnResult(response)));
        }

        public void UpdatePayment(string paymentRequestUri, PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody, GenericReturnResult> callback)
        {
            new OrderDataAccess().UpdatePayment(paymentRequestUri, paymentRequestBody, response => callback(response, ToReturnResult(response)));
        }

        private static GenericReturnResult ToReturnResult(OrderPaymentResponseBody response)
        {
            var result = new GenericReturnResult { Status = response?.Status == 1, ReturnObject = response };
            if (!result.Status)
            {
                result.Errors.Add(new ErrorWithException { ErrorMessage = string.IsNullOrEmpty(response?.Message) ? "Empty response received from server." : response.Message });
            }
            return result;
        }
    }
}
