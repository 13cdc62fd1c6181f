using System.Collections.Generic;
using System.Text;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TMPro;
using UnityEngine;

/// <summary>
/// The best tab: the best players of the leagues.
/// </summary>
public class LeaguesScreenGlobalsRanking : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI rankingLabel;

	public void Refresh(List<Score> scores)
	{
		rankingLabel.text = RankingText(scores);
	}

	/// <summary>
	/// One line per score: rank, player, fans.
	/// </summary>
	public static string RankingText(List<Score> scores)
	{
		StringBuilder text = new StringBuilder();
		if (scores != null)
		{
			for (int i = 0; i < scores.Count; i++)
			{
				Score score = scores[i];
				string name = score.ProfileId == Singleton<PlayerProfile>.Instance.GetProfile().Id ? Singleton<PlayerProfile>.Instance.UniqueTeamName
					: score.Profile != null ? score.Profile.Name : score.ProfileId;
				text.AppendLine((score.Rank.HasValue ? score.Rank.Value : i + 1) + ". " + name + " " + score.Value.GetValueOrDefault());
			}
		}
		return text.ToString();
	}
}
