using System;

namespace POSApp.Models
{
    /// <summary>
    /// One page of the orders that carried a service charge for an employee in a date range.
    /// </summary>
    public class ServiceChargeOrderRequestBody
    {
        public long ClubId { get; set; }
        public long AdminUserId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
