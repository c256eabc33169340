/*
 * Carries search text, order and course filters, paging, a date range held as strings, and
 * payment, employee and terminal filters for a course order list request; the nullable ids may be
 * left null.
 */
namespace POSApp.Models
{
    public class ListOfCourseOrderRequestModel
    {
        public string SearchString { get; set; }
        public string OrderID { get; set; }
        public long? CourseID { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string PaymentType { get; set; }
        public long? CustomPaymentTypeId { get; set; }
        public long? EmployeeID { get; set; }
        public long? TerminalLocationId { get; set; }
        public long? TerminalId { get; set; }
        public string VirtualTermial { get; set; }
    }
}
