/*
 * A type with no members, so an instance carries no data.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class OnlineOrderingInfo
    {
    }
}
