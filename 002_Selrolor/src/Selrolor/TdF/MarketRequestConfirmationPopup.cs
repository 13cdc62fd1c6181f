using System;
using TdF.Player;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>
	/// Asks the player to confirm a clan market request: the part, how many and the price. A player without the soft currency
	/// for it gets the not-enough-cash modal instead.
	/// </summary>
	public class MarketRequestConfirmationPopup : MonoBehaviour
	{
		[SerializeField] private Image bikePartImage;
		[SerializeField] private TMPro.TextMeshProUGUI bikePartName;
		[SerializeField] private TMPro.TextMeshProUGUI ammountOfParts;
		[SerializeField] private TMPro.TextMeshProUGUI cost;
		[SerializeField] private Button confirmButton;
		[SerializeField] private Button cancelButton;

		private BikePartRequest request;
		private Action<BikePartRequest> onConfirmed;

		void Awake()
		{
			confirmButton.onClick.AddListener(Confirm);
			cancelButton.onClick.AddListener(StartClosing);
		}

		public void SetupDataAndOpen(BikePartRequest _request, Action<BikePartRequest> _onConfirmed)
		{
			request = _request;
			onConfirmed = _onConfirmed;
			BikePartItem part = ItemDatabase.Instance.GetItem(request.bikePartName) as BikePartItem;
			SpriteLoader.LoadSprite(bikePartImage, part.BundleName, part.ImageName, false, false);
			bikePartName.text = part.Level.ToString() + " lvl";
			ammountOfParts.text = "x" + request.ammountOfParts.ToString();
			cost.text = request.costInSoftCurrency.ToString();
			confirmButton.interactable = true;
			gameObject.SetActive(true);
		}

		private void Confirm()
		{
			if (Singleton<PlayerInventory>.Instance.SoftCurrencyAmount < request.costInSoftCurrency)
			{
				StartClosing();
				ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
				ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
				return;
			}
			confirmButton.interactable = false;
			onConfirmed(request);
		}

		public void StartClosing()
		{
			gameObject.SetActive(false);
		}
	}
}
