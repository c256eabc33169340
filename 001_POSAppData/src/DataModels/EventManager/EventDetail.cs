using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The parts of an event that its function sheet prints.
    /// </summary>
    public class EventDetail
    {
        public EventMenu Menu { get; set; }
        public EventAddOn AddOn { get; set; }
        public EventInstruction Instruction { get; set; }
        public GF_EventBanquetProfile EventBanquetProfile { get; set; }
        public List<UserModel> Customers { get; set; }
    }
}
