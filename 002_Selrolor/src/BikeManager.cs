using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using TdF.ResourcesManagement;

/// <summary>The player's bike upgrades: Belvinia item upgrades of the "BikeUpgrade_" items.</summary>
public class BikeManager : Singleton<BikeManager>
{
	private List<ItemUpgrade> ongoingUpgrades = new List<ItemUpgrade>();

	/// <summary>What the count bike parts of a stage's reward may be: count parts of each kind, at the first level.</summary>
	public static List<BikePartItemReward> GetAllPossibleRewards(int count)
	{
		List<BikePartItemReward> rewards = new List<BikePartItemReward>();
		foreach (BikePartType type in System.Enum.GetValues(typeof(BikePartType)))
		{
			BikePartItem part = Singleton<ItemDatabase>.Instance.GetItem(BikePartItem.LABEL_PREFIX + type + "_1") as BikePartItem;
			if (count > 0 && part != null)
			{
				rewards.Add(new BikePartItemReward { Item = part, Quantity = count });
			}
		}
		return rewards;
	}

	public void LoadData()
	{
		Coroutiner.StartCoroutine(LoadOngoingUpgrades());
	}

	private IEnumerator LoadOngoingUpgrades()
	{
		Criteria criteria = new Criteria();
		criteria.SetFieldFilter(ItemUpgradeFields.ProfileId, Singleton<PlayerProfile>.Instance.GetProfile().Id);
		var request = Registry.ItemUpgradeRequestFactory.PrepareGetOngoingItemUpgradesRequest(criteria);
		yield return request.Send();

		if (request.IsSuccessful)
		{
			ongoingUpgrades = request.Result.Where(u => u.ItemLabel.StartsWith(BikeUpgradeItem.LABEL_PREFIX)).ToList();
		}
		else
		{
			Singleton<BelviniaManager>.Instance.HandleErrors(request.Error);
		}
	}
}
