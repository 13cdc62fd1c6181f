using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;

public class BikeStaticData
{
}

public class StaffLevelingStaticData
{
	public StaffType StaffType;
	public string NameLocalizationId;
	public List<string> BenefitsLocalizationIds = new List<string>();
	public List<StaffLevelStaticData> Levels = new List<StaffLevelStaticData>();
}

public class StaffLevelStaticData
{
	public int Level;
	public int PlayerLevelRequired;
	public float Effect;
}

/// <summary>An action the player can level up, and the effects of each level.</summary>
public class ActionLevelingStaticData
{
	public CyclistActionType ActionType;
	public List<ActionLevelStaticData> LevelsList = new List<ActionLevelStaticData>();
}

public class ActionLevelStaticData
{
	public List<int> EffectParamsValuesList = new List<int>();
	public float PriceSpeedUpMultiplier = 1f;
}

public class UpgradeSlotRequirementsStaticData
{
}

public class UpgradeRequirementsListData
{
}

/// <summary>Owned inventory items labelled "UpgradeSlot_N", "Mechanic_N", "BikeSlot_N": Number is N.</summary>
public class UpgradeSlotStaticData
{
	public int Number;

	public UpgradeSlotStaticData(Item item)
	{
		Number = SaveHelper.NumberFromLabel(item.Label);
	}
}

public class MechanicStaticData
{
	public int Number;

	public MechanicStaticData(Item item)
	{
		Number = SaveHelper.NumberFromLabel(item.Label);
	}
}

public class BikeSlotStaticData
{
	public int Number;

	public BikeSlotStaticData(Item item)
	{
		Number = SaveHelper.NumberFromLabel(item.Label);
	}
}
