using System;
using UnityEngine;

namespace Selrolor.WheelOfFortune.Examples
{
	// The reward of the last spin and its wheel, kept on the device until the player claims it.
	public class WoFRewardKeeper : IRewardKeeper
	{
		public void SavePendingReward(WoFReward _reward, WoFConfiguration _configuration, Action _onSuccess, Action _onFailure)
		{
			if (_reward == null || _configuration == null)
			{
				_onFailure();
				return;
			}
			PlayerPrefs.SetString(PlayerPrefsKeys.PENDING_REWARD, JsonUtility.ToJson(_reward));
			PlayerPrefs.SetString(PlayerPrefsKeys.PENDING_CONFIGURATION, JsonUtility.ToJson(_configuration));
			PlayerPrefs.Save();
			_onSuccess();
		}

		public WoFReward GetPendingReward()
		{
			return Load<WoFReward>(PlayerPrefsKeys.PENDING_REWARD);
		}

		public WoFConfiguration GetPendingConfiguration()
		{
			return Load<WoFConfiguration>(PlayerPrefsKeys.PENDING_CONFIGURATION);
		}

		public void ClearPendingReward(Action _onSuccess, Action _onFailure)
		{
			PlayerPrefs.DeleteKey(PlayerPrefsKeys.PENDING_REWARD);
			PlayerPrefs.DeleteKey(PlayerPrefsKeys.PENDING_CONFIGURATION);
			PlayerPrefs.Save();
			_onSuccess();
		}

		private static T Load<T>(string _key) where T : class
		{
			string json = PlayerPrefs.GetString(_key, string.Empty);
			return json.Length > 0 ? JsonUtility.FromJson<T>(json) : null;
		}
	}
}
