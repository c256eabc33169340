using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The instructions of an event and the department names they may be filed under.
    /// </summary>
    public class EventInstruction
    {
        public List<EventInstructions> EventInstructions { get; set; }
        public List<string> Departments { get; set; }
    }
}
