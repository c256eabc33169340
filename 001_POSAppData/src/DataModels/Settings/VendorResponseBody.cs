namespace POSApp.Data.DataModels.Settings
{
    public class VendorResponseBody : BaseResponseBody
    {
        public VendorRecord Record { get; set; }
    }
}
