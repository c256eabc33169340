/*
 * Promo code record in which Discount is a double and the created and expiry dates are plain
 * strings, so callers must parse them before comparing dates.
 */
namespace POSApp.Data.DataModels
{
    public class PromoCode
    {
        public int ID { get; set; }
        public double Discount { get; set; }
        public string PromoCodes { get; set; }
        public int ReferenceID { get; set; }
        public int CourseID { get; set; }
        public string CreatedDate { get; set; }
        public string ExpiryDate { get; set; }
        public string ReferenceType { get; set; }
        public string DiscountType { get; set; }
    }
}
