/*
 * Shows a modal with the upgrade details for one of four subjects: a staff member, an action, a
 * rider's training or a rider's bike. The view can show the state before an upgrade (price,
 * duration, requirements), the claim state after it, or the maxed state. Each SetDataFor* method
 * clears the shared data fields so that only the one for its subject is set, and shows that
 * subject's card. It then fills the title, the benefit rows through SetUpgradeBenefitsRow and the
 * requirement rows through SetRequirements, and finishes with SetCorrectPopupState. Confirming
 * goes through CheckConfirmButton, which checks requirements with UpgradePossibleRequirementsMet
 * against whichever data field is set, so a SetDataFor* call must come before confirming.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Selrolor.FenvaLin;
using TdF.ResourcesManagement;
using TdF.Player;
using TdF.Localization;
using System;

namespace Selrolor.TdF
{
	public class UpgradePopup : AbstractModalController
	{
		[SerializeField]
		private GameObject cyclistCardPrefab;
		[SerializeField]
		private GameObject actionCardPrefab;
		[SerializeField]
		private GameObject staffCardPrefab;

		[SerializeField]
		private Transform staffCardParent;
		[SerializeField]
		private Transform actionCardParent;
		[SerializeField]
		private Transform cyclistCardParent;

		/// <summary>
		/// Card views are created from their prefabs the first time their subject is shown, then
		/// reused by later calls.
		/// </summary>
		private StaffCardView staffCard;
		private ActionCardView actionCard;
		private CyclistCardView cyclistCard;

		[SerializeField]
		private TextMeshProUGUI topLabel;
		[SerializeField]
		private GameObject closeButton;

		/// <summary>
		/// Benefit rows are filled in order from index 0, and each setup method hides any row it
		/// did not fill.
		/// </summary>
		[SerializeField]
		private List<UpgradeDataRow> upgradeDataRows;

		[SerializeField]
		private GameObject requirementsParent;
		[SerializeField]
		private List<RequirementsDataRow> requirementsDataRows;

		[SerializeField]
		private BikeManagementController bikeManagement;

		[SerializeField]
		private GameObject buttonParent;
		[SerializeField]
		private GameObject buttonToTrainWithCostParent;
		[SerializeField]
		private TextMeshProUGUI softLabel;
		[SerializeField]
		private TextMeshProUGUI bikeSoftLabel;
		[SerializeField]
		private TextMeshProUGUI timerLabel;

		[SerializeField]
		private GameObject buttonToClaimParent;
		[SerializeField]
		private TextMeshProUGUI claimButtonLabel;
		[SerializeField]

		private UnityEngine.UI.Image buttonBackgroudImage;
		[SerializeField]
		private UnityEngine.UI.Image bikeButtonBackgroudImage;
		[SerializeField]
		private Sprite defaultButtonSprite;
		[SerializeField]
		private Sprite lockedButtonSprite;
		[SerializeField]
		private GameObject loader;
		[SerializeField]
		private List<GameObject> buttonGlow;

		private bool thinking = false;

		/// <summary>
		/// When set, the popup shows the finished upgrade, the claim button replaces the cost
		/// button, and confirming skips the requirements check.
		/// </summary>
		private bool forClaiming = false;

		/// <summary>
		/// Each SetDataFor* sets exactly one of these three and nulls the other two.
		/// UpgradePossibleRequirementsMet tests them in this order.
		/// </summary>
		private StaffLevelingData staffData = null;
		private ActionLevelingData actionData = null;
		private CyclistData cyclistData = null;

		/// <summary>
		/// isForTraining and isForBike choose which requirements check applies to cyclistData.
		/// isForMaxed is written only by SetDataForBike and read again when bike part rows are
		/// rebuilt.
		/// </summary>
		private bool isForTraining = false;
		private bool isForBike = false;
		private bool isForMaxed = false;

		/// <summary>
		/// Returns -1 for staff and action popups, where no cyclist data is set.
		/// </summary>
		public int CyclistId
		{
			get
			{
				return cyclistData != null ? cyclistData.StaticData.CyclistId : -1;
			}
		}

		/// <summary>
		/// Stored by SetDataForBike and called from BikeUpgradeSelected only after a confirm has
		/// gone through.
		/// </summary>
		private SelectedBikePartToUpgrade upgradeSelectedCallback = null;

		public delegate void SelectedBikePartToUpgrade(CyclistData cyclistData,BikePartItem partItem,Action callback);

		/// <summary>
		/// The bike management panel stays hidden until SetDataForBike turns it on.
		/// </summary>
		private void Awake()
		{
			bikeManagement.gameObject.SetActive(false);
		}

		public override void Start()
		{
			base.Start();
			// Hides any loader left active by an earlier confirm, which turns it on just before
			// closing.
			loader.SetActive(false);
		}

		public override void Open(UnityEngine.Object param = null)
		{
			base.Open(param);

			loader.SetActive(false);
		}

		public override void Close(UnityEngine.Object param = null)
		{
			// Returns early if the popup is not open. Close can be reached both from
			// CheckConfirmButton and from the close delegate handed to the bike management panel.
			if(!opened)
			{
				return;
			}

			base.Close(param);

			loader.SetActive(false);
		}

		public override void onConfirm ()
		{
			CheckConfirmButton ();
		}

		/// <summary>
		/// Returns true only when the confirm went through. BikeUpgradeSelected uses that result to
		/// decide whether to forward the chosen part. On success it plays the sound, shows the
		/// loader, runs the inherited confirmCallback, then closes, in that order.
		/// </summary>
		private bool CheckConfirmButton()
		{
			bool doCallback = false;
			bool blinkRequirements = false;

			bool upgradeAvailable = UpgradePossibleRequirementsMet();

			if(upgradeAvailable || forClaiming)
			{
				doCallback = true;
			}
			else if(!upgradeAvailable)
			{
				blinkRequirements = true;
			}

			if(blinkRequirements && requirementsDataRows != null)
			{
				for(int i = 0; i < requirementsDataRows.Count; i++)
				{
					requirementsDataRows[i].BlinkIfRequirementNotMet();
				}
			}

			if(doCallback)
			{
				SoundManager.Instance.PlaySound("BUY", false);

				thinking = true;
				loader.SetActive(true);

				if(confirmCallback != null)
				{
					confirmCallback();
				}

				Close();

				return true;
			}

			return false;
		}

		/// <summary>
		/// The mandatory tutorial overrides every check with true. If no data field matches, it
		/// returns false, so the button shows as locked.
		/// </summary>
		private bool UpgradePossibleRequirementsMet()
		{
			if (TutorialController.IsMandatoryTutorialInProgress())
				return true;

			if(staffData != null)
			{
				return ServiceLocator.Instance.Staff.AreStaffUpgradeRequirementsMet(staffData);
			}
			else if(actionData != null)
			{
				return ActionsLevelingManager.Instance.CanUpgradeActionRequirementsMet(actionData);
			}
			else if(cyclistData != null && isForTraining)
			{
				return TrainingManager.Instance.RequirementsForUpgradeMet(cyclistData);
			}
			else if(cyclistData != null && isForBike)
			{
				return BikeManager.Instance.AreUpgradeRequirementsMet(cyclistData);
			}

			return false;
		}

		/// <summary>
		/// Bike setup first shows the bike management panel in place of the normal button row. It
		/// lists every bike parameter with no gain shown and loads requirements for the bike's
		/// overall level. In claim mode it switches back to the normal button and rider card, and
		/// shows the gains of the given part type.
		/// </summary>
		public void SetDataForBike(CyclistData _cyclistData, bool _forClaiming = false, bool forMaxed = false, SelectedBikePartToUpgrade _upgradeSelectedCallback = null,BikePartType partType = BikePartType.FRAME)
		{
			upgradeSelectedCallback = _upgradeSelectedCallback;
			forClaiming = _forClaiming;

			staffData = null;
			actionData = null;
			cyclistData = _cyclistData;

			isForTraining = false;
			isForBike = true;
			isForMaxed = forMaxed;

			buttonParent.SetActive(false);
			bikeManagement.gameObject.SetActive(true);
			// The panel gets delegates for a part being chosen for upgrade, for reading the bike
			// and cyclist id, for a change of selected part type, for the requirements check and
			// for closing this popup.
			bikeManagement.Reset(BikeUpgradeSelected,GetSelectedCyclistBike, GetSelectedBikeCyclistId,ChangedBikPartType,UpgradePossibleRequirementsMet, () => Close());

			staffCardParent.gameObject.SetActive(false);
			actionCardParent.gameObject.SetActive(false);
			cyclistCardParent.gameObject.SetActive(false);
			requirementsParent.SetActive(!forClaiming && !forMaxed);

			BikeData bike = cyclistData.BikeData;

			if (TutorialController.IsMandatoryTutorialInProgress() && forClaiming)
				bike.AssignDifferentLevels(new int[] {2, 1, 1, 1, 1});

			if(forMaxed)
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_BIKE_UPGRADED_TO_MAX").Replace("{1}", "<color=#606060FF>" + cyclistData.StaticData.Name + "</color>");
			}
			else
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString(forClaiming ? "ID_BIKE_UPGRADE_AFTER" : "ID_BIKE_UPGRADE_BEFORE")
				.Replace("{1}", "<color=#606060FF>" + cyclistData.StaticData.Name + "</color>")
					.Replace("{2}", cyclistData != null && cyclistData.BikeData != null ? cyclistData.BikeData.GetOverallUpgradesLevel().ToString() : "1");
			}

			bool bikeIsNull = bike == null;

			if(!bikeIsNull)
			{
				int benefitRowIndex = 0;

				// Walks every BikeParamType in declaration order. Once the rows run out, the
				// remaining values are skipped with continue rather than by leaving the loop.
				foreach(BikeParamType bikeParamType in Enum.GetValues(typeof(BikeParamType)))
				{
					if(benefitRowIndex >= upgradeDataRows.Count)
						continue;

					float currentValue		= Helpers.GeBikeParamWithMechanic(bike,bikeParamType);
					float maxValue 			= Helpers.GeBikeParamMax ( bikeParamType);

					float mechanicEffect 	= 0;

					float extraMechanicEffect = 0;

					// This general view shows current values with a zero gain. Per-part gains
					// appear only through SetSpecificBikePartUpgradeData.
					SetUpgradeBenefitsRow(isForMaxed,currentValue,maxValue,mechanicEffect, benefitRowIndex, LocalizationManager.Instance.GetLocalizedString(Helpers.GetBikeParamName(bikeParamType)), 0, "35CED5FF",false,false,true,extraMechanicEffect);

					benefitRowIndex++;
				}

				for (int i = benefitRowIndex; i < upgradeDataRows.Count; i++)
				{
					upgradeDataRows[i].Show(false);
				}

				// A negative level is clamped to 0. A level beyond the requirements list yields
				// null, which makes SetRequirements hide the requirements panel.
				int currentLevelIndex = bike.GetOverallUpgradesLevel();
				if(currentLevelIndex < 0)
					currentLevelIndex = 0;
				UpgradeRequirementsListData currentData = currentLevelIndex >= 0 && currentLevelIndex < GameDataManager.Instance.BikeUpgradeRequirementsList.Count ? GameDataManager.Instance.BikeUpgradeRequirementsList[currentLevelIndex] : null;

				SetRequirements(currentData != null ? currentData.RequirementsList : null);
			}
			// Affordability is passed as false here, so the price is tinted red unless the popup
			// is claiming or maxed. The real check happens once a part type is chosen.
			SetCorrectPopupState(false, bikeIsNull, forClaiming , forMaxed);

			if(forClaiming)
			{
				// Passing forClaiming as showForPreviousLevel makes the rows start from the value
				// before the upgrade, with the part's gain added on top.
				SetSpecificBikePartUpgradeData(partType,forClaiming,false);

				buttonParent.SetActive(true);
				bikeManagement.gameObject.SetActive(false);
				cyclistCardParent.gameObject.SetActive(true);
				if(cyclistCard == null)
				{
					cyclistCard = Instantiate(cyclistCardPrefab, cyclistCardParent).GetComponent<CyclistCardView>();
					cyclistCard.isSellingEnabled = true;
					Helpers.AdjustAnchorsPosition(cyclistCard.GetComponent<RectTransform>(), Vector2.zero, Vector2.one, Vector2.zero);
				}

				cyclistCard.buildCard(cyclistData, true);
				cyclistCard.actionButton.enabled  = false;
			}
			if (TutorialController.IsMandatoryTutorialInProgress() && forClaiming)
				bike.AssignDifferentLevels(null);

			// The bike parts info popup appears only when bike part info should be shown for this
			// league, the popup is neither claiming nor maxed, and at least one upgrade is blocked
			// by bike parts.
			if(cyclistData != null && ServiceLocator.Instance.Info.BikePartsInfo_ShouldDisplay(cyclistData.StaticData.LeagueLevel))
			{
				int count = BikeManager.Instance.CantAffordUpgradeBecauseOfBikeParts(cyclistData);

				if(!forClaiming && !forMaxed && count > 0)
				{
					ServiceLocator.Instance.Info.BikePartsInfo_DisplayInfoPopupIfNeeded(cyclistData.StaticData.LeagueLevel);
				}
			}
		}

		/// <summary>
		/// Called by the bike management panel when the selected part type changes. When a part is
		/// unselected, its gains show as zero.
		/// </summary>
		private void ChangedBikPartType(BikePartType type, bool unselected)
		{
			SetSpecificBikePartUpgradeData(type, false, unselected);
		}

		/// <summary>
		/// Looks up the part and its upgrade item for the chosen type, then fills the price, timer
		/// and one row per bike parameter. The mechanic's bonus is the part's influence times the
		/// mechanic staff effect. For example, an influence of 4 with a mechanic value of 0.25
		/// gives an extra 1. With showForPreviousLevel, the current value drops by 4 + 1 = 5, so
		/// the row starts at the value before the upgrade.
		/// </summary>
		private void SetSpecificBikePartUpgradeData(BikePartType type,bool showForPreviousLevel = false,bool unselected = false)
		{
			BikeData bike = cyclistData != null ? cyclistData.BikeData : null;

			bool haveEnoughSoftCurrency = false;

			bool bikeIsNull = bike == null;

			if(!bikeIsNull)
			{
				// The level passed in is the part's current level, or one less when
				// showForPreviousLevel is set.
				BikePartItem part = 			GameDataManager.Instance.BikeStaticData.GetNextPart				(type, cyclistData.BikeData.GetCurrentLevel(type) - (showForPreviousLevel ? 1 : 0));
				BikeUpgradeItem item = 			BikeManager.Instance.FindBikeUpgradeFromBikePart				(part);

				int benefitRowIndex = 0;

				int softLabelAmount = item.UpgradeStartPriceSoftCurrency ;
				softLabel.text = softLabelAmount + string.Empty;
				haveEnoughSoftCurrency = softLabelAmount <= PlayerInventory.Instance.SoftCurrencyAmount;

				int duration = item.UpgradeTime;

				//TUTORIAL_V2_COMPATIBILITY
				if (TutorialController.IsMandatoryTutorialInProgress())
				{
					// During the mandatory tutorial, the displayed duration is fixed at 30 seconds
					// whatever the item says.
					duration = 30;
				}

				TimeSpan t = TimeSpan.FromSeconds(duration);
				// Hours are shown as a total that includes whole days. For example, 90000 seconds
				// is 1 day and 1 hour, which formats as "25:00:00".
				timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (t.Days * 24 + t.Hours), t.Minutes, t.Seconds);

				foreach(BikeParamType bikeParamType in Enum.GetValues(typeof(BikeParamType)))
				{
					if(benefitRowIndex >= upgradeDataRows.Count)
						continue;

					float currentMechanicValue = ServiceLocator.Instance.Staff.GetCurrentStaffEffect(StaffType.MECHANIC, false);

					float currentValue		= Helpers.GeBikeParamWithMechanic(bike,bikeParamType);
					float maxValue 			= Helpers.GeBikeParamMax ( bikeParamType);

					float mechanicEffect = 0;

					// Only these four parameter types take an influence from the part. Any other
					// parameter keeps a gain of 0.
					if (bikeParamType == BikeParamType.AERODYNAMICS_EFFECT)
						mechanicEffect = item.AerodynamicsEffectInfluence; 
					if (bikeParamType == BikeParamType.FLAT_EFFECT)
						mechanicEffect = item.FlatEffectInfluence;
					if (bikeParamType == BikeParamType.MOUNTAIN_EFFECT)
						mechanicEffect = item.MountainEffectInfluence; 
					if (bikeParamType == BikeParamType.FINISHING_EFFECT)
						mechanicEffect = item.FinishingEffectInfluence; 

					if(unselected)
					{
						mechanicEffect = 0;
					}

					float extraMechanicEffect = mechanicEffect * currentMechanicValue;
					currentValue -= showForPreviousLevel ? mechanicEffect + extraMechanicEffect : 0;

					SetUpgradeBenefitsRow(isForMaxed,currentValue,maxValue,mechanicEffect, benefitRowIndex, LocalizationManager.Instance.GetLocalizedString(Helpers.GetBikeParamName(bikeParamType)), 0, "35CED5FF",false,extraMechanicEffect > 0,true,extraMechanicEffect );

					benefitRowIndex++;
				}

				for (int i = benefitRowIndex; i < upgradeDataRows.Count; i++)
				{
					upgradeDataRows[i].Show(false);
				}
			}
			SetCorrectPopupState(haveEnoughSoftCurrency, bikeIsNull, forClaiming , isForMaxed);
		}

		/// <summary>
		/// Training setup shows the rider card and compares training benefits before and after a
		/// level. Claim mode compares the previous level with the current one, and the normal mode
		/// compares the current level with the next.
		/// </summary>
		public void SetDataForTraining(CyclistData _cyclistData, bool _forClaiming = false, bool forMaxed = false)
		{
			forClaiming = _forClaiming;

			staffData = null;
			actionData = null;
			cyclistData = _cyclistData;

			isForTraining = true;
			isForBike = false;

			buttonParent.SetActive(true);
			bikeManagement.gameObject.SetActive(false);
			staffCardParent.gameObject.SetActive(false);
			actionCardParent.gameObject.SetActive(false);
			cyclistCardParent.gameObject.SetActive(true);
			requirementsParent.SetActive(!forClaiming && !forMaxed);

			int cyclistUpgradeLevelBefore = cyclistData.TrainingData.CardLevel;
			// In the third out-of-game tutorial's claim, the title shows the level one above the
			// stored card level.
			if (TutorialController.OUTGAME_TUTORIAL_III && forClaiming)
				cyclistUpgradeLevelBefore ++;
			if(cyclistCard == null)
			{
				cyclistCard = Instantiate(cyclistCardPrefab, cyclistCardParent).GetComponent<CyclistCardView>();
				cyclistCard.isSellingEnabled = true;
				Helpers.AdjustAnchorsPosition(cyclistCard.GetComponent<RectTransform>(), Vector2.zero, Vector2.one, Vector2.zero);
			}

			cyclistCard.buildCard(cyclistData, true);
			cyclistCard.actionButton.enabled  = false;

			if(forMaxed)
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_RIDER_TRAINED_TO_MAX").Replace("{1}", "<color=#606060FF>" + cyclistData.StaticData.Name + "</color>");
			}
			else
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString(forClaiming ? "ID_TRAINING_TITLE_AFTER" : "ID_TRAINING_TITLE_BEFORE")
				.Replace("{1}", "<color=#606060FF>" + cyclistData.StaticData.Name + "</color>")
					.Replace("{2}", cyclistUpgradeLevelBefore.ToString());
			}

			// League level 1 maps to index 0 of TrainingStaticDataList.
			int trainingLevel = (int)cyclistData.StaticData.LeagueLevel - 1;
			TrainingBenefits nextBenefits = forClaiming ? TrainingManager.Instance.GetCurrentBenefitsForCyclist(cyclistData.StaticData.CyclistId) : TrainingManager.Instance.GetNextLevelBenefitsForCyclist(cyclistData.StaticData.CyclistId);
			TrainingBenefits prevBenefits = forClaiming ? TrainingManager.Instance.GetPrevLevelBenefitsForCyclist(cyclistData.StaticData.CyclistId) : TrainingManager.Instance.GetCurrentBenefitsForCyclist(cyclistData.StaticData.CyclistId);
			TrainingBenefits maxBenefits = TrainingManager.Instance.GetMaxLevelBenefitForLeague(cyclistData.StaticData.LeagueLevel);

			// In this tutorial claim, the benefits are recomputed as current to next. The card's
			// overall value is raised by half the sum of the next flat and mountain benefits,
			// rounded up.
			if (TutorialController.OUTGAME_TUTORIAL_III && forClaiming)
			{
				nextBenefits = TrainingManager.Instance.GetNextLevelBenefitsForCyclist(cyclistData.StaticData.CyclistId);
				prevBenefits = TrainingManager.Instance.GetCurrentBenefitsForCyclist(cyclistData.StaticData.CyclistId);
				cyclistCard.OverrideOverallLevel(cyclistData.GetOverallValueAsInt() + Mathf.CeilToInt((nextBenefits.FlatBenefit + nextBenefits.MountainBenefit) / 2));
			}

			bool haveEnoughSoftCurrency = true;

			// If either benefit set is missing, the popup falls back to its placeholder state
			// through SetCorrectPopupState.
			bool currentBenefitsAreNull = nextBenefits == null || prevBenefits == null;

			if(!currentBenefitsAreNull)
			{
				// Price and duration come from the entry at the previous card level, and are 0
				// when that level is past the end of the list. For example, with 5 entries and a
				// card level of 5, both are 0.
				uint softLabelAmount = TrainingManager.Instance.TrainingStaticDataList[trainingLevel].Count > prevBenefits.CardLevel ? 
					TrainingManager.Instance.TrainingStaticDataList[trainingLevel][prevBenefits.CardLevel].SoftCurrencyPrice : 0;
				softLabel.text = softLabelAmount + string.Empty;
				haveEnoughSoftCurrency = softLabelAmount <= PlayerInventory.Instance.SoftCurrencyAmount;

				uint duration = TrainingManager.Instance.TrainingStaticDataList[trainingLevel].Count > prevBenefits.CardLevel ? 
					TrainingManager.Instance.TrainingStaticDataList[trainingLevel][prevBenefits.CardLevel].DurationInSeconds : 0;

				//TUTORIAL_V2_COMPATIBILITY
				if (TutorialController.IsMandatoryTutorialInProgress())
				{
					duration = 30;
				}

				TimeSpan t = TimeSpan.FromSeconds(duration);
				timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (t.Days * 24 + t.Hours), t.Minutes, t.Seconds);

				int benefitRowIndex = 0;
				foreach(SkillSetSubType subType in Enum.GetValues(typeof(SkillSetSubType)))
				{
					if(benefitRowIndex >= upgradeDataRows.Count)
						continue;

					// Every skill row uses the same flat and mountain average, so rows differ only
					// by the rider's base skill. The bar's total uses the league's max-level
					// benefits, and the gain is the average difference between the next and
					// previous benefits.
					int prevSkillValue = Mathf.CeilToInt(Helpers.GetCyclistSkillStaticData(cyclistData, subType) + (prevBenefits.FlatBenefit + prevBenefits.MountainBenefit) / 2);
					int nextSkillValue = Mathf.CeilToInt(Helpers.GetCyclistSkillStaticData(cyclistData, subType) + (maxBenefits.FlatBenefit + maxBenefits.MountainBenefit) / 2);
					int nextDifValue = Mathf.CeilToInt((nextBenefits.FlatBenefit - prevBenefits.FlatBenefit + (nextBenefits.MountainBenefit - prevBenefits.MountainBenefit)) / 2);

					SetUpgradeBenefitsRow(forMaxed,prevSkillValue, nextSkillValue, nextDifValue, benefitRowIndex, LocalizationManager.Instance.GetLocalizedString(Helpers.GetCyclistSkillName(subType)), 0);

					benefitRowIndex++;
				}

				for (int i = benefitRowIndex; i < upgradeDataRows.Count; i++)
				{
					upgradeDataRows[i].Show(false);
				}

				// Requirements are indexed by the stored training card level, and a missing entry
				// hides the requirements panel.
				int prevUpgradeLevelIndex = cyclistData.TrainingData.CardLevel;
				UpgradeRequirementsListData prevData = prevUpgradeLevelIndex >= 0 && prevUpgradeLevelIndex < GameDataManager.Instance.RiderUpgradeRequirementsList.Count ? GameDataManager.Instance.RiderUpgradeRequirementsList[prevUpgradeLevelIndex] : null;

				SetRequirements(prevData != null ? prevData.RequirementsList : null);
			}
			SetCorrectPopupState(haveEnoughSoftCurrency, currentBenefitsAreNull, forClaiming , forMaxed);
		}

		/// <summary>
		/// Staff setup shows the staff card. Claim mode uses the current level's static data;
		/// otherwise it uses the next level's. A null entry switches the popup to the placeholder
		/// state.
		/// </summary>
		public void SetDataForStaff(StaffLevelingData _data, bool _forClaiming = false, bool forMaxed = false)
		{
			forClaiming = _forClaiming;

			staffData = _data;
			actionData = null;
			cyclistData = null;

			isForTraining = false;
			isForBike = false;

			buttonParent.SetActive(true);
			bikeManagement.gameObject.SetActive(false);
			staffCardParent.gameObject.SetActive(true);
			actionCardParent.gameObject.SetActive(false);
			cyclistCardParent.gameObject.SetActive(false);
			requirementsParent.SetActive(!forClaiming && !forMaxed);

			if(staffCard == null)
			{
				staffCard = Instantiate(staffCardPrefab, staffCardParent).GetComponent<StaffCardView>();
				Helpers.AdjustAnchorsPosition(staffCard.GetComponent<RectTransform>(), Vector2.zero, Vector2.one, Vector2.zero);
			}

			int levelIndex = staffData.Level;
			// In the mandatory tutorial's claim, the title level and static data are moved one
			// level up, to match the level being claimed.
			if (TutorialController.IsMandatoryTutorialInProgress() && forClaiming)
				levelIndex ++;

			if(forMaxed)
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_STAFF_UPGRADED_TO_MAX").Replace("{1}", "<color=#606060FF>" 
					+ ServiceLocator.Instance.Staff.GetStaffName(staffData.StaticData.StaffType) + "</color>");
			}
			else
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString(forClaiming ? "ID_UPGRADE_STAFF_DONE_TITLE" : "ID_UPGRADE_STAFF")
				.Replace("{1}", levelIndex.ToString())
					.Replace("{2}", "<color=#606060FF>" + ServiceLocator.Instance.Staff.GetStaffName(staffData.StaticData.StaffType) + "</color>");
			}

			StaffLevelStaticData currentStaffLevelStaticData = forClaiming ? staffData.GetCurrentLevelStaticDataAllowNull() : staffData.GetNextLevelStaticDataAllowNull();
			if (TutorialController.IsMandatoryTutorialInProgress() && forClaiming)
				currentStaffLevelStaticData = staffData.GetNextLevelStaticDataAllowNull();
			staffCard.BuildCard(staffData, currentStaffLevelStaticData, true);

			bool haveEnoughSoftCurrency = true;

			if(currentStaffLevelStaticData != null)
			{
				softLabel.text = currentStaffLevelStaticData.PriceSoft + string.Empty;
				haveEnoughSoftCurrency = currentStaffLevelStaticData.PriceSoft <= PlayerInventory.Instance.SoftCurrencyAmount;

				int duration = currentStaffLevelStaticData.UpgradeTimeInSeconds;
				//TUTORIAL_V2_COMPATIBILITY
				if (TutorialController.IsMandatoryTutorialInProgress())
				{
					duration = 30;
				}
				TimeSpan tsp = TimeSpan.FromSeconds(duration);
				timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (tsp.Days * 24 + tsp.Hours), tsp.Minutes, tsp.Seconds);

				// In claim mode the current value is the effect at the level before the claimed
				// one, so the row shows the pre-upgrade value plus the gain.
				int currentValue = forClaiming ? staffData.GetEffect(levelIndex - 1) : staffData.GetCurrentEffect();
				int maxValue = staffData.GetTotalEffectValue();
				int nextValue = (int)currentStaffLevelStaticData.BenefitValue;

				List<string> effectNames = ServiceLocator.Instance.Staff.GetStaffBenefitsNames(staffData.StaticData.StaffType);

				int benefitRowIndex = 0;
				// One row per benefit name, up to the number of rows. All rows share the same
				// current, max and next values.
				for(int i = 0; i < upgradeDataRows.Count && i < effectNames.Count; i++)
				{
					// For the manager, startAt100Percent adds 100 to the displayed current value
					// but not to the bar fill.
					SetUpgradeBenefitsRow(forMaxed,currentValue, maxValue, nextValue, benefitRowIndex, LocalizationManager.Instance.GetLocalizedString(effectNames[i]), currentStaffLevelStaticData.BenefitParamsMetric, null, staffData.StaticData.StaffType == StaffType.MANAGER);
					benefitRowIndex++;
				}

				for (int i = benefitRowIndex; i < upgradeDataRows.Count; i++)
				{
					upgradeDataRows[i].Show(false);
				}

				SetRequirements(currentStaffLevelStaticData.GetRequirements());
			}
			SetCorrectPopupState(haveEnoughSoftCurrency, currentStaffLevelStaticData == null, forClaiming , forMaxed);
		}

		/// <summary>
		/// Action setup follows the staff flow, but each effect index has its own current, max and
		/// increase values, along with its own name and metric.
		/// </summary>
		public void SetDataForAction(ActionLevelingData _data, bool _forClaiming = false, bool forMaxed = false)
		{
			forClaiming = _forClaiming;

			staffData = null;
			actionData = _data;
			cyclistData = null;

			isForTraining = false;
			isForBike = false;

			buttonParent.SetActive(true);
			bikeManagement.gameObject.SetActive(false);
			staffCardParent.gameObject.SetActive(false);
			actionCardParent.gameObject.SetActive(true);
			cyclistCardParent.gameObject.SetActive(false);
			requirementsParent.SetActive(!forClaiming && !forMaxed);

			if(actionCard == null)
			{
				actionCard = Instantiate(actionCardPrefab, actionCardParent).GetComponent<ActionCardView>();
				Helpers.AdjustAnchorsPosition(actionCard.GetComponent<RectTransform>(), Vector2.zero, Vector2.one, Vector2.zero);
			}

			int levelIndex = actionData.Level;
			if (TutorialController.IsMandatoryTutorialInProgress() && forClaiming)
				levelIndex ++;

			if(forMaxed)
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_ACTION_UPGRADED_TO_MAX").Replace("{1}", "<color=#606060FF>" 
					+ CyclistStateHandler.GetActionNameLonger(actionData.StaticData.ActionType, false) + "</color>");
			}
			else
			{
				topLabel.text = LocalizationManager.Instance.GetLocalizedString(forClaiming ? "ID_UPGRADE_ACTION_DONE_TITLE" : "ID_UPGRADE_ACTION")
				.Replace("{1}", levelIndex.ToString())
					.Replace("{2}", "<color=#606060FF>" + CyclistStateHandler.GetActionNameLonger(actionData.StaticData.ActionType, false) + "</color>");
			}

			ActionLevelStaticData currentActionLevelStaticData = forClaiming ? actionData.GetCurrentLevelStaticDataAllowNull() : actionData.GetNextLevelStaticDataAllowNull();

			if (TutorialController.IsMandatoryTutorialInProgress() && forClaiming)
				currentActionLevelStaticData = actionData.GetNextLevelStaticDataAllowNull();

			actionCard.BuildCard(actionData, currentActionLevelStaticData, true);

			bool haveEnoughSoftCurrency = true;

			if(currentActionLevelStaticData != null)
			{
				softLabel.text = currentActionLevelStaticData.PriceSoft + string.Empty;
				haveEnoughSoftCurrency = currentActionLevelStaticData.PriceSoft <= PlayerInventory.Instance.SoftCurrencyAmount;

				int duration = currentActionLevelStaticData.UpgradeTimeInSeconds;
				//TUTORIAL_V2_COMPATIBILITY
				if (TutorialController.IsMandatoryTutorialInProgress())
				{
					duration = 30;
				}
				TimeSpan tsp = TimeSpan.FromSeconds(duration);
				timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (tsp.Days * 24 + tsp.Hours), tsp.Minutes, tsp.Seconds);

				int benefitRowIndex = 0;
				for (int i = 0; i < upgradeDataRows.Count && i < currentActionLevelStaticData.EffectParamsValuesList.Count && i < currentActionLevelStaticData.EffectParamsLocIdList.Count; i++)
				{
					// In claim mode each effect is read at the level before the one being claimed.
					int currentValue = forClaiming ? actionData.GetEffect(i, levelIndex -1) : actionData.GetCurrentEffect(i);
					int maxValue = actionData.GetTotalEffectValue(i);
					int benefitIncrease = i >= 0 && i < currentActionLevelStaticData.EffectParamsValuesList.Count ? currentActionLevelStaticData.EffectParamsValuesList[i] : 0;

					// Effects with a max of 0 are hidden, so no row is drawn against a zero total,
					// which SetUpgradeBenefitsRow divides by. The row index still advances, so it
					// stays equal to i.
					if(maxValue > 0)
					{
						SetUpgradeBenefitsRow(forMaxed,currentValue, maxValue, benefitIncrease, benefitRowIndex, LocalizationManager.Instance.GetLocalizedString(currentActionLevelStaticData.EffectParamsLocIdList[i]), currentActionLevelStaticData.EffectParamsMetric[i]);
					}
					else
					{
						upgradeDataRows[i].Show(false);
					}

					benefitRowIndex++;
				}

				for (int i = benefitRowIndex; i < upgradeDataRows.Count; i++)
				{
					upgradeDataRows[i].Show(false);
				}

				SetRequirements(currentActionLevelStaticData.GetRequirements());
			}
			SetCorrectPopupState(haveEnoughSoftCurrency, currentActionLevelStaticData == null, forClaiming , forMaxed);
		}

		/// <summary>
		/// The bar fills from current/total to (current + gain + extra)/total. For example, 30 of
		/// 100 with a gain of 10 fills from 0.3 to 0.4. If current exceeds total, the ratios are
		/// inverted so the fill stays at or below 1: 120 of 100 with a gain of 10 gives 100/120 ≈
		/// 0.83 and 100/130 ≈ 0.77. Maxed rows show a full bar with no gain.
		/// </summary>
		private void SetUpgradeBenefitsRow(bool forMaxed,float currentEffect, float totalEffect, float upgradeEffect, int indexBenefits, string description, int metric, string colorString = null, bool startAt100Percent = false,bool showStaffIcon = false, bool displayDecimal = false,float additionalUpgradeEffect = 0)
		{
			if (forMaxed == true)
			{
				currentEffect = totalEffect;
				upgradeEffect = 0;
				additionalUpgradeEffect = 0;
			}


			float startFillValue = currentEffect / totalEffect;
			float endFillValue = (currentEffect + upgradeEffect + additionalUpgradeEffect) / totalEffect;

			if (totalEffect < currentEffect)
			{
				startFillValue = totalEffect / currentEffect;
				endFillValue = totalEffect / (currentEffect + upgradeEffect + additionalUpgradeEffect);
			}

			bool displayShortNumbers = currentEffect < 10 && displayDecimal == true;

			showStaffIcon = false;
			displayShortNumbers = false;

			// The "0." format rounds to a whole number, and a positive gain gets a leading "+".
			// The extra-effect text is passed only when the staff icon is shown; otherwise null is
			// passed.
			upgradeDataRows[indexBenefits].SetData(description, (currentEffect + (startAt100Percent ? 100 : 0)).ToString(displayShortNumbers ? "0.0" : "0."), (upgradeEffect > 0 ? "+" : "") + upgradeEffect.ToString("0."), startFillValue, endFillValue, metric, colorString,showStaffIcon,showStaffIcon ? (additionalUpgradeEffect > 0 ? "+"+additionalUpgradeEffect.ToString(additionalUpgradeEffect < 10 && displayDecimal ? "0.0":"0.") : (additionalUpgradeEffect.ToString(additionalUpgradeEffect < 10 && displayDecimal ? "0.0":"0."))):null );
		}

		/// <summary>
		/// Fills as many rows as both lists allow and hides the rest. It can only hide the
		/// requirements panel when nothing was filled. Showing the panel is left to the setup
		/// method's earlier SetActive.
		/// </summary>
		private void SetRequirements(List<UpgradeRequirementsData> requirementsList)
		{
			int requirementsAmount = 0;
			if(requirementsList != null)
			{
				for (int i = 0; i < requirementsDataRows.Count && i < requirementsList.Count; i++)
				{
					requirementsDataRows[i].SetData(requirementsList[i], cyclistData);
					requirementsAmount++;
				}
			}

			if(requirementsAmount == 0)
			{
				requirementsParent.SetActive(false);
			}

			for (int i = requirementsAmount; i < requirementsDataRows.Count; i++)
			{
				requirementsDataRows[i].Show(false);
			}
		}

		/// <summary>
		/// Switches between the cost button and the claim button. The claim label reads close when
		/// maxed. A missing-data flag blanks the price, timer and all rows. The close button is
		/// hidden while claiming or during the mandatory tutorial, and the button glows only during
		/// that tutorial.
		/// </summary>
		private void SetCorrectPopupState(bool haveEnoughSoftCurrency, bool setUnitializedState, bool isForClaiming , bool isForMaxed)
		{
			SetProperColors(haveEnoughSoftCurrency,isForMaxed, isForClaiming);

			buttonToTrainWithCostParent.SetActive(!isForClaiming);
			buttonToClaimParent.SetActive(isForClaiming);

			claimButtonLabel.text = LocalizationManager.Instance.GetLocalizedString(isForMaxed ? "ID_CLOSE" : "ID_COMPLETE_TRAINING");

			if(setUnitializedState)
			{
				SetUnitializedState();
			}

			closeButton.SetActive(!isForClaiming && !TutorialController.IsMandatoryTutorialInProgress());
			var tutoActive = TutorialController.IsMandatoryTutorialInProgress();

			if (buttonGlow != null)
				for (int i = 0; i < buttonGlow.Count; i++)
					if (buttonGlow[i] != null)
						buttonGlow[i].SetActive(tutoActive);
		}

		private void SetProperColors(bool haveEnoughSoftCurrency, bool forMaxed, bool forClaiming)
		{
			// The price turns red only when it cannot be afforded and the popup is neither maxed
			// nor claiming. The locked sprite likewise needs unmet requirements outside those two
			// modes. The normal and bike buttons share both values.
			var color = haveEnoughSoftCurrency ||  forMaxed || forClaiming ? Color.white : new Color(1f, 0.3f, 0.3f);

			softLabel.color = color;
			bikeSoftLabel.color = color;

			var sprite = UpgradePossibleRequirementsMet () || forMaxed || forClaiming ? defaultButtonSprite : lockedButtonSprite;

			buttonBackgroudImage.sprite = sprite;
			bikeButtonBackgroudImage.sprite = sprite;
		}

		/// <summary>
		/// Placeholder state for when the level data is missing: dashes for the price and timer,
		/// and every benefit and requirement row hidden.
		/// </summary>
		private void SetUnitializedState()
		{
			softLabel.text = "-";
			timerLabel.text = "--:--:--";

			for (int i = 0; i < upgradeDataRows.Count; i++)
			{
				upgradeDataRows[i].Show(false);
			}

			for (int i = 0; i < requirementsDataRows.Count; i++)
			{
				requirementsDataRows[i].Show(false);
			}
		}

		/// <summary>
		/// Forwards the chosen part only if CheckConfirmButton succeeded. By that point
		/// confirmCallback has already run and the popup has closed.
		/// </summary>
		void BikeUpgradeSelected (BikePartItem part)
		{
			if (CheckConfirmButton ()) {
				if (upgradeSelectedCallback != null) {
					upgradeSelectedCallback (cyclistData, part, null);
				}
			}
		}

		BikeData GetSelectedCyclistBike ()
		{
			if (cyclistData != null)
				return cyclistData.BikeData;

			return null;
		}

		/// <summary>
		/// Returns 0 when no cyclist is set, unlike CyclistId, which returns -1.
		/// </summary>
		int GetSelectedBikeCyclistId ()
		{
			if (cyclistData != null)
				return cyclistData.StaticData.CyclistId;

			return 0;
		}
	}
}
