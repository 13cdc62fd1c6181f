using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selrolor.WheelOfFortune;
using Selrolor.WheelOfFortune.Examples;
using TdF.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Clans
{
	/// Job M19: the wheel of fortune from the hub's button, and the rules of its spins.
	public class WheelOfFortuneTests : IDisposable
	{
		private readonly ClubsServer server = new ClubsServer();

		public void Dispose()
		{
			server.Dispose();
		}

		[Fact]
		public void M19_ASpinWithATokenGivesARewardToTheInventoryWithoutOneItIsRefusedAndTokensAreUnpaid()
		{
			MainScreen hub = Game.Boot();
			PlayerPrefs.SetInt(PlayerPrefsKeys.SPIN_TOKENS, 1);
			Game.Tap(hub, "WheelOfFortuneTile");
			var wheel = Game.View<WheelOfFortuneScreen>();
			Assert.True(wheel.gameObject.activeInHierarchy);

			Game.Tap(wheel, "SpinButton");
			Engine.RunFrames(Mathf.CeilToInt(6f / Engine.Step));
			string item = wheel.transform.Find("RewardName").GetComponent<Text>().text;
			int quantity = int.Parse(wheel.transform.Find("RewardQuantity").GetComponent<Text>().text);
			int before = Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas(item);
			Game.Tap(wheel, "ClaimButton");
			Game.Until(() => Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas(item) == before + quantity);
			Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.SPIN_TOKENS));
			Assert.False(wheel.transform.Find("SpinButton").GetComponent<Button>().IsInteractable());

			Game.Tap(wheel, "BuyTokenButton");
			Engine.RunFrames(10);
			Assert.True(wheel.transform.Find("BuyTokenButton").gameObject.activeSelf);
			Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsKeys.SPIN_TOKENS));
		}

		private class Wheel : WheelOfFortune.WheelOfFortune
		{
			public WoFReward Select(WoFConfiguration configuration, float randomValue)
			{
				lastConfiguration = configuration;
				return SelectTheReward(randomValue);
			}
		}

		private static WoFConfiguration Configuration(int id, int price, params float[] probabilities)
		{
			var configuration = new WoFConfiguration { Id = id, PriceInTokens = price };
			for (int i = 0; i < probabilities.Length; i++)
				configuration.RewardsList.Add(new WoFReward { Name = "C_SOFT", Quantity = (i + 1) * 100, Probability = probabilities[i], Order = i + 1 });
			return configuration;
		}

		[Fact]
		public void TheRewardIsChosenByItsShareOfTheProbabilitiesAndTheLikeliestWhenPastTheirSum()
		{
			Engine.Reset();
			var wheel = new GameObject("wheel").AddComponent<Wheel>();
			var configuration = Configuration(1, 1, 20, 50, 10);
			Assert.Equal(new[] { 100, 100, 200, 200, 300, 200 },
				new[] { 5f, 20f, 20.5f, 70f, 75f, 95f }.Select(value => wheel.Select(configuration, value).Quantity));
		}

		[Fact]
		public void TheDaysSpinsGoThroughTheConfigurationsAndStartOverTheNextDay()
		{
			Engine.Reset();
			PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "selrolor-wheel-" + Guid.NewGuid().ToString("N"), "playerprefs.json");
			PlayerPrefs.SetInt(PlayerPrefsKeys.SPIN_TOKENS, 3);
			var wheel = new GameObject("wheel").AddComponent<WheelOfFortune.WheelOfFortune>();
			wheel.Init(new List<WoFConfiguration> { Configuration(2, 2, 100), Configuration(1, 1, 100) }, new WoFSpinTokenHandler(), new WoFDateProvider(), new WoFRewardKeeper());
			Assert.Equal(1, wheel.GetCurrentConfiguration().Id);

			wheel.SpinTheWheel();
			Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsKeys.SPIN_TOKENS));
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.SPINS_PERFORMED_TODAY));
			Assert.Equal(2, wheel.GetCurrentConfiguration().Id);
			Assert.True(wheel.CanSpinTheWheel());
			Assert.True(wheel.RestorePendingReward());

			PlayerPrefs.SetString(PlayerPrefsKeys.DATE_OF_LAST_SPIN, DateTime.UtcNow.AddDays(-1).Ticks.ToString());
			Assert.Equal(1, wheel.GetCurrentConfiguration().Id);
			PlayerPrefs.SetInt(PlayerPrefsKeys.SPIN_TOKENS, 1);
			PlayerPrefs.SetString(PlayerPrefsKeys.DATE_OF_LAST_SPIN, DateTime.UtcNow.Ticks.ToString());
			Assert.False(wheel.CanSpinTheWheel());
		}
	}
}
