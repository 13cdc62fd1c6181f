/*
 * Drives the chat screen for the player's own clan. On enable it loads the profile if needed and
 * reads the player's clan ID. It then fetches the clan info, which fills the header texts, loads
 * the logo and starts the chat service; messages then arrive through OnMessagesReceived into the
 * scroll list. Posting disables the input field until the service reports a result. The leave
 * button either leaves at once or, for the owner, first checks the member count and shows a
 * blocking popup when others remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanChatController : MonoBehaviour
    {
        public static string PlayersNick { get; set; }
        [SerializeField] private Selrolor.UI.DynamicScrollerController ClanChatList;
        public Selrolor.UI.DynamicScrollerController _ClanChatList => ClanChatList;
        [SerializeField] private Button ClanEfficiencyButton;
        [SerializeField] private Button LeaveButton;
        [SerializeField] private Image ClanLogoView;
        [SerializeField] private Button clanLeaderboardButton;
        
        public InputField PostMessage;

        [SerializeField] private TextMeshProUGUI abandonClanText;
        [SerializeField] private TextMeshProUGUI ClanName;
        [SerializeField] private TextMeshProUGUI ClanDescription;
        [SerializeField] private TextMeshProUGUI TrophiesCount;
        [SerializeField] private TextMeshProUGUI NextChestEnds;
        [SerializeField] private TextMeshProUGUI WelcomeMessage;
        [SerializeField] private TextMeshProUGUI ClanLocation;

        [Inject] private ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }
        [Inject] private IClanInfoGetter ClanInfoGetter { get; set; }
        [Inject] private IClanLogoGetter logoGetter;
        [Inject] private IClanChatService ClanChatProvider { get; set; }
        [Inject] private ILocalizationService LocalizationService { get;set; }
        [Inject] private ILocationGetter LocationGetter { get; set; }
        [Inject] private ICurrentPlayerInfoSetter PlayerInfoSetter { get;set; }
        
        [Inject] private Selrolor.UI.IPopup Popup { get; set; }
        public Selrolor.UI.IPopup _Popup => Popup;
        
        /// <summary>
        /// Set by OnClanInfoReceived; the button handlers and the logo lookup read it, so they rely
        /// on clan info having arrived.
        /// </summary>
        private ClanInfo clanInfo;
        /// <summary>
        /// Text posted as the first chat message when the previous view was clan creation; this
        /// class only reads it.
        /// </summary>
        public static string AfterCreationMessage;

        [SerializeField] private GameObject cannotCloseClanPopup;
        [SerializeField] private Button cannotCloseClanConfirmationButton;
        
        /// <summary>
        /// The ownership status is read before the leave/close label is chosen, so the label
        /// matches the branch OnLeaveClick will take.
        /// </summary>
        private void OnEnable()
        {
            WelcomeMessage.text = LocalizationService.GetTranslationByKey(LKeys.clanChatWelcome);

            if (PlayerInfoGetter.IsPlayerProfileReady())
            {
                OnPlayerProfileLoaded();
            }
            else
            {
                PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
            }

            ClanSystem.ReadClubOwnershipStatus();
            SetAbandonTextAccordinglyToRole();
        }

        /// <summary>
        /// Owners get the close-clan label and other members the leave label, matching the two
        /// branches of OnLeaveClick.
        /// </summary>
        private void SetAbandonTextAccordinglyToRole()
        {
            if (ClanSystem.clanOwner)
            {
                abandonClanText.text = LocalizationService.GetTranslationByID("ID_CLANS_DETAIL_CLOSE_CLAN");
            }
            else
            {
                abandonClanText.text = LocalizationService.GetTranslationByID("ID_CLANS_DETAIL_LEAVE");
            }
        }

        /// <summary>
        /// Runs directly or as the LoadLogos callback and reads clanInfo, which OnClanInfoReceived
        /// sets before calling it. A null sprite or a missing logo image leaves the view unchanged.
        /// </summary>
        private void OnLogosReady(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                Debug.LogError("The logos couldn't be loaded from the server!!");
                return;
            }
            
            logoGetter.GetLogo(clanInfo.Info.LogoID, (Sprite _logoSprite) =>
            {
                if (_logoSprite == null)
                {
                    Debug.LogError("The sprite logo couldn't be loaded!");
                    return;
                }

                if (ClanLogoView != null)
                {
                    ClanLogoView.sprite = _logoSprite;
                }
            });
        }
        
        private void OnPlayerProfileLoaded()
        {
            DebugClans.LogMethod(DebugTopic.CLAN_CHAT);
            
            PlayerInfoGetter.GetCurrentPlayerClanID(OnCurrentPlayerClanIDRecieved);
        }

        /// <summary>
        /// A failed lookup or an empty clan ID stops here and requests nothing. Otherwise clan info
        /// is fetched and the chat listeners are registered ahead of the chat service start in
        /// OnClanInfoReceived.
        /// </summary>
        private void OnCurrentPlayerClanIDRecieved(string _clanID, bool _isSuccessful)
        {
            DebugClans.Log(DebugTopic.CLAN_CHAT, $"About to retrieve the clan {_clanID} info");
            
            if (!_isSuccessful)
            {
                Debug.LogError("The ClanID couldn't be retrieved!!");
                return;
            }

            if (_clanID == String.Empty)
            {
                Debug.LogError("The player doesn't have any clan, and the chat is being tried to be opened!!");
                return;
            }
        
            ClanInfoGetter.GetClanInfo(_clanID, OnClanInfoReceived);
            ClanChatProvider.AddMessagesReceivedListener(OnMessagesReceived);
            ClanChatProvider.AddOnDisconnectedListener(OnDisconnect);
        }

        private void OnClanLeaderboardTabClick()
        {
            ClanSystem.LoadClanView(ClanView.VsClanLeaderboard, false, clanInfo.ClanID);
        }

        /// <summary>
        /// Clears the list and detaches from the chat service, so a later enable starts with an
        /// empty list and fresh listeners.
        /// </summary>
        private void OnDisable()
        {
            DebugClans.LogMethod(DebugTopic.CLAN_CHAT);
            
            ClanChatList.Reset();
            ClanChatProvider.RemoveListeners();
            ClanChatProvider.UnSubscribe();
        }
        
        public void OnDisconnect()
        {
            // Posting stays disabled after a disconnect; only the message-stored callbacks turn it
            // back on.
            PostMessage.interactable = false;
            _Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(LKeys.chatErrorOnDisconnect));
        }

        /// <summary>
        /// Callback when the Service for retrieving the Clan
        /// Information has finished.
        /// </summary>
        /// <param name="_clanInfo">Clan information associated to
        /// the Player's Clan ID.</param>
        public void OnClanInfoReceived(ClanInfo _clanInfo)
        {
            // A null result shows an error popup and stops before any header or chat setup.
            if (_clanInfo == null)
            {
                Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(LKeys.clanInfoWasNotAbleToBeRetrieved));
                return;
            }

            clanInfo = _clanInfo;
            // Publishes the clan ID on ClanSystem for other views.
            ClanSystem.myClansID = clanInfo.ClanID;

            if (logoGetter.AreLogosReady())
            {
                OnLogosReady(true);
            }
            else
            {
                logoGetter.LoadLogos(OnLogosReady);
            }
            
            // The text assignments are wrapped so that an exception from missing text objects is
            // logged instead of skipping the button and chat setup below.
            try
            {
                ClanName.text = clanInfo.Info.ClanName;
                ClanDescription.text = clanInfo.Info.Description;
                TrophiesCount.text = clanInfo.Info.RequiredTrophies.ToString();
                ClanLocation.text = LocalizationService.GetTranslationByID(LocationGetter.GetLocation(clanInfo.Info.LocationID).name);
                
                // Without chest info, NextChestEnds keeps whatever text it already had.
                if (_clanInfo.NextChestInfo != null)
                {
                    NextChestEnds.text = $"{LocalizationService.GetTranslationByKey(LKeys.chatNextChestEnds)} " +
                                        $"{FormatUtils.GetRemainingTime(_clanInfo.NextChestInfo.TimeLimit, LocalizationService)}";
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Left scene and trying to set text mesh pro: " + e.Message);
            }

            // Removing before adding keeps one listener per button even when clan info is received
            // again.
            LeaveButton.onClick.RemoveListener(OnLeaveClick);
            LeaveButton.onClick.AddListener(OnLeaveClick);
            ClanEfficiencyButton.onClick.RemoveListener(OpenClanEfficencyScreen);
            ClanEfficiencyButton.onClick.AddListener(OpenClanEfficencyScreen);

            // The chat service starts last, after the message and disconnect listeners were
            // registered in OnCurrentPlayerClanIDRecieved.
            ClanChatProvider.InitChatService(OnChatServiceInitialized);
        }

        private void OpenClanEfficencyScreen()
        {
            ClanSystem.LoadClanView(ClanView.Detail, true, clanInfo.ClanID);
        }

        /// <summary>
        /// When coming from clan creation, the stored creation message is posted first, and list
        /// setup waits for OnFirstMessageStored. Otherwise the list is initialised at once and
        /// posting is enabled.
        /// </summary>
        private void OnChatServiceInitialized()
        {
            if (ClanSystem.PreviousView == ClanView.Create)
            {
                ClanChatProvider.SetNewMessage(AfterCreationMessage, OnFirstMessageStored);
            }
            else
            {
                _ClanChatList.Init(ClanChatProvider, true, 0, null);
                AddPostMessageListener();
            }
        }

        public void AddPostMessageListener()
        {
            // Removing before adding keeps exactly one end-edit listener.
            PostMessage.onEndEdit.RemoveListener(OnPostMessage);
            PostMessage.onEndEdit.AddListener(OnPostMessage);
        }

        /// <summary>
        /// Empty or whitespace-only text is ignored; otherwise the input is locked until
        /// OnNewMessageStored runs.
        /// </summary>
        public void OnPostMessage(string message)
        {
            if (string.IsNullOrEmpty(message) || message.Trim() == string.Empty)
            {
                return;
            }
            
            PostMessage.interactable = false;
            ClanChatProvider.SetNewMessage(message, OnNewMessageStored);
        }
        
        /// <summary>
        /// A failure re-enables the input but keeps the typed text so it can be sent again; success
        /// clears it.
        /// </summary>
        private void OnNewMessageStored(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                PostMessage.interactable = true;
                _Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(LKeys.chatErrorGeneral));
                return;
            }
            
            PostMessage.text = string.Empty;
            PostMessage.interactable = true;
        }
        
        /// <summary>
        /// On failure the list is not initialised and no post listener is added.
        /// </summary>
        private void OnFirstMessageStored(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                _Popup.ShowAndLogError(LocalizationService.GetTranslationByKey(LKeys.chatErrorGeneral));
                return;
            }
            
            PostMessage.text = string.Empty;
            PostMessage.interactable = true;
            _ClanChatList.Init(ClanChatProvider, true, 0, null);
            AddPostMessageListener();
        }

        /// <summary>
        /// A negative number on the first message marks the batch as unnumbered, since new messages
        /// start at -1. Such a batch is sorted by creation time and numbered on from the list's
        /// LastNumber: LastNumber 10 with three messages gives 11, 12 and 13. Only the first
        /// message is checked, so a batch is taken as all numbered or all unnumbered.
        /// </summary>
        public void OnMessagesReceived(List<ClanChatMessageData> _messages)
        {
            if (_messages[0].GetNumber() < 0)
            {
                _messages.Sort((ClanChatMessageData a, ClanChatMessageData b) =>
                {
                    return a.CreationTime.CompareTo(b.CreationTime);
                });

                int lastNumber = _ClanChatList.LastNumber;

                foreach (ClanChatMessageData message in _messages)
                {
                    lastNumber++;
                    message.SetNumber(lastNumber);
                }
            }

            _ClanChatList.AddAndScrollAtTheEnd(_messages.Cast<Selrolor.UI.IGetNumber>().ToList());
        }

        /// <summary>
        /// Non-owners leave at once; owners first fetch the member list.
        /// </summary>
        private void OnLeaveClick()
        {
            if (!ClanSystem.clanOwner)
            {
                PlayerInfoSetter.CurrentPlayerLeavesClan(clanInfo.ClanID, OnClanLeaved);
            }
            else
            {
                ClanInfoGetter.GetClanMembers(clanInfo.ClanID, OnLeaveClick_OnGetClanInfo);
            }
        }
        
        /// <summary>
        /// A count above one means the owner plus other members, so closing is blocked with a
        /// popup; an owner alone leaves normally. A failed member lookup shows a popup.
        /// </summary>
        private void OnLeaveClick_OnGetClanInfo(List<ClanMemberInfo> membersInfo, bool isSuccessful)
        {
            if (isSuccessful)
            {
                if (membersInfo.Count > 1)
                {
                    OpenCannotCloseClanPopup();
                }
                else
                {
                    PlayerInfoSetter.CurrentPlayerLeavesClan(clanInfo.ClanID, OnClanLeaved);
                }
            }
            else
            {
                Popup.Show(LocalizationService.GetTranslationByKey(LKeys.chooseEmblemMembersListWasNotAbleToBeLoaded));
            }
        }
        
        /// <summary>
        /// Registers the close action on ClanSystem so the popup can also be closed from outside
        /// this class; CloseCannotCloseClanPopup undoes each of these steps.
        /// </summary>
        private void OpenCannotCloseClanPopup()
        {
            ClanSystem.PopupOpened = true;
            ClanSystem.CloseAdditionalPopup = CloseCannotCloseClanPopup;
            cannotCloseClanConfirmationButton.onClick.AddListener(CloseCannotCloseClanPopup);
            cannotCloseClanPopup.SetActive(true);
        }

        private void CloseCannotCloseClanPopup()
        {
            ClanSystem.PopupOpened = false;
            ClanSystem.CloseAdditionalPopup = null;
            cannotCloseClanConfirmationButton.onClick.RemoveListener(CloseCannotCloseClanPopup);
            cannotCloseClanPopup.SetActive(false);
        }
        
        /// <summary>
        /// On success the cached profile, clan data, clan info, ownership flag and market requests
        /// and donations are cleared before returning to the clan list. On failure the error is
        /// only logged and the chat view stays.
        /// </summary>
        private void OnClanLeaved(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                Debug.LogError("Was impossible to leave the Clan!!");
                return;
            }

            PlayerInfoGetter.ClearPlayerProfile();
            PlayerInfoGetter.ClearClanData();
            ClanInfoGetter.ClearCacheClanInfo();
            ClanSystem.SetAsNotClanOwner();
            ClanSystem.ClearMarketRequestsAndDonations();
            ClanSystem.LoadView(ClanView.List, false);
        }
    }
}
