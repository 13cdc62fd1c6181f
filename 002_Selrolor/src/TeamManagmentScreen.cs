using System.Collections.Generic;
using System.Linq;
using TdF.Player;
using TdF.ResourcesManagement;
using Selrolor.FenvaLin;
using Selrolor.TdF;
using UnityEngine;

/// <summary>
/// The team screen, by tab: the team sets (TeamController), the riders' training, their bikes, the actions and the staff.
/// The cards of the upgrade tabs ask it, through the static TryTo* calls, to start, speed up or claim their upgrades.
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

	[SerializeField] private List<GameObject> tabs = new List<GameObject>();
	[SerializeField] private List<TwoStatesButton> tabButtons = new List<TwoStatesButton>();
	[SerializeField] private GameObject cyclistCardPrefab;
	[SerializeField] private Transform trainingCardsParent;
	[SerializeField] private Transform bikeCardsParent;
	[SerializeField] private GameObject staffCardPrefab;
	[SerializeField] private Transform staffCardsParent;

	[SerializeField] private Selrolor.TdF.BoosterCardView boosterCardPrefab;
	[SerializeField] private Transform boosterCardsParent;
	/// <summary>The three boosters the player takes to his races.</summary>
	[SerializeField] private List<Selrolor.TdF.BoosterViewWithQuantity> selectedBoosterViews = new List<Selrolor.TdF.BoosterViewWithQuantity>();

	private List<Selrolor.TdF.BoosterCardView> boosterCards = new List<Selrolor.TdF.BoosterCardView>();
	private List<CyclistCardView> trainingCards = new List<CyclistCardView>();
	private List<CyclistCardView> bikeCards = new List<CyclistCardView>();
	private List<StaffCardView> staffCards = new List<StaffCardView>();
	private static bool waitingForServer;

	private static TeamManagmentScreen Screen
	{
		get { return (TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment; }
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

	/// <summary>The team's name as it is now; the upgrade tabs show a card per rider the player owns.</summary>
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
				StaffCardView card = Instantiate(staffCardPrefab, staffCardsParent).GetComponent<StaffCardView>();
				card.name = staff[i].StaticData.StaffType.ToString();
				card.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(card.CardTapped);
				staffCards.Add(card);
			}
			staffCards[i].BuildCard(staff[i]);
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
				card.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(card.BuyTapped);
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
				cards[i].buildCard(riders[i]);
			}
		}
	}

	public bool IsWaitingForServer()
	{
		return waitingForServer;
	}

	/// <summary>A rider's card: a new training, or the speed-up or the end of the one under way.</summary>
	public static void TryToTrainCyclist(TrainingState trainingState, CyclistData cyclistData)
	{
		TrainingManager training = Singleton<TrainingManager>.Instance;
		if (trainingState == null)
		{
			training.TrainCyclist(cyclistData, Done, Failed);
		}
		else if (trainingState.RemainingTimeInSeconds <= 0)
		{
			training.FinishTraining(trainingState, Done, Failed);
		}
		else
		{
			training.SpeedUpTraining(trainingState, Done, Failed);
		}
	}

	/// <summary>A bike's card: an upgrade of its first part that can go up, or the speed-up or the end of the one under way.</summary>
	public static void TryToUpgradeBike(BikeUpgradeData bikeUpgradeData, CyclistData cyclistData)
	{
		BikeManager bikes = Singleton<BikeManager>.Instance;
		waitingForServer = true;
		if (bikeUpgradeData == null)
		{
			BikeData bike = cyclistData.BikeData;
			BikePartItem part = System.Enum.GetValues(typeof(BikePartType)).Cast<BikePartType>()
				.Select(t => Singleton<GameDataManager>.Instance.BikeStaticData.GetNextPart(t, bike.GetCurrentLevel(t))).FirstOrDefault(p => p != null);
			bikes.UpgradeBikeForCyclist(cyclistData.StaticData.CyclistId, part, Done, Failed);
		}
		else if (bikeUpgradeData.RemainingTimeInSeconds <= 0)
		{
			bikes.FinishUpgrade(bikeUpgradeData, Done, Failed);
		}
		else
		{
			bikes.SpeedUpUpgrade(bikeUpgradeData, Done, Failed);
		}
	}

	/// <summary>A staff member's card: a new upgrade, or the speed-up or the end of the one under way.</summary>
	public static void TryToUpgradeStaff(StaffLevelingData data)
	{
		IStaffUpgradeService staff = Singleton<ServiceLocator>.Instance.Staff;
		if (data.Upgrade == null)
		{
			staff.UpgradeStaff(data, Done, Failed);
		}
		else if (staff.ToBeClaimed(data))
		{
			staff.FinishUpgrade(data, Done, Failed);
		}
		else
		{
			staff.SpeedUpUpgrade(data, Done, Failed);
		}
	}

	private static void Done()
	{
		waitingForServer = false;
		((TDFScreenManager)ScreenManager.Instance).refreshUI();
		Screen.Refresh();
	}

	private static void Failed(System.Exception ex)
	{
		waitingForServer = false;
		Screen.Refresh();
	}
}
