/*
 * Shows one clan's details and lets the player join it or mark members to be kicked. Enabling the
 * component starts a chain of callbacks: clan info for ClanSystem.CurrentClanID, then logos, then
 * the player profile, then the member list. Each step runs only after the previous one succeeds
 * and stops with a logged error when it fails. The kick-out popup is shared by all member rows:
 * opening it attaches confirm and cancel listeners and a close hook on ClanSystem, and closing it
 * detaches them. Static delegates let outside code supply banned clans, record kicked IDs and
 * react to a join.
 */
namespace Selrolor.Social.Clans
{
    using System;
    using System.Collections.Generic;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;
    using TMPro;


    public class ClanDetailController : MonoBehaviour
    {      
        [SerializeField]
        Image ClanLogo = null;
        [SerializeField]
        TextMeshProUGUI ClanName = null;
        [SerializeField]
        TextMeshProUGUI ClanDescription = null;
        [SerializeField]
        TextMeshProUGUI ClanTrophyCount = null;
        [SerializeField]
        TextMeshProUGUI ClanRequiredTrophies = null;
        [SerializeField]
        TextMeshProUGUI ClanLocation = null;
        [SerializeField]
        TextMeshProUGUI ClanID = null;
        [SerializeField]
        TextMeshProUGUI ClanMembersCount = null;
        /// <summary>
        /// Placeholder text that is hidden once member data arrives.
        /// </summary>
        [SerializeField]
        TextMeshProUGUI downloadingMembersDataText;
        /// <summary>
        /// Left disabled until the members have loaded and the player has not been banned from this
        /// clan.
        /// </summary>
        [SerializeField]
        ConditionalOnPlayerInAClanActivation joinButtonActivator = null;

        [SerializeField]
        Button JoinButton = null;
        [SerializeField]
        ClanMemberListController memberList = null;

        [SerializeField]
        ClanKickOutConfirmationPopup kickOutPanel = null;
        /// <summary>
        /// The member shown in the open kick popup. It is read when confirm is pressed.
        /// </summary>
        ClanMemberInfo _memberToKick;
        [SerializeField]
        Button confirmKickoutButton = null;
        [SerializeField]
        Button cancelKickoutButton = null;
        /// <summary>
        /// Callback from the row that opened the popup. Each confirm or cancel path calls it with
        /// the result and then clears it.
        /// </summary>
        Action<bool> _onKickoutPopupReaction;

        [Inject]
        IClanInfoGetter ClanInfoGetter { get; set; }
        [Inject]
        IClanLogoGetter ClanLogoGetter { get; set; }
        [Inject]
        ILocationGetter LocationGetter { get; set; }
        [Inject]
        ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }
        [Inject]
        ICurrentPlayerInfoSetter PlayerInfoSetter { get; set; }
        [Inject]
        IPopup Popup { get; set; }
        [Inject]
        ILocalizationService LocalizationService { get; set; }

        /// <summary>
        /// Receives the member ID on confirmation. When nothing is attached, confirming reports
        /// failure to the row instead.
        /// </summary>
        public static Action<string> AddPlayersIdToKickedList;

        ClanInfo clanInfo;
        /// <summary>
        /// Supplies MaxMemberCount for the full-clan check in OnJoinClick.
        /// </summary>
        ClanCreationInfo clanCreationInfo;
        public static Action OnJoinedNewClan;

        /// <summary>
        /// Read only in OnReceivedClanMembers, so it holds whatever the banned-list response set by
        /// the time the members arrive.
        /// </summary>
        bool wasKickOutOfThatClan = false;
        /// <summary>
        /// Set from outside. It is called with a callback that receives the IDs of clans the player
        /// was banned from.
        /// </summary>
        public static Action<Action<List<string>>> GetListOfBannedClansFromPlayerProfile;


        void OnEnable()
        {
            // Runs on every enable, so the view is rebuilt for whichever clan is current at that
            // moment.
            ClanInfoGetter.GetClanInfo(ClanSystem.CurrentClanID, OnClanInforReceived);
        }
        void OnClanInforReceived(ClanInfo _clanInfo)
        {
            if(_clanInfo ==null)
            {
                Debug.LogError("Clan info couldn't be retrieved!");
                return;
            }

            clanInfo = _clanInfo;
            // The banned-list request starts here, alongside logo loading. Its result is consumed
            // only when the member list is built.
            CheckIfWasKickedOutOfClan();

            // The member cap comes from Default, not Develop.
            clanCreationInfo = ClanCreationInfo.Default;
            if (ClanLogoGetter.AreLogosReady())
            {
                OnLogosReady(true);                            
            }
            else
            {
                ClanLogoGetter.LoadLogos(OnLogosReady);
            }
           
        }

        void CheckIfWasKickedOutOfClan()
        {
            GetListOfBannedClansFromPlayerProfile(OnListOfBannedClansReceived);
        }

        void OnListOfBannedClansReceived(List<string> listOfBannedClans)
        {
            // A null or empty list means no bans, and the flag is reset so a value from an earlier
            // clan does not linger.
            if (listOfBannedClans == null || listOfBannedClans.Count == 0)
            {
                wasKickOutOfThatClan = false;
                return;
            }

            if(listOfBannedClans.Contains(clanInfo.ClanID))
            {
                wasKickOutOfThatClan = true;
            }else
            {
                wasKickOutOfThatClan = false;
            }
        }

        void OnLogosReady(bool _isSuccessful)
        {
            if (!_isSuccessful)
            {
                Debug.LogError("The logos couldn't be loaded from the server!!");
                return;
            }

            // The logo sprite is applied whenever it arrives. The name and description below are
            // set right away without waiting for it.
            ClanLogoGetter.GetLogo(clanInfo.Info.LogoID,
            (Sprite _logoSprite) => 
            {
                if(_logoSprite == null)
                {
                    Debug.LogError("The sprite logo couldn't be loaded!");
                    return;
                }
                if(ClanLogo != null)
                {
                    ClanLogo.sprite = _logoSprite;
                }               
            });

            ClanName.text = clanInfo.Info.ClanName;
            ClanDescription.text = clanInfo.Info.Description;

            if (PlayerInfoGetter.IsPlayerProfileReady())
            {
                OnPlayerProfileLoaded();
            }
            else
            {
                PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
            }
        }

        void OnPlayerProfileLoaded()
        {          
            // Removing before adding keeps a single OnJoinClick listener, even though this runs on
            // every enable.
            JoinButton.onClick.RemoveListener(OnJoinClick);
            JoinButton.onClick.AddListener(OnJoinClick);
            ClanInfoGetter.GetClanMembers(clanInfo.ClanID, OnReceivedClanMembers);
        }

       

        void OnReceivedClanMembers(List<ClanMemberInfo> _members, bool isSuccesfull)
        {
            if(!isSuccesfull)
            {
                Debug.LogError("Couldn't retrive members data!");
                return;
            }

            // Replaces the clan's member list with the fetched one instead of appending to it.
            clanInfo.AddMembers(_members);            
            ClanMembersCount.text = clanInfo.Members.Count.ToString();
            // Rows receive OpenKickOutConfirmationPopup, so any row's kick button routes into this
            // controller's shared popup.
            memberList.SetData(clanInfo.ClanID, clanInfo.Members, OpenKickOutConfirmationPopup);
            downloadingMembersDataText.gameObject.SetActive(false);
            // Joining stays unavailable for a clan the player was kicked from.
            if (!wasKickOutOfThatClan)
            {
                joinButtonActivator.enabled = true;
            }
        }

        void OpenKickOutConfirmationPopup(ClanMemberInfo memberToKick, Action<bool> callback)
        {
            // The callback is combined with any that is still attached. Every confirm or cancel
            // path invokes the combination and then sets it to null.
            _onKickoutPopupReaction += callback;
            _memberToKick = memberToKick;

            confirmKickoutButton.onClick.AddListener(OnConfirmKickOutButtonClick);

            cancelKickoutButton.onClick.AddListener(OnCancelKickOutButtonClick);
           
            kickOutPanel.Setup(memberToKick);
            // These tell ClanSystem a popup is open and give it a way to close the popup through
            // the cancel path.
            ClanSystem.PopupOpened = true;
            ClanSystem.CloseAdditionalPopup = OnCancelKickOutButtonClick;
        }

        void OnConfirmKickOutButtonClick()
        {         
            // Without a listener the kick cannot be recorded. The row is told it failed, and the
            // popup still closes.
            if(AddPlayersIdToKickedList == null)
            {
                Debug.LogError("[ClanMemberListElementView::OnKickedOutPressed] AddPlayerIdToKickedList has no listener!");
                _onKickoutPopupReaction(false);
                _onKickoutPopupReaction = null;
                CloseKickOutPopup();
                return;
            }

            // The ID is handed off before the row is told true, which switches that row to its
            // pending marker.
            AddPlayersIdToKickedList(_memberToKick.MemberID);
            _onKickoutPopupReaction(true);
            _onKickoutPopupReaction = null;
            CloseKickOutPopup();
        }


        void OnCancelKickOutButtonClick()
        {
            // Also reached through ClanSystem.CloseAdditionalPopup while the popup is open.
            _onKickoutPopupReaction(false);
            _onKickoutPopupReaction = null;
            CloseKickOutPopup();
        }

        /// <summary>
        /// Detaches both button listeners so the next popup does not fire these handlers twice. It
        /// also clears the ClanSystem hooks set on open.
        /// </summary>
        void CloseKickOutPopup()
        {
            confirmKickoutButton.onClick.RemoveListener(OnConfirmKickOutButtonClick);
            cancelKickoutButton.onClick.RemoveListener(OnCancelKickOutButtonClick);
            kickOutPanel.Close();
            ClanSystem.PopupOpened = false;
            ClanSystem.CloseAdditionalPopup = null;
        }

        void OnJoinClick()
        {
            // Checks run in this order: member data present, clan not full, enough trophies. Each
            // failure shows a localized popup and stops. For example, if MaxMemberCount were 50
            // and the clan had 50 members, the clan-full popup would show and trophies would never
            // be queried.
            if (clanInfo.Members == null)
            {
                Popup.Show(LocalizationService.GetTranslationByKey((int)LocKey.CLANS_JOIN_MEMBERS_MISSING));
                return;
            }
            if (clanInfo.Members.Count >= clanCreationInfo.MaxMemberCount)
            {
                Popup.Show(LocalizationService.GetTranslationByKey((int)LocKey.CLANS_JOIN_CLAN_FULL));
                return;
            }

            PlayerInfoGetter.GetCurrentPlayerTrophyCount((int _trophyCount) => 
            {
                // Equal counts pass: a requirement of 400 with 400 trophies lets the player join.
                if (clanInfo.Info.RequiredTrophies > _trophyCount)
                {
                    Popup.Show(LocalizationService.GetTranslationByKey((int)LocKey.CLANS_JOIN_NOT_ENOUGH_TROPHIES));
                    return;
                }
                PlayerInfoSetter.SetCurrentPlayerClanID(clanInfo.ClanID, OnSetPlayerOnClan);
            });
        }

        void OnSetPlayerOnClan(bool _isSuccessful)
        {
            if(!_isSuccessful)
            {
                Debug.LogErrorFormat("Impossible to have the player joining to the clan {0}!!", clanInfo.ClanID);
                return;
            }

            // Listeners of OnJoinedNewClan run before the joined clan's chat view is loaded.
            if (OnJoinedNewClan != null)
            {
                OnJoinedNewClan();
            }

            ClanSystem.LoadClanView(ClanView.Chat,false, clanInfo.ClanID);
        }
    }
}
