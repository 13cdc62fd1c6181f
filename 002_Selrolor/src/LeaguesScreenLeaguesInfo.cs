using Selrolor.Belvinia.Entities;
using TdF.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// The leagues tab: the player's league, its rating range and the player's fans.
/// </summary>
public class LeaguesScreenLeaguesInfo : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI leagueNameLabel;
	[SerializeField] private TextMeshProUGUI ratingRangeLabel;
	[SerializeField] private TextMeshProUGUI fansLabel;

	public void Refresh(League playerLeague, int fansCount)
	{
		leagueNameLabel.text = playerLeague != null ? BelviniaLeaguesManager.GetLeagueLocalizedName(playerLeague.Name) : "-";
		ratingRangeLabel.text = playerLeague != null ? playerLeague.MinRating + " - " + playerLeague.MaxRating : string.Empty;
		fansLabel.text = fansCount + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_FANS");
	}
}
