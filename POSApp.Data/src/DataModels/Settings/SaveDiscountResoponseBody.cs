/*
 * Save-discount reply that adds no fields to the base response body.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SaveDiscountResoponseBody : BaseResponseBody
    {
    }
}
