using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class ComboOrderDetailmenuItem
    {
        public int Quantity { get; set; }
        public List<OrderMenuOptionDetail> ComboMenuOptionDetail { get; set; }
        public List<OrderMenuOptionDetailCategory> ComboMenuOptionDetailCategories { get; set; }
    }
}
