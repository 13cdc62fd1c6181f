using System;
using System.Collections.Generic;
using Selrolor.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanAdvancedSearchController : MonoBehaviour
    {
        [SerializeField] private InputField nameExtractInput;
        [SerializeField] private Button searchButton;
        [SerializeField] private Button clanLeaderboardButton;
        [SerializeField] private LocationCarousel locationCarousel;
        [SerializeField] private TwoButtonsRangeCarousel membersFromCarousel;
        [SerializeField] private TwoButtonsRangeCarousel membersToCarousel;
        [SerializeField] private TwoButtonsRangeCarousel requiredTrophiesCarousel;
        [SerializeField] private SwitchButton onlyClansICanJoinButton;
        
        /// <summary>
        /// Holds the defaults loaded in OnPlayerProfileLoaded; it is null until then, and the
        /// handlers below bail out while it is null.
        /// </summary>
        private ClanCreationInfo clanCreationInfo;
        /// <summary>
        /// -1 means the trophy count has not arrived; OnSearchClick refuses to search with the join
        /// toggle on while it is still -1.
        /// </summary>
        private int playerTrophyCount = -1;
        /// <summary>
        /// Stays empty until the clan ID callback runs; an empty ID also keeps the leaderboard
        /// button hidden.
        /// </summary>
        private string playerClanID = String.Empty;
        
        [Inject] private ILocalizationService LocalizationService { get; set; }
        [Inject] private IClanFilter ClanFilter { get; set; }
        [Inject] private ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }
        [Inject] private ILocationGetter LocationGetter { get; set; }
        [Inject] private ILocationSetter LocationSetter { get; set; }
        
        /// <summary>
        /// The profile may already be cached; otherwise the same setup runs once LoadPlayerProfile
        /// calls back.
        /// </summary>
        private void OnEnable()
        {
            if (PlayerInfoGetter.IsPlayerProfileReady())
            {
                OnPlayerProfileLoaded();
            }
            else
            {
                PlayerInfoGetter.LoadPlayerProfile(OnPlayerProfileLoaded);
            }
        }

        
        /// <summary>
        /// Both getter calls take callbacks, so the carousel setup below may run before
        /// playerTrophyCount or playerClanID are filled in.
        /// </summary>
        private void OnPlayerProfileLoaded()
        {
            PlayerInfoGetter.GetCurrentPlayerTrophyCount((_trophyCount) =>
            {
                // A negative count is treated as a failed lookup and leaves playerTrophyCount at
                // -1.
                if (_trophyCount < 0)
                {
                    Debug.LogError("The player trophy couldn't be retrieved!!");
                    return;
                }

                playerTrophyCount = _trophyCount;
            });
            
            PlayerInfoGetter.GetCurrentPlayerClanID((_clanID, _isSuccessful) =>
            {
                if (!_isSuccessful)
                {
                    Debug.LogError("The ClanID couldn't be retrieved!!");
                    return;
                }

                if (clanLeaderboardButton != null)
                {
                    // The button is shown only for players who belong to a clan.
                    clanLeaderboardButton.gameObject.SetActive(_clanID != String.Empty);
                    playerClanID = _clanID;
                    // Removing before adding keeps a single listener even when this setup runs
                    // again on a later enable.
                    clanLeaderboardButton.onClick.RemoveListener(OnClanLeaderboardTabClick);
                    clanLeaderboardButton.onClick.AddListener(OnClanLeaderboardTabClick);
                }
                else
                {
                    Debug.LogWarning("The clan leaderboard tab button is not assigned!!");
                }
            });

            clanCreationInfo = ClanCreationInfo.Default;
            
            // Location
            locationCarousel.SetElements(LocationGetter.GetLocations());
            locationCarousel.SetCurrentElement(LocationGetter.GetCurrentLocationArrayIndex());
            // Keeps the carousel in step when the location is changed elsewhere; the listener is
            // removed in OnDisable.
            LocationSetter.AddListener(OnLocationChanged);

            // Members        
            membersFromCarousel.SetLimits(0, clanCreationInfo.MaxMemberCount, 1);
            membersFromCarousel.onElementChange += OnMemberFromFilterChanged;

            membersToCarousel.SetLimits(0, clanCreationInfo.MaxMemberCount, 1);
            // The upper bound starts at ClanConstants.MAX_MEMBER_COUNT, while its limit comes from
            // clanCreationInfo.MaxMemberCount.
            membersToCarousel.CurrentElement = ClanConstants.MAX_MEMBER_COUNT;
            membersToCarousel.onElementChange += OnMemberToFilterChanged;
            
            // Trophies
            requiredTrophiesCarousel.SetLimits(0, clanCreationInfo.MaxTrophies, clanCreationInfo.TrophiesIncrement);
            
            // Available
            onlyClansICanJoinButton.SetLabels(LocalizationService.GetTranslationByKey(LKeys.advancedSearchYes), LocalizationService.GetTranslationByKey(LKeys.advancedSearchNo));
            onlyClansICanJoinButton.onSwitch += OnOnlyClansICanJoinClick;
            
            // Paired with the RemoveListener in OnDisable.
            searchButton.onClick.AddListener(OnSearchClick);
        }
        
        private void OnClanLeaderboardTabClick()
        {
            // Uses the clan ID stored by the clan ID callback in OnPlayerProfileLoaded.
            ClanSystem.LoadClanView(ClanView.VsClanLeaderboard, false, playerClanID);
        }

        private void OnLocationChanged(string _locationID)
        {
            // The passed ID is not used; the index is re-read from LocationGetter.
            locationCarousel.SetCurrentElement(LocationGetter.GetCurrentLocationArrayIndex());
        }

        private void OnDisable()
        {
            searchButton.onClick.RemoveListener(OnSearchClick);
            LocationSetter.RemoveListener(OnLocationChanged);
        }
        /// <summary>
        /// Switching the toggle on drops any bound sitting at the maximum member count by one, so
        /// the range excludes full-size clans; with MaxMemberCount 50, a 50..50 range becomes
        /// 49..49. Switching it off changes nothing.
        /// </summary>
        private void OnOnlyClansICanJoinClick(bool isOn)
        {
            if (isOn && clanCreationInfo != null)
            {
                if (membersFromCarousel.CurrentElement == clanCreationInfo.MaxMemberCount)
                {
                    membersFromCarousel.CurrentElement = clanCreationInfo.MaxMemberCount - 1;
                }

                if (membersToCarousel.CurrentElement == clanCreationInfo.MaxMemberCount)
                {
                    membersToCarousel.CurrentElement = clanCreationInfo.MaxMemberCount - 1;
                }
            }
        }

        /// <summary>
        /// If the new upper bound falls below the lower bound, the lower bound is pulled down to
        /// match; from 10 with the upper bound moved to 8 gives 8..8. When both bounds end at the
        /// maximum with the join toggle on, the toggle is flipped off.
        /// </summary>
        private void OnMemberToFilterChanged(int memberTo)
        {
            if (clanCreationInfo == null)
            {
                return;
            }

            if (memberTo < membersFromCarousel.CurrentElement)
            {
                membersFromCarousel.CurrentElement = memberTo;
            }
            
            if (membersToCarousel.CurrentElement == clanCreationInfo.MaxMemberCount 
                && membersFromCarousel.CurrentElement == clanCreationInfo.MaxMemberCount
                && onlyClansICanJoinButton.IsOn)
            {
                onlyClansICanJoinButton.Switch();
            }
        }
        
        /// <summary>
        /// Mirror of OnMemberToFilterChanged: raising the lower bound above the upper pushes the
        /// upper bound up, so 20 as the upper bound with the lower moved to 25 gives 25..25.
        /// </summary>
        private void OnMemberFromFilterChanged(int memberFrom)
        {
            if (clanCreationInfo == null)
            {
                return;
            }
            
            if (memberFrom > membersToCarousel.CurrentElement)
            {
                membersToCarousel.CurrentElement = memberFrom;
            }
            
            if (membersToCarousel.CurrentElement == clanCreationInfo.MaxMemberCount 
                && membersFromCarousel.CurrentElement == clanCreationInfo.MaxMemberCount
                && onlyClansICanJoinButton.IsOn)
            {
                onlyClansICanJoinButton.Switch();
            }
        }
        private void OnSearchClick()
        {
            // The location is saved before the checks below, so it is kept even when the search is
            // aborted.
            LocationSetter.SetLocation(locationCarousel.CurrentElement.id);

            if (clanCreationInfo == null)
            {
                Debug.LogError("The clan requirement info is not available when pressing OnSearch button");
                return;
            }

            // The trophy count is needed only for the join filter, so a missing count blocks the
            // search only while the toggle is on.
            if (onlyClansICanJoinButton.IsOn && playerTrophyCount == -1)
            {
                Debug.LogError("The the player trophies is not available when pressing OnSearch button");
                return;
            }
            
            List<ClanFilter> filters = new List<ClanFilter>();
            
            // Name
            string nameToExtract = nameExtractInput.text.Trim();
            // Names are matched upper-cased with Contains; blank or whitespace-only input adds no
            // name filter.
            if (nameToExtract.Length > 0)
            {
                string upperCaseName = nameToExtract.ToUpper();
                filters.Add(new ClanFilter(FilterParameter.Name, FilterComparer.Contains, upperCaseName));
            }

            // Location
            filters.Add(new ClanFilter(FilterParameter.Location, FilterComparer.Equal, locationCarousel.CurrentElement.id.ToString()));

            // Members
            int memberFilterFrom = membersFromCarousel.CurrentElement;
            // A lower bound of 0 is raised to 1, so empty clans never match; a 0..50 range is sent
            // as 1..50.
            if (memberFilterFrom < 1)
            {
                memberFilterFrom = 1;
            }
            
            filters.Add(new ClanFilter(FilterParameter.MemberCount, FilterComparer.Between, memberFilterFrom.ToString(), membersToCarousel.CurrentElement.ToString()));
            
            // Trophies
            if (onlyClansICanJoinButton.IsOn)
            {
                // Keeps only clans whose trophy count is at most the player's own count.
                filters.Add(new ClanFilter(FilterParameter.TrophyCount, FilterComparer.LessOrEqualThan, playerTrophyCount.ToString()));
            }

            // A value of 0 adds no filter; a positive value adds a lower bound, which can combine
            // with the filter above into a range.
            if (requiredTrophiesCarousel.CurrentElement > 0)
            {
                filters.Add(new ClanFilter(FilterParameter.TrophyCount, FilterComparer.MoreOrEqualThan, requiredTrophiesCarousel.CurrentElement.ToString()));
            }

            // The list view is loaded only when the filter service calls OnFilterSetCallback.
            ClanFilter.SetCurrentFilter(new ClanBriefFilter(filters), OnFilterSetCallback);
        }

        private void OnFilterSetCallback()
        {
            ClanSystem.LoadView(ClanView.List, false);
        }
    }
}
