/*
 * Server reply whose Record wraps a list of EventMessages entries, which are the communications
 * kept on an event.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class CommunicationResponseBody : BaseResponseBodyWithPagingSupport
    {
        public CommunicationData Record { get; set; }
    }

    public class CommunicationData
    {
        public List<EventMessages> Communications { get; set; }
    }
}
