/*
 * Connects the current player to a Photon Chat channel named after their clan ID, and serves the
 * clan's chat history from Belvinia. InitChatService first waits for the player profile and
 * fetches the member info. It then creates a ChatClient with this component as listener and
 * connects; OnConnected subscribes to the clan channel, and OnSubscribed marks the service ready
 * and calls the init callback. Update must keep calling Service so Photon can deliver these
 * callbacks. New messages are both stored through a Belvinia coroutine and published as JSON, and
 * incoming JSON becomes ClanChatMessageData for the single messages listener.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using System.Collections.Generic;
using System;

using Selrolor.Belvinia.Common.Exceptions;
using Selrolor.Belvinia.Entities;
using Selrolor.UI;

namespace Selrolor.Social.Clans
{
  public class ClanChatBelviniaAndPhoton : MonoBehaviour, IChatClientListener,
                                                          IClanChatService
  {
    /// <summary>
    /// Created only after member info arrives and null until then, which is what Update, Disconnect
    /// and UnSubscribe check before using it.
    /// </summary>
    private ChatClient chatClient;

    private string chatName = string.Empty;

    private Action onChatServiceInitialized;
    /// <summary>
    /// Set true in OnSubscribed and false on disconnect or unsubscribe; callers read it through
    /// IsChatServiceReady.
    /// </summary>
    private bool isChatServiceReady;

    /// <summary>
    /// A single listener slot: AddOnDisconnectedListener replaces it, while CloseChatService
    /// appends DestroyClient to whatever is stored.
    /// </summary>
    private Action onDisconnected;
    public Action<List<ClanChatMessageData>> onMessagesReady;
    /// <summary>
    /// Holds only the latest history request's callback, so a second GetSomeElements call before
    /// the first reply sends both replies to the newer callback.
    /// </summary>
    private OnReceivedListCallback onChatHistoryReceived;

    private ClanMemberInfo playerInfo;
    /// <summary>
    /// Channels reported by OnSubscribed; UnSubscribe passes this same array back to Photon.
    /// </summary>
    public string[] connectedChanel;

    [Zenject.Inject]
    private IPopup Popup
    { get; set; }

    [Zenject.Inject]
    private ILocalizationService LocalizationService
    { get; set; }

    [Zenject.Inject]
    private ICurrentPlayerInfoGetter PlayerInfoGetter
    { get; set; }



    void Start()
    {

    }

    void Update()
    {
      if (chatClient != null)
      {
        // Photon Chat only sends, receives and raises listener callbacks from inside Service, so
        // without this per-frame call no connect, subscribe or message event would arrive.
        chatClient.Service();
      }
    }

    /// <summary>
    /// The callback fires from OnSubscribed, after the profile load, member lookup, connect and
    /// subscribe steps have all completed.
    /// </summary>
    public void InitChatService(Action _onChatServiceInitialized)
    {
      onChatServiceInitialized = _onChatServiceInitialized;

      if (PlayerInfoGetter.IsPlayerProfileReady())
      {
        OnPlayerProfileLoaded();
      }
      else
      {
        PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
      }
    }

    private void OnPlayerProfileLoaded()
    {
      PlayerInfoGetter.GetCurrentPlayerMemberInfo((ClanMemberInfo _playerInfo) =>
      {
        // A null member info stops the chain here with a popup, so the client is never created and
        // the init callback never fires.
        if (_playerInfo == null)
        {
          Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerProfileCouldntBeReceived));
        }
        else
        {
          playerInfo = _playerInfo;
          chatClient = new ChatClient(this);
          // The member ID becomes the Photon user ID, and OnApplicationFocus reuses it when
          // reconnecting.
          chatClient.Connect("YOUR_PHOTON_CHAT_APP_ID", "1.0", new AuthenticationValues(playerInfo.MemberID));
        }
      });
    }


    public bool IsChatServiceReady()
    {
      return isChatServiceReady;
    }

    public void GetElementCount(Action<int> _onElementCountReceived)
    {
      if (_onElementCountReceived != null)
      {
        // Always reports -1, whatever the history size.
        _onElementCountReceived(-1);
      }
    }

    /// <summary>
    /// Only _first is forwarded to Belvinia; _count is not used. The clan ID comes from playerInfo,
    /// so InitChatService must have delivered member info first.
    /// </summary>
    public void GetSomeElements(int _count, int _first, OnReceivedListCallback _onChatHistoryReceivedFromBelvinia)
    {
      if (playerInfo == null)
      {
        Debug.LogError("The chat service should be initialized before" +
          " trying to get chat elements!!... Make sure that the chat service is ready by" +
          " receiving the callback of the IClanChatService.InitChatService method");
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerProfileMissed));
        return;
      }

      onChatHistoryReceived = _onChatHistoryReceivedFromBelvinia;

      // Runs the request on the shared coroutine handler; the reply lands in
      // OnBelviniaChatHistoryReceived.
      MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetClanChatHistory(playerInfo.ClanID, _first, OnBelviniaChatHistoryReceived));
    }

    private void OnBelviniaChatHistoryReceived(List<Message> _messages, bool _isSuccessful)
    {
      // On failure only a popup is shown, and the stored history callback is not called.
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.ChatHistoryCantBeObtained));
      }
      else
      {
        List<IGetNumber> chatListMessages = new List<IGetNumber>();

        for (int i = 0; i < _messages.Count; i++)
        {
          // Each entry is flagged short when its body length is strictly below
          // CHAT_SHORT_MESSAGE_LENGTH. It is marked as mine when the sender equals the player's
          // member ID, and numbered by its position i in the reply, so the first message gets 0.
          // Created must hold a value, since Value on an empty nullable throws.
          chatListMessages.Add(new ClanChatMessageData(
                                                        _messages[i].Sender,
                      Convert.ToString(_messages[i].Properties["message_name"]),
                                                        _messages[i].Body,
                                                        _messages[i].Body.Length < ClanConstants.CHAT_SHORT_MESSAGE_LENGTH,
                                                        _messages[i].Sender == playerInfo.MemberID,
                                                        _messages[i].Created.Value.ToLocalTime(),
                                                        i));
        }

        if (onChatHistoryReceived != null)
        {
          onChatHistoryReceived(chatListMessages);
        }
      }
    }

    /// <summary>
    /// Sends the message two ways: to Belvinia storage, whose result goes to _onMessageStored, and
    /// as a live Photon publish. The publish does not wait for the storage result and needs
    /// chatClient to exist.
    /// </summary>
    public void SetNewMessage(string _message, Action<bool> _onMessageStored)
    {
      if (playerInfo == null)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerProfileMissed));
      }
      else
      {
        MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.SetClanMessage(playerInfo.ClanID, playerInfo.MemberID, playerInfo.MemberName, _message, _onMessageStored));

        ClanChatMessageData newChatMessageData = new ClanChatMessageData(playerInfo.MemberID,
                                                                         playerInfo.MemberName,
                                                                         _message,
                                                                         _message.Length < ClanConstants.CHAT_SHORT_MESSAGE_LENGTH,
                                                                         System.DateTime.Now);
        // The channel name is the clan ID, matching the subscription made in OnConnected, so other
        // members receive this JSON in OnGetMessages.
        chatClient.PublishMessage(playerInfo.ClanID,
                                  JsonUtility.ToJson(newChatMessageData),
                                  false);
      }
    }

    public void AddOnDisconnectedListener(Action _onDisconnected)
    {
      onDisconnected = _onDisconnected;
    }

    public void AddMessagesReceivedListener(Action<List<ClanChatMessageData>> _onMessagesReady)
    {
      onMessagesReady = _onMessagesReady;
    }

    public void RemoveListeners()
    {
      //Do nothing
    }

    /// <summary>
    /// Photon calls this after Connect succeeds; subscribing to the clan channel then leads to
    /// OnSubscribed.
    /// </summary>
    public void OnConnected()
    {
      chatClient.Subscribe(new string[] { playerInfo.ClanID });
    }

    /// <summary>
    /// Marks the service not ready and posts a notice built from the member name and the localized
    /// left-the-chat text. It then runs the disconnect listener, which after CloseChatService
    /// includes DestroyClient.
    /// </summary>
    public void OnDisconnected()
    {
      chatClient.SetOnlineStatus(ChatUserStatus.Offline);
      isChatServiceReady = false;

      ClanChatMessageData disconnectedMessage = new ClanChatMessageData(
                                                        string.Empty,
                                                        string.Empty,
                                                        playerInfo.MemberName + " " + LocalizationService.GetTranslationByKey((int)LocKey.HasLeftTheChat),
                                                        true,
                                                        System.DateTime.Now);

      chatClient.PublishMessage(playerInfo.ClanID,
                                JsonUtility.ToJson(disconnectedMessage),
                                false);

      if (onDisconnected != null)
      {
        onDisconnected();
      }
    }

    /// <summary>
    /// Messages are dropped when no listener is registered. Each payload must be a JSON string like
    /// the ones SetNewMessage publishes, and the mine flag is recomputed by comparing its MemberID
    /// with the local player's.
    /// </summary>
    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
      if (onMessagesReady != null)
      {
        List<ClanChatMessageData> receivedMessages = new List<ClanChatMessageData>();

        foreach (var message in messages)
        {
          ClanChatMessageData receivedMessage = JsonUtility.FromJson<ClanChatMessageData>((string)message);

          receivedMessage.SetMine(receivedMessage.MemberID == playerInfo.MemberID);

          receivedMessages.Add(receivedMessage);
        }

        onMessagesReady(receivedMessages);
      }
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
      connectedChanel = channels;
      chatClient.SetOnlineStatus(ChatUserStatus.Online);
      // Readiness is tied to the subscribe reply rather than the connect, so the init callback
      // only fires once the clan channel is joined.
      isChatServiceReady = true;

      if (onChatServiceInitialized != null)
      {
        onChatServiceInitialized();
      }
    }

    public void OnUnsubscribed(string[] channels)
    {
      chatClient.SetOnlineStatus(ChatUserStatus.Offline);
      isChatServiceReady = false;
    }

    public void DebugReturn(DebugLevel level, string message)
    {

    }

    public void OnChatStateChange(ChatState state)
    {

    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {

    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {

    }

    public void Disconnect()
    {
      if (chatClient != null)
      {
        chatClient.Disconnect();
      }
    }

    public void UnSubscribe()
    {
      if (chatClient != null)
      {
        chatClient.Unsubscribe(connectedChanel);
      }
    }

    void OnApplicationQuit()
    {
      // Leaves the subscribed channels before the application closes.
      UnSubscribe();
    }

    void OnApplicationFocus(bool focus)
    {
      // On regaining focus, reconnects with the same member ID when the client is not connected to
      // the front end; a successful reconnect runs OnConnected and resubscribes.
      if (focus == true && chatClient != null)
      {
        if (chatClient.State != ChatState.ConnectedToFrontEnd)
        {
          chatClient.Connect("YOUR_PHOTON_CHAT_APP_ID",
                             "1.0",
                             new AuthenticationValues(playerInfo.MemberID));
        }
      }
    }

    /// <summary>
    /// Adds DestroyClient to the disconnect listener before disconnecting, so this GameObject is
    /// destroyed only once Photon reports the disconnect through OnDisconnected.
    /// </summary>
    public void CloseChatService()
    {
        DebugClans.LogMethod(DebugTopic.CLAN_CHAT);
        onDisconnected += this.DestroyClient;
        this.chatClient.Disconnect();
    }

    private void DestroyClient()
    {
        GameObject.Destroy(this.gameObject);
    }
}
}
