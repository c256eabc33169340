/*
 * One promo code as listed: its code text, description and highlight, plus the linked discount
 * both by id and in full.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PromoCodesResponseModel
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public long? DiscountId { get; set; }
        public string Highlight { get; set; }
        public long ID { get; set; }
        public Discount DiscountDetails { get; set; }
    }
}
