/*
 * ShopPackReward holds the contents of a shop pack and turns them into an ItemsCollection of item
 * labels and counts. ShopScreen is the in-game store screen. Entering it picks the starting tab,
 * logs analytics and marks a profile step. Restore and RefreshShop reload purchases and the
 * inventory while a loading screen is shown. GetPositionOfTab finds where a tab button is on
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using TdF.Resources;
using TdF.ResourcesManagement;
using TdF.ResourcesManagement.Loading;
using TdF.Player;
using TdF.Shop;
using Selrolor.TdF;
using Selrolor.Belvinia.Entities;
using GameAnalyticsSDK;
using System;

public class ShopPackReward
{
    public ShopPackReward(CyclistStaticData _cyclist, List<BikePartItemReward> _bikeParts, uint _softCurrency, uint _softCurrencyMultiplier)
    {
        cyclistData = _cyclist;
        bikeParts = _bikeParts;
        softCurrency = _softCurrency;
        softCurrencyMultiplier = _softCurrencyMultiplier;
    }

    
    public CyclistStaticData cyclistData { get; private set; }
    public List<BikePartItemReward> bikeParts { get; private set; }
    public uint softCurrency { get; private set; }
    public uint softCurrencyMultiplier { get; private set; }

    /// <summary>
    /// A pack with a cyclist adds that cyclist once, unless the database has no matching item, and
    /// then ignores the multiplier. A pack without a cyclist scales the soft currency instead. Bike
    /// parts with the same label are summed, so entries of 3 and 2 give 5. Null entries, entries
    /// without an item and entries with a quantity of zero or less are skipped.
    /// </summary>
    public ItemsCollection GenerateItemCollection()
    {
        ItemsCollection list = new ItemsCollection();
        uint softCurrencyValue = softCurrency;
        if (cyclistData != null)
        {
            TdF.ResourcesManagement.CyclistItem item = ItemDatabase.Instance.GetCyclistItemByID(cyclistData.CyclistId);
            if (item != null)
            {
                list.Add(item.label, 1);
            }
        }
        else
        {
            // With 100 soft currency and a multiplier of 2 this gives 100 + 200 = 300, and a
            // multiplier of 0 keeps the base amount.
            softCurrencyValue = softCurrency + (softCurrency * softCurrencyMultiplier);
        }

        if (bikeParts != null)
        {
            for (int i = 0; i < bikeParts.Count; i++)
            {
                if (bikeParts[i] != null && bikeParts[i].Quantity > 0 && bikeParts[i].Item != null)
                {
                    if (list.ContainsKey(bikeParts[i].Item.label))
                    {
                        list[bikeParts[i].Item.label] = list[bikeParts[i].Item.label] + (uint)bikeParts[i].Quantity;
                    }
                    else
                    {
                        list.Add(bikeParts[i].Item.label, (uint)bikeParts[i].Quantity);
                    }
                }
            }
        }

        // Soft currency is added under "C_SOFT" even when its value is 0.
        list.Add("C_SOFT", softCurrencyValue);

        return list;
    }
}

public class ShopScreen : FadeScreen
{
	private System.Action endLoadCallback;
	
	private NotEnoughCashModalController _NotEnoughCashModal;
	/// <summary>
	/// The modal is looked up lazily and cached once found. While the modal manager does not exist,
	/// this returns null and tries again on the next access.
	/// </summary>
	private NotEnoughCashModalController NotEnoughCashModal
	{
		get
		{
			if (_NotEnoughCashModal == null &&
				ModalManager.Instance != null)
			{
				_NotEnoughCashModal =
					ModalManager.Instance.GetModal<NotEnoughCashModalController>("NotEnoughCashModal");
			}
			return _NotEnoughCashModal;
		}
	}

	private CyclistData cyclistToChange = null;

	public bool directEnter = true;
	public PageView pageView; 
	public PacksController packsController; 
	/// <summary>
	/// The starting tab for the next TransitionIn. It is cleared two seconds after entry, so it
	/// applies to that entry only.
	/// </summary>
	public int OverrideStarterContentId = 0;

	[SerializeField]
	private MoraleItemsShop specialTab;
	

	public override void Start ()
	{	
		NotEnoughCashModal.confirmCallback = confirmNoMoney;
	}
	
	private void OnEnable()
	{	
		specialTab.ShopRefreshed();
	}
	
	/// <summary>
	/// The override is copied before the page view is reset, and it is cleared later by a
	/// name-based Invoke, so renaming ResetStarterContents would silently stop the clearing.
	/// </summary>
	public override void TransitionIn()
	{
		base.TransitionIn ();
		pageView.startedContentID = OverrideStarterContentId;
		
		Invoke("ResetStarterContents", 2.0f);
		
		// reset pageview
		pageView.Reset(false);
		
		PlayerProfile.Instance.SetStepDone( "StoreEnter" );

        GameAnalytics.NewDesignEvent("IngameStoreEntry");
        FacebookManager.Instance.LogFacebookEvent ("IngameStoreEntry");
	}

	public override void TransitionOut (UIManager.IInteractiveElement _nextScreen = null, List<Action> callbacks = null)
	{
		base.TransitionOut (_nextScreen, callbacks);
		
		PlayerProfile.Instance.SetStepDone( "StoreExit" );
	}

	private void ResetStarterContents()
	{
		OverrideStarterContentId = 0;
	}
	
	public void openBuyCashModal()
	{
	}
	
	public void confirmNoMoney()
	{
	}
	
	public void confirmBuyCash()
	{

	}

    /// <summary>
    /// The loading screen stays up until RefreshShop finishes, because RefreshShop runs as the
    /// restore callback.
    /// </summary>
    public void Restore()
    {
        SetLoading(true);
        IAPManager.Instance.RestorePurchases(RefreshShop);
    }

    public void SetLoading(bool loading)
    {
        screenManager.LoadingScreen.SetActive(loading);
    }

    /// <summary>
    /// Packs refresh at once, and the purchase pages refresh only after the inventory has loaded.
    /// That success path also returns to the first tab. Both success and failure hide the loading
    /// screen.
    /// </summary>
    public void RefreshShop()
    {
        packsController.Refresh();
        PlayerInventory.Instance.LoadPlayerInventory(() =>
        {
            foreach (var purchasePageController in pageView.GetComponentsInChildren<PurchasePageController>())
            {
                purchasePageController.Refresh();
            }
            
            pageView.startedContentID = 0; // When closing/reopening shop we start in the first tab again.
            pageView.Reset(false); //since it is not destroyed anymore it was not reseating the tabs in case of a restore
            SetLoading(false);
        }, (ex) =>
        {
            SetLoading(false);
        });
    }

	/// <summary>
	/// Waits one second and then calls the callback stored by startLoad, so startLoad must run
	/// first or the stored callback is null.
	/// </summary>
	private System.Collections.IEnumerator CallEndLoadCallbackAfterDelay()
	{
		yield return new WaitForSeconds(1.0f);
		
		endLoadCallback();
	}

	/// <summary>
	/// Activates the screen and stores the callback without calling it.
	/// </summary>
	public override void startLoad(System.Action callback)
	{
		gameObject.SetActive(true);
		
		endLoadCallback = callback;
	}
	
	/// <summary>
	/// Returns the button position of the first tab whose label matches, and passes back its width.
	/// When no tab matches, it returns Vector3.zero with a width of 0.
	/// </summary>
	public Vector3 GetPositionOfTab(string tabLabel,out float widthOfRectangle)
	{
		widthOfRectangle = 0;
		for (int i = 0; i < pageView.contentList.Count; i++)
		{
			if (pageView.contentList[i].label.Equals(tabLabel))
			{
				return pageView.contentList[i].twoStatesButton.GetButtonPosition(out widthOfRectangle);
			}
		}
		return Vector3.zero;
	}

}
