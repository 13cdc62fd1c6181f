namespace TdF.ResourcesManagement
{
	/// <summary>A number of bike parts of one kind given as a reward.</summary>
	public class BikePartItemReward
	{
		public BikePartItem Item;
		public int Quantity;
	}
}
