/*
 * One page of open clock-ins, with the current page number and the total page count.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class UserLogTimePendingListResponse : BaseResponseBody
    {
        public List<UserLogTimePending> Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
