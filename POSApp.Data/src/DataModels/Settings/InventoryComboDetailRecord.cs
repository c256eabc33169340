/*
 * Wraps a list of InventoryComboDetails in InventoryComboDetail.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class InventoryComboDetailRecord
    {
        public List<InventoryComboDetails> InventoryComboDetail { get; set; }
    }
}
