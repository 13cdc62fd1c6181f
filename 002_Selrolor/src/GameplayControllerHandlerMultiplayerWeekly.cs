/*
 * Builds the cyclists and teams for multiplayer races and scores the result when a stage ends, on
 * top of the normal gameplay handler. Setup adds the selected team to the opponent list, creates
 * one Cyclist per rider with ids numbered in list order, and passes each team its value rank among
 * the non-player teams. When the stage finishes, the player's best finishing index and summed
 * sprint and mountain points are read from the last gate ranking. They go to whichever mode is
 * active (head-to-head, daily challenge, pack, bike parts, competition or weekly event), and then
 * the base stage-finished routine runs. The redirect screen is chosen by testing the same mode
 * flags in the same order.
 */
using Selrolor;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TdF.Gameplay;
using TdF.Player;
using UnityEngine;


public class GameplayControllerHandlerMultiplayerWeekly : GameplayControllerHandlerNormal {

	public GameplayControllerHandlerMultiplayerWeekly(GameplayController _adapter) : base(_adapter) { }

	protected override void InstantiateCyclistsAndTeams() {
		List<TeamData> currentMultiplayerOpponents = Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentMultiplayerOpponents;
		// The player's team is appended to the list held by the state data, so the assertion that
		// follows requires at least one opponent besides it.
		currentMultiplayerOpponents.Add(Singleton<GameDataManager>.Instance.MultiplayerStateData.SelectedTeam);
		Helpers.AssertError(currentMultiplayerOpponents != null && currentMultiplayerOpponents.Count > 1, "GameplayControllerHandlerMultiplayerWeekly::InstantiateCyclistsAndTeams - teams list is empty or less than 2 teams!");

		GameObject cyclistsParent = new GameObject("Cyclists");
		// Five slots per team match the five cyclists asserted per team, so with 4 teams the ids
		// run from 0 to 19.
		this.cyclistsOrderedById = new Cyclist[currentMultiplayerOpponents.Count * 5];
		this.cyclistsOrderedByIdInactives = new Cyclist[currentMultiplayerOpponents.Count * 5];
		// Only non-player teams are ranked, highest value first, so IndexOf gives the player team
		// -1 when it is passed to Init.
		List<TeamData> orderedTeams = currentMultiplayerOpponents.FindAll(t => !t.IsPlayerTeam).OrderByDescending(t => t.GetValue()).ToList();
		// The counter runs across all teams, active and inactive cyclists alike, so ids stay
		// contiguous and unique.
		int assignedId = 0;
		foreach (TeamData currentTeam in currentMultiplayerOpponents) {
			Team team = new Team(currentTeam);
			if (GameplayController.Instance.ShouldOptimizePerformance) {
				// The 10000 bonus sorts the leader first, ahead of any stat total, for example
				// 10150 for a leader with stats 150 against 180 for a non-leader with stats 180.
				// The rest are ordered by flat plus mountain ease.
				List<CyclistData> cyclists = currentTeam.Cyclists.OrderByDescending(c => (c.IsLeader() ? 10000 : 0) + c.StatFlatEaseWithTraining + c.StatMountainEaseWithTraining).ToList();
				Helpers.AssertError(cyclists.Count == 5, "GameplayControllerHandlerMultiplayerWeekly::InstantiateCyclistsAndTeams - wrong number of cyclists in a team!");
				// The player team and the head-to-head rival keep all five riders active. Other
				// teams keep their first three by the sort above, and the last two become inactive
				// cyclists.
				int activeCyclists = (currentTeam.IsPlayerTeam || currentTeam.IsHeadToHeadRival) ? 5 : 3;
				for (int cId = 0; cId < cyclists.Count; cId++) {
					if (cId < activeCyclists) {
						Cyclist cyclist = CreateCyclistObject(cyclists[cId], cyclistsParent, assignedId++, currentTeam.IsPlayerTeam);
						team.AddCyclist(cyclist);
					}
					else {
						Cyclist cyclist = CreateInactiveCyclistObject(cyclists[cId], assignedId++, currentTeam.IsPlayerTeam);
						team.InactiveCyclists.Add(cyclist);
					}
				}
			}
			else {
				// Sorting a bool in descending order puts leaders first. Because OrderByDescending
				// is stable, the other riders keep their stored order.
				List<CyclistData> cyclists = currentTeam.Cyclists.OrderByDescending(c => c.IsLeader()).ToList();
				foreach (CyclistData currentCyclist in cyclists) {
					Cyclist cyclist = CreateCyclistObject(currentCyclist, cyclistsParent, assignedId++, currentTeam.IsPlayerTeam);
					team.AddCyclist(cyclist);
				}
			}

			// The team receives its index in the value ranking of non-player teams, or -1 for the
			// player team.
			team.Init(orderedTeams.IndexOf(team.Data));
			adapter.Teams.Add(team);
		}
		cyclistsParent.transform.localPosition = new Vector3(10000, 10000, 10000);
	}

	protected override void SetSceneToLoadAfterStageFinished() {
		// Head-to-head takes precedence over every other flag. The daily challenge and the weekly
		// event fall back to the main screen when outdated.
		if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode)
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.HEAD_TO_HEAD;
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingDailyChallengeMode) {
			if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsDailyChallengeOutdated())
				TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.MAIN;
			else
				TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.DAILY_CHALLENGE;
		}
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingPackEvent)
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.PACK_EVENT;
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingBikePartsEvent)
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.BIKE_PARTS_EVENT;
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingCompetitionEvent)
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.COMPETITION_EVENT;
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayerEventOutdated(Singleton<GameDataManager>.Instance.MultiplayerStateData.SelectedMultiEventData.TournamentType))
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.MAIN;
		else
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.WEEKLY_EVENT;
	}

	protected override IEnumerator StageFinished() {
		// The started flag is cleared before any scores are submitted.
		Singleton<GameDataManager>.Instance.MultiplayerStateData.MultiplayerGameStarted = false;
		// int.MaxValue means no cyclist was seen, so any ranking index found replaces it.
		int bestStageRank = int.MaxValue;
		int bestRivalStageRank = int.MaxValue;
		int sprintPointsCount = 0;
		int mountainPointsCount = 0;
		// Best ranks are 0-based ranking indices: player cyclists at indices 4 and 1 give
		// bestStageRank 1. Sprint and mountain points are summed over all player cyclists.
		for (int cId = 0; cId < GameplayController.Instance.Cyclists.Count; cId++) {
			Cyclist cyclist = GameplayController.Instance.Cyclists[cId];
			if (cyclist.IsPlayerCyclist) {
				int currentStageRank = GameplayController.Instance.Map.LastGateData.Ranking.IndexOf(cyclist.AssignedId);
				if (currentStageRank < bestStageRank)
					bestStageRank = currentStageRank;
				sprintPointsCount += cyclist.VirtualSprintPoints;
				mountainPointsCount += cyclist.VirtualMountainPoints;
			}
			else if (cyclist.Team.Data.IsHeadToHeadRival) {
				int currentStageRank = GameplayController.Instance.Map.LastGateData.Ranking.IndexOf(cyclist.AssignedId);
				if (currentStageRank < bestRivalStageRank)
					bestRivalStageRank = currentStageRank;
			}
		}

		if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode) {
			// The lower index wins, so a player best of 2 against a rival best of 5 is a win.
			bool won = bestStageRank < bestRivalStageRank;
			Singleton<BelviniaManager>.Instance.PlayRivalFinished(Singleton<BelviniaManager>.Instance.GetCurrentHeadToHeadRival(), won);
			Singleton<PlayerProfile>.Instance.SetStepDone("OneOnOne" + (won ? "Won" : "Lost"));
		}
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingDailyChallengeMode) {
			DailyChallengeData challengeData = Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentDailyChallengeData;
			// The daily challenge scores 1 only for a stage win (index 0), and 0 otherwise.
			challengeData.SubmitScores(bestStageRank == 0 ? 1 : 0);
			Singleton<PlayerProfile>.Instance.SetStepDone("Daily" + (bestStageRank == 0 ? "Won" : "Lost"));
		}
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingPackEvent && Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData != null) {
			// Adding 1 turns the 0-based index into a 1-based finishing position.
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.AchievedScore(bestStageRank + 1, sprintPointsCount, mountainPointsCount);
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.LastRaceTeams.Clear();
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.LastRaceTeamsPositions.Clear();
			List<Team> alreadyAddedTeams = new List<Team>();
			// The ranking is walked in finishing order, and each team is recorded once, at its
			// best rider's 1-based position. With ids [7,3,8], where 7 and 8 are teammates, 7's
			// team gets 1 and 3's team gets 2.
			for (int i = 0; i < GameplayController.Instance.Map.LastGateData.Ranking.Count; i++) {
				int leaderId = GameplayController.Instance.Map.LastGateData.Ranking[i];
				Cyclist cyclist = GameplayController.Instance.Cyclists.Find(c => c.AssignedId == leaderId);
				if (!alreadyAddedTeams.Contains(cyclist.Team)) {
					alreadyAddedTeams.Add(cyclist.Team);
					Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.LastRaceTeams.Add(cyclist.Team.Data.MultiplayerOpponentName);
					Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.LastRaceTeamsPositions.Add(i + 1);
				}
			}
			Singleton<PlayerProfile>.Instance.SetStepDone("NewME" + (bestStageRank == 0 ? "Won" : "Lost"));
		}
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingBikePartsEvent && Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentBikePartsEventData != null) {
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentBikePartsEventData.AchievedScore(bestStageRank + 1, sprintPointsCount, mountainPointsCount);
			Singleton<PlayerProfile>.Instance.SetStepDone("BikePartsEvent" + (bestStageRank == 0 ? "Won" : "Lost"));
		}
		else if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingCompetitionEvent && Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentCompetitionEventData != null) {
			if (bestStageRank == 0) {
				Selrolor.TdF.CompetitionEventData cevd = Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentCompetitionEventData;
				cevd.StageVictoriesForDailyGoal += 1;
				int dailyGoalLevel = -1;
				// Gives the 1-based number of the last reward tier whose participationsNeeded is
				// met, or -1 if none is met. With needs [1,3,5] and 4 victories, the result is 2.
				for (int i = 1; i <= cevd.StaticData.DailyGoalRewards.Length; i++) {
					if (cevd.StageVictoriesForDailyGoal >= cevd.StaticData.DailyGoalRewards[i - 1].participationsNeeded) {
						dailyGoalLevel = i;
					}
				}
				Singleton<PlayerProfile>.Instance.SetCompEventAnalyticsData(cevd.StaticData.EventID, dailyGoalLevel, false, cevd.StageVictoriesForDailyGoal);
			}
			// Scores are submitted whether or not the stage was won. Only a win increments the
			// daily-goal counter above.
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentCompetitionEventData.SubmitScores(bestStageRank == 0 ? 1 : 0, sprintPointsCount, mountainPointsCount);
			Singleton<PlayerProfile>.Instance.SetStepDone("CompME" + (bestStageRank == 0 ? "Won" : "Lost"));
		}
		else {
			// When no other mode matches, the result goes to the selected weekly event data.
			Singleton<GameDataManager>.Instance.MultiplayerStateData.SelectedMultiEventData.SubmitScores(bestStageRank == 0 ? 1 : 0, sprintPointsCount, mountainPointsCount);
			Singleton<PlayerProfile>.Instance.SetStepDone("OldME" + (bestStageRank == 0 ? "Won" : "Lost"));
		}

		// The base finishing routine runs only after the mode-specific scoring above.
		yield return Coroutiner.StartCoroutine(base.StageFinished());
	}

	/// <summary>
	/// In head-to-head, every 3 seconds and when performance optimization is on, animations are
	/// shown only for player and rival cyclists. Other modes use the base behaviour.
	/// </summary>
	protected override void UpdateShownCyclistNames() {
		if (GameplayController.Instance.IsMultiplayer && Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode) {
			displayedCyclistNamesTimer -= Time.deltaTime;
			if (displayedCyclistNamesTimer <= 0) {
				displayedCyclistNamesTimer = 3f;
				foreach (Cyclist c in adapter.Cyclists) {
					if (Singleton<Controller>.Instance.ShouldOptimizePerformance) {
                        c.ShowAnimations(c.IsPlayerCyclist || c.Team.Data.IsHeadToHeadRival);
					}
				}
			}
		}
		else
			base.UpdateShownCyclistNames();
	}

}
