/*
 * One instruction text of an event, kept by id and filed under a department name.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class EventInstructions
    {
        public long Id { get; set; }
        public string Department { get; set; }
        public string Instructions { get; set; }
    }
}
