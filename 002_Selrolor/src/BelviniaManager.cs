using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.Social.Clans;
using FenvaLin.ResourcesManagement;
using TdF.Localization;
using TdF.Player;
using UnityEngine;

/// <summary>
/// The game's calls to the Belvinia server that are not the player's own data: settings, leagues and head-to-head rivals.
/// </summary>
public class BelviniaManager : Singleton<BelviniaManager>
{
	public static bool ADDITIONAL_LOGIN_ENABLED = false;

	private const string CyclistStatisticsFileLabel = "CyclistStatistics";
	private const string InvalidatedIAPTransactionsKey = "BELVINIA_INVALIDATED_IAP_TRANSACTIONS";
	private const int BestLeaguePlayersCount = 50;
	private const int MaxRivalsAwaitingTheirTurn = 10;
	private const int HeadToHeadMatchHours = 24;
	private const string HeadToHeadMessageBody = "HeadToHead";
	private static readonly string[] RivalProfileFields = { "name", "properties" };

	private LeagueLeaderboard mainLeagueLeaderboard;
	private PlayerLeagueInfo playerLeague;
	private List<Score> playerLeagueGroupScores = new List<Score>();
	private List<Score> bestLeaguePlayersScores = new List<Score>();
	private bool leaguesDataInitialized;
	private bool leaguesDataLoading;

	private readonly List<HeadToHeadRivalData> rivals = new List<HeadToHeadRivalData>();
	private HeadToHeadRivalData currentHeadToHeadRival;
	private HeadToHeadRivalData headToHeadResultToShow;
	private bool headToHeadDataInitialized;

	private Dictionary<int, Dictionary<string, object>> cyclistStatistics = new Dictionary<int, Dictionary<string, object>>();

	private string PlayerProfileId
	{
		get { return Singleton<PlayerProfile>.Instance.GetProfile().Id; }
	}

	#region Errors
	/// <summary>Whether the last check of the server (InternetConnectionTest) failed to reach it.</summary>
	public bool NoInternetDetected { get; private set; }

	public void SetNoInternetDetected(bool detected)
	{
		NoInternetDetected = detected;
	}

	public void HandleErrors(Exception ex, Action<Exception> errorCallback = null)
	{
		Debug.LogWarning("BelviniaManager::HandleErrors - " + (ex != null ? ex.ToString() : "unknown error"));
		if (errorCallback != null)
		{
			errorCallback(ex);
		}
	}
	#endregion

	#region Settings
	public void GetAdditionalLoginSettings(Action<IList<Setting>> onSuccess, Action<Exception> onFail)
	{
		StartCoroutine(GetSettings("ADDI_LOG_SETTING", onSuccess, onFail));
	}

	public void GetClubSettings(Action<IList<Setting>> onSuccess, Action<Exception> onFail)
	{
		StartCoroutine(GetSettings("CLUB_SETTING_TDF_CLUBS_ENABLED", onSuccess, onFail));
	}

	private IEnumerator GetSettings(string label, Action<IList<Setting>> onSuccess, Action<Exception> onFail)
	{
		Criteria criteria = new Criteria();
		criteria.SetFieldFilter(ResourceFields.Label, label);
		IRequest<IList<Setting>> request = Registry.SettingResourceRequestFactory.PrepareGetResourcesRequest(criteria);
		yield return request.Send();
		if (request.IsSuccessful)
		{
			onSuccess(request.Result);
		}
		else
		{
			HandleErrors(request.Error, onFail);
		}
	}
	#endregion

	#region Cyclists
	/// <summary>
	/// Reads the cyclists' statistics file (a JSON array of rows with a CyclistId) into rows by cyclist id.
	/// </summary>
	public void LoadCyclistStatisticsData()
	{
		StartCoroutine(LoadCyclistStatisticsDataCoroutine());
	}

	private IEnumerator LoadCyclistStatisticsDataCoroutine()
	{
		IRequest<FileHandler> resourceRequest = Registry.FileResourceRequestFactory.PrepareGetResourceByLabelRequest(CyclistStatisticsFileLabel);
		yield return resourceRequest.Send();
		if (!resourceRequest.IsSuccessful)
		{
			HandleErrors(resourceRequest.Error);
			yield break;
		}
		IBinaryDownloadRequest download = Registry.ExternalDownloadRequestFactory.PrepareDownloadBinaryRequest(resourceRequest.Result.Path);
		yield return download.Send();
		if (!download.IsSuccessful)
		{
			HandleErrors(download.Error);
			yield break;
		}
		Dictionary<int, Dictionary<string, object>> statistics = new Dictionary<int, Dictionary<string, object>>();
		foreach (object row in JSONUtility.DeserializeMany(BelviNiaFilesDecoder.ContentToText(download.Result)))
		{
			Dictionary<string, object> data = row as Dictionary<string, object>;
			if (data != null && data.ContainsKey("CyclistId"))
			{
				statistics[Convert.ToInt32(data["CyclistId"])] = data;
			}
		}
		cyclistStatistics = statistics;
	}

	/// <summary>The cyclist's row of the statistics file; null if he has none.</summary>
	public Dictionary<string, object> GetCyclistStatisticsData(int cyclistId)
	{
		Dictionary<string, object> statistics;
		return cyclistStatistics.TryGetValue(cyclistId, out statistics) ? statistics : null;
	}

	/// <summary>The items whose label holds the given text (training levels, upgrade slots...), read page by page.</summary>
	public void LoadTrainingStaticData(string label, Action<IList<Item>> onSuccess, Action<Exception> onFail)
	{
		StartCoroutine(new BelviniaTrainingRequests().LoadStaticDataCoroutine(label, onSuccess, delegate(Exception ex) {
			HandleErrors(ex, onFail);
		}));
	}
	#endregion

	#region Leagues
	/// <summary>
	/// Loads the leagues, the player's league and season, the league leaderboard, the player's group and the best players.
	/// </summary>
	public void SetupLeagues()
	{
		if (!leaguesDataLoading)
		{
			StartCoroutine(SetupLeaguesCoroutine());
		}
	}

	private IEnumerator SetupLeaguesCoroutine()
	{
		leaguesDataLoading = true;
		string profileId = PlayerProfileId;

		IRequest<LeaguesConfiguration> configurationRequest = Registry.LeaguesRequestFactory.PrepareGetLeaguesConfigurationRequest();
		yield return configurationRequest.Send();
		IRequest<PlayerLeagueInfo> leagueRequest = Registry.LeaguesRequestFactory.PrepareGetCurrentLeagueRequest(profileId);
		yield return leagueRequest.Send();
		IRequest<LeagueLeaderboard> leaderboardRequest = Registry.LeaguesRequestFactory.PrepareGetLeagueLeaderboardRequest();
		yield return leaderboardRequest.Send();
		IRequest<IList<Score>> groupRequest = Registry.LeaguesRequestFactory.PrepareGetScoresRequest(profileId, RivalProfileFields);
		yield return groupRequest.Send();

		IRequest[] requests = { configurationRequest, leagueRequest, leaderboardRequest, groupRequest };
		IRequest failed = requests.FirstOrDefault(r => !r.IsSuccessful);
		if (failed != null)
		{
			leaguesDataLoading = false;
			HandleErrors(failed.Error);
			yield break;
		}

		ScoreFilteringParameters bestParameters = new ScoreFilteringParameters();
		bestParameters.LeaderboardId = leaderboardRequest.Result.Id;
		bestParameters.Limit = BestLeaguePlayersCount;
		bestParameters.WithProfileData = RivalProfileFields;
		IRequest<IList<Score>> bestRequest = Registry.ScoreRequestFactory.PrepareGetScoresRequest(bestParameters);
		yield return bestRequest.Send();
		leaguesDataLoading = false;
		if (!bestRequest.IsSuccessful)
		{
			HandleErrors(bestRequest.Error);
			yield break;
		}

		Singleton<GameDataManager>.Instance.LeagueInfoList = configurationRequest.Result.Content.Leagues.OrderBy(l => l.MinRating).ToList();
		playerLeague = leagueRequest.Result;
		if (playerLeague.Name != Singleton<PlayerProfile>.Instance.GetLeagueInternalName())
		{
			// The player's league is kept in the profile, where the clan's members read each other's.
			Singleton<PlayerProfile>.Instance.SetProperty("LeagueInternalName", playerLeague.Name);
			Singleton<PlayerProfile>.Instance.UpdateProfile();
		}
		mainLeagueLeaderboard = leaderboardRequest.Result;
		playerLeagueGroupScores = groupRequest.Result.ToList();
		bestLeaguePlayersScores = bestRequest.Result.ToList();
		leaguesDataInitialized = true;
	}

	public bool AllLeaguesDataInitialized()
	{
		return leaguesDataInitialized;
	}

	public LeagueLeaderboard GetMainLeagueLeaderboard()
	{
		return mainLeagueLeaderboard;
	}

	public League GetPlayerLeague()
	{
		return playerLeague;
	}

	public List<Score> GetPlayerLeagueGroupScores()
	{
		return playerLeagueGroupScores;
	}

	public List<Score> GetBestLeaguePlayersScores()
	{
		return bestLeaguePlayersScores;
	}

	/// <summary>
	/// When the player's league season is over, loads the leagues again (the new season, the player's new league).
	/// </summary>
	public void CheckLeagueSeasonEnd()
	{
		if (leaguesDataInitialized && playerLeague != null && playerLeague.SeasonEndDate <= ServerTime.Now)
		{
			leaguesDataInitialized = false;
			SetupLeagues();
		}
	}

	private string LeagueNameForRating(int rating)
	{
		List<League> leagues = Singleton<GameDataManager>.Instance.LeagueInfoList;
		League league = leagues.LastOrDefault(l => l.MinRating <= rating) ?? leagues.FirstOrDefault();
		return league != null ? league.Name : null;
	}
	#endregion

	#region Head to head
	/// <summary>
	/// Loads the player's matches against other players. A match is kept on the server as a message from the player who
	/// played first to his rival, until the rival plays it back or it expires: those sent to the player are his turn, those he
	/// sent his rival's. Matches against made-up rivals are kept for the session only.
	/// </summary>
	public void SetupHeadToHead()
	{
		currentHeadToHeadRival = null;
		StartCoroutine(SetupHeadToHeadCoroutine());
	}

	private IEnumerator SetupHeadToHeadCoroutine()
	{
		string profileId = PlayerProfileId;
		IRequest<IList<Message>> toPlayer = Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(HeadToHeadMatchesCriteria(MessageFields.Destination, profileId));
		yield return toPlayer.Send();
		IRequest<IList<Message>> fromPlayer = Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(HeadToHeadMatchesCriteria(MessageFields.Sender, profileId));
		yield return fromPlayer.Send();
		if (!toPlayer.IsSuccessful || !fromPlayer.IsSuccessful)
		{
			HandleErrors(toPlayer.IsSuccessful ? fromPlayer.Error : toPlayer.Error);
			yield break;
		}
		List<Message> matches = toPlayer.Result.Concat(fromPlayer.Result).ToList();
		List<Profile> profiles = new List<Profile>();
		if (matches.Count > 0)
		{
			ProfileCriteria criteria = new ProfileCriteria();
			criteria.SetFieldFilter(ProfileFields.Id, matches.Select(m => m.Sender == profileId ? m.Destination : m.Sender).Distinct().ToList());
			IRequest<IList<Profile>> profilesRequest = Registry.ProfileRequestFactory.PrepareGetProfilesRequest(criteria);
			yield return profilesRequest.Send();
			if (!profilesRequest.IsSuccessful)
			{
				HandleErrors(profilesRequest.Error);
				yield break;
			}
			profiles.AddRange(profilesRequest.Result);
		}
		// The rivals' leagues are named after the leagues' ratings.
		while (!leaguesDataInitialized)
		{
			yield return null;
		}
		rivals.RemoveAll(r => r.ProfileId != null || r.MatchData.ExpirationDate <= ServerTime.Now);
		foreach (Message match in matches)
		{
			bool playerPlayed = match.Sender == profileId;
			Profile profile = profiles.Find(p => p.Id == (playerPlayed ? match.Destination : match.Sender));
			if (profile != null)
			{
				HeadToHeadRivalData rival = RivalFromProfile(profile, IntProperty(profile.Properties ?? new Dictionary<string, object>(), ClanConstants.TROPHY_COUNT_KEY));
				rival.MatchData.PlayerPlayed = playerPlayed;
				rival.MatchData.ExpirationDate = match.Expires ?? DateTime.MaxValue;
				rival.MatchData.MessageId = match.Id;
				rivals.Add(rival);
			}
		}
		headToHeadDataInitialized = true;
	}

	private static Criteria HeadToHeadMatchesCriteria(MessageField field, string profileId)
	{
		Criteria criteria = new Criteria();
		criteria.SetFieldFilter(field, profileId);
		criteria.SetFieldSearch(MessageFields.Body, HeadToHeadMessageBody);
		return criteria;
	}

	public bool AllHeadToHeadDataInitialized()
	{
		return headToHeadDataInitialized;
	}

	public List<HeadToHeadRivalData> GetCurrentRivalsData()
	{
		rivals.RemoveAll(r => r.MatchData.ExpirationDate <= ServerTime.Now);
		return new List<HeadToHeadRivalData>(rivals);
	}

	public int GetHeadToHeadMatchesAwaiting()
	{
		return rivals.Count(r => r.MatchData.IsPlayerTurn());
	}

	public bool ShouldBlockNewHeadToHeadRivals()
	{
		return rivals.Count(r => !r.MatchData.IsPlayerTurn() && r.MatchData.ExpirationDate > ServerTime.Now) >= MaxRivalsAwaitingTheirTurn;
	}

	public void SetCurrentHeadToHeadRival(HeadToHeadRivalData rival)
	{
		currentHeadToHeadRival = rival;
	}

	public HeadToHeadRivalData GetCurrentHeadToHeadRival()
	{
		return currentHeadToHeadRival;
	}

	/// <summary>
	/// The player has played his turn against the rival: the match waits for the rival until it expires.
	/// </summary>
	public void PlayRivalStarted(HeadToHeadRivalData rival)
	{
		if (rival == null)
			return;
		if (rival.MatchData.MessageId != null)
		{
			// The rival's match played back: it is over for both players.
			rivals.Remove(rival);
			StartCoroutine(SendRequestCoroutine(Registry.MessageRequestFactory.PrepareDeleteMessageRequest(rival.MatchData.MessageId)));
		}
		else
		{
			rival.MatchData.PlayerPlayed = true;
			rival.MatchData.ExpirationDate = ServerTime.Now.AddHours(HeadToHeadMatchHours);
			if (!rivals.Contains(rival))
			{
				rivals.Add(rival);
			}
			if (rival.ProfileId != null)
			{
				MessageCreation match = new MessageCreation();
				match.SenderProfileId = PlayerProfileId;
				match.Destination = rival.ProfileId;
				match.Body = HeadToHeadMessageBody;
				match.Expires = rival.MatchData.ExpirationDate;
				StartCoroutine(SendRequestCoroutine(Registry.MessageRequestFactory.PrepareSendMessageRequest(match)));
			}
		}
		// The match is raced on one of the career's road stages, against the rival's team and the game's others.
		List<EtapeStaticData> stages = Singleton<GameDataManager>.Instance.CareerStaticData.Competitions.SelectMany(c => c.EtapeStaticDataList).Where(e => e.Type == EtapeType.ETAPE_NORMAL).ToList();
		EtapeStaticData stage = stages[UnityEngine.Random.Range(0, stages.Count)];
		rival.MatchData.GameplaySetupIsMountain = stage.SubType == EtapeSubType.NORMAL_MOUNTAIN;
		rival.MatchData.GameplaySetupStageLength = stage.DistanceKM * 40f;
		Singleton<GameDataManager>.Instance.MultiplayerStateData.PrepareRace(stage.EtapeId, rival);
	}

	/// <summary>
	/// The player's race against the rival is over: a win brings the league's coins, experience and fans, a defeat costs the fans
	/// at stake. The new rating is sent, the leagues are loaded again, and the result waits to be shown.
	/// </summary>
	public void PlayRivalFinished(HeadToHeadRivalData rival, bool won)
	{
		BelviniaLeagueStaticData league = HeadToHeadLeaguesScreen.GetPlayerLeagueStaticData();
		HeadToHeadMatchData match = rival.MatchData;
		int fans = BelviniaHeadToHeadManager.GetFansAtStakeInHeadToHeadMatchInLeague(league.LeagueInternalName);
		match.Won = won;
		match.FansChange = won ? fans : -fans;
		match.SoftReward = won ? league.HeadToHeadMatchSoftReward : 0;
		match.XpReward = won ? league.HeadToHeadMatchXpReward : 0;
		if (won)
		{
			Singleton<PlayerInventory>.Instance.AddCurrencies(match.SoftReward, 0, null);
			Singleton<GameDataManager>.Instance.PlayerStateData.AddXP(match.XpReward);
			// The fans won count toward the clan goal under way (saved with the player's data).
			Singleton<PlayerProfile>.Instance.ClanGoalHistory.AddFansToCurrentClanGoal(fans);
		}
		Singleton<PlayerProfile>.Instance.SavePlayerStateData(null, true, null, true);
		StartCoroutine(SubmitFansCoroutine(match.FansChange));
		headToHeadResultToShow = rival;
	}

	private IEnumerator SubmitFansCoroutine(int fans)
	{
		IRequest<Score> request = Registry.LeaguesRequestFactory.PrepareSubmitScoreChangeRequest(PlayerProfileId, fans);
		yield return request.Send();
		if (request.IsSuccessful)
		{
			// The server keeps the rating in the profile too; it is written back, as a save sent meanwhile carries the old one.
			Singleton<PlayerProfile>.Instance.SetProperty("LeagueLevel", request.Result.Value ?? 0);
			Singleton<PlayerProfile>.Instance.UpdateProfile();
			StartCoroutine(SubmitClanFansCoroutine(request.Result.Value ?? 0));
		}
		else
		{
			HandleErrors(request.Error);
		}
		leaguesDataInitialized = false;
		SetupLeagues();
	}

	/// <summary>
	/// The player's fans on his clan's own leaderboard (id = the clan's id), where the clan ranks its members and which the
	/// clans' leaderboard sums, when he is in a clan. The board keeps a better score only, so his old one goes first.
	/// </summary>
	private IEnumerator SubmitClanFansCoroutine(int fans)
	{
		IRequest<IList<Clan>> clansRequest = Registry.ClanRequestFactory.PrepareGetProfileClansRequest(PlayerProfileId);
		yield return clansRequest.Send();
		if (!clansRequest.IsSuccessful)
		{
			HandleErrors(clansRequest.Error);
		}
		else if (clansRequest.Result.Count > 0)
		{
			string clanId = clansRequest.Result[0].Id;
			yield return Registry.ScoreRequestFactory.PrepareDeleteScoreRequest(clanId, PlayerProfileId).Send();
			yield return SendRequestCoroutine(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(clanId, PlayerProfileId, fans));
		}
	}

	/// <summary>Sends a request whose answer nothing waits for; a failure is handled as any.</summary>
	private IEnumerator SendRequestCoroutine(IRequest request)
	{
		yield return request.Send();
		if (!request.IsSuccessful)
		{
			HandleErrors(request.Error);
		}
	}

	/// <summary>
	/// The result of the match just raced, once the leagues are loaded again: won or lost, the fans, coins and experience.
	/// </summary>
	public void SetupHeadToHeadResultPopupIfNeeded()
	{
		if (headToHeadResultToShow == null || !leaguesDataInitialized || ScreenManager.Instance == null)
			return;
		HeadToHeadMatchData match = headToHeadResultToShow.MatchData;
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		string result = (match.FansChange >= 0 ? "+" : string.Empty) + match.FansChange + " " + localization.GetLocalizedString("ID_FANS") + ", +"
			+ match.SoftReward + " " + localization.GetLocalizedString("ID_SHOP_SOFT_CURRENCY") + ", +" + match.XpReward + " " + localization.GetLocalizedString("ID_XP_POINTS");
		ScreenManager.Instance.InfoModal.Setup(localization.GetLocalizedString(match.Won ? "ID_HEAD_TO_HEAD_WON" : "ID_HEAD_TO_HEAD_LOST").Replace("{1}", headToHeadResultToShow.Name), result, localization.GetLocalizedString("ID_OK"));
		headToHeadResultToShow = null;
	}

	/// <summary>
	/// Finds a rival among the players of the player's league (and, unless forceSameLeague, the best players of all leagues);
	/// forceEasy takes the one with the fewest fans. With nobody to play against, a made-up player of the league is the rival.
	/// </summary>
	public void SelectNewRival(Action<HeadToHeadRivalData> onRivalSelected, string leagueInternalName, bool forceSameLeague, bool forceEasy)
	{
		StartCoroutine(SelectNewRivalCoroutine(onRivalSelected, leagueInternalName, forceSameLeague, forceEasy));
	}

	private IEnumerator SelectNewRivalCoroutine(Action<HeadToHeadRivalData> onRivalSelected, string leagueInternalName, bool forceSameLeague, bool forceEasy)
	{
		string profileId = PlayerProfileId;
		List<Score> candidates = new List<Score>();
		IRequest<IList<Score>> request = Registry.LeaguesRequestFactory.PrepareGetScoresRequest(profileId, RivalProfileFields);
		yield return request.Send();
		if (request.IsSuccessful)
		{
			candidates.AddRange(request.Result);
		}
		else
		{
			HandleErrors(request.Error);
		}
		if (!forceSameLeague)
		{
			candidates.AddRange(bestLeaguePlayersScores);
		}
		candidates.RemoveAll(s => s.ProfileId == profileId || s.Profile == null || rivals.Exists(r => r.ProfileId == s.ProfileId));

		HeadToHeadRivalData rival;
		if (candidates.Count > 0)
		{
			Score score = forceEasy ? candidates.OrderBy(s => s.Value ?? 0).First() : candidates[UnityEngine.Random.Range(0, candidates.Count)];
			rival = RivalFromProfile(score.Profile, score.Value ?? 0);
		}
		else
		{
			rival = MadeUpRival(leagueInternalName, forceEasy);
		}
		onRivalSelected(rival);
	}

	private HeadToHeadRivalData RivalFromProfile(Profile profile, int fans)
	{
		IDictionary<string, object> properties = profile.Properties ?? new Dictionary<string, object>();
		HeadToHeadRivalData rival = new HeadToHeadRivalData();
		rival.ProfileId = profile.Id;
		rival.Name = properties.ContainsKey("UniqueTeamName") ? Convert.ToString(properties["UniqueTeamName"]) : profile.Name;
		rival.FacebookId = properties.ContainsKey("FacebookId") ? Convert.ToString(properties["FacebookId"]) : null;
		rival.Nationality = properties.ContainsKey("Nationality") ? Convert.ToString(properties["Nationality"]) : string.Empty;
		rival.Jersey = IntProperty(properties, "Jersey");
		rival.TeamRating = IntProperty(properties, PlayerProfile.TEAM_RATING_KEY);
		rival.BikeLevel = IntProperty(properties, PlayerProfile.BIKE_LEVEL_KEY);
		rival.FansCount = fans;
		rival.LeagueInternalName = LeagueNameForRating(rival.FansCount);
		rival.Team = RivalTeam(properties);
		return rival;
	}

	/// <summary>The rival's own riders: the best of the team sets in his saved player state; null when he has none.</summary>
	private static TeamData RivalTeam(IDictionary<string, object> properties)
	{
		object state;
		Hashtable data = properties.TryGetValue(PlayerProfile.PLAYER_STATE_KEY, out state) && state != null ? MiniJSON.JsonDecode(state.ToString()) as Hashtable : null;
		IList teams = data != null ? data["Teams"] as IList : null;
		TeamData best = null;
		foreach (object teamJson in teams ?? new ArrayList())
		{
			TeamData team = new TeamData(null, false);
			team.LoadFromJson(teamJson.ToString());
			if (team.Cyclists.Count > 0 && (best == null || team.GetValue() > best.GetValue()))
			{
				best = team;
			}
		}
		return best;
	}

	private static int IntProperty(IDictionary<string, object> properties, string key)
	{
		object value;
		return properties.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
	}

	private HeadToHeadRivalData MadeUpRival(string leagueInternalName, bool easy)
	{
		GameDataManager data = Singleton<GameDataManager>.Instance;
		League league = data.LeagueInfoList.Find(l => l.Name == leagueInternalName);
		HeadToHeadRivalData rival = new HeadToHeadRivalData();
		rival.Name = data.TournamentsFakePlayerList[UnityEngine.Random.Range(0, data.TournamentsFakePlayerList.Count)].Name;
		rival.Nationality = data.FlagsStaticDataList.Count > 0 ? data.FlagsStaticDataList[UnityEngine.Random.Range(0, data.FlagsStaticDataList.Count)] : string.Empty;
		rival.Jersey = data.JerseysStaticDataList.Count > 0 ? data.JerseysStaticDataList[UnityEngine.Random.Range(0, data.JerseysStaticDataList.Count)].JerseyDataId : 0;
		rival.TeamRating = easy ? UnityEngine.Random.Range(10, 40) : UnityEngine.Random.Range(30, 99);
		rival.BikeLevel = easy ? UnityEngine.Random.Range(1, 5) : UnityEngine.Random.Range(3, 30);
		rival.LeagueInternalName = leagueInternalName;
		rival.FansCount = league != null ? league.MinRating + UnityEngine.Random.Range(0, 100) : UnityEngine.Random.Range(0, 100);
		return rival;
	}
	#endregion

	#region Clan
	/// <summary>
	/// Reads the profiles of the player's clan members (null when he is in no clan or they cannot be read) and brings the clan
	/// goal up to date with them: their clan data synced into the player's history, the goal under way computed (or defined),
	/// and the top bar refreshed.
	/// </summary>
	public void LoadClanMembersData(Action<List<Profile>> onLoaded)
	{
		List<Profile> profiles = new List<Profile>();
		BelviniaCoroutineHandler handler = MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance;
		handler.StartCoroutine(handler.GetPlayerClanMembersInfoFromBelvinia(PlayerProfileId, delegate(string profileId, List<ClanMemberInfo> members, bool successful) {
			if (!successful || members == null)
			{
				onLoaded(null);
				return;
			}
			Singleton<PlayerProfile>.Instance.LoadClanGoalHistory(false, profiles);
			Singleton<PlayerProfile>.Instance.ClanGoalHistory.GetCurrentClanGoal(new List<Profile>(profiles));
			TDFScreenManager screenManager = ScreenManager.Instance as TDFScreenManager;
			if (screenManager != null)
			{
				screenManager.topUI.RefreshClanGoal();
			}
			onLoaded(profiles);
		}, profiles, new List<string> { ProfileFields.Properties.Value }));
	}
	#endregion

	#region Events
	/// <summary>The leaderboard of an event, by its dates: NAME_yyyyMMdd_yyyyMMdd.</summary>
	public static string GetLeaderBoardNameFromDates(DateTime start, DateTime end, string name)
	{
		return name + "_" + start.ToString("yyyyMMdd") + "_" + end.ToString("yyyyMMdd");
	}
	#endregion

	#region IAP
	/// <summary>
	/// Records a started purchase's transaction as not to be delivered (kept in PlayerPrefs).
	/// </summary>
	public void InvalidateIAPTransaction(string transactionId)
	{
		string invalidated = PlayerPrefs.GetString(InvalidatedIAPTransactionsKey, string.Empty);
		if (!invalidated.Split(',').Contains(transactionId))
		{
			PlayerPrefs.SetString(InvalidatedIAPTransactionsKey, invalidated.Length == 0 ? transactionId : invalidated + "," + transactionId);
			PlayerPrefs.Save();
		}
		Debug.LogWarning("BelviniaManager::InvalidateIAPTransaction - " + transactionId);
	}
	#endregion
}
