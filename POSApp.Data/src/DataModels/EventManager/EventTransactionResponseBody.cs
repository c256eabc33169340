/*
 * Server reply with an event's money state. Record holds its transactions; its total, deposited,
 * remaining, applied and liability amounts; whether revenue is posted; and whether the event is
 * finalized.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventTransactionResponseBody : BaseResponseBody
    {
        public EventTransactionData Record { get; set; }
    }

    public class EventTransactionData
    {
        public List<EventTransaction> EventTransactions { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal DepositedAmount { get; set; }
        public decimal RemainAmount { get; set; }
        public decimal Applied { get; set; }
        public decimal Liability { get; set; }
        public bool RevenuePosted { get; set; }
        /// <summary>
        /// The only nullable value here; the decimal amounts and flags above read 0 or false when
        /// the JSON leaves them out.
        /// </summary>
        public DateTime? FinalPaymentDate { get; set; }
        public bool IsEventFinalize { get; set; }
    }
}
