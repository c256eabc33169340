/*
 * One ledger entry of an event: its order id and a paid time that may be null.
 */
using System;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventLedgerData
    {
        public long OrderId { get; set; }
        public DateTime? PaidAt { get; set; }
    }
}
