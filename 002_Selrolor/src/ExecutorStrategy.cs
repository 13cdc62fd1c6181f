/// <summary>The plan a team's strategy executor rides to (set by the AI): its objective.</summary>
public class ExecutorStrategy
{
	public StrategyObjective Objective;

	/// <summary>The goal of an AI team's objective: points at the mountain or at the sprint gates, else time won by the finish.</summary>
	public ExecutorStrategy(CyclistAIObjectiveType type)
	{
		Objective = new StrategyObjective();
		Objective.Type = type == CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS ? GoalType.GatherMountainPoints
			: (type == CyclistAIObjectiveType.FOCUS_ON_POINTS ? GoalType.GatherSprintPoints : GoalType.LowerTimeDifferenceAfterToday);
	}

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
	GatherMountainPoints,
	GatherSprintPoints
}
