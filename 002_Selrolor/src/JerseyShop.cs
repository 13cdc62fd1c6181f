/*
 * Shows the jersey catalogue, sorted by league then cost, on cards borrowed from a CardsScroller,
 * and handles equipping and buying. Setup is deferred to the first Update, which hooks
 * updateCardPage as the scroller's page callback and maps the scroller's card objects into
 * cardList. Each page change then refills the cards from currentPage. Selecting an owned jersey
 * equips and saves it, while selecting another opens the buy modal. Its confirm spends hard
 * currency and, through BuyFinished, records the purchase, refreshes the UI and logs analytics,
 * with jerseyBeingBought carrying the choice across these callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TdF.Player;
using TdF.Shop;

public class JerseyShop : MonoBehaviour
{
    public CardsScroller scroller;
    List<JerseyStaticData> jerseyData;
    List<JerseyCardView> cardList;
    int currentPage;
    int lastSideScroller;
    int totalPages;
    /// <summary>
    /// Until the first Update runs, cardList is null and updateCardPage and updateCards do nothing.
    /// </summary>
    bool firstEntry = true;
    JerseyStaticData jerseyBeingBought;

    public TeamManagmentScreen teamManagementScreen;
    public TeamController teamController;
    void Awake()
    {
        firstEntry = true;
        jerseyData = GameDataManager.Instance.JerseysStaticDataList.OrderBy(c =>
        {
            // The key puts league ahead of cost while costs stay under 100000: league 0 at 2000
            // sorts before league 1 at 500 (key 100500).
            return c.Cost + ((int)c.League * 100000);
        }).ToList();
    }

    void Update()
    {
        if (firstEntry)
        {
            firstEntry = false;
            Build();
            cardList = new List<JerseyCardView>();
            // cardList interleaves the two halves of cardPrefabList: with 8 objects numMod is 4
            // and the order is 0, 4, 1, 5, 2, 6, 3, 7. With an odd count the last object is left
            // out.
            int numMod = scroller.cardPrefabList.Count / 2;
            int j = 0;
            for (int i = 0; i < numMod; i++)
            {
                for (int k = 0; k < 2; k++)
                {
                    int idJersey = j + numMod * k;
                    JerseyCardView _jerseyCardView = scroller.cardPrefabList[idJersey].GetComponent<JerseyCardView>();
                    cardList.Add(_jerseyCardView);
                }
                j++;
            }
            currentPage = 0;
            updateCardPage();
        }
    }

    void OnEnable()
    {
        // Awake runs before this and Update after, so on the first enable cardList is still null
        // and this returns at once.
        updateCards();
    }

    public void ResetCyclistData()
    {
    }

    private void Build()
    {
        scroller.changePageCallback = updateCardPage;
    }

    public void updateCardPage()
    {
        // Page changes raised before setup finishes are ignored.
        if (firstEntry) return;
        // Each page holds cardsOnScreenHorizontal * 2 jerseys: 19 jerseys with 4 per screen give
        // ceil(19 / 8) = 3 pages.
        totalPages = (int)Mathf.Ceil((float)jerseyData.Count / ((float)scroller.cardsOnScreenHorizontal * 2));
        foreach (JerseyCardView jc in cardList)
        {
            jc.forceHide();
        }
        if (totalPages <= 1)
        {
            scroller.DisableControllers();
        }
        else
            scroller.EnableControllers();
        int modMin = scroller.cardsOnScreenHorizontal * 2;
        var playerProfile = Singleton<PlayerProfile>.Instance;
        List<int> boughtJerseysIds = playerProfile.GetBoughtJerseysIds(); 
 
        // A nonzero side means the scroller just turned a page; zero means a first build or a
        // reset.
        if (scroller.currentSideScroll != 0)
        {

            currentPage += scroller.currentSideScroll;
            lastSideScroller = scroller.currentSideScroll;
            // Wraps both ways: stepping back from 0 lands on the last page, and stepping past the
            // last lands on 0.
            if (currentPage < 0)
                currentPage = totalPages - 1;
            else if (currentPage >= (totalPages))
                currentPage = 0;
            // Card i shows jersey currentPage * modMin + i. Page 2 of 19 jerseys with modMin 8
            // asks for 16 to 23, and buildCard hides the cards for 19 to 23.
            int idJersey = (currentPage) * modMin;

            if (scroller.currentSideScroll > 0)
            {
                for (int i = 0; i < cardList.Count; i++)
                {
                    buildCard(i, idJersey, boughtJerseysIds);
                    idJersey ++;
                }
            }
            else
            {
                for (int i = 0; i < cardList.Count; i++)
                {
                    bool show = buildCard(i, idJersey, boughtJerseysIds);
                    idJersey++;
                }
            }
        }
        else
        {
            // Without a page turn the layout is reset and card i shows jersey i from the start of
            // the list.
            currentPage = 0;
            scroller.resetPositions();
            int j = 0;
            for (int i = 0; i < cardList.Count; i++)
            {
                j = i - modMin;
                if (j < 0)
                    j = (int)(Mathf.Ceil((float)jerseyData.Count / (float)totalPages) * totalPages) + j;
                buildCard(i, i, boughtJerseysIds);
            }
        }
        // Passes the direction to every card, 0 on a reset.
        AnimateChange(scroller.currentSideScroll);
    }

    void AnimateChange(int side)
    {
        foreach (JerseyCardView jc in cardList)
        {
            jc.AnimateChange(side);
        }
    }

    void VerifyEmptyPage()
    {
        int showedCount = 0;
        // The window spans from a quarter card left of 0 to three and a half cards right: width
        // 200 gives -50 to 700. If no shown card with data lies inside it, the scroller is reset.
        float maxPosX = cardList[0].CardRect.rect.width * 3.5f;
        float minPosX = -cardList[0].CardRect.rect.width / 4f;
        foreach (JerseyCardView jc in cardList)
        {
            if (jc.CardRect.anchoredPosition.x < maxPosX && jc.CardRect.anchoredPosition.x > minPosX)
            {
                if (jc.JerseyData != null && jc.Shown)
                {
                    showedCount++;
                    jc.forceShow();
                }
                else
                    jc.forceHide();
            }
            else
            {
                jc.forceHide();
            }
        }
        if (showedCount <= 0)
        {
            scroller.resetPositions();
        }
    }

    /// <summary>
    /// Builds the card.
    /// </summary>
    /// <returns><c>true</c> if the data is valid, <c>false</c> if the data is null and card should hide</returns>
    /// <param name="cardID">Card I.</param>
    /// <param name="dataID">Data I.</param>
    bool buildCard(int cardID, int dataID, List<int> boughtJerseyIds)
    {
        // Indices past either end of the sorted list hide the card and return false.
        if (dataID >= jerseyData.Count || dataID < 0)
        {
            cardList[cardID].hide();
            return false;
        }
        cardList[cardID].forceShow();
        // Ownership is checked against the list passed in, so callers fetch it once per batch of
        // cards.
        cardList[cardID].BuildCard(jerseyData[dataID], GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey, CardSelected, boughtJerseyIds.Contains(jerseyData[dataID].JerseyDataId), false);
        return true;
    }

    void CardSelected(JerseyStaticData jersey)
    {
        var playerProfile = Singleton<PlayerProfile>.Instance;
        List<int> boughtJerseyIds = playerProfile.GetBoughtJerseysIds(); 
        // Owned: equip, save, return to team management with the new jersey, and refresh every
        // card's equipped state.
        if (boughtJerseyIds.Contains(jersey.JerseyDataId))
        {
	        GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey = jersey;
            playerProfile.SavePlayerStateData();
            teamController.ToTeamManagment(false);
            teamController.ChangeJerseyButton(GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey);
            updateCards();
        }
        else
        {
            // Kept so that confirmBuyCard and BuyFinished, which run later from the modal and the
            // currency removal, know which jersey is meant.
            jerseyBeingBought = jersey;
            BuyJerseyModal modal = (ScreenManager.Instance as TDFScreenManager).BuyJerseyModal;
            // The modal's callbacks are replaced on each selection, so confirming acts on the
            // latest one.
            modal.confirmCallback = confirmBuyCard;
            modal.closeCallback = null;
            modal.setData(jersey);
            ScreenManager.Instance.OpenInteractiveElement(modal);
        }
    }

    internal void updateCards()
    {
        if (cardList == null)
            return;
        List<int> boughtJerseyIds = Singleton<PlayerProfile>.Instance.GetBoughtJerseysIds();
        for (int i = 0; i < cardList.Count; i++)
        {
            // A card without jersey data is refreshed as not owned.
            cardList[i].Refresh(GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey,
                cardList[i].JerseyData != null ? boughtJerseyIds.Contains(cardList[i].JerseyData.JerseyDataId) : false);
        }
    }

    public void confirmBuyCard()
    {
        if (jerseyBeingBought != null)
        {
            // Only hard currency is checked. The cost goes as the second amount to
            // RemoveCurrencies, with BuyFinished as its completion callback.
            if (Singleton<PlayerInventory>.Instance.HardCurrencyAmount >= jerseyBeingBought.Cost)
            {
                Singleton<PlayerInventory>.Instance.RemoveCurrencies(0, jerseyBeingBought.Cost, BuyFinished);
            }
            else
            {
                (ScreenManager.Instance as TDFScreenManager).BuyJerseyModal.Close();
                // When short of currency, the buy modal closes and the not-enough-cash modal opens
                // in its CASH form.
                var modal = ScreenManager.Instance.NotEnoughCashModal;
                modal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
                ScreenManager.Instance.OpenInteractiveElement(modal);
            }
        }
        else
        {
            Debug.LogError("JerseyShop::confirmBuyCard - jerseyBeingBought is null!");
        }
    }
    void BuyFinished(bool success)
    {
        List<int> boughtJerseyIds = Singleton<PlayerProfile>.Instance.GetBoughtJerseysIds();
        // Adds the id to the profile's bought list and stores it with the true flag before
        // refreshing the UI and the cards.
        boughtJerseyIds.Add(jerseyBeingBought.JerseyDataId);
        Singleton<PlayerProfile>.Instance.SetBoughtJerseysIds(boughtJerseyIds, true);
        Singleton<SoundManager>.Instance.PlaySound("BUY", false);
        (ScreenManager.Instance as TDFScreenManager).refreshUI();
        (ScreenManager.Instance as TDFScreenManager).BuyJerseyModal.Close();
        updateCards();
        //de tracking
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:Jerseys:Id" + jerseyBeingBought.JerseyDataId);
        // The currency name has its underscore removed. A second sink event tagged AfterIAP is
        // sent when LastIAPMade30MinsAgoIngame returns true.
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "C_HARD".Replace("_", string.Empty), jerseyBeingBought.Cost, "Jersey", "BuyJersey");
        if (Singleton<IAPManager>.Instance.LastIAPMade30MinsAgoIngame())
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "C_HARD".Replace("_", string.Empty), jerseyBeingBought.Cost, "AfterIAP", "Jersey");
    }
}
