using System;
using Selrolor.Belvinia.Entities;

/// <summary>A rider's training under way: the Belvinia upgrade of his next level's training item.</summary>
public class TrainingState
{
	public int CyclistId;
	public ItemUpgrade Upgrade;

	public TrainingState(int cyclistId, ItemUpgrade upgrade)
	{
		CyclistId = cyclistId;
		Upgrade = upgrade;
	}

	public int RemainingTimeInSeconds
	{
		get { return Math.Max(0, (int)Math.Ceiling((Upgrade.EndDate - ServerTime.Now).TotalSeconds)); }
	}

	public int CurrentSpeedUpPrice
	{
		get { return BikeUpgradeData.GetSpeedUpPrice(Upgrade); }
	}
}
