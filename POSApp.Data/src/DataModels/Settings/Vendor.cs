/*
 * A vendor with its id, title, email, phone and a postal Address taken from the CRM models.
 */
using POSApp.Data.DataModels.CRM;

namespace POSApp.Data.DataModels.Settings
{
    public class Vendor
    {
        public Address Address { get; set; }
        public string Email { get; set; }
        public long Id { get; set; }
        public string Phone { get; set; }
        public string Title { get; set; }
    }
}
