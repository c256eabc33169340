namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// Answer of the membership calls whose record carries the customer's course membership.
    /// </summary>
    public class Response : BaseResponseBody
    {
        public ResponseRecord Record { get; set; }
    }
}
