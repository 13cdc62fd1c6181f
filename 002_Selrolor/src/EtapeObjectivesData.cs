using System.Collections.Generic;

/// <summary>The objectives of one stage and how far the player got with them.</summary>
public class EtapeObjectivesData
{
	public EtapeData EtapeDataReference;
	public List<CompetitionObjectivesSingleData> Objectives = new List<CompetitionObjectivesSingleData>();
	public bool Claimed;

	public EtapeObjectivesData(EtapeData etapeData)
	{
		EtapeDataReference = etapeData;
	}

	public void Reset()
	{
		for (int i = 0; i < Objectives.Count; i++)
		{
			Objectives[i].CurrentValue = 0;
		}
		Claimed = false;
	}

	public bool IsAchieved()
	{
		return Objectives.TrueForAll(o => o.CurrentValue >= o.TargetValue);
	}

	/// <summary>The stage's objective reached and its rewards not taken yet.</summary>
	public bool IsThereAnythingToClaim()
	{
		return IsAchieved() && !Claimed;
	}
}
