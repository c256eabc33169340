/*
 * A credit request body whose card detail adds TokenType, tagged with the Clover Connect marker
 * interface.
 */
using POSApp.Data.DataModels;

namespace POSApp.Models
{
    public class CloverConnectCreditRequestBody : CreditRequestBody<CloverConnectCreditCardDetail>, ICloverConnectRequest
    {
    }

    public class CloverConnectCreditCardDetail : CreditCardDetail
    {
        public string TokenType { get; set; }
    }
}
