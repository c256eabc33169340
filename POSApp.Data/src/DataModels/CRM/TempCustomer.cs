/*
 * A customer's first and last name, e-mail and status, all kept as plain strings.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class TempCustomer
    {
        public string FirstName { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string Status { get; set; }
    }
}
