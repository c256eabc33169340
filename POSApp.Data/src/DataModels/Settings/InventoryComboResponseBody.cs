/*
 * Adds no members to BaseResponseBody, so it carries only the base's fields.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryComboResponseBody : BaseResponseBody
    {
    }
}
