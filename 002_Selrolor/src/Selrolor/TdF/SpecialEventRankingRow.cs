using System;
using Selrolor.Belvinia.Entities;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>A row of the competition event's ranking: rank, team and score, and the prizes of the rank (tap for the rider).</summary>
	public class SpecialEventRankingRow : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI rankLabel;
		[SerializeField]
		private TextMeshProUGUI teamLabel;
		[SerializeField]
		private TextMeshProUGUI scoreLabel;
		[SerializeField]
		private TextMeshProUGUI rewardsLabel;
		[SerializeField]
		private Button rewardsButton;

		public void Setup(int index, Score score, Action<int> rewardsClicked, int rank, bool isGold, bool isSilver, bool isBronze, int hardReward, int softReward, int bikeReward)
		{
			name = "Row" + index;
			gameObject.SetActive(score != null);
			if (score == null)
				return;
			LocalizationManager localization = LocalizationManager.Instance;
			object teamName = null;
			if (score.Profile != null && score.Profile.Properties != null)
				score.Profile.Properties.TryGetValue("UniqueTeamName", out teamName);
			rankLabel.text = rank.ToString();
			teamLabel.text = teamName != null ? teamName.ToString() : string.Empty;
			scoreLabel.text = score.Value.GetValueOrDefault().ToString();
			string rewards = string.Empty;
			if (softReward > 0)
				rewards += softReward + " " + localization.GetLocalizedString("ID_SHOP_SOFT_CURRENCY") + " ";
			if (hardReward > 0)
				rewards += hardReward + " " + localization.GetLocalizedString("ID_SHOP_HARD_CURRENCY") + " ";
			if (bikeReward > 0)
				rewards += bikeReward + " " + localization.GetLocalizedString("ID_BIKE_PARTS") + " ";
			LeagueCategory rider = isGold ? LeagueCategory.GOLD : isSilver ? LeagueCategory.SILVER : isBronze ? LeagueCategory.BRONZE : LeagueCategory.ANY;
			if (rider != LeagueCategory.ANY)
				rewards += localization.GetLocalizedString("ID_RIDER_" + rider);
			rewardsLabel.text = rewards.Trim();
			rewardsButton.gameObject.SetActive(rider != LeagueCategory.ANY);
			rewardsButton.onClick.RemoveAllListeners();
			rewardsButton.onClick.AddListener(delegate { rewardsClicked(rank); });
		}
	}
}
