/*
 * Plain data pair of a menu item id and a quantity, both nullable and both settable without any
 * change notification.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;

namespace POSApp.ViewModels
{
    public class AlreadyRefundItemsForMultiPay
    {
        #region MenuItemId

        /// <summary>
        /// MenuItemId
        /// </summary>
        public long? MenuItemId { get; set; }

        #endregion

        #region Quantity

        /// <summary>
        /// Quantity
        /// </summary>
        public decimal? Quantity { get; set; }

        #endregion
    }
}
