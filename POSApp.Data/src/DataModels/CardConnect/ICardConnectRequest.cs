/*
 * Marker interface with no members, used to tag request bodies meant for CardConnect.
 */
namespace POSApp.Data.DataModels.CardConnect
{
    public interface ICardConnectRequest
    {
    }
}
