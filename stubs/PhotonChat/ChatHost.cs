// Host side of the Photon Chat stand-in (no counterpart in Photon): a plain stand-in written for this
// project. It records what the game's chat client sends and plays the other chat users: it delivers
// private messages and friends' status updates, which reach the listener on the next Service() of a
// connected client.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public static class ChatHost
    {
        static readonly Queue<Action<ChatClient, IChatClientListener>> deliveries = new Queue<Action<ChatClient, IChatClientListener>>();

        internal static int Generation { get; private set; }

        /// <summary>The client that called Connect last (null before any).</summary>
        public static ChatClient Client { get; private set; }

        /// <summary>The app id and version the last Connect gave.</summary>
        public static string AppId { get; private set; }

        public static string AppVersion { get; private set; }

        /// <summary>How many times a client called Connect.</summary>
        public static int ConnectCount { get; private set; }

        /// <summary>Every private message sent while connected, in order: (target user, message text).</summary>
        public static List<(string Target, string Message)> SentPrivateMessages { get; } = new List<(string Target, string Message)>();

        /// <summary>The users added with AddFriends, each once, in the order first added.</summary>
        public static List<string> Friends { get; } = new List<string>();

        /// <summary>This user's status as last set by SetOnlineStatus (ChatUserStatus.Offline before).</summary>
        public static int OwnStatus { get; private set; }

        public static object OwnStatusMessage { get; private set; }

        /// <summary>Deliveries waiting for a connected client's Service().</summary>
        public static int PendingDeliveries
        {
            get { return deliveries.Count; }
        }

        /// <summary>
        /// Another user sends this user a private message; it reaches the listener's OnPrivateMessage
        /// on the next Service() of a connected client (waiting while none is connected).
        /// </summary>
        public static void DeliverPrivateMessage(string sender, object message)
        {
            deliveries.Enqueue((client, listener) => listener.OnPrivateMessage(sender, message, client.PrivateChannelName(sender)));
        }

        /// <summary>
        /// A user's status changes (ChatUserStatus numbers); it reaches the listener's OnStatusUpdate on
        /// the next Service() of a connected client. Not filtered by the friend list.
        /// </summary>
        public static void DeliverStatusUpdate(string user, int status, bool gotMessage = false, object message = null)
        {
            deliveries.Enqueue((client, listener) => listener.OnStatusUpdate(user, status, gotMessage, message));
        }

        /// <summary>The server drops the current client: OnDisconnected reaches its listener on its next Service().</summary>
        public static void DropConnection()
        {
            if (Client != null)
                Client.Disconnect();
        }

        /// <summary>
        /// Forgets everything: records, pending deliveries, the current client. Clients made before
        /// the reset go quiet (their Service() does nothing).
        /// </summary>
        public static void Reset()
        {
            Generation++;
            deliveries.Clear();
            Client = null;
            AppId = null;
            AppVersion = null;
            ConnectCount = 0;
            SentPrivateMessages.Clear();
            Friends.Clear();
            OwnStatus = ChatUserStatus.Offline;
            OwnStatusMessage = null;
        }

        internal static void Connecting(ChatClient client, string appId, string appVersion)
        {
            Client = client;
            AppId = appId;
            AppVersion = appVersion;
            ConnectCount++;
        }

        internal static void RecordPrivateMessage(string sender, string target, object message)
        {
            SentPrivateMessages.Add((target, message == null ? null : message.ToString()));
        }

        internal static void RecordStatus(int status, object message)
        {
            OwnStatus = status;
            OwnStatusMessage = message;
        }

        internal static void RecordFriends(string[] friends)
        {
            foreach (string friend in friends)
                if (friend != null && !Friends.Contains(friend))
                    Friends.Add(friend);
        }

        internal static void DeliverPending(ChatClient client, IChatClientListener listener)
        {
            // Only what was waiting when this Service() began; stops if the listener disconnects or
            // the host resets in between.
            int count = deliveries.Count;
            for (int i = 0; i < count && deliveries.Count > 0 && client.CanChat && client.IsCurrent; i++)
                deliveries.Dequeue()(client, listener);
        }
    }
}
