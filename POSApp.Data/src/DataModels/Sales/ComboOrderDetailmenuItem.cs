/*
 * One item inside a combo line, with its quantity and its chosen options, both flat and by
 * category. It also holds the range product data, where RangeExpressProduct reuses the bucket-size
 * shape of ErangeProduct.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class ComboOrderDetailmenuItem
    {
        public int Quantity { get; set; }
        public List<OrderMenuOptionDetail> ComboMenuOptionDetail { get; set; }
        public List<OrderMenuOptionDetailCategory> ComboMenuOptionDetailCategories { get; set; }
        public ErangeProduct ErangeProduct { get; set; }
        public SelectPiProduct SelectPiProduct { get; set; }
        public ErangeProduct RangeExpressProduct { get; set; }
        public InRangeProduct InRangeProduct { get; set; }
    }
}
