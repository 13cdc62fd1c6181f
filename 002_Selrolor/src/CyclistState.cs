using UnityEngine;

/// <summary>
/// What a rider is doing, one subclass per action: the force he rides with, either a share of his maximal force
/// (PredefinedForceFactor) or the force that brings him to a speed (NeededForce), and when the action is over (he then
/// follows again). The energy he spends follows from that force (CyclistConditionHandler).
/// </summary>
public abstract class CyclistState
{
	/// <summary>How hard a rider pushes to reach a speed: force per km/h missing.</summary>
	private const float FORCE_PER_VELOCITY = 20f;

	protected Cyclist cyclist;
	protected float timeLeft;
	public bool TryToRideOnLeftSideOfTheRoad;

	protected CyclistState(Cyclist cyclist, float duration)
	{
		this.cyclist = cyclist;
		timeLeft = duration;
	}

	public abstract CyclistActionType GetActionType();

	/// <summary>The share of his maximal force the rider rides with; 0 when he rides to a speed instead.</summary>
	public virtual float PredefinedForceFactor()
	{
		return 0f;
	}

	/// <summary>The force, beyond the road's and the wind's resistance, that brings the rider to that speed (to his own for -1).</summary>
	public float NeededForce(float velocity)
	{
		return ((velocity >= 0f ? velocity : TargetVelocity()) - cyclist.ForwardVelocity) * FORCE_PER_VELOCITY;
	}

	/// <summary>Following: the group's pace, or the pace the road allows at the front of a small group.</summary>
	protected virtual float TargetVelocity()
	{
		Group group = cyclist.Group;
		return group.Type == GroupType.PELOTON || group.Cyclists[0] != cyclist ? group.Velocity : PaceOnRoad();
	}

	protected float PaceOnRoad()
	{
		int step = Map.HeightStep(cyclist.GetCurrentRoadType());
		return 60f - (step > 0 ? 9f : 4.5f) * step;
	}

	/// <summary>The group right ahead of the rider's, null at the head of the race.</summary>
	protected Group GetGroupAhead()
	{
		int index = GameplayController.Instance.Groups.IndexOf(cyclist.Group);
		return index > 0 ? GameplayController.Instance.Groups[index - 1] : null;
	}

	/// <summary>Time passes for the action; true when it is over.</summary>
	public virtual bool Update(float deltaTime)
	{
		timeLeft -= deltaTime;
		return timeLeft <= 0f || cyclist.Finished;
	}

	/// <summary>Starts the action; with teammates, those in the rider's group help him (their helper action).</summary>
	public static void MakeAction(Cyclist cyclist, CyclistActionType action, bool withTeammates)
	{
		cyclist.State = Create(cyclist, action);
		CyclistActionType helperAction = GetHelperAction(action);
		if (withTeammates && helperAction != CyclistActionType.GROUP_MATCH_PACE)
		{
			foreach (Cyclist teammate in cyclist.Team.Cyclists)
			{
				if (teammate != cyclist && teammate.Group == cyclist.Group && !teammate.Finished)
				{
					teammate.State = Create(teammate, helperAction);
				}
			}
		}
	}

	private static CyclistActionType GetHelperAction(CyclistActionType action)
	{
		switch (action)
		{
			case CyclistActionType.SPRINTING_CREATE_TRAIN: return CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER;
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN: return CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER;
			case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE: return CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE;
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON: return CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER;
			case CyclistActionType.GROUP_MAKE_A_PACELINE: return CyclistActionType.GROUP_MAKE_A_PACELINE;
		}
		return CyclistActionType.GROUP_MATCH_PACE;
	}

	private static CyclistState Create(Cyclist cyclist, CyclistActionType action)
	{
		switch (action)
		{
			case CyclistActionType.GROUP_REACH_FRONT: return new CyclistStateGroupReachFront(cyclist);
			case CyclistActionType.GROUP_MAKE_A_PACELINE: return new CyclistStateGroupMakeAPaceline(cyclist);
			case CyclistActionType.GROUP_SLIPSTREAM: return new CyclistStateGroupSlipstream(cyclist);
			case CyclistActionType.SPRINTING_CREATE_TRAIN: return new CyclistStateSprintingCreateTrain(cyclist, false);
			case CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER: return new CyclistStateSprintingCreateTrain(cyclist, true);
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN: return new CyclistStateSprintingAttackWithTrain(cyclist, false);
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER: return new CyclistStateSprintingAttackWithTrain(cyclist, true);
			case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE: return new CyclistStateSprintingSprintBehindSomeone(cyclist);
			case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE: return new CyclistStateSprintingSprintForSomeone(cyclist);
			case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE: return new CyclistStateOffensiveGiveAllYouHave(cyclist);
			case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD: return new CyclistStateOffensiveSlowDownGroupAhead(cyclist);
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON: return new CyclistStateOffensiveEscapeFromPeloton(cyclist, false);
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER: return new CyclistStateOffensiveEscapeFromPeloton(cyclist, true);
			case CyclistActionType.RECOVER_AWAIT_NEXT_GROUP: return new CyclistStateRecoveryAwaitNextGroup(cyclist);
			case CyclistActionType.RECOVER_BRING_SUPPLIES: return new CyclistStateRecoveryBringSupplies(cyclist);
		}
		return new CyclistStateGroupMatchPace(cyclist);
	}
}

/// <summary>Follows: rides at the group's pace (in the peloton, behind its front, he regains energy).</summary>
public class CyclistStateGroupMatchPace : CyclistState
{
	public CyclistStateGroupMatchPace(Cyclist cyclist) : base(cyclist, 0f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.GROUP_MATCH_PACE; }

	public override bool Update(float deltaTime) { return false; }
}

/// <summary>Moves up to the front of his group, a little faster than it.</summary>
public class CyclistStateGroupReachFront : CyclistState
{
	public CyclistStateGroupReachFront(Cyclist cyclist) : base(cyclist, 30f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.GROUP_REACH_FRONT; }

	protected override float TargetVelocity() { return cyclist.Group.Velocity * 1.15f; }

	public override bool Update(float deltaTime)
	{
		return base.Update(deltaTime) || cyclist.Position.x >= cyclist.Group.GroupBegining;
	}
}

/// <summary>The team takes turns at the front and lifts the group's pace by a tenth; each spends more, but in turns.</summary>
public class CyclistStateGroupMakeAPaceline : CyclistState
{
	public CyclistStateGroupMakeAPaceline(Cyclist cyclist) : base(cyclist, 30f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.GROUP_MAKE_A_PACELINE; }

	protected override float TargetVelocity() { return Mathf.Max(cyclist.Group.Velocity, PaceOnRoad()) * 1.1f; }
}

/// <summary>Drops to the back of his group and rides in the others' wind, spending little.</summary>
public class CyclistStateGroupSlipstream : CyclistState
{
	public CyclistStateGroupSlipstream(Cyclist cyclist) : base(cyclist, 60f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.GROUP_SLIPSTREAM; }

	protected override float TargetVelocity()
	{
		return cyclist.Position.x > cyclist.Group.GroupEnding + 0.5f ? cyclist.Group.Velocity * 0.97f : cyclist.Group.Velocity;
	}
}

/// <summary>Gathers the team at the front of the group for a sprint train (the helpers with their leader).</summary>
public class CyclistStateSprintingCreateTrain : CyclistState
{
	private bool helper;

	public CyclistStateSprintingCreateTrain(Cyclist cyclist, bool helper) : base(cyclist, 20f)
	{
		this.helper = helper;
	}

	public override CyclistActionType GetActionType() { return helper ? CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER : CyclistActionType.SPRINTING_CREATE_TRAIN; }

	protected override float TargetVelocity() { return cyclist.Group.Velocity * 1.08f; }
}

/// <summary>The train attacks: the helpers lead out at nine tenths of their force, the leader in their wind.</summary>
public class CyclistStateSprintingAttackWithTrain : CyclistState
{
	private bool helper;

	public CyclistStateSprintingAttackWithTrain(Cyclist cyclist, bool helper) : base(cyclist, 15f)
	{
		this.helper = helper;
	}

	public override CyclistActionType GetActionType() { return helper ? CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER : CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN; }

	public override float PredefinedForceFactor() { return helper ? 0.9f : 0.85f; }
}

/// <summary>Sprints behind a teammate who leads him out.</summary>
public class CyclistStateSprintingSprintBehindSomeone : CyclistState
{
	public CyclistStateSprintingSprintBehindSomeone(Cyclist cyclist) : base(cyclist, 12f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE; }

	public override float PredefinedForceFactor() { return 0.9f; }
}

/// <summary>Leads a teammate's sprint out, flat out.</summary>
public class CyclistStateSprintingSprintForSomeone : CyclistState
{
	public CyclistStateSprintingSprintForSomeone(Cyclist cyclist) : base(cyclist, 12f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE; }

	public override float PredefinedForceFactor() { return 0.95f; }
}

/// <summary>Rides with all his force until his energy is gone.</summary>
public class CyclistStateOffensiveGiveAllYouHave : CyclistState
{
	public CyclistStateOffensiveGiveAllYouHave(Cyclist cyclist) : base(cyclist, 0f) { }

	public override CyclistActionType GetActionType() { return CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE; }

	public override float PredefinedForceFactor() { return 1f; }

	public override bool Update(float deltaTime) { return cyclist.VirtualEnergy < 300f || cyclist.Finished; }
}

/// <summary>Chases the group ahead (which his chase slows down) until he rides in it.</summary>
public class CyclistStateOffensiveSlowDownGroupAhead : CyclistState
{
	private Cyclist chased;

	public CyclistStateOffensiveSlowDownGroupAhead(Cyclist cyclist) : base(cyclist, 0f)
	{
		Group ahead = GetGroupAhead();
		chased = ahead != null ? ahead.Cyclists[ahead.Cyclists.Count - 1] : null;
	}

	public override CyclistActionType GetActionType() { return CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD; }

	protected override float TargetVelocity()
	{
		Group ahead = GetGroupAhead();
		return (ahead != null ? Mathf.Max(ahead.Velocity, PaceOnRoad()) : cyclist.Group.Velocity) * 1.25f;
	}

	public override bool Update(float deltaTime) { return chased == null || chased.Group == cyclist.Group || cyclist.Finished; }
}

/// <summary>Attacks out of his group at three quarters of his force, helped by his teammates when they go with him.</summary>
public class CyclistStateOffensiveEscapeFromPeloton : CyclistState
{
	private bool helper;

	public CyclistStateOffensiveEscapeFromPeloton(Cyclist cyclist, bool helper) : base(cyclist, 12f)
	{
		this.helper = helper;
	}

	public override CyclistActionType GetActionType() { return helper ? CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER : CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON; }

	public override float PredefinedForceFactor() { return 0.75f; }
}

/// <summary>Sits up at the side of the road, spending nothing, until the riders behind him reach him.</summary>
public class CyclistStateRecoveryAwaitNextGroup : CyclistState
{
	private Cyclist awaited;

	public CyclistStateRecoveryAwaitNextGroup(Cyclist cyclist) : base(cyclist, 60f)
	{
		TryToRideOnLeftSideOfTheRoad = true;
		awaited = GameplayController.Instance.Cyclists.Find(c => c.Group != cyclist.Group && c.Position.x < cyclist.Position.x);
	}

	public override CyclistActionType GetActionType() { return CyclistActionType.RECOVER_AWAIT_NEXT_GROUP; }

	protected override float TargetVelocity() { return 30f; }

	public override bool Update(float deltaTime)
	{
		return base.Update(deltaTime) || awaited == null || awaited.Group == cyclist.Group;
	}
}

/// <summary>Drops back to the team car for supplies, then rides back up to his teammates and hands them out.</summary>
public class CyclistStateRecoveryBringSupplies : CyclistState
{
	private const float FETCHING_TIME = 8f;

	public bool SuppliesFetched;

	public CyclistStateRecoveryBringSupplies(Cyclist cyclist) : base(cyclist, 60f)
	{
		TryToRideOnLeftSideOfTheRoad = true;
	}

	public override CyclistActionType GetActionType() { return CyclistActionType.RECOVER_BRING_SUPPLIES; }

	protected override float TargetVelocity()
	{
		Group ahead = GetGroupAhead();
		return !SuppliesFetched ? 30f : (ahead != null ? ahead.Velocity : cyclist.Group.Velocity) * 1.3f;
	}

	public override bool Update(float deltaTime)
	{
		bool over = base.Update(deltaTime);
		if (!SuppliesFetched)
		{
			SuppliesFetched = timeLeft <= 60f - FETCHING_TIME;
			TryToRideOnLeftSideOfTheRoad = !SuppliesFetched;
			return over;
		}
		if (cyclist.Team.Cyclists.Exists(t => t != cyclist && t.Group == cyclist.Group))
		{
			foreach (Cyclist teammate in cyclist.Team.Cyclists)
			{
				if (teammate.Group == cyclist.Group)
				{
					teammate.GiveSupplies();
				}
			}
			return true;
		}
		return over;
	}
}
