using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab's button: selected (its mark shown, not tappable) or not. As a toggle, it flips between its first
/// state (active) and the other one.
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

	public bool active { get; private set; }

	public void Reset()
	{
		active = true;
		selectedState.SetActive(false);
	}

	public void Toggle()
	{
		active = !active;
		selectedState.SetActive(!active);
	}

	/// <summary>A step already passed: marked, and tappable to go back to it.</summary>
	public void ActiveTab()
	{
		selectedState.SetActive(true);
		button.interactable = true;
	}

	/// <summary>A step not reached yet.</summary>
	public void InactiveTab()
	{
		selectedState.SetActive(false);
		button.interactable = false;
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
