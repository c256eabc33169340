using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One page of a group booking's check-ins with the count and amount of all of them.
    /// </summary>
    public class GroupBookingCheckInResponse : BaseResponseBodyWithPagingSupport
    {
        public int Page { get; set; }
        public GroupBookingCheckInRecord Record { get; set; }
    }

    public class GroupBookingCheckInRecord
    {
        public List<GroupBookingCheckIn> GroupBookingCheckInList { get; set; }
        public long? totalCheckinCount { get; set; }
        public decimal? totalCheckinAmount { get; set; }
    }
}
