using System.Collections.Generic;
using FenvaLin.ResourcesManagement;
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
	/// <summary>An AI team's objective for the stage, and the network of that objective its riders decide with (none: they follow).</summary>
	public CyclistAIObjectiveStaticData Objective;
	public BasicNetworkContainer Network;

	/// <summary>How often (in race seconds) the AI riders who follow their group decide what to do.</summary>
	private const float DECISION_PERIOD = 5f;
	private float decisionTimer = DECISION_PERIOD;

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
		if (!Data.IsPlayerTeam && !GameplayController.Instance.IsTutorial)
		{
			InitObjective();
		}
	}

	/// <summary>AIManager's objective for the stage and its executor; every rider of the team rides to that plan.</summary>
	private void InitObjective()
	{
		Objective = AIManager.SelectObjectiveForTeam(Data, GameplayController.Instance.Map.EtapeData);
		if (Objective == null)
		{
			return;
		}
		CyclistData executor = AIManager.SelectStrategyExecutor(Objective, Data.Cyclists);
		StrategyExecutor = Cyclists.Find(c => c.Data == executor) ?? Leader;
		ExecutorStrategy strategy = new ExecutorStrategy(Objective.Type);
		foreach (Cyclist cyclist in Cyclists)
		{
			cyclist.ExecutorStrategy = strategy;
		}
		string networkName = CyclistAIObjectiveTypeHelpers.GetCyclistAIObjectiveFileName(Objective.Type);
		Network = DownloadedEncogData.LoadNeuralNetwork(networkName);
		Singleton<AIDebugManager>.Instance.AddMessage(this, Objective.Type + (Network != null ? " with " + networkName + " v" + Network.Version : ": no network " + networkName + ", the riders follow"));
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
		UpdateDecisions(deltaTime);
	}

	/// <summary>
	/// Every few seconds each AI rider who follows his group decides on his way to his point of interest; the executor's
	/// team actions take his teammates in his group along.
	/// </summary>
	private void UpdateDecisions(float deltaTime)
	{
		decisionTimer -= deltaTime;
		if (Network == null || decisionTimer > 0f)
		{
			return;
		}
		decisionTimer = DECISION_PERIOD;
		foreach (Cyclist cyclist in Cyclists)
		{
			CyclistNPC rider = cyclist as CyclistNPC;
			Gate pointOfInterest = rider != null && !rider.Finished && rider.State.GetActionType() == CyclistActionType.GROUP_MATCH_PACE ? AIManager.GetPointOfInterest(Objective, rider) : null;
			if (pointOfInterest == null)
			{
				continue;
			}
			CyclistActionType action = rider.DecideAction(Network, pointOfInterest, AIManager.GetRival(Objective, rider));
			if (action != CyclistActionType.GROUP_MATCH_PACE)
			{
				CyclistState.MakeAction(rider, action, rider == StrategyExecutor);
				ShowDecision(rider, action, pointOfInterest);
			}
		}
	}

	/// <summary>The decision goes into the AI debug log, and its window shows it.</summary>
	private void ShowDecision(CyclistNPC rider, CyclistActionType action, Gate pointOfInterest)
	{
		AIDebugManager debug = Singleton<AIDebugManager>.Instance;
		int elements = Mathf.RoundToInt((pointOfInterest.Position.x - rider.Position.x) / GameplayController.Instance.Map.RoadElementWidthInSceneValues);
		debug.AddMessage(this, rider.Data.Name + ": " + CyclistActionHelpers.GetShortDebugName(action) + " toward " + pointOfInterest.Data.StaticData.Name + " (" + elements + ")");
		if (debug.Window != null)
		{
			debug.Window.OutputLog.text = debug.GetAllLogs();
			debug.Window.CyclistDataLabel.text = rider.Data.Name + " (" + Data.Name + ", " + Objective.Type + "), energy " + Mathf.RoundToInt(rider.VirtualEnergy / 100f) + "%";
			debug.Window.Inputs.text = string.Join(" ", System.Array.ConvertAll(rider.LastInputs, v => v.ToString("0.00")));
			debug.Window.Outputs.text = string.Join(" ", System.Array.ConvertAll(rider.LastOutputs, v => v.ToString("0.00")));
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
