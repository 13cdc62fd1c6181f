// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): no chat server, but an in-process hub of channels. A client
// connects and subscribes on its next Service(); PublishMessage reaches every client subscribed to the channel (the
// sender too) on that client's next Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum DebugLevel
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Online = 2;
    }

    public class AuthenticationValues
    {
        public string UserId { get; private set; }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }

    public interface IChatClientListener
    {
        void OnChatStateChange(ChatState state);
        void OnConnected();
        void OnDisconnected();
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
    }

    public class ChatClient
    {
        static readonly Dictionary<string, List<ChatClient>> s_Channels = new Dictionary<string, List<ChatClient>>();

        readonly IChatClientListener m_Listener;
        readonly Queue<Action> m_Pending = new Queue<Action>();
        readonly List<string> m_Channels = new List<string>();
        string m_UserId;

        public ChatState State { get; private set; }

        public ChatClient(IChatClientListener listener)
        {
            m_Listener = listener;
            State = ChatState.Uninitialized;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            m_UserId = authValues != null ? authValues.UserId : null;
            SetState(ChatState.ConnectingToFrontEnd);
            m_Pending.Enqueue(delegate {
                SetState(ChatState.ConnectedToFrontEnd);
                m_Listener.OnConnected();
            });
            return true;
        }

        // Delivers what happened since the last call.
        public void Service()
        {
            while (m_Pending.Count > 0)
                m_Pending.Dequeue()();
        }

        public bool Subscribe(string[] channels)
        {
            if (State != ChatState.ConnectedToFrontEnd)
                return false;
            foreach (string channel in channels)
            {
                List<ChatClient> subscribers;
                if (!s_Channels.TryGetValue(channel, out subscribers))
                    s_Channels[channel] = subscribers = new List<ChatClient>();
                if (!subscribers.Contains(this))
                    subscribers.Add(this);
                m_Channels.Add(channel);
            }
            bool[] results = Array.ConvertAll(channels, c => true);
            m_Pending.Enqueue(delegate { m_Listener.OnSubscribed(channels, results); });
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (channels == null || State != ChatState.ConnectedToFrontEnd)
                return false;
            Leave(channels);
            m_Pending.Enqueue(delegate { m_Listener.OnUnsubscribed(channels); });
            return true;
        }

        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook)
        {
            List<ChatClient> subscribers;
            if (State != ChatState.ConnectedToFrontEnd || !m_Channels.Contains(channelName) || !s_Channels.TryGetValue(channelName, out subscribers))
                return false;
            string sender = m_UserId;
            foreach (ChatClient client in subscribers)
            {
                client.m_Pending.Enqueue(delegate {
                    client.m_Listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
                });
            }
            return true;
        }

        // No friends list here: nobody is told.
        public bool SetOnlineStatus(int status)
        {
            return State == ChatState.ConnectedToFrontEnd;
        }

        public void Disconnect()
        {
            if (State != ChatState.ConnectedToFrontEnd)
                return;
            Leave(m_Channels.ToArray());
            SetState(ChatState.Disconnecting);
            m_Pending.Enqueue(delegate {
                SetState(ChatState.Disconnected);
                m_Listener.OnDisconnected();
            });
        }

        void Leave(string[] channels)
        {
            foreach (string channel in channels)
            {
                m_Channels.Remove(channel);
                List<ChatClient> subscribers;
                if (s_Channels.TryGetValue(channel, out subscribers))
                    subscribers.Remove(this);
            }
        }

        void SetState(ChatState state)
        {
            State = state;
            m_Listener.OnChatStateChange(state);
        }
    }
}
