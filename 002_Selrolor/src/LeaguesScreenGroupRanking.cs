using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TMPro;
using UnityEngine;

/// <summary>
/// The group tab: the ranking of the player's group in his league.
/// </summary>
public class LeaguesScreenGroupRanking : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI leagueNameLabel;
	[SerializeField] private TextMeshProUGUI rankingLabel;

	public void Refresh(List<Score> scores, League playerLeague)
	{
		leagueNameLabel.text = playerLeague != null ? BelviniaLeaguesManager.GetLeagueLocalizedName(playerLeague.Name) : "-";
		rankingLabel.text = LeaguesScreenGlobalsRanking.RankingText(scores);
	}
}
