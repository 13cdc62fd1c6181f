using System.Collections.Generic;

namespace Selrolor.WheelOfFortune
{
	public interface IWheelOfFortune
	{
		void Init(List<WoFConfiguration> _rewardsConfigurations, ISpinTokenHandler _tokenHandler = null, IDateProvider _dateProvider = null, IRewardKeeper _rewardKeeper = null, ISpinEventsHandler _spinHandler = null);
		void SpinTheWheel();
		bool RestorePendingReward();
		bool CanSpinTheWheel();
		WoFConfiguration GetCurrentConfiguration();
		WoFConfiguration GetLastConfiguration();
		void CleanAndRefreshRewards();
		bool IsRotationStarted();
		float GetRotationInDegrees();
		WoFReward GetWonReward();
	}
}
