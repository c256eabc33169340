using System.Threading.Tasks;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel
    {
        /// <summary>
        /// From the starter page the customer belongs to a tee booking, not to an open order, so
        /// no order is passed and the customer flags are not checked there.
        /// </summary>
        public Task AssociateCustomerToOrderAndCheckAndDisplayCustomerFlags(Customer customer, bool fromStarterPage)
        {
            return AssociateCustomerToOrderAndCheckAndDisplayCustomerFlags(null, customer, !fromStarterPage);
        }
    }
}
