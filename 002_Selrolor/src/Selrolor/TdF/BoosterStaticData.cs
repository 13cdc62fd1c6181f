using System.Collections.Generic;
using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>A booster: how much it changes the riders' speed (Modifier) and for how long (Time, seconds), once used in a race.</summary>
	public class BoosterStaticData
	{
		public BoosterType BoosterType;
		public bool Active;
		public float Modifier = 1f;
		public float Time;
		public string TitleId;
		/// <summary>The packs the shop sells: Quantities[i] boosters for HardCurrencyPrices[i] cash.</summary>
		public int[] Quantities = new int[0];
		public int[] HardCurrencyPrices = new int[0];

		public static void LoadCorrectIcon(Image icon, BoosterType boosterType)
		{
			SpriteLoader.LoadSprite(icon, "small-icons-gfx", "booster_" + (int)boosterType);
		}

		private static BoosterStaticData Find(BoosterType boosterType)
		{
			List<BoosterStaticData> boosters = Singleton<GameDataManager>.Instance.BoostersDataList;
			return boosters != null ? boosters.Find(b => b.BoosterType == boosterType) : null;
		}

		public static float GetBoosterModifier(BoosterType boosterType)
		{
			BoosterStaticData booster = Find(boosterType);
			return booster != null ? booster.Modifier : 1f;
		}

		public static float GetBoosterTime(BoosterType boosterType)
		{
			BoosterStaticData booster = Find(boosterType);
			return booster != null ? booster.Time : 0f;
		}

		/// <summary>The player's rider a booster works on: the best climber for the dancer, else the rider the camera follows.</summary>
		public static Cyclist FindTargetCyclistInGame(BoosterType boosterType)
		{
			GameplayController controller = GameplayController.Instance;
			if (boosterType == BoosterType.BOOSTER_TYPE_4_DANCER)
			{
				Cyclist climber = controller.PlayerCyclists[0];
				foreach (Cyclist cyclist in controller.PlayerCyclists)
				{
					climber = cyclist.Data.StatMountainEaseWithTraining > climber.Data.StatMountainEaseWithTraining ? cyclist : climber;
				}
				return climber;
			}
			return controller.GameCamera.CameraFollowedCyclist;
		}
	}
}
