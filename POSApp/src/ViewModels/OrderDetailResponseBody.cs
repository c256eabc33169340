/*
 * Server response to an order-details request, deserialized from JSON when an order is reopened on
 * the register.
 */
namespace POSApp.ViewModels
{
    public class OrderDetailResponseBody : POSApp.Data.DataModels.BaseResponseBody
    {
        /// <summary>
        /// Record.Order holds the fetched order; if Record or Order is null, the reopen stops with
        /// a message.
        /// </summary>
        public RefundedOrdersList Record { get; set; }
    }
}
