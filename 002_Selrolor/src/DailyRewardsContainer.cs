using System;
using System.Collections;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.TdF;
using TdF.Localization;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily-reward calendar, in its popup: once a day, the day's reward is claimed from the server (which refuses a second
/// claim the same day) and one of the day's extra rewards is drawn for the slot picked and added to the inventory.
/// </summary>
public class DailyRewardsContainer : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI dayLabel;
	[SerializeField] private TextMeshProUGUI rewardLabel;
	[SerializeField] private Button claimButton;
	[SerializeField] private Button closeButton;

	private Action closedCallback;

	void Awake()
	{
		claimButton.onClick.AddListener(Claim);
		closeButton.onClick.AddListener(Close);
	}

	public bool AnythingToClaim()
	{
		IDailyRewardService dailyReward = Singleton<ServiceLocator>.Instance.DailyReward;
		return dailyReward.GetExtraRewardSelectedSlotForDay(dailyReward.GetCurrentDailyRewardDay()) < 0;
	}

	public void Setup(Action onClosed)
	{
		closedCallback = onClosed;
		int day = Singleton<ServiceLocator>.Instance.DailyReward.GetCurrentDailyRewardDay();
		dayLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_DAY") + " " + (day + 1);
		claimButton.interactable = AnythingToClaim();
		rewardLabel.text = string.Empty;
	}

	public void OnDailyRewardPressed()
	{
		gameObject.SetActive(true);
	}

	private void Claim()
	{
		if (!AnythingToClaim())
		{
			return;
		}
		claimButton.interactable = false;
		StartCoroutine(ClaimDay(Singleton<ServiceLocator>.Instance.DailyReward.GetCurrentDailyRewardDay()));
	}

	private IEnumerator ClaimDay(int day)
	{
		IRequest<PeriodicRewardTransaction> request = Registry.PeriodicRewardRequestFactory.PrepareClaimDailyRewardRequest(Singleton<PlayerProfile>.Instance.GetProfile().Id);
		yield return request.Send();
		IDailyRewardService dailyReward = Singleton<ServiceLocator>.Instance.DailyReward;
		PlatformException refusal = request.Error as PlatformException;
		if (request.IsSuccessful || (refusal != null && refusal.StatusCode == 409))
		{
			dailyReward.SetExtraRewardForDay(day, 0);
		}
		if (!request.IsSuccessful)
		{
			// claimed already today (on another device); else not claimed, and it may be tried again
			Singleton<BelviniaManager>.Instance.HandleErrors(request.Error);
			claimButton.interactable = AnythingToClaim();
			if (!claimButton.interactable)
				rewardLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_DAILY_REWARD_CLAIMED");
			yield break;
		}
		DailyExtraRewardData extra = dailyReward.GetExtraRewardDataForDay(day);
		ItemsCollection items = new ItemsCollection();
		items.Add(extra.ItemLabel, (uint)extra.Quantity);
		rewardLabel.text = string.Empty;
		foreach (var reward in request.Result.Properties.Reward)
		{
			rewardLabel.text += "+" + reward.Value + " " + reward.Key + ", ";
		}
		rewardLabel.text += "+" + extra.Quantity + " " + extra.ItemLabel;
		Singleton<PlayerInventory>.Instance.AddItems(items, delegate(bool success) {
			Singleton<SoundManager>.Instance.PlaySound("CLAIM_REWARD");
			((TDFScreenManager)ScreenManager.Instance).refreshUI();
		});
	}

	private void Close()
	{
		gameObject.SetActive(false);
		if (closedCallback != null)
			closedCallback();
	}
}
