using POSApp.Models;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The register's working state for the sale in progress: the order lines, the payment
    /// method lines chosen for them and the tip.
    /// </summary>
    public class StorageSession
    {
        public List<PaymentMethodlist> CurrentPaymentMethod { get; set; } = new List<PaymentMethodlist>();

        public List<OrderDetails> OrdersList { get; set; } = new List<OrderDetails>();

        public List<OrderDetails> CurrentOrderDetails { get; set; } = new List<OrderDetails>();

        public TipInformation TipInformation { get; set; }

        public int? PaymentMethodSelectedLineNumberBeforeAddingPoint { get; set; }

        public bool IsTyroPaidSentToGateway { get; set; }

        public long? SearchedByMemberInfoId { get; set; }

        public long? OrderMasterIdPosAPI { get; set; }

        public List<object> QrCodePayResponses { get; set; }
    }
}
