/*
 * Shows the player's current yellow, green and polka-dot ranks for one weekly event, along with
 * three reward tiers for each jersey. Update keeps calling Refresh until the event data exists;
 * Refresh loads the reward jersey sprites once per ForceRefresh and then FillJerseyLabels writes
 * the rank labels. While the yellow rank is below 1 it fetches the leaderboards and clears
 * refreshed in the callback, so the next Update repeats the whole pass. Once ranked,
 * SetupRewardsForJersey picks each jersey's prize table, scales every reward by the player's level
 * and passes it to the tier labels.
 */
using System.Collections.Generic;
using UnityEngine;


using UnityEngine.UI;
using TdF;
using TdF.UI;
using TdF.Player;
using TdF.Localization;
using FenvaLin.ResourcesManagement.Loading;
using Selrolor.Belvinia.Entities;
using TMPro;

public class WeeklyEventMyRanksScreen : MonoBehaviour
{
	public TMPro.TextMeshProUGUI RankLabelGreen;
	public TMPro.TextMeshProUGUI RankLabelYellow;
	public TMPro.TextMeshProUGUI RankLabelPolka;

	public TournamentType TournamentType;

	public Image SprintRankingRewardJerseyImage;
	public Image TimeRankingRewardJerseyImage;
	public Image MountainRankingRewardJerseyImage;

	/// <summary>
	/// Guards the one-time sprite load; ForceRefresh clears it.
	/// </summary>
	private bool jerseySpritesLoadInitialized = false;

	/// <summary>
	/// Labels and icons for one jersey's three reward tiers; FillJerseyLabels reads entries 0, 1
	/// and 2 of JerseyRankLabelsList as time, sprint and mountain, so the list needs at least
	/// three.
	/// </summary>
	[System.Serializable]
	public class JerseyRankLabels
	{
		public TMPro.TextMeshProUGUI FirstTierPosLabel;
		public TMPro.TextMeshProUGUI FirstTierRewardLabel;
		public Image FirstTierRewardIcon;
		public TMPro.TextMeshProUGUI SecondTierPosLabel;
		public TMPro.TextMeshProUGUI SecondTierRewardLabel;
		public Image SecondTierRewardIcon;
		public TMPro.TextMeshProUGUI ThirdTierPosLabel;
		public TMPro.TextMeshProUGUI ThirdTierRewardLabel;
		public Image ThirdTierRewardIcon;
	}

	public Sprite softCurrencyIcon;
	public Sprite hardCurrencyIcon;

	public List<JerseyRankLabels> JerseyRankLabelsList;

	private MultiplayerStateData multiplayerData;

	/// <summary>
	/// Cleared on enable, by ForceRefresh and by the leaderboard fetch callback; Update reruns
	/// Refresh while it is false.
	/// </summary>
	bool refreshed;

	private void OnEnable()
	{
		refreshed = false;
	}

	private void Update()
	{
		if (!refreshed)
		{
			Refresh();
		}
	}

	public void ForceRefresh()
	{
		refreshed = false;
		jerseySpritesLoadInitialized = false;
	}

	private void Refresh()
	{
		if (!refreshed)
		{
			multiplayerData = GameDataManager.Instance.MultiplayerStateData;

			if (multiplayerData != null && 
				multiplayerData.MultiEventsData.ContainsKey(TournamentType) && 
				multiplayerData.MultiEventsData[TournamentType] != null && 
				multiplayerData.MultiEventsData[TournamentType].StaticData != null && 
				!jerseySpritesLoadInitialized)
			{
				jerseySpritesLoadInitialized = true;

				CompetitionType type = multiplayerData.MultiEventsData[TournamentType].StaticData.Type;
				
				// Sheet follows the competition type: Italy rules, Tour de France, or the shared
				// sheet for all others.
				string resource = type == CompetitionType.ITALY_RULES_COMPETITION ? "weekly-event-jerseys-it-gfx" : type == CompetitionType.TOUR_DE_FRANCE ? "weekly-event-jerseys-tdf-gfx" : "weekly-event-jerseys-lv-gfx";

				string jerseyId;
				if(TimeRankingRewardJerseyImage != null)
				{
					jerseyId = "yellowRanks";
					SpriteLoader.LoadSprite(TimeRankingRewardJerseyImage, resource, jerseyId);
				}

				if (MountainRankingRewardJerseyImage != null)
				{
					jerseyId = "polkaRanks";
					SpriteLoader.LoadSprite(MountainRankingRewardJerseyImage, resource, jerseyId);
				}

				if (SprintRankingRewardJerseyImage != null)
				{
					jerseyId = "greenRanks";
					SpriteLoader.LoadSprite(SprintRankingRewardJerseyImage, resource, jerseyId);
				}
			}

			if (multiplayerData != null && multiplayerData.MultiEventsData.ContainsKey(TournamentType) && multiplayerData.MultiEventsData[TournamentType] != null)
			{
				refreshed = true;

				FillJerseyLabels();
			}
		}
	}

	private void FillJerseyLabels()
	{
		int yellowRank = multiplayerData.MultiEventsData[TournamentType].YellowRank;
		int greenRank = multiplayerData.MultiEventsData[TournamentType].GreenRank;
		int polkaRank = multiplayerData.MultiEventsData[TournamentType].PolkaRank;
		
		FillRankLabel(RankLabelYellow, yellowRank);
		FillRankLabel(RankLabelGreen, greenRank);
		FillRankLabel(RankLabelPolka, polkaRank);

		// A yellow rank below 1 means no rank is known yet: fetch the leaderboards and let the
		// callback trigger a new pass instead of filling rewards.
		if (yellowRank < 1)
		{
			multiplayerData.MultiEventsData[TournamentType].FetchCurrentLeaderboardsAndRanks(()=> 
			{
				refreshed = false;
			});
		}
		else if (multiplayerData.MultiEventsData[TournamentType].StaticData != null)
		{
			SetupRewardsForJersey(JerseyType.TIME_RANKING_JERSEY, JerseyRankLabelsList[0]);
			SetupRewardsForJersey(JerseyType.SPRINT_RANKING_JERSEY, JerseyRankLabelsList[1]);
			SetupRewardsForJersey(JerseyType.MOUNTAIN_RANKING_JERSEY, JerseyRankLabelsList[2]);
		}
	}

	private void FillRankLabel(TMPro.TextMeshProUGUI rankLabel, int rank)
	{
		string suffix = Helpers.GetRankSuffix(rank);
		
		// Rich text: the number at normal size, then the suffix at size 60 in the gold colour.
		rankLabel.text = string.Format("{0}<size=60><color=#EAB625FF>{1}</color></size>", rank, suffix);

	}

	/// <summary>
	/// Uses the first three prize entries only; rewards must hold at least three.
	/// </summary>
	private void FillJerseyRankLabels(JerseyRankLabels labels, PrizeReward[] rewards, JerseyType jerseyType)
	{
		SetRankPosTextToLabel(labels.FirstTierPosLabel, rewards[0].HighThreshold, rewards[0].LowThreshold);
		SetRankPosTextToLabel(labels.SecondTierPosLabel, rewards[1].HighThreshold, rewards[1].LowThreshold);
		SetRankPosTextToLabel(labels.ThirdTierPosLabel, rewards[2].HighThreshold, rewards[2].LowThreshold);

		SetRewardLabel(labels.FirstTierRewardLabel, labels.FirstTierRewardIcon, rewards[0].reward, jerseyType);
		SetRewardLabel(labels.SecondTierRewardLabel, labels.SecondTierRewardIcon, rewards[1].reward, jerseyType);
		SetRewardLabel(labels.ThirdTierRewardLabel, labels.ThirdTierRewardIcon, rewards[2].reward, jerseyType);
	}

	private void SetRankPosTextToLabel(TMPro.TextMeshProUGUI label, int highPos, int lowPos)
	{
		label.text = GetRanksString(highPos, lowPos);
	}

	/// <summary>
	/// With highPos 1 and lowPos 5, the result is "1", its suffix, " - ", "5", its suffix, with
	/// each suffix coloured and 8 units smaller than the surrounding text.
	/// </summary>
	public static string GetRanksString(int highPos, int lowPos)
	{
		string betterPosSuffix = Helpers.GetRankSuffix(highPos);
		string worsePosSuffix = Helpers.GetRankSuffix(lowPos);
		
		return string.Format("{0}<size=-8><color=#EAB625FF>{1}</color></size> - {2}<size=-8><color=#EAB625FF>{3}</color></size>", highPos, betterPosSuffix, lowPos, worsePosSuffix);
	}

	private void SetRewardLabel(TMPro.TextMeshProUGUI label, Image icon, Selrolor.Belvinia.Entities.ItemsCollection reward, JerseyType jerseyType)
	{
		// Only positive C_SOFT or C_HARD items count, and a later one overwrites an earlier one;
		// with none, the label shows 0 and the icon keeps its previous sprite.
		uint rewardValue = 0;
		if (reward != null)
		{
			foreach (var rewardItem in reward)
			{
				if (rewardItem.Key == "C_SOFT" && rewardItem.Value > 0)
				{
					icon.sprite = softCurrencyIcon;
					rewardValue = rewardItem.Value;
				}
				else if (rewardItem.Key == "C_HARD" && rewardItem.Value > 0)
				{
					icon.sprite = hardCurrencyIcon;
					rewardValue = rewardItem.Value;
				}
			}
		}
		label.text = rewardValue.ToString();
	}

	private void SetupRewardsForJersey(JerseyType jersey, JerseyRankLabels view)
	{
		int yellowRank = multiplayerData.MultiEventsData[TournamentType].YellowRank;
		int greenRank = multiplayerData.MultiEventsData[TournamentType].GreenRank;
		int polkaRank = multiplayerData.MultiEventsData[TournamentType].PolkaRank;
		
		FillRankLabel(RankLabelYellow, yellowRank);
		FillRankLabel(RankLabelGreen, greenRank);
		FillRankLabel(RankLabelPolka, polkaRank);
		
		// Defaults to the yellow table; sprint and mountain replace it below.
		var prizes = multiplayerData.MultiEventsData[TournamentType].StaticData.YellowJerseyRewards;

		if (jersey == JerseyType.SPRINT_RANKING_JERSEY)
		{
			prizes = multiplayerData.MultiEventsData[TournamentType].StaticData.GreenJerseyRewards;
		}
		else if (jersey == JerseyType.MOUNTAIN_RANKING_JERSEY)
		{
			prizes = multiplayerData.MultiEventsData[TournamentType].StaticData.PolkaDotJerseyRewards;
		}

		for (int i = 0; i < prizes.Length; i++)
		{
			// Every item of the tier gets the same amount, multiplier times player level: 50 at
			// level 4 gives 200, cast to uint. The result replaces the tier's reward before the
			// labels read it.
			ItemsCollection itemCollection = new ItemsCollection();

			foreach (var item in prizes[i].reward)
			{
				itemCollection.Add(item.Key, (uint)(prizes[i].rewardMultiplierByXPLevel * GameDataManager.Instance.PlayerStateData.Level));
			}

			prizes[i].reward = itemCollection;
		}

		FillJerseyRankLabels(view, prizes, jersey);
	}
}
