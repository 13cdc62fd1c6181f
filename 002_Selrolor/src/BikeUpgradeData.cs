using System;
using Selrolor.Belvinia.Entities;
using UnityEngine;

/// <summary>
/// The bike of one of the player's riders: the level of each of its parts, and the upgrade of a part under way, a
/// Belvinia upgrade of the "BikeUpgrade_" item of the part's next level.
/// </summary>
public class BikeUpgradeData
{
	/// <summary>The speed-up price formula of the actions' upgrades: A x seconds left ^ B + C, in hard currency.</summary>
	public static float SpeedUpFactorA = 0.04f;
	public static float SpeedUpFactorB = 0.8f;
	public static float SpeedUpFactorC = 1f;

	public int CyclistId;
	public int[] Levels = { 1, 1, 1, 1, 1 };
	public ItemUpgrade Upgrade;

	public BikeUpgradeData(int cyclistId)
	{
		CyclistId = cyclistId;
	}

	public int FrameLevel { get { return Levels[(int)BikePartType.FRAME]; } }
	public int HandlebarLevel { get { return Levels[(int)BikePartType.HANDLEBAR]; } }
	public int PedalLevel { get { return Levels[(int)BikePartType.PEDAL]; } }
	public int ShifterLevel { get { return Levels[(int)BikePartType.SHIFTER]; } }
	public int WheelLevel { get { return Levels[(int)BikePartType.WHEEL]; } }

	public int GetCyclistId()
	{
		return CyclistId;
	}

	public int GetLevelOfBikePart(BikePartType part)
	{
		return Levels[(int)part];
	}

	/// <summary>The part whose upgrade is under way ("BikeUpgrade_" + part + "_" + level).</summary>
	public BikePartType UpgradedPart
	{
		get { return (BikePartType)Enum.Parse(typeof(BikePartType), Upgrade.ItemLabel.Split('_')[1]); }
	}

	public DateTime DateOfGrantingUpgrade
	{
		get { return Upgrade.EndDate; }
	}

	public int RemainingTimeInSeconds
	{
		get { return Math.Max(0, (int)Math.Ceiling((Upgrade.EndDate - ServerTime.Now).TotalSeconds)); }
	}

	public int SpeedUpPrice
	{
		get { return GetSpeedUpPrice(Upgrade); }
	}

	/// <summary>What ending an upgrade now costs, as the server reckons it: its base speed-up price times the share of its time left.</summary>
	public static int GetSpeedUpPrice(ItemUpgrade upgrade)
	{
		uint basePrice;
		if (upgrade == null || upgrade.UpgradePrice == null || upgrade.UpgradePrice.BaseSpeedupPrice == null || !upgrade.UpgradePrice.BaseSpeedupPrice.TryGetValue("C_HARD", out basePrice))
		{
			return 0;
		}
		double left = Math.Max(0, (upgrade.EndDate - ServerTime.Now).TotalSeconds) / Math.Max(1, upgrade.UpgradePrice.DurationSeconds);
		return (int)Math.Ceiling(basePrice * left);
	}
}
