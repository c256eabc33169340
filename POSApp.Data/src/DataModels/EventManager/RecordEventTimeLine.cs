/*
 * Record payload holding either a collection of event timeline details or a single entry.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.EventManager
{
    public class RecordEventTimeLine
    {
        public ObservableCollection<EventTimeLineDetails> EventTimeLineDetailsList { get; set; }
        public EventTimeLineDetails EventTimeLineData { get; set; }
    }
}
