using UnityEngine;

/// <summary>
/// A rider in the race. He owns the handlers that move him (physics), spend and restore his energy (condition), rank
/// him at the gates (ranking) and show him (animation, morale, sounds); his State is what he is doing.
/// A fake rider (an inactive one, made with new) has only his condition and ranking.
/// </summary>
public class Cyclist : MonoBehaviour
{
	public CyclistData Data;
	public Team Team;
	public CyclistState State;
	public bool IsFake;
	public bool Finished;
	public float BikeWeight = 7f;
	public ExecutorStrategy ExecutorStrategy;

	protected CyclistPhysicsHandler physicsHandler;
	protected CyclistConditionHandler conditionHandler;
	protected CyclistRankingDataHandler rankingHandler;
	protected CyclistAnimationHandler animationHandler;
	protected CyclistMoraleHandler moraleHandler;
	protected CyclistSoundsHandler soundsHandler;

	public int AssignedId { get; private set; }

	public virtual bool IsPlayerCyclist
	{
		get { return false; }
	}

	public virtual bool ShouldBeHarderToRide
	{
		get { return false; }
	}

	/// <summary>Gives the rider his place in the race (Data is set): his handlers are made and reset.</summary>
	public void SetAssignedId(int id)
	{
		AssignedId = id;
		if (!IsFake)
		{
			physicsHandler = new CyclistPhysicsHandler(this);
			animationHandler = new CyclistAnimationHandler(this);
			moraleHandler = new CyclistMoraleHandler(this);
			soundsHandler = new CyclistSoundsHandler(this);
			physicsHandler.Reset();
		}
		conditionHandler = new CyclistConditionHandler(this);
		rankingHandler = new CyclistRankingDataHandler(this);
		conditionHandler.Reset(Data);
		rankingHandler.Reset(Data);
		State = new CyclistStateGroupMatchPace(this);
	}

	void Start()
	{
		physicsHandler.Setup();
		conditionHandler.Setup();
		rankingHandler.Setup();
		animationHandler.Setup();
		animationHandler.Reset();
		moraleHandler.Setup();
		moraleHandler.Reset();
		soundsHandler.Setup();
		soundsHandler.Reset();
	}

	public void UpdateCyclist()
	{
		if (Finished)
		{
			physicsHandler.UpdateWhenFinished();
		}
		else
		{
			physicsHandler.Update();
			conditionHandler.Update();
			moraleHandler.Update();
		}
		rankingHandler.Update();
		animationHandler.Update();
		soundsHandler.Update();
	}

	public void LateUpdateCyclist()
	{
		physicsHandler.LateUpdate();
	}

	#region State of the rider

	public Vector2 Position
	{
		get { return physicsHandler.Position; }
		set { physicsHandler.Position = value; }
	}

	public Group Group
	{
		get { return physicsHandler.Group; }
		set { physicsHandler.Group = value; }
	}

	public float ForwardVelocity
	{
		get { return physicsHandler.ForwardVelocity; }
	}

	public float ForceCurrentlyBeingApplied
	{
		get { return physicsHandler.ForceVectorMagnitudeCache; }
	}

	/// <summary>The rider's strength: an exhausted rider has only the force that costs no energy.</summary>
	public float MaxPossibleForce
	{
		get { return VirtualEnergy > 0f ? conditionHandler.MaxPossibleForce : conditionHandler.MaxPossibleForce * 0.25f; }
	}

	public float ForceCurrentlyBeingAppliedPercent
	{
		get { return ForceCurrentlyBeingApplied / (MaxPossibleForce * 800f); }
	}

	public float VirtualEnergy
	{
		get { return conditionHandler.VirtualEnergy; }
		set { conditionHandler.VirtualEnergy = value; }
	}

	public float VirtualTotalTime
	{
		get { return rankingHandler.VirtualTotalTime; }
		set { rankingHandler.VirtualTotalTime = value; }
	}

	public int VirtualSprintPoints
	{
		get { return rankingHandler.VirtualSprintPoints; }
	}

	public int VirtualMountainPoints
	{
		get { return rankingHandler.VirtualMountainPoints; }
	}

	/// <summary>The road element the rider is on (the gameplay works on half elements).</summary>
	public int GetCurrentTile()
	{
		return physicsHandler.CurrentTile / 2;
	}

	public MapRoadType GetCurrentRoadType()
	{
		return physicsHandler.GetCurrentRoadType();
	}

	public MapRoadType GetCurrentAverageRoadType()
	{
		return physicsHandler.GetCurrentAverageRoadType();
	}

	public void SetRoadLane(int roadLane)
	{
		physicsHandler.SetRoadLane(roadLane);
	}

	public void SetStartPosition(bool forceBeingFirst)
	{
		physicsHandler.SetStartPosition(forceBeingFirst);
	}

	public bool IsGoingUpHill()
	{
		return MapBuilder.IsTileAscending(GetCurrentRoadType());
	}

	public bool IsGoingDownHill()
	{
		return MapBuilder.IsTileDescending(GetCurrentRoadType());
	}

	public bool IsApproachingAGate()
	{
		return rankingHandler.IsApproachingAGate();
	}

	public bool IsUsingMoraleBooster()
	{
		return moraleHandler.IsUsingMoraleBooster();
	}

	public bool IsOnScreen()
	{
		return Mathf.Abs(Position.x - GameplayController.Instance.GameCamera.Position.x) < MapHelpers.GetCameraViewInSceneValue() * 0.5f;
	}

	public bool IsNotInMainPlayerGroup()
	{
		return Group != GameplayController.Instance.PlayerLeader.Group;
	}

	#endregion

	#region What the rider does

	public bool IsOffensive()
	{
		CyclistActionType action = State.GetActionType();
		return action >= CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE && action <= CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER;
	}

	public bool IsInEscapeCreatingAction()
	{
		CyclistActionType action = State.GetActionType();
		return action == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON || action == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER || action == CyclistActionType.OFFENSIVE_TRY_ESCAPE;
	}

	/// <summary>Riding with teammates: a paceline, a train, a lead-out, an escape or a chase together.</summary>
	public bool IsInTeamAction()
	{
		CyclistActionType action = State.GetActionType();
		return action == CyclistActionType.GROUP_MAKE_A_PACELINE || (action >= CyclistActionType.SPRINTING_CREATE_TRAIN && action <= CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE)
			|| action == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER || action == CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM || action == CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM_HELPER;
	}

	public bool ShouldEasilyRepositionInPeloton()
	{
		return State.GetActionType() == CyclistActionType.GROUP_REACH_FRONT || IsInTeamAction();
	}

	/// <summary>Attackers and a forming train ride ahead of the peloton without being its front.</summary>
	public bool ShouldBeCountedAsPelotonBegining()
	{
		CyclistActionType action = State.GetActionType();
		return !IsOffensive() && action != CyclistActionType.SPRINTING_CREATE_TRAIN && action != CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER;
	}

	public void GiveSupplies()
	{
		conditionHandler.GiveSupplies();
	}

	#endregion

	public void OnGatePassed(EtapeGateData gateData, int rank, int mountainPoints, int sprintPoints)
	{
		if (mountainPoints + sprintPoints == 0)
		{
			gateData.FlagNoMorePoints = true;
		}
		if (IsFake)
		{
			return;
		}
		if (mountainPoints + sprintPoints > 0)
		{
			animationHandler.ShowPointsAquiredAnimation(gateData.StaticData.Type, mountainPoints + sprintPoints);
		}
		soundsHandler.PlayGateSounds(gateData.StaticData.Type);
		moraleHandler.OnGatePassed(rank);
	}

	public void ShowAnimations(bool show)
	{
		animationHandler.ShowAnimations(show);
	}

	/// <summary>The stage is over: the rider's race (energy, time, points) goes into his data, unless the race was multiplayer.</summary>
	public void StageFinished(bool isMultiplayer)
	{
		if (!isMultiplayer)
		{
			Data.Energy = VirtualEnergy;
			Data.TotalTime = VirtualTotalTime;
			Data.SprintPoints = VirtualSprintPoints;
			Data.MountainPoints = VirtualMountainPoints;
		}
		if (moraleHandler != null)
		{
			moraleHandler.StageFinished(isMultiplayer);
		}
	}
}
