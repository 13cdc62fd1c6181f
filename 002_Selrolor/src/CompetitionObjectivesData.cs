using System.Collections.Generic;

/// <summary>The objectives of a competition and how far the player got with them.</summary>
public class CompetitionObjectivesData
{
	public List<CompetitionObjectivesSingleData> Objectives = new List<CompetitionObjectivesSingleData>();

	public CompetitionObjectivesData(CompetitionStateData competition)
	{
	}

	/// <summary>The number of objectives reached.</summary>
	public float Performance
	{
		get { return Objectives.FindAll(o => o.CurrentValue >= o.TargetValue).Count; }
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
