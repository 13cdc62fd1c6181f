using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using TdF.Player;

/// <summary>The player in the day's challenge: his victories on its leaderboard, and his rank there.</summary>
public class DailyChallengeData
{
	public DailyChallengeStaticData StaticData;
	private Leaderboard leaderboard;
	private Score score;

	public DailyChallengeData(DailyChallengeStaticData staticData)
	{
		StaticData = staticData;
	}

	public int Victories
	{
		get { return MultiEventData.GetPlayerScore(score); }
	}

	public int Rank
	{
		get { return MultiEventData.GetPlayerRank(score); }
	}

	/// <summary>The challenge's leaderboard and the player's score there; a player without one starts at 0.</summary>
	public void FetchLeaderboardAndRank(Action callback)
	{
		string name = BelviniaManager.GetLeaderBoardNameFromDates(StaticData.StartTime, StaticData.EndTime, "LB_DAILY_CHALLENGE");
		BelviniaLeaderboardsRequests.GetLeaderboard(name, board => {
			leaderboard = board;
			BelviniaLeaderboardsRequests.GetScoreOfPlayer(board, Singleton<PlayerProfile>.Instance.GetProfile().Id, playerScore => {
				score = playerScore;
				callback();
			}, ex => MultiEventData.SubmitScoreToLeaderboard(board, 0, playerScore => {
				score = playerScore;
				callback();
			}));
		}, ex => callback());
	}

	public void GetScores(int limit, Action<List<Score>> callback)
	{
		if (leaderboard != null)
			MultiEventData.GetScores(leaderboard, limit, 0, callback);
	}

	public void SubmitScores(int victory)
	{
		if (leaderboard != null && Victories >= 0)
			MultiEventData.SubmitScoreToLeaderboard(leaderboard, Victories + victory, playerScore => score = playerScore);
	}
}
