/*
 * Response whose Record is a single promo code.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PromoCodeUpdateResponse : BaseResponseBody
    {
        public PromoCodeInfo Record { get; set; }
    }
}
