using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One page of the check-ins of a golf league.
    /// </summary>
    public class GolfLeagueCheckinsResponse : BaseResponseBody
    {
        public GolfLeagueCheckinsData Record { get; set; }

        public class GolfLeagueCheckinsData
        {
            public List<GolfLeagueCheckinsDetails> GolfLeagueCheckins { get; set; }
            public int Page { get; set; }
            public int TotalPages { get; set; }
            public int TotalCheckins { get; set; }
        }

        public class GolfLeagueCheckinsDetails
        {
            /// <summary>
            /// Date text as received; the screens rewrite it for display.
            /// </summary>
            public string CheckinDate { get; set; }
            public decimal? GreenFee { get; set; }
            public decimal? CartFee { get; set; }
            /// <summary>
            /// Display text filled on the client from GetCheckinTotal.
            /// </summary>
            public string Total { get; set; }

            public decimal GetCheckinTotal()
            {
                return (GreenFee ?? 0) + (CartFee ?? 0);
            }
        }
    }
}
