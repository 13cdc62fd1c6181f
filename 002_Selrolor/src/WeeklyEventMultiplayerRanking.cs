/*
 * Shows a paged, scrollable leaderboard for one weekly multiplayer event, switchable between the
 * yellow, green and polka-dot rankings by tab buttons. Update calls Refresh until the event's data
 * is present; Refresh loads the tab jersey sprites and stamina cost once, then fetches the
 * leaderboards and invokes the current ranking delegate. Each Show method fills the player's own
 * row and requests one page of scores, whose callback either rebuilds rankInfoList (BuildRanking)
 * or grows it at one end (AddRanking). The InfiniteVerticalScroll asks for rows through
 * OnCreateNewRow, which requests further pages near the edges of the loaded window, and starts
 * none while waitingBelvinia is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TdF;
using TdF.Player;
using TdF.Localization;
using FenvaLin.ResourcesManagement.Loading;

using Selrolor.Belvinia.Entities;
using System.Linq;
using TMPro;

public class WeeklyEventMultiplayerRanking : MonoBehaviour
{
	/// <summary>
	/// Key into GameDataManager's MultiEventsData; every lookup in this class goes through it.
	/// </summary>
	public TournamentType TournamentType;

	public Image SprintRankingJerseyImage;
	public Image TimeRankingJerseyImage;
	public Image MountainRankingJerseyImage;

	/// <summary>
	/// Guards the one-time sprite and stamina-cost setup in Refresh; ForceRefresh clears it so that
	/// setup runs again.
	/// </summary>
	private bool jerseySpritesLoadInitialized = false;

	/// <summary>
	/// Values line up with the indices of teamButtonList: tab 0 selects yellow, tab 1 green, and
	/// any other index polka.
	/// </summary>
	private enum EJersyType
	{
		YELLOW,
		GREEN,
		POLKA
	}

	/// <summary>
	/// Loaded window of leaderboard rows, ordered by consecutive row number; AddRanking trims it
	/// back to RANKINGS_ROWS_MAX after each page.
	/// </summary>
	public List<RankInfo> rankInfoList = new List<RankInfo>();
	public List<TeamButtonsTabs> teamButtonList = new List<TeamButtonsTabs>();
	public RankingDetailContainer PlayerRank;
	public TMPro.TextMeshProUGUI headerVictoriesOrPoints;
	public TMPro.TextMeshProUGUI competitionName;

	[SerializeField]
	private TMPro.TextMeshProUGUI staminaCost;

	private const int PAGE_SIZE = 30;
	private const int RANKINGS_ROWS_MAX = 90;

	/// <summary>
	/// Row numbers of the first and last loaded entries, or 0 when the list is empty; all paging
	/// offsets are derived from these two.
	/// </summary>
	private int FirstNumber { get { return rankInfoList.Count > 0 ? rankInfoList[0].number : 0; } }
	private int LastNumber { get { return rankInfoList.Count > 0 ? rankInfoList[rankInfoList.Count - 1].number : 0; } }

	/// <summary>
	/// The three-argument Show...Ranking overloads match this signature, so one delegate serves
	/// both a full rebuild (no arguments) and paging (onlyAdd true).
	/// </summary>
	private delegate void ShowRanking(
		bool onlyAdd = false,
		bool atTheEnd = false,
		bool withSound = false
	);

	private MultiplayerStateData multiplayerData;
	public InfiniteVerticalScroll rowContainer = null;
	private bool refreshed = false;

	private bool rowContainerInit = false;

	/// <summary>
	/// The callback and the yellow default are set here so the container can report rows and
	/// Refresh finds a non-null delegate on its first pass.
	/// </summary>
	private void Awake()
	{
		if (rowContainer == null)
		{
			rowContainer = GetComponentInChildren<InfiniteVerticalScroll>();
		}
		rowContainer.onCreateCallback = this.OnCreateNewRow;
		rowContainer.maxItem = RANKINGS_ROWS_MAX;
		currentShowRanking = ShowYellowRanking;
	}

	/// <summary>
	/// Listeners are cleared first so repeated enables do not stack handlers; jerseyTab copies i so
	/// each lambda keeps its own tab index.
	/// </summary>
	private void OnEnable()
	{
		for (int i = 0; i < teamButtonList.Count; i++)
		{
			var jerseyTab = i;
			teamButtonList[i].button.onClick.RemoveAllListeners();
			teamButtonList[i].button.onClick.AddListener(() =>
			{
				Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
				foreach (TeamButtonsTabs tab in teamButtonList)
				{
					tab.Disable();
				}
				teamButtonList[jerseyTab].Enable();
				// A click only swaps the highlighted tab and the delegate; it issues no fetch and
				// does not redraw the list itself.
				if (jerseyTab == (int)EJersyType.YELLOW)
				{
					currentShowRanking = ShowYellowRanking;
				}
				else if (jerseyTab == (int)EJersyType.GREEN)
				{
					currentShowRanking = ShowGreenRanking;
				}
				else
				{
					currentShowRanking = ShowPolkaRanking;
				}
			});
		}

		// Makes the next Update run Refresh again.
		refreshed = false;
	}

	private void Update()
	{
		if (!refreshed)
		{
			Refresh();
		}
	}

	/// <summary>
	/// Also clears the sprite flag, so the jersey sprites and stamina cost are reloaded along with
	/// the ranking.
	/// </summary>
	public void ForceRefresh()
	{
		refreshed = false;
		jerseySpritesLoadInitialized = false;
	}

	private void Refresh()
	{
		multiplayerData = GameDataManager.Instance.MultiplayerStateData;

		if (multiplayerData != null && 
			multiplayerData.MultiEventsData.ContainsKey(TournamentType) && 
			multiplayerData.MultiEventsData[TournamentType] != null && 
			multiplayerData.MultiEventsData[TournamentType].StaticData != null && 
			!jerseySpritesLoadInitialized)
		{
			jerseySpritesLoadInitialized = true;

			CompetitionType type = multiplayerData.MultiEventsData[TournamentType].StaticData.Type;
			
			string resource;
			
			// The sprite sheet follows the competition type: Italy rules and Tour de France have
			// their own sheets, every other type uses the third.
			if (type == CompetitionType.ITALY_RULES_COMPETITION)
				resource = "rankings-buttons-italy";
			else if (type == CompetitionType.TOUR_DE_FRANCE)
				resource = "rankings-buttons-tdf";
			else
				resource = "rankings-buttons-lv";
			
			string jerseyId;
			
			if(TimeRankingJerseyImage != null)
			{
				jerseyId = "time";
				
				SpriteLoader.LoadSprite(TimeRankingJerseyImage, resource, jerseyId);
			}

			if (MountainRankingJerseyImage != null)
			{
				jerseyId = "mountain";
				
				SpriteLoader.LoadSprite(MountainRankingJerseyImage, resource, jerseyId);
			}

			if (SprintRankingJerseyImage != null)
			{
				jerseyId = "sprint";
				
				SpriteLoader.LoadSprite(SprintRankingJerseyImage, resource, jerseyId);
			}

			var cost = multiplayerData.MultiEventsData[TournamentType].StaticData.StaminaCost;

			if (staminaCost != null)
			{
				staminaCost.text = cost.ToString();
			}
		}

		// refreshed is set before the fetch is started so Update does not issue it again while it
		// is pending; the completion calls the delegate with default arguments, which rebuilds the
		// list from row 1.
		if (multiplayerData != null && multiplayerData.MultiEventsData.ContainsKey(TournamentType) && multiplayerData.MultiEventsData[TournamentType] != null && currentShowRanking != null)
		{
			refreshed = true;
			if (multiplayerData.MultiEventsData[TournamentType].StaticData != null)
			{
				competitionName.text = LocalizationManager.Instance.GetLocalizedString(multiplayerData.MultiEventsData[TournamentType].StaticData.EventName);
			}

			multiplayerData.MultiEventsData[TournamentType].FetchCurrentLeaderboardsAndRanks(() =>
			{
				currentShowRanking();
			});
		}
	}

	/// <summary>
	/// Current ranking view; each Show method reassigns it to itself so later paging stays on the
	/// same jersey.
	/// </summary>
	ShowRanking currentShowRanking;

	/// <summary>
	/// Forwards with every flag false: a rebuild from the top, without sound.
	/// </summary>
	public void ShowYellowRanking()
	{
		ShowYellowRanking(false, false, false);
	}

	/// <summary>
	/// The player's own rank and score come from the event data, independent of which page is
	/// loaded.
	/// </summary>
	public void ShowYellowRanking(bool onlyAdd = false, bool atTheEnd = false, bool withSound = false)
	{
		currentShowRanking = ShowYellowRanking;

		if (withSound)
		{
			Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		}

		headerVictoriesOrPoints.text = LocalizationManager.Instance.GetLocalizedString("ID_RANK_VICTORIES");
		PlayerRank.labelRanking.text = multiplayerData.MultiEventsData[TournamentType].YellowRank.ToString();
		PlayerRank.labelRider.text = PlayerProfile.Instance.UniqueTeamName;

		PlayerRank.labelTime.text = multiplayerData.MultiEventsData[TournamentType].YellowScore.ToString();
		SpriteLoader.LoadSprite(PlayerRank.flagImage, "flagssmall-gfx", GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality);
		SpriteLoader.LoadSprite(PlayerRank.jerseyImage, "teamjerseys-gfx", GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey.JerseyDataId.ToString());

		// Set before the request and cleared in BuildRanking or AddRanking; while set,
		// OnCreateNewRow starts no new page.
		waitingBelvinia = true;
		if (onlyAdd)
		{
			// Appending: with rows 1..30 loaded, skip 30 and take 30 fetch rows 31..60. Prepending
			// with FirstNumber 46: skip 15, take 30 fetch rows 16..45; with FirstNumber 11: skip
			// 0, take 10 fetch rows 1..10.
			int skip = atTheEnd ? LastNumber : Mathf.Max(0, FirstNumber - 1 - PAGE_SIZE);
			int take = atTheEnd ? PAGE_SIZE : Mathf.Min(FirstNumber - 1, PAGE_SIZE);
			multiplayerData.MultiEventsData[TournamentType].GetYellowScores(take, skip, delegate (List<Score> scores) { AddRanking(scores, atTheEnd); });
		}
		else
		{
			multiplayerData.MultiEventsData[TournamentType].GetYellowScores(PAGE_SIZE, 0, delegate (List<Score> scores) { BuildRanking(scores); });
		}
	}

	#region Green ranking 

	public void ShowGreenRanking()
	{
		ShowGreenRanking(false, false, false);
	}

	/// <summary>
	/// Same flow as the yellow view, with green rank and score and a points header; the scores are
	/// copied into a new list before being passed on.
	/// </summary>
	public void ShowGreenRanking(bool onlyAdd = false, bool atTheEnd = false, bool withSound = false)
	{
		currentShowRanking = ShowGreenRanking;

		if (withSound)
		{
			Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		}

		headerVictoriesOrPoints.text = LocalizationManager.Instance.GetLocalizedString("ID_RANKINGS_POINTS");
		PlayerRank.labelRanking.text = multiplayerData.MultiEventsData[TournamentType].GreenRank.ToString();
		PlayerRank.labelRider.text = PlayerProfile.Instance.UniqueTeamName;

		PlayerRank.labelTime.text = multiplayerData.MultiEventsData[TournamentType].GreenScore.ToString();
		SpriteLoader.LoadSprite(PlayerRank.flagImage, "flagssmall-gfx", GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality);
		SpriteLoader.LoadSprite(PlayerRank.jerseyImage, "teamjerseys-gfx", GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey.JerseyDataId.ToString());

		waitingBelvinia = true;
		if (onlyAdd)
		{
			int skip = atTheEnd ? LastNumber : Mathf.Max(0, FirstNumber - 1 - PAGE_SIZE);
			int take = atTheEnd ? PAGE_SIZE : Mathf.Min(FirstNumber - 1, PAGE_SIZE);
			multiplayerData.MultiEventsData[TournamentType].GetGreenScores(take, skip, delegate (List<Score> scores) { AddRanking(new List<Score>(scores), atTheEnd); });
		}
		else
		{
			multiplayerData.MultiEventsData[TournamentType].GetGreenScores(PAGE_SIZE, 0, delegate (List<Score> scores) { BuildRanking(new List<Score>(scores)); });
		}
	}

	#endregion

	#region Polka ranking 

	public void ShowPolkaRanking()
	{
		ShowPolkaRanking(false, false, false);
	}

	/// <summary>
	/// Same flow as the green view, reading the polka rank, score and scores.
	/// </summary>
	public void ShowPolkaRanking(bool onlyAdd = false, bool atTheEnd = false, bool withSound = false)
	{
		currentShowRanking = ShowPolkaRanking;

		if (withSound)
		{
			Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		}

		headerVictoriesOrPoints.text = LocalizationManager.Instance.GetLocalizedString("ID_RANKINGS_POINTS");
		PlayerRank.labelRanking.text = multiplayerData.MultiEventsData[TournamentType].PolkaRank.ToString();
		PlayerRank.labelRider.text = PlayerProfile.Instance.UniqueTeamName;

		PlayerRank.labelTime.text = multiplayerData.MultiEventsData[TournamentType].PolkaScore.ToString();
		SpriteLoader.LoadSprite(PlayerRank.flagImage, "flagssmall-gfx", GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality);
		SpriteLoader.LoadSprite(PlayerRank.jerseyImage, "teamjerseys-gfx", GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey.JerseyDataId.ToString());

		waitingBelvinia = true;
		if (onlyAdd)
		{
			int skip = atTheEnd ? LastNumber : Mathf.Max(0, FirstNumber - 1 - PAGE_SIZE);
			int take = atTheEnd ? PAGE_SIZE : Mathf.Min(FirstNumber - 1, PAGE_SIZE);
			multiplayerData.MultiEventsData[TournamentType].GetPolkaScores(take, skip, delegate (List<Score> scores) { AddRanking(new List<Score>(scores), atTheEnd); });
		}
		else
		{
			multiplayerData.MultiEventsData[TournamentType].GetPolkaScores(PAGE_SIZE, 0, delegate (List<Score> scores) { BuildRanking(new List<Score>(scores)); });
		}
	}

	#endregion

	/// <summary>
	/// Row index past which no more entries are fetched at the end; int.MaxValue means the end of
	/// the leaderboard has not been seen.
	/// </summary>
	int lastLeaderboardRanking = int.MaxValue;

	/// <summary>
	/// Replaces the whole window with the first page; the container is paused while the old rows
	/// are torn down and restarted (or initialised) afterwards.
	/// </summary>
	private void BuildRanking(List<Score> rankings)
	{
		rowContainer.Pause();
		// A short page marks the end: 12 scores give 11, so once LastNumber is 12 the check 11 <
		// 11 in OnCreateNewRow fails and no further page is requested.
		if (rankings.Count < PAGE_SIZE)  
		{
			lastLeaderboardRanking = rankings.Count - 1;
		}
		else
		{
			lastLeaderboardRanking = int.MaxValue;
		}
		// Row objects from the previous window are destroyed before the list is cleared.
		for (int i = 0; i < rankInfoList.Count; i++)
		{
			if (rankInfoList[i].detail != null)
			{
				rankInfoList[i].detail.gameObject.SetActive(false);
				Destroy(rankInfoList[i].detail.gameObject);
			}
		}
		rankInfoList.Clear();
		for (int i = 0; i < rankings.Count; i++)
		{
			string nationality = null, teamName = string.Empty;
			int jersey = -1;

			// A missing profile or key leaves the defaults: no nationality, jersey -1, empty team
			// name. Jersey must parse as an int, and each Score must carry Rank and Value.
			var profile = rankings[i].Profile;
			if (profile != null && profile.Properties != null)
			{
				nationality = profile.Properties.ContainsKey("Nationality") ? profile.Properties["Nationality"].ToString() : null;
				jersey = profile.Properties.ContainsKey("Jersey") ? int.Parse(profile.Properties["Jersey"].ToString()) : -1;
				teamName = profile.Properties.ContainsKey("UniqueTeamName") ? profile.Properties["UniqueTeamName"].ToString() : string.Empty;
			}

			// number is the 1-based row position the scroll view asks for; rank is the server's
			// rank, kept separately.
			rankInfoList.Add(new RankInfo(i + 1, rankings[i].Rank.Value, teamName, rankings[i].Value.Value, jersey, nationality, null));
		}
		UpdateMaxRowValue();
		// Init runs only once the container is active in the hierarchy; until then
		// rowContainerInit stays false and the next build tries again.
		if (!rowContainerInit)
		{
			if (rowContainer.gameObject.activeInHierarchy)
			{
				rowContainer.Init();
				rowContainerInit = true;
			}
		}
		else
		{
			rowContainer.Restart();
		}

		waitingBelvinia = false;

	}

	/// <summary>
	/// Merges one page into the window, at the end or at the start, keeping numbers consecutive,
	/// then updates the container's row count.
	/// </summary>
	private void AddRanking(List<Score> rankings, bool atTheEnd)
	{
		if (atTheEnd)
		{
			// Taken from LastNumber before this page is appended.
			if (rankings.Count < PAGE_SIZE)
			{
				lastLeaderboardRanking = LastNumber + rankings.Count;
			}
			for (int i = 0; i < rankings.Count; i++)
			{
				string nationality = null, teamName = string.Empty;
				int jersey = -1;

				var profile = rankings[i].Profile;
				if (profile != null && profile.Properties != null)
				{
					nationality = profile.Properties.ContainsKey("Nationality") ? profile.Properties["Nationality"].ToString() : null;
					jersey = profile.Properties.ContainsKey("Jersey") ? int.Parse(profile.Properties["Jersey"].ToString()) : -1;
					teamName = profile.Properties.ContainsKey("UniqueTeamName") ? profile.Properties["UniqueTeamName"].ToString() : string.Empty;
				}

				// LastNumber grows with each Add, so the rows get consecutive numbers after the
				// current last one.
				rankInfoList.Add(new RankInfo(LastNumber + 1, rankings[i].Rank.Value, teamName, rankings[i].Value.Value, jersey, nationality, null));
			}
			// Appending drops the oldest rows from the front to stay within RANKINGS_ROWS_MAX.
			if (rankInfoList.Count > RANKINGS_ROWS_MAX)
			{
				rankInfoList.RemoveRange(0, rankInfoList.Count - RANKINGS_ROWS_MAX);
			}
		}
		else
		{
			// Walks the page backwards and inserts each row at index 0, each numbered FirstNumber
			// - 1: with FirstNumber 31, a page of 30 gets numbers 30 down to 1 in ascending order.
			for (int i = rankings.Count - 1; i >= 0; i--)
			{
				string nationality = null, teamName = string.Empty;
				int jersey = -1;

				var profile = rankings[i].Profile;
				if (profile != null && profile.Properties != null)
				{
					nationality = profile.Properties.ContainsKey("Nationality") ? profile.Properties["Nationality"].ToString() : null;
					jersey = profile.Properties.ContainsKey("Jersey") ? int.Parse(profile.Properties["Jersey"].ToString()) : -1;
					teamName = profile.Properties.ContainsKey("UniqueTeamName") ? profile.Properties["UniqueTeamName"].ToString() : string.Empty;
				}

				rankInfoList.Insert(0, new RankInfo(FirstNumber - 1, rankings[i].Rank.Value, teamName, rankings[i].Value.Value, jersey, nationality, null));
			}
			// Prepending drops rows from the back, beyond the first RANKINGS_ROWS_MAX.
			if (rankInfoList.Count > RANKINGS_ROWS_MAX)
			{
				rankInfoList.RemoveRange(RANKINGS_ROWS_MAX, rankInfoList.Count - RANKINGS_ROWS_MAX);
			}
		}
		UpdateMaxRowValue();

		waitingBelvinia = false;
	}

	bool waitingBelvinia = false;

	/// <summary>
	/// Called by the scroll container for each row it builds; it first decides whether to page,
	/// then fills the row from rankInfoList.
	/// </summary>
	private void OnCreateNewRow(RectTransform rect, int elementNumber)
	{
		// With rows 31..120 loaded, element 40 satisfies 40 < 61 and prepends rows 1..30.
		// Otherwise a row within the last PAGE_SIZE of LastNumber appends, as long as the end is
		// not reached.
		if (FirstNumber > 1 && elementNumber < FirstNumber + PAGE_SIZE && !waitingBelvinia)
		{
			currentShowRanking(true);
		}

		else if (LastNumber - 1 < lastLeaderboardRanking && elementNumber > LastNumber - PAGE_SIZE && !waitingBelvinia)
		{
			currentShowRanking(true, true);
		}

		// Linear search by row number; elementNumber must be in the loaded window or rankInfo
		// stays null.
		RankInfo rankInfo = null;
		for (int i = 0; i < rankInfoList.Count; i++)
		{
			if (rankInfoList[i].number == elementNumber)
			{
				rankInfo = rankInfoList[i];
				break;
			}
		}

		rankInfo.detail = rect.GetComponent<RankingDetailContainer>();
		rankInfo.detail.Build(elementNumber, rankInfo.rank, rankInfo.team, rankInfo.value, rankInfo.jerseyId, rankInfo.nationality);
	}

	/// <summary>
	/// The container may build rows up to the last loaded number.
	/// </summary>
	private void UpdateMaxRowValue()
	{
		rowContainer.maxItem = LastNumber;
	}

	/// <summary>
	/// One leaderboard row: its position, server rank, team, score, jersey, nationality, and the
	/// row component once OnCreateNewRow has built it.
	/// </summary>
	[System.Serializable]
	public class RankInfo
	{
		public int number = 0;
		public int rank = 0;
		public string team = string.Empty;
		public int value = 0;
		public int jerseyId = -1;
		public string nationality = string.Empty;
		public RankingDetailContainer detail = null;

		public RankInfo(int newNumber, int newRank, string newTeam, int newValue, int newJerseyId, string newNationality, RankingDetailContainer newDetail)
		{
			number = newNumber;
			rank = newRank;
			team = newTeam;
			value = newValue;
			detail = newDetail;
			jerseyId = newJerseyId;
			nationality = newNationality;
		}
	}
}
