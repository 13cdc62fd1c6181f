using System;
using System.Collections.Generic;

namespace Selrolor.Social.Clans
{
    public interface IClanInfoGetter
    {
        void GetClanInfo(string _clanID, Action<ClanInfo> _onClanInfoReceived);
        void ClearCacheClanInfo();
        void GetClanMembers(string _clanID, Action<List<ClanMemberInfo>, bool> _onMembersReceived);
    }
}
