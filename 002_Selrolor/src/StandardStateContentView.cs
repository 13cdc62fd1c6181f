using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class StandardStateContentView : MonoBehaviour
{
	public RectTransform container;

	/// <summary>
	/// These toggle the container's object, not the object this component is on.
	/// </summary>
	public void Hide()
	{
		container.gameObject.SetActive (false);
	}

	public void Show()
	{
		container.gameObject.SetActive (true);
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
