using System;
using Selrolor.UI;

namespace Selrolor.Social.Clans
{
    public interface IClanListService : IServiceListDataProvider
    {
        void SetFilter(ClanBriefFilter _filter, Action _onFilterSet);
    }
}
