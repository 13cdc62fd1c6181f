using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The race of a career stage: the competition's teams ride; at the finish the riders' race goes into the competition
/// (times, points, jerseys), the stage's objective is checked and its rewards given.
/// </summary>
public class GameplayControllerHandlerNormal : GameplayControllerHandlerGeneric
{
	protected float displayedCyclistNamesTimer;
	private float virtualTimeRankingTimer;

	public GameplayControllerHandlerNormal(GameplayController _adapter) : base(_adapter)
	{
	}

	public override void Start()
	{
		Singleton<AIDebugManager>.Instance.Reset();
		base.Start();
		Singleton<StatisticsHelper>.Instance.Init(adapter.Cyclists);
		SetStartPositionOfCyclists();
	}

	protected override void InstantiateCyclistsAndTeams()
	{
		List<TeamData> tourTeams = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().TourTeams;
		GameObject cyclistsParent = new GameObject("Cyclists");
		int cyclistsCount = tourTeams.Sum(t => t.Cyclists.Count);
		cyclistsOrderedById = new Cyclist[cyclistsCount];
		cyclistsOrderedByIdInactives = new Cyclist[cyclistsCount];
		List<TeamData> orderedTeams = tourTeams.FindAll(t => !t.IsPlayerTeam).OrderByDescending(t => t.GetValue()).ToList();
		int assignedId = 0;
		foreach (TeamData teamData in tourTeams)
		{
			Team team = new Team(teamData);
			foreach (CyclistData cyclistData in teamData.Cyclists.OrderByDescending(c => c.IsLeader()).ToList())
			{
				team.AddCyclist(CreateCyclistObject(cyclistData, cyclistsParent, assignedId++, teamData.IsPlayerTeam));
			}
			team.Init(orderedTeams.IndexOf(teamData));
			adapter.Teams.Add(team);
		}
		cyclistsParent.transform.localPosition = new Vector3(10000, 10000, 10000);
	}

	/// <summary>The riders line up behind the start line, the jersey wearers in front.</summary>
	protected override void SetStartPositionOfCyclists()
	{
		foreach (Cyclist cyclist in adapter.Cyclists)
		{
			cyclist.SetStartPosition(cyclist.Data.IsTimeRankingJerseyWearer || cyclist.Data.IsSprintRankingJerseyWearer || cyclist.Data.IsMountainRankingJerseyWearer);
		}
	}

	/// <summary>On a lightened race, every few seconds only the riders on screen (and the player's) are drawn in full.</summary>
	protected override void UpdateShownCyclistNames()
	{
		displayedCyclistNamesTimer -= Time.deltaTime;
		if (displayedCyclistNamesTimer <= 0f && adapter.ShouldOptimizePerformance)
		{
			displayedCyclistNamesTimer = 3f;
			foreach (Cyclist cyclist in adapter.Cyclists)
			{
				cyclist.ShowAnimations(cyclist.IsPlayerCyclist || cyclist.IsOnScreen());
			}
		}
	}

	/// <summary>
	/// The general classification as it would be now: a rider still racing is as far behind the head of the race as
	/// the time since the first group passed where he is.
	/// </summary>
	protected override void UpdateVirtualTimeRanking(bool force)
	{
		virtualTimeRankingTimer -= Time.deltaTime * adapter.GetFastForwardingSpeed();
		if (adapter.IsTutorial || (!force && virtualTimeRankingTimer > 0f))
		{
			return;
		}
		virtualTimeRankingTimer = 1f;
		float now = adapter.GetCurrentRaceTime();
		Group head = adapter.Groups[0];
		foreach (Cyclist cyclist in adapter.Cyclists)
		{
			if (!cyclist.Finished)
			{
				float gap = cyclist.Group == head || !head.HasPassed(cyclist.GetCurrentTile()) ? 0f : Mathf.Max(0f, now - head.GetIntermediateTime(cyclist.GetCurrentTile()));
				cyclist.VirtualTotalTime = cyclist.Data.TotalTime + now + gap;
			}
		}
		Singleton<StatisticsHelper>.Instance.ReorderTimeRanking();
	}

	protected override void SetSceneToLoadAfterStageFinished()
	{
		TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.STAGE;
	}

	protected override IEnumerator StageFinished()
	{
		UpdateVirtualTimeRanking(true);
		if (!adapter.IsMultiplayer && !adapter.IsTutorial)
		{
			HandlingObjectives();
		}
		SetSceneToLoadAfterStageFinished();
		yield return Coroutiner.StartCoroutine(base.StageFinished());
	}

	/// <summary>
	/// The stage's objective from the player's race: his best rank and his riders' points. Met the first time, it gives its
	/// experience; its coins and bike parts wait on the stage card, to be claimed.
	/// </summary>
	protected override void HandlingObjectives()
	{
		CompetitionStateData competition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		EtapeObjectivesData objective = competition.GetStageObjective(adapter.Map.EtapeData.StaticData.EtapeNumber);
		List<int> ranking = adapter.Map.LastGateData.Ranking;
		int bestRank = adapter.PlayerCyclists.Min(c => ranking.Contains(c.AssignedId) ? ranking.IndexOf(c.AssignedId) + 1 : int.MaxValue);
		int sprintPoints = adapter.PlayerCyclists.Sum(c => c.VirtualSprintPoints - c.Data.SprintPoints);
		int mountainPoints = adapter.PlayerCyclists.Sum(c => c.VirtualMountainPoints - c.Data.MountainPoints);
		objective.SetStageResults(bestRank == int.MaxValue ? 0 : bestRank, sprintPoints, mountainPoints);
		if (objective.IsAchieved() && competition.CurrentEtapeId == adapter.Map.EtapeData.StaticData.EtapeId)
		{
			Singleton<GameDataManager>.Instance.PlayerStateData.AddXP(adapter.Map.EtapeData.StaticData.ObjectivesStaticData.RewardPlayerExperience);
		}
	}

	/// <summary>The riders' race goes into the competition, and the jerseys go to the leaders of its rankings.</summary>
	protected override void HandlingCyclistJerseys()
	{
		foreach (Cyclist cyclist in adapter.Cyclists)
		{
			cyclist.StageFinished(adapter.IsMultiplayer);
		}
		List<CyclistData> riders = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().TourCyclists;
		CyclistData time = riders.OrderBy(c => c.TotalTime).First();
		CyclistData sprint = riders.OrderByDescending(c => c.SprintPoints).First();
		CyclistData mountain = riders.OrderByDescending(c => c.MountainPoints).First();
		foreach (CyclistData rider in riders)
		{
			rider.IsTimeRankingJerseyWearer = rider == time;
			rider.IsSprintRankingJerseyWearer = rider == sprint && rider.SprintPoints > 0;
			rider.IsMountainRankingJerseyWearer = rider == mountain && rider.MountainPoints > 0;
			rider.JerseyType = rider.IsTimeRankingJerseyWearer ? JerseyType.TIME_RANKING_JERSEY : (rider.IsSprintRankingJerseyWearer ? JerseyType.SPRINT_RANKING_JERSEY : (rider.IsMountainRankingJerseyWearer ? JerseyType.MOUNTAIN_RANKING_JERSEY : JerseyType.NORMAL));
		}
		Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().Objectives.SetCompetitionResults(riders);
	}
}
