using UnityEngine;
using UnityEngine.UI;

/// <summary>An on/off switch of the options: its button, and the state it shows.</summary>
public class SliderButton : MonoBehaviour
{
	public Button button;

	[SerializeField] private GameObject onState;
	[SerializeField] private GameObject offState;

	public void Enable()
	{
		onState.SetActive(true);
		offState.SetActive(false);
	}

	public void Disable()
	{
		onState.SetActive(false);
		offState.SetActive(true);
	}

	/// <summary>Neither state, until the switch is set.</summary>
	public void Reset()
	{
		onState.SetActive(false);
		offState.SetActive(false);
	}
}
