// Stand-in for the two ExitGames.Client.Photon types Photon Chat's API uses (DebugLevel,
// ConnectionProtocol): a plain stand-in written for this project. Photon PUN's stand-in shares this
// namespace and these types; it must not declare them again.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5,
    }

    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5,
    }
}
