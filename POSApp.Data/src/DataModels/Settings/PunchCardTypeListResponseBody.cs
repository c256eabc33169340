/*
 * Response listing punch card types in Record, with optional Page and TotalPages for paging.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeListResponseBody : BaseResponseBody
    {
        public int? Page { get; set; }
        public List<PunchCardType> Record { get; set; }
        public int? TotalPages { get; set; }
    }
}
