/*
 * Server reply whose Record is the list of an event's attachments.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventAttachmentResponceBody : BaseResponseBody
    {
        public List<EventAttachment> Record { get; set; }
    }
}
