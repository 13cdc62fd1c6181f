using System;
using Selrolor.Belvinia.Entities;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>
	/// Rewarded ads, shown through the AdinCube network: set up once, when the hub first opens. No ad network is configured
	/// in this build; the AdinCube stand-in never has an ad ready, so a rewarded ad is never shown nor its reward given.
	/// </summary>
	public class AdsManager : Singleton<AdsManager>
	{
		public enum TypeOfRewardedAdvertisement
		{
			STAMINA_REFILL
		}

		private bool initialized;

		/// <summary>Races played since the player last watched a rewarded ad; short races (head-to-head, daily) count as half.</summary>
		public float GameplaysSinceLastReward { get; private set; }

		public void IncreaseGameplaysSinceLastReward(bool shortGameplay, bool reset)
		{
			GameplaysSinceLastReward = reset ? 0f : GameplaysSinceLastReward + (shortGameplay ? 0.5f : 1f);
		}

		public void Init()
		{
			if (initialized)
				return;
			initialized = true;
		}

		/// <summary>Shows a rewarded ad; onWatched runs once the player watched it to the end.</summary>
		public void ShowRewardedAdvertisement(TypeOfRewardedAdvertisement type, Action onWatched)
		{
			if (!AdinCube.Rewarded.IsReady())
			{
				Debug.Log("AdsManager - no rewarded ad is ready (" + type + ")");
			}
		}

		/// <summary>Whether buying the package stops the ads (its property "NoAds").</summary>
		public bool NoAdsAfterIAP(IAPPackage package)
		{
			return package != null && package.Properties != null && package.Properties.ContainsKey("NoAds");
		}
	}
}
