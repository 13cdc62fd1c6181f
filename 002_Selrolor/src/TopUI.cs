using System.Collections;
using Selrolor.TdF;
using TdF.Player;
using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar over the menus: the player's currencies, level and stamina, and the clan goal under way.
/// </summary>
public class TopUI : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI softCurrencyLabel;
	[SerializeField] private TextMeshProUGUI hardCurrencyLabel;
	[SerializeField] private TextMeshProUGUI levelLabel;
	[SerializeField] private TextMeshProUGUI staminaLabel;
	[SerializeField] private TextMeshProUGUI clanGoalLabel;
	[SerializeField] private Button clanGoalClaimButton;
	[SerializeField] private GameObject tutorialGlow1;
	[SerializeField] private GameObject tutorialGlow2;

	private float refreshTimer;

	void Awake()
	{
		clanGoalClaimButton.onClick.AddListener(ClaimClanGoalReward);
	}

	void OnEnable()
	{
		refresh();
		RefreshClanGoal();
	}

	void Update()
	{
		// Stamina comes back with time.
		refreshTimer -= Time.unscaledDeltaTime;
		if (refreshTimer <= 0f)
		{
			refreshTimer = 1f;
			refresh();
		}
	}

	public void refresh()
	{
		softCurrencyLabel.text = Singleton<PlayerInventory>.Instance.SoftCurrencyAmount.ToString();
		hardCurrencyLabel.text = Singleton<PlayerInventory>.Instance.HardCurrencyAmount.ToString();
		PlayerStateData playerState = Singleton<GameDataManager>.Instance.PlayerStateData;
		levelLabel.text = playerState.Level.ToString();
		staminaLabel.text = playerState.TourTickets.ToString();
	}

	/// <summary>The bar's two glows that the tutorial shows.</summary>
	public void ShowTutorialGlow(bool first, bool second)
	{
		tutorialGlow1.SetActive(first);
		tutorialGlow2.SetActive(second);
	}

	/// <summary>The coins shown count to what they become (by delta) over the duration, after the delay.</summary>
	public void AnimateSoftCurrencyBy(int delta, float duration, float delay)
	{
		StartCoroutine(CountSoftCurrency(int.Parse(softCurrencyLabel.text), delta, duration, delay));
	}

	private IEnumerator CountSoftCurrency(int from, int delta, float duration, float delay)
	{
		yield return new WaitForSeconds(delay);
		for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
		{
			softCurrencyLabel.text = Mathf.RoundToInt(from + delta * time / duration).ToString();
			yield return null;
		}
		softCurrencyLabel.text = (from + delta).ToString();
	}

	public void RefreshClanGoal()
	{
		ClanGoalHistory history = Singleton<PlayerProfile>.Instance.ClanGoalHistory;
		ClanGoalData goal = history != null ? history.History.Find(g => g.CurrentSprintEndTime > ServerTime.Now) : null;
		clanGoalLabel.gameObject.SetActive(goal != null);
		if (goal != null)
		{
			clanGoalLabel.text = goal.CurrentFansThisSprintWholeClan + " / " + goal.GoalFansToReachWholeClan;
		}
		clanGoalClaimButton.gameObject.SetActive(history != null && history.GetClanGoalWhereThereIsSomethingToClaim() != null);
	}

	/// <summary>The reward of a reached clan goal, once: the pack its reward data names, opened as the shop opens a pack.</summary>
	private void ClaimClanGoalReward()
	{
		ClanGoalHistory history = Singleton<PlayerProfile>.Instance.ClanGoalHistory;
		ClanGoalData goal = history.GetClanGoalWhereThereIsSomethingToClaim();
		if (goal == null)
		{
			return;
		}
		goal.RewardClaimed = true;
		RefreshClanGoal();
		history.Save(delegate {
			ShopPackItem pack = Singleton<ItemDatabase>.Instance.GetItem(goal.SelectedReward.PackRewardName) as ShopPackItem;
			((ShopScreen)(ScreenManager.Instance as TDFScreenManager).ShopScreen).packsController.PackPurchaseComplete(pack, null);
		});
	}
}
