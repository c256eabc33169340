namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// Answer of a customer general-tab update: the saved profile.
    /// </summary>
    public class CustomerGeneralTabResponseBody : BaseResponseBody
    {
        public CustomerProfile Record { get; set; }
    }
}
