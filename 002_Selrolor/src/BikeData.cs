/*
 * Computes a bike's four whole-number stat totals from the upgrade levels of its five parts, plus
 * float copies of those totals scaled by the current mechanic staff effect. Part levels come from
 * an override array set through AssignDifferentLevels, or from the cyclist's upgrade record in
 * BikeManager when no override exists. The stat properties are written only in RecalculateParams,
 * so it has to run again whenever levels, the override or item data change.
 */
using UnityEngine;
using TdF.ResourcesManagement;
using Selrolor.TdF;

public class BikeData
{
	/// <summary>
	/// Key used to fetch this cyclist's upgrade record from BikeManager. When it is null and no
	/// override is set, RecalculateParams uses all-zero levels, so every stat total stays 0.
	/// </summary>
	string cyclistLabel;

    public BikeData(string _cyclistLabel = null, bool setEmptyBike = false)
	{
		cyclistLabel = _cyclistLabel;
        // An empty bike overrides all five parts with level 1; that call also runs
        // RecalculateParams.
        if (setEmptyBike)
        {
            AssignDifferentLevels(new int[]{ 1, 1, 1, 1, 1});
        }
        else
        {
			RecalculateParams();
        }
	}

	public int FlatEffect { get; private set; }
	public int MountainEffect { get; private set; }
    public int FinishingEffect { get; private set; }
	public int AerodynamicsEffect { get; private set; }

    public float FlatEffectMechanic { get; private set; }
    public float MountainEffectMechanic { get; private set; }
    public float FinishingEffectMechanic { get; private set; }
    public float AerodynamicsEffectMechanic { get; private set; }

	/// <summary>
	/// When non-null, this array replaces BikeManager data in both GetCurrentLevel and
	/// RecalculateParams. It holds the caller's array itself, not a copy, so later edits by the
	/// caller change reported levels but not the stats until a recalculation.
	/// </summary>
	int[] overridenBikeUpgradeLevels;

	public int GetCurrentLevel(BikePartType part)
	{
		if (overridenBikeUpgradeLevels != null)
		{
			int partId = (int)part;
			// With an override, a part whose enum value falls outside the array is reported as
			// level 1.
			if (partId >= 0 && partId < overridenBikeUpgradeLevels.Length)
			{
				return overridenBikeUpgradeLevels[partId];
			}
			else
			{
				return 1;
			}
		}
		else
		{
            // Without an override, BikeManager is queried on every call. A cyclist with no upgrade
            // record counts as level 1.
            BikeUpgradeData upgrades = BikeManager.Instance.GetCyclistBikeUpgradeData(cyclistLabel);
			if (upgrades != null) return upgrades.GetLevelOfBikePart (part);
			else return 1;
		}
	}

	public void RecalculateParams()
	{
		// Only the integer totals are reset. If ItemDatabase is not ready, they stay 0 while the
		// Mechanic values keep their previous results.
		FlatEffect = 0;
		MountainEffect = 0;
		FinishingEffect = 0;
		AerodynamicsEffect = 0;

		if (ItemDatabase.Instance != null && ItemDatabase.Instance.I_Frames != null)
		{
			int[] partLevels = overridenBikeUpgradeLevels;
			if (partLevels == null)
			{
				// Starts at all zeros. A null label leaves it that way, so no loop adds anything.
				// A label without an upgrade record gets level 1 for each part instead.
				partLevels = new int[5];
				if (cyclistLabel != null)
				{
                    BikeUpgradeData upgrades = BikeManager.Instance.GetCyclistBikeUpgradeData (cyclistLabel);
					if (upgrades == null)
					{
						partLevels = new int[]{ 1, 1, 1, 1, 1 };
					}
					else
					{
						// Slot order here is frame, handlebar, pedal, shifter, wheel, and the five
						// loops below read the slots in that order.
						partLevels[0] = upgrades.FrameLevel;
						partLevels[1] = upgrades.HandlebarLevel;
						partLevels[2] = upgrades.PedalLevel;
						partLevels[3] = upgrades.ShifterLevel;
						partLevels[4] = upgrades.WheelLevel;
					}
				}
			}

			// Level N adds the first N upgrade entries of the part, capped by the part's item
			// count. For example, frame level 3 adds entries 0, 1 and 2.
			for (int i = 0; i < partLevels[0] && i < ItemDatabase.Instance.I_Frames.Count; ++ i)
			{
				FlatEffect += ItemDatabase.Instance.I_Frames_UpgradesDone[i].FlatEffectInfluence;
				MountainEffect += ItemDatabase.Instance.I_Frames_UpgradesDone[i].MountainEffectInfluence;
                FinishingEffect += ItemDatabase.Instance.I_Frames_UpgradesDone[i].FinishingEffectInfluence;
				AerodynamicsEffect += ItemDatabase.Instance.I_Frames_UpgradesDone[i].AerodynamicsEffectInfluence;
			}

			for (int i = 0; i < partLevels[1] && i < ItemDatabase.Instance.I_Handlebars.Count; ++ i)
			{
				FlatEffect += ItemDatabase.Instance.I_Handlebars_UpgradesDone[i].FlatEffectInfluence;
				MountainEffect += ItemDatabase.Instance.I_Handlebars_UpgradesDone[i].MountainEffectInfluence;
                FinishingEffect += ItemDatabase.Instance.I_Handlebars_UpgradesDone[i].FinishingEffectInfluence;
				AerodynamicsEffect += ItemDatabase.Instance.I_Handlebars_UpgradesDone[i].AerodynamicsEffectInfluence;
			}

			for (int i = 0; i < partLevels[2] && i < ItemDatabase.Instance.I_Pedals.Count; ++ i)
			{
				FlatEffect += ItemDatabase.Instance.I_Pedals_UpgradesDone[i].FlatEffectInfluence;
				MountainEffect += ItemDatabase.Instance.I_Pedals_UpgradesDone[i].MountainEffectInfluence;
                FinishingEffect += ItemDatabase.Instance.I_Pedals_UpgradesDone[i].FinishingEffectInfluence;
				AerodynamicsEffect += ItemDatabase.Instance.I_Pedals_UpgradesDone[i].AerodynamicsEffectInfluence;
			}

			for (int i = 0; i < partLevels[3] && i < ItemDatabase.Instance.I_Shifters.Count; ++ i)
			{
				FlatEffect += ItemDatabase.Instance.I_Shifters_UpgradesDone[i].FlatEffectInfluence;
				MountainEffect += ItemDatabase.Instance.I_Shifters_UpgradesDone[i].MountainEffectInfluence;
                FinishingEffect += ItemDatabase.Instance.I_Shifters_UpgradesDone[i].FinishingEffectInfluence;
				AerodynamicsEffect += ItemDatabase.Instance.I_Shifters_UpgradesDone[i].AerodynamicsEffectInfluence;
			}

			for (int i = 0; i < partLevels[4] && i < ItemDatabase.Instance.I_Wheels.Count; ++ i)
			{
				FlatEffect += ItemDatabase.Instance.I_Wheels_UpgradesDone[i].FlatEffectInfluence;
				MountainEffect += ItemDatabase.Instance.I_Wheels_UpgradesDone[i].MountainEffectInfluence;
                FinishingEffect += ItemDatabase.Instance.I_Wheels_UpgradesDone[i].FinishingEffectInfluence;
				AerodynamicsEffect += ItemDatabase.Instance.I_Wheels_UpgradesDone[i].AerodynamicsEffectInfluence;
			}

            // Multiplier from the mechanic staff. For example, FlatEffect 12 with a bonus of 1.5
            // gives FlatEffectMechanic 18.
            float mechanicEffectBonus = ServiceLocator.Instance.Staff.GetCurrentStaffEffect(StaffType.MECHANIC, false);

            FlatEffectMechanic = FlatEffect * mechanicEffectBonus;
            MountainEffectMechanic = MountainEffect * mechanicEffectBonus;
            FinishingEffectMechanic = FinishingEffect * mechanicEffectBonus;
            AerodynamicsEffectMechanic = AerodynamicsEffect * mechanicEffectBonus;
		}
	}

    public int GetOverallUpgradesLevel()
    {
        int overallCount = 0;
        // Adds the current level of each value in the BikePartType enum, then subtracts 4. For
        // example, five parts all at level 1 sum to 5 and give an overall level of 1.
        foreach (BikePartType part in System.Enum.GetValues(typeof(BikePartType)))
        {
            overallCount += GetCurrentLevel(part);
        }

        return overallCount - 4;
    }

	public void AssignDifferentLevels(int[] levels)
	{
		// Setting an override immediately recomputes every stat from it.
		overridenBikeUpgradeLevels = levels;
		RecalculateParams ();
	}

    public void AssignDifferentLevels(int allLevelsUpgradeValue)
    {
        // Applies the same level to all five part slots.
        AssignDifferentLevels(new int[]{ allLevelsUpgradeValue, allLevelsUpgradeValue, allLevelsUpgradeValue, allLevelsUpgradeValue, allLevelsUpgradeValue});
    }

	public string GetCyclistLabelThatHasThisBike()
	{
		return cyclistLabel;
	}

    public bool AreAllUpgradesDone()
    {
        // True only when each part's level equals exactly the number of items of that part in
        // ItemDatabase. A level above that count returns false.
        if (GetCurrentLevel (BikePartType.FRAME) == ItemDatabase.Instance.I_Frames.Count &&
            GetCurrentLevel (BikePartType.WHEEL) == ItemDatabase.Instance.I_Wheels.Count &&
            GetCurrentLevel (BikePartType.PEDAL) == ItemDatabase.Instance.I_Pedals.Count &&
            GetCurrentLevel (BikePartType.HANDLEBAR) == ItemDatabase.Instance.I_Handlebars.Count &&
            GetCurrentLevel (BikePartType.SHIFTER) == ItemDatabase.Instance.I_Shifters.Count)
        {
            return true;
        }

        return false;
    }
}
