/*
 * A customer group with a title and description, a selection flag and a system-managed flag.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroup
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }
        public bool IsSystemManaged { get; set; }
        public string Title { get; set; }
    }
}
