using System;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A sitter (carer) registered on a membership group.
    /// </summary>
    public class MembershipGroupSitter
    {
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Gender { get; set; }
        public long? CourseId { get; set; }
        public string MemberShipId { get; set; }
    }
}
