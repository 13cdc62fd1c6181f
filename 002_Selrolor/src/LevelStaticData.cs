using Selrolor.Belvinia.Entities;

public class LevelStaticData
{
	/// <summary>Total XP needed to reach level i + 2 (index 0: from level 1 to level 2).</summary>
	public int[] ExpRequiredForNextLevel = new int[0];
	/// <summary>The items given on reaching level i + 2.</summary>
	public ItemsCollection[] RewardsForLevels = new ItemsCollection[0];
	public int LevelRequiredForClubs;
	public int LevelRequiredForOneOnOne;
	public int LevelRequiredForStaff;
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
