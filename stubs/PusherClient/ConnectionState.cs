// Stand-in for PusherClient's ConnectionState: where the connection to Pusher stands.
namespace PusherClient
{
    public enum ConnectionState
    {
        Initialized,
        Connecting,
        Failed,
    }
}
