/*
 * Client shape of a customer's club settings and the envelope that wraps them. ServiceChargeExempt
 * is nullable, so an absent value stays null while the other flags default to false.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomerClubSettingsResponse : BaseResponseBody
    {
        public CustomerClubSettings Record { get; set; }
    }
    public class CustomerClubSettings
    {
        public long ClubId { get; set; }
        public long CustomerId { get; set; }
        public bool DisableOnlineTeeBookings { get; set; }
        public bool DisableOnlineReservations { get; set; }
        public bool? ServiceChargeExempt { get; set; }
    }
}
