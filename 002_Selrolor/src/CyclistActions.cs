/// <summary>
/// Cyclist action type.
/// </summary>
public enum CyclistActionType
{
	/// <summary>
	/// Members fall into group riding, sprinting, offensive and recovery actions by their prefix.
	/// The id helpers below use explicit numbers, so those ids don't follow declaration order.
	/// </summary>
	GROUP_MATCH_PACE,
	GROUP_REACH_FRONT,
	GROUP_SHARE_EFFORT,
	GROUP_MAKE_A_PACELINE,
	GROUP_TRY_TO_GO_TO_LEADER,
	GROUP_SLIPSTREAM,
	GROUP_FREE_RIDING,

	SPRINTING_CREATE_TRAIN,
	SPRINTING_CREATE_TRAIN_HELPER,
	SPRINTING_ATTACK_WITH_TRAIN,
	SPRINTING_ATTACK_WITH_TRAIN_HELPER,

	SPRINTING_SPRINT_BEHIND_SOMEONE,
	SPRINTING_SPRINT_FOR_SOMEONE,

	OFFENSIVE_GIVE_ALL_YOU_HAVE,
	OFFENSIVE_SLOW_DOWN_GROUP_AHEAD,
	OFFENSIVE_TRY_ESCAPE,
	OFFENSIVE_FOLLOW_ESCAPE,
	OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM,
	OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM_HELPER,
	OFFENSIVE_ESCAPE_FROM_PELOTON,
	OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER,

	RECOVER_AWAIT_NEXT_GROUP,
	RECOVER_TRY_TO_FINISH_THE_STAGE,
	RECOVER_BRING_SUPPLIES,
}

public static class CyclistActionHelpers
{
	public static string GetShortDebugName(CyclistActionType action)
	{
		switch (action)
		{
			case CyclistActionType.GROUP_MATCH_PACE: return "MatchPelotonPace";
			case CyclistActionType.GROUP_REACH_FRONT: return "ReachPelotonFront";
			case CyclistActionType.GROUP_SHARE_EFFORT: return "ExchangeEffort";
			case CyclistActionType.GROUP_MAKE_A_PACELINE: return "MakeAPaceline";
			case CyclistActionType.GROUP_TRY_TO_GO_TO_LEADER: return "GoToLeader";

			case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE: return "GivaAllYouHave";
			case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD: return "SlowGroupAhead";
			case CyclistActionType.OFFENSIVE_TRY_ESCAPE: return "TryToEscape";
			case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE: return "FollowEscape";
			case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM: return "FollowEscapeWithTeam";

			case CyclistActionType.RECOVER_AWAIT_NEXT_GROUP: return "AwaitNextGroup";
			case CyclistActionType.RECOVER_TRY_TO_FINISH_THE_STAGE: return "TryToFinishTheStage";
			case CyclistActionType.RECOVER_BRING_SUPPLIES: return "BringSupplies";

			case CyclistActionType.SPRINTING_CREATE_TRAIN: return "CreateTrain";
			case CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER: return "CreateTrainHelper";
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN: return "AttackWithTrain";
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER: return "AttackWithTrainHelper";

			case CyclistActionType.GROUP_SLIPSTREAM: return "Slipstream";
			case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE: return "SprintingWithTeammate";
			case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE: return "HelpingTeammateSprint";

			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON: return "EscapingPeloton";
		}
		// Reached by GROUP_FREE_RIDING, OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM_HELPER and
		// OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER, which have no case above, and by any value cast
		// from an int outside the enum.
		return "ERROR";
	}

	/// <summary>
	/// True for sixteen actions: every sprinting and offensive action plus GROUP_SHARE_EFFORT and
	/// GROUP_MAKE_A_PACELINE. Recovery actions and the other group actions give false.
	/// </summary>
	public static bool IsAggresive(CyclistActionType action)
	{
		switch (action)
		{
			case CyclistActionType.GROUP_SHARE_EFFORT:
			case CyclistActionType.GROUP_MAKE_A_PACELINE:
			case CyclistActionType.SPRINTING_CREATE_TRAIN:
			case CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER:
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN:
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER:
			case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE:
			case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE:
			case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE:
			case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD:
			case CyclistActionType.OFFENSIVE_TRY_ESCAPE:
			case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE:
			case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM:
			case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM_HELPER:
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON:
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER:
				{
					return true;
				}
		}
		return false;
	}

	/// <summary>
	/// A subset of IsAggresive that leaves out GROUP_SHARE_EFFORT,
	/// OFFENSIVE_FOLLOW_ESCAPE_WITH_TEAM and its helper. For those three, IsAggresive is true but
	/// this returns false.
	/// </summary>
	public static bool IsMoraleBoosterAllowed(CyclistActionType action)
	{
		switch (action)
		{
			// GROUP_MAKE_A_PACELINE is the only group action allowed here, and no recovery action
			// is.
			case CyclistActionType.GROUP_MAKE_A_PACELINE:

			case CyclistActionType.SPRINTING_CREATE_TRAIN:
			case CyclistActionType.SPRINTING_CREATE_TRAIN_HELPER:
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN:
			case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN_HELPER:
			case CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE:
			case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE:
			case CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE:
			case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD:
			case CyclistActionType.OFFENSIVE_TRY_ESCAPE:
			case CyclistActionType.OFFENSIVE_FOLLOW_ESCAPE:
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON:
			case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON_HELPER:
				{
					return true;
				}
		}
		return false;
	}

	/// <summary>
	/// Decodes a numeric action id. Ids 1 to 8 name eight specific actions, and any other id,
	/// including 0 or a negative, falls back to GROUP_MATCH_PACE.
	/// </summary>
	public static CyclistActionType GetActionTypeFromId(int id)
	{
		switch (id)
		{
		case 1: return CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON;
		case 2: return CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN;
		case 3: return CyclistActionType.GROUP_MAKE_A_PACELINE;
		case 4: return CyclistActionType.RECOVER_BRING_SUPPLIES;
		case 5: return CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD;
		case 6: return CyclistActionType.GROUP_SLIPSTREAM;
		case 7: return CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE;
		case 8: return CyclistActionType.RECOVER_AWAIT_NEXT_GROUP;
		}

		return CyclistActionType.GROUP_MATCH_PACE;
	}

	/// <summary>
	/// Inverse of GetActionTypeFromId for the same eight actions: GROUP_SLIPSTREAM gives 6, and 6
	/// decodes back to GROUP_SLIPSTREAM. Both tables must change together, or a saved id will
	/// decode to a different action.
	/// </summary>
	public static int GeIdFromActionType(CyclistActionType actionType)
	{
		switch (actionType)
		{
		case CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON:
				return 1;

		case CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN:
			return 2;

		case CyclistActionType.GROUP_MAKE_A_PACELINE:
			return 3;

		case CyclistActionType.RECOVER_BRING_SUPPLIES:
			return 4;

			case CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD:
				return 5;

		case CyclistActionType.GROUP_SLIPSTREAM:
			return 6;

		case CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE:
			return 7;

		case CyclistActionType.RECOVER_AWAIT_NEXT_GROUP:
			return 8;
		}
		// Every other action encodes as 0, which decodes to GROUP_MATCH_PACE. So only that action
		// and the eight above survive a round trip; OFFENSIVE_TRY_ESCAPE, for example, comes back
		// as GROUP_MATCH_PACE.
		return 0;

	}
}
