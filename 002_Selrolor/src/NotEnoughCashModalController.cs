using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that the currency or the stamina for what he tapped is missing.
/// </summary>
public class NotEnoughCashModalController : AbstractModalController
{
	public enum CashModalType
	{
		CASH,
		STAMINA
	}

	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI descriptionLabel;

	void Awake()
	{
		confirmButton.onClick.AddListener(onConfirm);
		buttonClose.onClick.AddListener(delegate { Close(); });
	}

	/// <summary>In the shop already, the modal has no button that leads to it.</summary>
	public void SetModalType(CashModalType type = CashModalType.STAMINA, bool inShop = false)
	{
		confirmButton.gameObject.SetActive(!inShop);
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		if (type == CashModalType.CASH)
		{
			titleLabel.text = localization.GetLocalizedString("ID_NOT_ENOUGH_CASH_TITLE");
			descriptionLabel.text = localization.GetLocalizedString("ID_NOT_ENOUGH_CASH_DESCRIPTION");
		}
		else
		{
			titleLabel.text = localization.GetLocalizedString("ID_NOT_ENOUGH_STAMINA_TITLE");
			descriptionLabel.text = localization.GetLocalizedString("ID_NOT_ENOUGH_STAMINA_DESCRIPTION");
		}
	}
}
