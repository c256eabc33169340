/*
 * Server reply whose Record lists the tip suggestions for a location.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TipSuggestionListResponse : BaseResponseBody
    {
        public List<TipSuggestion> Record { get; set; }
    }
}
