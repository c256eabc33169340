/*
 * One membership ledger line: amount, balance, time and description, linked to an order by OrderID
 * and to its course membership.
 */
using System;
namespace POSApp.Data.DataModels.Member
{
    public class MembershipLedger
    {
        public decimal? Amount { get; set; }
        public decimal? Balance { get; set; }
        public DateTime? CreatedAt { get; set; }
        public string Description { get; set; }
        public long? Id { get; set; }
        public long? OrderID { get; set; }
        public POSApp.Data.DataModels.Settings.CourseMemberShip CourseMembership { get; set; }
    }
}
