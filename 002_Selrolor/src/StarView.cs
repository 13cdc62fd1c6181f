/*
 * Shows a star as filled or unfilled by turning one image's GameObject and Image component on and
 * the other's off.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarView : MonoBehaviour
{

	public Image filled;
	public Image unfilled;

	public void fill(){
		filled.gameObject.SetActive (true);
		unfilled.gameObject.SetActive (false);
		filled.enabled = true;
		unfilled.enabled = false;
	}

	public void unfill(){
		unfilled.gameObject.SetActive (true);
		filled.gameObject.SetActive (false);
		filled.enabled = false;
		unfilled.enabled = true;
	}
}
