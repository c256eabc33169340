/*
 * One late fee setting of a club: its FeeType and nullable amount, percentage, minimum and
 * threshold values.
 */
namespace POSApp.Data.DataModels
{
    public class LateFee
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string Title { get; set; }
        public string FeeType { get; set; }
        public decimal? FeeAmount { get; set; }
        public decimal? FeePercentage { get; set; }
        public decimal? MinimumFeeAmountForPercentFeeType { get; set; }
        public decimal? ThresholdAmount { get; set; }
    }
}
