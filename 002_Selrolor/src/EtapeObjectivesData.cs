using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.ResourcesManagement;

/// <summary>The objectives of one stage and how far the player got with them.</summary>
public class EtapeObjectivesData
{
	public EtapeData EtapeDataReference;
	public List<CompetitionObjectivesSingleData> Objectives = new List<CompetitionObjectivesSingleData>();
	public bool Claimed;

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
		Claimed = false;
	}

	/// <summary>The stage's objective reached and its rewards not taken yet.</summary>
	public bool IsThereAnythingToClaim()
	{
		return IsAchieved() && !Claimed;
	}

	/// <summary>The bike parts won with the objective: drawn once it is reached, among the possible ones.</summary>
	public List<BikePartItemReward> SelectedBikeRewards
	{
		get
		{
			int count = EtapeDataReference.StaticData.ObjectivesStaticData.RewardBikeCount;
			if (selectedBikeRewards.Count == 0 && count > 0 && IsAchieved())
			{
				List<BikePartItemReward> possible = BikeManager.GetAllPossibleRewards(1);
				for (int i = 0; i < count && possible.Count > 0; i++)
				{
					BikePartItemReward part = possible[UnityEngine.Random.Range(0, possible.Count)];
					BikePartItemReward selected = selectedBikeRewards.Find(r => r.Item == part.Item);
					if (selected != null)
						selected.Quantity++;
					else
						selectedBikeRewards.Add(new BikePartItemReward { Item = part.Item, Quantity = 1 });
				}
			}
			return selectedBikeRewards;
		}
	}
	private List<BikePartItemReward> selectedBikeRewards = new List<BikePartItemReward>();

	/// <summary>Gives the stage's rewards, coins and bike parts, to the player.</summary>
	public void Claim(Action callback)
	{
		ItemsCollection parts = new ItemsCollection();
		foreach (BikePartItemReward part in SelectedBikeRewards)
		{
			parts.Add(part.Item.label, (uint)part.Quantity);
		}
		Claimed = true;
		PlayerInventory inventory = Singleton<PlayerInventory>.Instance;
		inventory.AddCurrencies(EtapeDataReference.StaticData.ObjectivesStaticData.RewardSoftCurrency, 0, delegate {
			inventory.AddItems(parts, delegate { callback(); });
		});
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
		if (EtapeDataReference.StaticData.ObjectivesStaticData == null)
		{
			return false;
		}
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
