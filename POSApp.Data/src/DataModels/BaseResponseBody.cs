namespace POSApp.Data.DataModels
{
    /// <summary>
    /// What every POS API answer carries: Status 1 is success, anything else a failure that
    /// Message explains.
    /// </summary>
    public class BaseResponseBody
    {
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
