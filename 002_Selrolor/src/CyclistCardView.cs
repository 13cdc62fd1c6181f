/*
 * Renders one cyclist card: flag, portrait, specialty icon, star row, level and value labels, and
 * a colour theme picked from league and star count, plus one action button picked from the card's
 * mode flags. buildCard stores the model, fills the visuals and ends in updateState, which first
 * hides every option with HideAllStates and then enables the button of the first matching branch
 * in a fixed priority order. While IsForTraining or IsForBikeUpgrade is set, Update polls
 * TrainingManager or BikeManager about once per unscaled second. Each poll refreshes the countdown
 * and speed-up price and moves the card into its completed state. CardTapped routes taps through
 * the same flags to the detail screen, a speed-up or a training or upgrade request on
 * TeamManagmentScreen. The thinking flag holds the card in a loader-only state while a server
 * request for this cyclist is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Selrolor.Belvinia.Protocol;
using Selrolor.Belvinia.Entities;
using TdF.Localization;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using Selrolor.TdF.Logging;
using TdF.Player;
using TMPro;
using Selrolor.TdF;

public partial class CyclistCardView: MonoBehaviour
{
	public RectTransform cardRect;
	public RectTransform innerPanelRect;
	public CanvasGroup canvasGroup;
	/// <summary>
	/// Model currently shown; buildCard replaces it, and update() does nothing while it is null.
	/// </summary>
	public CyclistData cyclistModel;

	/// <summary>
	/// Captured in Start from the inner panel's world position, not its local position.
	/// </summary>
	public Vector2 initInerPosition;
	public Button actionButton;
	/// <summary>
	/// HideAllStates turns off most of these, but not notAllowedExchangeButton, infoFrontButton,
	/// infoFrontIcon or leaderBadge, which only change where set explicitly.
	/// </summary>
	public GameObject replaceButton, buyButton, sellButton, assignButton, exchangeButton, notAllowedExchangeButton, trainButton, infoButton, infoFrontButton, infoFrontIcon, leaderBadge;

	[SerializeField] private GameObject trainLockedButton;
	public GameObject trainingButton;
	public GameObject trainingCompleteButton;
	[SerializeField] private TextMeshProUGUI trainingCompleteButtonText;

	/// <summary>
	/// notAllowed and checkIcon are the two overlay icons; notAllowedState and setSelectedState
	/// show one of them together with foregroundContainer.
	/// </summary>
	public GameObject notAllowed, checkIcon, energyContainer;
	public Image energyBar;
	public TextMeshProUGUI
		labelName;
	public Image labelNameBg;

	[SerializeField] private Image labelLevelBottomBg;
	[SerializeField] private TextMeshProUGUI labelLevelBottom;

    public TextMeshProUGUI labelValue;
    public Image labelValueBg;

    [SerializeField] private GameObject IcoGroup;
	public GameObject sprinterIco, roulerIco, baroudeurIco, climberIco;

    /// <summary>
    /// SetComposition assigns sprites from the chosen ColorData entry to every image in these
    /// lists.
    /// </summary>
    public List<Image> ForegroundShapes, BackgroundShapes, BackgroundGradientsShapes;

    [SerializeField] private List<Image> outlineShapes;

	/// <summary>
	/// One visual theme of the card; SetComposition copies its sprites, text colour and
	/// name-background switch onto the card's images and labels.
	/// </summary>
	[Serializable]
	public class ColorData
	{
		public Sprite BackgroundCard, BackgroundGradient;
		public Color TextColor;
        public Sprite StarFill;
        public Sprite CardValueBg;
        public Sprite CyclistNameBg;
        public bool nameHasBg;
	}

    /// <summary>
    /// Indexed by the colour index from buildCard, which is the star count plus 0, 6 or 12 for
    /// bronze, silver or gold, so the list must reach the highest index those can produce.
    /// </summary>
    public List<ColorData> ListColorData;

    public List<Image> specialityIcons;

    public List<Sprite> ListSpriteType;

    public TextMeshProUGUI actionButtonLabel;
	internal bool isBought; // whether the cyclist is bought
    internal bool inChange; // whether the cyclist is selected for change
    internal bool repleceable; // whether the cyclist can be replaced
    internal bool inCurrentTeam; // whether the cyclist is currently in your team

    public TextMeshProUGUI timerLabel;
    [SerializeField] private TextMeshProUGUI trainingLevelLabel;
    [SerializeField] private TextMeshProUGUI trainingLabel;
    [SerializeField] private TextMeshProUGUI trainingSpeedUpCostLabel;
    [SerializeField] private Image trainingSpeedUpIcon;
    [SerializeField] private TextMeshProUGUI trainingSpeedUpFreeLabel;
    [SerializeField] private TextMeshProUGUI trainingLockedReachLevelLabel;

    public TextMeshProUGUI LabelNotAllowed;
    [SerializeField] private GameObject starsGroup;
    [SerializeField] private StarView[] starList;

    /// <summary>
    /// Every text under the card, cached once; buildCard recolours all of them except four labels
    /// it skips by object name.
    /// </summary>
    private TextMeshProUGUI[] textMeshList;

    /// <summary>
    /// updateState treats entries 0 and 1 as bike-upgrade glows and the rest as training glows.
    /// </summary>
    [SerializeField] private List<GameObject> tutorialUpgradeButtonGlow;

    public Material whiteFontMaterial;
    public Material regularMaterial;

    private int trainingSlotId = 1;
    /// <summary>
    /// Countdown to the next poll, shared by the training and bike-upgrade pollers; buildCard sets
    /// it to zero so the next Update polls at once.
    /// </summary>
    private float updateStateTimer = 1.0f;

    public GameObject foregroundContainer;

    public Image flagImage;

    public GameObject ImageCyclistBackground;

    public Image ImageCyclist;
    public bool inTemSet;

    internal bool isAbleToTraining;
	internal bool training;
    internal bool trainingComplete;
    /// <summary>
    /// True between startThinking and stopThinking; updateState stops right after hiding every
    /// option while it is set, and CardTapped ignores training taps.
    /// </summary>
    private bool thinking;
	/// <summary>
	/// When set, updateState leaves every option hidden and returns.
	/// </summary>
	internal bool noButton;
    /// <summary>
    /// Only written by hide, show, forceHide and forceShow.
    /// </summary>
    internal bool Shown;

    public bool IsForBike;
    public bool IsForBikeUpgrade;
    public bool IsForTraining;
    public bool IsForScoutingPopup;
    public bool isSellingEnabled;
    public bool forMoraleSelect;
    public bool forMoraleScreen;

    public bool IsForShowingMoreInfo;
    public bool IsForShowingMoreInfoOnFront;

    public TextMeshProUGUI MaxLevelLabel;

    [SerializeField] private GameObject bikeLevelValueGroup;
    [SerializeField] private TextMeshProUGUI bikeLevelValueLabel;
    /// <summary>
    /// Filled by buildCard: lvl holds the star count, lvlOverall the card level (1 without training
    /// data), lvlLabel the overall value and lvlBike the bike upgrade level.
    /// </summary>
    private float lvl;
    private float lvlOverall;
    private float lvlLabel;
    private int lvlBike;

    /// <summary>
    /// Latest training for this cyclist found by the poll; reset clears it.
    /// </summary>
    private TrainingState currentTrainingState;
    [SerializeField] private GameObject trainingLoader;
    /// <summary>
    /// Together with trainingComplete it stops finishTraining from rerunning on every poll once the
    /// countdown has ended; reset clears it.
    /// </summary>
    private bool isTrainingFinished;

    private BikeUpgradeData currentBikeUpgradeState;
    [SerializeField] private GameObject bikeGroup;
    [SerializeField] private TextMeshProUGUI bikeCaptionLabel;

    [SerializeField] private TextMeshProUGUI bikeLevelCaptionLabel;
    [SerializeField] private Image bikeFrontWheelImage;
    [SerializeField] private Image bikeRearWheelImage;
    [SerializeField] private Image bikeFrameImage;
    [SerializeField] private Image bikeShifterImage;
    [SerializeField] private Image bikePedalImage;

    private void Awake()
	{
        // The loader starts hidden and appears only through startThinking.
        this.trainingLoader.SetActive(false);
        this.noButton = false;
        // Caching here lets buildCard recolour texts even if it is called before Start.
        this.textMeshList = this.GetComponentsInChildren<TextMeshProUGUI>();
	}

	private void Start()

	{
        if (this.textMeshList == null)
        {
            this.textMeshList = this.GetComponentsInChildren<TextMeshProUGUI>();
        }

        // Recorded in Start, so it reflects the panel's position on the first frame rather than
        // any later move.
        this.initInerPosition = this.innerPanelRect.position;
        this.inChange = false;
    }

    void Update()
    {
        // Both run every frame, but each returns at once unless its own mode flag is set.
        UpdateTrainingState();
        UpdateBikeUpgradeState();
    }

    private void OnDestroy()
    {
        // Drops the image references when the card is destroyed.
        flagImage = null;
        ImageCyclist = null;
    }

    private void UpdateTrainingState()
    {
        if (this.IsForTraining)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is zero.
            this.updateStateTimer -= Time.unscaledDeltaTime;

            if (this.updateStateTimer <= 0.0f)
            {
                // Throttles the poll to roughly once per second.
                this.updateStateTimer = 1.0f;

                List<TrainingState> states = TrainingManager.Instance.GetCurrentTrainings();

                for (int i = 0; i < states.Count; i++)
                {
                    // Each pass repeats the same search, so the result is the training whose
                    // CyclistId matches, or null; when the list is empty the loop body never runs
                    // and the previous state is kept.
                    this.currentTrainingState = states.Find((TrainingState t) => t.CyclistId == this.cyclistModel.StaticData.CyclistId);
                }

                // Set when this cyclist's id is in the manager's list of ongoing requests; the
                // loader is toggled only when this differs from the current thinking flag.
                bool weAreWaitingForServerForThisCyclist = false;
                for (int i = 0; i < TrainingManager.Instance.CyclistIdWithOngoingRequests.Count; i++)
                {
                    if (TrainingManager.Instance.CyclistIdWithOngoingRequests[i] == this.cyclistModel.StaticData.CyclistId)
                    {
                        weAreWaitingForServerForThisCyclist = true;
                    }
                }

                if (weAreWaitingForServerForThisCyclist && !this.thinking)
                {
                    startThinking();
                }
                else if(!weAreWaitingForServerForThisCyclist && this.thinking)
                {
                    stopThinking();
                }

                if (this.currentTrainingState != null)
                {
                    // A training counts as running only with more than 2 seconds left, the same
                    // threshold CardTapped uses before offering a speed-up.
                    if (!this.training && this.currentTrainingState.RemainingTimeInSeconds > 2)
                    {
                        this.training = true;
                        this.updateState();
                    }

                    // Once the countdown reaches zero, finishTraining runs once; after that both
                    // guard flags are true and later polls skip it.
                    if (this.currentTrainingState.RemainingTimeInSeconds <= 0)
                    {
                        if (!this.isTrainingFinished || !this.trainingComplete)
                        {
                            this.finishTraining();
                        }
                    }

                    // Hours do not wrap at a day: 90061 seconds is 1 day 1 h 1 min 1 s, shown as
                    // "25:01:01"; D2 pads to at least two digits, so 100 hours or more shows
                    // three.
                    TimeSpan t = TimeSpan.FromSeconds(this.currentTrainingState.RemainingTimeInSeconds);

                    this.timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                                t.Days * 24 + t.Hours,
                                                t.Minutes,
                                                t.Seconds);

                    int speedUpPrice = this.currentTrainingState.CurrentSpeedUpPrice;
                    this.trainingSpeedUpCostLabel.text = speedUpPrice.ToString();

                    // A positive price shows the cost and currency icon; zero or less shows the
                    // free label instead.
                    this.trainingSpeedUpCostLabel.gameObject.SetActive(speedUpPrice > 0);
                    this.trainingSpeedUpIcon.gameObject.SetActive(speedUpPrice > 0);
                    this.trainingSpeedUpFreeLabel.gameObject.SetActive(speedUpPrice <= 0);
                }
                else
                {
                    // Without a matching training, the buttons are rebuilt on every poll so the
                    // card follows server changes.
                    this.updateState();
                }
            }
        }
    }

    private void UpdateBikeUpgradeState()
    {
        if (this.IsForBikeUpgrade)
        {
            this.updateStateTimer -= Time.unscaledDeltaTime;

            // Asks the team management screen whether an upgrade request is pending; this relies
            // on both screen-manager casts succeeding.
            bool weAreWaitingForServerForUpgrade = ((ScreenManager.Instance as TDFScreenManager).TeamManagment as TeamManagmentScreen).IsWaitingForServer();
            if (weAreWaitingForServerForUpgrade)
            {
                // Holding the timer at zero while waiting makes the poll run on the first frame
                // after the wait ends.
                this.updateStateTimer = 0.0f;
            }

            if (this.updateStateTimer <= 0.0f && !weAreWaitingForServerForUpgrade)
            {
                this.updateStateTimer = 1.0f;

                List<BikeUpgradeData> bikeUpgradeDatas = BikeManager.Instance.GetOngoingUpgrades();
                for(int i = 0; i < bikeUpgradeDatas.Count; i++)
                {
                    // Same repeated search as the training poll; an empty list leaves the previous
                    // upgrade state in place.
                    this.currentBikeUpgradeState = bikeUpgradeDatas.Find((BikeUpgradeData t) => t.GetCyclistId() == this.cyclistModel.StaticData.CyclistId);
                }

                if (this.currentBikeUpgradeState != null)
                {
                    // Bike upgrades reuse the training, trainingComplete and isTrainingFinished
                    // flags, so the two modes must not be active on one card at the same time.
                    if (!this.training && this.currentBikeUpgradeState.RemainingTimeInSeconds > 2)
                    {
                        this.training = true;
                        this.updateState();
                    }

                    if (this.currentBikeUpgradeState.RemainingTimeInSeconds <= 0)
                    {
                        if (!this.isTrainingFinished || !this.trainingComplete)
                        {
                            this.finishTraining();
                        }
                    }

                    TimeSpan t = TimeSpan.FromSeconds(this.currentBikeUpgradeState.RemainingTimeInSeconds);

                    this.timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                                t.Days * 24 + t.Hours,
                                                t.Minutes,
                                                t.Seconds);

                    // Unlike training, the price comes from SpeedUpPrice on the upgrade data.
                    int speedUpPrice = this.currentBikeUpgradeState.SpeedUpPrice;
                    this.trainingSpeedUpCostLabel.text = speedUpPrice.ToString();

                    this.trainingSpeedUpCostLabel.gameObject.SetActive(speedUpPrice > 0);
                    this.trainingSpeedUpIcon.gameObject.SetActive(speedUpPrice > 0);
                    this.trainingSpeedUpFreeLabel.gameObject.SetActive(speedUpPrice <= 0);
                }
                else
                {
                    this.updateState();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the card only for cyclists in the player's bought list; unbought cards keep their
    /// current display.
    /// </summary>
    public void update()

	{
        if (this.cyclistModel == null)
        {
            return;
        }

        this.isBought = PlayerInventory.Instance.BoughtCyclistsIds.Contains(cyclistModel.StaticData.CyclistId);
		if (this.isBought)
		{
			this.buildCard(this.cyclistModel);
        }
	}

	public void ShowEnergy()
	{
		this.energyContainer.SetActive(true);
	}

	public void ShowBottomLevelValue()
	{
		if (this.labelLevelBottomBg != null)
		{
            this.labelLevelBottomBg.gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Truncates to tenths before animating: 0.87 gives FloorToInt(8.7) = 8, so 0.8; DOKill stops
	/// any running fill tween so the new one replaces it.
	/// </summary>
	public void UpdateEnergy(float value, float time = 0.2f, float delay = 0)
	{
		const float mod = 10;
		value = Mathf.FloorToInt(value * mod) / mod;

		this.energyBar.DOKill();
		this.energyBar.DOFillAmount(value, time).SetDelay(delay);
	}

    /// <summary>
    /// Hides all CyclistCardViews options.
    /// </summary>
    public void HideAllStates()
    {
        // The bottom level background is optional, so it is null-checked here and in the other
        // places it is used.
        if (this.labelLevelBottomBg != null)
        {
            this.labelLevelBottomBg.gameObject.SetActive(false);
        }

        this.replaceButton.SetActive(false);
        this.buyButton.SetActive(false);
        this.sellButton.SetActive(false);
        this.assignButton.SetActive(false);
        this.exchangeButton.SetActive(false);
        this.trainButton.SetActive(false);
        this.infoButton.SetActive(false);
        this.trainLockedButton.SetActive(false);
        this.trainingButton.SetActive(false);
        this.trainingCompleteButton.SetActive(false);
        this.notAllowed.SetActive(false);
        this.checkIcon.SetActive(false);
        this.energyContainer.SetActive (false);
        // The max-level label sits inside its own container, so the parent is hidden too.
        this.MaxLevelLabel.gameObject.SetActive(false);
        this.MaxLevelLabel.transform.parent.gameObject.SetActive(false);
    }

    public void updateState()
	{
        // Starting from all-hidden means each branch below only has to enable its own button.
        HideAllStates();

        if (this.noButton)
        {
            return;
        }

        // While a request is pending, the loader shown by startThinking is the only visible state.
        if (this.thinking)
        {
            return;
        }

        this.trainingLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TRAIN");
        this.trainingCompleteButtonText.text = LocalizationManager.Instance.GetLocalizedString("ID_COMPLETE_TRAINING");

        // Mathf.Round rounds halves to even, so a value of 72.5 shows 72 and 73.5 shows 74.
        this.labelValue.text = this.IsForBike ? this.lvlBike.ToString() : Mathf.Round(this.lvlLabel).ToString();

        this.infoFrontButton.SetActive(this.IsForShowingMoreInfoOnFront);
        this.infoFrontIcon.SetActive(this.IsForShowingMoreInfoOnFront);

        // Bike mode swaps the portrait, stars, type icons and bike level for the assembled bike
        // picture.
        this.IcoGroup.SetActive(!this.IsForBike);
        this.bikeLevelValueGroup.SetActive(!this.IsForBike);
        this.bikeLevelValueLabel.gameObject.SetActive(!this.IsForBike);
        this.ImageCyclist.gameObject.SetActive(!this.IsForBike);
        this.ImageCyclistBackground.gameObject.SetActive(!this.IsForBike);
        this.starsGroup.SetActive(!this.IsForBike);
        this.bikeGroup.SetActive(this.IsForBike);

        if (this.IsForBike)
        {
            // Each part's sprite is chosen by that part's current level; the wheel sprite is used
            // for both wheels.
            BikePartItem wheel = GameDataManager.Instance.BikeStaticData.GetPart(BikePartType.WHEEL, this.cyclistModel.BikeData.GetCurrentLevel(BikePartType.WHEEL));
            BikePartItem frame = GameDataManager.Instance.BikeStaticData.GetPart(BikePartType.FRAME, this.cyclistModel.BikeData.GetCurrentLevel(BikePartType.FRAME));
            BikePartItem shifter = GameDataManager.Instance.BikeStaticData.GetPart(BikePartType.SHIFTER, this.cyclistModel.BikeData.GetCurrentLevel(BikePartType.SHIFTER));
            BikePartItem pedal = GameDataManager.Instance.BikeStaticData.GetPart(BikePartType.PEDAL, this.cyclistModel.BikeData.GetCurrentLevel(BikePartType.PEDAL));

            SpriteLoader.LoadSprite(this.bikeFrontWheelImage, wheel.BundleName, wheel.ImageName);
            SpriteLoader.LoadSprite(this.bikeRearWheelImage, wheel.BundleName, wheel.ImageName);
            SpriteLoader.LoadSprite(this.bikeFrameImage, frame.BundleName, frame.ImageName);
            SpriteLoader.LoadSprite(this.bikeShifterImage, shifter.BundleName, shifter.ImageName);
            SpriteLoader.LoadSprite(this.bikePedalImage, pedal.BundleName, pedal.ImageName);

            // The name colour was set by SetComposition, so the bike captions follow the card
            // theme.
            this.bikeCaptionLabel.color = this.bikeLevelCaptionLabel.color = labelName.color;
        }

        // The first matching flag in this chain decides the button, so the order is the priority
        // between modes.
        if (this.IsForShowingMoreInfo)
        {
            this.actionButtonLabel.text = "info";
            this.infoButton.SetActive(true);
        }
        else if (this.IsForBikeUpgrade)
        {
            this.trainingLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_UPGRADE");
            BikeUpgradeData upgradeData = BikeManager.Instance.GetOngoingUpgrades().Find((BikeUpgradeData u) => u.GetCyclistId() == this.cyclistModel.StaticData.CyclistId);
            if (upgradeData != null)
            {
                // The upgrade counts as running while its grant time is more than one second after
                // server time; otherwise the card is marked complete here without waiting for the
                // next poll.
                if (upgradeData.DateOfGrantingUpgrade - new TimeSpan(0, 0, 1) > ServerTime.Now)
                {
                    this.actionButtonLabel.text = "training";
                    this.trainingButton.SetActive(true);
                }
                else
                {
                    this.training = false;
                    this.trainingComplete = true;
                    this.isTrainingFinished = true;
                    this.actionButtonLabel.text = "trainingComplete";
                    this.trainingCompleteButton.SetActive(true);
                }
            }
			else if(BikeManager.Instance.DoesBikeHaveMaxLevel(this.cyclistModel.BikeData))
			{
                this.MaxLevelLabel.gameObject.SetActive(true);
                this.MaxLevelLabel.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                // A positive count of missing parts shows the locked button with that count in
                // place of "{1}".
                int amountMissing = BikeManager.Instance.CantAffordUpgradeBecauseOfBikeParts(this.cyclistModel);
                if (amountMissing > 0)
                {
                    this.trainingLockedReachLevelLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_BIKE_UPGRADE_NOT_POSSIBLE_PARTS_NEEDED").Replace("{1}", amountMissing.ToString());
                    this.trainLockedButton.SetActive(true);
                }
                else
                {
                    this.actionButtonLabel.text = "isAbleToTraining";
                    this.trainButton.SetActive(true);
                    // The target level is one above the current overall upgrade level, so level 4
                    // shows 5.
                    this.trainingLevelLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TRAIN_TO_LEVEL").Replace("{1}", (this.cyclistModel.BikeData.GetOverallUpgradesLevel() + 1).ToString());
                }
            }
        }
        else if (this.IsForScoutingPopup)
        {
            // Scouting cards get no option, and their button component is switched off.
            this.actionButton.enabled = false;
        }
        else if (this.forMoraleSelect)
        {
            this.assignButton.SetActive(true);
            this.actionButtonLabel.text = "isBought";
            this.actionButton.enabled = true;
        }
        else if (this.isSellingEnabled)
        {
            this.sellButton.SetActive(false);
            this.actionButtonLabel.text = "isSold";
            this.actionButton.enabled = true;
        }
        else if (this.training)
        {
            this.actionButtonLabel.text = "training";
            this.trainingButton.SetActive(true);
        }
        else if(this.trainingComplete)
        {
            this.actionButtonLabel.text = "trainingComplete";
            this.trainingCompleteButton.SetActive(true);
        }
        else if (this.isAbleToTraining)
        {
            // Benefits can be null; the label below then falls back to level "2".
            TrainingBenefits benefits = TrainingManager.Instance.GetNextLevelBenefitsForCyclist(this.cyclistModel.StaticData.CyclistId);


            if (cyclistModel != null && TrainingManager.Instance.DoesCyclistHaveMaxLevel(this.cyclistModel.StaticData.CyclistId, this.cyclistModel.StaticData.LeagueLevel))
            {                
                // At max level the label replaces the train button.
                this.MaxLevelLabel.gameObject.SetActive(true);
                this.MaxLevelLabel.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                this.actionButtonLabel.text = "isAbleToTraining";
                this.trainButton.SetActive(true);
                this.trainingLevelLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TRAIN_TO_LEVEL").Replace("{1}", benefits != null ? benefits.CardLevel.ToString() : "2");
            }
        }
        else if (this.inTemSet)
        {
            this.actionButtonLabel.text = "inTemSet";
            this.replaceButton.SetActive(true);
        }
        else if (this.inCurrentTeam)
        {
            this.actionButtonLabel.text = "In your team";
            this.exchangeButton.SetActive(true);
        }
        else if (this.repleceable)
        {
            this.actionButtonLabel.text = "Replace";
            this.assignButton.SetActive(true);
        }
        else if (this.inChange)
        {
            this.actionButtonLabel.text = "inChange";
            this.actionButton.enabled = false;
        }
        else if (this.isBought)
		{
			// Bought cards offer assignment; unbought cards fall through to the buy button.
			this.assignButton.SetActive(true);
            this.buyButton.SetActive(false);
            this.actionButtonLabel.text = "isBought";
        }
		else
		{
			this.actionButtonLabel.text = "!isBought";
            this.replaceButton.SetActive(false);
            this.buyButton.SetActive(true);
            // Overwrites the text just set, so the label ends up showing the cyclist's cost.
            this.actionButtonLabel.text = this.cyclistModel.StaticData.Cost.ToString();
        }

        // Both flags are constant false, so every tutorial glow is switched off whenever the state
        // is rebuilt.
        bool showBikeTutorial = false;
        bool showTrainTutorial = false;

        if (this.tutorialUpgradeButtonGlow != null)
        {
            for (int i = 0; i < this.tutorialUpgradeButtonGlow.Count; ++i)
            {
                var tutorialUpgradeButtonGlowItem = this.tutorialUpgradeButtonGlow[i];

                if (tutorialUpgradeButtonGlowItem != null)
                {
                    if (i <= 1)
                    {
                        tutorialUpgradeButtonGlowItem.SetActive(showBikeTutorial);
                    }
                    else
                    {
                        tutorialUpgradeButtonGlowItem.SetActive(showTrainTutorial);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike HideAllStates, this leaves the not-allowed and check icons, the energy bar and the
    /// bottom level label as they are.
    /// </summary>
    internal void startThinking()
    {
        this.trainingLoader.SetActive(true);
        this.thinking = true;

        /* deactivates all state buttons */
        this.replaceButton.SetActive(false);
        this.buyButton.SetActive(false);
        this.sellButton.SetActive(false);
        this.assignButton.SetActive(false);
        this.exchangeButton.SetActive(false);
        this.trainButton.SetActive(false);
        this.infoButton.SetActive(false);
        this.trainLockedButton.SetActive(false);
        this.trainingButton.SetActive(false);
        this.trainingCompleteButton.SetActive(false);

        this.MaxLevelLabel.gameObject.SetActive(false);
        this.MaxLevelLabel.transform.parent.gameObject.SetActive(false);
    }

    internal void stopThinking()
    {
        this.trainingLoader.SetActive(false);
        this.thinking = false;
        // Clearing the flag first matters, since updateState returns early while thinking is set.
        this.updateState();
    }

    /// <summary>
    /// Full rebuild: icons, images, theme, labels and stars, ending in updateState so the button
    /// choice sees the new model and cleared flags; isPlayerCyclist is not read here.
    /// </summary>
    public void buildCard(CyclistData _cyclistModel, bool isPlayerCyclist = true)
    {
        // Icons are reset only when sprinterIco is assigned, but the switch below calls SetActive
        // on all four without that check.
        if (this.sprinterIco != null)
		{
			this.sprinterIco.SetActive(false);
			this.roulerIco.SetActive(false);
			this.baroudeurIco.SetActive(false);
			this.climberIco.SetActive(false);
		}

        // Flag and portrait are loaded by bundle name with the nationality and portrait keys from
        // static data.
        SpriteLoader.LoadSprite(this.flagImage, "flagssmall-gfx", _cyclistModel.StaticData.Nationality);
        SpriteLoader.LoadSprite(this.ImageCyclist, "portraits-gfx", _cyclistModel.StaticData.Portrait);

        /* storing the model */

        this.cyclistModel = _cyclistModel;

        // Clearing the flags and zeroing the timer lets the next poll, in training or bike mode,
        // work them out again at once.
        this.training = false;
        this.trainingComplete = false;
        this.updateStateTimer = 0.0f;

        switch (this.cyclistModel.StaticData.Type)
        {
            // UNKNOWN and any unlisted type fall back to the sprinter icon.
            case CyclistType.UNKNOWN:
                this.sprinterIco.SetActive(true);
                break;

            case CyclistType.SPRINTER:
                this.sprinterIco.SetActive(true);
                break;

            case CyclistType.BAROUDEUR:
                this.baroudeurIco.SetActive(true);
                break;

            case CyclistType.ROULEUR:
                this.roulerIco.SetActive(true);
                break;

            case CyclistType.CLIMBER:
                this.climberIco.SetActive(true);
                break;

            default:
                this.sprinterIco.SetActive(true);
                break;
        }

        /* logic */
        this.isBought = PlayerInventory.Instance.BoughtCyclistsIds.Contains(cyclistModel.StaticData.CyclistId);

        this.foregroundContainer.SetActive(false);

        //colors
        int colorIndex = 0;
        // No training data means zero stars, which also picks the first theme of the league.
        int starLevel = this.cyclistModel.TrainingData == null ? 0 : this.cyclistModel.TrainingData.Stars; ;
        Material material = this.regularMaterial;

        // Silver with 2 stars gives index 8 and gold with 0 stars gives 12; any league other than
        // these three keeps index 0 whatever the stars.
        if (cyclistModel.StaticData.LeagueLevel == LeagueCategory.BRONZE)
        {
            colorIndex = starLevel;
        }
        else if (cyclistModel.StaticData.LeagueLevel == LeagueCategory.SILVER)
        {
            colorIndex = starLevel + 6;
        }
        else if (cyclistModel.StaticData.LeagueLevel == LeagueCategory.GOLD)
        {
            colorIndex = starLevel + 12;
        }

        if (this.textMeshList == null)
        {
            this.textMeshList = this.GetComponentsInChildren<TextMeshProUGUI>();
        }

        foreach (TextMeshProUGUI textMesh in this.textMeshList)
        {
            // Texts with these four object names keep their own colour and material; every other
            // text takes the theme colour and the regular material.
            if (textMesh.name != "label_value" && textMesh.name != "label_level" && textMesh.name != "BikeLevelLabel"&& textMesh.name != "BikeLevelValue")
            {
                textMesh.color = ListColorData[colorIndex].TextColor;
                textMesh.fontMaterial = material;
            }
        }

        /* name */
        this.labelName.text = this.cyclistModel.Name;

        /* value */
        this.lvl = this.cyclistModel.TrainingData == null ? 0 : this.cyclistModel.TrainingData.Stars;
        // Without training data the card level defaults to 1, while the star count defaults to 0.
        this.lvlOverall = this.cyclistModel.TrainingData == null ? 1 : this.cyclistModel.TrainingData.CardLevel;
        this.lvlLabel = this.cyclistModel.GetOverallValue();
        this.lvlBike = this.cyclistModel.BikeData.GetOverallUpgradesLevel();

        this.bikeLevelValueLabel.text = this.lvlBike.ToString();

        // Same value choice as in updateState, which writes this label again at the end of the
        // build.
        this.labelValue.text = this.IsForBike ? this.lvlBike.ToString() : Mathf.Round(this.lvlLabel).ToString();

        for(int i = 0; i < this.starList.Length; i++)
        {
            // Star i is filled when i <= lvl - 1, so 3 stars fill indices 0, 1 and 2 and leave the
            // rest empty.
            if (i <= lvl - 1f)
            {
                this.starList[i].fill();
            }
            else
            {
                this.starList[i].unfill();
            }
        }

        // Applied after the stars are set, since SetComposition swaps the filled-star sprite of
        // each StarView.
        this.SetComposition(colorIndex, false);

        if (this.labelLevelBottom != null)
        {
            // The localized "ID_LEVEL" string plus a space and the card level, for example that
            // word followed by " 3".
            this.labelLevelBottom.text = LocalizationManager.Instance.GetLocalizedString("ID_LEVEL") + " " + this.lvlOverall.ToString();
        }

        this.updateState();
	}

	/* hides the card */
	internal void hide()
	{
        // Only the Shown flag changes here; the GameObject and its alpha are untouched.
        Shown = false;
	}
    /* shows the card */
    internal void show()
    {
        Shown = true;

    }
    /* forces hide ignoring the previous states */
    internal void forceHide()
    {
        // Deactivates the card and lowers its alpha; forceShow restores the alpha to 1.
        base.gameObject.SetActive(false);
        Shown = false;
        canvasGroup.alpha = 0.3f;
    }

    internal void forceShow()
    {
        base.gameObject.SetActive(true);
        Shown = true;
        canvasGroup.alpha = 1;
    }
    /* sets not allowed state */
    internal void notAllowedState()
    {
        // Shows the not-allowed overlay but leaves the button enabled, so the card can still be
        // tapped.
        this.checkIcon.SetActive(false);
        this.notAllowed.SetActive(true);
        this.foregroundContainer.SetActive(true);

        this.actionButton.enabled = true;
    }

    internal void removeNotAllowedState()
    {
        this.notAllowed.SetActive(false);
        this.foregroundContainer.SetActive(false);
    }
    /* sets selected state */
    internal void setSelectedState()
    {
        // Shows the check overlay and disables the button, so a selected card can't be tapped
        // again.
        this.notAllowed.SetActive(false);
        this.checkIcon.SetActive(true);
        this.foregroundContainer.SetActive(true);

        this.actionButton.enabled = false;
    }

    /// <summary>
    /// Hides the overlay container and re-enables the button; checkIcon itself is not turned off
    /// here.
    /// </summary>
    internal void removeSelectedState()
    {
        this.foregroundContainer.SetActive(false);
        this.actionButton.enabled = true;
    }

    internal void ShowBusy()
    {
        // Only cyclists busy with a tour are marked, and never in morale selection.
        if (this.cyclistModel.IsBusyWithTour() && !this.forMoraleSelect)
        {
            this.notAllowedState();

            if (this.LabelNotAllowed != null)
            {
                // HideAllStates also hides notAllowed, so it is turned back on right after.
                this.HideAllStates();
                this.notAllowed.SetActive(true);

                if (this.cyclistModel.IsBusyWithTour())
                {
                    this.LabelNotAllowed.text = LocalizationManager.Instance.GetLocalizedString("ID_BUSY_TOUR");
                    this.notAllowedExchangeButton.SetActive(false);
                }
            }
        }
    }

    internal void OverrideBikeLevel(int bikeLevel)
    {
        // Replaces the shown bike level until the next buildCard rewrites it.
        this.bikeLevelValueLabel.text = bikeLevel.ToString();
    }

    internal void OverrideOverallLevel(int overallLevel)
    {
        // updateState writes this label again, so the override lasts only until the next state
        // rebuild.
        this.labelValue.text = overallLevel.ToString();
    }

    public Vector3 GetCardPosition(out float widthOfRectangle)
    {
        // On screens wider than 1.95:1, each corner's x offset from screen centre is stretched by
        // aspect / 1.95, while y and z are kept.
        float aspectRatio = (float) Screen.width / (float) Screen.height;

        Vector3[] corners = new Vector3[4];
        cardRect.GetWorldCorners(corners);

        Vector3 middlePosition = Vector3.zero;
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        for (int i = 0; i < corners.Length; ++i)
        {
            const float dynamicAspectRatio = 1.95f;

            // At 2400x1080 the aspect ratio is about 2.222 and the factor about 1.14, so a corner
            // at x = 1500 maps to (1500 - 1200) * 1.14 + 1200 ≈ 1542; Screen.width / 2 uses
            // integer division.
            float x = ((corners[i].x - Screen.width / 2) * (aspectRatio > dynamicAspectRatio ? aspectRatio / dynamicAspectRatio : 1)) + Screen.width / 2;
            middlePosition += new Vector3(x, corners[i].y, corners[i].z);

            if (x < minX)
            {
                minX = x;
            }

            if (x > maxX)
            {
                maxX = x;
            }
        }

        // The width is returned as a fraction of screen width, and the position as the mean of the
        // four adjusted corners.
        widthOfRectangle = (maxX - minX) / Screen.width;

        return middlePosition / corners.Length;
    }


    private void SetComposition(int compositionId, bool canBeTrained)
    {
        // Outline shapes are always hidden whenever a theme is applied.
        foreach (Image outlineShape in this.outlineShapes)
        {
            outlineShape.gameObject.SetActive(false);
        }

        foreach (Image foregroundShape in ForegroundShapes)
        {
            // Foreground and background shapes both receive the BackgroundCard sprite.
            foregroundShape.sprite = ListColorData[compositionId].BackgroundCard;
        }

        foreach (Image backgroundShape in BackgroundShapes)
        {
            backgroundShape.sprite = ListColorData[compositionId].BackgroundCard;
        }

        foreach (Image gradientShape in BackgroundGradientsShapes)
        {
            gradientShape.sprite = ListColorData[compositionId].BackgroundGradient;
        }

        foreach (Image image in specialityIcons)
        {
            image.color = ListColorData[compositionId].TextColor;
        }

        for (int i = 0; i < this.starList.Length; i++)
        {
            this.starList[i].filled.sprite = ListColorData[compositionId].StarFill;
        }

        this.bikeLevelValueLabel.color =
            this.labelValue.color = this.labelName.color = this.MaxLevelLabel.color = ListColorData[compositionId].TextColor;

        this.labelNameBg.sprite = ListColorData[compositionId].CyclistNameBg;
        // Themes without a name background keep the sprite assigned but disable the image.
        this.labelNameBg.enabled = ListColorData[compositionId].nameHasBg;
        this.labelValueBg.sprite = ListColorData[compositionId].CardValueBg;

        if (this.labelLevelBottomBg != null && this.labelLevelBottom != null)
        {
            this.labelLevelBottomBg.sprite = ListColorData[compositionId].CyclistNameBg;
            this.labelLevelBottomBg.enabled = ListColorData[compositionId].nameHasBg;
            this.labelLevelBottom.color = ListColorData[compositionId].TextColor;
        }
    }

    /// <summary>
    /// Routes the tap by the same mode flags as updateState; the visible button tells which action
    /// applies.
    /// </summary>
    public void CardTapped()
	{
		if (this.IsForShowingMoreInfo)
		{
            this.ShowCyclistDetailScreen();
        }
		else if (this.IsForBikeUpgrade)
		{
            // At max bike level the request is still sent, with the cyclist and no upgrade state.
            if (BikeManager.Instance.DoesBikeHaveMaxLevel(this.cyclistModel.BikeData))
			{
                TeamManagmentScreen.TryToUpgradeBike(null, this.cyclistModel);
            }
			else if (this.trainingCompleteButton.gameObject.activeSelf)
			{
                this.SeeBikeBenefits();
            }
            else if(this.trainingButton.gameObject.activeSelf && this.currentBikeUpgradeState != null && this.currentBikeUpgradeState.RemainingTimeInSeconds > 2) // Don't attempt to speedup anything if there's less than 2 seconds remaining
			{
				this.SpeedUpBike();
			} 
			else 
			{
                TeamManagmentScreen.TryToUpgradeBike(null, this.cyclistModel);
            }
		}
		else if (this.IsForTraining && !this.thinking)
		{
            if (TrainingManager.Instance.DoesCyclistHaveMaxLevel(this.cyclistModel.StaticData.CyclistId, this.cyclistModel.StaticData.LeagueLevel))
            {
                TeamManagmentScreen.TryToTrainCyclist(null, this.cyclistModel);
            }
            else if (this.trainingCompleteButton.gameObject.activeSelf)
			{
                this.SeeBenefits();
			} 
			else if(this.trainingButton.gameObject.activeSelf && this.currentTrainingState != null) 
			{
				// With 2 seconds or less left, the tap does nothing and the poll completes the
				// training instead.
				if (this.currentTrainingState.RemainingTimeInSeconds > 2) 
				{ // Don't attempt to speedup anything if there's less than 2 seconds remaining
					this.SpeedUp();
				}
			} 
			else 
			{
                TeamManagmentScreen.TryToTrainCyclist(null, this.cyclistModel);
            }
		}
	}

    public void ShowCyclistDetailScreen()
    {
        // Blocked while a mandatory tutorial is running.
        if (!TutorialController.IsMandatoryTutorialInProgress())
        {
            // Bike-upgrade cards open the detail screen on the bike content; every other mode
            // opens it on the attributes.
            CyclistDetailScreen.DetailContent detailContent = this.IsForBikeUpgrade ? CyclistDetailScreen.DetailContent.BIKE : CyclistDetailScreen.DetailContent.ATTRIBUTE;
            ((ScreenManager.Instance as TDFScreenManager).CyclistDetailScreen as CyclistDetailScreen).Setup(cyclistModel, BelviniaManager.Instance.GetCyclistStatisticsData(cyclistModel.StaticData.CyclistId), detailContent);
            // Setup runs before Change, so the detail screen already has its data when it becomes
            // the current screen.
            ScreenManager.Instance.Change((ScreenManager.Instance as TDFScreenManager).CyclistDetailScreen);
        }
    }

    public void finalizeWork()
	{
		// Hides the loader and rebuilds the buttons, then reset drops cached states and rebuilds
		// bought cards.
		this.stopThinking();
		this.reset();
	}

	internal void clear()
	{
		// Same sequence as finalizeWork.
		this.stopThinking();
		this.reset();
	}

    private void finishTraining()
    {
        // Setting both trainingComplete and isTrainingFinished stops the pollers from calling this
        // again on later polls.
        this.training = false;
        this.trainingComplete = true;
        this.isTrainingFinished = true;
        this.trainingButton.gameObject.SetActive(false);
        this.trainingCompleteButton.gameObject.SetActive(true);

        (ScreenManager.Instance as TDFScreenManager).topUI.refresh();
        
		// The rebuild keeps the complete button for plain training cards; bike-upgrade cards work
		// out their button again in their own branch.
		this.updateState();
    }

    public void SeeBenefits()
	{
        // The loader shows until a poll finds this cyclist's id missing from the manager's ongoing
        // requests, which happens within about a second if no request was registered.
        this.startThinking();
        TrainingState trainingState = TrainingManager.Instance.GetCurrentTrainingOfCyclist(this.cyclistModel.StaticData.CyclistId);
        TeamManagmentScreen.TryToTrainCyclist(trainingState, null);
    }
    public void SpeedUp()
    {
        // Same call as SeeBenefits; only the name differs.
        this.startThinking();
        TrainingState trainingState = TrainingManager.Instance.GetCurrentTrainingOfCyclist(this.cyclistModel.StaticData.CyclistId);
        TeamManagmentScreen.TryToTrainCyclist(trainingState, null);
    }

    public void SeeBikeBenefits()
    {
        // Completing and speeding up a bike upgrade send the same request.
        this.SpeedUpBike();
    }
    public void SpeedUpBike()
    {
        // Unlike the training speed-up, no loader is shown here.
        if (this.currentBikeUpgradeState != null)
        {
            TeamManagmentScreen.TryToUpgradeBike(this.currentBikeUpgradeState, null);
        }
        else
        {
            UnityEngine.Debug.LogError("CyclistCardView::SpeedUpBike - currentBikeUpgradeState is null!");
        }
    }

    public void reset()
    {
        // Clearing the cached states makes the next poll look them up again; update() then
        // rebuilds the card only if the cyclist is bought.
        this.isTrainingFinished = false;
        this.currentTrainingState = null;
        this.currentBikeUpgradeState = null;
        this.update();
    }
   
}
