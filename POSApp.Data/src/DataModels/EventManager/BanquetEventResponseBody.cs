namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// One event with its details, as the event details call returns it.
    /// </summary>
    public class BanquetEventResponseBody : BaseResponseBody
    {
        public BanquetEventRecord Record { get; set; }
    }

    public class BanquetEventRecord
    {
        public BanquetEvent Event { get; set; }
    }
}
