using System;
using Selrolor.TdF;
using UnityEngine;

/// <summary>The team screen's actions tab, a card per action; the tutorial points at one of them.</summary>
public class ActionsLevelingController : MonoBehaviour
{
	/// <summary>Where the card of that action is; nowhere (zero) when the tab has none.</summary>
	public Vector3 GetPositionOfAction(CyclistActionType action, out float width)
	{
		ActionCardView card = Array.Find(GetComponentsInChildren<ActionCardView>(true), c => c.Data != null && c.Data.StaticData.ActionType == action);
		width = 0f;
		return card != null ? Helpers.GetScreenPosition((RectTransform)card.transform, out width) : Vector3.zero;
	}
}
