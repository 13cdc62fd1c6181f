using System;

namespace Selrolor.Social.Clans
{
    public interface ICurrentPlayerInfoSetter
    {
        void SetCurrentPlayerClanID(string _clanID, Action<bool> _onSetPlayerOnClan);
        void CurrentPlayerLeavesClan(string _clanID, Action<bool> _onClanLeaved);
    }
}
