using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Rankings worked out without a race.
/// </summary>
public static class RankingsHelpers
{
	/// <summary>
	/// A time trial, simulated rather than raced: each rider rides the stage's distance alone, at a speed set by his
	/// skills on its roads (flat, and mountain for the share of the road that climbs) and his energy, with a little luck;
	/// in a team time trial each team is timed on its third rider. The finish keeps the stage's ranking (the riders'
	/// numbers in the race order) and times, the riders' total times grow, and the stage counts as ridden: its
	/// objective is set (met, it gives its experience, as a race does), the next stage unlocked and the competition saved.
	/// </summary>
	public static void SimulateTimeTrial(CompetitionStateData competition, EtapeData stage, bool teamTimeTrial)
	{
		List<CyclistData> cyclists = RidersInRaceOrder(competition);
		float climbingShare = ClimbingShare(stage.StaticData.RawData);
		float[] times = new float[cyclists.Count];
		for (int i = 0; i < cyclists.Count; i++)
		{
			CyclistData cyclist = cyclists[i];
			float skill = cyclist.StatFlatEaseWithTraining * (1f - climbingShare) + cyclist.StatMountainEaseWithTraining * climbingShare;
			float speed = (40f + 15f * skill / Globals.MAX_CYCLIST_SKILL_RATING) * (0.9f + 0.1f * cyclist.Energy / CyclistData.FULL_ENERGY) * Random.Range(0.98f, 1.02f);
			times[i] = stage.StaticData.DistanceKM / speed * 3600f;
		}
		if (teamTimeTrial)
		{
			foreach (TeamData team in competition.TourTeams)
			{
				List<int> riders = team.Cyclists.Select(c => cyclists.IndexOf(c)).OrderBy(i => times[i]).ToList();
				float teamTime = times[riders[Mathf.Min(2, riders.Count - 1)]];
				riders.ForEach(i => times[i] = teamTime);
			}
		}

		stage.Reset();
		EtapeGateData finish = stage.EtapeGatesData[stage.EtapeGatesData.Length - 1];
		foreach (int i in Enumerable.Range(0, cyclists.Count).OrderBy(i => times[i]))
		{
			finish.Ranking.Add(i);
			finish.CyclistsTime.Add(times[i]);
			cyclists[i].TotalTime += times[i];
		}
		competition.Objectives.SetCompetitionResults(cyclists);

		int bestPlayerRank = finish.Ranking.FindIndex(i => cyclists[i].TeamData.IsPlayerTeam) + 1;
		EtapeObjectivesData objective = competition.StageObjectives.Find(o => o.EtapeDataReference == stage);
		objective.SetStageResults(bestPlayerRank, 0, 0);
		if (objective.IsAchieved() && competition.CurrentEtapeId == stage.StaticData.EtapeId)
		{
			Singleton<GameDataManager>.Instance.PlayerStateData.AddXP(stage.StaticData.ObjectivesStaticData.RewardPlayerExperience);
		}
		competition.LastPlayedGameplayStage = stage.StaticData.EtapeId;
		competition.UnlockNextEtapeIfNeeded(stage.StaticData.EtapeId, stage.StaticData.EtapeNumber);
		competition.SaveDynamicData();
	}

	/// <summary>The competition's riders in the order a race numbers them (their AssignedId): team after team, each
	/// team's leader first.</summary>
	public static List<CyclistData> RidersInRaceOrder(CompetitionStateData competition)
	{
		return competition.TourTeams.SelectMany(t => t.Cyclists.OrderByDescending(c => c.IsLeader())).ToList();
	}

	/// <summary>The share of the road's tiles that climb.</summary>
	private static float ClimbingShare(int[] heights)
	{
		int climbing = 0;
		for (int i = 1; i < heights.Length; i++)
		{
			if (heights[i] > heights[i - 1])
			{
				climbing++;
			}
		}
		return heights.Length > 1 ? (float)climbing / (heights.Length - 1) : 0f;
	}
}
