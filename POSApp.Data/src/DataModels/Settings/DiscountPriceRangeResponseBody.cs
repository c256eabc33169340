namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// Unlike BaseResponseBody, Status is a flag here.
    /// </summary>
    public class DiscountPriceRangeResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public DiscountPriceRangeRecord Record { get; set; }
    }
}
