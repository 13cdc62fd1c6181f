/*
 * Drives one stage panel of the stage selection screen. buildStage binds an EtapeData and
 * competition type, sets the type icons, the start button's cost, label and click handlers, and
 * then calls Refresh, which draws the objectives, rewards and achieved or failed state from the
 * competition selected in GameDataManager. PrepareGatesData builds the route view: one detail line
 * per gate, pins placed along the width by tile position, sprint and mountain point totals, and a
 * Vectrosity line drawn after a short delay. Refresh and PrepareGatesData both read etapeModel, so
 * they need buildStage to run first. The other members set the lock and complete states, fade
 * between views, report layout positions, and handle claiming and the Facebook account flow.
 */
using Facebook.Unity;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using TdF.Account;
using TdF.Player;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TDFProtocol;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vectrosity;

public class StageContainerController : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private float contentReplaceAnimationTime;

	[SerializeField]
	private GameObject competitionObjectivesButtonNotificationIcon;

	public Image ImageMountainPointsPin;

	public Button startButton;

	[SerializeField]
	private TextMeshProUGUI stageNumberObjectivesLabel;

	[SerializeField]
	private TextMeshProUGUI startButtonLabel;

	[SerializeField]
	private TextMeshProUGUI startButtonCostLabel;

	[SerializeField]
	private GameObject startButtonGlow;

	[SerializeField]
	private GameObject startButtonCostParent;

	[SerializeField]
	private GameObject tutorialGlow;

	public StagesScreen stageScreen;

	public TextMeshProUGUI labelStages;

	public TextMeshProUGUI startCity;

	public TextMeshProUGUI endCity;

	public TextMeshProUGUI terrain;

	public TextMeshProUGUI mountainPoints;

	public TextMeshProUGUI sprintPoints;

	public TextMeshProUGUI distance;

	public RectTransform pinsContainer;

	public GameObject topologyPin;

	public GameObject mountainIcon;

	public GameObject flatIcon;

	public GameObject hillyIcon;

	public GameObject pavingIcon;

	public GameObject teamTrialIcon;

	public GameObject trialIcon;

	public GameObject lockButton;

	public GameObject completeState;

	public GameObject facebookButton;

	public GameObject detailPrefab;

	public RectTransform detailList;

	public TwoStatesButton showDetails;

	public RectTransform detailsContainer;

	public RectTransform infoContainer;

	private CanvasGroup canvasGroupDetailsContainer;

	private CanvasGroup canvasGroupInfoContainer;

	public Canvas TopologyLineCanvas;

	/// <summary>
	/// Static, so one white texture is shared by every instance's topology line. OnDestroy of any
	/// instance destroys it and sets it to null. The next PrepareGatesData call then builds a new
	/// one.
	/// </summary>
	private static Texture2D topologyLineStaticTexture;

	/// <summary>
	/// Copied from the stage data in PrepareGatesData and read later by the delayed
	/// CreateTopologyLine.
	/// </summary>
	private int[] topologyRawData;

	/// <summary>
	/// Pins and detail lines created by PrepareGatesData are tracked here, so a later call can
	/// destroy them before building new ones.
	/// </summary>
	private List<GameObject> TopologyPinsGOList = new List<GameObject>();

	private List<GameObject> DetailsLineGOList = new List<GameObject>();

	/// <summary>
	/// Reward icons made by Refresh, destroyed and rebuilt on each Refresh call.
	/// </summary>
	private List<BikePartRewardUI> bikePartsRewardsImagesList = new List<BikePartRewardUI>();

	private CompetitionType competitionType;

	private int competitionRawType;

	private EtapeData etapeModel;

	/// <summary>
	/// Stage number given to buildStage. Refresh and ClaimStageObjectivesTapped compare it with
	/// CurrentEtapeNumber and use it to look up the stage objective.
	/// </summary>
	public int Id;

	[SerializeField]
	private SingleObjectiveController stageObjective;

	[SerializeField]
	private TextMeshProUGUI stageRewardSoftCurrency;

	[SerializeField]
	private TextMeshProUGUI stageRewardXp;

	[SerializeField]
	private RectTransform bikePartsRewardsIconsParent;

	[SerializeField]
	private GameObject bikePartsRewardPrefab;

	[SerializeField]
	private List<GameObject> stageObjectiveAchievedParents;

	[SerializeField]
	private List<GameObject> stageObjectiveFailedParents;

	[SerializeField]
	private GameObject stageObjectiveAchievedIcon;

	[SerializeField]
	private GameObject stageObjectiveFailedIcon;

	[SerializeField]
	private GameObject stageObjectiveClaimButton;

	[SerializeField]
	private GameObject objectivesButton;

	[SerializeField]
	private RectTransform stageObjectiveRectTrans;

	[SerializeField]
	private RectTransform stageRewardsRectTrans;

	[SerializeField]
	private TextMeshProUGUI staminaCostLabel;

	private VectorLine vectorLine;

	private static Action bos;

	private void Awake()
	{
		// The two containers get CanvasGroups here, so ShowDetails and ShowStandard fade them by
		// changing alpha.
		canvasGroupDetailsContainer = detailsContainer.gameObject.AddComponent<CanvasGroup>();
		canvasGroupInfoContainer = infoContainer.gameObject.AddComponent<CanvasGroup>();
	}

	private void OnDestroy()
	{
		// Clears the shared static texture. Any instance still alive gets a new one on its next
		// PrepareGatesData call.
		UnityEngine.Object.Destroy(topologyLineStaticTexture);
		topologyLineStaticTexture = null;
	}

	/// <summary>
	/// Exactly one of the six type icons is active when SubType matches one of them; any other
	/// SubType leaves all six hidden. Listeners are removed before each AddListener, so calling
	/// buildStage again on the same panel does not stack handlers.
	/// </summary>
	public void buildStage(int number, EtapeData _etapeModel, CompetitionType _competitionType, int _competitionRawType, bool etapePassed, EtapeObjectivesData etapeObjective)
	{
		Id = number;
		CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		etapeModel = _etapeModel;
		competitionRawType = _competitionRawType;
		competitionType = _competitionType;
		mountainIcon.SetActive(etapeModel.StaticData.SubType == EtapeSubType.NORMAL_MOUNTAIN);
		flatIcon.SetActive(etapeModel.StaticData.SubType == EtapeSubType.NORMAL_FLAT);
		hillyIcon.SetActive(etapeModel.StaticData.SubType == EtapeSubType.NORMAL_BUMPY);
		pavingIcon.SetActive(etapeModel.StaticData.SubType == EtapeSubType.CLOBBERSTONE);
		teamTrialIcon.SetActive(etapeModel.StaticData.SubType == EtapeSubType.TEAM_TIME_TRIAL);
		trialIcon.SetActive(etapeModel.StaticData.SubType == EtapeSubType.TIME_TRIAL);
		if (objectivesButton != null)
		{
			objectivesButton.SetActive(!TutorialController.IsMandatoryTutorialInProgress());
		}
		// In tutorial step IV the cost box is hidden and the label's right anchor grows from 0.55
		// to 0.95 to fill the freed space.
		startButtonCostLabel.transform.parent.gameObject.SetActive(!TutorialController.OUTGAME_TUTORIAL_IV);
		startButtonLabel.rectTransform.anchorMax = new Vector2((!TutorialController.OUTGAME_TUTORIAL_IV) ? 0.55f : 0.95f, startButtonLabel.rectTransform.anchorMax.y);
		showDetails.Reset();
		showDetails.button.onClick.RemoveAllListeners();
		// Toggle runs first, so the branch uses the new state: active shows the standard view and
		// inactive shows the details view.
		showDetails.button.onClick.AddListener(delegate
		{
			Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
			showDetails.Toggle();
			if (showDetails.active)
			{
				ShowStandard();
			}
			else
			{
				ShowDetails();
			}
		});
		if (startButtonGlow != null)
		{
			startButtonGlow.SetActive(false);
		}
		// The cost box shows only for the competition's first stage or in tutorial step IV. Time
		// trials cost "0" and get the simulate label; other stages cost "1".
		if (selectedCompetition.EtapesDataList[0].StaticData.EtapeId == etapeModel.StaticData.EtapeId || TutorialController.OUTGAME_TUTORIAL_IV)
		{
			bool isTimeTrial = etapeModel.StaticData.Type == EtapeType.ETAPE_TIME_TRIAL || etapeModel.StaticData.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL;
			startButtonCostLabel.text = (isTimeTrial ? "0" : "1");
			startButtonLabel.text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString(isTimeTrial ? "ID_SIMULATE_TIME_TRIAL" : "ID_LETS_RIDE");
			startButtonCostParent.gameObject.SetActive(value: true);
		}
		else
		{
			startButtonCostParent.gameObject.SetActive(value: false);
		}
		startButton.onClick.RemoveAllListeners();
		// The closure captures selectedCompetition, so CurrentEtapeNumber is read at click time.
		// Stage 1, or tutorial step V, goes straight into the game; any other stage opens the team
		// screen first.
		startButton.onClick.AddListener(delegate
		{
			Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
			if (selectedCompetition.CurrentEtapeNumber == 1 || TutorialController.OUTGAME_TUTORIAL_V)
			{
				stageScreen.toGame(selectedCompetition.CurrentEtapeNumber);
			}
			else
			{
				stageScreen.ShowTeamBeforeGameplay();
			}
		});
		// Without animation, the info view is fully visible and the details view is transparent.
		// This matches showDetails after its Reset.
		ShowStandard(animate: false);
		Refresh(etapeObjective);
		if (tutorialGlow != null)
		{
			tutorialGlow.SetActive((TutorialController.IsMandatoryTutorialInProgress() || Singleton<TdF.Player.PlayerProfile>.Instance.ShouldTutorialGlowingBeShown()) && !TutorialController.OUTGAME_TUTORIAL_II);
		}
		if (staminaCostLabel != null && etapeModel != null && etapeModel.StaticData != null)
		{
			// Time trials show a stamina cost of 0, like the start button cost. Other stage types
			// show StaminaCost from the static data.
			staminaCostLabel.text = ((etapeModel.StaticData.Type == EtapeType.ETAPE_TIME_TRIAL || etapeModel.StaticData.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL) ? "0" : etapeModel.StaticData.StaminaCost.ToString());
		}
	}

	/// <summary>
	/// Can be called with no argument. It then fetches the objective for Id from the selected
	/// competition, so the claim flow and the Facebook failure handler can redraw without passing
	/// one.
	/// </summary>
	public void Refresh(EtapeObjectivesData etapeObjective = null)
	{
		CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		competitionObjectivesButtonNotificationIcon.SetActive(selectedCompetition.Objectives.IsThereAnythingToClaim());
		if (etapeObjective == null)
		{
			etapeObjective = selectedCompetition.GetStageObjective(Id);
		}
		// A stage counts as played when its Id is below the current stage number. For example,
		// with CurrentEtapeNumber 5, Id 3 is played and Id 5 is not.
		bool stagePlayed = Id < selectedCompetition.CurrentEtapeNumber;
		bool anythingToClaim = etapeObjective != null && etapeObjective.IsThereAnythingToClaim();
		stageObjectiveClaimButton.SetActive(stagePlayed && anythingToClaim);
		stageNumberObjectivesLabel.text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_STAGE_OBJECTIVE").Replace("{1}", etapeModel.StaticData.EtapeNumber.ToString());
		if (TutorialController.IsMandatoryTutorialInProgress())
		{
			stageNumberObjectivesLabel.text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SIDE_OBJECTIVES_OF_THIS_STAGE");
		}
		EtapeObjectivesStaticData objectivesStaticData = etapeModel.StaticData.ObjectivesStaticData;
		// The stage's own targets are saved before objectivesStaticData may be replaced. Tutorial
		// steps other than I, II and V can then copy them into the new object.
		int beTopX = objectivesStaticData.BeTopX;
		int sprintPointsToGather = objectivesStaticData.SprintPointsToGather;
		int mountainPointsToGather = objectivesStaticData.MountainPointsToGather;
		bool tutorialSetsObjectives = TutorialController.OUTGAME_TUTORIAL_I || TutorialController.OUTGAME_TUTORIAL_II || TutorialController.OUTGAME_TUTORIAL_V;
		if (TutorialController.IsMandatoryTutorialInProgress())
		{
			Setting currentGameStep = TutorialResultsPopup.GetCorrectRewardSettings(Singleton<TdF.Player.PlayerProfile>.Instance.GetTutorialStep());
			objectivesStaticData = new EtapeObjectivesStaticData();
			objectivesStaticData.RewardSoftCurrencyDefault = 500;
			objectivesStaticData.RewardPlayerExperienceDefault = 5;
			objectivesStaticData.RewardBikeCount = 2;
			if (tutorialSetsObjectives)
			{
				if (TutorialController.OUTGAME_TUTORIAL_V)
				{
					objectivesStaticData.BeTopX = 0;
					objectivesStaticData.SprintPointsToGather = 0;
					objectivesStaticData.MountainPointsToGather = 10;
				}
				else
				{
					objectivesStaticData.BeTopX = 1;
					objectivesStaticData.SprintPointsToGather = 0;
					objectivesStaticData.MountainPointsToGather = 0;
				}
			}
			else
			{
				objectivesStaticData.BeTopX = beTopX;
				objectivesStaticData.SprintPointsToGather = sprintPointsToGather;
				objectivesStaticData.MountainPointsToGather = mountainPointsToGather;
			}
			if (currentGameStep != null)
			{
				// Reward values from the tutorial step's settings replace the defaults one key at
				// a time. The empty catch swallows any failure, such as content that is not a
				// dictionary, a missing key or a failed conversion. The rewards then keep whatever
				// was set before the failing key, so "soft_c" may already be changed when "XP" is
				// missing.
				try
				{
					Dictionary<string, object> rewardValues = currentGameStep.Content.Data as Dictionary<string, object>;
					objectivesStaticData.RewardSoftCurrencyDefault = Convert.ToInt32(rewardValues["soft_c"]);
					objectivesStaticData.RewardPlayerExperienceDefault = Convert.ToInt32(rewardValues["XP"]);
					objectivesStaticData.RewardBikeCount = Convert.ToInt32(rewardValues["bike_parts"]);
				}
				catch (Exception)
				{
				}
			}
		}
		stageObjective.drawStageObjective(objectivesStaticData, etapeObjective, competitionType, stagePlayed);
		stageRewardXp.text = objectivesStaticData.RewardPlayerExperience.ToString();
		stageRewardXp.transform.parent.gameObject.SetActive(objectivesStaticData.RewardPlayerExperience > 0);
		stageRewardSoftCurrency.text = objectivesStaticData.RewardSoftCurrency.ToString();
		// DestroyImmediate removes the old icons at once, so the parent does not briefly hold old
		// and new icons together.
		for (int i = 0; i < bikePartsRewardsImagesList.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(bikePartsRewardsImagesList[i].gameObject);
		}
		bikePartsRewardsImagesList.Clear();
		// An unplayed stage with nothing to claim previews every possible reward for
		// RewardBikeCount parts. A played or claimable stage shows the objective's
		// SelectedBikeRewards, or nothing when there is no objective.
		List<BikePartItemReward> bikeRewards = (!anythingToClaim && !stagePlayed) ? BikeManager.GetAllPossibleRewards(objectivesStaticData.RewardBikeCount) : ((etapeObjective != null) ? etapeObjective.SelectedBikeRewards : null);
		for (int i = 0; bikeRewards != null && i < bikeRewards.Count; i++)
		{
			GameObject rewardObject = UnityEngine.Object.Instantiate(bikePartsRewardPrefab, bikePartsRewardsIconsParent.transform, worldPositionStays: false);
			BikePartRewardUI rewardUI = rewardObject.GetComponent<BikePartRewardUI>();
			rewardUI.Setup(bikeRewards[i]);
			bikePartsRewardsImagesList.Add(rewardUI);
		}
		// The reward icon area is hidden when the list is null or empty.
		bikePartsRewardsIconsParent.gameObject.SetActive(bikeRewards != null && bikeRewards.Count > 0);
		bool objectiveAchieved = etapeObjective != null && etapeObjective.IsAchieved();
		bool playedAndAchieved = stagePlayed && objectiveAchieved;
		bool playedAndFailed = stagePlayed && !objectiveAchieved;
		// The achieved icon waits until rewards are claimed. A played stage with no objective data
		// counts as failed, because objectiveAchieved is then false.
		stageObjectiveAchievedIcon.SetActive(playedAndAchieved && !anythingToClaim);
		stageObjectiveFailedIcon.SetActive(playedAndFailed);
		if (stageObjectiveAchievedParents != null)
		{
			for (int i = 0; i < stageObjectiveAchievedParents.Count; i++)
			{
				stageObjectiveAchievedParents[i].SetActive(playedAndAchieved);
			}
		}
		if (stageObjectiveFailedParents != null)
		{
			for (int i = 0; i < stageObjectiveFailedParents.Count; i++)
			{
				stageObjectiveFailedParents[i].SetActive(playedAndFailed);
			}
		}
		// Refresh keeps the Facebook button hidden.
		facebookButton.SetActive(value: false);
	}

	/// <summary>
	/// Both containers stay active after the fade; only their CanvasGroup alpha changes. The
	/// details view fades from 0 to 1 with the extra 0.2f argument, while the info view fades from
	/// 1 to 0.
	/// </summary>
	private void ShowDetails()
	{
		detailsContainer.gameObject.SetActive(value: true);
		Fader.Fade(canvasGroupDetailsContainer, 0f, 1f, 0.5f, 0.2f);
		Fader.Fade(canvasGroupInfoContainer, 1f, 0f, 0.5f);
	}

	private void ShowStandard(bool animate = true)
	{
		// Makes sure the info container is active before its alpha is changed. The details
		// container is left active and only faded out.
		infoContainer.gameObject.SetActive(value: true);
		if (animate)
		{
			Fader.Fade(canvasGroupDetailsContainer, 1f, 0f, 0.5f);
			Fader.Fade(canvasGroupInfoContainer, 0f, 1f, 0.5f, 0.2f);
		}
		else
		{
			canvasGroupInfoContainer.alpha = 1f;
			canvasGroupDetailsContainer.alpha = 0f;
		}
	}

	private void AddDetailLine(int id, string gateName, string gateDistanceText, string gatePercentText, string gateLengthText, EtapeGateType gateType, CompetitionType competitionType)
	{
		// Restock gates get no detail line. Every other gate passed in gets one row, built by its
		// StageDetailController.
		if (gateType != EtapeGateType.GATE_TYPE_RESTOCK)
		{
			GameObject detailLine = UnityEngine.Object.Instantiate(detailPrefab, default(Vector2), Quaternion.identity);
			DetailsLineGOList.Add(detailLine);
			detailLine.transform.SetParent(detailList.transform, worldPositionStays: false);
			StageDetailController detailController = detailLine.GetComponent<StageDetailController>();
			detailController.Build(id, gateName, gateDistanceText, gatePercentText, gateLengthText, gateType, competitionType);
		}
	}

	/// <summary>
	/// Needs buildStage to have set etapeModel and competitionRawType first. Calling it again
	/// destroys the earlier pins and detail lines and builds them anew.
	/// </summary>
	public void PrepareGatesData()
	{
		topologyRawData = etapeModel.StaticData.RawData;
		// The shared texture is a 4x4 plain white image. It is made only when no instance holds
		// one, and the line's colour comes from SetColor.
		if (topologyLineStaticTexture == null)
		{
			topologyLineStaticTexture = new Texture2D(4, 4, TextureFormat.ARGB32, mipChain: false);
			for (int i = 0; i < topologyLineStaticTexture.width; i++)
			{
				for (int j = 0; j < topologyLineStaticTexture.height; j++)
				{
					topologyLineStaticTexture.SetPixel(i, j, Color.white);
				}
			}
			topologyLineStaticTexture.Apply();
		}
		CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		// For Vuelta-rules competitions, the mountain points pin gets the white pin sprite tinted
		// blue. For any other competition it keeps its sprite with a white tint.
		if (ImageMountainPointsPin != null && selectedCompetition.StaticData.Type == CompetitionType.VUELTA_A_ESPANA_RULES_COMPETITION)
		{
			SpriteLoader.LoadSprite(ImageMountainPointsPin, "small-icons-gfx", "pin_white");
			ImageMountainPointsPin.color = new Color(0.1f, 0.3f, 0.65f);
		}
		else if (ImageMountainPointsPin != null)
		{
			ImageMountainPointsPin.color = Color.white;
		}
		startCity.text = etapeModel.StaticData.StartCity;
		endCity.text = etapeModel.StaticData.EndCity;
		for (int k = 0; k < TopologyPinsGOList.Count; k++)
		{
			UnityEngine.Object.DestroyImmediate(TopologyPinsGOList[k]);
		}
		TopologyPinsGOList.Clear();
		for (int l = 0; l < DetailsLineGOList.Count; l++)
		{
			UnityEngine.Object.DestroyImmediate(DetailsLineGOList[l]);
		}
		DetailsLineGOList.Clear();
		EtapeStaticData staticData = etapeModel.StaticData;
		int sprintPointsTotal = 0;
		int mountainPointsTotal = 0;
		// Looks up the gate-type data for the competition's raw type, or gives null when the
		// dictionary has no entry for it.
		EtapeGateTypeStaticData etapeGateTypeStaticData = (!Singleton<GameDataManager>.Instance.EtapeGateTypeStaticDataDictionary.ContainsKey(competitionRawType)) ? null : Singleton<GameDataManager>.Instance.EtapeGateTypeStaticDataDictionary[competitionRawType];
		float lastGateTilePosition = staticData.LastGateStaticData.TilePosition;
		for (int m = 0; m < staticData.EtapeGatesStaticData.Length; m++)
		{
			EtapeGateStaticData etapeGateStaticData = staticData.EtapeGatesStaticData[m];
			// Start-line gates add no points, no pin and no detail line.
			if (etapeGateStaticData.Type == EtapeGateType.GATE_TYPE_START_LINE)
			{
				continue;
			}
			mountainPointsTotal += StatisticsHelper.MountainPointForGate(staticData, etapeGateStaticData, -1, competitionRawType);
			sprintPointsTotal += StatisticsHelper.SprintPointForGate(staticData, etapeGateStaticData, -1, competitionRawType);
			string name = etapeGateStaticData.Name;
			// Each gate's distance is its share of the last gate's tile position times the stage
			// length. For example, tile 50 of 200 on a 180 km stage gives 45 km, converted by
			// KilometersInMilesIfNecessary and shown as a whole number with the suffix.
			string gateDistanceText = Helpers.KilometersInMilesIfNecessary(etapeGateStaticData.TilePosition / lastGateTilePosition * staticData.DistanceKM).ToString("0.") + " " + Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_DISTANCE_SUFFIX");
			// A summit percentage or length of 0 is shown as "-".
			string gatePercentText = ((etapeGateStaticData.SummitPercentage != 0f) ? (etapeGateStaticData.SummitPercentage + "%") : "-");
			string gateLengthText = ((etapeGateStaticData.SummitLength != 0f) ? ("" + etapeGateStaticData.SummitLength) : "-");
			if (etapeGateStaticData.Type != EtapeGateType.GATE_TYPE_START_LINE && etapeGateStaticData.Type != EtapeGateType.GATE_TYPE_FINISH_LINE && !TutorialController.OUTGAME_TUTORIAL_I && !TutorialController.OUTGAME_TUTORIAL_II)
			{
				float anchorOffset = etapeGateStaticData.TilePosition / lastGateTilePosition;
				GameObject item = UnityEngine.Object.Instantiate(topologyPin, default(Vector3), Quaternion.identity);
				TopologyPinsGOList.Add(item);
				TopologyPinController pinController = item.GetComponent<TopologyPinController>();
				pinController.setIcon(etapeGateStaticData.Type, competitionType);
				item.transform.SetParent(pinsContainer.transform, worldPositionStays: false);
				RectTransform pinRect = item.GetComponent<RectTransform>();
				// Setting both anchors to the same point puts the pin at the gate's fraction of
				// the container width, on its bottom edge. Zeroing anchoredPosition removes the
				// offset given at Instantiate. A gate at 0.25 sits a quarter of the way across.
				Vector2 pinAnchor = new Vector2
				{
					x = anchorOffset
				};
				pinRect.anchorMax = pinAnchor;
				pinRect.anchorMin = pinAnchor;
				pinRect.anchoredPosition = default(Vector2);
			}
			AddDetailLine(m, name, gateDistanceText, gatePercentText, gateLengthText, etapeGateStaticData.Type, competitionType);
		}
		// Each branch sets icon to null, so only the localized description differs by SubType. Any
		// SubType not named here falls back to the flat text.
		Sprite icon;
		string text;
		if (staticData.SubType == EtapeSubType.CLOBBERSTONE)
		{
			icon = null;
			text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_PAVEMENT");
		}
		else if (staticData.SubType == EtapeSubType.TEAM_TIME_TRIAL)
		{
			icon = null;
			text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_TEAM_TIME_TRIAL");
		}
		else if (staticData.SubType == EtapeSubType.TIME_TRIAL)
		{
			icon = null;
			text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_TIME_TRIAL");
		}
		else if (staticData.SubType == EtapeSubType.NORMAL_BUMPY)
		{
			icon = null;
			text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_BUMPY");
		}
		else if (staticData.SubType == EtapeSubType.NORMAL_MOUNTAIN)
		{
			icon = null;
			text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_MOUNTAIN");
		}
		else
		{
			icon = null;
			text = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_ETAPE_DETAILS_FLAT");
		}
		string sprintPointsText = sprintPointsTotal.ToString();
		string mountainPointsText = mountainPointsTotal.ToString();
		string stageLabelText = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString((staticData.Type == EtapeType.ETAPE_TUTORIAL) ? "ID_ETAPE_DETAILS_TUTORIAL" : "ID_ETAPE_DETAILS_STAGE") + " " + staticData.EtapeNumber;
		// The total distance is rounded up after conversion. For example, 180.2 km shows as 181.
		string distanceText = Mathf.CeilToInt(Helpers.KilometersInMilesIfNecessary(staticData.DistanceKM)).ToString("0.") + " " + Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_DISTANCE_SUFFIX");
		labelStages.text = stageLabelText;
		if (TutorialController.IsMandatoryTutorialInProgress())
		{
			labelStages.gameObject.SetActive(value: false);
		}
		distance.text = distanceText;
		mountainPoints.text = mountainPointsText;
		sprintPoints.text = sprintPointsText;
		Coroutiner.CallMethodWithDelayUnscaled(CreateTopologyLine, 0.05f);
		if (TutorialController.IsMandatoryTutorialInProgress() && (TutorialController.OUTGAME_TUTORIAL_I || TutorialController.OUTGAME_TUTORIAL_II))
		{
			RectTransform firstChild = (base.gameObject.transform.GetChild(0) != null) ? base.gameObject.transform.GetChild(0).GetComponent<RectTransform>() : null;
			if (firstChild != null)
			{
				firstChild.anchoredPosition = new Vector2(0f, 200f);
			}
		}
	}

	/// <summary>
	/// Locking also hides the complete state. An unlocked stage shows only the start button.
	/// </summary>
	internal void setLock(bool locked)
	{
		completeState.SetActive(value: false);
		lockButton.SetActive(locked);
		startButton.gameObject.SetActive(!locked);
	}

	/// <summary>
	/// A completed stage hides both the start and lock controls.
	/// </summary>
	internal void setComplete()
	{
		lockButton.SetActive(value: false);
		startButton.gameObject.SetActive(value: false);
		completeState.SetActive(value: true);
	}

	/// <summary>
	/// Stretches the line canvas over its parent, then spaces the points evenly across its width.
	/// For example, a width of 600 over 300 samples gives 2 units between points. The data is
	/// normalized and turned into points by MiniMap.
	/// </summary>
	private void CreateTopologyLine()
	{
		if (topologyRawData != null && TopologyLineCanvas != null)
		{
			RectTransform canvasRect = TopologyLineCanvas.GetComponent<RectTransform>();
			canvasRect.offsetMin = Vector2.zero;
			canvasRect.offsetMax = Vector2.zero;
			canvasRect.anchorMin = Vector2.zero;
			canvasRect.anchorMax = Vector2.one;
			canvasRect.anchoredPosition = Vector2.zero;
			float width = canvasRect.rect.width;
			float xDistanceBtwPoints = width / (float)topologyRawData.Length;
			Vector2[] points = MiniMap.GeneratePoints(MiniMap.NormalizeData(topologyRawData, 30f, 0.9f), 5, xDistanceBtwPoints);
			bool flag = false;
			flag = true;
			int lineWidth = (!flag) ? 200 : 20;
			int lineOffsetY = (!flag) ? (-100) : 0;
			float lowestY = 1000f;
			for (int i = 0; i < points.Length; i++)
			{
				if (points[i].y < lowestY)
				{
					lowestY = points[i].y;
				}
			}
			// Destroys the earlier line's object first, so repeated PrepareGatesData calls do not
			// leave stacked lines on the canvas.
			if (vectorLine != null)
			{
				UnityEngine.Object.DestroyImmediate(vectorLine.rectTransform.gameObject);
			}
			vectorLine = null;
			// The line is 20 wide with no vertical offset. It is drawn before it is moved under
			// the canvas and anchored at the canvas's bottom-left corner.
			vectorLine = new VectorLine("TopologyLine", points.ToList(), topologyLineStaticTexture, lineWidth, LineType.Continuous, Joins.Weld);
			vectorLine.Draw();
			vectorLine.SetColor(Color.yellow);
			vectorLine.rectTransform.SetParent(TopologyLineCanvas.transform);
			vectorLine.rectTransform.localScale = Vector3.one;
			vectorLine.rectTransform.localPosition = Vector3.zero;
			vectorLine.rectTransform.anchorMin = Vector2.zero;
			vectorLine.rectTransform.anchorMax = Vector2.zero;
			vectorLine.rectTransform.anchoredPosition = new Vector3(0f, lineOffsetY, 0f);
			if (flag)
			{
				// Removes the Mask component from the canvas object the line was just placed
				// under.
				UnityEngine.Object.Destroy(vectorLine.rectTransform.parent.gameObject.GetComponent<Mask>());
			}
		}
	}

	public void ReviewCompetitionObjectivesButtonTapped()
	{
		stageScreen.ShowObjectives();
	}

	/// <summary>
	/// The callback runs after one animation unit, when the panel has just faded out, so content
	/// swapped there is hidden. When screenChange is true the callback runs with no delay.
	/// </summary>
	public void PlayContentReplaceAnimation(Action callback, bool screenChange = false)
	{
		Coroutiner.StartCoroutine(AnimateContentReplace(screenChange));
		if (callback != null)
		{
			Coroutiner.CallMethodWithDelay(callback, screenChange ? 0f : contentReplaceAnimationTime);
		}
	}

	public EtapeData GetCurrentEtapeData()
	{
		return etapeModel;
	}

	private IEnumerator AnimateContentReplace(bool screenChange = false)
	{
		// With a unit T of 0.2, the timer starts at 0.6. Alpha falls from 1 to 0 while the timer
		// runs from 0.6 to 0.4, stays 0 down to 0.2, then rises back to 1. screenChange starts the
		// timer at 2T, which skips the fade-out.
		float timer = contentReplaceAnimationTime * ((!screenChange) ? 3f : 2f);
		while (timer >= 0f)
		{
			timer -= Time.deltaTime;
			if (canvasGroup != null)
			{
				if (timer >= contentReplaceAnimationTime * 2f)
				{
					canvasGroup.alpha = (timer - contentReplaceAnimationTime * 2f) / contentReplaceAnimationTime;
				}
				else if (timer >= contentReplaceAnimationTime)
				{
					canvasGroup.alpha = 0f;
				}
				else
				{
					canvasGroup.alpha = 1f - timer / contentReplaceAnimationTime;
				}
			}
			yield return null;
		}
		// The loop ends with the timer just below zero, where the formula gives slightly over 1.
		// Alpha is therefore set to exactly 1.
		if (canvasGroup != null)
		{
			canvasGroup.alpha = 1f;
		}
		yield return null;
	}

	/// <summary>
	/// Fetches the objective again by Id instead of using the one passed to buildStage. Once the
	/// claim completes, it redraws this panel and the screen UI, then saves the competition's
	/// dynamic data. Nothing happens when the stage has no objective.
	/// </summary>
	public void ClaimStageObjectivesTapped()
	{
		CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		EtapeObjectivesData stageObjective = selectedCompetition.GetStageObjective(Id);
		if (stageObjective != null)
		{
			stageObjective.Claim(delegate
			{
				Refresh();
				(ScreenManager.Instance as TDFScreenManager).refreshUI();
				Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().SaveDynamicData();
			});
		}
	}

	/// <summary>
	/// Returns the centre of the objective area as the mean of its four world corners. The width is
	/// the corners' horizontal span divided by Screen.width; a span from 100 to 300 on a 1000-wide
	/// screen gives 0.2.
	/// </summary>
	public Vector3 GetObjectivePosition(out float widthOfRectangle)
	{
		Vector3[] corners = new Vector3[4];
		stageObjectiveRectTrans.GetWorldCorners(corners);
		Vector3 result = Vector3.zero;
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		for (int i = 0; i < corners.Length; i++)
		{
			result += corners[i];
			if (corners[i].x < minX)
			{
				minX = corners[i].x;
			}
			if (corners[i].x > maxX)
			{
				maxX = corners[i].x;
			}
		}
		widthOfRectangle = (maxX - minX) / (float)Screen.width;
		return result / (float)corners.Length;
	}

	/// <summary>
	/// Same calculation as GetObjectivePosition, applied to the rewards area.
	/// </summary>
	public Vector3 GetRewardsPosition(out float widthOfRectangle)
	{
		Vector3[] corners = new Vector3[4];
		stageRewardsRectTrans.GetWorldCorners(corners);
		Vector3 result = Vector3.zero;
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		for (int i = 0; i < corners.Length; i++)
		{
			result += corners[i];
			if (corners[i].x < minX)
			{
				minX = corners[i].x;
			}
			if (corners[i].x > maxX)
			{
				maxX = corners[i].x;
			}
		}
		widthOfRectangle = (maxX - minX) / (float)Screen.width;
		return result / (float)corners.Length;
	}

	public void OnFacebookLogin()
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
		ScreenManager.Instance.LoadingScreen.SetActive(value: true);
		// On success, the game marks dynamic data as not loaded, sets the redirect to the main
		// screen and reloads StartScene. On failure, it hides the loading screen, shows a server
		// error popup with the player's highlighted team name and no confirm callback, redraws the
		// panel and logs the message.
		Singleton<AccountFlowManager>.Instance.AttachFacebook(ScreenManager.Instance.LoadingScreen, delegate
		{
			Singleton<GameDataManager>.Instance.isDynamicDataLoaded = false;
			TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.MAIN;
			SceneManager.LoadScene("StartScene");
		}, delegate(Exception ex)
		{
			ScreenManager.Instance.LoadingScreen.SetActive(value: false);
			string title = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SERVER_ERROR_POPUP_HEADER");
			string description = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SERVER_ERROR_POPUP_DESCRIPTION") + "\n" + Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_YOUR_ID") + " <color=#FF9900FF>" + Singleton<TdF.Player.PlayerProfile>.Instance.UniqueTeamName + "</color>";
			string buttonText = Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_BACK");
			GenericInformationPopup modal = ModalManager.Instance.GetModal<GenericInformationPopup>("ServerError");
			if (modal != null)
			{
				modal.Setup(title, description, buttonText);
				modal.confirmCallback = null;
				modal.TransitionIn();
			}
			Refresh();
			Debug.LogError("[StagesScreen] Can't check if FB account created: " + ex.Message);
		});
	}
}
