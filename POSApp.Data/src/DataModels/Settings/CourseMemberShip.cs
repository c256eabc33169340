/*
 * Holds a course member's identity for display and editing: names, email, user id, customer and
 * membership group links, and two UI flags.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CourseMemberShip
    {
        public long? CustomerId { get; set; }
        public bool EditChangeVisibility { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Nullable here, unlike Membership.ID, so a new unsaved row can have no id.
        /// </summary>
        public long? ID { get; set; }
        public bool IsReadOnlyMode { get; set; }
        public string LastName { get; set; }
        public long? MembershipGroupId { get; set; }
        /// <summary>
        /// A string kept separately from the numeric ID; neither is derived from the other.
        /// </summary>
        public string MemberShipId { get; set; }
        public string Name { get; set; }
        public string UserId { get; set; }
    }
}
