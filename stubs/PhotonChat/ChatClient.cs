// Stand-in for Photon Chat's client (ExitGames.Client.Photon.Chat.ChatClient): a plain stand-in
// written for this project. There is no chat server: Connect succeeds on the next Service(); what the
// client sends is recorded in ChatHost, and what ChatHost delivers reaches the listener on a later
// Service(). Every listener call happens inside Service(), as with the real client.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly Queue<Action> pending = new Queue<Action>();
        readonly int generation;

        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
            TransportProtocol = protocol;
            generation = ChatHost.Generation;
            State = ChatState.Uninitialized;
        }

        public ConnectionProtocol TransportProtocol { get; private set; }

        /// <summary>The chat region; kept, not used.</summary>
        public string ChatRegion { get; set; } = "EU";

        public ChatState State { get; private set; }

        /// <summary>True once connected (after the Service() that follows Connect) until disconnected.</summary>
        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        /// <summary>The user id given to Connect.</summary>
        public string UserId { get; private set; }

        /// <summary>Starts connecting as authValues.UserId; OnConnected follows on the next Service().</summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            UserId = authValues != null ? authValues.UserId : null;
            State = ChatState.ConnectingToNameServer;
            ChatHost.Connecting(this, appId, appVersion);
            pending.Enqueue(() =>
            {
                if (State != ChatState.ConnectingToNameServer)
                    return;
                SetState(ChatState.ConnectedToFrontEnd);
                listener.OnConnected();
            });
            return true;
        }

        /// <summary>Disconnects; OnDisconnected follows on the next Service().</summary>
        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting)
                return;
            State = ChatState.Disconnecting;
            pending.Enqueue(() =>
            {
                SetState(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        /// <summary>Sends what is pending to the listener: connection changes first, then, while connected, ChatHost's deliveries.</summary>
        public void Service()
        {
            if (generation != ChatHost.Generation)
                return;
            int count = pending.Count;
            for (int i = 0; i < count && pending.Count > 0; i++)
                pending.Dequeue()();
            if (CanChat && generation == ChatHost.Generation)
                ChatHost.DeliverPending(this, listener);
        }

        /// <summary>
        /// Sends a private message (recorded in ChatHost.SentPrivateMessages). As on Photon, the sender
        /// gets its own message back through OnPrivateMessage on the next Service(). Not connected: not
        /// sent, false.
        /// </summary>
        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, "SendPrivateMessage called while not connected to front end server.");
                return false;
            }
            if (string.IsNullOrEmpty(target))
            {
                listener.DebugReturn(DebugLevel.ERROR, "SendPrivateMessage parameters must be non-null and not empty.");
                return false;
            }
            ChatHost.RecordPrivateMessage(UserId, target, message);
            string channel = PrivateChannelName(target);
            string self = UserId;
            pending.Enqueue(() =>
            {
                if (CanChat)
                    listener.OnPrivateMessage(self, message, channel);
            });
            return true;
        }

        /// <summary>Sets this user's status for friends (recorded in ChatHost.OwnStatus). Not connected: false.</summary>
        public bool SetOnlineStatus(int status, object message)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, "SetOnlineStatus called while not connected to front end server.");
                return false;
            }
            ChatHost.RecordStatus(status, message);
            return true;
        }

        /// <summary>Adds users whose status updates this user wants (recorded in ChatHost.Friends, kept also when asked before connecting).</summary>
        public bool AddFriends(string[] friends)
        {
            if (friends == null || friends.Length == 0)
                return false;
            ChatHost.RecordFriends(friends);
            return true;
        }

        internal string PrivateChannelName(string otherUser)
        {
            return UserId + ":" + otherUser;
        }

        internal bool IsCurrent
        {
            get { return generation == ChatHost.Generation; }
        }

        void SetState(ChatState state)
        {
            State = state;
            listener.OnChatStateChange(state);
        }
    }
}
