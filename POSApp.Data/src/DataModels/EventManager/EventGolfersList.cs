/*
 * Wrapper holding a list of EventGolfer entries under EventGolfers.
 */
using System.Collections.Generic;
namespace POSApp.Data.DataModels.EventManager
{
    public class EventGolfersList
    {
        public List<EventGolfer> EventGolfers { get; set; }
    }
}
