using System;

namespace Selrolor.Social.Clans
{
    public interface ICurrentPlayerInfoGetter
    {
        bool IsPlayerProfileReady();
        void LoadPlayerProfile(Action _onPlayerProfileLoaded);
        void GetCurrentPlayerCurrency(Action<int> _onCurrencyAmountReceived);
    }
}
