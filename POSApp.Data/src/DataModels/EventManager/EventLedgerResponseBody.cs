/*
 * Server reply whose Record is the list of an event's ledger entries.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventLedgerResponseBody : BaseResponseBody
    {
        public List<EventLedgerData> Record { get; set; }
    }
}
