/*
 * Container of an item's LightSpeed prices as ItemPrice entries.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.LightSpeed
{
    public class Prices
    {
        public List<ItemPrice> ItemPrice { get; set; }
    }
}
