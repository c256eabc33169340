using POSApp.Data.DataModels.Sales;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Tip payments and order tips that came with a payment response.
    /// </summary>
    public class TipDetails
    {
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
        public List<OrderTips> OrderTips { get; set; }
    }
}
