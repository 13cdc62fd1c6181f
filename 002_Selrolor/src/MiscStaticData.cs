using System.Collections.Generic;

/// <summary>An objective the AI can give a team, possible on a stage when its preconditions (AIManager's) hold.</summary>
public class CyclistAIObjectiveStaticData
{
	public CyclistAIObjectiveType Type;
	private List<AIPreCondition> preConditions;

	public void AddPreCondition(AIPreCondition preCondition)
	{
		preConditions.Add(preCondition);
	}

	public bool IsPossible(TeamData team, EtapeData etapeData, int index)
	{
		if (preConditions == null)
		{
			preConditions = new List<AIPreCondition>();
			AIManager.CreatePreConditions(this);
		}
		return preConditions.TrueForAll(p => p.Validate(team, this, etapeData, index));
	}
}

public class CareerTweetData
{
}

/// <summary>A bike part that can be asked for in the clan market: how many parts a request asks for, and its price.</summary>
public class BikePartMarketData
{
	public string bikePart_belviniaLabel;
	public int ammountOfBikeParts;
	public int costInSoftCurrency;
}

public class MarketTimeLimitations
{
	public int minutesAfterRequestIsNotActive;
}

public class CustomMessageData
{
}

public class DailyRewardData
{
	public List<DailyExtraRewardData> ExtraRewards = new List<DailyExtraRewardData>();
}

public class DailyExtraRewardData
{
	public string ItemLabel;
	public int Quantity;
}

public class PromotionTriggerStaticData
{
	public PromotionWhenToStart WhenToStart;
	public int PlayerLevelRequired;
	public int PromotionId;
}

/// <summary>
/// A combined offer: what it gives (the Additional* amounts are shown apart, as a bonus), and its price, in a currency
/// (PriceQuantity of PriceItemType) or else in money (the in-app package PriceIAPDefault).
/// </summary>
public class PromotionStaticData
{
	public int Id;
	/// <summary>The kind of offer; the shop's card of a kind the player has not opened yet carries a pin.</summary>
	public string Type;
	public string PriceIAPDefault;
	public float DurationInHours;
	public string TitleLocalizationId;
	public string DescriptionLocalizationId;
	public int PriceQuantity;
	public string PriceItemType;
	public bool ShouldGiveCyclist;
	public bool ShouldGivePack;
	/// <summary>The rider it gives, and the shop pack it opens.</summary>
	public int CyclistId;
	public string PackLabel;
	public int SoftCurrencyToGive;
	public int HardCurrencyToGive;
	public int StaminaToGive;
	public int BikePartsAmountToGive;
	public int BoostersAmountToGive;
	public int SpinTokensAmountToGive;
	public int AdditionalSoftCurrencyToGive;
	public int AdditionalHardCurrencyToGive;
	public int AdditionalStaminaToGive;
	public int AdditionalBikePartsAmountToGive;
	public int AdditionalBoostersAmountToGive;
	public int AdditionalSpinTokensAmountToGive;
}

public class DailyTasksStaticData
{
}

public class RateAppConditionStaticData
{
	public RateAppConditionType ConditionType;
	public int RequiredValue;
	public int DaysBetweenPopups;
}

public class SimpleDataStaticData
{
	public string Key;
	public string ValueString;
	public float ValueFloat;
	public int ValueInt;
}
