using TMPro;
using UnityEngine;

/// <summary>
/// The stamina tab of the shop: the stamina the player has.
/// </summary>
public class MoraleItemsShop : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI staminaLabel;

	public void ShopRefreshed()
	{
		staminaLabel.text = Singleton<GameDataManager>.Instance.PlayerStateData.TourTickets.ToString();
	}
}
