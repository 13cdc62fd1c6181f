using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub's tile that opens the head-to-head leagues.
/// </summary>
[RequireComponent(typeof(Button))]
public class MainHubLeaguesButton : MonoBehaviour
{
	public void Setup(Action onTapped)
	{
		Button button = GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate { onTapped(); });
	}
}
