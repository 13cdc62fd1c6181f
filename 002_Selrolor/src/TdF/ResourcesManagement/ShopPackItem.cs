using System;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using UnityEngine;

namespace TdF.ResourcesManagement
{
	/// <summary>
	/// A pack sold in the shop: item "Pack_" + name; its property "iap" is the label of the in-app package that sells it for money.
	/// Its other properties are the odds of what it holds: a rider's rarity and speciality (percent; what is left is no rider),
	/// the coins ([amount, weight] pairs) and at most MaxNumberOfBikeParts level-2 bike parts.
	/// </summary>
	public class ShopPackItem : InventoryItem
	{
		public const string LABEL_PREFIX = "Pack_";
		public const string STARTER_PACK_LABEL = "Pack_Starter";
		private const int BIKE_PARTS_LEVEL = 2;

		public string IAPLabel;
		public string NameLocId;
		public uint RarityId;
		public float BronzeCardProbability;
		public float SilverCardProbability;
		public float GoldCardProbability;
		public float SprinterCardProbability;
		public float ClimberCardProbability;
		public float RoulerCardProbability;
		public float BarouderCardProbability;
		public List<Vector2> SoftCurrencyRewards = new List<Vector2>();
		public int MaxNumberOfBikeParts;

		public ShopPackItem(Item item) : base(item)
		{
			object iap;
			IAPLabel = item.Properties != null && item.Properties.TryGetValue("iap", out iap) && iap != null ? iap.ToString() : null;
			if (item.Properties == null)
				return;
			NameLocId = (string)item.Properties["NameLocId"];
			RarityId = Convert.ToUInt32(item.Properties["RarityId"]);
			BronzeCardProbability = Convert.ToSingle(item.Properties["BronzeCardProbability"]);
			SilverCardProbability = Convert.ToSingle(item.Properties["SilverCardProbability"]);
			GoldCardProbability = Convert.ToSingle(item.Properties["GoldCardProbability"]);
			SprinterCardProbability = Convert.ToSingle(item.Properties["SprinterCardProbability"]);
			ClimberCardProbability = Convert.ToSingle(item.Properties["ClimberCardProbability"]);
			RoulerCardProbability = Convert.ToSingle(item.Properties["RoulerCardProbability"]);
			BarouderCardProbability = Convert.ToSingle(item.Properties["BarouderCardProbability"]);
			foreach (IList<object> reward in (IList<object>)item.Properties["SoftCurrencyRewards"])
				SoftCurrencyRewards.Add(new Vector2(Convert.ToSingle(reward[0]), Convert.ToSingle(reward[1])));
			MaxNumberOfBikeParts = Convert.ToInt32(item.Properties["MaxNumberOfBikeParts"]);
		}

		public int GetSoftCurrencyPrice()
		{
			return GetPrice("C_SOFT");
		}

		public int GetHardCurrencyPrice()
		{
			return GetPrice("C_HARD");
		}

		private int GetPrice(string currency)
		{
			Price price = Prices.FirstOrDefault(p => p.ContainsKey(currency));
			return price != null ? (int)price[currency] : 0;
		}

		/// <summary>A rider of the drawn rarity, of the drawn speciality if there is one; null when the draw gives no rider.</summary>
		public CyclistStaticData GenerateCyclistReward()
		{
			LeagueCategory league = (LeagueCategory)Draw(new float[] { 0f, BronzeCardProbability, SilverCardProbability, GoldCardProbability }, 100f);
			CyclistType type = new CyclistType[] { CyclistType.SPRINTER, CyclistType.CLIMBER, CyclistType.ROULEUR, CyclistType.BAROUDEUR }
				[Draw(new float[] { SprinterCardProbability, ClimberCardProbability, RoulerCardProbability, BarouderCardProbability }, 0f)];
			List<CyclistStaticData> ofLeague = PackRiders().FindAll(c => league != LeagueCategory.ANY && c.LeagueLevel == league);
			List<CyclistStaticData> ofType = ofLeague.FindAll(c => c.Type == type);
			List<CyclistStaticData> candidates = ofType.Count > 0 ? ofType : ofLeague;
			return candidates.Count > 0 ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : null;
		}

		/// <summary>The pack's rider when the tutorial gives it: a silver sprinter.</summary>
		public CyclistStaticData ForceSilverSprinter()
		{
			List<CyclistStaticData> candidates = PackRiders().FindAll(c => c.LeagueLevel == LeagueCategory.SILVER && c.Type == CyclistType.SPRINTER);
			return candidates[UnityEngine.Random.Range(0, candidates.Count)];
		}

		/// <summary>The riders a pack may give: none of the AI teams' riders.</summary>
		private static List<CyclistStaticData> PackRiders()
		{
			GameDataManager data = Singleton<GameDataManager>.Instance;
			return data.CyclistsStaticDataList.FindAll(c => !data.TeamsStaticDataList.Exists(t => t.Cyclists.Contains(c)));
		}

		/// <summary>From one to MaxNumberOfBikeParts bike parts, each of a random type.</summary>
		public List<BikePartItemReward> GenerateBikePartsReward()
		{
			List<BikePartItemReward> rewards = new List<BikePartItemReward>();
			int count = MaxNumberOfBikeParts > 0 ? UnityEngine.Random.Range(1, MaxNumberOfBikeParts + 1) : 0;
			for (int i = 0; i < count; i++)
			{
				BikePartType type = (BikePartType)UnityEngine.Random.Range(0, 5);
				BikePartItem part = Singleton<ItemDatabase>.Instance.GetBikePartList(type).Find(p => p.Level == BIKE_PARTS_LEVEL);
				BikePartItemReward reward = rewards.Find(r => r.Item == part);
				if (reward == null)
				{
					reward = new BikePartItemReward { Item = part };
					rewards.Add(reward);
				}
				reward.Quantity++;
			}
			return rewards;
		}

		public uint GenerateSoftCurrencyReward()
		{
			return SoftCurrencyRewards.Count > 0 ? (uint)Mathf.RoundToInt(SoftCurrencyRewards[Draw(SoftCurrencyRewards.Select(r => r.y).ToArray(), 0f)].x) : 0;
		}

		/// <summary>An index drawn by weight; the total is at least minimumTotal, and a draw past the weights gives 0.</summary>
		private static int Draw(float[] weights, float minimumTotal)
		{
			float roll = UnityEngine.Random.Range(0f, Mathf.Max(weights.Sum(), minimumTotal));
			for (int i = 0; i < weights.Length; i++)
			{
				if (roll < weights[i])
					return i;
				roll -= weights[i];
			}
			return 0;
		}
	}
}
