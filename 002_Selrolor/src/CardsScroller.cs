using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cards shown a page at a time: the arrows turn a page left or right (currentSideScroll -1 or 1) and the owner fills the
/// cards of the new page.
/// </summary>
public class CardsScroller : MonoBehaviour
{
	public List<GameObject> cardPrefabList = new List<GameObject>();
	public int cardsOnScreenHorizontal = 1;
	public int currentSideScroll;
	public Action changePageCallback;

	[SerializeField] private Button previousButton;
	[SerializeField] private Button nextButton;

	private bool started;

	void Start()
	{
		ForceStart();
	}

	public void ForceStart()
	{
		if (started)
		{
			return;
		}
		started = true;
		previousButton.onClick.AddListener(delegate { Scroll(-1); });
		nextButton.onClick.AddListener(delegate { Scroll(1); });
	}

	private void Scroll(int side)
	{
		currentSideScroll = side;
		if (changePageCallback != null)
		{
			changePageCallback();
		}
	}

	public void resetPositions()
	{
		currentSideScroll = 0;
	}

	public void DisableControllers()
	{
		previousButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
	}

	public void EnableControllers()
	{
		previousButton.gameObject.SetActive(true);
		nextButton.gameObject.SetActive(true);
	}
}
