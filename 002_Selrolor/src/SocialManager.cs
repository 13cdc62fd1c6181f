/*
 * Connects game events to Unity's Social API: a static lookup turns challenge types, jerseys and
 * stage numbers into achievement and leaderboard ids, and the singleton manager shows the platform
 * UIs and reports scores and achievement progress. Reporting happens only after
 * ProcessAuthentication has stored the local user, and a null id from the lookup stops a report or
 * falls back to the general UI.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Lookups return null when no id is mapped for the input.
/// </summary>
public static class SocialLeaderboardsAndAchievementsIDs {

	public static string GetAchievementId(ChallengeType challengeType) {
		string id = null;

		switch (challengeType) {
		    case ChallengeType.SILVER_RIDER_RECEIVED:
                break;
		    case ChallengeType.GOLD_RIDER_RECEIVED:
                break;
		    case ChallengeType.TDF_COMPETITION_REACHED:
                break;
		    case ChallengeType.TDF_COMPETITION_FINISHED:
                break;
		    case ChallengeType.TRAINED_TO_LEVEL_3:
                break;
		    case ChallengeType.TRAINED_TO_LEVEL_5:
                break;
		    case ChallengeType.TRAINED_TO_LEVEL_10:
                break;
		    case ChallengeType.BIKE_UPGRADED_TO_LEVEL_3:
                break;
		    case ChallengeType.BIKE_UPGRADED_TO_LEVEL_5:
                break;
		    case ChallengeType.BIKE_UPGRADED_TO_LEVEL_10:
                break;
		    case ChallengeType.BOOSTER_USED_1_TIME:
                break;
		    case ChallengeType.BOOSTER_USED_5_TIMES:
                break;
		    case ChallengeType.BOOSTER_USED_10_TIMES:
                break;
		    case ChallengeType.ACTION_UPGRADED_TO_LEVEL_2:
                break;
		    case ChallengeType.ACTION_UPGRADED_TO_LEVEL_3:
                break;
		    case ChallengeType.ACTION_UPGRADED_TO_LEVEL_5:
                break;
		}
		return id;
	}

	/// <summary>
	/// A positive stageId wins over type: stages 1 to 21 each map to an id, and any other positive
	/// stage gives null without falling back to the jersey. Example: (TIME_RANKING_JERSEY, 3) gives
	/// the stage 3 id, while (TIME_RANKING_JERSEY, -1) gives the time ranking id.
	/// ADDITIONAL_RANKING_JERSEY and UNKNOWN_JERSEY give null.
	/// </summary>
	public static string GetLeaderboardId(JerseyType type = JerseyType.UNKNOWN_JERSEY, int stageId = -1) {
		string id = null;

		if (stageId > 0) {
			switch (stageId) {
		        case 1:
				    id = "YOUR_LEADERBOARD_ID_STAGE_1";
				    break;
		        case 2:
				    id = "YOUR_LEADERBOARD_ID_STAGE_2";
				    break;
		        case 3:
				   id = "YOUR_LEADERBOARD_ID_STAGE_3";
			        break;
		        case 4:
				   id = "YOUR_LEADERBOARD_ID_STAGE_4";
			       break;
		        case 5:
				   id = "YOUR_LEADERBOARD_ID_STAGE_5";
			        break;
		        case 6:
				    id = "YOUR_LEADERBOARD_ID_STAGE_6";
				    break;
		        case 7:
				    id = "YOUR_LEADERBOARD_ID_STAGE_7";
				    break;
		        case 8:
				   id = "YOUR_LEADERBOARD_ID_STAGE_8";
			        break;
		        case 9:
				   id = "YOUR_LEADERBOARD_ID_STAGE_9";
			        break;
		        case 10:
				   id = "YOUR_LEADERBOARD_ID_STAGE_10";
			        break;
		        case 11:
				   id = "YOUR_LEADERBOARD_ID_STAGE_11";
			       break;
		        case 12:
				   id = "YOUR_LEADERBOARD_ID_STAGE_12";
			        break;
		        case 13:
				   id = "YOUR_LEADERBOARD_ID_STAGE_13";
			        break;
		        case 14:
				   id = "YOUR_LEADERBOARD_ID_STAGE_14";
			        break;
		        case 15:
				   id = "YOUR_LEADERBOARD_ID_STAGE_15";
			      break;
		        case 16:
				   id = "YOUR_LEADERBOARD_ID_STAGE_16";
			        break;
		        case 17:
				   id = "YOUR_LEADERBOARD_ID_STAGE_17";
			        break;
		        case 18:
				   id = "YOUR_LEADERBOARD_ID_STAGE_18";
			        break;
		        case 19:
				   id = "YOUR_LEADERBOARD_ID_STAGE_19";
			        break;
		        case 20:
				   id = "YOUR_LEADERBOARD_ID_STAGE_20";
			        break;
		        case 21:
				   id = "YOUR_LEADERBOARD_ID_STAGE_21";
				    break;
			}
		} else {
			switch (type) {
			    case JerseyType.TIME_RANKING_JERSEY:
				    id = "YOUR_LEADERBOARD_ID_TIME_RANKING";
				    break;
			    case JerseyType.SPRINT_RANKING_JERSEY:
				    id = "YOUR_LEADERBOARD_ID_SPRINT_RANKING";
				    break;
			    case JerseyType.MOUNTAIN_RANKING_JERSEY:
				    id = "YOUR_LEADERBOARD_ID_MOUNTAIN_RANKING";
				    break;
			    case JerseyType.ADDITIONAL_RANKING_JERSEY:
				    id = null;
				    break;
			    case JerseyType.TEAM_JERSEY:
				    id = "YOUR_LEADERBOARD_ID_TEAM";
				    break;
			}
		}
		return id;
	}
}

public class SocialManager : Singleton<SocialManager>
{
	/// <summary>
	/// Set only by a successful ProcessAuthentication; while null, IsLoggedIn is false and score
	/// and achievement reports are skipped.
	/// </summary>
	private ILocalUser User;

	private void Start() {
		Auth(true);
	}

	public void Init() {

	}

	public void Auth(bool silent = false) {
	}

	/// <summary>
	/// On success the platform's local user is stored and its details logged; on failure an
	/// assertion error is raised and User keeps its previous value.
	/// </summary>
	void ProcessAuthentication(bool success) {
		if (success) {
			User = Social.localUser;
			Debug.Log("User logged in - id: " + User.id);
			Debug.Log("User logged in - state: " + User.state);
			Debug.Log("User logged in - userName: " + User.userName);
			// The image may be null, so its format is logged only when present.
			Debug.Log("User logged in - image format: " + ((User.image != null) ? User.image.format.ToString() : "NULL"));
		} else {
			Helpers.AssertError(false, "SocialManager --- Failed to authenticate social platform.");
		}
	}

	/// <summary>
	/// When no id maps for the type and stage, the general leaderboard UI is shown.
	/// </summary>
	public void ShowLeaderboard(JerseyType type = JerseyType.UNKNOWN_JERSEY, int stageId = -1) {
		string id = SocialLeaderboardsAndAchievementsIDs.GetLeaderboardId(type, stageId);

		if (id != null) {
		} else {
			Social.ShowLeaderboardUI();
		}
	}

	/// <summary>
	/// Does nothing before login; after login a missing id raises an assertion naming the jersey
	/// and stage instead of reporting.
	/// </summary>
	public void ReportLeaderboardScore(long score, JerseyType type = JerseyType.UNKNOWN_JERSEY, int stageId = -1) {		
		if (User != null) {
			string id = SocialLeaderboardsAndAchievementsIDs.GetLeaderboardId(type, stageId);
			if (id != null) {
				Social.ReportScore(score, id, ReportLeaderboardScoreCallback);
			} else {
				Helpers.AssertError(false, "SocialManager::ReportLeaderboardScore - Couldnt report leaderboard score because leaderboardId is NULL - JerseyType: " + type + ", stageId: " + stageId);
			}
		}
	}

    private void ReportLeaderboardScoreCallback(bool result) {
	}

	private void SubmitScoreSucceeded(string leaderboardId) {
	}

	private void SubmitScoreFailed(string leaderboardId, string error) {
	}

	#region Achievements management
	public void ShowAchievements() {
		Social.ShowAchievementsUI();
	}

	public void ReportAchievement(ChallengeType challengeType) {
		if (User != null) {
			string id = SocialLeaderboardsAndAchievementsIDs.GetAchievementId(challengeType);
			if (id != null) {
				// Progress 100 reports the achievement as fully completed.
				Social.ReportProgress(id, 100f, ReportAchievementCallback);
			} else {
			}
		}
	}

	private void ReportAchievementCallback(bool result) {
	}

	private void UpdateAchievementSucceeded(string achievementId) {
	}

	private void UpdateAchievementFailed(string achievementId, string error) {
	}
	#endregion

	#region Button click event
	/// <summary>
	/// When not logged in, this starts a non-silent authentication instead of showing anything. The
	/// defaults together (UNKNOWN_JERSEY, -1) show achievements; any other pair opens a
	/// leaderboard, for example (UNKNOWN_JERSEY, 5) opens the stage 5 one.
	/// </summary>
	public void OnGameCenterButtonClick(JerseyType type = JerseyType.UNKNOWN_JERSEY, int stageId = -1) {
		if (!IsLoggedIn()) {
			Auth(false);
		} else {
			if (type == JerseyType.UNKNOWN_JERSEY && stageId == -1) {
				ShowAchievements();
			} else {
				ShowLeaderboard(type, stageId);
			}
		}
	}
	#endregion

	#region Helper methods ---------------------------------------------
	/// <summary>
	/// Static, so it reads the login state through the singleton instance.
	/// </summary>
	public static bool IsLoggedIn() {
		return SocialManager.Instance.User != null;
	}
	#endregion
}
