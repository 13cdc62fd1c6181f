using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TdF.Player;
using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// Jobs M3, M4, M5, M16, M17, M18: the shop, its packs, stamina refills, promotions and boosters, and the level-up reward, from the hub;
	/// then the rules they rest on: a pack's odds, a price the player cannot pay, the store that answers unpaid.
	public class ShopTests : IClassFixture<ServerFixture>
	{
		public ShopTests(ServerFixture server)
		{
			server.Reset();
			BootTests.NewProcess();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		private static Transform Find(string path)
		{
			return ScreenManager.Instance.transform.Find(path);
		}

		private static void Tap(string path)
		{
			Find(path).GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(2);
		}

		private static string Text(string path)
		{
			return Find(path).GetComponent<TMP_Text>() != null ? Find(path).GetComponent<TMP_Text>().text : Find(path).GetComponent<Text>().text;
		}

		private static void Until(Func<bool> done)
		{
			Assert.True(Engine.RunUntil(() =>
			{
				System.Threading.Thread.Sleep(1);
				return done();
			}, 20000));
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
		public void M4_APackBoughtWithCoinsIsOpenedCardByCardIntoTheInventory()
		{
			BootTests.Boot();
			Tap("MainScreen/ShopButton");
			Assert.Equal("Small pack: 500 Coins", Text("ShopScreen/packsController/Pack_Small/Label"));
			Tap("ShopScreen/packsController/Pack_Small");
			Tap("BuyShopPackModal/confirmButton");
			var opened = Find("PackOpenModal").GetComponent<PackOpenModalController>();
			Until(() => opened.gameObject.activeSelf);

			var reward = (ShopPackReward)typeof(PackOpenModalController).GetField("packReward", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(opened);
			Assert.Equal(1000 - 500 + (int)reward.GenerateItemCollection()["C_SOFT"], Inventory.SoftCurrencyAmount);
			Assert.NotEmpty(reward.bikeParts);
			foreach (var part in reward.bikeParts)
				Assert.Equal(part.Quantity, Inventory.GetAmountOfItemsPlayerHas(part.Item.label));
			if (reward.cyclistData != null)
				Assert.Contains(reward.cyclistData.CyclistId, Inventory.BoughtCyclistsIds);
			Assert.Equal(Inventory.SoftCurrencyAmount.ToString(), Text("topUI/softCurrencyLabel"));

			var cards = opened.RewardCards.Where(c => c.gameObject.activeSelf).ToList();
			Assert.Equal(2 + reward.bikeParts.Count, cards.Count);
			foreach (var card in cards)
			{
				Assert.False(opened.confirmButton.gameObject.activeSelf);
				card.transform.Find("backButton").GetComponent<Button>().onClick.Invoke();
			}
			Assert.True(opened.confirmButton.gameObject.activeSelf);
		}

		[Fact]
		public void M3_FeaturedOffersShowTheirStorePricesAndAnInAppOfferAnswersUnpaid()
		{
			BootTests.Boot();
			Tap("MainScreen/ShopButton");
			Until(() => Find("ShopScreen/Featured/featuredScroller/parentPanel/IAP_Cash_Small") != null);
			Assert.Equal("0.99 €", Text("ShopScreen/Featured/featuredScroller/parentPanel/IAP_Coins_Small/priceLabel"));
			Assert.Equal("Pile of cash", Text("ShopScreen/Featured/featuredScroller/parentPanel/IAP_Cash_Small/titleLabel"));
			Assert.Equal("Starter pack: 2.99 €", Text("ShopScreen/packsController/Pack_Starter/Label"));

			Tap("ShopScreen/Featured/featuredScroller/parentPanel/IAP_Cash_Small/buyButton");
			Tap("ShopScreen/packsController/Pack_Starter");
			Tap("BuyShopPackModal/confirmButton");
			Engine.RunFrames(30);
			Assert.False(ScreenManager.Instance.LoadingScreen.activeSelf);
			Assert.False(Find("BuyShopPackModal").gameObject.activeSelf);
			Assert.False(Find("PackOpenModal").gameObject.activeSelf);
			Assert.Equal(20, Inventory.HardCurrencyAmount);
			Assert.Equal(1000, Inventory.SoftCurrencyAmount);

			Tap("ShopScreen/RestoreButton");
			Until(() => !ScreenManager.Instance.LoadingScreen.activeSelf);
			Assert.Equal(20, Inventory.HardCurrencyAmount);
		}

		[Fact]
		public void M5_AStaminaRefillForCashAddsStaminaAndTakesItsPrice()
		{
			BootTests.Boot();
			Tap("MainScreen/ShopButton");
			Tap("ShopScreen/pageView/specialTab");
			Assert.False(Find("ShopScreen/specialTab/Refill1/buttonComponent").GetComponent<Button>().interactable);
			Assert.Equal("10", Text("ShopScreen/specialTab/Refill2/costLabel"));

			Tap("ShopScreen/specialTab/Refill2/buttonComponent");
			Until(() => Inventory.HardCurrencyAmount == 10);
			Assert.Equal(15, State.TourTickets);
			Engine.RunFrames(40);
			Assert.Equal("15", Text("topUI/staminaLabel"));
		}

		[Fact]
		public void M16_APromotionStartedAtLaunchShowsOnTheHubAndInTheShopAndIsBoughtOnce()
		{
			BootTests.Boot();
			Transform tile = Find("MainScreen/PromotionsTile/container");
			Until(() => tile.gameObject.activeSelf);
			Engine.RunFrames(5);
			Assert.Equal("Welcome offer", Text("MainScreen/PromotionsTile/container/promotionNameLabel"));
			Assert.StartsWith("47:", Text("MainScreen/PromotionsTile/container/promotionTimerLabel"));
			Assert.Equal("15", Text("MainScreen/PromotionsTile/container/promotionPriceIngameCurrencyLabel"));

			Tap("MainScreen/ShopButton");
			Tap("ShopScreen/pageView/specialTab");
			Engine.RunFrames(5);
			Assert.StartsWith("47:", Text("ShopScreen/specialTab/PromotionCard/timeDependencyParent/timerLabel"));
			Tap("ShopScreen/specialTab/PromotionCard");
			Assert.Equal("15 Cash", Text("CombinedPromotionPopup/priceLabel"));
			Tap("CombinedPromotionPopup/confirmButton");
			Until(() => State.CurrentPlayerPromotions.Count == 0 && !Find("CombinedPromotionPopup").gameObject.activeSelf);
			// the shop's card leaves at once: no other offer runs, so it can't be bought twice
			Assert.False(Find("ShopScreen/specialTab/PromotionCard").gameObject.activeSelf);
			Assert.Equal(1000 + 4000, Inventory.SoftCurrencyAmount);
			Assert.Equal(20 - 15, Inventory.HardCurrencyAmount);
			Assert.Equal(10 + 10, State.TourTickets);

			BootTests.NewProcess();
			BootTests.Boot();
			Assert.Empty(State.CurrentPlayerPromotions);
			Assert.False(Find("MainScreen/PromotionsTile/container").gameObject.activeSelf);
		}

		[Fact]
		public void M16_APromotionsRiderPackBikePartsBoostersAndSpinTokensShowInItsPopupAndAreGivenWhenBought()
		{
			BootTests.Boot();
			State.AddXP(100);
			State.LastRewardedLevel = 2;
			bool saved = false;
			Singleton<PlayerProfile>.Instance.SavePlayerStateData(() => saved = true);
			Until(() => saved);

			// from level 2 the champion offer starts at launch; the hub's tile turns to it and opens its popup
			BootTests.NewProcess();
			BootTests.Boot();
			Until(() => Text("MainScreen/PromotionsTile/container/promotionNameLabel") == "Champion offer");
			Assert.Equal("Emil Sorensen", Text("MainScreen/PromotionsTile/container/upperContentsParent/cyclistContent/nameLabel"));
			Tap("MainScreen/PromotionsTile/container");
			const string contents = "CombinedPromotionPopup/card/upperContentsParent/";
			Assert.Equal("Champion offer", Text("CombinedPromotionPopup/card/titleLabel"));
			Assert.Equal("Emil Sorensen", Text(contents + "cyclistContent/CyclistCard(Clone)/labelName"));
			Assert.Equal("A shop pack", Text(contents + "packContent/nameLabel"));
			Assert.Equal(new[] { "x1", "x1", "x1" }, new[] { "FRAME", "HANDLEBAR", "PEDAL" }.Select(part => Text(contents + "bikePartsUpperContent/" + part + "/Amount")));
			Assert.False(Find(contents + "bikePartsUpperContent/WHEEL").gameObject.activeSelf);
			Assert.Equal("x3", Text(contents + "spinTokenUpperContent/amountLabel"));
			Assert.Equal("x2", Text("CombinedPromotionPopup/card/lowerContentsParent/boosterUpperContent_Additional/amountLabel"));
			Assert.Equal("20 Cash", Text("CombinedPromotionPopup/priceLabel"));

			Tap("CombinedPromotionPopup/confirmButton");
			Until(() => Find("PackOpenModal").gameObject.activeSelf);
			Assert.Equal(0, Inventory.HardCurrencyAmount);
			Assert.Contains(28, Inventory.BoughtCyclistsIds);
			Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "FRAME", "HANDLEBAR", "PEDAL", "WHEEL" }.Select(part => Inventory.GetAmountOfItemsPlayerHas("I_BikePart_" + part + "_1")));
			Assert.Equal(new[] { 1, 1 }, new[] { "Booster_1", "Booster_2" }.Select(Inventory.GetAmountOfItemsPlayerHas));
			Assert.Equal(3, PlayerPrefs.GetInt(Selrolor.WheelOfFortune.Examples.PlayerPrefsKeys.SPIN_TOKENS));
			Assert.Equal("Small pack", Text("PackOpenModal/Title"));
			Assert.DoesNotContain(State.CurrentPlayerPromotions, p => p.PromotionId == 2);
		}

		[Fact]
		public void M17_ABoosterBoughtAndSelectedIsUsedInTheNextRaceAndItsCountFalls()
		{
			BootTests.Boot();
			Tap("MainScreen/TeamTile");
			Tap("TeamScreen/BoostersTabButton");
			Tap("TeamScreen/BoostersTab/BOOSTER_TYPE_1_CANNONBALL/buttonBackground");
			Assert.Equal("1 x: 4 Cash", Text("BuyBoosterPopup/BuyPack1/Label"));
			Assert.False(Find("BuyBoosterPopup/selectButton").GetComponent<Button>().interactable);
			Tap("BuyBoosterPopup/BuyPack1");
			Until(() => Text("TeamScreen/BoostersTab/BOOSTER_TYPE_1_CANNONBALL/quantityLabel") == "x1");
			Assert.Equal(16, Inventory.HardCurrencyAmount);
			Assert.Equal(1, Inventory.GetAmountOfItemsPlayerHas("Booster_1"));
			Tap("BuyBoosterPopup/selectButton");
			Assert.Equal(Selrolor.TdF.BoosterType.BOOSTER_TYPE_1_CANNONBALL, Singleton<PlayerProfile>.Instance.GetSelectedBooster(1));
			Assert.Equal("1", Text("TeamScreen/BoostersTab/Slot1/quantityLabel"));
			Engine.RunFrames(30);

			RaceTests.StartStage(RaceTests.FirstStage);
			Transform booster = GameplayUI.Instance.ActionSelection.transform.Find("booster1Button");
			Assert.Equal("BOOSTER_TYPE_1_CANNONBALL", booster.GetComponentInChildren<Text>().text);
			Assert.False(GameplayUI.Instance.ActionSelection.transform.Find("booster2Button").gameObject.activeSelf);
			booster.GetComponent<Button>().onClick.Invoke();
			Until(() => Inventory.GetAmountOfItemsPlayerHas("Booster_1") == 0);
			Assert.True(GameplayController.Instance.Adaptee.IsBoosterTypeOngoing(Selrolor.TdF.BoosterType.BOOSTER_TYPE_1_CANNONBALL));
			Assert.Equal(Selrolor.TdF.BoosterType.NONE, Singleton<PlayerProfile>.Instance.GetSelectedBooster(1));
			Engine.RunFrames(2);
			Assert.False(booster.GetComponent<Button>().interactable);
		}

		[Fact]
		public void M18_ReachingLevelsShowsTheLevelUpModalAndItsRewardIsClaimed()
		{
			BootTests.Boot();
			State.ConsumeTourTicket(4, false);
			State.AddXP(260);
			Assert.Equal(3, State.Level);
			bool saved = false;
			Singleton<PlayerProfile>.Instance.SavePlayerStateData(() => saved = true);
			Until(() => saved);

			BootTests.NewProcess();
			BootTests.Boot();
			Assert.True(Find("LevelUpModal").gameObject.activeSelf);
			Assert.Equal("3", Text("LevelUpModal/levelReachedLabel"));
			Assert.Equal("15", Text("LevelUpModal/hardReward/hardRewardLabel"));
			Assert.True(Find("LevelUpModal/teamSlot").gameObject.activeSelf);
			int teamSlots = Inventory.LastUnlockedTeamSlot();
			Find("LevelUpModal/claimButtonReference").GetComponent<Button>().onClick.Invoke();
			Until(() => !Find("LevelUpModal").gameObject.activeSelf);
			Assert.Equal(20 + 5 + 10, Inventory.HardCurrencyAmount);
			Assert.Equal(teamSlots + 1, Inventory.LastUnlockedTeamSlot());
			Assert.Equal(10, State.TourTickets);
			Assert.Equal(3, State.LastRewardedLevel);

			BootTests.NewProcess();
			BootTests.Boot();
			Assert.False(Find("LevelUpModal").gameObject.activeSelf);
		}

		[Fact]
		public void APacksContentsStayWithinItsOdds()
		{
			BootTests.Boot();
			var packs = Singleton<ItemDatabase>.Instance.GetShopPacksList();
			ShopPackItem small = packs.Single(p => p.label == "Pack_Small"), big = packs.Single(p => p.label == "Pack_Big");
			var bigLeagues = new System.Collections.Generic.HashSet<LeagueCategory>();
			for (int i = 0; i < 300; i++)
			{
				Assert.Contains(small.GenerateSoftCurrencyReward(), new uint[] { 200, 400, 800 });
				var parts = small.GenerateBikePartsReward();
				Assert.InRange(parts.Sum(p => p.Quantity), 1, 3);
				Assert.All(parts, p => Assert.Equal(2, p.Item.Level));
				CyclistStaticData rider = small.GenerateCyclistReward();
				Assert.True(rider == null || rider.LeagueLevel == LeagueCategory.BRONZE || rider.LeagueLevel == LeagueCategory.SILVER);
				rider = big.GenerateCyclistReward();
				Assert.True(rider == null || rider.LeagueLevel != LeagueCategory.BRONZE);
				if (rider != null)
					bigLeagues.Add(rider.LeagueLevel);
			}
			Assert.Contains(LeagueCategory.GOLD, bigLeagues);
		}

		[Fact]
		public void APackThatCostsMoreThanThePlayerHasShowsTheNotEnoughCashModalAndTakesNothing()
		{
			BootTests.Boot();
			Tap("MainScreen/ShopButton");
			Tap("ShopScreen/packsController/Pack_Big");
			Tap("BuyShopPackModal/confirmButton");
			Engine.RunFrames(30);
			Assert.True(Find("NotEnoughCashModal").gameObject.activeSelf);
			Assert.False(Find("PackOpenModal").gameObject.activeSelf);
			Assert.Equal(20, Inventory.HardCurrencyAmount);
			Assert.Equal(1000, Inventory.SoftCurrencyAmount);
		}
	}
}
