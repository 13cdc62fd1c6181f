using System;

namespace Selrolor.Social.Clans
{
    public interface IClanFilter
    {
        void ClearFilter();
        void GetCurrentFilter(Action<ClanBriefFilter> _onClanFilterReceived);
        void SetCurrentFilter(ClanBriefFilter _clanFilter, Action _onFilterSet);
    }
}
