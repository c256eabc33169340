/*
 * Server reply whose Record wraps the voucher-type sub-group links.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class VoucherTypeManagementCompanySubGroupResponce : BaseResponseBody
    {
        public VoucherTypeManagementCompanySubGroupRecord Record { get; set; }
    }
}
