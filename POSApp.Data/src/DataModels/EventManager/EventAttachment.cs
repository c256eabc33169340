/*
 * A file attached to an event: its id, file name, content type and URL.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class EventAttachment
    {
        public long Id { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public string URL { get; set; }
    }
}
