using System;
using System.Collections.Generic;

namespace Selrolor.WheelOfFortune
{
	// One wheel: its rewards and what a spin costs. The n-th spin of a day uses the n-th configuration (the last one after that).
	[Serializable]
	public class WoFConfiguration
	{
		public int Id;
		public int PriceInTokens;
		public List<WoFReward> RewardsList = new List<WoFReward>();
	}
}
