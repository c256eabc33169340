/*
 * A menu item inside a combo, with its price, an override flag, an amount and its own taxes.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class MenuComboItem
    {
        public long ID { get; set; }
        public decimal? Price { get; set; }
        public bool PriceOverride { get; set; }
        public decimal? Amount { get; set; }
        public List<MenuTax> Taxes { get; set; }
    }
}
