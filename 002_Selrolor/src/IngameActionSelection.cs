using System.Collections.Generic;
using TdF.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The actions the player gives his riders: the selected rider (the next button goes through them, the camera follows
/// him) takes the tapped action, his teammates in his group helping him for the team actions.
/// </summary>
public class IngameActionSelection : MonoBehaviour
{
	public GateApproachingNotification GateApproachingNotification;
	[SerializeField]
	private Text riderLabel;
	[SerializeField]
	private Text notificationLabel;
	[SerializeField]
	private Button nextRiderButton;
	[SerializeField]
	private Button followButton;
	[SerializeField]
	private Button escapeButton;
	[SerializeField]
	private Button catchButton;
	[SerializeField]
	private Button giveAllButton;
	[SerializeField]
	private Button pacelineButton;
	[SerializeField]
	private Button slipstreamButton;
	[SerializeField]
	private Button trainButton;
	[SerializeField]
	private Button sprintButton;
	[SerializeField]
	private Button suppliesButton;
	[SerializeField]
	private Button waitButton;
	[SerializeField]
	private Button booster1Button;
	[SerializeField]
	private Button booster2Button;
	[SerializeField]
	private Button booster3Button;

	private Cyclist selected;
	private float notificationTimer;
	private Dictionary<Button, CyclistActionType> actionButtons = new Dictionary<Button, CyclistActionType>();
	private bool tutorialOnly;

	void Awake()
	{
		nextRiderButton.onClick.AddListener(SelectNextRider);
		AddAction(followButton, CyclistActionType.GROUP_MATCH_PACE, false);
		AddAction(escapeButton, CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, false);
		AddAction(catchButton, CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD, false);
		AddAction(giveAllButton, CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, false);
		AddAction(pacelineButton, CyclistActionType.GROUP_MAKE_A_PACELINE, true);
		AddAction(slipstreamButton, CyclistActionType.GROUP_SLIPSTREAM, false);
		AddAction(trainButton, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
		AddAction(sprintButton, CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, true);
		AddAction(suppliesButton, CyclistActionType.RECOVER_BRING_SUPPLIES, false);
		AddAction(waitButton, CyclistActionType.RECOVER_AWAIT_NEXT_GROUP, false);
		AddBooster(booster1Button, 1);
		AddBooster(booster2Button, 2);
		AddBooster(booster3Button, 3);
	}

	/// <summary>The booster of a selection slot: tapped, it starts once (it is then used up).</summary>
	private void AddBooster(Button button, int slot)
	{
		Selrolor.TdF.BoosterType booster = BoosterInSlot(slot);
		button.GetComponentInChildren<Text>(true).text = booster.ToString();
		button.gameObject.SetActive(booster != Selrolor.TdF.BoosterType.NONE);
		button.onClick.AddListener(delegate { GameplayController.Instance.Adaptee.StartBooster(booster); });
	}

	private static Selrolor.TdF.BoosterType BoosterInSlot(int slot)
	{
		GameplayControllerHandlerGeneric race = GameplayController.Instance.Adaptee;
		return slot == 1 ? race.selectedBooster1 : (slot == 2 ? race.selectedBooster2 : race.selectedBooster3);
	}

	private void AddAction(Button button, CyclistActionType action, bool withTeammates)
	{
		button.onClick.AddListener(delegate { ChooseAction(action, withTeammates); });
		actionButtons[button] = action;
	}

	void Update()
	{
		if (selected == null)
		{
			selected = GameplayController.Instance.PlayerLeader;
		}
		if (selected != null)
		{
			riderLabel.text = selected.Data.Name + " - " + CyclistActionHelpers.GetShortDebugName(selected.State.GetActionType()) + " - " + Mathf.RoundToInt(selected.VirtualEnergy / 100f) + "%";
		}
		booster1Button.interactable = GameplayController.Instance.Adaptee.IsBoosterAvailable(BoosterInSlot(1));
		booster2Button.interactable = GameplayController.Instance.Adaptee.IsBoosterAvailable(BoosterInSlot(2));
		booster3Button.interactable = GameplayController.Instance.Adaptee.IsBoosterAvailable(BoosterInSlot(3));
		notificationTimer -= Time.deltaTime;
		notificationLabel.gameObject.SetActive(notificationTimer > 0f);
	}

	private void SelectNextRider()
	{
		var riders = GameplayController.Instance.PlayerCyclists.FindAll(c => !c.Finished);
		if (riders.Count > 0)
		{
			selected = riders[(riders.IndexOf(selected) + 1) % riders.Count];
			GameplayController.Instance.GameCamera.CameraFollowedCyclist = selected;
		}
	}

	/// <summary>A finished rider takes no more actions.</summary>
	private void ChooseAction(CyclistActionType action, bool withTeammates)
	{
		if (selected == null || selected.Finished)
		{
			return;
		}
		selected.Team.ActionChosenByPlayer(action, selected, withTeammates, true);
		notificationLabel.text = selected.Data.Name + ": " + CyclistActionHelpers.GetShortDebugName(action);
		notificationTimer = 1.5f;
		if (tutorialOnly)
		{
			TutorialUI.Instance.Tapped();
		}
	}

	/// <summary>In an in-race lesson only the action the step asks for is offered; taking it is the step's tap.</summary>
	public void TutorialOnly_Show(CyclistActionType action, int cyclistsShown)
	{
		tutorialOnly = true;
		foreach (KeyValuePair<Button, CyclistActionType> pair in actionButtons)
		{
			pair.Key.gameObject.SetActive(pair.Value == action);
		}
		nextRiderButton.gameObject.SetActive(cyclistsShown > 1);
	}

	public void ShowSuccessNotification(float duration = 1f)
	{
		notificationLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_SUCCESS");
		notificationTimer = duration;
	}
}
