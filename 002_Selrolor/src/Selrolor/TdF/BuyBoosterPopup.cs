using System.Collections.Generic;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>
	/// A booster: how many the player has, its packs for cash, and whether it is in one of the three slots of boosters he
	/// takes to his races.
	/// </summary>
	public class BuyBoosterPopup : AbstractModalController
	{
		[SerializeField] private TextMeshProUGUI titleLabel;
		[SerializeField] private Image icon;
		[SerializeField] private TextMeshProUGUI ownedLabel;
		[SerializeField] private List<Button> buyButtons = new List<Button>();
		[SerializeField] private Button selectButton;
		[SerializeField] private TextMeshProUGUI selectLabel;

		private BoosterStaticData data;

		void Awake()
		{
			buttonClose.onClick.AddListener(delegate { Close(); });
			selectButton.onClick.AddListener(SelectTapped);
			for (int i = 0; i < buyButtons.Count; i++)
			{
				int pack = i;
				buyButtons[i].onClick.AddListener(delegate { BuyTapped(pack); });
			}
		}

		public void Setup(BoosterStaticData _data)
		{
			data = _data;
			ScreenManager.Instance.OpenInteractiveElement(this);
			Refresh();
		}

		private void Refresh()
		{
			LocalizationManager localization = Singleton<LocalizationManager>.Instance;
			titleLabel.text = localization.GetLocalizedString(data.TitleId);
			BoosterStaticData.LoadCorrectIcon(icon, data.BoosterType);
			BoosterItem item = ItemDatabase.Instance.GetBoosterItemsList().Find(b => b.BoosterType == data.BoosterType);
			int owned = item != null ? PlayerInventory.Instance.GetAmountOfItemsPlayerHas(item.label) : 0;
			ownedLabel.text = "x" + owned;
			for (int i = 0; i < buyButtons.Count; i++)
			{
				buyButtons[i].gameObject.SetActive(i < data.Quantities.Length);
				if (i < data.Quantities.Length)
					buyButtons[i].GetComponentInChildren<TextMeshProUGUI>().text = data.Quantities[i] + " x: " + data.HardCurrencyPrices[i] + " " + localization.GetLocalizedString("ID_SHOP_HARD_CURRENCY");
			}
			bool selected = SlotOf(data.BoosterType) > 0;
			selectButton.interactable = owned > 0 && (selected || SlotOf(BoosterType.NONE) > 0);
			selectLabel.text = localization.GetLocalizedString(selected ? "ID_UNSELECT" : "ID_SELECT");
		}

		/// <summary>The pack is added for its price; without the cash, the not-enough-cash modal shows.</summary>
		private void BuyTapped(int pack)
		{
			Helpers.ShowWaitingPopup(true);
			BoostersManager.Instance.GiveBoosters(data.BoosterType, data.Quantities[pack], data.HardCurrencyPrices[pack], Refresh, null);
		}

		/// <summary>Puts the booster in the first free slot, or takes it out of its slot.</summary>
		private void SelectTapped()
		{
			if (SlotOf(data.BoosterType) > 0)
				BoostersManager.Instance.UnsellectBooster(data.BoosterType);
			else
				PlayerProfile.Instance.SetSelectedBooster(SlotOf(BoosterType.NONE), data.BoosterType);
			BoostersManager.Instance.OnBoosterChanged();
			((TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment).Refresh();
			Refresh();
		}

		private static int SlotOf(BoosterType boosterType)
		{
			for (int slot = 1; slot <= 3; slot++)
			{
				if (PlayerProfile.Instance.GetSelectedBooster(slot) == boosterType)
					return slot;
			}
			return 0;
		}
	}
}
