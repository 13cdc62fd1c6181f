namespace Selrolor.TdF
{
	/// <summary>
	/// Rewarded ads: set up once, when the hub first opens. No ad network is configured in this build.
	/// </summary>
	public class AdsManager : Singleton<AdsManager>
	{
		private bool initialized;

		/// <summary>Races played since the player last watched a rewarded ad; short races (head-to-head, daily) count as half.</summary>
		public float GameplaysSinceLastReward { get; private set; }

		public void IncreaseGameplaysSinceLastReward(bool shortGameplay, bool reset)
		{
			GameplaysSinceLastReward = reset ? 0f : GameplaysSinceLastReward + (shortGameplay ? 0.5f : 1f);
		}

		public void Init()
		{
			if (initialized)
				return;
			initialized = true;
		}
	}
}
