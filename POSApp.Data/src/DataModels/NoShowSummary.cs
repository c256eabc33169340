/*
 * Per-golfer no-show row: names, customer and golfer IDs as strings, a tee booking and a total
 * no-show count.
 */
namespace POSApp.Data.DataModels
{
    public class NoShowSummary
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CustomerId { get; set; }
        public string GolferId { get; set; }
        public TeeBooking TeeBooking { get; set; }
        public int TotalNoShows { get; set; }
    }
}
