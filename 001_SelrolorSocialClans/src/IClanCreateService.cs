using System;

namespace Selrolor.Social.Clans
{
    public interface IClanCreateService
    {
        void TryToCreateAClan(ClanBasicInfo _clanBasicInfo, Action<string> _onCreationRequestCallback);
    }
}
