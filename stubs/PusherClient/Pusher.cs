// Stand-in for PusherClient's Pusher, the client of the Pusher push service.
namespace PusherClient
{
    public delegate void ConnectionStateChangedEventHandler(object sender, ConnectionState state);

    public delegate void ErrorEventHandler(object sender, PusherException error);

    /// <summary>
    /// It reaches no server: Connect reports an error and ends in the Failed state, and no channel is
    /// confirmed.
    /// </summary>
    public class Pusher
    {
        private readonly string applicationKey;

        public Pusher(string applicationKey)
        {
            this.applicationKey = applicationKey;
            State = ConnectionState.Initialized;
        }

        public event ConnectionStateChangedEventHandler ConnectionStateChanged;

        public event ErrorEventHandler Error;

        public ConnectionState State { get; private set; }

        public void Connect()
        {
            ChangeState(ConnectionState.Connecting);
            Error?.Invoke(this, new PusherException("The Pusher service is not reachable from this build; application key '" + applicationKey + "' was not connected."));
            ChangeState(ConnectionState.Failed);
        }

        /// <summary>The returned channel is never confirmed by a server.</summary>
        public Channel Subscribe(string channelName)
        {
            return new Channel();
        }

        private void ChangeState(ConnectionState state)
        {
            State = state;
            ConnectionStateChanged?.Invoke(this, state);
        }
    }
}
