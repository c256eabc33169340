/*
 * Holds one planned refund leg: the original payment method id, the refund type as text, an
 * amount, an untyped Payment object and an identifier; none of its setters raise a change
 * notification.
 */
namespace POSApp.ViewModels
{
    public class IntendedRefundPaymentMethods
    {
        #region OriginalPaymentMethodId

        public long OriginalPaymentMethodId { get; set; }

        #endregion

        #region RefundType

        public string RefundType { get; set; }

        #endregion

        #region Amount

        public decimal Amount { get; set; }

        #endregion

        #region Payment

        public object Payment { get; set; }

        #endregion

        #region Identifier

        public string Identifier { get; set; }

        #endregion
    }
}
