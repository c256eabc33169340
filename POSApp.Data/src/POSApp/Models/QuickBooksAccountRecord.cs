/*
 * Wraps one club's QuickBooks account settings as a single record.
 */
namespace POSApp.Models
{
    public class QuickBooksAccountRecord
    {
        public QuickBooksAccount QuickBooksAccount { get; set; }
    }
}
