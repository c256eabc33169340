/*
 * Response for adding an address, with the created Address nested under Record.
 */
using POSApp.Data.DataModels.CRM;

namespace POSApp.Data.DataModels
{
    public class AddAddressResponse : BaseResponseBody
    {
        public AddAddressRecord Record { get; set; }
    }

    public class AddAddressRecord
    {
        public Address Address { get; set; }
    }
}
