using System;

namespace Selrolor.Social.Clans
{
    public interface ICurrentPlayerInfoGetter
    {
        bool IsPlayerProfileReady();
        void LoadPlayerProfile(Action _onPlayerProfileLoaded);
        void GetCurrentPlayerCurrency(Action<int> _onCurrencyAmountReceived);
        void GetCurrentPlayerTrophyCount(Action<int> _onTrophyCountReceived);
        void GetCurrentPlayerClanID(Action<string, bool> _onClanIDReceived);
        void GetCurrentPlayerMemberInfo(Action<ClanMemberInfo> _onMemberInfoReceived);
        void GetCurrentPlayerProfileID(Action<string, bool> _onProfileIDReceived);
        void ClearPlayerProfile();
        void ClearClanData();
    }
}
