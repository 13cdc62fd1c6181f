/*
 * Drives the clan list screen. On enable it waits for the clan logos and fetches any saved filter.
 * With no saved filter it falls back to the player's current location plus the member-count limit,
 * and it passes the chosen filter to the list service before initializing the scroller. For a
 * default search that returns few or no clans, OnClanListInitialized widens the search first to
 * English-speaking locations and then to every clan with 1 to 50 members, appending the extra
 * results. The search button replaces the filter with a name or location search. Disabling clears
 * the saved filter, resets the scroller and detaches the search handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Selrolor.UI;
using Zenject;

namespace Selrolor.Social.Clans
{
    public class ClanListController : MonoBehaviour
    {
        /// <summary>
        /// Result count below which a default search is widened to more regions.
        /// </summary>
        private const int LOOK_IN_DIFFERENT_REGIONS_IF_BELOW = 20;

        [SerializeField]
        UnityEngine.UI.Button ClanLeaderboardButton;

        [SerializeField]
        InputField SearchBox;

        [SerializeField]
        Button Search;

        [SerializeField]
        private DynamicScrollerController ClanBriefList;

        [Inject] private ILocationGetter LocationGetter { get; set; }
        [Inject] private ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }
        [Inject] private IClanListService ClanServiceProvider { get; set; }
        [Inject] IClanLogoGetter logoGetter;
        [Inject] private IClanFilter ClanFilter { get; set; }
        private string playerClanID = string.Empty;
        /// <summary>
        /// Progress through the English-speaking locations. After a combined search over all of
        /// them it is set to the list's length, which marks them all as tried.
        /// </summary>
        int englishSpeakingCountriersIndex = 0;
        /// <summary>
        /// True when a saved filter was supplied. In that case the list is never widened
        /// automatically.
        /// </summary>
        bool filterFromAdvancedSearchClick;
        /// <summary>
        /// Value of the Location condition in the active filter. That location is skipped while
        /// widening.
        /// </summary>
        string currentFilteredLocation;
        private void OnEnable()
        {
            if (logoGetter.AreLogosReady())
            {
                OnLogosReady(true);
            }
            else
            {
                logoGetter.LoadLogos(OnLogosReady);
            }
		}

		/// <summary>
		/// The success flag is ignored, so the filter is requested even when the logos failed to
		/// load.
		/// </summary>
		void OnLogosReady(bool succesfull)
		{
            ClanFilter.GetCurrentFilter(OnFilterReceived);
		}

		void OnFilterReceived(ClanBriefFilter filterToApply)
        {
            // A null or empty saved filter means no advanced search was made, so the player's own
            // location is searched instead.
            if (filterToApply == null || filterToApply.filters == null || filterToApply.filters.Count == 0)
            {
                filterFromAdvancedSearchClick = false;
                filterToApply = new ClanBriefFilter(FilterParameter.Location, LocationGetter.GetCurrentLocationID().ToString(), true);
            }
            else
            {
                filterFromAdvancedSearchClick = true;
            }

            // If there are several Location conditions, the last one wins.
            for (int i = 0; i < filterToApply.filters.Count; i++)
            {
                if (filterToApply.filters[i].parameter == FilterParameter.Location)
                {
                    currentFilteredLocation = filterToApply.filters[i].value;
                }
            }

            // Added on every enable and paired with the removal in OnDisable.
            Search.onClick.AddListener(OnSearchClick);
            ClanServiceProvider.SetFilter(filterToApply, OnFilterSetCallback);
		}

        void OnFilterSetCallback()
        {
            // Only the default search passes OnClanListInitialized, so only that search reacts to
            // its result count.
            if (!filterFromAdvancedSearchClick)
            {
                ClanBriefList.Init(ClanServiceProvider, false, 0, OnClanListInitialized);
            }
            else
            {
                ClanBriefList.Init(ClanServiceProvider, false, 0);
            }
        }
        
        private void OnClanListInitialized(int count)
        {
            // No results: all English-speaking locations are searched at once, and the index jumps
            // to the end so this branch cannot repeat. Because the filter flag is still false, the
            // new count comes back here. For example, with 5 such locations and 0 clans found, the
            // index becomes 5. If the next search then yields 8 clans, the branch below resets the
            // index to 0 and appends clans from anywhere.
            if (count == 0)
            {
                var englishSpeakingCountries = LocationGetter.GetEnglishSpeakerLocations();
                if (englishSpeakingCountriersIndex < englishSpeakingCountries.Count)
                {
                    List<ClanFilter> currentFilters = new List<ClanFilter>();
                    for (int i = 0; i < englishSpeakingCountries.Count; i++)
                    {
                        currentFilters.Add(new ClanFilter(FilterParameter.Location, FilterComparer.Equal, englishSpeakingCountries[i]));
                    }
                    englishSpeakingCountriersIndex = englishSpeakingCountries.Count;

                    ClanServiceProvider.SetFilter(new ClanBriefFilter(currentFilters), OnFilterSetCallback);
                }
            }
            else if (count < LOOK_IN_DIFFERENT_REGIONS_IF_BELOW)//then id like to search for more clans
            {
                // Fewer than twenty results: while untried English-speaking locations remain, the
                // location at the current index is compared with the one already searched.
                var englishSpeakingCountries = LocationGetter.GetEnglishSpeakerLocations();
                if (englishSpeakingCountries.Count > englishSpeakingCountriersIndex)
                {
                    //skips currenlty filtered country
                    if (englishSpeakingCountries[englishSpeakingCountriersIndex].Equals(currentFilteredLocation))
                    {
                        // That location's clans are already listed, so the index advances and the
                        // check reruns, using the last shown number plus one as the count.
                        englishSpeakingCountriersIndex++;
                        RecallGettingEnglishScpeakersClans();
                    }
                    else
                    {
                        // Otherwise all English-speaking locations are searched together, and the
                        // results are appended. The index jumps to the end, so if the total is
                        // still below twenty the next pass takes the search-everywhere branch.
                        List<ClanFilter> currentFilters = new List<ClanFilter>();
                        for (int i = 0; i < englishSpeakingCountries.Count; i++)
                        {
                            currentFilters.Add(new ClanFilter(FilterParameter.Location, FilterComparer.Equal, englishSpeakingCountries[i]));
                        }
                        englishSpeakingCountriersIndex = englishSpeakingCountries.Count;

                        ClanServiceProvider.SetFilter(new ClanBriefFilter(currentFilters), OnEnglishFilterSetCallback);
                    }
                }
                else
                {
                    //land back to populating selecting clans with 50 or less members
                    englishSpeakingCountriersIndex = 0;
                    // Only the member-count condition remains, so location is no longer
                    // restricted.
                    List<ClanFilter> currentFilters = new List<ClanFilter>
                    {
                        new ClanFilter(FilterParameter.MemberCount, FilterComparer.Between, "1", "50")
                    };

                    ClanServiceProvider.SetFilter(new ClanBriefFilter(currentFilters), OnLookForClansEverwhere);
                }
            }
        }

        void OnLookForClansEverwhere()
        {
            // Appends the results to the list. EndingCallback does nothing, so widening stops
            // here.
            ClanBriefList.AskForMoreClans(ClanBriefList.AddAtTheEnd, EndingCallback);
        }

        void OnEnglishFilterSetCallback()
        { 
            ClanBriefList.AskForMoreClans(ClanBriefList.AddAtTheEnd, RecallGettingEnglishScpeakersClans);
        }

        void EndingCallback()
        {
        }

        void RecallGettingEnglishScpeakersClans()
        {
            // LastNumber is used as the zero-based number of the last shown entry, so with entries
            // 0 to 11 this passes 12.
            OnClanListInitialized(ClanBriefList.LastNumber+1);
        }

        void OnSearchClick()
        {
            // Resetting both values lets a new search widen again from the first English-speaking
            // location.
            englishSpeakingCountriersIndex = 0;
            filterFromAdvancedSearchClick = false;
            ClanBriefFilter filter;
            // Blank or whitespace-only text searches the current location, and any other text
            // searches by name in upper case. Both searches keep the 1 to 50 member condition and
            // can be widened.
            if (string.IsNullOrEmpty(SearchBox.text) || SearchBox.text.Trim() == string.Empty)
            {
                filter = new ClanBriefFilter(FilterParameter.Location, LocationGetter.GetCurrentLocationID().ToString(), true, FilterComparer.Equal);
            }
            else
            {
                filter = new ClanBriefFilter(FilterParameter.Name, SearchBox.text.ToUpper(), true, FilterComparer.Equal);
            }
            ClanServiceProvider.SetFilter(filter, OnFilterSetCallback);
        }

        void OnDisable()
        {
            // Clearing the saved filter makes the next enable start from the default location
            // search, unless a new filter has been set by then.
            ClanFilter.ClearFilter();
            ClanBriefList.Reset();
            Search.onClick.RemoveListener(OnSearchClick);

        }
    }   
}
