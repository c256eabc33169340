// Stand-in for PusherClient's PusherException: an error reported by the Pusher client.
using System;

namespace PusherClient
{
    public class PusherException : Exception
    {
        public PusherException(string message)
            : base(message)
        {
        }
    }
}
