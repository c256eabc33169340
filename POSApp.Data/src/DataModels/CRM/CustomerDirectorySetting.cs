/*
 * Carries a customer's directory-listing preferences in a response envelope. One flag hides the
 * listing entirely, and one Show flag exists for each contact field.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomerDirectorySettingResponse : BaseResponseBody
    {
        public CustomerDirectorySetting Record { get; set; }
    }
    public class CustomerDirectorySetting
    {
        public long CustomerId { get; set; }
        public bool DisableDirectoryListing { get; set; }
        public bool ShowFirstName { get; set; }
        public bool ShowLastName { get; set; }
        public bool ShowEmail { get; set; }
        public bool ShowMobileNo { get; set; }
    }
}
