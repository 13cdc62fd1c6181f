using System.Collections.Generic;
using UnityEngine;

/// <summary>A team in the race: its riders (and, when the race is lightened, its inactive ones), its leader and the actions its riders take.</summary>
public class Team
{
	public TeamData Data;
	public List<Cyclist> Cyclists = new List<Cyclist>();
	public List<Cyclist> InactiveCyclists = new List<Cyclist>();
	public Cyclist Leader;
	public Cyclist StrategyExecutor;
	/// <summary>The team's rank by strength among the others: where its riders line up at the start.</summary>
	public int PositioningFactor;
	public int DifferentJerseyIngameThanPlayerSelected = -1;

	public Team(TeamData data)
	{
		Data = data;
	}

	public void AddCyclist(Cyclist cyclist)
	{
		Cyclists.Add(cyclist);
		cyclist.Team = this;
		if (cyclist.Data.IsLeader())
		{
			Leader = cyclist;
		}
	}

	public void Init(int positioningFactor)
	{
		PositioningFactor = positioningFactor;
		if (Leader == null && Cyclists.Count > 0)
		{
			Leader = Cyclists[0];
		}
		StrategyExecutor = Leader;
	}

	/// <summary>Time passes for the riders' actions: who is done goes back to following his group.</summary>
	public void Update()
	{
		float deltaTime = Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
		for (int i = 0; i < Cyclists.Count; i++)
		{
			if (Cyclists[i].State.Update(deltaTime))
			{
				Cyclists[i].State = new CyclistStateGroupMatchPace(Cyclists[i]);
			}
		}
	}

	/// <summary>The player chose an action for one of his riders; with teammates, the others in his group help him.</summary>
	public void ActionChosenByPlayer(CyclistActionType action, Cyclist cyclist, bool withTeammates, bool sendAnalytics)
	{
		CyclistState.MakeAction(cyclist, action, withTeammates);
		if (sendAnalytics)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gameplay:Action:" + CyclistActionHelpers.GetShortDebugName(action));
		}
	}

	public bool EveryoneFinished()
	{
		return Cyclists.TrueForAll(c => c.Finished);
	}

	/// <summary>The inactive riders finish with the team's last active rider.</summary>
	public void CalculateValuesForInactives()
	{
		float time = 0f;
		foreach (Cyclist cyclist in Cyclists)
		{
			time = Mathf.Max(time, cyclist.VirtualTotalTime - cyclist.Data.TotalTime);
		}
		foreach (Cyclist cyclist in InactiveCyclists)
		{
			cyclist.VirtualTotalTime = cyclist.Data.TotalTime + time;
		}
	}

	/// <summary>In the flat-escape scenario, the other teams' riders spend less energy, so that the escape holds.</summary>
	public bool ShouldUseLessEnergyBecauseScenario()
	{
		return !Data.IsPlayerTeam && GameplayController.Instance.ScenarioType == ScenarioType.FLAT_ESCAPE;
	}
}
