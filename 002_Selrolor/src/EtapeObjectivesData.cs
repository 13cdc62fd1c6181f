using System.Collections.Generic;

/// <summary>The objectives of one stage and how far the player got with them.</summary>
public class EtapeObjectivesData
{
	public EtapeData EtapeDataReference;
	public List<CompetitionObjectivesSingleData> Objectives = new List<CompetitionObjectivesSingleData>();

	public EtapeObjectivesData(EtapeData etapeData)
	{
		EtapeDataReference = etapeData;
		EtapeObjectivesStaticData objectives = etapeData.StaticData.ObjectivesStaticData;
		if (objectives == null)
		{
			return;
		}
		if (objectives.BeTopX > 0)
		{
			Add(objectives.BeTopX == 1 ? CareerObjectiveType.BE_TOP_1_STAGE_RANKING : CareerObjectiveType.BE_TOP_X_STAGE_RANKING, objectives.BeTopX);
		}
		if (objectives.SprintPointsToGather > 0)
		{
			Add(CareerObjectiveType.SPRINT_POINTS, objectives.SprintPointsToGather);
		}
		if (objectives.MountainPointsToGather > 0)
		{
			Add(CareerObjectiveType.MOUNTAIN_POINTS, objectives.MountainPointsToGather);
		}
	}

	private void Add(CareerObjectiveType type, int target)
	{
		CompetitionObjectivesSingleData objective = new CompetitionObjectivesSingleData();
		objective.Type = type;
		objective.TargetValue = target;
		Objectives.Add(objective);
	}

	public void Reset()
	{
		for (int i = 0; i < Objectives.Count; i++)
		{
			Objectives[i].CurrentValue = 0;
		}
	}

	/// <summary>Records the player's race: his best stage rank (1 is the winner) and the points his riders gathered.</summary>
	public void SetStageResults(int bestStageRank, int sprintPoints, int mountainPoints)
	{
		for (int i = 0; i < Objectives.Count; i++)
		{
			CompetitionObjectivesSingleData objective = Objectives[i];
			objective.CurrentValue = objective.Type == CareerObjectiveType.SPRINT_POINTS ? sprintPoints : (objective.Type == CareerObjectiveType.MOUNTAIN_POINTS ? mountainPoints : bestStageRank);
		}
	}

	/// <summary>Met when every objective is: a rank at most the target, points at least the target.</summary>
	public bool IsAchieved()
	{
		for (int i = 0; i < Objectives.Count; i++)
		{
			CompetitionObjectivesSingleData objective = Objectives[i];
			bool points = objective.Type == CareerObjectiveType.SPRINT_POINTS || objective.Type == CareerObjectiveType.MOUNTAIN_POINTS;
			if (points ? objective.CurrentValue < objective.TargetValue : (objective.CurrentValue <= 0 || objective.CurrentValue > objective.TargetValue))
			{
				return false;
			}
		}
		return true;
	}
}
