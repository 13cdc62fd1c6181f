using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The race's screen: the action selection the player taps, the overlay (time, gaps, energy, points, minimap) and, at the finish, the result screen.</summary>
public class GameplayUI : MonoBehaviour
{
	public static GameplayUI Instance;

	public IngameActionSelection ActionSelection;
	public IngameOverlay OverlayUI;
	public IngameResultScreen ResultScreen;
	[SerializeField]
	private Text winLabel;

	private float winAnimationTimer;

	void Awake()
	{
		Instance = this;
		ResultScreen.gameObject.SetActive(false);
		winLabel.gameObject.SetActive(false);
	}

	void Update()
	{
		if (winAnimationTimer > 0f)
		{
			winAnimationTimer -= Time.deltaTime;
			winLabel.gameObject.SetActive(winAnimationTimer > 0f);
		}
		if (GameplayController.Instance.Finished && !ResultScreen.gameObject.activeSelf)
		{
			ResultScreen.Show();
		}
	}

	public void PlayWinAnimation(Cyclist cyclist)
	{
		winLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_INGAME_WINS_STAGE").Replace("{1}", cyclist.Data.Name);
		winLabel.gameObject.SetActive(true);
		winAnimationTimer = 3f;
	}

	public bool IsWinAnimationPlaying()
	{
		return winAnimationTimer > 0f;
	}

	/// <summary>A race time (in seconds) as the screens show it.</summary>
	public static string FormatTime(float seconds)
	{
		int total = Mathf.RoundToInt(seconds);
		return (total / 3600) + ":" + (total / 60 % 60).ToString("00") + ":" + (total % 60).ToString("00");
	}
}
