using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using TdF.ResourcesManagement;

/// <summary>The bike parts, by type and level: the "I_BikePart_" items.</summary>
public class BikeStaticData
{
	public BikePartItem GetPart(BikePartType type, int level)
	{
		return ItemDatabase.Instance.GetBikePartList(type).Find(p => p.Level == level);
	}

	public BikePartItem GetNextPart(BikePartType type, int level)
	{
		return GetPart(type, level + 1);
	}
}

public class StaffLevelingStaticData
{
	public StaffType StaffType;
	public string NameLocalizationId;
	public List<string> BenefitsLocalizationIds = new List<string>();
	public List<StaffLevelStaticData> Levels = new List<StaffLevelStaticData>();
}

/// <summary>
/// A staff member's level: its effect (a share, e.g. the mechanic's bonus to the bikes), the benefit shown, the price and
/// time of the upgrade to it, and its requirements.
/// </summary>
public class StaffLevelStaticData
{
	public int Level;
	public int PlayerLevelRequired;
	public float Effect;
	public int PriceSoft;
	public int UpgradeTimeInSeconds;
	public float BenefitValue;
	public int BenefitParamsMetric;
	public List<UpgradeRequirementsData> Requirements = new List<UpgradeRequirementsData>();

	public List<UpgradeRequirementsData> GetRequirements()
	{
		return Requirements;
	}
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
	public int Level;
	public int PriceSoft;
	public int UpgradeTimeInSeconds;
	public List<string> EffectParamsLocIdList = new List<string>();
	public List<int> EffectParamsMetric = new List<int>();
	public List<UpgradeRequirementsData> Requirements = new List<UpgradeRequirementsData>();

	public List<UpgradeRequirementsData> GetRequirements()
	{
		return Requirements;
	}
}

public class UpgradeSlotRequirementsStaticData
{
}

public enum UpgradeRequirementType
{
	PLAYER_LEVEL,
	RIDER_LEVEL,
	STAFF_LEVEL
}

/// <summary>A condition of an upgrade: the player's level, the rider's training level or a staff member's level reaches Value.</summary>
public class UpgradeRequirementsData
{
	public UpgradeRequirementType Type;
	public StaffType StaffType;
	public int Value;

	public int GetCurrentValue(CyclistData cyclist)
	{
		switch (Type)
		{
			case UpgradeRequirementType.PLAYER_LEVEL:
				return Singleton<GameDataManager>.Instance.PlayerStateData.Level;
			case UpgradeRequirementType.RIDER_LEVEL:
				return cyclist != null ? Singleton<TrainingManager>.Instance.GetTrainingLevel(cyclist.StaticData.CyclistId) : 0;
			default:
				return Singleton<ServiceLocator>.Instance.Staff.GetCurrentStaffUpgradeLevel(StaffType);
		}
	}

	public bool IsMet(CyclistData cyclist)
	{
		return GetCurrentValue(cyclist) >= Value;
	}
}

/// <summary>The requirements of the upgrade from one level, a row per level of the sheet (row N: from level N).</summary>
public class UpgradeRequirementsListData
{
	public List<UpgradeRequirementsData> RequirementsList = new List<UpgradeRequirementsData>();

	public static bool AreMet(List<UpgradeRequirementsListData> list, int level, CyclistData cyclist)
	{
		return level < 0 || level >= list.Count || list[level].RequirementsList.TrueForAll(r => r.IsMet(cyclist));
	}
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
