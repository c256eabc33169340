/*
 * An empty marker interface that tags request bodies as Clover Connect requests.
 */
namespace POSApp.Models
{
    public interface ICloverConnectRequest
    {
    }
}
