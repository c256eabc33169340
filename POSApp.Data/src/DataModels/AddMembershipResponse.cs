/*
 * Response for adding a membership: Record holds the new membership's integer id and a list of
 * CourseMemberShip entries, along with the fields inherited from BaseResponseBody.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class AddMembershipResponse:BaseResponseBody
    {
        public AddMembershipRecord Record { get; set; }
    }

    public class AddMembershipRecord
    {
        public int MembershipId { get; set; }
        public List<CourseMemberShip> SubCourseMemberships { get; set; }
    }
}
