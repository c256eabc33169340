/*
 * Loyalty membership record that points at its member, a Customer.
 */
namespace POSApp.Data.DataModels
{
    public class LoyaltyMembership
    {
        public Customer Member { get; set; }
    }
}
