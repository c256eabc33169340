using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A membership group with its primary and sub-account members.
    /// </summary>
    public class SubAccountMembershipGroup
    {
        public List<CourseMemberShip> CourseMembers { get; set; }
    }
}
