using Selrolor.TdF;

/// <summary>A number of boosters of one kind given as a reward.</summary>
public class BoosterRewardData
{
	public BoosterType BoosterType;
	public int Quantity;

	public BoosterRewardData(BoosterType boosterType, int quantity)
	{
		BoosterType = boosterType;
		Quantity = quantity;
	}
}
