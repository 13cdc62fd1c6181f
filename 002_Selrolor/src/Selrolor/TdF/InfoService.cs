using TdF.Localization;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The one-time information popups: the bike parts of a league, shown the first time the player gets a cyclist of it.</summary>
	public class InfoService : IInfoService
	{
		private const string BIKE_PARTS_INFO_KEY = "BikePartsInfoShown_";

		public bool BikePartsInfo_ShouldDisplay(LeagueCategory leagueAquired)
		{
			return leagueAquired != LeagueCategory.ANY && PlayerPrefs.GetInt(BIKE_PARTS_INFO_KEY + leagueAquired, 0) == 0;
		}

		public void BikePartsInfo_DisplayInfoPopupIfNeeded(LeagueCategory leagueAquired)
		{
			if (BikePartsInfo_ShouldDisplay(leagueAquired))
			{
				PlayerPrefs.SetInt(BIKE_PARTS_INFO_KEY + leagueAquired, 1);
				PlayerPrefs.Save();
				LocalizationManager localization = Singleton<LocalizationManager>.Instance;
				ScreenManager.Instance.ConfirmModal.Setup(localization.GetLocalizedString("ID_BIKE_PARTS_INFO_TITLE"),
					localization.GetLocalizedString("ID_BIKE_PARTS_INFO_" + leagueAquired),
					localization.GetLocalizedString("ID_OK"), localization.GetLocalizedString("ID_CLOSE"),
					delegate(bool confirmed) { });
			}
		}
	}
}
