/*
 * Fee type response: Status is a bool on the outer body but a string on the inner FeeTypeList,
 * which holds an event array.
 */
namespace POSApp.Data.DataModels
{
    public class OnlineEventFeetypeResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public FeeTypeList Record { get; set; }
    }

    public class FeeTypeList
    {
        public OnlineEventList[] EventList { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
