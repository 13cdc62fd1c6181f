using UnityEngine;

namespace Selrolor.WheelOfFortune.Examples
{
	// Where the wheel keeps the player's tokens, daily spins and pending reward on the device.
	public static class PlayerPrefsKeys
	{
		public const string SPIN_TOKENS = "spinTokens";
		public const string BLUE_SPIN_TOKENS = "blueSpinTokens";
		public const string SPINS_PERFORMED_TODAY = "spinsPerformedToday";
		public const string DATE_OF_LAST_SPIN = "dateOfLastSpin";
		public const string PENDING_REWARD = "pendingReward";
		public const string PENDING_CONFIGURATION = "pendingConfiguration";

		public static void RemoveAllStoredData()
		{
			PlayerPrefs.DeleteKey(SPIN_TOKENS);
			PlayerPrefs.DeleteKey(BLUE_SPIN_TOKENS);
			PlayerPrefs.DeleteKey(SPINS_PERFORMED_TODAY);
			PlayerPrefs.DeleteKey(DATE_OF_LAST_SPIN);
			PlayerPrefs.DeleteKey(PENDING_REWARD);
			PlayerPrefs.DeleteKey(PENDING_CONFIGURATION);
			PlayerPrefs.Save();
		}
	}
}
