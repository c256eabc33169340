/*
 * Holds one club's integration settings: account and client identifiers, a client secret and
 * refresh token, and the item, sale-line, payment-type and custom-field ids used for tee times,
 * memberships, fees and buckets.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class LightSpeedIntegration
    {
        public string AccountID { get; set; }
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>
        /// The only numeric property; every other id here is typed string, so no numeric format is
        /// enforced.
        /// </summary>
        public long ClubId { get; set; }
        public string ErangeLargeBucketItemId { get; set; }
        public string ErangeMediumBucketItemId { get; set; }
        public string ErangeSmallBucketItemId { get; set; }
        public string GroupTeeTimeItemId { get; set; }
        public string MembershipPaymentTypeId { get; set; }
        public string MembershipSaleLineId { get; set; }
        public string ProcessingFeeSaleLineID { get; set; }
        public string QuickMenuCustomFieldId { get; set; }
        public string RefreshToken { get; set; }
        public string TeeTimeItemId { get; set; }
    }
}
