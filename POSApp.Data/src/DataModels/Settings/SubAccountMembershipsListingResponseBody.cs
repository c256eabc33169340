/*
 * Server reply whose Record wraps the sub-account membership group.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SubAccountMembershipsListingResponseBody : BaseResponseBody
    {
        public SubAccountMembershipsRecord Record { get; set; }
    }
}
