using System;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of an opened pack, face down until tapped: card 0 is the rider (or the coins given in its place), card 1 the
/// coins, the next ones the bike parts of each type. A card with nothing to show stays hidden.
/// </summary>
public class ShopPackRewardCardView : MonoBehaviour
{
	public enum RewardCardViewType
	{
		Cyclist,
		SoftCurrency,
		BikeParts
	}

	[SerializeField] private Button backButton;
	[SerializeField] private TextMeshProUGUI contentLabel;
	[SerializeField] private BikePartRewardView bikePartView;

	public RewardCardViewType Type { get; private set; }
	public bool IsPressed { get; private set; }

	public GameObject GameObject
	{
		get { return gameObject; }
	}

	private Action onClick;

	void Awake()
	{
		backButton.onClick.AddListener(Open);
	}

	public void Init(ShopPackReward reward, uint index, uint rarityId, Action _onClick)
	{
		onClick = _onClick;
		IsPressed = false;
		backButton.gameObject.SetActive(true);
		contentLabel.gameObject.SetActive(false);
		bikePartView.SetActive(false);

		uint coins = reward.GenerateItemCollection()["C_SOFT"];
		bool shown = true;
		if (index == 0)
		{
			Type = RewardCardViewType.Cyclist;
			contentLabel.text = reward.cyclistData != null ? reward.cyclistData.Name + " (" + reward.cyclistData.LeagueLevel + " " + reward.cyclistData.Type + ")"
				: Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_NO_CYCLIST_IN_PACK");
		}
		else if (index == 1)
		{
			Type = RewardCardViewType.SoftCurrency;
			contentLabel.text = coins + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_SHOP_SOFT_CURRENCY");
			shown = coins > 0;
		}
		else
		{
			Type = RewardCardViewType.BikeParts;
			int part = (int)index - 2;
			shown = reward.bikeParts != null && part < reward.bikeParts.Count && reward.bikeParts[part].Item != null;
			if (shown)
			{
				contentLabel.text = reward.bikeParts[part].Item.belviniaItem.Content.Name;
				bikePartView.SetData(reward.bikeParts[part].Item.Type, (uint)reward.bikeParts[part].Quantity);
				bikePartView.SetActive(false);
			}
		}
		gameObject.SetActive(shown);
	}

	private void Open()
	{
		IsPressed = true;
		backButton.gameObject.SetActive(false);
		contentLabel.gameObject.SetActive(true);
		bikePartView.SetActive(Type == RewardCardViewType.BikeParts);
		onClick();
	}
}
