/*
 * Holds the membership class types that MembershipSettingResponse carries.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class MembershipSettingRecord
    {
        public List<MembershipClass> MembershipClassTypes { get; set; }
    }
}
