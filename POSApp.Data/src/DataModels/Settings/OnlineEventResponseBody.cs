namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// One online event with its participants, as the event details call returns it.
    /// </summary>
    public class OnlineEventResponseBody : BaseResponseBody
    {
        public OnlineEventRecord Record { get; set; }
    }

    public class OnlineEventRecord
    {
        public CourseEvent Event { get; set; }
    }
}
