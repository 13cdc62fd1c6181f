using System;
using Selrolor.Belvinia.Entities;
using TdF.Player;

namespace Selrolor.WheelOfFortune.Examples
{
	// Gives a reward to the player: its Quantity of the item Name, added to the player's inventory.
	public class WoFRewardSolver
	{
		public void GiveRewardToPlayer(WoFReward _reward, Action _onSuccess, Action _onFailure)
		{
			ItemsCollection items = new ItemsCollection();
			items.Add(_reward.Name, (uint)_reward.Quantity);
			Singleton<PlayerInventory>.Instance.AddItems(items, delegate(bool _success) {
				if (_success)
				{
					_onSuccess();
				}
				else
				{
					_onFailure();
				}
			}, delegate(Exception _exception) {
				_onFailure();
			});
		}
	}
}
