/*
 * EventDetail is what FunctionSheetData.Details carries for printing. It holds the event's id and
 * title, and start and end dates that may be null. It also holds the menu, add-on and instruction
 * parts, the banquet profile, and the list of customers.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// An event with the parts that its function sheet prints.
    /// </summary>
    public class EventDetail
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public EventMenu Menu { get; set; }
        public EventAddOn AddOn { get; set; }
        public EventInstruction Instruction { get; set; }
        public GF_EventBanquetProfile EventBanquetProfile { get; set; }
        public List<UserModel> Customers { get; set; }
    }
}
