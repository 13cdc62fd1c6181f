/*
 * Switches a team set button between looks by toggling its normal, highlight and lock child
 * objects, its label and whether its Button component is enabled. Highlight and lock disable the
 * button, and lock also hides the label. Normal and possible-unlock enable it and show the normal
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamsetButton : MonoBehaviour
{

	public Button button;
	public GameObject normalState;
	public GameObject highlightState;
	public GameObject lockState;

	public GameObject possilockState;

	public TMPro.TextMeshProUGUI label;

	public void toHighlight(){
		// The highlighted button stays visible but cannot be clicked.
		button.enabled = false;
		highlightState.gameObject.SetActive (true);
		normalState.gameObject.SetActive (false);
		lockState.gameObject.SetActive (false);
		label.gameObject.SetActive (true);
	}

	public void toNormal(){
		button.enabled = true;
		highlightState.gameObject.SetActive (false);
		normalState.gameObject.SetActive (true);
		lockState.gameObject.SetActive (false);
		label.gameObject.SetActive (true);
	}

	internal void toLock ()
	{
		button.enabled = false;
		highlightState.gameObject.SetActive (false);
		normalState.gameObject.SetActive (false);
		lockState.gameObject.SetActive (true);
		label.gameObject.SetActive (false);
	}

	/// <summary>
	/// Produces the same visible state as toNormal.
	/// </summary>
	internal void toPossibleUnlock ()
	{
		button.enabled = true;
		highlightState.gameObject.SetActive (false);
		normalState.gameObject.SetActive (true);
		lockState.gameObject.SetActive (false);
		label.gameObject.SetActive (true);
	}
}
