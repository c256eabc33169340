/*
 * Server reply for an event's instructions. Record pairs the EventInstruction with a list of
 * EventTypeDepartment entries.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventInstructionsResponseBody : BaseResponseBody
    {
        public EventInstructionsData Record { get; set; }
    }

    public class EventInstructionsData
    {
        public EventInstruction Instruction { get; set; }
        public List<EventTypeDepartment> EventTypeDepartments { get; set; }
    }
}
