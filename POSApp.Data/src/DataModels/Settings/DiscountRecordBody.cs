/*
 * Wraps a list of Discount items in DiscountRecord.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountRecordBody
    {
        public List<Discount> DiscountRecord { get; set; }
    }
}
