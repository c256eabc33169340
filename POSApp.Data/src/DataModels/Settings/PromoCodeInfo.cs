/*
 * One promo code with its discount amount and type, expiry, active and one-time-use flags, and an
 * optional reference given by id and type. DiscountType, PromoType and ReferenceType are free
 * strings, so this class fixes none of their values.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class PromoCodeInfo
    {
        public long? CourseID { get; set; }
        public decimal? Discount { get; set; }
        public string DiscountType { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public long ID { get; set; }
        public bool IsActive { get; set; }
        public bool IsOneTimeUse { get; set; }
        public string PromoCode { get; set; }
        public string PromoTitle { get; set; }
        public string PromoType { get; set; }
        public long? ReferenceID { get; set; }
        public string ReferenceType { get; set; }
        public string UserId { get; set; }
        public string Item { get; set; }
    }
}
