// Stand-in for SuperSocket.ClientEngine.Protocol's ICommand (SuperSocket.ClientEngine 0.8; the served 0.9 lacks this namespace).
namespace SuperSocket.ClientEngine.Protocol
{
    /// <summary>
    /// A socket-client command. The app only declares a property of this type, so no member is needed.
    /// </summary>
    public interface ICommand
    {
    }
}
