/*
 * Describes event registrations returned as RegistrationResponseBody, with Record holding the
 * list. Each Registration ties an optional event, golfer and order to a required payment ID, along
 * with the quantity bought and the amount paid.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class Registration
    {
        public long? EventId { get; set; }
        public long? GolferId { get; set; }
        public long PaymentId { get; set; }
        public long? OrderId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        /// <summary>
        /// Signup date and signup time are separate nullable fields, so either one can be absent.
        /// </summary>
        public DateTime? SignupDate { get; set; }
        public TimeSpan? SignupTime { get; set; }
        public string PaymentSource { get; set; }
        public int Quantity { get; set; }
        public decimal PaidAmount { get; set; }
        public string Notes { get; set; }
        public string feeTypeName { get; set; }
        public decimal feeTypePrice { get; set; }
    }
    public class RegistrationResponseBody
    {
        public RegistrationData Record { get; set; }
    }

    public class RegistrationData
    {
        public List<Registration> Registrations { get; set; }
    }
}
