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
	[SerializeField]
	private GameObject minimapGlow;
	[SerializeField]
	private GameObject minimapMarkerGlow;
	[SerializeField]
	private GameObject minimapGatesGlow;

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
		if (GameplayController.Instance.Finished && GameplayController.Instance.Map != null && !ResultScreen.gameObject.activeSelf)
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

	/// <summary>An in-race lesson's step: only that action is offered (none for GROUP_REACH_FRONT), to the first riders shown; the overlay's goal, minimap and fast-forward stay hidden.</summary>
	public void TutorialOnly_ShowActionSelection(CyclistActionType action, int cyclistsShown)
	{
		TutorialOnly_Show(action, cyclistsShown, false, false, false);
	}

	public void TutorialOnly_ShowEmptyCyclistBubbles()
	{
		TutorialOnly_Show(CyclistActionType.GROUP_REACH_FRONT, GameplayController.Instance.PlayerCyclists.Count, false, false, false);
	}

	public void TutorialOnly_ShowActionSelectionWithGoal(CyclistActionType action, int cyclistsShown)
	{
		TutorialOnly_Show(action, cyclistsShown, true, false, false);
	}

	/// <summary>With the minimap, one of its parts pointed at: the profile, the leader's place or the gates.</summary>
	public void TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType action, int cyclistsShown, bool showMinimapGlow, bool showMarkerGlow, bool showGatesGlow)
	{
		TutorialOnly_Show(action, cyclistsShown, true, true, false);
		minimapGlow.SetActive(showMinimapGlow);
		minimapMarkerGlow.SetActive(showMarkerGlow);
		minimapGatesGlow.SetActive(showGatesGlow);
	}

	public void TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType action, int cyclistsShown)
	{
		TutorialOnly_Show(action, cyclistsShown, true, true, true);
	}

	private void TutorialOnly_Show(CyclistActionType action, int cyclistsShown, bool goal, bool minimap, bool fastForward)
	{
		ActionSelection.TutorialOnly_Show(action, cyclistsShown);
		OverlayUI.TutorialOnly_Show(goal, minimap, fastForward);
		minimapGlow.SetActive(false);
		minimapMarkerGlow.SetActive(false);
		minimapGatesGlow.SetActive(false);
	}

	/// <summary>A race time (in seconds) as the screens show it.</summary>
	public static string FormatTime(float seconds)
	{
		int total = Mathf.RoundToInt(seconds);
		return (total / 3600) + ":" + (total / 60 % 60).ToString("00") + ":" + (total % 60).ToString("00");
	}
}
