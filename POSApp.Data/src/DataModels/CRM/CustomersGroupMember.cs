/*
 * A customer in a group: first and last name and e-mail, nullable customer, group-member and row
 * ids, plus editable and selected flags.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupMember
    {
        public long? CustomerId { get; set; }
        public long? CustomersGroupMemberId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public long? ID { get; set; }
        public bool IsEditable { get; set; }
        public bool IsSelected { get; set; }
        public string LastName { get; set; }
    }
}
