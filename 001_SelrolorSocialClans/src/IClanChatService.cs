using System;
using System.Collections.Generic;
using Selrolor.UI;

namespace Selrolor.Social.Clans
{
    public interface IClanChatService : IServiceListDataProvider
    {
        void InitChatService(Action _onChatServiceInitialized);
        void SetNewMessage(string _message, Action<bool> _onMessageStored);
        void AddOnDisconnectedListener(Action _onDisconnected);
        void AddMessagesReceivedListener(Action<List<ClanChatMessageData>> _onMessagesReady);
        void RemoveListeners();
        void UnSubscribe();
    }
}
