using System;

namespace Selrolor.WheelOfFortune
{
	// A field of the wheel: Quantity of the item Name, won with the Probability (out of the wheel's probability range).
	[Serializable]
	public class WoFReward
	{
		public string Name;
		public int Quantity;
		public float Probability;
		public int Order;
	}
}
