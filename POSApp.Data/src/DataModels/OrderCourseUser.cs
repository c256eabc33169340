/*
 * A staff user attached to an order; the register tab shows the first one's UserName as its
 * employee.
 */
namespace POSApp.Data.DataModels
{
    public class OrderCourseUser
    {
        public long Id { get; set; }

        public long? AdminUserId { get; set; }

        public string UserName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string EmployeeColor { get; set; }
    }
}
