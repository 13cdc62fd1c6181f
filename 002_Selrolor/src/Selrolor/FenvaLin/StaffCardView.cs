/*
 * Shows one staff member's card and the state of its level upgrade. BuildCard sets the icon, name
 * and background, then chooses the info, upgrade or claim panel from the staff service and the
 * level it is given. In-progress and claim panels for a running upgrade are switched by
 * UpdateUpgradeState, which Update calls but which acts only once per second of unscaled time.
 * Refresh rebuilds the card from the stored arguments. Cards built for the upgrade popup are
 * display-only: they ignore taps and skip the periodic update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Selrolor.TdF;
using Selrolor.Belvinia.Request.BestHttp;

using TMPro;
using FenvaLin.Core;
using TdF.Localization;
using System;
using FenvaLin.ResourcesManagement.Loading;

namespace Selrolor.FenvaLin
{
	public class StaffCardView : MonoBehaviour 
	{
		[SerializeField]
		private GameObject thinkingIcon;

		[SerializeField]
		private Image staffIcon;
		[SerializeField]
		private TextMeshProUGUI staffNameLabel;
		[SerializeField]
		private TextMeshProUGUI staffNameLabelShadow;
		[SerializeField]
		private Image backgroundLeft;
		[SerializeField]
		private Image backgroundRight;

		[SerializeField]
		private Sprite managerIcon;
		[SerializeField]
		private Sprite mechanicIcon;
		[SerializeField]
		private Sprite doctorIcon;
		[SerializeField]
		private Sprite coachIcon;

		[SerializeField]
		private GameObject upgradeParent;

		[SerializeField]
		private TextMeshProUGUI upgradeToLevelLabel;

		[SerializeField]
		private GameObject inProgressParent;
		[SerializeField]
		private TextMeshProUGUI inProgressCostLabel;
		[SerializeField]
		private Image inProgressCostIcon;
		[SerializeField]
		private TextMeshProUGUI inProgressCostFreeLabel;
		[SerializeField]
		private TextMeshProUGUI inProgressTimeLabel;
	 
		[SerializeField]
		private GameObject lockedParent;

		[SerializeField]
		private GameObject toClaimParent;

		[SerializeField]
		private GameObject infoLabelParent;
		[SerializeField]
		private TextMeshProUGUI infoLabelLabel;
		[SerializeField]
		private List<GameObject> tutorialUpgradeButtonGlow;

		public StaffLevelingData Data;
		private StaffLevelStaticData differentFromCurrentLevel;
		private bool showingForPopup;
		private bool thinking = false;
		/// <summary>
		/// Starts at 0, so the first Update after creation runs the state check at once.
		/// </summary>
		private float updateStateTimer;

	    // Update is called once per frame
	    void Update () 
	    {
	    	UpdateUpgradeState();
	    }

		public void BuildCard(StaffLevelingData data, StaffLevelStaticData _differentFromCurrentLevel = null, bool forUpgradePopup = false) 
		{
			Data = data;
			differentFromCurrentLevel = _differentFromCurrentLevel;
			showingForPopup = forUpgradePopup;

			staffIcon.sprite = GetStaffIcon(data.StaticData.StaffType);
			staffNameLabel.text = staffNameLabelShadow.text = ServiceLocator.Instance.Staff.GetStaffName(Data.StaticData.StaffType);

			HideAllStates();

			// A level passed in by the caller overrides the staff member's current level. If
			// neither exists, every state panel stays hidden.
			StaffLevelStaticData staticCurrentLevel = (differentFromCurrentLevel != null) ? differentFromCurrentLevel : data.GetCurrentLevelStaticDataAllowNull();
			if (staticCurrentLevel != null) 
			{
				bool readyForClaim = ServiceLocator.Instance.Staff.ToBeClaimed(Data);
				bool upgradeRequirementsMet = ServiceLocator.Instance.Staff.AreStaffUpgradeRequirementsMet(Data);
				bool atMaxLevel = ServiceLocator.Instance.Staff.IsStaffAtMaxLevel(Data);

				// Shown in the popup or at max level. The text is either the max-level string or
				// "level N".
				infoLabelParent.SetActive(forUpgradePopup || atMaxLevel);
				infoLabelLabel.text = atMaxLevel ? LocalizationManager.Instance.GetLocalizedString("ID_MAX_LEVEL_TRAINING") : LocalizationManager.Instance.GetLocalizedString("ID_LEVEL") + " " + staticCurrentLevel.Level;

				upgradeParent.SetActive(!forUpgradePopup && !readyForClaim && !atMaxLevel);
				// The localized template's {1} becomes the next level; for a level 3 card it reads
				// 4.
				upgradeToLevelLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TRAIN_TO_LEVEL").Replace("{1}", (staticCurrentLevel.Level + 1).ToString());

				inProgressParent.SetActive(false);
				lockedParent.SetActive(false);
				
				// Upgrade and claim exclude each other through readyForClaim, and neither appears
				// in the popup or at max level.
				toClaimParent.SetActive(!forUpgradePopup && readyForClaim && !atMaxLevel);

				// The background sprite is looked up by level number. Level 3 loads the sprite
				// named "3" for both sides.
				SpriteLoader.LoadSprite(backgroundLeft, "generic-action-card-assets", staticCurrentLevel.Level.ToString());
				SpriteLoader.LoadSprite(backgroundRight, "generic-action-card-assets", staticCurrentLevel.Level.ToString());
			}
			

			// The glow is applied to every non-null entry. A missing list or missing entries are
			// simply skipped.
			bool showTutorialGlow = TutorialController.IsMandatoryTutorialInProgress() || global::TdF.Player.PlayerProfile.Instance.ShouldTutorialGlowingBeShown();
			if(tutorialUpgradeButtonGlow != null)
			{
				for(int i = 0;i < tutorialUpgradeButtonGlow.Count;i++)
				{
					if (tutorialUpgradeButtonGlow[i] != null)
						tutorialUpgradeButtonGlow[i].SetActive(showTutorialGlow);					
				}
			}
		}

		private Sprite GetStaffIcon(StaffType staff) {
			switch(staff){
				case StaffType.MANAGER:
					return managerIcon;
				case StaffType.MECHANIC:
					return mechanicIcon;
				case StaffType.DOCTOR:
					return doctorIcon;
				case StaffType.COACH:
					return coachIcon;
				default:
					return null;
			}
		}

		public void Refresh() 
		{
			BuildCard(Data, differentFromCurrentLevel, showingForPopup);
		}

		public void CardTapped()
		{
			// Taps are ignored on popup cards and while a request is pending, as tracked by
			// thinking. Otherwise the upgrade attempt goes to TeamManagmentScreen.
			if (showingForPopup) 
			{
				return;
			}

			if (thinking) 
			{
				return;
			}

			TeamManagmentScreen.TryToUpgradeStaff(Data);
		}

		/// <summary>
		/// force bypasses the one-second throttle. Unscaled time keeps the countdown running even
		/// when the time scale is 0.
		/// </summary>
		private void UpdateUpgradeState(bool force = false) 
		{
			if (showingForPopup) 
			{
				return;
			}

			updateStateTimer -= Time.unscaledDeltaTime;
			if (updateStateTimer <= 0 || force)
			{
				updateStateTimer = 1f;

				thinkingIcon.SetActive(thinking);

				// Differing current and target levels mean an upgrade was started. A card with no
				// upgrade running is left as BuildCard set it.
				if (Data.Level != Data.TargetLevel) 
				{
					// The upgrade is still running until the end time, so show the countdown;
					// after that the card flips to the claim panel.
					if (Data.UpgradeEndTime > ServerTime.Now) 
					{
						SetInProgressState(Data.UpgradeEndTime, Data.GetSpeedUpCost());
					}
					else 
					{
						inProgressParent.SetActive(false);
						toClaimParent.SetActive(true);
					}
				}
			}
		}

		private void HideAllStates() {
			infoLabelParent.SetActive(false);
			upgradeParent.SetActive(false);
			inProgressParent.SetActive(false);
			lockedParent.SetActive(false);
			toClaimParent.SetActive(false);
		}

		private void SetInProgressState(DateTime endTime, int speedUpCost) 
		{
			// Shows the cost with its icon when positive. A cost of 0 or less shows the free label
			// instead.
			inProgressParent.SetActive(!showingForPopup);

			inProgressCostLabel.text = speedUpCost.ToString();
			inProgressCostLabel.gameObject.SetActive(speedUpCost > 0);
			inProgressCostIcon.gameObject.SetActive(speedUpCost > 0);
			inProgressCostFreeLabel.gameObject.SetActive(speedUpCost <= 0);

			TimeSpan remainingTime = endTime - ServerTime.Now;

			// Days are folded into hours so the countdown can exceed 24 hours. For example, 1 day
			// 2 h 5 min 9 s shows as 26:05:09.
			inProgressTimeLabel.text = String.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Days * 24 + remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
		}

		private void Think(bool toThink = true) 
		{
			// Sets the icon at once instead of waiting for the next throttled tick, which would
			// also resync it.
			thinking = toThink;

			thinkingIcon.SetActive(thinking);
		}
	}
}
