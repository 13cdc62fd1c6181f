using System;
using TdF.Player;

namespace Selrolor.TdF
{
	/// <summary>The levels of the player's actions: an action's level is the quantity of its inventory item ("Action_" + the action).</summary>
	public class ActionsLevelingManager : Singleton<ActionsLevelingManager>
	{
		/// <summary>The action's leveling, null when the static data has no leveling for it.</summary>
		public ActionLevelingData GetActionData_AllowNull(CyclistActionType action)
		{
			ActionLevelingStaticData staticData = Singleton<GameDataManager>.Instance.ActionsLevelingDataList.Find(a => a.ActionType == action);
			if (staticData == null)
			{
				return null;
			}
			int level = Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas("Action_" + action);
			return new ActionLevelingData(staticData, level, level, DateTime.MinValue);
		}
	}
}
