using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One page of the tips an employee shared.
    /// </summary>
    public class TipsSharingResponseBody4 : BaseResponseBody
    {
        public List<TipSharing> record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
