/*
 * A catalog product with its event description and its cost, list, unit and discounted floor
 * prices, each of which may be null. It also carries the tax groups that apply to it.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class Product
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string EventDescription { get; set; }
        public decimal? CostPrice { get; set; }
        public decimal? UnitListPrice { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? DiscountedFloorPrice { get; set; }
        public List<TaxGroup> TaxGroup { get; set; }
    }
}
