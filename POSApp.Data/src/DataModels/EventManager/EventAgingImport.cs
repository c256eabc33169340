using System.Collections.Generic;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Answer of an event aging import; the nested types mirror the JSON shapes of its record.
    /// </summary>
    public class EventAgingImport : BaseResponseBody
    {
        public EventAgingImportRecord Record { get; set; }

        public class EventAgingImportRecord
        {
            public List<EventImport> Success { get; set; }
            public List<FailedToUpload> Failure { get; set; }
        }

        public class EventImport
        {
        }
    }
}
