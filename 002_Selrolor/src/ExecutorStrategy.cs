/// <summary>The plan a team's strategy executor rides to (set by the AI): its objective.</summary>
public class ExecutorStrategy
{
	public StrategyObjective Objective;

	public bool ShouldBeInterestedByMountainGates()
	{
		return Objective != null && Objective.Type == GoalType.GatherMountainPoints;
	}
}

public class StrategyObjective
{
	public GoalType Type;
}

public enum GoalType
{
	LowerTimeDifferenceAfterToday,
	GatherSprintPoints,
	GatherMountainPoints
}
