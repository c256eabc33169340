/*
 * Holds identifier and course records, each list wrapped with a status code and message.
 * Identifiers carries a default title and order, plus an optional link to a custom payment type.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class Identifiers
    {
        public int Id { get; set; }
        public string Identifier { get; set; }
        public string DefaultTitle { get; set; }
        public int? DefaultDisplayOrder { get; set; }
        public int? CustomPaymentTypeId { get; set; }
    }

    public class IdentifierResponse
    {
        public List<Identifiers> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    public class CourseList
    {
        public int? ID { get; set; }
        public string COURSE_NAME { get; set; }
    }

    public class CourseListResponse
    {
        public List<CourseList> Record { get; set; }
        public int Status { get; set; }

        public string Message { get; set; }
    }

}
