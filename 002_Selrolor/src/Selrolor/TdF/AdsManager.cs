namespace Selrolor.TdF
{
	/// <summary>
	/// Rewarded ads: set up once, when the hub first opens. No ad network is configured in this build.
	/// </summary>
	public class AdsManager : Singleton<AdsManager>
	{
		private bool initialized;

		public void Init()
		{
			if (initialized)
				return;
			initialized = true;
		}
	}
}
