/*
 * One order line as sent for preparation: quantity, item name, KDS setting and instructions, tied
 * to its order detail by OrderDetailId.
 */
using System;
namespace POSApp.Data.DataModels
{
    public class OrderDetailPreperation
    {
        public int Quantity { get; set; }
        public string ItemName { get; set; }
        public string KDSSetting { get; set; }
        public string PreparationInstructions { get; set; }
        public long OrderDetailId { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public DateTime? CreatedAt { get; set; }
    }
}
