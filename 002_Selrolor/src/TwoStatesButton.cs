using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab's button: selected (its mark shown, not tappable) or not.
/// </summary>
[RequireComponent(typeof(Button))]
public class TwoStatesButton : MonoBehaviour
{
	[SerializeField] private GameObject selectedState;

	public Button button
	{
		get { return GetComponent<Button>(); }
	}

	public void Enable()
	{
		selectedState.SetActive(true);
		button.interactable = false;
	}

	public void Disable()
	{
		selectedState.SetActive(false);
		button.interactable = true;
	}

	public Vector3 GetButtonPosition(out float widthOfRectangle)
	{
		Vector3[] corners = new Vector3[4];
		((RectTransform)transform).GetWorldCorners(corners);
		Vector3 result = Vector3.zero;
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		for (int i = 0; i < corners.Length; i++)
		{
			result += corners[i];
			minX = Mathf.Min(minX, corners[i].x);
			maxX = Mathf.Max(maxX, corners[i].x);
		}
		widthOfRectangle = (maxX - minX) / Screen.width;
		return result / corners.Length;
	}
}
