/*
 * Server reply for a function sheet. Record pairs the course, a Clubhouse, with the EventDetail
 * that the sheet prints.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class FunctionSheetResponseBody : BaseResponseBody
    {
        public FunctionSheetData Record { get; set; }
    }

    public class FunctionSheetData
    {
        public Clubhouse Course { get; set; }
        public EventDetail Details { get; set; }
    }
}
