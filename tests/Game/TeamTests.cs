using System;
using System.IO;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Services;
using Selrolor.TdF;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// Jobs M6, M7, M8, M14 and M15 from the hub: the team, the upgrades, the options, the daily reward and rating the
	/// app; then the rules they rest on.
	public class TeamTests : IClassFixture<ServerFixture>
	{
		public TeamTests(ServerFixture server)
		{
			server.Reset();
			NewProcess();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		/// The game started again: its clock is the server's again once it asks.
		private static void NewProcess()
		{
			BootTests.NewProcess();
			ServerTime.InvalidateServerTime();
		}

		private static void Boot(bool tutorialDone = false)
		{
			SceneManager.LoadScene("StartScene");
			Until(() => UnityEngine.Object.FindObjectOfType<MainScreen>() != null && UnityEngine.Object.FindObjectOfType<MainScreen>().gameObject.activeInHierarchy);
			Engine.RunFrames(40);
			if (tutorialDone)
				Singleton<PlayerProfile>.Instance.SetProperty("TutorialStep", (int)GlobalTutorialStep.FINISHED);
		}

		private static void Until(Func<bool> done)
		{
			Assert.True(Engine.RunUntil(() =>
			{
				if (!done())
					System.Threading.Thread.Sleep(1);
				return done();
			}, 20000), "waited in vain");
		}

		private static Transform Find(string path)
		{
			return GameObject.Find("MainMenu").transform.Find(path);
		}

		private static void Tap(string path)
		{
			Find(path).GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(5);
		}

		private static string Text(string path)
		{
			return Find(path).GetComponent<TextMeshProUGUI>().text;
		}

		private static PlayerInventory Inventory
		{
			get { return Singleton<PlayerInventory>.Instance; }
		}

		private static PlayerStateData State
		{
			get { return Singleton<GameDataManager>.Instance.PlayerStateData; }
		}

		[Fact]
		public void M6_ReplaceARiderOfTheSetWithOneFromTheInventory()
		{
			Boot();
			Tap("MainScreen/TeamTile");
			TeamController team = UnityEngine.Object.FindObjectOfType<TeamController>();
			Assert.Equal(new[] { 21, 22, 23, 24, 25 }, team.cardList.Select(c => c.cyclistModel.StaticData.CyclistId));
			Assert.Equal("128", team.averageLabel.text);

			team.cardList[0].actionButton.onClick.Invoke();
			Engine.RunFrames(30);
			CyclistCardView best = Find("TeamScreen/TeamTab/replacePanel/Cards/Card1").GetComponent<CyclistCardView>();
			Assert.Equal("Iker Etxeberria", best.labelName.text);
			best.actionButton.onClick.Invoke();
			Assert.Equal("133", Text("ChangeCardsModal/teamRatingLabel"));
			Tap("ChangeCardsModal/confirmButton");
			Engine.RunFrames(60);

			Assert.Equal("Iker Etxeberria", team.cardList[0].labelName.text);
			Assert.Equal("133", team.averageLabel.text);
			NewProcess();
			Boot();
			Assert.Equal(new[] { 27, 22, 23, 24, 25 }, State.TeamDataList[0].Cyclists.Select(c => c.StaticData.CyclistId));
		}

		[Fact]
		public void TeamSetsJerseysFlagAndNameAreBoughtAndKeptOrRefusedWithoutTheCurrency()
		{
			Boot();
			Tap("MainScreen/TeamTile");
			Tap("TeamScreen/TeamTab/buttonListPanel/Frame/Row/TeamSet2/button");
			Assert.Equal("500", Text("TeamScreen/TeamTab/unlockPanel/buttonSoft/unlockSoftPriceLabel"));
			Tap("TeamScreen/TeamTab/unlockPanel/purchaseUnlockButton");
			Until(() => Inventory.LastUnlockedTeamSlot() == 2);
			Assert.Equal(500, Inventory.SoftCurrencyAmount);
			Tap("TeamScreen/TeamTab/buttonListPanel/Frame/Row/TeamSet3/button");
			Tap("TeamScreen/TeamTab/unlockPanel/purchaseUnlockButton");
			Until(() => Inventory.LastUnlockedTeamSlot() == 3);
			Assert.Equal(10, Inventory.HardCurrencyAmount);

			// set 4 costs 20 cash: the modal tells the player, and nothing is bought
			Tap("TeamScreen/TeamTab/buttonListPanel/Frame/Row/TeamSet4/button");
			Tap("TeamScreen/TeamTab/unlockPanel/purchaseUnlockButton");
			Assert.True(Find("NotEnoughCashModal").gameObject.activeSelf);
			Assert.Equal(3, Inventory.LastUnlockedTeamSlot());

			Tap("TeamScreen/TeamTab/FlagButton");
			Tap("TeamScreen/TeamTab/FlagSelection/ITA");
			Tap("TeamScreen/TeamTab/TeamNameButton");
			Find("TeamNameScreen/nameInput").GetComponent<InputField>().text = "Les Rouleurs";
			Tap("TeamNameScreen/confirmButton");
			Until(() => Singleton<PlayerProfile>.Instance.WasNameChanged());
			Tap("TeamScreen/TeamTab/JerseyButton");
			Engine.RunFrames(5);
			JerseyCardView oranje = Find("TeamScreen/TeamTab/JerseyShop/Cards").GetComponentsInChildren<JerseyCardView>().First(c => c.JerseyData.Name == "Oranje");
			oranje.ActionButton.onClick.Invoke();
			Tap("BuyJerseyModal/confirmButton");
			Engine.RunFrames(5);
			Assert.True(Find("NotEnoughCashModal").gameObject.activeSelf);
			Inventory.AddCurrencies(0, 10, null);
			Until(() => Inventory.HardCurrencyAmount == 20);
			Tap("BuyJerseyModal/confirmButton");
			Until(() => Inventory.HardCurrencyAmount == 5);
			oranje.ActionButton.onClick.Invoke();
			Engine.RunFrames(30);

			NewProcess();
			Boot();
			Assert.Contains(3, Singleton<PlayerProfile>.Instance.GetBoughtJerseysIds());
			Assert.Equal("Oranje", State.PlayerDefinedTeamJersey.Name);
			Assert.Equal("ITA", State.PlayerDefinedTeamNationality);
			Assert.Equal("Les Rouleurs", Singleton<PlayerProfile>.Instance.UniqueTeamName);
			Assert.Equal(3, Inventory.LastUnlockedTeamSlot());
		}

		[Fact]
		public void M7_TrainARiderFromStartToFinish()
		{
			Boot();
			Tap("MainScreen/UpgradesTile");
			Tap("TeamScreen/TrainingTab/Yann Le Goff");
			Assert.Equal("100", Text("UpgradePopup/buttonParent/buttonToTrainWithCostParent/confirmButton/softLabel"));
			Tap("UpgradePopup/buttonParent/buttonToTrainWithCostParent/confirmButton");
			Until(() => Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21) != null && Inventory.SoftCurrencyAmount == 900);
			// its time over, the card claims it
			TrainingState training = Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21);
			int wait = Math.Max(0, (int)(training.Upgrade.EndDate - DateTime.UtcNow).TotalMilliseconds) + 100;
			System.Threading.Thread.Sleep(wait);
			Engine.RunFrames((int)(wait / 1000f / Engine.Step) + 40);
			Assert.True(Find("TeamScreen/TrainingTab/Yann Le Goff/trainingCompleteButton").gameObject.activeSelf);
			Tap("TeamScreen/TrainingTab/Yann Le Goff");
			Until(() => Singleton<TrainingManager>.Instance.GetTrainingLevel(21) == 2);
			Engine.RunFrames(40);
			Assert.Equal("131", Text("TeamScreen/TrainingTab/Yann Le Goff/labelValue"));
			Assert.Equal("Level 2", Text("TeamScreen/TrainingTab/Yann Le Goff/labelLevelBottom"));
			Assert.True(Find("UpgradePopup/buttonParent/buttonToClaimParent").gameObject.activeInHierarchy);
		}

		[Fact]
		public void UpgradesAskTheirPriceAndRequirementsAndTheBikePartsTheyTake()
		{
			Boot(true);
			Singleton<TrainingManager>.Instance.SetHigherTrainingLevelAsDefaultForCyclist(21, 2, null, null, null);
			Tap("MainScreen/UpgradesTile");

			// level 3 wants a coach of level 2: the popup shows the requirement, and confirming starts nothing
			Tap("TeamScreen/TrainingTab/Yann Le Goff");
			Assert.Equal("Coach level 2 (1/2)", Text("UpgradePopup/requirementsParent/Requirement1/requirementLabel"));
			Tap("UpgradePopup/buttonParent/buttonToTrainWithCostParent/confirmButton");
			Engine.RunFrames(30);
			Assert.Null(Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21));
			Assert.Equal(1000, Inventory.SoftCurrencyAmount);
			Find("UpgradePopup").GetComponent<UpgradePopup>().Close();

			// the tutorial's upgrade of the device only has nothing to speed up
			BikeManager bikes = Singleton<BikeManager>.Instance;
			bikes.AddFakeUpgrade();
			bikes.SpeedUpAllExistingUpgrades();
			Assert.Null(bikes.GetOngoingUpgrades().Single().Upgrade.Id);
			bool reloaded = false;
			bikes.ReloadBikeUpgrades(delegate { reloaded = true; });
			Until(() => reloaded);

			// a bike part's upgrade takes its coins and its parts; one without the parts starts nothing
			Exception refused = null;
			Singleton<BikeManager>.Instance.UpgradeBikeForCyclist(21, Singleton<GameDataManager>.Instance.BikeStaticData.GetPart(BikePartType.WHEEL, 2), null, e => refused = e);
			Assert.NotNull(refused);
			Singleton<BikeManager>.Instance.UpgradeBikeForCyclist(21, Singleton<GameDataManager>.Instance.BikeStaticData.GetPart(BikePartType.FRAME, 2), null, null);
			Until(() => Inventory.SoftCurrencyAmount == 900);
			Assert.Equal(0, Inventory.GetAmountOfBikeParts(BikePartType.FRAME, 2));

			// its speed-up, without the cash for it, sends nothing: the screen waits for no answer
			Inventory.RemoveCurrencies(0, Inventory.HardCurrencyAmount, null);
			Until(() => Inventory.HardCurrencyAmount == 0);
			TeamManagmentScreen.TryToUpgradeBike(bikes.GetOngoingUpgrades().Single(), null);
			Assert.True(Find("NotEnoughCashModal").gameObject.activeSelf);
			Assert.False(((TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment).IsWaitingForServer());

			// with too little coins a training's popup starts nothing either
			Inventory.RemoveCurrencies(850, 0, null);
			Until(() => Inventory.SoftCurrencyAmount == 50);
			CyclistData matteo = new CyclistData(Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == 22), null);
			Assert.False(Singleton<TrainingManager>.Instance.RequirementsForUpgradeMet(matteo));
			refused = null;
			Singleton<TrainingManager>.Instance.TrainCyclist(matteo, null, e => refused = e);
			Assert.NotNull(refused);
			Assert.Null(Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(22));
		}

		[Fact]
		public void AnUpgradeWaitsWhileEveryUpgradeSlotIsBusyAndTimersEndByTheServersTime()
		{
			Boot();
			Tap("MainScreen/UpgradesTile");
			Tap("TeamScreen/TrainingTab/Yann Le Goff");
			Tap("UpgradePopup/buttonParent/buttonToTrainWithCostParent/confirmButton");
			Until(() => Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21) != null);
			DateTime end = Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21).Upgrade.EndDate;

			// the only upgrade slot is busy: the staff's upgrade waits, and the player is told
			Tap("TeamScreen/StaffTabButton");
			Tap("TeamScreen/StaffTab/COACH");
			Assert.Equal("No free upgrade slot", Text("InfoModal/titleLabel"));
			Assert.Null(Find("TeamScreen/StaffTab/COACH").GetComponent<Selrolor.FenvaLin.StaffCardView>().Data.Upgrade);

			// the game's clock says the training is over before the server's does: the server refuses to end it
			Engine.RunFrames(200);
			TrainingState training = Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21);
			Assert.Equal(0, training.RemainingTimeInSeconds);
			Exception refused = null;
			Singleton<TrainingManager>.Instance.FinishTraining(training, null, e => refused = e);
			Until(() => refused != null);
			Assert.Equal(1, Singleton<TrainingManager>.Instance.GetTrainingLevel(21));
			Until(() => Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21) != null);

			System.Threading.Thread.Sleep(Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds) + 100);
			Singleton<TrainingManager>.Instance.FinishTraining(Singleton<TrainingManager>.Instance.GetCurrentTrainingOfCyclist(21), null, null);
			Until(() => Singleton<TrainingManager>.Instance.GetTrainingLevel(21) == 2);
			Tap("TeamScreen/StaffTab/COACH");
			Tap("UpgradePopup/buttonParent/buttonToTrainWithCostParent/confirmButton");
			Until(() => Find("TeamScreen/StaffTab/COACH").GetComponent<Selrolor.FenvaLin.StaffCardView>().Data.Upgrade != null);
		}

		[Fact]
		public void ASpeedUpEndsAnUpgradeAtOnceForCash()
		{
			Boot();
			ActionsLevelingManager actions = Singleton<ActionsLevelingManager>.Instance;
			ActionLevelingData slipstream = actions.GetActionData_AllowNull(CyclistActionType.GROUP_SLIPSTREAM);
			actions.UpgradeAction(slipstream, null, null);
			Until(() => slipstream.TargetLevel == 2 && Inventory.SoftCurrencyAmount == 850);
			Assert.False(actions.ToBeClaimed(slipstream));

			actions.SpeedUpUpgrade(slipstream, null, null);
			Until(() => slipstream.Level == 2);
			Until(() => Inventory.HardCurrencyAmount == 19);
			Assert.Equal(2, Inventory.GetAmountOfItemsPlayerHas("Action_GROUP_SLIPSTREAM"));

			// the tutorial's upgrade of the device only has nothing to speed up
			actions.AddFakeUpgrade();
			actions.SpeedUpAllExistingUpgrades();
			Assert.Equal(1, actions.GetOngoingUpgradesCount());
		}

		[Fact]
		public void M8_OptionsTogglesAreKept()
		{
			Boot();
			Tap("MainScreen/OptionsButton");
			Tap("OptionsScreen/ButtonMusic/button");
			Tap("OptionsScreen/ButtonNotifications/button");
			Assert.True(Find("OptionsScreen/ButtonMusic/offState").gameObject.activeSelf);
			Engine.RunFrames(60);

			NewProcess();
			Boot();
			Tap("MainScreen/OptionsButton");
			Assert.True(Find("OptionsScreen/ButtonMusic/offState").gameObject.activeSelf);
			Assert.True(Find("OptionsScreen/ButtonNotifications/offState").gameObject.activeSelf);
			Assert.True(Find("OptionsScreen/ButtonSFX/onState").gameObject.activeSelf);
			Assert.False(State.PushNotificationsOn);
		}

		[Fact]
		public void FacebookSignInKeepsTheAccountAndSigningOutStartsAsANewPlayer()
		{
			Boot();
			string profileId = Singleton<PlayerProfile>.Instance.GetProfile().Id;
			Tap("MainScreen/OptionsButton");
			Tap("OptionsScreen/FBLogInContainer/ButtonLogin");
			Tap("ConsentPopup/acceptButton");
			Until(() => SceneManager.GetActiveScene().name == "StartScene");
			Until(() => UnityEngine.Object.FindObjectOfType<MainScreen>() != null);
			Engine.RunFrames(40);
			Assert.Equal(profileId, Singleton<PlayerProfile>.Instance.GetProfile().Id);
			Assert.NotNull(Singleton<PlayerProfile>.Instance.GetFacebookId());
			Tap("MainScreen/OptionsButton");
			Assert.True(Find("OptionsScreen/FBLoggedContainer").gameObject.activeSelf);

			Tap("OptionsScreen/FBLoggedContainer/ButtonLogOut");
			Until(() => SceneManager.GetActiveScene().name == "StartScene");
			Until(() => UnityEngine.Object.FindObjectOfType<MainScreen>() != null);
			Assert.NotEqual(profileId, Singleton<PlayerProfile>.Instance.GetProfile().Id);
		}

		[Fact]
		public void M14_TheDailyRewardIsClaimedOnceADay()
		{
			Boot();
			Tap("MainScreen/DailyRewardsButton");
			Assert.True(Find("MainScreen/dailyRewardsContainerInPopup").gameObject.activeSelf);
			// a claim that gets no answer leaves the day to claim
			var redirects = ((HttpRequestHandlerFactory)Registry.BelviniaRequestHandlerFactory).Redirects;
			redirects[Registry.ServerUrl] = "http://127.0.0.1:1";
			Tap("MainScreen/dailyRewardsContainerInPopup/claimButton");
			Until(() => Find("MainScreen/dailyRewardsContainerInPopup/claimButton").GetComponent<Button>().interactable);
			redirects.Clear();
			Tap("MainScreen/dailyRewardsContainerInPopup/claimButton");
			Until(() => Inventory.SoftCurrencyAmount > 1000);
			Assert.True(Inventory.SoftCurrencyAmount >= 1150 || (Inventory.SoftCurrencyAmount == 1050 && Inventory.HardCurrencyAmount == 21));
			int soft = Inventory.SoftCurrencyAmount;

			Assert.False(Find("MainScreen/dailyRewardsContainerInPopup/claimButton").GetComponent<Button>().interactable);
			Find("MainScreen/dailyRewardsContainerInPopup/claimButton").GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(60);
			Assert.Equal(soft, Inventory.SoftCurrencyAmount);
			Assert.NotNull(ServerFixture.Fail(Registry.PeriodicRewardRequestFactory.PrepareClaimDailyRewardRequest(Singleton<PlayerProfile>.Instance.GetProfile().Id)));
			NewProcess();
			Boot();
			Assert.False(UnityEngine.Object.FindObjectOfType<MainScreen>().transform.Find("dailyRewardsContainerInPopup").GetComponent<DailyRewardsContainer>().AnythingToClaim());
		}

		[Fact]
		public void M15_TheRateAppPopupShowsWhenItsConditionIsMet()
		{
			Boot(true);
			Singleton<RateAppHelper>.Instance.HandleCyclist(LeagueCategory.SILVER, true);
			Assert.False(Find("RateAppModal").gameObject.activeSelf);

			Singleton<RateAppHelper>.Instance.HandleCyclist(LeagueCategory.GOLD, true);
			Assert.True(Find("RateAppModal").gameObject.activeSelf);
			Tap("RateAppModal/YesButtonContainer/RateButton");
			Assert.Contains(Globals.RATE_APP_LINK, Application.OpenedURLs);
			Assert.False(Find("RateAppModal").gameObject.activeSelf);

			// rated: it shows no more
			Singleton<RateAppHelper>.Instance.HandleCyclist(LeagueCategory.GOLD, true);
			Assert.False(Find("RateAppModal").gameObject.activeSelf);
		}
	}
}
