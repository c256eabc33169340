/*
 * Golfer-on-event data: EventGolferRequestBody is what goes out to add or change an entry, and
 * EventGolfer is what comes back, with fee, tax and payment amounts and the related event,
 * customer and fee type objects.
 */
using POSApp.Data.DataModels.CRM;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventGolferRequestBody
    {
        public long Id { get; set; }
        public long EventId { get; set; }
        public long CustomerId { get; set; }
        /// <summary>
        /// Nullable here, while EventGolfer.FeeTypeID is a plain int.
        /// </summary>
        public long? FeeTypeId { get; set; }

        public long CourseID { get; set; }
    }

    public class EventGolfer
    {
        public int Id { get; set; }
        public int EventId { get; set; }
        public int CustomerID { get; set; }
        public int FeeTypeID { get; set; }
        public decimal? TaxPerGolfer { get; set; }
        public decimal? FeePrice { get; set; }
        public decimal? Total { get; set; }
        public decimal? Deposit { get; set; }
        public decimal? Applied { get; set; }
        public decimal? Liability { get; set; }
        public decimal? Outstandig { get; set; }
        public bool IsDeleted { get; set; }
        public EventDetail GF_CourseEvents { get; set; }
        public GF_Customer GF_Customer { get; set; }
        public string RosterName
        {
            // Built from GF_Customer on each read: a null GF_Customer yields a single space, and
            // FirstName "Ann" with a null LastName yields "Ann ".
            get => $"{GF_Customer?.FirstName} {GF_Customer?.LastName}";
        }
        public GolfLeagueEditResponse.GolfleagueFeeType GF_GolfleagueFeeType { get; set; }
        public string Source { get; set; }
    }
}
