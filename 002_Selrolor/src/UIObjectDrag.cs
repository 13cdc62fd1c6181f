using UnityEngine;

/// <summary>Dragging a UI object (an action onto a rider); while one is dragged, IsDragging is set.</summary>
public class UIObjectDrag : MonoBehaviour
{
	public static bool IsDragging;
}
