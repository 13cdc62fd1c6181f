using UnityEngine;
using UnityEngine.UI;

/// <summary>A tab of a ranking: the shown one cannot be tapped again.</summary>
public class TeamButtonsTabs : MonoBehaviour
{
	public Button button;

	public void Enable()
	{
		button.interactable = false;
	}

	public void Disable()
	{
		button.interactable = true;
	}
}
