/*
 * Carries a list of InventoryAuditCount lines in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class InventoryAuditProductListResponse : BaseResponseBody
    {
        public List<InventoryAuditCount> Record { get; set; }
    }
}
