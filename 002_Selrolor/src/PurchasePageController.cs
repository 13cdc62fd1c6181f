using TdF.Player;
using TMPro;
using UnityEngine;

/// <summary>
/// A page of the shop's in-app offers, with the hard currency the player holds.
/// </summary>
public class PurchasePageController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI hardCurrencyLabel;

	public void Refresh()
	{
		hardCurrencyLabel.text = Singleton<PlayerInventory>.Instance.HardCurrencyAmount.ToString();
	}
}
