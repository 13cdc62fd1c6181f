using System.Collections.Generic;

namespace Selrolor.WheelOfFortune.Examples
{
	// The wheels of the game's static data (the "tdf_static_wheel_of_fortune" sheet).
	public class WoFConfigurationProvider
	{
		public List<WoFConfiguration> GetWheelOfFortuneConfigs()
		{
			return SaveHelper.LoadWheelOfFortuneConfigs();
		}
	}
}
