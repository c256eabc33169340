using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    /// <summary>
    /// What a tip receipt prints: the outlet, the customer, the order's payments and tips, and
    /// the store's print labels; ReceiptAreaDetails receives the printed text.
    /// </summary>
    public class ReceiptPrintDto
    {
        public string OutletName { get; set; }
        public ReceiptOutlet Outlet { get; set; }
        public ReceiptStoreSettings StoreSettings { get; set; }
        public string Type { get; set; }
        public long? OrderTypeId { get; set; }
        public long? OwnDeliveryTypeId { get; set; }
        public long? PayLaterTypeId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public List<PaymentMethods2> PaymentMethods { get; set; }
        public List<OrderTips> OrderTips { get; set; }
        public string ReceiptAreaDetails { get; set; }
    }
}
