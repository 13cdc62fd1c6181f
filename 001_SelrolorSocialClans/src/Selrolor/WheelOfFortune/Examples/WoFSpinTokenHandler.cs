using System;
using UnityEngine;

namespace Selrolor.WheelOfFortune.Examples
{
	// The spin tokens, kept on the device; a spin pays with blue tokens first.
	public class WoFSpinTokenHandler : ISpinTokenHandler
	{
		public int GetNumberOfSpinTokens()
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.SPIN_TOKENS, 0);
		}

		public int GetNumberOfBlueSpinTokens()
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.BLUE_SPIN_TOKENS, 0);
		}

		public int GetNumberOfSpinsPerformedToday()
		{
			return PlayerPrefs.GetInt(PlayerPrefsKeys.SPINS_PERFORMED_TODAY, 0);
		}

		public void SetNumberOfSpinsPerformedToday(int _spins, Action _onSuccess)
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.SPINS_PERFORMED_TODAY, _spins);
			PlayerPrefs.Save();
			_onSuccess();
		}

		public void AddSpinTokens(int _tokens)
		{
			PlayerPrefs.SetInt(PlayerPrefsKeys.SPIN_TOKENS, GetNumberOfSpinTokens() + _tokens);
			PlayerPrefs.Save();
		}

		public void ConsumeSpinTokens(int _tokens, Action _onSuccess, Action _onFailure)
		{
			int blueTokens = GetNumberOfBlueSpinTokens();
			if (blueTokens >= 1)
			{
				PlayerPrefs.SetInt(PlayerPrefsKeys.BLUE_SPIN_TOKENS, blueTokens - 1);
			}
			else if (GetNumberOfSpinTokens() >= _tokens)
			{
				PlayerPrefs.SetInt(PlayerPrefsKeys.SPIN_TOKENS, GetNumberOfSpinTokens() - _tokens);
			}
			else
			{
				_onFailure();
				return;
			}
			PlayerPrefs.Save();
			_onSuccess();
		}
	}
}
