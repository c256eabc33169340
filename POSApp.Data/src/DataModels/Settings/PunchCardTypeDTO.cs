/*
 * Full punch card type row; unlike PunchCardType its TotalAmount is nullable, and its rates are
 * held in the single string PunchCardRates.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeDTO
    {
        public long? ClubId { get; set; }
        public string Description { get; set; }
        public long Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public bool IsShow { get; set; }
        public string PunchCardRates { get; set; }
        public string Title { get; set; }
        public decimal? TotalAmount { get; set; }
    }
}
