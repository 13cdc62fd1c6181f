using System.Collections.Generic;
using System.Linq;
using TdF.Player;
using TdF.ResourcesManagement;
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

	public TeamController teamController;

	[SerializeField] private List<GameObject> tabs = new List<GameObject>();
	[SerializeField] private List<TwoStatesButton> tabButtons = new List<TwoStatesButton>();
	[SerializeField] private GameObject cyclistCardPrefab;
	[SerializeField] private Transform trainingCardsParent;
	[SerializeField] private Transform bikeCardsParent;

	private List<CyclistCardView> trainingCards = new List<CyclistCardView>();
	private List<CyclistCardView> bikeCards = new List<CyclistCardView>();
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

	/// <summary>The upgrade tabs show a card per rider the player owns.</summary>
	public void Refresh()
	{
		List<CyclistData> riders = Singleton<PlayerInventory>.Instance.GetOwnedCyclists()
			.Select(c => Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(s => s.CyclistId == c.CyclistId))
			.Where(s => s != null).Select(s => new CyclistData(s, null)).ToList();
		FillCards(trainingCards, trainingCardsParent, riders, false);
		FillCards(bikeCards, bikeCardsParent, riders, true);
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
