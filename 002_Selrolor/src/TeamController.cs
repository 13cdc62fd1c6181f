/*
 * Drives a team-management screen. Build creates five cyclist cards, wires the numbered team-set
 * buttons and the card buttons, and shows the current team. The screen then switches between the
 * team view, a replacement panel, a flag selection screen and a jersey shop by fading and sliding
 * panels with DOTween. Cyclist data comes from GameDataManager: the player's team list indexed by
 * currentTeamID, or the selected competition's player team when isRestDay is set. Tapping a card
 * opens the replacement panel. Picking a cyclist there goes through ChangeCardsModal's confirm
 * callback to changeCards, which writes the change and returns to the team view.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using FenvaLin.ResourcesManagement.Loading;
using TdF.Localization;

public class TeamController : MonoBehaviour
{
    [SerializeField]
    private Image currentNationalityFlag;

    [SerializeField]
    private FlagSelectionScreen flagSelectionScreen;

    [SerializeField]
    private RectTransform flagSelectionScreenRectTransform;

    [SerializeField]
    private Sprite loaderSprite;

    [SerializeField]
    private Image currentJersey;

    [SerializeField]
    private JerseyShop jerseyShop;

    [SerializeField]
    private RectTransform jerseyShopRectTransform;

    [SerializeField]
    private GameObject editTeamNameIcon;

    /// <summary>
    /// Holds the instantiated CyclistCardView children; Build fills cardList from this panel's
    /// children.
    /// </summary>
    public GameObject teamListPanel;
    public GameObject buttonListPanel;
    public GameObject teamRatingPanel;

    /// <summary>
    /// Shown instead of the cards and rating when the chosen team slot is at or beyond the last
    /// unlocked slot.
    /// </summary>
    public GameObject unlockPanel;
    public Button purchaseUnlockButton;
    /// <summary>
    /// Index into both PlayerStateData.TeamDataList and buttonList. Build takes it from
    /// teamToBeSet, and changeTeam updates it.
    /// </summary>
    public int currentTeamID;
    private TeamsetButton[] buttonList;
    /// <summary>
    /// Lets updateButtons skip the bounce animation on its first call after each Build.
    /// </summary>
    bool firstButtonUpdate = true;
    /// <summary>
    /// When false, Start does nothing and the owner must call Build itself.
    /// </summary>
    public bool AutoBuild = true;
    /// <summary>
    /// Local Y offset the middle panel slides to while the replacement panel, flag screen or jersey
    /// shop covers it.
    /// </summary>
    public int SCREEN_HEIGHT = 1536;

    /// <summary>
    /// Found lazily through ModalManager and cached once found. While ModalManager.Instance is null
    /// the property returns null and retries on the next access.
    /// </summary>
    private ChangeCardsModalController _ChangeCardsModal;
    public ChangeCardsModalController ChangeCardsModal {
        get {
            if(this._ChangeCardsModal == null && ModalManager.Instance != null) {
                this._ChangeCardsModal = ModalManager.Instance.GetModal<ChangeCardsModalController>("ChangeCardsModal");
            }
            return _ChangeCardsModal;
        }
    }

    /// <summary>
    /// Uses an "as" cast, so it stays null when ScreenManager.Instance is not a TDFScreenManager.
    /// The lookup is repeated on each access while the cached value is null.
    /// </summary>
    private TDFScreenManager _screenManager;
    public TDFScreenManager screenManager
    {
        get
        {
            if (_screenManager == null)
            {
                _screenManager = ScreenManager.Instance as TDFScreenManager;
            }
            return _screenManager;
        }
    }

    public CyclistCardView[] cardList;
    public GameObject PrefabCard;

    public ReplacementController replacmentController;
    public CyclistData currenteSelectedCyclist;
    private CyclistData cyclistToChange;
    public int currentSelectedID;
    private float initYPosition;
    public TMPro.TextMeshProUGUI averageLabel;
    public RectTransform averageFill;
    public RectTransform averageBackground;
    public CanvasGroup averageCanvasGroup;
    /// <summary>
    /// Countdown that drives the rating bar in Update. Starting at 1.5 makes the first fill begin
    /// after 0.5 s; updateAverage resets it to 2.
    /// </summary>
    private float animationTimer = 1.5f;
    public bool toReplaceInit;
    public bool autoGetCoins;
    public bool inReplace;
    public bool FlagSelectionOpened;
    public bool JerseyShopOpened;
    public RectTransform middlePanel;
    public RectTransform replacePanel;
    public CanvasGroup parentCanvasGroup;
    /// <summary>
    /// Called with this controller after every panel switch, so the owner can read inReplace,
    /// FlagSelectionOpened and JerseyShopOpened.
    /// </summary>
    internal System.Action<TeamController> changeEnvironmentCallback;
    /// <summary>
    /// Called in changeTeam before currentTeamID changes, so a listener still sees the old team.
    /// </summary>
    internal System.Action changeTeamSetCallback;
    /// <summary>
    /// Switches the data source for cyclists and replacements from the player's team sets to the
    /// selected competition's team.
    /// </summary>
    public bool isRestDay;
    /// <summary>
    /// While true, selectCard and changeTeam ignore taps. Build resets it to false.
    /// </summary>
    public bool blockListeners;
    public bool Built = false;
    /// <summary>
    /// When set, every card rebuilt by updateCardList or showCards also gets ShowBusy.
    /// </summary>
    public bool isBusyMode;
    public TextMeshProUGUI LabelTeamName;
    /// <summary>
    /// Remembered so initButtons and updateButtons can hide the team-set buttons again after they
    /// rebuild state.
    /// </summary>
    bool teamsetsShouldBeHidden;
    public TextMeshProUGUI reachLevelLabel;
    public TextMeshProUGUI reachLevelLabelSimplified;
    public TextMeshProUGUI unlockPriceLabel;
    public TextMeshProUGUI unlockSoftPriceLabel;
    public GameObject buttonSoft;
    public GameObject buttonHard;
    /// <summary>
    /// Team index that getCurrentTeamID hands to Build. It stays 0 unless SetSelectedTeam ran
    /// first.
    /// </summary>
    int teamToBeSet;
    /// <summary>
    /// Set by SetSelectedTeam. It makes changeTeam save the selected team number into
    /// MultiplayerStateData.
    /// </summary>
    bool forMultiplayer;
    /// <summary>
    /// Fraction of the rating bar to fill, computed as average / Globals.MAX_CYCLIST_SKILL_RATING.
    /// </summary>
    float averageFillanchorMaxTarget;
    bool defaultRatingSet;

    void Awake()
    {
        if (middlePanel != null)
        {
            initYPosition = middlePanel.transform.position.y;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (AutoBuild)
        {
            Build();
        }
    }

    /// <summary>
    /// With animationTimer at 2, the bar stays empty for the first second. It then eases toward its
    /// target for the remaining second, and snaps to the target once the timer passes zero.
    /// </summary>
    void Update()
    {
        if (animationTimer > 0)
        {
            animationTimer -= Time.deltaTime;
            if (animationTimer < 1f)
            {
                // Each frame closes 5 × deltaTime of the remaining gap. At 50 fps (dt = 0.02) that
                // is 10% per frame, so the bar approaches the target without reaching it exactly.
                // anchoredPosition is zeroed so only the anchor changes the bar's size.
                averageFill.anchorMax = new Vector2(averageFill.anchorMax.x + (averageFillanchorMaxTarget - averageFill.anchorMax.x) * Time.deltaTime * 5f, 1f);
                averageFill.anchoredPosition = Vector2.zero;
            }
        }
        else
        {
            // Snaps the bar exactly to the target once, removing the gap the easing leaves.
            // updateAverage clears defaultRatingSet to allow the next snap.
            if (!defaultRatingSet)
            {
                averageFill.anchorMax = new Vector2(averageFillanchorMaxTarget, 1);
                averageFill.anchoredPosition = Vector2.zero;
                defaultRatingSet = true;
            }
        }
    }

    /// <summary>
    /// Refreshes every card whenever the screen is re-enabled. The loop is skipped while cardList
    /// is unassigned.
    /// </summary>
    void OnEnable()
    {
        if (cardList != null)
        {
            for (int i = 0; i < cardList.Length; i++)
            {
                cardList[i].update();
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////

    public void Build()
    {
        // Runs only once per component because of the Built guard. The unlock button listener
        // below is therefore added once.
        if (Built)
        {
            return;
        }
        if (middlePanel != null)
        {
            this.initYPosition = 0f;
        }
        Built = true;
        blockListeners = false;
        if (unlockPanel) { unlockPanel.SetActive(false); }
        Controller.Instance.InitCheck();
        if (LabelTeamName != null && TdF.Player.PlayerProfile.Instance.UniqueTeamName != null)
        {
            this.LabelTeamName.text = TdF.Player.PlayerProfile.Instance.UniqueTeamName;
        }
        // A missing or empty nationality is replaced by "FRANCE" and written back to player state,
        // so the flag loader always gets a key.
        if (GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality == null || GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality == string.Empty)
        {
            GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality = "FRANCE";
        }
        ChangeFlagButton(GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamNationality);
        ChangeJerseyButton(GameDataManager.Instance.PlayerStateData.PlayerDefinedTeamJersey);
        if (flagSelectionScreenRectTransform != null)
        {
            flagSelectionScreenRectTransform.gameObject.SetActive(false);
        }
        if (jerseyShopRectTransform != null)
        {
            jerseyShopRectTransform.gameObject.SetActive(false);
        }
        if (replacePanel != null)
        {
            this.replacmentController.scroller.ForceStart();
            this.replacePanel.gameObject.SetActive(false);
        }
        firstButtonUpdate = true;
        if (buttonListPanel != null)
        {
            // Old cards are detached before Destroy. Destroy only takes effect at the end of the
            // frame, so without detaching, GetComponentsInChildren on teamListPanel would still
            // return them alongside the new ones.
            this.buttonList = this.buttonListPanel.GetComponentsInChildren<TeamsetButton>();
            foreach (CyclistCardView button in this.cardList)
            {
                button.transform.SetParent(null, false);
                Destroy(button.gameObject);
            }
        }
        // Five fresh card prefabs are parented with worldPositionStays false, so they take the
        // panel's local layout.
        for (int i = 0; i < 5; i++)
        {
            GameObject card = Instantiate(PrefabCard);
            card.transform.SetParent(this.teamListPanel.transform, false);
        }
        if (teamListPanel != null)
        {
            // The order matters here. The cards must be collected before initButtons wires them,
            // and showCards and changeTeam both index cardList by cyclist position.
            this.cardList = this.teamListPanel.GetComponentsInChildren<CyclistCardView>();
            currentTeamID = getCurrentTeamID();
            this.initButtons();
            this.showCards();
            this.changeTeam(this.currentTeamID);
            // Adding listener on the team unlock button
            purchaseUnlockButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySound("MENU_SELECT");
                openUnlockModal();
            });
        }
        if (editTeamNameIcon != null)
        {
            // The edit icon stays visible only until the team name has been changed once, matching
            // the check in TeamNameTapped.
            editTeamNameIcon.SetActive(!TdF.Player.PlayerProfile.Instance.WasNameChanged());
        }
    }
    
    /// <summary>
    /// Affordability is checked before buying. Both an unaffordable slot and a failed purchase open
    /// the not-enough-cash modal of type CASH. On success, hideCards fades every card out, and its
    /// completion handler calls showCards to fade them back in with the current team.
    /// </summary>
    public void onConfirmPurchase()
    {
        if (GameDataManager.Instance.PlayerStateData.IsNextTeamSlotAffordable())
        {
            GameDataManager.Instance.PlayerStateData.BuyNextTeamSlot(() =>
            {
                this.updateButtons();
                this.unlockPanel.SetActive(false);
                this.updateAverage();
                this.hideCards();
            }, (ex) =>
            {
                ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
                screenManager.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
            });
        }
        else
        {
            ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
            screenManager.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
        }
    }

    /// <summary>
    /// Wired to purchaseUnlockButton in Build. When the slot is affordable it buys it directly,
    /// with no modal in between, and also plays the BUY sound and refreshes the screen manager's
    /// UI. updateAverage and showCards reactivate the rating and card panels that changeTeam hid.
    /// </summary>
    public void openUnlockModal()
    {
        if (GameDataManager.Instance.PlayerStateData.IsNextTeamSlotAffordable())
        {
            GameDataManager.Instance.PlayerStateData.BuyNextTeamSlot(() =>
            {
                SoundManager.Instance.PlaySound("BUY");
                this.updateButtons();
                this.unlockPanel.SetActive(false);
                this.updateAverage();
                this.hideCards();
                this.screenManager.refreshUI();
            }, (ex) =>
            {
                ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
                screenManager.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
            });
        }
        else
        {
            ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
            screenManager.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
        }
    }

    public void ShowTeamSets()
    {
        teamsetsShouldBeHidden = false;
        if (buttonList != null && buttonList.Length > 0)
        {
            // Toggles the container three levels above the first team-set button, which holds all
            // of them.
            buttonList[0].transform.parent.parent.parent.gameObject.SetActive(true);
        }
    }

    public void HideTeamSets()
    {
        teamsetsShouldBeHidden = true;
        if (buttonList != null && buttonList.Length > 0)
        {
            buttonList[0].transform.parent.parent.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each lambda captures its own copy of the index. Capturing i directly would make every button
    /// use the value the loop ends with. Team buttons are labeled from 1, while changeTeam receives
    /// the 0-based index.
    /// </summary>
    private void initButtons()
    {
        for (int i = 0; i < this.buttonList.Length; i++)
        {
            int captured = i;
            this.buttonList[i].label.text = (i + 1).ToString();
            this.buttonList[i].button.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySound("MENU_SELECT");
                changeTeam(captured);
            });
        }
        for (int i = 0; i < this.cardList.Length; i++)
        {
            int captured = i;
            this.cardList[i].repleceable = true;
            this.cardList[i].actionButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySound("MENU_SELECT");
                this.selectCard(captured);
            });
        }

        if (teamsetsShouldBeHidden)
        {
            this.HideTeamSets();
        }
    }

    /// <summary>
    /// Writes otherCyclist into slot currentSelectedID of the competition team on a rest day, or of
    /// team set currentTeamID otherwise. It then refreshes the cards and rating.
    /// </summary>
    public void swapCards(CyclistData selectedCyclist, CyclistData otherCyclist)
    {
        if (isRestDay)
        {
            GameDataManager.Instance.CareerStateData.GetSelectedCompetition().ReplaceCyclist(currentSelectedID, otherCyclist);
        }
        else
        {
            GameDataManager.Instance.PlayerStateData.ReplaceCyclist(currentTeamID, currentSelectedID, otherCyclist);
        }
        this.updateCardList();
    }

    /// <summary>
    /// Same write path as swapCards, putting cyclistData into the slot last chosen by selectCard.
    /// </summary>
    public void replace(CyclistData cyclistData)
    {
        if (isRestDay)
        {
            GameDataManager.Instance.CareerStateData.GetSelectedCompetition().ReplaceCyclist(currentSelectedID, cyclistData);
        }
        else
        {
            GameDataManager.Instance.PlayerStateData.ReplaceCyclist(currentTeamID, currentSelectedID, cyclistData);
        }
        this.updateCardList();
    }

    /// <summary>
    /// Stores the cyclist in the tapped slot, which changeCards later uses as the outgoing one, and
    /// opens the replacement panel.
    /// </summary>
    internal void setCurrentCyclistSelected(CyclistData cyclistModel)
    {
        this.currenteSelectedCyclist = cyclistModel;
        ToReplaceCards();
    }

    /// <summary>
    /// Only cyclists whose id is in the player's bought list are acted on; any other cyclist is
    /// ignored. With swap the change is applied at once without the modal. Otherwise the modal
    /// opens, and confirming it calls changeCards through the callback set here.
    /// </summary>
    internal void setCyclistToChange(CyclistData cyclistModel, bool swap = false)
    {
        ChangeCardsModal.confirmCallback = changeCards;
        cyclistToChange = cyclistModel;
        if (TdF.Player.PlayerInventory.Instance.BoughtCyclistsIds.Contains(this.cyclistToChange.StaticData.CyclistId))
        {
            ChangeCardsModal.setData(this.cyclistToChange, currenteSelectedCyclist, swap, currentTeamID);
            if (!swap)
            {
                SoundManager.Instance.PlaySound("MENU_SELECT");
                screenManager.OpenInteractiveElement(ChangeCardsModal);
            }
            else
            {
                changeCards();
            }
        }
    }

    void changeCards()
    {
        // Swap comes from the modal's setData call in setCyclistToChange.
        if (ChangeCardsModal.Swap)
        {
            this.swapCards(currenteSelectedCyclist, cyclistToChange);
        }
        else
        {
            this.replace(cyclistToChange);
        }
        SoundManager.Instance.PlaySound("REPLACE_CYCLIST");
        ToTeamManagment(false);
    }

    /// <summary>
    /// Clears all three mode flags before notifying the owner, so the callback sees the plain team
    /// view. force makes the middle-panel slide and the replace-panel hide instant, but the canvas
    /// fade still takes 0.5 s.
    /// </summary>
    public void ToTeamManagment(bool force)
    {
        inReplace = false;
        FlagSelectionOpened = false;
        JerseyShopOpened = false;
        if (changeEnvironmentCallback != null)
        {
            changeEnvironmentCallback(this);
        }
        parentCanvasGroup.DOFade(1, 0.5F);
        if (middlePanel != null)
        {
            middlePanel.transform.DOLocalMoveY(0, force ? 0 : 0.5F);
        }
        HideReplacePanel(force);
        HideFlagSelectionScreen();
        HideJerseyShopScreen();
        replacmentController.removeSelectedCard();
    }

    /// <summary>
    /// Screens without a replacement controller are sent to the team tab through the screen manager
    /// instead. The middle panel fades and slides up by SCREEN_HEIGHT while the replacement panel
    /// slides to world Y 0. inReplace is set only after the controller is configured, so the
    /// owner's callback sees the finished state.
    /// </summary>
    public void ToReplaceCards(ShopFilteringType filter = ShopFilteringType.NONE, bool moraleSelect = false, List<int> blockedCyclistIds = null)
    {
        if (replacmentController == null)
        {
            screenManager.ToTeam(TeamManagmentScreen.TEAM_TAB);
            return;
        }
        HideFlagSelectionScreen();
        HideJerseyShopScreen();
        this.replacmentController.scroller.currentSideScroll = 0;
        parentCanvasGroup.DOFade(0, 0.5F);
        if (middlePanel != null)
        {
            middlePanel.transform.DOLocalMoveY(SCREEN_HEIGHT, 0.5F);
        }
        replacePanel.gameObject.SetActive(true);
        // Refreshes the replacement controller directly before it is configured and animated in.
        this.replacmentController.Update();
        replacePanel.transform.DOMoveY(0, 0.5F);
        if (filter != ShopFilteringType.NONE)
        {
            Debug.LogError("TeamController::ToReplaceCards - Training not supported like that anymore!");
            this.currenteSelectedCyclist = null;
            replacmentController.setCardsToTrainingMode(true, false, blockedCyclistIds);
            replacmentController.HideFilters();
        }
        else
        {
            // In morale selection the filters are hidden. Otherwise the controller lists
            // replacements for the current team set, or for the competition team on a rest day.
            replacmentController.setCardsToTrainingMode(false, moraleSelect, blockedCyclistIds);
            replacmentController.setCurrentTeam(currentTeamID, isRestDay, moraleSelect);
            if (moraleSelect)
            {
                replacmentController.HideFilters();
            }
            else
            {
                replacmentController.ShowFilters();
            }
        }
        this.inReplace = true;
        if (changeEnvironmentCallback != null)
        {
            changeEnvironmentCallback(this);
        }
    }

    /// <summary>
    /// Acts only when the panel is active. The panel slides Screen.height below world Y 0 and is
    /// deactivated when the tween completes.
    /// </summary>
    private void HideReplacePanel(bool force)
    {
        if (this.replacePanel != null && this.replacePanel.gameObject.activeInHierarchy)
        {
            replacePanel.transform.DOMoveY(-Screen.height, force ? 0 : 0.5F).OnComplete(() =>
            {
                this.replacePanel.gameObject.SetActive(false);
            });
        }
    }

    private void HideFlagSelectionScreen()
    {
        if (this.flagSelectionScreenRectTransform != null && this.flagSelectionScreenRectTransform.gameObject.activeInHierarchy)
        {
            flagSelectionScreenRectTransform.gameObject.SetActive(false);
        }
    }

    private void HideJerseyShopScreen()
    {
        if (this.jerseyShopRectTransform != null && this.jerseyShopRectTransform.gameObject.activeInHierarchy)
        {
            jerseyShopRectTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the jersey shop so only the flag overlay shows over the faded team view.
    /// </summary>
    public void ToFlagSelection()
    {
        parentCanvasGroup.DOFade(0, 0.5F);
        if (middlePanel != null)
        {
            middlePanel.transform.DOLocalMoveY(SCREEN_HEIGHT, 0.5F);
        }
        if (this.flagSelectionScreenRectTransform != null)
        {
            this.flagSelectionScreenRectTransform.gameObject.SetActive(true);
        }
        HideJerseyShopScreen();
        FlagSelectionOpened = true;
        if (changeEnvironmentCallback != null)
        {
            changeEnvironmentCallback(this);
        }
    }

    /// <summary>
    /// Mirrors ToFlagSelection, with the flag screen hidden instead.
    /// </summary>
    public void ToJerseyShop()
    {
        parentCanvasGroup.DOFade(0, 0.5F);
        if (middlePanel != null)
        {
            middlePanel.transform.DOLocalMoveY(SCREEN_HEIGHT, 0.5F);
        }
        if (this.jerseyShopRectTransform != null)
        {
            this.jerseyShopRectTransform.gameObject.SetActive(true);
        }
        HideFlagSelectionScreen();
        JerseyShopOpened = true;
        if (changeEnvironmentCallback != null)
        {
            changeEnvironmentCallback(this);
        }
    }

    public void ChangeFlagButton(string nationality)
    {
        if (this.currentNationalityFlag != null)
        {
            // The nationality string is used as the sprite key inside the "flagssmall-gfx" set.
            // Nothing happens when the flag image is unassigned.
            SpriteLoader.LoadSprite(this.currentNationalityFlag, "flagssmall-gfx", nationality);
        }
    }

    public void ChangeJerseyButton(JerseyStaticData jerseyData)
    {
        if (this.currentJersey != null)
        {
            // loaderSprite is shown first, then SpriteLoader is asked for the sprite keyed by the
            // jersey id in "teamjerseys-gfx".
            this.currentJersey.sprite = this.loaderSprite;
            SpriteLoader.LoadSprite(this.currentJersey, "teamjerseys-gfx", jerseyData.JerseyDataId.ToString());
        }
    }

    /// <summary>
    /// id is the card's index, which is also the cyclist's index in GetCurrentCyclists and the slot
    /// that replace and swapCards write to.
    /// </summary>
    private void selectCard(int id)
    {
        if (this.blockListeners)
        {
            return;
        }
        this.currentSelectedID = id;
        this.setCurrentCyclistSelected(GetCurrentCyclists()[id]);
    }

    private void updateButtons()
    {
        if (buttonSoft != null)
        {
            buttonSoft.SetActive(false);
        }
        buttonHard.SetActive(false);
        if (reachLevelLabel != null)
        {
            // Example: if LastUnlockedTeamSlot returns 2 and the level table gives 9 for it, the
            // label shows "10".
            reachLevelLabel.text = (GameDataManager.Instance.LevelStaticData.GetPlayerLevelNeededToUnlockTeamSlot(GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot()) + 1).ToString();
        }
        if (reachLevelLabelSimplified != null)
        {
            // The localized text's "{1}" placeholder becomes the same level number wrapped in a
            // TextMeshPro color tag. The second localized string is then appended after a space.
            reachLevelLabelSimplified.text = LocalizationManager.Instance.GetLocalizedString("ID_REACH_XP_LEVEL").Replace("{1}", "<color=#FFCE4CFF>" + (GameDataManager.Instance.LevelStaticData.GetPlayerLevelNeededToUnlockTeamSlot(GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot()) + 1).ToString() + "</color>") + " " + LocalizationManager.Instance.GetLocalizedString("ID_TO_UNLOCK");
        }
        // A positive hard-currency price shows the hard button. Otherwise the soft button, if
        // present, shows the soft price.
        if (GameDataManager.Instance.LevelStaticData.GetHardCurrencyNeededToUnlockTeamSlot(GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot()) > 0)
        {
            unlockPriceLabel.text = GameDataManager.Instance.LevelStaticData.GetHardCurrencyNeededToUnlockTeamSlot(GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot()).ToString();
            buttonHard.SetActive(true);
        }
        else if (buttonSoft != null)
        {
            unlockSoftPriceLabel.text = GameDataManager.Instance.LevelStaticData.GetSoftCurrencyNeededToUnlockTeamSlot(GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot()).ToString();
            buttonSoft.SetActive(true);
        }
        // With 5 buttons and last unlocked slot 2: buttons 0 and 1 become normal, button 2 becomes
        // possible unlock, and 3 and 4 become locked. The current team's button is highlighted
        // afterwards, overriding its state.
        for (int i = 0; i < buttonList.Length; i++)
        {
            if (i > GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot())
            {
                buttonList[i].toLock();
            }
            else
            {
                if (i == GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot())
                {
                    buttonList[i].toPossibleUnlock();
                }
                else
                {
                    buttonList[i].toNormal();
                }
            }
        }
        buttonList[currentTeamID].toHighlight();

        RectTransform buttonRect = buttonList[currentTeamID].GetComponent<RectTransform>();
        Vector2 bounceFrom = buttonRect.localPosition;
        bounceFrom.y += 15;
        bounceFrom.x += 10;
        if (firstButtonUpdate)
        {
            firstButtonUpdate = false;
        }
        else
        {
            // From() starts the button 10 px right and 15 px up and moves it back to its place
            // with an overshoot ease.
            buttonRect.DOLocalMove(bounceFrom, 0.4f).From().SetEase(Ease.OutBack).SetEase(Ease.OutBack);
        }

        if (teamsetsShouldBeHidden)
        {
            this.HideTeamSets();
        }
    }

    /// <summary>
    /// Only stores the index and turns on multiplayer saving. The index takes effect on the next
    /// Build through getCurrentTeamID, not on a screen that is already built.
    /// </summary>
    public void SetSelectedTeam(int id)
    {
        this.teamToBeSet = id;
        this.forMultiplayer = true;
    }

    private void changeTeam(int team)
    {
        if (this.blockListeners)
        {
            return;
        }
        if (changeTeamSetCallback != null)
        {
            changeTeamSetCallback();
        }
        currentTeamID = team;
        if (this.forMultiplayer)
        {
            GameDataManager.Instance.MultiplayerStateData.SelectedTeamNumber = this.currentTeamID;
            GameDataManager.Instance.MultiplayerStateData.Save(false);
        }
        this.updateButtons();
        // A team index equal to LastUnlockedTeamSlot also takes this branch. Example: with the
        // last unlocked slot at 2, choosing team 2 shows the unlock panel, matching its
        // possible-unlock button state.
        if (team >= GameDataManager.Instance.PlayerStateData.LastUnlockedTeamSlot())
        {
            for (int i = 0; i < cardList.Length; i++)
            {
                // DOKill(true) completes any running tweens on the card before the 0.2 s fade-out
                // starts.
                cardList[i].DOKill(true);
                cardList[i].canvasGroup.DOFade(0, 0.2f);
            }
            this.teamRatingPanel.gameObject.SetActive(false);
            this.teamListPanel.gameObject.SetActive(false);
            unlockPanel.SetActive(true);
            RectTransform panelRect = unlockPanel.GetComponent<RectTransform>();
            Vector2 bounceFrom = panelRect.localPosition;
            bounceFrom.y += 15;
            // Same From() bounce as the team buttons: the panel drops 15 px back into place.
            panelRect.DOLocalMove(bounceFrom, 0.4f).From().SetEase(Ease.OutBack).SetEase(Ease.OutBack);
        }
        else
        {
            unlockPanel.SetActive(false);
            this.updateAverage();
            // Starts the staggered fade-out. The last card's completion calls showCards, which
            // fades the cards back in. updateCardList fills the cards with the new team right
            // away.
            hideCards(-1);
            updateCardList();
        }
    }

    /////////////////////////////////////////////////////////

    private void updateAverage()
    {
        this.teamRatingPanel.gameObject.SetActive(true);

        float average = 0;
        List<CyclistData> currentCyclists = this.GetCurrentCyclists();
        for (int i = 0; i < currentCyclists.Count; i++)
        {
            average += currentCyclists[i].GetOverallValue();
        }

        if (currentCyclists.Count > 0)
        {
            average /= currentCyclists.Count;
        }
        string stringedAverage = Mathf.FloorToInt(average).ToString();
        // The bar and label animation restarts only when the floored label text changes, so a team
        // with the same whole-number average keeps its bar as is.
        if (this.averageLabel.text != stringedAverage)
        {
            this.averageLabel.text = stringedAverage;
            this.averageFillanchorMaxTarget = average / Globals.MAX_CYCLIST_SKILL_RATING;
            // With the timer at 2, Update keeps the bar empty for one second before easing, while
            // the label fades in over one second after a 0.5 s delay.
            animationTimer = 2;
            averageFill.anchorMax = new Vector2(0f, 1f);
            averageFill.anchoredPosition = Vector2.zero;
            defaultRatingSet = false;
            averageCanvasGroup.alpha = 0;
            averageCanvasGroup.DOFade(1, 1).SetDelay(0.5f);
        }
    }

    /// <summary>
    /// With a negative id, all cards fade out with a 0.04 s stagger (delays 0, 0.04 … 0.16 for five
    /// cards), and the last card triggers completeHideCards. With a valid id, that one card is made
    /// invisible and faded back in after 0.5 s, which updateCardList uses to reveal a changed slot.
    /// </summary>
    private void hideCards(int id = -1)
    {
        if (id < 0)
        {
            for (int i = 0; i < this.cardList.Length; i++)
            {
                if (i == this.cardList.Length - 1)
                {
                    this.cardList[i].canvasGroup.DOFade(0, 0.2f).SetDelay((float)(0.04 * i)).OnComplete(completeHideCards);
                }
                else
                {
                    this.cardList[i].canvasGroup.DOFade(0, 0.2f).SetDelay((float)(0.04 * i));
                }
            }
        }
        else
        {
            this.cardList[id].canvasGroup.alpha = 0;
            this.cardList[id].canvasGroup.DOFade(1, 0.2f).SetDelay(0.5f);
        }
    }

    /// <summary>
    /// Refreshes the existing cards without rebuilding them from cyclist data.
    /// </summary>
    internal void updateCards()
    {
        for (int j = 0; j < this.cardList.Length; j++)
        {
            this.cardList[j].update();
        }
    }

    /// <summary>
    /// On a rest day this returns the competition's player team, or null when the competition has
    /// none. Otherwise it returns team set currentTeamID from the player's team list.
    /// </summary>
    public List<CyclistData> GetCurrentCyclists()
    {
        if (isRestDay)
        {
            var competition = GameDataManager.Instance.CareerStateData.GetSelectedCompetition();
            if (competition.PlayerTeam != null)
            {
                return competition.PlayerTeam.Cyclists;
            }
            return null;
        }
        else
        {
            return GameDataManager.Instance.PlayerStateData.TeamDataList[currentTeamID].Cyclists;
        }
    }

    private void completeHideCards()
    {
        this.showCards();
    }

    /// <summary>
    /// Each card's model is compared by reference with the cyclist now in its slot. A mismatch
    /// marks a changed slot, which gets the single-card fade-in before the card is rebuilt. The
    /// card list must have at least as many cards as there are cyclists.
    /// </summary>
    private void updateCardList()
    {
        this.updateAverage();
        if (isRestDay)
        {
            for (int j = 0; j < GetCurrentCyclists().Count; j++)
            {
                if (this.cardList[j].cyclistModel != GetCurrentCyclists()[j])
                {
                    this.hideCards(j);
                }
                this.cardList[j].buildCard(GetCurrentCyclists()[j]);
            }
        }
        for (int j = 0; j < GetCurrentCyclists().Count; j++)
        {
            if (this.cardList[j].cyclistModel != GetCurrentCyclists()[j])
            {
                this.hideCards(j);
            }
            this.cardList[j].buildCard(GetCurrentCyclists()[j]);
            if (isBusyMode)
            {
                this.cardList[j].ShowBusy();
            }
        }
    }

    /// <summary>
    /// Reactivates the card panel that changeTeam may have hidden. Cards fade in with a 0.06 s
    /// stagger. The completion handler is attached only when the loop reaches the last card index,
    /// which happens only when there are as many cyclists as cards.
    /// </summary>
    private void showCards()
    {
        this.teamListPanel.gameObject.SetActive(true);
        for (int j = 0; j < GetCurrentCyclists().Count; j++)
        {
            this.cardList[j].buildCard(GetCurrentCyclists()[j]);
            if (isBusyMode)
            {
                this.cardList[j].ShowBusy();
            }
            if (j == cardList.Length - 1)
            {
                this.cardList[j].canvasGroup.DOFade(1, 0.2f).SetDelay((float)(0.06 * j)).OnComplete(completeShowCards);
            }
            else
            {
                this.cardList[j].canvasGroup.DOFade(1, 0.2f).SetDelay((float)(0.06 * j));
            }
        }
    }

    private void completeShowCards()
    {
    }

    /// <summary>
    /// Returns teamToBeSet, so Build opens on the team chosen through SetSelectedTeam, or on team 0
    /// by default.
    /// </summary>
    private int getCurrentTeamID()
    {
        return this.teamToBeSet;
    }

    /// <summary>
    /// Uses the card at index Length / 2, which is index 2 for five cards. The width is 0 and the
    /// position is Vector3.zero when there are no cards.
    /// </summary>
    public Vector3 GetPositionOfMiddleCard(out float widthOfRectangle)
    {
        widthOfRectangle = 0;
        if (cardList != null && cardList.Length > 0)
        {
            return cardList[cardList.Length / 2].GetCardPosition(out widthOfRectangle);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Opens the name-change screen only while the name has never been changed, the same condition
    /// that shows the edit icon.
    /// </summary>
    public void TeamNameTapped()
    {
        if (!TdF.Player.PlayerProfile.Instance.WasNameChanged())
        {
            (ScreenManager.Instance as TDFScreenManager).GoToTeamNameChangeScreen();
        }
    }

    /// <summary>
    /// Makes every card invisible at once without a tween, unlike the private hideCards, which
    /// animates.
    /// </summary>
    public void HideCards()
    {
        foreach (CyclistCardView card in cardList)
        {
            card.canvasGroup.alpha = 0;
        }
    }
    /// <summary>
    /// Finishes any running tweens on each card, then fades the cards in from invisible with a 0.1
    /// s stagger per card.
    /// </summary>
    public void Animate()
    {
        for (int i = 0; i < cardList.Length; i++)
        {
            cardList[i].canvasGroup.alpha = 0;
            cardList[i].DOKill(true);
            cardList[i].canvasGroup.DOFade(1, 0.6f).SetDelay(0.1f * i);
        }
    }
}
