/*
 * Marker interface with no members that request types can share.
 */
namespace POSApp.Data.DataModels.Spreedly
{
    public interface ISpreedlyRequest
    {
    }
}
