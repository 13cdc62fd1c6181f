using FenvaLin.ResourcesManagement.Loading;
using TdF.Localization;
using UnityEngine.UI;

/// <summary>What the menus show of a rider's actions: their names and icons.</summary>
public static class CyclistStateHandler
{
	public static string GetActionName(CyclistActionType action)
	{
		return LocalizationManager.Instance.GetLocalizedString("ID_ACTION_" + action);
	}

	public static string GetActionNameLonger(CyclistActionType action, bool twoLines)
	{
		return LocalizationManager.Instance.GetLocalizedString("ID_ACTION_" + action + "_LONG");
	}

	public static void LoadCorrectIcon(Image image, CyclistActionType action)
	{
		SpriteLoader.LoadSprite(image, "generic-action-card-assets", action.ToString());
	}

	/// <summary>An action a rider takes on his own, not one of his group's.</summary>
	public static bool IsIndividualyRegardedAction(CyclistActionType action)
	{
		return !action.ToString().StartsWith("GROUP_");
	}
}
