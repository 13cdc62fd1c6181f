/*
 * Purchase confirmation modal. SetPriceAndBuyFunction shows the price with a coin icon for soft
 * currency or a money icon for hard currency, and stores the price and the purchase action. On
 * confirm, if the inventory covers the price, the action runs once with a sound and the modal
 * closes. Otherwise the modal closes and the not-enough-cash modal opens. confirmCallback runs in
 * both cases.
 */
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using TdF.Localization;
using TdF.Player;
using UIManager;
using UnityEngine;

public class StandardPurchaseModalController : AbstractModalController
{
	public TMPro.TextMeshProUGUI textField;

	private NotEnoughCashModalController _NotEnoughCashModal;

	private Price purchasePrice;
	private System.Action buyMethod;

	public TMPro.TextMeshProUGUI ValueLabel;
	public GameObject MoneyIco;
	public GameObject CoinIco;

	/// <summary>
	/// Fetched by name from ModalManager on first use and cached. It stays null while ModalManager
	/// has no instance.
	/// </summary>
	private NotEnoughCashModalController NotEnoughCashModal
	{
		get
		{
			if (_NotEnoughCashModal == null && ModalManager.Instance != null)
				_NotEnoughCashModal = ModalManager.Instance.GetModal<NotEnoughCashModalController>("NotEnoughCashModal");
			return _NotEnoughCashModal;
		}
	}

	public override void onConfirm ()
	{			
		if(Singleton<PlayerInventory>.Instance.HasEnoughResourcesForPrice(purchasePrice))
		{
			if (buyMethod != null)
            {
                Singleton<SoundManager>.Instance.PlaySound ("BUY", false);
				buyMethod ();
				// Cleared after running, so another confirm buys nothing until a new action is
				// set.
				buyMethod = null; 
			}
			Close();				
		}else{			
			Close();
			OpenNotEnoughCashModal ();
		}
		
		if(confirmCallback != null)
		{
			confirmCallback();			
		}	
	}

	private void OpenNotEnoughCashModal ()
	{
        Close();
		NotEnoughCashModal.SetModalType (NotEnoughCashModalController.CashModalType.CASH);
		ScreenManager.Instance.OpenInteractiveElement (NotEnoughCashModal);
	}

	public void SetPriceAndBuyFunction(Price price, System.Action _buyMethod)
	{

        string labelText = string.Empty;

        // Soft currency wins when both keys are present. With neither key, the label is empty and
        // both icons keep their previous state.
        if (price.ContainsKey ("C_SOFT"))
        {
            MoneyIco.SetActive (false);
            CoinIco.SetActive (true);

            labelText = price ["C_SOFT"].ToString ();
        }
        else if (price.ContainsKey ("C_HARD"))
        {
            MoneyIco.SetActive (true);
            CoinIco.SetActive (false);

            labelText = price ["C_HARD"].ToString ();
        }

        ValueLabel.text = labelText;

		textField.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_BUY_THIS");

		purchasePrice = price;
		buyMethod = _buyMethod;

	}
}
