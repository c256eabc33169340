/*
 * A flag recorded on a customer: the customer's id, name and membership id, plus the flag's type,
 * note, status and creation date.
 */
using System;

namespace POSApp.Data.DataModels.Spreedly
{
    public class CustomerFlagData
    {
        public long ID { get; set; }
        public long? CustomerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MemberShipId { get; set; }
        public string FlagType { get; set; }
        public string FlagNote { get; set; }
        public string Status { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
