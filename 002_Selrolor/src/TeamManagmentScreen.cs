using System;
using System.Collections.Generic;
using System.Linq;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using Selrolor.FenvaLin;
using Selrolor.TdF;
using UnityEngine;

/// <summary>
/// The team screen, by tab: the team sets (TeamController), the riders' training, their bikes, the actions and the staff.
/// The cards of the upgrade tabs ask it, through the static TryTo* calls, to start an upgrade (in the upgrade popup, when an
/// upgrade slot is free), to speed up the one under way, or to claim the one whose time is over.
/// </summary>
public class TeamManagmentScreen : AbstractScreen
{
	public const int TEAM_TAB = 0;
	public const int TRAINING_TAB = 1;
	public const int BIKE_TAB = 2;
	public const int ACTIONS_TAB = 3;
	public const int STAFF_TAB = 4;
	public const int BOOSTERS_TAB = 5;

	public TeamController teamController;
	public ActionsLevelingController ActionsLevelingController;

	[SerializeField] private List<GameObject> tabs = new List<GameObject>();
	[SerializeField] private List<TwoStatesButton> tabButtons = new List<TwoStatesButton>();
	[SerializeField] private GameObject cyclistCardPrefab;
	[SerializeField] private Transform trainingCardsParent;
	[SerializeField] private Transform bikeCardsParent;
	[SerializeField] private GameObject staffCardPrefab;
	[SerializeField] private Transform staffCardsParent;
	[SerializeField] private GameObject actionCardPrefab;
	[SerializeField] private Transform actionCardsParent;

	[SerializeField] private Selrolor.TdF.BoosterCardView boosterCardPrefab;
	[SerializeField] private Transform boosterCardsParent;
	/// <summary>The three boosters the player takes to his races.</summary>
	[SerializeField] private List<Selrolor.TdF.BoosterViewWithQuantity> selectedBoosterViews = new List<Selrolor.TdF.BoosterViewWithQuantity>();

	private List<Selrolor.TdF.BoosterCardView> boosterCards = new List<Selrolor.TdF.BoosterCardView>();
	private List<CyclistCardView> trainingCards = new List<CyclistCardView>();
	private List<CyclistCardView> bikeCards = new List<CyclistCardView>();
	private List<StaffCardView> staffCards = new List<StaffCardView>();
	private List<ActionCardView> actionCards = new List<ActionCardView>();
	private static bool waitingForServer;

	private static TDFScreenManager Manager
	{
		get { return (TDFScreenManager)ScreenManager.Instance; }
	}

	private static TeamManagmentScreen Screen
	{
		get { return (TeamManagmentScreen)Manager.TeamManagment; }
	}

	private static string Text(string id)
	{
		return LocalizationManager.Instance.GetLocalizedString(id);
	}

	public override void TransitionIn()
	{
		base.TransitionIn();
		Refresh();
	}

	public void ShowTab(int tab)
	{
		for (int i = 0; i < tabs.Count; i++)
		{
			tabs[i].SetActive(i == tab);
			if (i < tabButtons.Count)
			{
				if (i == tab)
				{
					tabButtons[i].Enable();
				}
				else
				{
					tabButtons[i].Disable();
				}
			}
		}
		Refresh();
	}

	public void GoToBikeTab()
	{
		ShowTab(BIKE_TAB);
	}

	public void GoToActionsTab()
	{
		ShowTab(ACTIONS_TAB);
	}

	/// <summary>In the tutorial the screen keeps to the tab it teaches: the other tabs' buttons hide.</summary>
	public void SetupTutorialState(bool tutorial)
	{
		for (int i = 0; i < tabButtons.Count; i++)
		{
			tabButtons[i].gameObject.SetActive(!tutorial || tabs[i].activeSelf);
		}
	}

	/// <summary>Where the bike card of that rider is; nowhere (zero) when the bikes tab has none.</summary>
	public Vector3 GetPositionOfCyclistInBike(out float width, CyclistStaticData cyclist)
	{
		CyclistCardView card = bikeCards.Find(c => c.cyclistModel != null && c.cyclistModel.StaticData == cyclist);
		width = 0f;
		return card != null ? Helpers.GetScreenPosition((RectTransform)card.transform, out width) : Vector3.zero;
	}

	/// <summary>The team's name as it is now; the upgrade tabs show a card per rider owned, staff member and action.</summary>
	public void Refresh()
	{
		teamController.LabelTeamName.text = Singleton<PlayerProfile>.Instance.UniqueTeamName;
		List<CyclistData> riders = Singleton<PlayerInventory>.Instance.GetOwnedCyclists()
			.Select(c => Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(s => s.CyclistId == c.CyclistId))
			.Where(s => s != null).Select(s => new CyclistData(s, null)).ToList();
		FillCards(trainingCards, trainingCardsParent, riders, false);
		FillCards(bikeCards, bikeCardsParent, riders, true);
		List<StaffLevelingData> staff = Singleton<ServiceLocator>.Instance.Staff.GetStaffLevelingDataList();
		for (int i = 0; i < staff.Count; i++)
		{
			if (i == staffCards.Count)
			{
				staffCards.Add(NewCard<StaffCardView>(staffCardPrefab, staffCardsParent, staff[i].StaticData.StaffType.ToString()));
				staffCards[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(staffCards[i].CardTapped);
			}
			staffCards[i].BuildCard(staff[i]);
		}
		List<ActionLevelingData> actions = Singleton<ActionsLevelingManager>.Instance.ActionLevelingDataList;
		for (int i = 0; i < actions.Count; i++)
		{
			if (i == actionCards.Count)
			{
				actionCards.Add(NewCard<ActionCardView>(actionCardPrefab, actionCardsParent, actions[i].StaticData.ActionType.ToString()));
				actionCards[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(actionCards[i].CardTapped);
			}
			actionCards[i].BuildCard(actions[i]);
		}
		RefreshBoosters();
	}

	/// <summary>A card per booster, and the boosters in the player's three slots with how many he has.</summary>
	private void RefreshBoosters()
	{
		List<Selrolor.TdF.BoosterStaticData> boosters = Singleton<GameDataManager>.Instance.BoostersDataList;
		for (int i = 0; i < boosters.Count; i++)
		{
			if (i == boosterCards.Count)
			{
				Selrolor.TdF.BoosterCardView card = Instantiate(boosterCardPrefab, boosterCardsParent);
				card.name = boosters[i].BoosterType.ToString();
				card.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.AddListener(card.BuyTapped);
				boosterCards.Add(card);
			}
			boosterCards[i].BuildCard(boosters[i]);
		}
		for (int slot = 1; slot <= selectedBoosterViews.Count; slot++)
		{
			Selrolor.TdF.BoosterType booster = Singleton<PlayerProfile>.Instance.GetSelectedBooster(slot);
			BoosterItem item = ItemDatabase.Instance.GetBoosterItemsList().Find(b => b.BoosterType == booster);
			selectedBoosterViews[slot - 1].Setup(item != null ? Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas(item.label) : 0, booster);
		}
	}

	private T NewCard<T>(GameObject prefab, Transform parent, string name) where T : Component
	{
		T card = Instantiate(prefab, parent).GetComponent<T>();
		card.name = name;
		return card;
	}

	private void FillCards(List<CyclistCardView> cards, Transform parent, List<CyclistData> riders, bool forBike)
	{
		while (cards.Count < riders.Count)
		{
			CyclistCardView card = Instantiate(cyclistCardPrefab, parent).GetComponent<CyclistCardView>();
			card.IsForTraining = !forBike;
			card.isAbleToTraining = !forBike;
			card.IsForBikeUpgrade = forBike;
			card.IsForBike = forBike;
			card.actionButton.onClick.AddListener(card.CardTapped);
			cards.Add(card);
		}
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].gameObject.SetActive(i < riders.Count);
			if (i < riders.Count)
			{
				cards[i].name = riders[i].StaticData.Name;
				cards[i].reset();
				cards[i].buildCard(riders[i]);
			}
		}
	}

	public bool IsWaitingForServer()
	{
		return waitingForServer;
	}

	#region Upgrades

	/// <summary>A rider's card: a new training, or the speed-up or the end of the one under way.</summary>
	public static void TryToTrainCyclist(TrainingState trainingState, CyclistData cyclistData)
	{
		TrainingManager training = Singleton<TrainingManager>.Instance;
		UpgradePopup popup = Manager.UpgradePopup;
		if (trainingState == null)
		{
			bool maxed = training.DoesCyclistHaveMaxLevel(cyclistData.StaticData.CyclistId, cyclistData.StaticData.LeagueLevel);
			StartIfSlotFree(maxed, delegate {
				popup.SetDataForTraining(cyclistData, false, maxed);
				return delegate { training.TrainCyclist(cyclistData, Done, Failed); };
			});
		}
		else
		{
			CyclistData cyclist = OwnedCyclist(trainingState.CyclistId);
			Action claimed = delegate { Claimed(delegate { popup.SetDataForTraining(cyclist, true); }); };
			if (trainingState.RemainingTimeInSeconds <= 0)
			{
				training.FinishTraining(trainingState, claimed, Failed);
			}
			else
			{
				SpeedUp(trainingState.CurrentSpeedUpPrice, delegate { training.SpeedUpTraining(trainingState, claimed, Failed); });
			}
		}
	}

	/// <summary>A bike's card: an upgrade of the part picked in the popup, or the speed-up or the end of the one under way.</summary>
	public static void TryToUpgradeBike(BikeUpgradeData bikeUpgradeData, CyclistData cyclistData)
	{
		BikeManager bikes = Singleton<BikeManager>.Instance;
		UpgradePopup popup = Manager.UpgradePopup;
		if (bikeUpgradeData == null)
		{
			bool maxed = bikes.DoesBikeHaveMaxLevel(cyclistData.BikeData);
			StartIfSlotFree(maxed, delegate {
				popup.SetDataForBike(cyclistData, false, maxed, delegate(CyclistData cyclist, BikePartItem part, Action callback) {
					waitingForServer = true;
					bikes.UpgradeBikeForCyclist(cyclist.StaticData.CyclistId, part, Done, Failed);
				});
				return null;
			});
		}
		else
		{
			CyclistData cyclist = OwnedCyclist(bikeUpgradeData.GetCyclistId());
			BikePartType part = bikeUpgradeData.UpgradedPart;
			Action claimed = delegate { Claimed(delegate { popup.SetDataForBike(cyclist, true, false, null, part); }); };
			if (bikeUpgradeData.RemainingTimeInSeconds <= 0)
			{
				waitingForServer = true;
				bikes.FinishUpgrade(bikeUpgradeData, claimed, Failed);
			}
			else
			{
				SpeedUp(bikeUpgradeData.SpeedUpPrice, delegate { bikes.SpeedUpUpgrade(bikeUpgradeData, claimed, Failed); });
			}
		}
	}

	/// <summary>A staff member's card: a new upgrade, or the speed-up or the end of the one under way.</summary>
	public static void TryToUpgradeStaff(StaffLevelingData data)
	{
		IStaffUpgradeService staff = Singleton<ServiceLocator>.Instance.Staff;
		UpgradePopup popup = Manager.UpgradePopup;
		Action claimed = delegate { Claimed(delegate { popup.SetDataForStaff(data, true); }); };
		if (data.Upgrade == null)
		{
			bool maxed = staff.IsStaffAtMaxLevel(data);
			StartIfSlotFree(maxed, delegate {
				popup.SetDataForStaff(data, false, maxed);
				return delegate { staff.UpgradeStaff(data, Done, Failed); };
			});
		}
		else if (staff.ToBeClaimed(data))
		{
			staff.FinishUpgrade(data, claimed, Failed);
		}
		else
		{
			SpeedUp(data.GetSpeedUpCost(), delegate { staff.SpeedUpUpgrade(data, claimed, Failed); });
		}
	}

	/// <summary>An action's card: a new upgrade, or the speed-up or the end of the one under way.</summary>
	public static void TryToUpgradeAction(ActionLevelingData data)
	{
		ActionsLevelingManager actions = Singleton<ActionsLevelingManager>.Instance;
		UpgradePopup popup = Manager.UpgradePopup;
		Action claimed = delegate { Claimed(delegate { popup.SetDataForAction(data, true); }); };
		if (data.Level == data.TargetLevel)
		{
			bool maxed = actions.DoesActionAtMaxLevel(data);
			StartIfSlotFree(maxed, delegate {
				popup.SetDataForAction(data, false, maxed);
				return delegate { actions.UpgradeAction(data, Done, Failed); };
			});
		}
		else if (actions.ToBeClaimed(data))
		{
			actions.FinishUpgrade(data, claimed, Failed);
		}
		else
		{
			SpeedUp(data.GetSpeedUpCost(), delegate { actions.SpeedUpUpgrade(data, claimed, Failed); });
		}
	}

	/// <summary>
	/// Opens the upgrade popup, then sets it up by setup (which gives what its confirmation starts), unless every upgrade slot is
	/// busy: then the upgrade waits for a slot and nothing starts. At the last level the popup only shows it.
	/// </summary>
	private static void StartIfSlotFree(bool maxed, Func<Action> setup)
	{
		if (!maxed && Singleton<GenericUpgradeManager>.Instance.GetAmountOfOngoingUpgrades() >= Singleton<PlayerInventory>.Instance.GetAmountOfUnlockedUpgradeSlots())
		{
			ScreenManager.Instance.InfoModal.Setup(Text("ID_UPGRADE_SLOTS_BUSY_TITLE"), Text("ID_UPGRADE_SLOTS_BUSY_DESCRIPTION"), Text("ID_OK"));
			return;
		}
		UpgradePopup popup = Manager.UpgradePopup;
		Manager.OpenInteractiveElement(popup);
		Action upgrade = setup();
		// in the mandatory tutorial the confirmation only closes the popup: the scenario shows the upgrade itself
		popup.confirmCallback = TutorialController.IsMandatoryTutorialInProgress() ? null : upgrade;
	}

	/// <summary>Speeding up costs hard currency: asked first, refused when the player lacks it.</summary>
	private static void SpeedUp(int price, Action speedUp)
	{
		if (Singleton<PlayerInventory>.Instance.HardCurrencyAmount < price)
		{
			ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH);
			Manager.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
			Screen.Refresh();
			return;
		}
		ScreenManager.Instance.ConfirmModal.Setup(Text("ID_SPEED_UP_TITLE"), Text("ID_SPEED_UP_DESCRIPTION").Replace("{1}", price.ToString()), Text("ID_YES"), Text("ID_NO"), delegate(bool yes) {
			if (yes)
			{
				waitingForServer = true;
				speedUp();
			}
			else
			{
				Screen.Refresh();
			}
		});
	}

	/// <summary>An upgrade ended: the popup shows what it gave.</summary>
	private static void Claimed(Action showPopup)
	{
		Done();
		UpgradePopup popup = Manager.UpgradePopup;
		Manager.OpenInteractiveElement(popup);
		showPopup();
		popup.confirmCallback = null;
	}

	private static CyclistData OwnedCyclist(int cyclistId)
	{
		return new CyclistData(Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == cyclistId), null);
	}

	private static void Done()
	{
		waitingForServer = false;
		Manager.refreshUI();
		Screen.Refresh();
	}

	private static void Failed(Exception ex)
	{
		waitingForServer = false;
		Screen.Refresh();
	}

	#endregion
}
