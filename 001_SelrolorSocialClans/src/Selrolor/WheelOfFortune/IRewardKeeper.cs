using System;

namespace Selrolor.WheelOfFortune
{
	// Keeps the reward of a spin until the player has claimed it.
	public interface IRewardKeeper
	{
		void SavePendingReward(WoFReward _reward, WoFConfiguration _configuration, Action _onSuccess, Action _onFailure);
		WoFReward GetPendingReward();
		WoFConfiguration GetPendingConfiguration();
		void ClearPendingReward(Action _onSuccess, Action _onFailure);
	}
}
