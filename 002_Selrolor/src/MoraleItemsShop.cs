using System.Collections.Generic;
using Selrolor.TdF;
using TMPro;
using UnityEngine;

/// <summary>
/// The stamina tab of the shop: the stamina the player has, the refills (slot 1 for a rewarded ad, slots 2 and 3 for cash),
/// and the card of the promotion under way.
/// </summary>
public class MoraleItemsShop : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI staminaLabel;
	[SerializeField] private List<StaminaShopItem> staminaItems;
	[SerializeField] private CombinedPromotionInShop promotionInShop;

	public void ShopRefreshed()
	{
		staminaLabel.text = Singleton<GameDataManager>.Instance.PlayerStateData.TourTickets.ToString();
		for (int i = 0; i < staminaItems.Count; i++)
		{
			staminaItems[i].Setup(i + 1);
		}
		PromotionData promotion = Singleton<GameDataManager>.Instance.PlayerStateData.CurrentPlayerPromotions.Find(p => p.PromotionStillOngoing());
		promotionInShop.gameObject.SetActive(promotion != null);
		if (promotion != null)
			promotionInShop.Setup(promotion);
	}
}
