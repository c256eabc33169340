/*
 * Describes one order line in a refund request: its id, type, title, amount, tax, quantity,
 * loyalty points, convenience fee and service charge, with no change notification.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;


namespace POSApp.ViewModels
{
    public class MultiRefundRequestBody
    {
        #region OrderLineItemId

        public long? OrderLineItemId { get; set; }

        #endregion

        #region OrderLineItemType

        public string OrderLineItemType { get; set; }

        #endregion

        #region OrderLineItemTitle

        public string OrderLineItemTitle { get; set; }

        #endregion

        #region Amount

        public double? Amount { get; set; }

        #endregion

        #region TaxAmount

        public decimal TaxAmount { get; set; }

        #endregion

        #region Quantity

        /// <summary>
        /// Typed as object, so any value can be stored here, and callers must know what kind of
        /// value they put in.
        /// </summary>
        public object Quantity { get; set; }

        #endregion

        public long? UnitLoyaltyPoint { get; set; }

        public long? UnitConvenienceFee { get; set; }
        public decimal ServiceCharge { get; set; }

    };
}
