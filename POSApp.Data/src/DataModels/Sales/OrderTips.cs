/*
 * One tip on an order: its amount, the employee it goes to, a custom label, and the payment it
 * came from or is applied to. PaymentMethod supplies the card details a receipt prints.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class OrderTips
    {
        public long? PaymentMethodId { get; set; }
        public long? AppliedToPaymentMethodId { get; set; }
        public long? Id { get; set; }
        public decimal? Amount { get; set; }
        public long? AdminUserId { get; set; }
        public User AdminUser { get; set; }
        public string CustomLabel { get; set; }
        public OrderTipPaymentMethod PaymentMethod { get; set; }
    }
}
