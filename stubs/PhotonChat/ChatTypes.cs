// Stand-in for Photon Chat's listener interface and small types (ExitGames.Client.Photon.Chat:
// IChatClientListener, ChatState, ChatUserStatus, AuthenticationValues): a plain stand-in written
// for this project.
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>What a ChatClient calls back, always from inside ChatClient.Service().</summary>
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnDisconnected();

        void OnConnected();

        void OnChatStateChange(ChatState state);

        void OnGetMessages(string channelName, string[] senders, object[] messages);

        void OnPrivateMessage(string sender, object message, string channelName);

        void OnSubscribed(string[] channels, bool[] results);

        void OnUnsubscribed(string[] channels);

        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public enum ChatState
    {
        Uninitialized,
        ConnectingToNameServer,
        ConnectedToNameServer,
        Authenticating,
        Authenticated,
        DisconnectingFromNameServer,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        DisconnectingFromFrontEnd,
        QueuedComingFromFrontEnd,
        Disconnecting,
        Disconnected,
    }

    /// <summary>The status numbers of Photon Chat users (plain ints, as in Photon).</summary>
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
        public const int Away = 3;
        public const int DND = 4;
        public const int LFG = 5;
        public const int Playing = 6;
    }

    /// <summary>Who connects to chat: only the user id is used.</summary>
    public class AuthenticationValues
    {
        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }
}
