using System;
using System.Collections.Generic;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.FenvaLin;
using TdF.ResourcesManagement;
using TdF.Shop;
using TMPro;
using TdF.Localization;
using UnityEngine;
using UnityEngine.Purchasing;


public class FeaturedController : MonoBehaviour {

	public InfinityScroller featuredScroller;
	List<FeaturedContentView> featuredContents;
	private bool firstEntry;
	public List<FeaturedCardView> featuredCards;
    public List<PurchaseCardModel> purchaseModelList;

	public ShopScreen shopScreen;

    public GameObject ShopNotInitializedCorrectlyInfoParent;
    public TextMeshProUGUI ShopNotInitializedLabel;

    // Use this for initialization
    void Start () {
        bool hasProducts = false;
        string label = "ID_SHOP_NOT_INITIALIZED_LOGIN_ITUNES";

        #if UNITY_ANDROID
        label = "ID_SHOP_NOT_INITIALIZED_LOGIN_GOOGLE_PLAY";
        #endif

        ShopNotInitializedLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString(label);

        firstEntry = true;

        PurchaseCardModel pcm;
        var featureIAPList = new List<IAPPackage>();
        var softIAPList = Singleton<ItemDatabase>.Instance.GetIAPShopList(IAPShopViewEnum.SoftCurrency);
        var hardIAPList = Singleton<ItemDatabase>.Instance.GetIAPShopList(IAPShopViewEnum.HardCurrency);
        var packsIAPList = Singleton<ItemDatabase>.Instance.GetIAPShopList(IAPShopViewEnum.Packs);
        featureIAPList = Singleton<ItemDatabase>.Instance.GetIAPShopList(IAPShopViewEnum.Feature);

        if(softIAPList.Count >= 2)
            featureIAPList.Add(softIAPList[softIAPList.Count - 2]);
        if(hardIAPList.Count >= 2)
            featureIAPList.Add(hardIAPList[hardIAPList.Count - 2]);
        if (packsIAPList.Count > 0 )
            featureIAPList.Add(packsIAPList[0]);


        purchaseModelList = new List<PurchaseCardModel>();
        for (int i = 0; i < featureIAPList.Count; i++)
        {
            var storeProduct = Singleton<IAPManager>.Instance.GetStoreProduct(featureIAPList[i].Content.StoreId);
            if (storeProduct != null)
            {
                string root = featureIAPList[i].Properties["Image"].ToString();
                string[] IAPSplitted = root.Split(':');
                string bundle = IAPSplitted[0];
                string url = IAPSplitted[1];
                
                pcm = new PurchaseCardModel();
                pcm.price = storeProduct.metadata.localizedPriceString;
                pcm.description = storeProduct.metadata.localizedDescription;
                pcm.title = storeProduct.metadata.localizedTitle;
                pcm.image = url;
                pcm.bundle = bundle;
                pcm.isNonConsumable = storeProduct.definition.type == ProductType.NonConsumable;
                pcm.storeId = featureIAPList[i].Content.StoreId;
                pcm.IAP = featureIAPList[i];
                purchaseModelList.Add(pcm);

                hasProducts = true;
            }
        }

        ShopNotInitializedCorrectlyInfoParent.SetActive(!hasProducts);
    }

    public void goTo(int i)
    {
        if (featuredScroller.page == i || featuredScroller.snapping)
        {
            return;
        }
        else
        {
            bool left = featuredScroller.page > i;
            if ( Mathf.Abs(featuredScroller.page) + Mathf.Abs(i) == 2)
            {
                left = !left;
            }
            featuredScroller.snapPage(left);
        }
        updatePage();
    }

    void updatePage()
    {
        for (int i = 0; i < featuredCards.Count; i++)
        {
            featuredCards[i].unselected();
            if (i < purchaseModelList.Count)
            {
                featuredCards[i].buildCard(purchaseModelList[i]);
            }
            if (i < purchaseModelList.Count && purchaseModelList[i].isNonConsumable && Singleton<ShopManager>.Instance.IsIAPProductOwned(purchaseModelList[i].IAP.Label))
            {
                featuredContents[i].setAquired();
                featuredCards[i].setAquired();
            }
        }
        if (featuredScroller.page >= 0 && featuredScroller.page < featuredCards.Count)
        {
            featuredCards[featuredScroller.page].selected();
        }
    }

    // Update is called once per frame
    void Update () {
			if(firstEntry && featuredScroller.cardPrefabList.Count > 0)
			{
				configFirstStepEntry();
			}
	}

    void configFirstStepEntry()
    {
        firstEntry = false;
        featuredContents = new List<FeaturedContentView>();
        for (int i = 0; i < (featuredScroller.lanes[0].Count) && i < purchaseModelList.Count; i++)
        {
            FeaturedContentView fCV = featuredScroller.lanes[0][i].GetComponent<FeaturedContentView>();
            featuredContents.Add(fCV);
            fCV.buildCard(purchaseModelList[i]);
            var capture = fCV.purchaseModel;
            fCV.confirmCallback = () => {
                openModal(capture);
            };
        }
        featuredScroller.changePageCallback = updatePage;
        updatePage();
    }

    void openModal(PurchaseCardModel purchaseModel)
    {
        shopScreen.SetLoading(true);

        Singleton<ShopManager>.Instance.BuyIAPPackage(
                    purchaseModel.IAP,
                    () =>
                    {
                        Singleton<SoundManager>.Instance.PlaySound("BUY", false);
                        shopScreen.RefreshShop();
                    },
                    (ex) =>
                    {
                        shopScreen.SetLoading(false);
                    }
                );
    }
}
