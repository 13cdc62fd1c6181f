/*
 * Shows a competition event screen with the event name and countdown, daily-goal rewards and
 * progress, a claim button and a six-row leaderboard for one jersey at a time. TransitionIn picks
 * jersey sprites and a tint from the competition type, then calls Setup. Setup starts the event if
 * needed and fetches leaderboards; its callback runs Refresh for the daily-goal panel and opens
 * the time ranking. Update ticks about once per second and moves the header through three states:
 * running, reward wait and finished. FinishEvent claims rewards, replaces the event and reruns
 * Setup.
 */
using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TdF.Localization;
using FenvaLin.ResourcesManagement.Loading;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Selrolor.TdF {
	public class SpecialEventsScreen : AbstractScreen {
		[SerializeField]
		private TextMeshProUGUI eventNameLabel;
		[SerializeField]
		private TextMeshProUGUI timeLeftInfoLabel;
		[SerializeField]
		private TextMeshProUGUI timeLeftLabel;
		[SerializeField]
		private GenericAnimationColorChange bigRewardsHighlight;
		[SerializeField]
		private GenericAnimationColorChange dailyGoalHighlight;
		[SerializeField]
		private GameObject goButton;
		[SerializeField]
		private GameObject claimButton;
		[SerializeField]
		private GameObject continueButton;
		[SerializeField]
		private GameObject rankingRowPrefab;
		[SerializeField]
		private GameObject spacingRowPrefab;
		[SerializeField]
		private Transform rankingRowsParent;
		[SerializeField]
		private List<TeamButtonsTabs> rankingButtons;
		[SerializeField]
		private TextMeshProUGUI headerVictoriesOrPoints;
		[SerializeField]
		private Image sprintRankingJerseyImage;
		[SerializeField]
		private Image timeRankingJerseyImage;
		[SerializeField]
		private Image mountainRankingJerseyImage;
		[SerializeField]
		private Sprite softRewardIcon;
		[SerializeField]
		private Sprite hardRewardIcon;
		[SerializeField]
		private Sprite bikeRewardIcon;
		[SerializeField]
		private List<Image> dailyGoalRewardIcons;
		[SerializeField]
		private List<TextMeshProUGUI> dailyGoalRewardLabels;
		[SerializeField]
		private List<TextMeshProUGUI> dailyGoalLabels;
		[SerializeField]
		private List<Image> dailyGoalHighlights;
		[SerializeField]
		private TextMeshProUGUI winsLabel;
		[SerializeField]
		private ParticipationBarManager dailyGoalBar;
		[SerializeField]
		private TextMeshProUGUI playButtonStaminaCost;
		[SerializeField]
		private Color tdfMainColor;
		[SerializeField]
		private Color lvMainColor;
		[SerializeField]
		private List<Image> colouredElements;
		private float updateTimer;
		private float refreshTimeLeft;
		private List<SpecialEventRankingRow> rankInfoList;
		private GameObject spacingElement;
		private JerseyType currentRankingJersey;
		/// <summary>
		/// Builds all six ranking rows once, each blank with rank -1, and inserts the spacing row
		/// right after the third. UpdateRanking later fills these rows and toggles the spacing row.
		/// </summary>
		private void Awake() {
			rankInfoList = new List<SpecialEventRankingRow>();
			for (int i = 0; i < 6; i++) {
				rankInfoList.Add(Instantiate(rankingRowPrefab, rankingRowsParent).GetComponent<SpecialEventRankingRow>());
				if (i == 2) {
					spacingElement = Instantiate(spacingRowPrefab, rankingRowsParent);
					Transform t = spacingElement.transform.GetChild(0);
					// From here on spacingElement refers to the spacing row's first child, so only
					// that child is shown or hidden later.
					if (t != null) spacingElement = t.gameObject;
				}
				rankInfoList[rankInfoList.Count - 1].Setup(i, null, null, -1, false, false, false, 0, 0, 0);
			}
		}
		private void Update() {
			// Uses unscaled time so the countdown keeps ticking when time scale changes. The timer
			// gets one second added rather than reset, so overshoot carries over: 0.02 minus a
			// 0.05 frame gives -0.03, then 0.97.
			updateTimer -= Time.unscaledDeltaTime;
			if (updateTimer <= 0) {
				updateTimer++;
				CompetitionEventData competitionEventData = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData;
				// Hidden on every tick and shown again only in the finished branch. Refresh reads
				// this state to decide on auto-finishing.
				continueButton.SetActive(false);
				if (competitionEventData != null) {
					DateTime endDate = GameDataManager.Instance.MultiplayerStateData.CompetitionEventEndDate();
					// Rewards stay pending for 15 minutes after the event end.
					DateTime showRewards = endDate + new TimeSpan(0, 15, 0);
					if (endDate > ServerTime.Now) {
						eventNameLabel.text = LocalizationManager.Instance.GetLocalizedString(competitionEventData.StaticData.EventName);
						timeLeftInfoLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TIME_LEFT").ToUpper();
						UpdateTimer(endDate);
						goButton.SetActive(true);
					} else if (showRewards > ServerTime.Now) {
						eventNameLabel.text = LocalizationManager.Instance.GetLocalizedString(competitionEventData.StaticData.EventName);
						timeLeftInfoLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_REWARDS_TITLE").ToUpper() + " " + LocalizationManager.Instance.GetLocalizedString("ID_LEAGUE_GROUP_TOP_REWARDS_TIMER").ToUpper();
						UpdateTimer(showRewards);
						goButton.SetActive(false);
					} else {
						timeLeftInfoLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TIME_LEFT").ToUpper();
						eventNameLabel.text = LocalizationManager.Instance.GetLocalizedString(competitionEventData.StaticData.EventName);
						// Passing the current server time makes the countdown show zero remaining.
						UpdateTimer(ServerTime.Now);
						goButton.SetActive(false);
						continueButton.SetActive(true);
					}
				}
			}
		}
		private void UpdateTimer(DateTime endDate) {
			// Remaining time is the target date minus the current server time.
			timeLeftLabel.text = Helpers.GetTimeLeftString(endDate.Subtract(ServerTime.Now));
		}
		public override void TransitionIn() {
			base.TransitionIn();
			// Without current event data, the visuals fall back to Tour de France rules.
			CompetitionType type = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData != null ? GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.StaticData.Type : CompetitionType.TOUR_DE_FRANCE_RULES_COMPETITION;
			// Italy and Tour de France have their own sprite sets; every other type uses the
			// "rankings-buttons-lv" set.
			string jerseyPath = type == CompetitionType.ITALY_RULES_COMPETITION ? "rankings-buttons-italy" : type == CompetitionType.TOUR_DE_FRANCE_RULES_COMPETITION ? "rankings-buttons-tdf" : "rankings-buttons-lv";
			if (timeRankingJerseyImage != null) SpriteLoader.LoadSprite(timeRankingJerseyImage, jerseyPath, "time", false, false);
			if (mountainRankingJerseyImage != null) SpriteLoader.LoadSprite(mountainRankingJerseyImage, jerseyPath, "mountain", false, false);
			if (sprintRankingJerseyImage != null) SpriteLoader.LoadSprite(sprintRankingJerseyImage, jerseyPath, "sprint", false, false);
			if (colouredElements != null) {
				// Only Vuelta gets lvMainColor; Italy uses tdfMainColor too.
				Color color = type == CompetitionType.VUELTA_A_ESPANA_RULES_COMPETITION ? lvMainColor : tdfMainColor;
				for (int i = 0; i < colouredElements.Count; i++) {
					if (colouredElements[i] != null) colouredElements[i].color = color;
				}
			}
			// Stays hidden until the next Update tick decides whether the event is still running.
			goButton.SetActive(false);
			Setup();
			GameAnalytics.NewDesignEvent("CompEvent:Entered");
		}
		private void Setup() {
			MultiplayerStateData multiplayerData = GameDataManager.Instance.MultiplayerStateData;
			// An event that is not outdated is started when it has no data or has not started yet.
			// An outdated one is left as is for the finish flow.
			if (!multiplayerData.IsCompetitionEventOutdated()) {
				GameDataManager.Instance.CareerStateData.InitInside();
				if (multiplayerData.CurrentCompetitionEventData == null || !multiplayerData.CurrentCompetitionEventData.IsStarted) {
					multiplayerData.StartCompetitionEvent();
				}	
			}
			if (multiplayerData.CurrentCompetitionEventData != null) {
				Helpers.ShowWaitingPopup(true);
				// The waiting popup covers the leaderboard fetch. The callback refreshes the panel
				// and opens the time ranking, which by default shows yellow scores.
				multiplayerData.CurrentCompetitionEventData.FetchCurrentLeaderboardsAndRanks(() => {
					// If any of the three jersey scores is negative, zero scores are submitted
					// before anything is displayed.
					if (multiplayerData.CurrentCompetitionEventData.YellowScore < 0 || multiplayerData.CurrentCompetitionEventData.GreenScore < 0 || multiplayerData.CurrentCompetitionEventData.PolkaScore < 0) {
						multiplayerData.CurrentCompetitionEventData.SubmitZeroScores();
					}
					Refresh();
					TappedTimeRankingButton();
					Helpers.ShowWaitingPopup(false);
				}, null);
			}
		}
		private void Refresh() {
			CompetitionEventData competitionEventData = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData;
			claimButton.SetActive(false);
			if (competitionEventData != null) {
				// The daily-goal panel is filled only when the static rewards and all three label
				// and icon lists have at least three entries. Otherwise the old values stay.
				if (competitionEventData.StaticData.DailyGoalRewards != null && competitionEventData.StaticData.DailyGoalRewards.Length >= 3 && dailyGoalRewardIcons != null && dailyGoalRewardIcons.Count >= 3 && dailyGoalRewardLabels != null && dailyGoalRewardLabels.Count >= 3 && dailyGoalLabels != null && dailyGoalLabels.Count >= 3) {
					for (int i = 0; i < 3; i++) {
						// Icon priority is soft currency, then hard currency, then bike parts. A
						// reward with none of these above zero keeps whatever icon and text the
						// slot had before.
						if (competitionEventData.StaticData.DailyGoalRewards[i].SoftCurrencyReward > 0) {
							dailyGoalRewardIcons[i].sprite = softRewardIcon;
							dailyGoalRewardLabels[i].text = competitionEventData.StaticData.DailyGoalRewards[i].SoftCurrencyReward.ToString();
						} else if (competitionEventData.StaticData.DailyGoalRewards[i].HardCurrencyReward > 0) {
							dailyGoalRewardIcons[i].sprite = hardRewardIcon;
							dailyGoalRewardLabels[i].text = competitionEventData.StaticData.DailyGoalRewards[i].HardCurrencyReward.ToString();
						} else if (competitionEventData.StaticData.DailyGoalRewards[i].BikePartsToGive > 0) {
							dailyGoalRewardIcons[i].sprite = bikeRewardIcon;
							dailyGoalRewardLabels[i].text = competitionEventData.StaticData.DailyGoalRewards[i].BikePartsToGive.ToString();
						}
						dailyGoalLabels[i].text = competitionEventData.StaticData.DailyGoalRewards[i].participationsNeeded.ToString();
					}
					// The three participation thresholds become the bar's objectives, and wins are
					// then plotted against them.
					dailyGoalBar.SetObjectives(competitionEventData.StaticData.DailyGoalRewards[0].participationsNeeded, competitionEventData.StaticData.DailyGoalRewards[1].participationsNeeded, competitionEventData.StaticData.DailyGoalRewards[2].participationsNeeded);
				}
				winsLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_WINS") + ": " + competitionEventData.StageVictoriesForDailyGoal.ToString();
				dailyGoalBar.SetParticipationCount(competitionEventData.StageVictoriesForDailyGoal);
				// Claim shows when either daily-goal or whole-competition rewards are pending.
				claimButton.SetActive(competitionEventData.AreThereDailyGoalRewardsToClaim() || competitionEventData.AreThereWholeCompetitionRewardsToClaim());
				// With no static data, the cost defaults to 1; OnLaunchStage uses the same
				// default.
				int staminaCost = competitionEventData.StaticData != null ? competitionEventData.StaticData.StaminaCost : 1;
				playButtonStaminaCost.text = staminaCost.ToString();
				if (dailyGoalHighlights != null && dailyGoalHighlights.Count >= 3) {
					// Only the slot whose index matches is highlighted. Any value outside 0–2
					// hides all three.
					int highlightToShowIndex = competitionEventData.GetDailyGoalRewardsToClaimIndex();
					dailyGoalHighlights[0].gameObject.SetActive(highlightToShowIndex == 0);
					dailyGoalHighlights[1].gameObject.SetActive(highlightToShowIndex == 1);
					dailyGoalHighlights[2].gameObject.SetActive(highlightToShowIndex == 2);
				}
			}
			// In the finished state with nothing left to claim, the event is finished
			// automatically. activeInHierarchy also depends on parent objects being active.
			if (claimButton != null && !claimButton.activeInHierarchy && continueButton != null && continueButton.activeInHierarchy) {
				continueButton.SetActive(false);
				ContinueButtonClicked();
			}
		}
		public void ContinueButtonClicked() {
			FinishEvent();
		}
		/// <summary>
		/// On a failed claim only the popup is hidden and the event stays as it was. On success the
		/// event data is cleared, saved and started anew, the top UI and the screen are set up
		/// again, and the player goes to the main screen if no event is ongoing.
		/// </summary>
		private void FinishEvent() {
			GameDataManager.Instance.CareerStateData.InitInside();
			Helpers.ShowWaitingPopup(true);
			MultiplayerStateData multiplayerData = GameDataManager.Instance.MultiplayerStateData;
			multiplayerData.ClaimCompetitionEventRewardsAndFinish((success) => {
				if (!success) {
					Helpers.ShowWaitingPopup(false);
					return;
				}
				SoundManager.Instance.PlaySound("CLAIM_REWARD", false);
				multiplayerData.UpdateCompetitionEventData();
				// Runs after a leaderboard fetch when event data still exists, or right away when
				// it is null.
				Action afterFetchAction = () => {
					multiplayerData.CurrentCompetitionEventData = null;
					multiplayerData.Save(true);
					multiplayerData.StartCompetitionEvent();
					(ScreenManager.Instance as TDFScreenManager).topUI.refresh();
					Setup();
					Helpers.ShowWaitingPopup(false);
					if (!multiplayerData.CompetitionEventIsOngoing()) ScreenManager.Instance.Change((ScreenManager.Instance as TDFScreenManager).MainScreen);
				};
				if (multiplayerData.CurrentCompetitionEventData != null) multiplayerData.CurrentCompetitionEventData.FetchCurrentLeaderboardsAndRanks(afterFetchAction, null);
				else afterFetchAction.Invoke();
			});
			// Also called right after the claim request is issued, apart from the call inside the
			// success callback.
			multiplayerData.UpdateCompetitionEventData();
		}
		/// <summary>
		/// Whole-competition rewards come first and are claimed by finishing the event. Only when
		/// none are pending is a daily-goal reward claimed. The claim button is hidden up front,
		/// and Refresh shows it again if more rewards remain.
		/// </summary>
		public void ClaimEventReward() {
			claimButton.SetActive(false);
			CompetitionEventData competitionEventData = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData;
			if (competitionEventData != null) {
				if (competitionEventData.AreThereWholeCompetitionRewardsToClaim()) {
					bigRewardsHighlight.Restart();
					SoundManager.Instance.PlaySound("MENU_SELECT", false);
					FinishEvent();
				} else if (competitionEventData.AreThereDailyGoalRewardsToClaim()) {
					dailyGoalHighlight.Restart();
					SoundManager.Instance.PlaySound("CLAIM_REWARD", false);
					GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.ClaimParticipationReward(() => {
						(ScreenManager.Instance as TDFScreenManager).refreshUI();
						Refresh();
					});
				}
			}
		}
		public void OnLaunchStage() {
			if (GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData != null) {
				SoundManager.Instance.PlaySound("MENU_SELECT", false);
				int staminaCost = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.StaticData != null ? GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.StaticData.StaminaCost : 1;
				// Tour tickets act as stamina. When there are too few, the not-enough-stamina
				// modal opens with an empty confirm callback and no stage launches.
				if (GameDataManager.Instance.PlayerStateData.TourTickets >= staminaCost) {
					GameDataManager.Instance.MultiplayerStateData.LaunchCompetitionEventStage();
					SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
				} else {
					ScreenManager.Instance.NotEnoughStaminaModal.SetModalType();
					ScreenManager.Instance.NotEnoughStaminaModal.confirmCallback = () => { };
					screenManager.OpenInteractiveElement(ScreenManager.Instance.NotEnoughStaminaModal);
				}
			}
		}
		public void TappedTimeRankingButton() {
			if (GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData == null) return;
			SoundManager.Instance.PlaySound("MENU_SELECT", false);
			// Time ranking shows the victories header and activates rankingButtons[0] (index 1).
			RefreshButtons(true, 1);
			Helpers.ShowWaitingPopup(true);
			GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.GetYellowScores((scores) => {
				Helpers.ShowWaitingPopup(false);
				UpdateRanking(new List<Score>(scores), JerseyType.TIME_RANKING_JERSEY);
			});
		}
		public void TappedSprintRankingButton() {
			if (GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData == null) return;
			SoundManager.Instance.PlaySound("MENU_SELECT", false);
			// Sprint ranking uses green scores, the points header and rankingButtons[1].
			RefreshButtons(false, 2);
			Helpers.ShowWaitingPopup(true);
			GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.GetGreenScores((scores) => {
				Helpers.ShowWaitingPopup(false);
				UpdateRanking(new List<Score>(scores), JerseyType.SPRINT_RANKING_JERSEY);
			});
		}
		public void TappedMountainRankingButton() {
			if (GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData == null) return;
			SoundManager.Instance.PlaySound("MENU_SELECT", false);
			// Mountain ranking uses polka scores, the points header and rankingButtons[2].
			RefreshButtons(false, 3);
			Helpers.ShowWaitingPopup(true);
			GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.GetPolkaScores((scores) => {
				Helpers.ShowWaitingPopup(false);
				UpdateRanking(new List<Score>(scores), JerseyType.MOUNTAIN_RANKING_JERSEY);
			});
		}
		/// <summary>
		/// buttonIndex is one-based: index 2 enables rankingButtons[1] and disables every other
		/// button.
		/// </summary>
		private void RefreshButtons(bool victories, int buttonIndex) {
			headerVictoriesOrPoints.text = LocalizationManager.Instance.GetLocalizedString(victories ? "ID_RANK_VICTORIES" : "ID_RANKINGS_POINTS");
			for (int i = 0; i < rankingButtons.Count; i++) {
				if (i + 1 == buttonIndex) rankingButtons[i].Enable();
				else rankingButtons[i].Disable();
            }
        }
		/// <summary>
		/// Remembers the jersey for RewardsForRankClicked. Row i takes the score at position i, or
		/// null when the list is shorter. Only the first six scores are shown; a missing score or
		/// rank gives rank -1. Prizes are looked up by rank and jersey.
		/// </summary>
		private void UpdateRanking(List<Score> scores, JerseyType jersey) {
			currentRankingJersey = jersey;
			int nonEmptyRows = 0;
			for (int i = 0; i < rankInfoList.Count; i++) {
				Score score = i < scores.Count ? scores[i] : null;
				bool isGold = false, isSilver = false, isBronze = false;
				int hardReward = 0;
				int softReward = 0;
				int bikeReward = 0;
				int rank = ((score != null) && score.Rank.HasValue) ? score.Rank.Value : -1;
				if (GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData != null) {
					PrizeReward prize = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.GetRewardsForJersey(rank, jersey);
					// Bike reward count comes from the prize override even when the prize has no
					// item collection.
					bikeReward = prize != null ? prize.bikeRewardsCountOverride : 0;
					if (prize != null && prize.reward != null) {
						ItemsCollection itemCollection = prize.reward;
						// The cyclist reward's league level sets at most one of the gold, silver
						// or bronze flags.
						CyclistStaticData cyclist = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.GetCyclistRewardForRank(rank, jersey);
						if (cyclist != null) {
							isGold = isGold || (cyclist.LeagueLevel == LeagueCategory.GOLD);
							isSilver = isSilver || (cyclist.LeagueLevel == LeagueCategory.SILVER);
							isBronze = isBronze || (cyclist.LeagueLevel == LeagueCategory.BRONZE);
						}
						// Only "C_HARD" and "C_SOFT" items are read; if a key repeats, the last
						// value wins. Values are cast from uint to int.
						foreach (KeyValuePair<string, uint> itemAndQuantity in itemCollection) {
							if (itemAndQuantity.Key.Equals("C_HARD")) hardReward = (int)itemAndQuantity.Value;
							else if (itemAndQuantity.Key.Equals("C_SOFT")) softReward = (int)itemAndQuantity.Value;
						}
					}
				}
				if (score != null) nonEmptyRows++;
				rankInfoList[i].Setup(i, score, RewardsForRankClicked, rank, isGold, isSilver, isBronze, hardReward, softReward, bikeReward);
			}
			// The spacing row shows only when more than three rows have a score, that is, when
			// rows past the podium are in use.
			if (spacingElement != null) spacingElement.SetActive(nonEmptyRows > 3);
		}
		/// <summary>
		/// Uses the rank passed from the clicked row together with the last shown jersey. Nothing
		/// opens when that rank has no cyclist reward.
		/// </summary>
		private void RewardsForRankClicked(int rank) {
			if (GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData != null) {
				CyclistStaticData cyclist = GameDataManager.Instance.MultiplayerStateData.CurrentCompetitionEventData.GetCyclistRewardForRank(rank, currentRankingJersey);
				if (cyclist != null) ScreenManager.Instance.SpecialEventCyclistRewardInfoModal.Setup(cyclist, false);
			}
		}
	}
}
