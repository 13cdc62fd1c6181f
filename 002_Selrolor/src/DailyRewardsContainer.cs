using System;
using Selrolor.TdF;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily-reward calendar, in its popup: today's reward is claimed by picking a slot of the day.
/// </summary>
public class DailyRewardsContainer : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI dayLabel;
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
	}

	public void OnDailyRewardPressed()
	{
		gameObject.SetActive(true);
	}

	private void Claim()
	{
		IDailyRewardService dailyReward = Singleton<ServiceLocator>.Instance.DailyReward;
		dailyReward.SetExtraRewardForDay(dailyReward.GetCurrentDailyRewardDay(), 0);
		claimButton.interactable = false;
	}

	private void Close()
	{
		gameObject.SetActive(false);
		if (closedCallback != null)
			closedCallback();
	}
}
