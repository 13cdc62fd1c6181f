/*
 * Fills one shop card from a purchase model. buildCard hides the acquired marker, stores the
 * model, and copies its price, title and image into the card. It shows the price reduction label
 * only when the offer grants both soft and hard currency. selected and unselected toggle the
 * highlight image, and setAquired shows the marker again after buildCard has cleared it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TdF.Shop;
using TdF.Store;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using TdF.Resources;
using TdF.Player;
using TdF.Tutorials;
using UniRx;
using Selrolor.TdF;
using GameAnalyticsSDK.Net;
using TdF.Notifications;
using TdF.Resources.Star;
using TdF.RequestData;
using Str = Strings;
using TdF.Localization;
using TMPro;

public class FeaturedCardView : MonoBehaviour
{
    public Button contentButton;

    public CanvasGroup canvasGroup;

    public Text labelPrice;

    public TextMeshProUGUI labelDescription;

    public TextMeshProUGUI labelPriceReduction;
    
    public PurchaseCardModel purchaseModel;

    public Image SelectedImage;
    
    public Image IAPImage;
    
    public GameObject AquiredButton;

    public void selected()
    {
        SelectedImage.gameObject.SetActive(true);
    }

    public void unselected()
    {
        SelectedImage.gameObject.SetActive(false);
    }
    
    public void setAquired()
    {
        AquiredButton.SetActive(true);
    }

    internal void buildCard(PurchaseCardModel _purchaseModel)
    {
        // The marker is cleared first so that a card rebuilt for another model does not keep the
        // acquired state of the previous one.
        AquiredButton.SetActive(false);
        purchaseModel = _purchaseModel;
        labelPrice.text = purchaseModel.price;
        
        labelDescription.text = purchaseModel.title;
        SpriteLoader.LoadSprite(IAPImage, purchaseModel.bundle, purchaseModel.image); 

        int softCurrencyValue = purchaseModel.GetSoftCurrencyValue();
        int hardCurrencyValue = purchaseModel.GetHardCurrencyValue();
        
        if (softCurrencyValue > 0 && hardCurrencyValue > 0)
        {
            labelPriceReduction.gameObject.SetActive(true);
            // The localized pattern is always formatted with the fixed value 100, not with
            // anything computed from the model.
            labelPriceReduction.text = string.Format(LocalizationManager.Instance.GetLocalizedString("ID_PRICE_REDUCTION"), 100);
        }
        else
        {
            labelPriceReduction.gameObject.SetActive(false);
        }
    }
}
