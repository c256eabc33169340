using POSApp.Data.DataModels;

namespace POSApp.Managers
{
    public static class LoyaltyManager
    {
        /// <summary>
        /// The membership of the customer on the register's selected order; null when that order has
        /// no customer with a membership ID.
        /// </summary>
        public static LoyaltyMembership GetSelectedMembership()
        {
            Customer customer = ApplicationData.Instance.GetPosOrderFromIndex()?.Customer;
            if (string.IsNullOrEmpty(customer?.MembershipId))
                return null;
            return new LoyaltyMembership { Member = customer };
        }
    }
}
