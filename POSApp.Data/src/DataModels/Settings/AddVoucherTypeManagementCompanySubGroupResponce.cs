/*
 * Adds no fields, so only the BaseResponseBody members come back.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AddVoucherTypeManagementCompanySubGroupResponce : BaseResponseBody
    {
    }
}
