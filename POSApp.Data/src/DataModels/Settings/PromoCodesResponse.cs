/*
 * Paged promo code response with its own Status and Message; Page and TotalPages may be null.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PromoCodesResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public int? Page { get; set; }
        public int? TotalPages { get; set; }
        public PromoCodesRecord Record { get; set; }
    }
}
