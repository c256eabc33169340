/*
 * Models round counts and averages for each golfer. These rows are listed under a data object,
 * which serves as the Record of a response body.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class PlaysSummary
    {

        public long? CustomerId { get; set; }
        public string FirstName { get; set; }
        public long? GolferId { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Counts are plain ints and default to zero when absent.
        /// </summary>
        public int EighteenHoleRounds { get; set; }
        public int NineHoleRounds { get; set; }
        public int Rounds { get; set; }
        /// <summary>
        /// A nullable average lets "no average" stay distinct from zero.
        /// </summary>
        public double? NineHoleAverage { get; set; }
        public double? EighteenHoleAverage { get; set; }
        public int NoShows { get; set; }
    }

    public class PlaysSummaryData
    {
        public List<PlaysSummary> PlaysSummary { get; set; }
    }

    public class PlaysSummaryResponseBody : BaseResponseBody
    {
        public PlaysSummaryData Record { get; set; }
    }
}
