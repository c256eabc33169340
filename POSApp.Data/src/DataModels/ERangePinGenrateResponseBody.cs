namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Answer to a pin request of the range dispenser; Record is the pin.
    /// </summary>
    public class ERangePinGenrateResponseBody
    {
        public long? Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}
