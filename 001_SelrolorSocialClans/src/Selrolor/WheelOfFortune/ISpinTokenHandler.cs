using System;

namespace Selrolor.WheelOfFortune
{
	// The player's spin tokens (blue ones are given for watching ads) and the spins made today.
	public interface ISpinTokenHandler
	{
		int GetNumberOfSpinTokens();
		int GetNumberOfBlueSpinTokens();
		int GetNumberOfSpinsPerformedToday();
		void SetNumberOfSpinsPerformedToday(int _spins, Action _onSuccess);
		void ConsumeSpinTokens(int _tokens, Action _onSuccess, Action _onFailure);
	}
}
