/*
 * Response for adding a customer, whose Record holds a single integer.
 */
using POSApp.Data.DataModels.CRM;

namespace POSApp.Data.DataModels
{
    public class AddCustomerResponse : BaseResponseBody
    {
        public int Record { get; set; }
    }
}
