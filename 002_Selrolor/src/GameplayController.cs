using System.Collections;
using System.Collections.Generic;
using System.Text;
using FenvaLin.FileManagement;
using FenvaLin.ResourcesManagement.Loading;
using Selrolor.TdF;
using UnityEngine;

public enum ScenarioType
{
	NONE,
	FLAT_ESCAPE,
	FLAT_PELOTON_SPEED_UP
}

/// <summary>
/// The Gameplay scene's controller: it downloads the stage's map, then hands Start, Update and LateUpdate to its
/// Adaptee (the race's handler for the mode played) and holds the race's state that the handlers share.
/// </summary>
public class GameplayController : MonoBehaviour
{
	public static GameplayController Instance;

	public GameObject GameplayUIPrefab;
	public GameObject CyclistPrefab;
	[SerializeField]
	private BelviniaFileDownloader mapDownloader;

	public GameplayControllerHandlerGeneric Adaptee;
	public Map Map;
	public GameCamera GameCamera = new GameCamera();
	public List<Cyclist> Cyclists = new List<Cyclist>();
	public List<Cyclist> PlayerCyclists = new List<Cyclist>();
	public List<Group> Groups = new List<Group>();
	public List<Team> Teams = new List<Team>();
	[System.NonSerialized]
	public Cyclist PlayerLeader;
	public Group Peloton;

	public float StartTime;
	public float EndTime;
	public float TimeOfFirstRiderFinished;
	public bool Started;
	public bool Finished;
	public bool IsTutorial;
	public bool IsMultiplayer;
	public bool IsDragNDropTutorial;
	public bool IsTimeTrial;
	public bool IsTeamTimeTrial;
	public bool IsPlayingShortGameplayMode;
	public bool ShouldOptimizePerformance;
	/// <summary>The result screen waits for the player before the menu comes back.</summary>
	public bool IngameResultsNeeded = true;
	public bool CyclistsAnimationsOptimizationFlag = true;
	public bool MoraleUsageBlocked;
	public ScenarioType ScenarioType { get; set; }
	public CompetitionType CompetitionType;

	public float ActionUpgrade_Escape_Speed = 1f;
	public float ActionUpgrade_CreateTrain_Speed = 1f;
	public float ActionUpgrade_Paceline_Speed = 1f;
	public float ActionUpgrade_Supplies_Speed = 1f;
	public float ActionUpgrade_GiveAll_Speed = 1f;
	public float ActionUpgrade_Wait_Speed = 1f;
	public float ActionUpgrade_SprintWithTeammate_Speed = 1f;
	public float ActionUpgrade_Escape_Energy = 1f;
	public float ActionUpgrade_CreateTrain_Energy = 1f;
	public float ActionUpgrade_Paceline_Energy = 1f;
	public float ActionUpgrade_Catch_Energy = 1f;
	public float ActionUpgrade_GiveAll_Energy = 1f;
	public float ActionUpgrade_Wait_Energy = 1f;
	public float ActionUpgrade_SprintWithTeammate_Energy = 1f;
	public float ActionUpgrade_Slipstream_Energy = 1f;

	private bool loaded;

	public int CompetitionRawType
	{
		get { return (int)CompetitionType; }
	}

	public bool AutoplayOn
	{
		get { return Adaptee.AutoplayOn; }
	}

	void Awake()
	{
		Instance = this;
		IsMultiplayer = Singleton<GameDataManager>.Instance.MultiplayerStateData.MultiplayerGameStarted;
		if (IsMultiplayer && TutorialController.IsIngameTutorialInProgress())
		{
			// A lesson raced on a multiplayer race's stage leaves no multiplayer race pending behind it.
			Singleton<GameDataManager>.Instance.MultiplayerStateData.MultiplayerGameStarted = false;
			Singleton<GameDataManager>.Instance.MultiplayerStateData.Save(true);
		}
		ShouldOptimizePerformance = Singleton<Controller>.Instance.ShouldOptimizePerformance;
	}

	IEnumerator Start()
	{
		EtapeData etape = GetCorrectEtapeData();
		bool downloaded = false;
		bool failed = false;
		mapDownloader.SetFilesToDownload(new List<string> { GetEtapeMapFileName(etape) });
		mapDownloader.RunDownloadingProcess(delegate { downloaded = true; }, delegate { failed = true; });
		while (!downloaded && !failed)
		{
			yield return null;
		}
		if (failed)
		{
			SceneRedirector.LoadScene("MainMenu", "menu-scene");
			yield break;
		}

		CompetitionType = IsMultiplayer ? Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentCompetitionType : Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().StaticData.Type;
		IsTimeTrial = etape.StaticData.Type == EtapeType.ETAPE_TIME_TRIAL || etape.StaticData.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL;
		IsTeamTimeTrial = etape.StaticData.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL;
		SetActionUpgrades();
		IsTutorial = TutorialController.IsIngameTutorialInProgress();
		Adaptee = IsTutorial ? new GameplayControllerHandlerTutorial(this) : (IsMultiplayer ? new GameplayControllerHandlerMultiplayerWeekly(this) : new GameplayControllerHandlerNormal(this));
		Adaptee.Start();
		GameCamera.CameraFollowedCyclist = PlayerLeader;
		loaded = true;
		yield return null;
		Started = true;
		Adaptee.StartGame();
	}

	void Update()
	{
		if (loaded && Map != null)
		{
			CyclistsAnimationsOptimizationFlag = !ShouldOptimizePerformance || !CyclistsAnimationsOptimizationFlag;
			Adaptee.Update();
		}
	}

	void LateUpdate()
	{
		if (loaded && Map != null)
		{
			Adaptee.LateUpdate();
		}
	}

	void OnDestroy()
	{
		if (Adaptee != null)
		{
			Adaptee.OnDestroy();
		}
	}

	/// <summary>Speed and energy bonuses of the player's actions, from their levels (one level's effects: 1 speed, 2 energy, in percent).</summary>
	private void SetActionUpgrades()
	{
		ActionUpgrade_Escape_Speed = ActionUpgrade(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, 1);
		ActionUpgrade_CreateTrain_Speed = ActionUpgrade(CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, 1);
		ActionUpgrade_Paceline_Speed = ActionUpgrade(CyclistActionType.GROUP_MAKE_A_PACELINE, 1);
		ActionUpgrade_Supplies_Speed = ActionUpgrade(CyclistActionType.RECOVER_BRING_SUPPLIES, 1);
		ActionUpgrade_GiveAll_Speed = ActionUpgrade(CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, 1);
		ActionUpgrade_Wait_Speed = ActionUpgrade(CyclistActionType.RECOVER_AWAIT_NEXT_GROUP, 1);
		ActionUpgrade_SprintWithTeammate_Speed = ActionUpgrade(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 1);
		ActionUpgrade_Escape_Energy = ActionUpgrade(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, 2);
		ActionUpgrade_CreateTrain_Energy = ActionUpgrade(CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, 2);
		ActionUpgrade_Paceline_Energy = ActionUpgrade(CyclistActionType.GROUP_MAKE_A_PACELINE, 2);
		ActionUpgrade_Catch_Energy = ActionUpgrade(CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD, 2);
		ActionUpgrade_GiveAll_Energy = ActionUpgrade(CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, 2);
		ActionUpgrade_Wait_Energy = ActionUpgrade(CyclistActionType.RECOVER_AWAIT_NEXT_GROUP, 2);
		ActionUpgrade_SprintWithTeammate_Energy = ActionUpgrade(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 2);
		ActionUpgrade_Slipstream_Energy = ActionUpgrade(CyclistActionType.GROUP_SLIPSTREAM, 2);
	}

	private float ActionUpgrade(CyclistActionType action, int effectIndex)
	{
		ActionLevelingData data = Singleton<ActionsLevelingManager>.Instance.GetActionData_AllowNull(action);
		return data != null ? 1f + data.GetCurrentEffect(effectIndex) / 100f : 1f;
	}

	/// <summary>The stage raced: the multiplayer race's, else the one selected in the selected career competition.</summary>
	public EtapeData GetCorrectEtapeData()
	{
		if (IsMultiplayer)
			return Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentEtapeData;
		return Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().GetSelectedEtapeData();
	}

	/// <summary>The stage's map file (a Belvinia file resource), "map_" and the stage's id.</summary>
	public static string GetEtapeMapFileName(EtapeData etape)
	{
		return "map_" + etape.StaticData.EtapeId;
	}

	/// <summary>The stage's TMX map, as downloaded.</summary>
	public string GetEtapeMapFileText()
	{
		return Encoding.UTF8.GetString(Singleton<FileManager>.Instance.LoadFile(GetEtapeMapFileName(GetCorrectEtapeData())));
	}

	public float GetFastForwardingSpeed()
	{
		return Adaptee.GetFastForwardingSpeed();
	}

	public void SetFastForwardingSpeed(float value)
	{
		Adaptee.SetFastForwardingSpeed(value);
	}

	public float GetCurrentRaceTime()
	{
		return Adaptee.GetCurrentRaceTime();
	}

	public void PlayWinAnimation(Cyclist cyclist)
	{
		GameplayUI.Instance.PlayWinAnimation(cyclist);
	}

	public void SendAnalytics(string action, bool withStage, bool progressInCareer, bool withResult, bool won)
	{
		string mode = IsMultiplayer ? "Multiplayer" : (IsTutorial ? "Tutorial" : "Career");
		string design = "Gameplay:" + mode + ":" + action;
		if (withStage)
		{
			design += ":Etape_" + Map.EtapeData.StaticData.EtapeId;
		}
		if (withResult)
		{
			design += ":" + (won ? "Won" : "Lost") + (progressInCareer ? "_Progress" : string.Empty);
		}
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(design);
	}

	public void TutorialActionDone()
	{
		Adaptee.TutorialActionDone();
	}

	public void Quit()
	{
		GameplayUI.Instance.gameObject.SetActive(false);
		Adaptee.Quit();
	}

	public void Pause(bool pause)
	{
		Adaptee.Pause(pause);
	}
}
