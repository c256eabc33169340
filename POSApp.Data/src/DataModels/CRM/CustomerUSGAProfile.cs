/*
 * Holds a customer's GHIN record and the response envelope that returns it with a boolean Status
 * and a Message. Both classes carry data only.
 */
using System;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomerUSGAProfileResponse
    {
        public CustomerUSGAProfile Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }
    public class CustomerUSGAProfile
    {
        public long Id { get; set; }

        public long CustomerId { get; set; }

        public string GHIN { get; set; }

        public System.DateTime CreatedAt { get; set; }

        public System.DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
    }
}
