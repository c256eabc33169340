/*
 * Record of playing history: a list of tee booking group members.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomerPlayingHistoryRecord
    {
        public List<TeeBookingGroupMember> TeeBookingGroupMembers { get; set; }
    }
}
