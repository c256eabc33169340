/*
 * Wraps the returned CustomerProfile under Customer inside the response record.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomerProfileRecord
    {
        public CustomerProfile Customer { get; set; }
    }
}
