/*
 * Declares a class with no members.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class GF_InventoryAudit
    {
    }
}
