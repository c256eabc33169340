namespace POSApp.Data.DataModels.Settings
{
    public class AppSettingsInfo
    {
        public string ActivitiesDurationAvailableOnline { get; set; }
        public int CourseId { get; set; }
        public string CourseTimeZone { get; set; }
        public string DefaultActivityDuration { get; set; }
        public string EnableDeliveryOrder { get; set; }
        public object EnableKDS { get; set; }
        public string EnablePickupOrder { get; set; }
        public string FenvoriaPlatformFee { get; set; }
        public string GameAutoCancelledTime { get; set; }
        public string HoleRadius { get; set; }
        public string LoginLockTime { get; set; }
        public object LoyaltyApplicable { get; set; }
        public object LoyaltyPointConversion { get; set; }
        public string LoyaltyPointsEarningStrategy { get; set; }
        public string LoyaltyProgramCustomerInclusionMethodology { get; set; }
        public string OrderAutoCancelledTime { get; set; }
        public string OrderLimit { get; set; }
        public string RequireCreditCardToHoldActivityReservationsForSpecificDays { get; set; }
        public string TeeBookingTermsandConditions { get; set; }
        public string TimeZone { get; set; }
        public int UserId { get; set; }
    }
}
