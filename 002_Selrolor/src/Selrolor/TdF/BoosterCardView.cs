/*
 * Shows one booster type as a card. BuildCard reads how many of that booster the player owns and
 * whether it fills one of the three selected slots, then sets the icon, name, quantity and lock
 * visuals and registers the card with BoostersManager. Booster changes reach the card through
 * OnBoosterChange, which rebuilds it from the stored Data, and OnDestroy unregisters it. Both the
 * buy tap and the select tap open the buy popup, and only for an active booster.
 */
using TdF.ResourcesManagement;
using TdF.Player;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
    public class BoosterCardView : MonoBehaviour, BoosterListener
    {
        [SerializeField]
        private Image mainBackground;
        [SerializeField]
        private Color disabledColor;
        [SerializeField]
        private Color selectedColor;
        [SerializeField]
        private Color possibleToSelectColor;
        [SerializeField]
        private Color notSelectableColor;

        [SerializeField]
        private Image buttonBackground;
        [SerializeField]
        private Color disabledColorButton;
        [SerializeField]
        private Color selectedColorButton;
        [SerializeField]
        private Color possibleToSelectColorButton;
        [SerializeField]
        private Color notSelectableColorButton;

        [SerializeField]
        private Image icon;
        [SerializeField]
        private Image iconBackground; //background for icon in select panel
        [SerializeField]
        private Color defaultColorIcon;
        [SerializeField]
        private Color lockedColorIcon;
        
        [SerializeField]
        private TextMeshProUGUI nameLabel;
        [SerializeField]
        private TextMeshProUGUI quantityLabel;
        [SerializeField]
        private TextMeshProUGUI quantityLabelShadow;

        [SerializeField]
        private Image selectedIndicator;
        [SerializeField]
        private TextMeshProUGUI buttonLabel;
        [SerializeField]
        private GameObject lockIcon;

        /// <summary>
        /// Kept so Refresh and OnBoosterChange can rebuild the card without being passed the data
        /// again.
        /// </summary>
        public BoosterStaticData Data;
        private int quantity;

        public Image Icon
        {
            get
            {
                return icon;
            }
        }

        public void BuildCard(BoosterStaticData data)
        {
            Data = data;

            BoosterItem ownedBooster = PlayerInventory.Instance.OwnedBoosters.Find(b => b.BoosterType == data.BoosterType);
            // A booster type with no matching owned item counts as zero, which triggers the locked
            // icon styling below.
            quantity = (ownedBooster != null) ? PlayerInventory.Instance.GetAmountOfItemsPlayerHas(ownedBooster.Item) : 0;
            // True when any of the three selection slots, numbered 1 to 3, holds this booster
            // type.
            bool isSelected = (PlayerProfile.Instance.GetSelectedBooster(1) == data.BoosterType || PlayerProfile.Instance.GetSelectedBooster(2) == data.BoosterType || PlayerProfile.Instance.GetSelectedBooster(3) == data.BoosterType);
            bool canBeSelected = (PlayerProfile.Instance.GetSelectedBooster(1) == BoosterType.NONE || PlayerProfile.Instance.GetSelectedBooster(2) == BoosterType.NONE || PlayerProfile.Instance.GetSelectedBooster(3) == BoosterType.NONE);

            BoosterStaticData.LoadCorrectIcon(icon, data.BoosterType);
			nameLabel.text = LocalizationManager.Instance.GetLocalizedString(data.TitleId);
			
            quantityLabelShadow.text = quantityLabel.text = "x" + quantity.ToString();

            buttonLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_BUY");

            // The selected marker also needs stock, so a selected booster with quantity 0 shows no
            // marker.
            selectedIndicator.gameObject.SetActive(isSelected && quantity > 0);

            buttonBackground.color = disabledColorButton;
            // Inactive boosters show the lock icon, and BuyTapped ignores them.
            lockIcon.SetActive(!data.Active);

            if (quantity <= 0) {
                iconBackground.color = icon.color = lockedColorIcon;
                // With raycastTarget off, the icon stops receiving UI raycasts, so it does not
                // react to taps while the player owns none.
                icon.raycastTarget = false;
            }
            else {
                iconBackground.color = icon.color = defaultColorIcon;
                icon.raycastTarget = true;
            }

            // Called on every build, so Refresh registers the card again; OnDestroy removes it as
            // a listener.
            BoostersManager.Instance.AddListener(this);
        }

        #region Unity Callbacks
        void OnDestroy()
        {
            // The manager is checked first so teardown does not call into it once its instance is
            // gone.
            if (BoostersManager.Instance != null) {
                BoostersManager.Instance.RemoveListener(this);
            }
        }
        #endregion

        #region public methods
        public void Refresh()
        {
            BuildCard(Data);
        }

        public void BuyTapped()
        {
            if (Data != null && Data.Active) {
                ScreenManager.Instance.BuyBoosterPopup.Setup(Data);
            }
        }
        #endregion

        public void SelectTapped()
        {
            // Selecting goes to the same buy popup as the buy button.
            BuyTapped();
        }

        public void OnBoosterChange()
        {
            Refresh();
        }
    }
}
