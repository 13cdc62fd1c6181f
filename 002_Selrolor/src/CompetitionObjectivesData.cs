using System.Collections.Generic;
using System.Linq;

/// <summary>The objectives of a competition and how far the player got with them.</summary>
public class CompetitionObjectivesData
{
	public List<CompetitionObjectivesSingleData> Objectives = new List<CompetitionObjectivesSingleData>();

	public CompetitionObjectivesData(CompetitionStateData competition)
	{
		foreach (CompetitionObjectivesSingleData objective in competition.StaticData.ObjectivesStaticData)
		{
			Objectives.Add(new CompetitionObjectivesSingleData { Type = objective.Type, TargetValue = objective.TargetValue, TargetValueSpecial = objective.TargetValueSpecial });
		}
	}

	/// <summary>The number of objectives reached: the player's best place in their ranking, at most their target.</summary>
	public float Performance
	{
		get { return Objectives.FindAll(o => o.CurrentValue > 0 && o.CurrentValue <= o.TargetValue).Count; }
	}

	/// <summary>
	/// The player's best place in each objective's ranking of the competition: total time, or sprint or mountain points
	/// (riders without points are not ranked); 0 when none of his riders is ranked.
	/// </summary>
	public void SetCompetitionResults(List<CyclistData> riders)
	{
		foreach (CompetitionObjectivesSingleData objective in Objectives)
		{
			JerseyType jersey = objective.RelatedToJersey;
			List<CyclistData> ranking = jersey == JerseyType.SPRINT_RANKING_JERSEY ? riders.Where(c => c.SprintPoints > 0).OrderByDescending(c => c.SprintPoints).ToList()
				: (jersey == JerseyType.MOUNTAIN_RANKING_JERSEY ? riders.Where(c => c.MountainPoints > 0).OrderByDescending(c => c.MountainPoints).ToList() : riders.OrderBy(c => c.TotalTime).ToList());
			objective.CurrentValue = ranking.FindIndex(c => c.TeamData.IsPlayerTeam) + 1;
		}
	}

	/// <summary>The competition's objectives give stars, not rewards: nothing waits here to be claimed.</summary>
	public bool IsThereAnythingToClaim()
	{
		return false;
	}

	public void Reset()
	{
		for (int i = 0; i < Objectives.Count; i++)
		{
			Objectives[i].CurrentValue = 0;
		}
	}
}
