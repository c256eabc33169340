/*
 * Holds identity, contact details, image, notes and two membership id strings, and nests the
 * postal Address and the CustomerCourseMemberShip as objects. ID is required, while ClubId,
 * CourseId and DateOfBirth may be null.
 */
using System;

namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// A customer's profile as the customer-profile call returns it.
    /// </summary>
    public class CustomerProfile
    {
        public long ID { get; set; }
        public long? ClubId { get; set; }
        public long? CourseId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        /// <summary>
        /// The Gender text and the IsMale flag are separate members, and nothing here keeps the two
        /// in step.
        /// </summary>
        public string Gender { get; set; }
        public bool IsMale { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Image { get; set; }
        public string Notes { get; set; }
        public string MembershipId { get; set; }
        public string CourseMembershipId { get; set; }
        public Address Address { get; set; }
        public CustomerCourseMemberShip CourseMemberShip { get; set; }
    }
}
