using TdF.Localization;

public static class BelviniaLeaguesManager
{
	/// <summary>
	/// The league's name to show: the text ID_LEAGUE_NAME for the league's internal name NAME.
	/// </summary>
	public static string GetLeagueLocalizedName(string leagueInternalName)
	{
		if (string.IsNullOrEmpty(leagueInternalName))
			return string.Empty;
		return Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_LEAGUE_" + leagueInternalName.ToUpperInvariant());
	}
}
