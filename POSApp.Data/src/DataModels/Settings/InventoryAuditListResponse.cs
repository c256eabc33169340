/*
 * Carries a list of InventoryAudit items in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class InventoryAuditListResponse : BaseResponseBody
    {
        public List<InventoryAudit> Record { get; set; }
    }
}
