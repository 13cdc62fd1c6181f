/*
 * Drives the confirmation modal for buying a shop pack. setData fills it from a ShopPackItem: it
 * shows the rider rarity and speciality badges whose probabilities are nonzero, the soft-currency
 * reward range and the bike part count, and it sets up a buy button with either an in-game price
 * or a store-localized IAP price. setDataForBikePartsPack fills the same view for a bike parts
 * event pack, using fixed currency amounts and part counts per level. onConfirm locks the buttons,
 * shows the loader and calls confirmCallback, and Open puts the buttons back. setData writes isIAP
 * and iapPackage before RefreshAdsModifier reads them at its end.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using TdF.ResourcesManagement;
using TdF.Player;
using TdF.Shop;
using InGameTutorial;
using Selrolor.TdF;
using TdF.Localization;
using Selrolor.Belvinia.Entities;

public class BuyShopPackModalController : AbstractModalController {

    public GameObject loader;
    bool thinking = false;

    [SerializeField] TextMeshProUGUI titleLabel;
    [SerializeField] GameObject descriptionContainer;
    [SerializeField] GameObject contentContainer;
    [SerializeField] GameObject buttonContainer;

    //Rider Parts
    [Header("RiderPart")]
    public GameObject RiderParent;
    public GameObject BronzeRarity;
    public GameObject SilverRarity;
    public GameObject GoldRarity;
    public GameObject SprintSpeciality;
    public GameObject ClimberSpeciality;
    public GameObject RoulerSpeciality;
    public GameObject BaroudeurSpeciality;

    //Soft Currency
    [Header("SoftCurrencyReward")]
    public GameObject SoftCurrencyReward;
    public TextMeshProUGUI MinCoinsReward;
    public TextMeshProUGUI MaxCoinsReward;

    //Hard Currency
    [Header("HardCurrencyReward")]
    public GameObject HardCurrencyReward;
    public TextMeshProUGUI MinCashReward;
    public TextMeshProUGUI MaxCashReward;

    //Bike Parts
    [Header("BikePartsReward")]
    public GameObject BikePartsParent;
    public TextMeshProUGUI NumberOfBikeParts;
    public Image BikeImage;

    //SpecificLevelOfBikeParts
    [Header("SpecificLevelOfBikePartsReward")]
    public List<TextMeshProUGUI> SpecificLevelOfBikePartsAmountLabels;

    //Buttom
    [Header("ConfirmButton")]
    public TextMeshProUGUI CurrencyAmount;
    public TextMeshProUGUI CurrencyAmountShadow;
    public GameObject HardCurrencyImage;
    public GameObject SoftCurrencyImage;
    public Text IAPPrice;
    public GameObject buyLabel;
    public GameObject buyLabelShadow;
    public GameObject tutorialGlow;

    //Ads modifier
    [Header("Ads Modifier")]
    public GameObject AdsModifierBackground;

    /// <summary>
    /// True when the pack's IAP label is a real label. It decides whether the button shows a store
    /// price or an in-game currency price.
    /// </summary>
    bool isIAP;
    /// <summary>
    /// Only assigned on the IAP path of setData, and null if the label is not in the Packs list.
    /// RefreshAdsModifier reads it only while isIAP is true.
    /// </summary>
    IAPPackage iapPackage;

	public override void Open(Object param = null)
	{
		// Once the base modal is open, the close button is hidden during a mandatory tutorial so
		// the player cannot dismiss the offer.
		base.Open(param);
        (buttonClose).gameObject.SetActive(!TutorialController.IsMandatoryTutorialInProgress());
        (confirmButton).gameObject.SetActive(true);
        // onConfirm turns on the loader, so reopening hides it again.
        loader.SetActive(false);
    }

    /// <summary>
    /// Hides both buttons before confirmCallback runs, so the player cannot confirm twice or close
    /// while the purchase is handled. Only Open shows them again.
    /// </summary>
    public override void onConfirm()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        thinking = true;
        buttonClose.gameObject.SetActive(false);
        confirmButton.gameObject.SetActive(false);
        loader.SetActive(true);
        confirmCallback();
    }

    internal void setData(ShopPackItem shopPackItem, bool justPreview = false)
    {
        // A preview uses the content title and hides the description and the button row, so only
        // the pack contents are shown.
        titleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString(justPreview ? "ID_BUY_SHOP_CONTENT_TITLE" : "ID_BUY_SHOPPACK");
        descriptionContainer.SetActive(!justPreview);
        contentContainer.SetActive(true);
        buttonContainer.SetActive(!justPreview);

        // The result of this check chooses the button layout further down.
        isIAP = PackHasIAPLabel(shopPackItem.IAPLabel);

        //riders active
        BronzeRarity.SetActive(shopPackItem.BronzeCardProbability != 0);
        SilverRarity.SetActive(shopPackItem.SilverCardProbability != 0);
        GoldRarity.SetActive(shopPackItem.GoldCardProbability != 0);
        // The rider block is visible only if at least one rarity is possible. The speciality
        // badges below are toggled on their own, whatever this block's state.
        RiderParent.SetActive(BronzeRarity.activeSelf || SilverRarity.activeSelf || GoldRarity.activeSelf);

        //specialities active
        SprintSpeciality.SetActive(shopPackItem.SprinterCardProbability != 0);
        ClimberSpeciality.SetActive(shopPackItem.ClimberCardProbability != 0);
        RoulerSpeciality.SetActive(shopPackItem.RoulerCardProbability != 0);
        BaroudeurSpeciality.SetActive(shopPackItem.BarouderCardProbability != 0);

        //softCurrency
        if (shopPackItem.SoftCurrencyRewards.Count > 0)
        {
            // Each reward's x value is rounded before comparing. For example, rewards with x 99.6
            // and 250.2 display as 100 to 250.
            var maxSoft = shopPackItem.SoftCurrencyRewards.Max(r => Mathf.RoundToInt(r.x));
            var minSoft = shopPackItem.SoftCurrencyRewards.Min(r => Mathf.RoundToInt(r.x));

            // A nonempty list whose best reward is 0 or less still hides the section, although the
            // labels are written.
            SoftCurrencyReward.SetActive(maxSoft > 0);
            MinCoinsReward.text = minSoft.ToString();
            MaxCoinsReward.text = maxSoft.ToString();
        }
        else
        {
            SoftCurrencyReward.SetActive(false);
        }

        //hardCurrency
        HardCurrencyReward.SetActive(false);

        //SprecificBikePartsLvl
        for (int i = 0; i < SpecificLevelOfBikePartsAmountLabels.Count; i++)
        {
            // The visible row for each level-specific label sits three levels up its hierarchy.
            // Shop packs hide every one of these rows.
            SpecificLevelOfBikePartsAmountLabels[i].transform.parent.parent.parent.gameObject.SetActive(false);
        }

        //bikeParts
        if (shopPackItem.MaxNumberOfBikeParts > 0)
        {
            BikePartsParent.SetActive(true);
            // Shows the maximum count with a suffix, for example 3 parts gives "3 x".
            NumberOfBikeParts.text = shopPackItem.MaxNumberOfBikeParts + " x";
        }
        else
        {
            BikePartsParent.SetActive(false);
        }

        //Buttom Setup
        if (!isIAP)
        {
            SetupButton_NotIAP();

            // The button shows the larger of the two prices and the icon of whichever is larger.
            // Soft 0 and hard 50 show "50" with the hard-currency icon. Equal prices show no icon.
            int softPrice = shopPackItem.GetSoftCurrencyPrice();
            int hardPrice = shopPackItem.GetHardCurrencyPrice();

            CurrencyAmount.text = CurrencyAmountShadow.text = Mathf.Max(softPrice, hardPrice).ToString();
            HardCurrencyImage.SetActive(hardPrice > softPrice);
            SoftCurrencyImage.SetActive(hardPrice < softPrice);

            // During this tutorial step the price is replaced by an upper-case "free" text. It is
            // enlarged and stretched across 10–90% of the width and 20–80% of the height, and the
            // icons, shadow and buy labels are hidden.
            if (TutorialController.OUTGAME_TUTORIAL_II)
            {
                CurrencyAmount.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_FREE").ToUpper();
                CurrencyAmountShadow.gameObject.SetActive(false);
                CurrencyAmount.alignment = TextAlignmentOptions.Midline;
                CurrencyAmount.fontSizeMax = 200;
                CurrencyAmount.fontSize = 200;
                CurrencyAmount.rectTransform.anchorMin = new Vector2(0.1f, 0.2f);
                CurrencyAmount.rectTransform.anchorMax = new Vector2(0.9f, 0.8f);
                CurrencyAmount.rectTransform.anchoredPosition = Vector2.zero;
                HardCurrencyImage.SetActive(false);
                SoftCurrencyImage.SetActive(false);
                buyLabel.SetActive(false);
                buyLabelShadow.SetActive(false);
            }
        }
        else
        {
            SetupButton_IAP();

            // When the label matches no package, the price text is hidden rather than filled.
            iapPackage = GetIAPPackege(shopPackItem.IAPLabel);
            if (iapPackage != null)
            {
                var storeProduct = Singleton<IAPManager>.Instance.GetStoreProduct(iapPackage.Content.StoreId);
                // The price string comes from the store product's localized metadata, so it is in
                // the player's store currency.
                IAPPrice.text = storeProduct.metadata.localizedPriceString;
            }
            else
                IAPPrice.gameObject.SetActive(false);

        }

        // Must run after iapPackage has been resolved above.
        RefreshAdsModifier();

        // The glow is optional and only lit during a mandatory tutorial.
        if (tutorialGlow != null)
            tutorialGlow.SetActive(TutorialController.IsMandatoryTutorialInProgress());
    }

    /// <summary>
    /// Always a non-IAP, currency-priced pack with no riders. Min and max are the same value, so
    /// 500 soft currency shows "500" in both labels.
    /// </summary>
    internal void setDataForBikePartsPack(BikePartsEventPackStaticData partsPack, int softCurrency, int hardCurrency, bool justPreview = false)
    {
        titleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_BUY_SHOP_CONTENT_TITLE");
        descriptionContainer.SetActive(!justPreview);
        contentContainer.SetActive(true);
        buttonContainer.SetActive(!justPreview);

        isIAP = false;

        //riders active
        RiderParent.gameObject.SetActive(false);

        //softCurrency
        if (softCurrency > 0)
        {
            var minSoft = softCurrency;
            var maxSoft = softCurrency;

            SoftCurrencyReward.SetActive(maxSoft > 0);
            MinCoinsReward.text = minSoft.ToString();
            MaxCoinsReward.text = maxSoft.ToString();
        }
        else
        {
            SoftCurrencyReward.SetActive(false);
        }

        //hardCurrency
        if (hardCurrency > 0)
        {
            var maxHard = hardCurrency;
            var minHard = hardCurrency;

            HardCurrencyReward.SetActive(maxHard > 0);
            MinCashReward.text = minHard.ToString();
            MaxCashReward.text = maxHard.ToString();
        }
        else
        {
            HardCurrencyReward.SetActive(false);
        }

        //bikeParts
        BikePartsParent.SetActive(false);

        //SprecificBikePartsLvl
        if (SpecificLevelOfBikePartsAmountLabels != null && SpecificLevelOfBikePartsAmountLabels.Count >= 9)
        {
            // Labels 0 to 8 map to part levels 2 to 10. If fewer than 9 labels are assigned, the
            // rows are left as they were. A level with 0 parts hides its row but still gets "0 x"
            // as text.
            SpecificLevelOfBikePartsAmountLabels[0].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl2 > 0);
            SpecificLevelOfBikePartsAmountLabels[0].text = partsPack.BikePartsLvl2 + " x";
            SpecificLevelOfBikePartsAmountLabels[1].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl3 > 0);
            SpecificLevelOfBikePartsAmountLabels[1].text = partsPack.BikePartsLvl3 + " x";
            SpecificLevelOfBikePartsAmountLabels[2].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl4 > 0);
            SpecificLevelOfBikePartsAmountLabels[2].text = partsPack.BikePartsLvl4 + " x";
            SpecificLevelOfBikePartsAmountLabels[3].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl5 > 0);
            SpecificLevelOfBikePartsAmountLabels[3].text = partsPack.BikePartsLvl5 + " x";
            SpecificLevelOfBikePartsAmountLabels[4].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl6 > 0);
            SpecificLevelOfBikePartsAmountLabels[4].text = partsPack.BikePartsLvl6 + " x";
            SpecificLevelOfBikePartsAmountLabels[5].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl7 > 0);
            SpecificLevelOfBikePartsAmountLabels[5].text = partsPack.BikePartsLvl7 + " x";
            SpecificLevelOfBikePartsAmountLabels[6].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl8 > 0);
            SpecificLevelOfBikePartsAmountLabels[6].text = partsPack.BikePartsLvl8 + " x";
            SpecificLevelOfBikePartsAmountLabels[7].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl9 > 0);
            SpecificLevelOfBikePartsAmountLabels[7].text = partsPack.BikePartsLvl9 + " x";
            SpecificLevelOfBikePartsAmountLabels[8].transform.parent.parent.parent.gameObject.SetActive(partsPack.BikePartsLvl10 > 0);
            SpecificLevelOfBikePartsAmountLabels[8].text = partsPack.BikePartsLvl10 + " x";
        }


        //Buttom Setup
        SetupButton_NotIAP();

        // These packs never show the ads modifier.
        AdsModifierBackground.SetActive(false);
    }

    /// <summary>
    /// Shows only the store price and hides every in-game currency element.
    /// </summary>
    void SetupButton_IAP()
    {
        IAPPrice.gameObject.SetActive(true);
        CurrencyAmount.gameObject.SetActive(false);
        CurrencyAmountShadow.gameObject.SetActive(false);
        HardCurrencyImage.SetActive(false);
        SoftCurrencyImage.SetActive(false);
        buyLabel.SetActive(false);
        buyLabelShadow.SetActive(false);
    }

    /// <summary>
    /// Leaves the currency icons alone, because the caller decides which one to show.
    /// </summary>
    void SetupButton_NotIAP()
    {
        IAPPrice.gameObject.SetActive(false);
        CurrencyAmount.gameObject.SetActive(true);
        CurrencyAmountShadow.gameObject.SetActive(true);
        buyLabel.SetActive(true);
        buyLabelShadow.SetActive(true);
    }

    /// <summary>
    /// Looks for the exact label in the Packs IAP list. If nothing matches, it logs an error and
    /// returns null.
    /// </summary>
    IAPPackage GetIAPPackege(string iAPLabel)
    {
        var iapPackList = Singleton<ItemDatabase>.Instance.GetIAPShopList(IAPShopViewEnum.Packs);
        for (int i = 0; i < iapPackList.Count; i++)
        {
            var iapPack = iapPackList[i];
            if (iAPLabel.Equals(iapPack.Label))
            {
                return iapPack;
            }
        }

        Debug.LogError("ShopPackCardView::GetIAPPackage: pack that you are looking for is not in list of pack!");
        return null;
    }

    /// <summary>
    /// The ads-modifier background is shown only for an IAP whose package AdsManager reports as
    /// removing ads. If the background is not assigned, nothing happens.
    /// </summary>
    void RefreshAdsModifier()
    {
        if (AdsModifierBackground != null)
        {
            if (isIAP && Singleton<AdsManager>.Instance.NoAdsAfterIAP(iapPackage))
                AdsModifierBackground.SetActive(true);
            else
                AdsModifierBackground.SetActive(false);
        }
    }

    /// <summary>
    /// Null, "" and "-" all mean the pack has no IAP. Any other text counts as an IAP label.
    /// </summary>
    bool PackHasIAPLabel(string iAPLabel)
    {
        return !string.IsNullOrEmpty(iAPLabel) && !iAPLabel.Equals("-");
    }
}
