/*
 * Renders one career competition card. buildCard stores the competition state, loads the logo and
 * box sprites, then calls RefreshState. RefreshState sets the lock, coming-soon and progress
 * panels, the accepted-league icons, the performance stars and the labels from PlayerProfile, the
 * player's progress data and the career data. OnEnable runs RefreshState again so the card shows
 * progress that changed while it was hidden; before buildCard has run, stateData is null and the
 * refresh does nothing. GetSlotPosition reports the card's world-space centre and relative width,
 * and ClaimRewardsButtonTapped routes the rewards button through the main button's click handlers.
 */
using System;
using System.Collections.Generic;
using TdF;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CompetitionStepCardView : MonoBehaviour {

    public TextMeshProUGUI careerLabel;
    public TextMeshProUGUI competitionStepLabel;
    public TextMeshProUGUI progressLabel;
    public TextMeshProUGUI warningLabel;
    public TextMeshProUGUI finishToUnlockLabel;

    public Button mainButton;

    public GameObject warningContainer;

    public GameObject lockPanel;
    public GameObject commingSoonPanel;

    public GameObject LetsGoParent;

    public GameObject bronzeAccepted;
    public GameObject silverAccepted;
    public GameObject goldAccepted;

    public Image Logo;
    public Image ImageCompetition;

    [SerializeField]
    private List<StarView> performanceStars;

    [SerializeField]
    private GameObject rewardsAwaitingButton;

    public Image LockImage;

    /// <summary>
    /// Fetched and cached by GetSlotPosition the first time it is needed.
    /// </summary>
    private RectTransform rectTransform;

    /// <summary>
    /// Set by buildCard and read by every refresh; a null value means the card has not been built
    /// yet, so RefreshState returns at once.
    /// </summary>
    private CompetitionStateData stateData;

    [SerializeField]
    private GameObject tutorialGlow;

    private void OnEnable() {
        RefreshState();
    }

    private void OnDestroy() {
        Logo = null;
        ImageCompetition = null;
    }

    private void Init() {
        warningContainer.SetActive(false);
        commingSoonPanel.SetActive(false);
    }

    public void buildCard(CompetitionStateData _stateData) {
        stateData = _stateData;

        //logo icon
        if (stateData.StaticData.LogoImageName != null) {
            // Only a non-null logo name shows the logo and loads it from its own asset bundle; a
            // null name hides the logo object instead.
            Logo.gameObject.SetActive(true);
            SpriteLoader.LoadSprite(Logo, stateData.StaticData.LogoImageAssetBundle, stateData.StaticData.LogoImageName);
        }
        else {
            Logo.gameObject.SetActive(false);
        }

        //main icon
        SpriteLoader.LoadSprite(ImageCompetition, "careersteps-gfx", stateData.StaticData.BoxImageName);

        // Refreshing here sets the state-dependent panels for the new data right away, without
        // waiting for the next OnEnable.
        RefreshState();
    }

    private void RefreshState() {

        if (stateData == null) {
            return;
        }

        warningContainer.SetActive(false);
        rewardsAwaitingButton.SetActive(false);

        // The progress data feeds both the unclaimed-rewards button on locked cards and the star
        // count below.
        LVL1ProgressData lvl1progressData = PlayerProfile.Instance.PlayerProgress.GetLVL1ProgressData();

        // The progress label's parent is hidden by default and shown again only for the
        // competition currently in progress.
        progressLabel.gameObject.transform.parent.gameObject.SetActive(false);

        if (stateData.StaticData.IsActive) {

            commingSoonPanel.SetActive(false);

            // A card is playable only when it is the season's current competition; any other
            // active competition is shown locked.
            if (PlayerProfile.Instance.GetSeasonCurrentCompetitionId() != stateData.StaticData.CompetitionId) {

                CompetitionStaticData currentInProgressCompetition = GameDataManager.Instance.CareerStateData.FindCompetitionStaticData(PlayerProfile.Instance.GetSeasonCurrentCompetitionId());
                // Compares display order. If the current competition comes after this one, this
                // card is already passed, so the past-season text is used and the lock image is
                // hidden; otherwise the card lies ahead and keeps the lock image.
                bool genericMessageLocked = currentInProgressCompetition.Order > stateData.StaticData.Order;
                finishToUnlockLabel.text = LocalizationManager.Instance.GetLocalizedString(genericMessageLocked ? "ID_CAREER_STEP_LOCKED_BECAUSE_OF_SEASONS_PAST" : "ID_CAREER_STEP_LOCKED_BECAUSE_OF_SEASONS");

                LockImage.gameObject.SetActive(!genericMessageLocked);
				
				warningContainer.SetActive(false);
                lockPanel.SetActive(true);

                LetsGoParent.SetActive(false);


                // A locked card can still show the rewards button when its competition has
                // unclaimed rewards.
                rewardsAwaitingButton.SetActive(lvl1progressData.HasAnythingNotClaimedForCompetition(stateData.StaticData.CompetitionId));

            }
            else {
                lockPanel.SetActive(false);
                LetsGoParent.SetActive(true);

                progressLabel.gameObject.transform.parent.gameObject.SetActive(true);
                // Shows completed stages over total: CurrentEtapeNumber 3 with 5 stages reads
                // "2/5", and a value of 0 reads "0/5" rather than "-1/5".
                progressLabel.text = ((stateData.CurrentEtapeNumber > 0) ? (stateData.CurrentEtapeNumber - 1).ToString() : "0") + "/" + stateData.EtapesDataList.Count.ToString();

                if (TutorialController.OUTGAME_TUTORIAL_III && tutorialGlow != null) {
                    tutorialGlow.SetActive(true);
                }
            }

        }
        else {

            commingSoonPanel.SetActive(true);
            LetsGoParent.SetActive(false);
            lockPanel.SetActive(false);
        }

        // All three league icons are cleared first so none left over from a previous refresh
        // remain; the loop then enables only the allowed ones.
        bronzeAccepted.SetActive(false);
        silverAccepted.SetActive(false);
        goldAccepted.SetActive(false);
        

        for (int i = 0; i < stateData.StaticData.AllowedRiders.Count; i++) {
            switch (stateData.StaticData.AllowedRiders[i]) {
                // ANY, and any value not matched by the cases below, enables all three league
                // icons.
                case LeagueCategory.ANY:
                default:
                    bronzeAccepted.SetActive(true);
                    silverAccepted.SetActive(true);
                    goldAccepted.SetActive(true);
                    break;
                case LeagueCategory.BRONZE:
                    bronzeAccepted.SetActive(true);
                    break;
                case LeagueCategory.SILVER:
                    silverAccepted.SetActive(true);
                    break;
                case LeagueCategory.GOLD:
                    goldAccepted.SetActive(true);
                    break;
            }
        }

        // Stars fill from the left. A progress value of 2 with three stars fills the first two and
        // empties the third, and any value at or above the star count fills them all.
        int visibleStarsCount = lvl1progressData.GetCompetitionProgressInt(stateData.StaticData.CompetitionId);
        
		for (int i = 0; i < performanceStars.Count; i++) {
			if (visibleStarsCount > i) {
				performanceStars[i].fill();
			}
			else {
				performanceStars[i].unfill();
			}
		}

        // The localized season text has its {0} placeholder replaced by the season number, then is
        // upper-cased.
        careerLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_SEASON").Replace("{0}", PlayerProfile.Instance.GetSeasonNumber().ToString()).ToUpper();
        competitionStepLabel.text = stateData.StaticData.Name;
    }

    public void ClaimRewardsButtonTapped()
    {
        // Invoking the main button's onClick runs the same listeners that a tap on the main button
        // would.
        if (mainButton != null && mainButton.onClick != null)
        {
            mainButton.onClick.Invoke();
        }
    }

    public Vector3 GetSlotPosition(out float widthOfRectangle) {
        // GetWorldCorners fills four corners; their sum divided by four is the card's centre in
        // world space.
        Vector3[] straightCorners = new Vector3[4];
        if ( rectTransform == null ) {
            rectTransform = GetComponent<RectTransform>();
        }

        rectTransform.GetWorldCorners(straightCorners);

        Vector3 zStraight = Vector3.zero;

        float minWorldX = float.MaxValue;
        float maxWorldX = float.MinValue;
        for (int i = 0; i < straightCorners.Length; i++) {
            zStraight += straightCorners[i];

            if ( straightCorners[i].x < minWorldX ) {
                minWorldX = straightCorners[i].x;
            }
            if (straightCorners[i].x > maxWorldX) {
                maxWorldX = straightCorners[i].x;
            }
        }

        // The world-space x span of the corners is divided by Screen.width; for example, a
        // 540-unit span on a 1080-pixel-wide screen gives 0.5.
        widthOfRectangle = (maxWorldX - minWorldX) / Screen.width;

        return zStraight / straightCorners.Length;
    }
}
