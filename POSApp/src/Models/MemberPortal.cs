/*
 * Holds customer portal sections, identifiers and course lists, each with a status-and-message
 * wrapper. The shapes mirror the member portal types: a section list under Record, a single
 * section under Record, and a response that puts the list directly beside Status.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class CustomerPortalSectionlist
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        public string Identifier { get; set; }
        public string Title { get; set; }
        public int? DisplayOrder { get; set; }
        /// <summary>
        /// Raw string of extra section settings. Nothing here reads its contents.
        /// </summary>
        public string CustomFields { get; set; }
    }
    public class ClubCustomerPortalSectionList
    {
        public
         List<CustomerPortalSectionlist> CustomerPortalSectionlist { get; set; }
    }
    public class ClubCustomerPortalSection
    {
        public CustomerPortalSectionlist CustomerPortalSectionObject
        { get; set; }
    }
    public class ClubCustomerPortalSectionResponse
    {
        public ClubCustomerPortalSectionList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ClubCustomerPortalSectionObj
    {
        public ClubCustomerPortalSection Record { get; set; }
        public int Status { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Same fields as Identifiers, but without the CustomPaymentTypeId link.
    /// </summary>
    public class CustomerIdentifiers
    {

        public int Id { get; set; }
        public string Identifier { get; set; }
        public string DefaultTitle { get; set; }
        public int? DefaultDisplayOrder { get; set; }
    }

    public class CustomerIdentifierResponse
    {
        public List<CustomerIdentifiers> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }

    }
    public class CustomerCourseList
    {
        public int? ID { get; set; }
        public string COURSE_NAME { get; set; }
    }

    /// <summary>
    /// Record is declared as a list of CourseList, not CustomerCourseList. The two types have the
    /// same ID and COURSE_NAME fields.
    /// </summary>
    public class CustomerCourseListResponse
    {
        public List<CourseList> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Flat variant: the section list sits next to Status and Message without a Record wrapper.
    /// </summary>
    public class CustomerPortalSectionlistResponse
    {
        public int Status { get; set; }

        public string Message { get; set; }
        public List<CustomerPortalSectionlist> CustomerPortalSectionObject
        { get; set; }
    }

}
