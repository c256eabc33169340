/*
 * Minimal punch card type: an id, an optional club and a non-nullable total amount.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardType
    {
        public long? ClubId { get; set; }
        public long Id { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
