using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's overlay: race time, distance left, the groups on the road with their gaps, the player's riders (energy
/// and action), their points, the minimap with his leader's place, fast-forward and pause.
/// </summary>
public class IngameOverlay : MonoBehaviour
{
	private const float FAST_FORWARD_SPEED = 4f;

	[SerializeField]
	private Text raceTimeLabel;
	[SerializeField]
	private Text distanceLabel;
	[SerializeField]
	private Text groupsLabel;
	[SerializeField]
	private Text ridersLabel;
	[SerializeField]
	private Text pointsLabel;
	[SerializeField]
	private Button fastForwardButton;
	[SerializeField]
	private Button pauseButton;
	[SerializeField]
	private Text pauseLabel;
	[SerializeField]
	private CanvasGroup fade;
	public MiniMap MiniMap;
	[SerializeField]
	private RectTransform miniMapMarker;

	private float fastForwardedTime;
	private float raceTime;

	void Awake()
	{
		fastForwardButton.onClick.AddListener(delegate {
			GameplayController.Instance.SetFastForwardingSpeed(GameplayController.Instance.GetFastForwardingSpeed() > 1f ? 1f : FAST_FORWARD_SPEED);
			RefreshFastForward();
		});
		pauseButton.onClick.AddListener(delegate { GameplayController.Instance.Pause(!GameplayController.Instance.Adaptee.IsPaused()); });
		fade.alpha = 0f;
		pauseLabel.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void GameStarted(bool started)
	{
		gameObject.SetActive(started);
		RefreshFastForward();
	}

	void Update()
	{
		GameplayController controller = GameplayController.Instance;
		if (controller.Map == null)
		{
			return;
		}
		raceTime += Time.deltaTime;
		if (controller.GetFastForwardingSpeed() > 1f)
		{
			fastForwardedTime += Time.deltaTime;
		}
		string km = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_DISTANCE_SUFFIX");
		EtapeStaticData etape = controller.Map.EtapeData.StaticData;
		Cyclist leader = controller.PlayerLeader;
		int tile = Mathf.Min(leader.GetCurrentTile(), controller.Map.LengthInTiles);
		raceTimeLabel.text = GameplayUI.FormatTime(controller.GetCurrentRaceTime());
		distanceLabel.text = (etape.DistanceKM * (controller.Map.LengthInTiles - tile) / controller.Map.LengthInTiles).ToString("0.0") + " " + km;
		miniMapMarker.anchoredPosition = new Vector2(tile * MiniMap.GetRatioWidth(), MiniMap.GetMinimapHeight(tile) * 270f);

		StringBuilder groups = new StringBuilder();
		List<Group> raceGroups = controller.Groups;
		float now = controller.GetCurrentRaceTime();
		for (int i = 0; i < raceGroups.Count && i < 4; i++)
		{
			Group group = raceGroups[i];
			float gap = i == 0 || !raceGroups[0].HasPassed(group.Cyclists[0].GetCurrentTile()) ? 0f : now - raceGroups[0].GetIntermediateTime(group.Cyclists[0].GetCurrentTile());
			groups.Append((i == 0 ? string.Empty : " | +" + GameplayUI.FormatTime(Mathf.Max(0f, gap)) + " ") + group.CyclistsCount + (group.Type == GroupType.PELOTON ? " (peloton)" : string.Empty));
			if (group.Cyclists.Exists(c => c.IsPlayerCyclist))
			{
				groups.Append("*");
			}
		}
		groupsLabel.text = groups.ToString();

		StringBuilder riders = new StringBuilder();
		int sprintPoints = 0;
		int mountainPoints = 0;
		foreach (Cyclist cyclist in controller.PlayerCyclists)
		{
			riders.Append(cyclist.Data.Name + " " + Mathf.RoundToInt(cyclist.VirtualEnergy / 100f) + "% " + CyclistActionHelpers.GetShortDebugName(cyclist.State.GetActionType()) + "\n");
			sprintPoints += cyclist.VirtualSprintPoints - cyclist.Data.SprintPoints;
			mountainPoints += cyclist.VirtualMountainPoints - cyclist.Data.MountainPoints;
		}
		ridersLabel.text = riders.ToString().TrimEnd();
		pointsLabel.text = "Sprint " + sprintPoints + " - Mountain " + mountainPoints;
	}

	public void HandlePauseUI(bool paused)
	{
		pauseLabel.gameObject.SetActive(paused);
	}

	/// <summary>What an in-race lesson's step shows of the overlay: the stage's goal (the points), the minimap, fast-forward.</summary>
	public void TutorialOnly_Show(bool goal, bool minimap, bool fastForward)
	{
		pointsLabel.gameObject.SetActive(goal);
		MiniMap.gameObject.SetActive(minimap);
		miniMapMarker.gameObject.SetActive(minimap);
		fastForwardButton.gameObject.SetActive(fastForward);
	}

	public void RefreshFastForward()
	{
		fastForwardButton.GetComponent<Image>().color = GameplayController.Instance.GetFastForwardingSpeed() > 1f ? Color.yellow : Color.white;
	}

	public void SendFastForwardAnalytics()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Gameplay:FastForwardShare", raceTime > 0f ? 100f * fastForwardedTime / raceTime : 0f);
	}

	/// <summary>The screen fades out over that time (the end of a race the player has finished).</summary>
	public void ShowFade(float duration)
	{
		fade.DOFade(1f, duration);
	}

	public void ShowOneOnOneDistanceFade(float kilometers, float duration)
	{
		distanceLabel.text = kilometers.ToString("0.0") + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_DISTANCE_SUFFIX");
		fade.alpha = 1f;
		fade.DOFade(0f, duration);
	}
}
