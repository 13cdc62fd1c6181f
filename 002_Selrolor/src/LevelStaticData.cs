public class LevelStaticData
{
	/// <summary>Total XP needed to reach level i + 2 (index 0: from level 1 to level 2).</summary>
	public int[] ExpRequiredForNextLevel = new int[0];
	public int LevelRequiredForClubs;
	public int LevelRequiredForOneOnOne;
	public int LevelRequiredForStaff;
	/// <summary>What reaching each level gives (index 0: level 2).</summary>
	public LevelRewards[] RewardsForLevels = new LevelRewards[0];

	public class LevelRewards
	{
		public int TrainingSlots;
		public int TeamSlots;
		public int HardCurrency;
	}

	/// <summary>The reward of level index + 1 (index 1: level 2).</summary>
	public int GetTrainingSlotRewardForLevel(int index)
	{
		return RewardsForLevels[index - 1].TrainingSlots;
	}

	public int GetTeamSlotRewardForLevel(int index)
	{
		return RewardsForLevels[index - 1].TeamSlots;
	}

	public int GetHardCurrencyRewardForLevel(int index)
	{
		return RewardsForLevels[index - 1].HardCurrency;
	}

	/// <summary>The level index (level - 1) that gives the team slot after the given number of slots; the last level if none does.</summary>
	public int GetPlayerLevelNeededToUnlockTeamSlot(int unlockedSlots)
	{
		int slots = 1;
		for (int i = 0; i < RewardsForLevels.Length; i++)
		{
			slots += RewardsForLevels[i].TeamSlots;
			if (slots > unlockedSlots)
			{
				return i + 1;
			}
		}
		return RewardsForLevels.Length;
	}

	/// <summary>The price of buying the team slot after the given number of slots: the price of that TeamSlot item.</summary>
	public int GetHardCurrencyNeededToUnlockTeamSlot(int unlockedSlots)
	{
		return TeamSlotPrice(unlockedSlots, "C_HARD");
	}

	public int GetSoftCurrencyNeededToUnlockTeamSlot(int unlockedSlots)
	{
		return TeamSlotPrice(unlockedSlots, "C_SOFT");
	}

	private int TeamSlotPrice(int unlockedSlots, string currency)
	{
		System.Collections.Generic.List<TdF.ResourcesManagement.InventoryItem> slots = TdF.ResourcesManagement.ItemDatabase.Instance.GetTeamSlotsList();
		uint amount = 0;
		if (unlockedSlots < slots.Count)
		{
			foreach (Selrolor.Belvinia.Entities.Price price in slots[unlockedSlots].Prices)
			{
				if (price.TryGetValue(currency, out amount))
				{
					break;
				}
			}
		}
		return (int)amount;
	}
}

public class TicketsStaticData
{
	public int MaxTickets;
	public int RefillTimeInSeconds;
	/// <summary>The shop's stamina refills: the free one for a rewarded ad, A and B for cash.</summary>
	public int StaminaToGiveForAdsDefault;
	public int RefillAmountForA;
	public int RefillPriceForA;
	public int RefillAmountForB;
	public int RefillPriceForB;
}
