/*
 * Decides whether the bike parts info popup applies to an acquired league, and shows it.
 */
using UnityEngine;

namespace Selrolor.TdF
{
    public interface IInfoService
    {
        bool BikePartsInfo_ShouldDisplay(LeagueCategory leagueAquired);
        void BikePartsInfo_DisplayInfoPopupIfNeeded(LeagueCategory leagueAquired);
    }
}
