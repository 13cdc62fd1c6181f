/*
 * Runs one race stage on top of the GameplayController kept in adapter, which holds the shared
 * race state: map, groups, cyclists, teams and clocks. Start builds the map, the per-tile scratch
 * arrays, the peloton group and the UI, and it calls a cyclist-creation hook in between. Each
 * frame, Update sorts the riders, steps groups, teams and cyclists, and advances the race clocks
 * by the fast-forward speed. LateUpdate clears the scratch arrays and then runs the late cyclist
 * pass and the camera. Once every cyclist has finished, the StageFinished coroutine starts once;
 * it settles career progress, saves, sends analytics and can load the main menu. Three booster
 * slots are tracked separately, each with its own used flag, timer and target.
 */
using Selrolor.TdF.VIP;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Selrolor;
using System.Linq;
using Selrolor.Belvinia.Common;
using Selrolor.Resources;
using System;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Tutorial;
using TdF.Localization;
using TdF.ResourcesManagement;
using Selrolor.TdF;
using Facebook.Unity;
using TdF.Player;

public class GameplayControllerHandlerGeneric
{
	/// <summary>
	/// Autoplay is on when the profile enables it outside both tutorial kinds, or whenever
	/// INGAME_TUTORIAL_V is set. A booster slot holding NONE is marked as already used, so
	/// IsBoosterAvailable reports false for it and StartBooster skips it.
	/// </summary>
	public GameplayControllerHandlerGeneric(GameplayController _adapter)
	{
		this.adapter = _adapter;
		this._autoplayOn = ((Singleton<PlayerProfile>.Instance.GetAutoplayEnabled() && !this.adapter.IsTutorial && !this.adapter.IsDragNDropTutorial) || TutorialController.INGAME_TUTORIAL_V);
		// Static field, so every new handler overwrites the value for all instances.
		GameplayControllerHandlerGeneric.gameplaySpeedUpAfterALotCyclistsFinished = Singleton<GameDataManager>.Instance.GameplaySpeedUpAfterALotCyclistsFinished;
		this.selectedBooster1 = Singleton<PlayerProfile>.Instance.GetSelectedBooster(1);
		this.selectedBooster2 = Singleton<PlayerProfile>.Instance.GetSelectedBooster(2);
		this.selectedBooster3 = Singleton<PlayerProfile>.Instance.GetSelectedBooster(3);
		this.selectedBoosterUsed1 = this.selectedBooster1 == BoosterType.NONE;
		this.selectedBoosterUsed2 = this.selectedBooster2 == BoosterType.NONE;
		this.selectedBoosterUsed3 = this.selectedBooster3 == BoosterType.NONE;
	}

	/// <summary>
	/// Masks the stored preference with short gameplay mode, so autoplay reads as off there
	/// whatever the profile says.
	/// </summary>
	public bool AutoplayOn
	{
		get
		{
			return this._autoplayOn && !this.adapter.IsPlayingShortGameplayMode;
		}
	}

	public bool EtapeFasterFinishTriggered { get; private set; }

	/// <summary>
	/// Loading fraction raised step by step in Start, from 0.08 up to 0.7.
	/// </summary>
	public float StartingProgress { get; protected set; }

	/// <summary>
	/// Becomes true on the first Update call, whether or not the race has started.
	/// </summary>
	public bool EverythingLoaded { get; protected set; }

	/// <summary>
	/// Order matters: the map must exist before anything is sized from LengthInTiles, and the
	/// peloton must be Groups[0] before the cyclists are created, because CreateCyclistObject adds
	/// each rider to Groups[0].
	/// </summary>
	public virtual void Start()
	{
		this.adapter.StartTime = Time.time;
		// In head-to-head and daily challenge modes, the start is moved 15132 seconds plus a
		// random 0 to 99 seconds into the past. GetCurrentRaceTime then counts from that earlier
		// point.
		if (this.adapter.IsMultiplayer && (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode || Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingDailyChallengeMode))
		{
			this.adapter.StartTime = Time.time - 15132f - (float)UnityEngine.Random.Range(0, 100);
		}
		this.adapter.TimeOfFirstRiderFinished = Time.time;
		this.adapter.EndTime = Time.time;
		this.StartingProgress = 0.08f;
		this.adapter.Map = MapBuilder.CreateMap(this.adapter.GetCorrectEtapeData(), this.adapter.GetEtapeMapFileText());
		this.StartingProgress = 0.16f;
		// Ten slots for each of two entries per tile: a 100-tile map gives 2000 entries in each
		// array.
		this.CyclistsAirResistanceBubbleArray = new int[this.adapter.Map.LengthInTiles * 2 * 10];
		this.CyclistsRoadBlockageArray = new int[this.adapter.Map.LengthInTiles * 2 * 10];
		this.CyclistsOnRoadVelocityArray = new float[this.adapter.Map.LengthInTiles * 2 * 10];
		for (int i = 0; i < this.adapter.Map.LengthInTiles * 2 * 10; i++)
		{
			this.CyclistsAirResistanceBubbleArray[i] = 0;
			this.CyclistsRoadBlockageArray[i] = 0;
			this.CyclistsOnRoadVelocityArray[i] = 0f;
		}
		this.StartingProgress = 0.24f;
		this.adapter.Map.ResetGates();
		this.StartingProgress = 0.32f;
		// The peloton covers the whole map length and becomes the group that every created cyclist
		// joins first.
		this.adapter.Groups.Add(new Group(this.adapter.Map.LengthInTiles, GroupType.PELOTON));
		this.adapter.Peloton = this.adapter.Groups[0];
		this.StartingProgress = 0.4f;
		this.InstantiateCyclistsAndTeams();
		this.StartingProgress = 0.48f;
		UnityEngine.Object.Instantiate<GameObject>(this.adapter.GameplayUIPrefab).name = "GameplayUI";
		this.StartingProgress = 0.56f;
		// Cached once so that GetCurrentRaceTime does not read the etape data every frame.
		this.timeMultiplicatorCache = this.adapter.Map.EtapeData.StaticData.TimeFakingMultiplicator;
		this.distanceSuffixCache = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_DISTANCE_SUFFIX");
		this.StartingProgress = 0.7f;
		// Static group finish time is reset so that no value is carried over from an earlier
		// stage.
		GroupManager.CyclistsGroupFinishTime = 0f;
	}

	public virtual void StartGame()
	{
		Singleton<SoundManager>.Instance.StopAllMusics(0f, delegate
		{
			Singleton<SoundManager>.Instance.PlayMusic("INGAME_MUSIC", true, 0.5f);
		});
		if (this.adapter.Cyclists != null && this.adapter.Cyclists.Count > 0)
		{
			// Moves the shared parent of all cyclist objects back to the scene origin.
			this.adapter.Cyclists[0].transform.parent.localPosition = Vector3.zero;
		}
		GameplayUI.Instance.OverlayUI.GameStarted(true);
		if (this.adapter.IsMultiplayer && Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode)
		{
			// The head-to-head rival's stage length is divided by 40 and shown with a 2-second
			// fade.
			GameplayUI.Instance.OverlayUI.ShowOneOnOneDistanceFade(Singleton<BelviniaManager>.Instance.GetCurrentHeadToHeadRival().MatchData.GameplaySetupStageLength / 40f, 2f);
		}
	}

	/// <summary>
	/// Frame step: the simulation runs only while the race is started, unpaused and unfinished. The
	/// finish and speed-up checks below run even while paused.
	/// </summary>
	public virtual void Update()
	{
		this.EverythingLoaded = true;
		if (!this.IsPaused() && !this.adapter.Finished && this.adapter.Started)
		{
			// Sorted by x, from front to back, so index 0 is always the front rider. The leader
			// checks below and the fallback in GetCyclistById rely on this order. An empty list
			// would make the Cyclists[0] access fail.
			this.adapter.Cyclists = (from c in this.adapter.Cyclists
			orderby c.Position.x descending
			select c).ToList<Cyclist>();
			this.adapter.PlayerCyclists = (from c in this.adapter.PlayerCyclists
			orderby c.Position.x descending
			select c).ToList<Cyclist>();
			// Groups are refreshed before the cyclists, so each rider's update sees this frame's
			// grouping.
			this.UpdateGroups();
			this.UpdateVirtualTimeRanking(false);
			this.UpdateShownCyclistNames();
			this.UpdateTeams();
			this.UpdateCyclists();
			this.UpdateSounds();
			float fastForwardedDeltaTime = Time.deltaTime * this.adapter.GetFastForwardingSpeed();
			this.adapter.EndTime += fastForwardedDeltaTime;
			// TimeOfFirstRiderFinished keeps advancing until the front rider finishes, and then it
			// stays fixed. GetCurrentRaceTime uses it as the split between full-rate and
			// one-fifth-rate time.
			if (!this.adapter.Cyclists[0].Finished)
			{
				this.adapter.TimeOfFirstRiderFinished += fastForwardedDeltaTime;
			}
			// Booster timers run on fast-forwarded time, can go below zero, and stop counting
			// while paused or after the finish.
			this.selectedBoosterTimer1 -= fastForwardedDeltaTime;
			this.selectedBoosterTimer2 -= fastForwardedDeltaTime;
			this.selectedBoosterTimer3 -= fastForwardedDeltaTime;
		}
		if (this.adapter.Finished)
		{
			// Undoes any 30x time scale set by the faster-finish path below.
			Time.timeScale = 1f;
			// The timer starts at 0, so on the first finished frame it drops below zero. The
			// etapeFinishHandled flag makes sure the coroutine starts only once.
			this.etapeFinishedTimer -= Time.deltaTime;
			if (this.etapeFinishedTimer <= 0f && !this.etapeFinishHandled)
			{
				this.etapeFinishHandled = true;
				Coroutiner.StartCoroutine(this.StageFinished());
			}
		}
		else
		{
			bool isHeadToHeadTutorial = Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode && this.adapter.IsMultiplayer && Singleton<TutorialController>.Instance.CurrentTutorialData != null;
			if (!this.adapter.IsTutorial && !isHeadToHeadTutorial)
			{
				// Index of the rider whose finish triggers the speed-up, clamped to the list. With
				// 40 riders and a factor of 0.5 it is 20, and a factor of 1 or more gives index
				// 39, the last rider.
				int speedUpRiderIndex = Mathf.Min(Mathf.Max(0, (int)((float)this.adapter.Cyclists.Count * GameplayControllerHandlerGeneric.gameplaySpeedUpAfterALotCyclistsFinished)), this.adapter.Cyclists.Count - 1);
				// Switches to 16x when the player's front rider and that ranked rider have both
				// finished. It also does so when the player leader has finished and no win
				// animation is playing. In either case the action selection panel is hidden.
				if ((this.adapter.PlayerCyclists[0].Finished && this.adapter.Cyclists[speedUpRiderIndex].Finished) || (this.adapter.PlayerLeader.Finished && !GameplayUI.Instance.IsWinAnimationPlaying()))
				{
					this.adapter.SetFastForwardingSpeed(16f);
					GameplayUI.Instance.ActionSelection.transform.parent.gameObject.SetActive(false);
				}
			}
			// Once the whole player team has finished and no in-game results are needed, a fade is
			// shown once. After the 3-second timer runs out, the game runs at 30x until Finished
			// resets the time scale.
			if (this.adapter.PlayerLeader.Team.EveryoneFinished() && !GameplayController.Instance.IngameResultsNeeded)
			{
				if (!this.EtapeFasterFinishTriggered)
				{
					GameplayUI.Instance.OverlayUI.ShowFade(this.etapeFasterFinishTimer);
					this.EtapeFasterFinishTriggered = true;
				}
				if (this.etapeFasterFinishTimer > 0f)
				{
					this.etapeFasterFinishTimer -= Time.deltaTime;
					if (this.etapeFasterFinishTimer <= 0f)
					{
						Time.timeScale = 30f;
					}
				}
			}
		}
	}

	/// <summary>
	/// The scratch arrays are zeroed every frame, before the late cyclist pass, so any value
	/// written to them lasts at most one frame.
	/// </summary>
	public virtual void LateUpdate()
	{
		for (int i = 0; i < this.CyclistsAirResistanceBubbleArray.Length; i++)
		{
			this.CyclistsAirResistanceBubbleArray[i] = 0;
		}
		for (int j = 0; j < this.CyclistsRoadBlockageArray.Length; j++)
		{
			this.CyclistsRoadBlockageArray[j] = 0;
		}
		for (int k = 0; k < this.CyclistsOnRoadVelocityArray.Length; k++)
		{
			this.CyclistsOnRoadVelocityArray[k] = 0f;
		}
		if (!this.IsPaused() && !this.adapter.Finished)
		{
			this.LateUpdateCyclists();
		}
		this.UpdateCameraPosition();
	}

	public virtual void OnDestroy()
	{
	}

	/// <summary>
	/// Looks up active riders by their assigned id. A valid id with an empty slot can fall back to
	/// the inactive array, which is read with the same id. Every other failure asserts and returns
	/// the current front rider instead of null.
	/// </summary>
	public virtual Cyclist GetCyclistById(int id, bool tryFindInactives = false)
	{
		if (id >= 0 && this.cyclistsOrderedById.Length > id && this.cyclistsOrderedById[id] == null)
		{
			if (tryFindInactives)
			{
				return this.cyclistsOrderedByIdInactives[id] ?? this.adapter.Cyclists[0];
			}
			Helpers.AssertError(false, "GameplayControllerHandlerGeneric::GetCyclistById - no cyclist with such id: " + id.ToString());
			return this.adapter.Cyclists[0];
		}
		else
		{
			if (id >= 0 && this.cyclistsOrderedById.Length > id && this.cyclistsOrderedById[id] != null)
			{
				return this.cyclistsOrderedById[id];
			}
			Helpers.AssertError(false, "GameplayControllerHandlerGeneric::GetCyclistById - no cyclist with such id: " + id.ToString());
			return this.adapter.Cyclists[0];
		}
	}

	/// <summary>
	/// Searches active riders first and inactive ones second, comparing with ==. It returns null
	/// when no match is found, and both arrays must be allocated.
	/// </summary>
	public virtual Cyclist GetCyclistByData(CyclistData data)
	{
		for (int i = 0; i < this.cyclistsOrderedById.Length; i++)
		{
			if (this.cyclistsOrderedById[i] != null && this.cyclistsOrderedById[i].Data == data)
			{
				return this.cyclistsOrderedById[i];
			}
		}
		for (int j = 0; j < this.cyclistsOrderedByIdInactives.Length; j++)
		{
			if (this.cyclistsOrderedByIdInactives[j] != null && this.cyclistsOrderedByIdInactives[j].Data == data)
			{
				return this.cyclistsOrderedByIdInactives[j];
			}
		}
		return null;
	}

	/// <summary>
	/// Time up to the first rider's finish counts fully, and time after it counts at one-fifth,
	/// both scaled by the etape multiplicator. Example: with a multiplicator of 10, a start at 0, a
	/// first finish at 100 and an end at 150, the result is 1000 + 50*10*0.2 = 1100. As a side
	/// effect, morale use is blocked while the result is below 420.
	/// </summary>
	public virtual float GetCurrentRaceTime()
	{
		float raceTime = 0f;
		raceTime += (this.adapter.TimeOfFirstRiderFinished - this.adapter.StartTime) * this.timeMultiplicatorCache;
		raceTime += (this.adapter.EndTime - this.adapter.TimeOfFirstRiderFinished) * this.timeMultiplicatorCache * 0.2f;
		this.adapter.MoraleUsageBlocked = (raceTime < 420f);
		return raceTime;
	}

	public virtual bool IsPaused()
	{
		return this.isPaused;
	}

	/// <summary>
	/// Clears the drag flag before the state change, then lets the overlay show or hide the pause
	/// UI for the new state.
	/// </summary>
	public virtual void Pause(bool pause = true)
	{
		UIObjectDrag.IsDragging = false;
		this.PauseWithoutUI(pause);
		GameplayUI.Instance.OverlayUI.HandlePauseUI(this.isPaused);
	}

	/// <summary>
	/// Sets the time scale near zero instead of exactly zero when pausing, and back to 1 when
	/// resuming. Update and LateUpdate also check the flag and skip the simulation.
	/// </summary>
	public virtual void PauseWithoutUI(bool pause = true)
	{
		this.isPaused = pause;
		if (this.isPaused)
		{
			Time.timeScale = 1E-07f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	public virtual float GetFastForwardingSpeed()
	{
		return this.fastForwardingSpeed;
	}

	public virtual void SetFastForwardingSpeed(float value)
	{
		this.fastForwardingSpeed = value;
	}

	/// <summary>
	/// Ignored in short gameplay mode and in the drag-and-drop tutorial. Otherwise it flips the
	/// stored flag, refreshes the fast-forward UI and saves the choice to the profile.
	/// </summary>
	public virtual void ToggleAutoplay()
	{
		if (this.adapter.IsPlayingShortGameplayMode || this.adapter.IsDragNDropTutorial)
		{
			return;
		}
		this._autoplayOn = !this._autoplayOn;
		GameplayUI.Instance.OverlayUI.RefreshFastForward();
		Singleton<PlayerProfile>.Instance.SetAutoplayEnabled(this._autoplayOn);
	}

	protected Cyclist CreateInactiveCyclistObject(CyclistData cyclistData, int assignedId, bool playerCyclist)
	{
		Cyclist cyclist = null;
		if (playerCyclist)
		{
			cyclist = new CyclistPlayer();
			cyclist.IsFake = true;
			this.adapter.PlayerCyclists.Add(cyclist);
			this.adapter.PlayerLeader = ((!cyclistData.IsLeader()) ? this.adapter.PlayerLeader : cyclist);
		}
		else
		{
			cyclist = new CyclistNPC();
			cyclist.IsFake = true;
		}
		cyclist.Data = cyclistData;
		cyclist.SetAssignedId(assignedId);
		this.cyclistsOrderedByIdInactives[assignedId] = cyclist;
		return cyclist;
	}

	/// <summary>
	/// Spawns a rider from the prefab, with a "(P) " name prefix for the player's riders. It
	/// registers the rider in Groups[0], Cyclists and the id array, so Start must have created the
	/// peloton first.
	/// </summary>
	protected Cyclist CreateCyclistObject(CyclistData cyclistData, GameObject cyclistsParent, int assignedId, bool playerCyclist)
	{
		GameObject cyclistObject = UnityEngine.Object.Instantiate<GameObject>(this.adapter.CyclistPrefab);
		cyclistObject.name = ((!playerCyclist) ? string.Empty : "(P) ") + "Cyclist - (" + cyclistData.TeamData.Name + ") - " + cyclistData.StaticData.Name;
		cyclistObject.transform.parent = cyclistsParent.transform;
		Cyclist cyclist = null;
		if (playerCyclist)
		{
			cyclist = cyclistObject.AddComponent<CyclistPlayer>();
			this.adapter.PlayerCyclists.Add(cyclist);
			// In tutorials a SILVER-league rider always takes the leader role, even over an
			// earlier leader. A leader-flagged rider takes it only while no leader is set. Outside
			// tutorials, the last leader-flagged player rider created wins.
			if (this.adapter.IsTutorial)
			{
				if (cyclistData.StaticData.LeagueLevel == LeagueCategory.SILVER)
				{
					this.adapter.PlayerLeader = cyclist;
				}
				if (this.adapter.PlayerLeader == null)
				{
					this.adapter.PlayerLeader = ((!cyclistData.IsLeader()) ? this.adapter.PlayerLeader : cyclist);
				}
			}
			else
			{
				this.adapter.PlayerLeader = ((!cyclistData.IsLeader()) ? this.adapter.PlayerLeader : cyclist);
			}
		}
		else
		{
			cyclist = cyclistObject.AddComponent<CyclistNPC>();
		}
		cyclist.Data = cyclistData;
		cyclist.SetAssignedId(assignedId);
		cyclist.Group = this.adapter.Groups[0];
		this.adapter.Groups[0].Cyclists.Add(cyclist);
		this.adapter.Cyclists.Add(cyclist);
		// The assigned id must fit inside cyclistsOrderedById, which has to be allocated before
		// this runs.
		this.cyclistsOrderedById[assignedId] = cyclist;
		return cyclist;
	}

	/// <summary>
	/// Called by Start after Groups[0] holds the peloton and before the UI is spawned, so an
	/// override can place riders into that group with CreateCyclistObject.
	/// </summary>
	protected virtual void InstantiateCyclistsAndTeams()
	{
	}

	protected virtual void SetStartPositionOfCyclists()
	{
	}

	protected virtual void UpdateShownCyclistNames()
	{
	}

	protected virtual void UpdateCameraPosition()
	{
		if (GameplayController.Instance != null && GameplayController.Instance.Map != null)
		{
			this.adapter.GameCamera.Update();
		}
	}

	/// <summary>
	/// Regrouping runs once per second of fast-forwarded time, or every frame in tutorials, where
	/// the added interval is 0. Because only one interval is added per run, a timer at -2.5 first
	/// moves to -1.5 and fires again on the next frame.
	/// </summary>
	protected virtual void UpdateGroups()
	{
		this.groupUpdateTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
		if (this.groupUpdateTimer <= 0f)
		{
			this.groupUpdateTimer += ((!GameplayController.Instance.IsTutorial) ? 1f : 0f);
			this.adapter.Groups = GroupManager.UpdateGroups(this.adapter.Groups, this.adapter.Cyclists);
			// GroupManager returns a new list, so the peloton reference is looked up again. It is
			// null if no group has the peloton type.
			this.adapter.Peloton = this.adapter.Groups.Find((Group g) => g.Type == GroupType.PELOTON);
		}
		float currentRaceTime = GameplayController.Instance.GetCurrentRaceTime();
		for (int i = 0; i < this.adapter.Groups.Count; i++)
		{
			if (this.adapter.Groups[i].Cyclists.Count > 0)
			{
				this.adapter.Groups[i].UpdateVelocity();
				// Velocity and intermediate times are taken from each non-empty group's first
				// rider tile.
				this.adapter.Groups[i].UpdateIntermediateTimes(this.adapter.Groups[i].Cyclists[0].GetCurrentTile(), currentRaceTime);
			}
		}
	}

	private void ShowGroupNotification(Group currentGroup, Group otherGroup, bool closeGroup)
	{
	}

	protected virtual void UpdateTeams()
	{
		if (!this.adapter.Finished)
		{
			for (int i = 0; i < this.adapter.Teams.Count; i++)
			{
				this.adapter.Teams[i].Update();
			}
		}
	}

	/// <summary>
	/// Finished becomes true only when every rider reports finished. With an empty list, the check
	/// is true at once.
	/// </summary>
	protected virtual void UpdateCyclists()
	{
		if (!this.adapter.Finished)
		{
			bool allFinished = true;
			for (int i = 0; i < this.adapter.Cyclists.Count; i++)
			{
				this.adapter.Cyclists[i].UpdateCyclist();
				allFinished = (allFinished && this.adapter.Cyclists[i].Finished);
			}
			if (allFinished)
			{
				this.adapter.Finished = true;
			}
		}
	}

	protected virtual void LateUpdateCyclists()
	{
		if (!this.adapter.Finished)
		{
			for (int i = 0; i < this.adapter.Cyclists.Count; i++)
			{
				this.adapter.Cyclists[i].LateUpdateCyclist();
			}
		}
	}

	protected virtual void UpdateVirtualTimeRanking(bool force)
	{
	}

	protected virtual void UpdateSounds()
	{
	}

	protected virtual void SetSceneToLoadAfterStageFinished()
	{
	}

	/// <summary>
	/// Stage wrap-up: settles career progress and whether the player won, updates the competition,
	/// hides the race scene, counts the gameplay for ads and ratings, saves, and sends analytics.
	/// The steps that follow depend on this order.
	/// </summary>
	protected virtual IEnumerator StageFinished()
	{
		if (GameplayController.Instance.IsDragNDropTutorial && Singleton<TutorialController>.Instance.CurrentTutorialData != null && !Singleton<TutorialController>.Instance.CurrentTutorialData.IsFinished())
		{
			Singleton<TutorialController>.Instance.CurrentTutorialData.NextStep();
		}
		bool progressInCareer = false;
		bool playedCareer = !GameplayController.Instance.IsMultiplayer && !GameplayController.Instance.IsTutorial;
		if (playedCareer)
		{
			CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
			// Career progress counts when the current stage objective is achieved, or always in a
			// time trial.
			progressInCareer = (selectedCompetition.GetCurrentStageObjective().IsAchieved() || this.adapter.IsTimeTrial);
		}
		GroupManager.CyclistsGroupFinishTime = 0f;
		// The player wins if a player rider tops the time ranking, or if the first id in the last
		// gate's ranking matches a player rider's AssignedId.
		bool playerWon = Singleton<StatisticsHelper>.Instance != null && Singleton<StatisticsHelper>.Instance.TimeRanking != null && Singleton<StatisticsHelper>.Instance.TimeRanking.Length > 0 && Singleton<StatisticsHelper>.Instance.TimeRanking[0].IsPlayerCyclist;
		if (this.adapter != null && this.adapter.Map != null && this.adapter.Map.EtapeData != null && this.adapter.Map.EtapeData.EtapeGatesData != null && this.adapter.Map.EtapeData.EtapeGatesData.Length > 0)
		{
			EtapeGateData etapeGateData = this.adapter.Map.EtapeData.EtapeGatesData[this.adapter.Map.EtapeData.EtapeGatesData.Length - 1];
			if (etapeGateData != null && etapeGateData.Ranking != null && etapeGateData.Ranking.Count > 0)
			{
				int cyclistId = etapeGateData.Ranking[0];
				if (this.adapter.PlayerCyclists != null)
				{
					for (int j = 0; j < this.adapter.PlayerCyclists.Count; j++)
					{
						if (this.adapter.PlayerCyclists[j].AssignedId == cyclistId)
						{
							playerWon = true;
							break;
						}
					}
				}
			}
		}
		if (!GameplayController.Instance.IsMultiplayer && !GameplayController.Instance.IsTutorial)
		{
			CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
			if (progressInCareer)
			{
				selectedCompetition.UnlockNextEtapeIfNeeded(this.adapter.Map.EtapeData.StaticData.EtapeId, this.adapter.Map.EtapeData.StaticData.EtapeNumber);
			}
			selectedCompetition.LastPlayedGameplayStage = this.adapter.Map.EtapeData.StaticData.EtapeId;
		}
		// Only when the career advances under performance optimisation: non-player teams compute
		// values for their inactive riders, and each inactive rider gets its stage-end update.
		if (!GameplayController.Instance.IsMultiplayer && !GameplayController.Instance.IsTutorial && progressInCareer && GameplayController.Instance.ShouldOptimizePerformance)
		{
			List<Team> teams = GameplayController.Instance.Teams;
			for (int i = 0; i < teams.Count; i++)
			{
				Team team = teams[i];
				if (!team.Data.IsPlayerTeam)
				{
					team.CalculateValuesForInactives();
					for (int k = 0; k < team.InactiveCyclists.Count; k++)
					{
						team.InactiveCyclists[k].StageFinished(GameplayController.Instance.IsMultiplayer);
					}
				}
			}
		}
		// Hides the road, the first plane and the shared cyclist parent before the results are
		// shown.
		this.adapter.Map.RoadParent.SetActive(false);
		this.adapter.Map.FirstPlaneParent.SetActive(false);
		this.adapter.Cyclists[0].transform.parent.gameObject.SetActive(false);
		Singleton<AdsManager>.Instance.IncreaseGameplaysSinceLastReward(this.adapter.IsMultiplayer && (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode || Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingDailyChallengeMode), false);
		if (!TutorialController.IsMandatoryTutorialInProgress())
		{
			// In career mode, "won" means career progress. In other modes it means the player won.
			// Both counters are skipped while a mandatory tutorial runs.
			bool won = (playedCareer && progressInCareer) || (!playedCareer && playerWon);
			Singleton<GameDataManager>.Instance.PlayerStateData.HandleGameplay(won);
			Singleton<Selrolor.TdF.RateAppHelper>.Instance.HandleGameplay(won);
		}
		if (!GameplayController.Instance.IsMultiplayer && !GameplayController.Instance.IsTutorial)
		{
			// With career progress, jerseys, energy and social handling run before the profile and
			// competition are saved. Without progress, only the profile is saved.
			if (progressInCareer)
			{
				this.HandlingCyclistJerseys();
				this.HandlingEnergyAtStageEnd();
				this.HandlingSocial();
				Singleton<PlayerProfile>.Instance.SavePlayerStateData(null, false, null, false);
				Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().SaveDynamicData(null, false);
			}
			else
			{
				Singleton<PlayerProfile>.Instance.SavePlayerStateData(delegate()
				{
				}, true, null, false);
			}
		}
		else
		{
			Singleton<PlayerProfile>.Instance.SavePlayerStateData(null, false, null, true);
		}
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		this.adapter.SendAnalytics("Finish", true, progressInCareer, true, playerWon);
		if (playerWon)
		{
			this.adapter.SendAnalytics("Win", false, progressInCareer, false, false);
		}
		GameplayUI.Instance.OverlayUI.SendFastForwardAnalytics();
		if (GameplayUI.Instance != null && GameplayUI.Instance.ResultScreen != null)
		{
			GameplayUI.Instance.ResultScreen.ShowContinueButton();
		}
		// The game goes straight back to the menu only when no in-game results screen is needed.
		// Otherwise the player stays on this scene.
		if (!GameplayController.Instance.IngameResultsNeeded)
		{
			yield return Coroutiner.StartCoroutine(this.StageFinishedChangeScene());
		}
		// Opponent list is cleared after any scene change has been started, in every mode.
		if (Singleton<GameDataManager>.Instance != null && Singleton<GameDataManager>.Instance.MultiplayerStateData != null && Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentMultiplayerOpponents != null)
		{
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentMultiplayerOpponents.Clear();
		}
		yield return null;
	}

	/// <summary>
	/// Waits one frame, unloads the map sprite references for every environment and stops the
	/// camera. It then forces a garbage collection and loads the main menu.
	/// </summary>
	public IEnumerator StageFinishedChangeScene()
	{
		yield return null;
		for (int i = 0; i < Singleton<GameDataManager>.Instance.AvailableEnvironments.Count; i++)
		{
			Singleton<PrefabDatabase>.Instance.RemovePrefab("MapSpritesReferences_" + Singleton<GameDataManager>.Instance.AvailableEnvironments[i]);
		}
		this.adapter.GameCamera.Stop();
		GC.Collect();
		SceneRedirector.LoadScene("MainMenu", "menu-scene");
		yield return null;
	}

	/// <summary>
	/// Leaves without any of the StageFinished saving. It unpauses through Pause, drops the map,
	/// runs the same prefab and opponent cleanup, and loads the main menu.
	/// </summary>
	public virtual void Quit()
	{
		GameplayController.Instance.Pause(false);
		if (this.adapter != null && this.adapter.Map != null)
		{
			this.adapter.Map = null;
		}
		for (int i = 0; i < Singleton<GameDataManager>.Instance.AvailableEnvironments.Count; i++)
		{
			Singleton<PrefabDatabase>.Instance.RemovePrefab("MapSpritesReferences_" + Singleton<GameDataManager>.Instance.AvailableEnvironments[i]);
		}
		if (Singleton<GameDataManager>.Instance != null && Singleton<GameDataManager>.Instance.MultiplayerStateData != null && Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentMultiplayerOpponents != null)
		{
			Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentMultiplayerOpponents.Clear();
		}
		SceneRedirector.LoadScene("MainMenu", "menu-scene");
	}

	protected virtual void HandlingCyclistJerseys()
	{
	}

	/// <summary>
	/// Raises every tour rider's energy to at least 5000, so 3200 becomes 5000 while 7000 stays as
	/// it is. The player's points are reset to 12, and every non-player team gets 12 points
	/// assigned automatically for this etape.
	/// </summary>
	protected virtual void HandlingEnergyAtStageEnd()
	{
		CompetitionStateData selectedCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		for (int i = 0; i < selectedCompetition.TourCyclists.Count; i++)
		{
			if (selectedCompetition.TourCyclists[i].Energy < 5000f)
			{
				selectedCompetition.TourCyclists[i].Energy = 5000f;
			}
		}
		selectedCompetition.EnergyPointsAvailable = 12;
		foreach (TeamData teamData in selectedCompetition.TourTeams)
		{
			if (!teamData.IsPlayerTeam)
			{
				CyclistConditionHandler.AutoAssignCyclistEnergy(teamData, this.adapter.Map.EtapeData, 12);
			}
		}
	}

	protected virtual void HandlingObjectives()
	{
	}

	private void HandlingSocial()
	{
	}

	/// <summary>
	/// Searches only the group of the rider the camera follows, keeping riders strictly within half
	/// the camera view of the camera's x. With a view of 20 and the camera at 100, that means 90
	/// &lt; x &lt; 110. With teammatesOf set, only that rider's team is kept, and the rider itself
	/// only when includeTheCyclist is true.
	/// </summary>
	public List<Cyclist> FindVisibleCyclists(Cyclist teammatesOf = null, bool includeTheCyclist = false)
	{
		float onScreenHalfPosition = MapHelpers.GetCameraViewInSceneValue() * 0.5f;
		List<Cyclist> list = this.adapter.GameCamera.CameraFollowedCyclist.Group.Cyclists.FindAll((Cyclist c) => c.Position.x > this.adapter.GameCamera.Position.x - onScreenHalfPosition && c.Position.x < this.adapter.GameCamera.Position.x + onScreenHalfPosition);
		if (teammatesOf != null)
		{
			list = list.FindAll((Cyclist c) => (includeTheCyclist || c != teammatesOf) && c.Team == teammatesOf.Team);
		}
		return list;
	}

	/// <summary>
	/// Unlike FindVisibleCyclists, this covers all player riders and centres the window on the
	/// followed rider instead of on the camera.
	/// </summary>
	public List<Cyclist> FindPlayerVisibleCyclists()
	{
		float onScreenHalfPosition = MapHelpers.GetCameraViewInSceneValue() * 0.5f;
		return this.adapter.PlayerCyclists.FindAll((Cyclist c) => c.Position.x > this.adapter.GameCamera.CameraFollowedCyclist.Position.x - onScreenHalfPosition && c.Position.x < this.adapter.GameCamera.CameraFollowedCyclist.Position.x + onScreenHalfPosition);
	}

	public virtual void TutorialActionDone()
	{
	}

	/// <summary>
	/// Slots are checked in order 1 to 3, so when a type sits in more than one slot, the first
	/// matching slot decides. The same rule applies to the availability and start checks below.
	/// </summary>
	public Cyclist GetBoosterTargetCyclist(BoosterType booster)
	{
		if (booster == this.selectedBooster1)
		{
			return this.selectedBoosterCyclist1;
		}
		if (booster == this.selectedBooster2)
		{
			return this.selectedBoosterCyclist2;
		}
		if (booster == this.selectedBooster3)
		{
			return this.selectedBoosterCyclist3;
		}
		return null;
	}

	public bool IsBoosterAvailable(BoosterType booster)
	{
		if (booster == this.selectedBooster1)
		{
			return !this.selectedBoosterUsed1;
		}
		if (booster == this.selectedBooster2)
		{
			return !this.selectedBoosterUsed2;
		}
		return booster == this.selectedBooster3 && !this.selectedBoosterUsed3;
	}

	/// <summary>
	/// Returns the booster duration, or 0 when the type is not selected or its slot is already
	/// used. A successful start marks the slot as used, starts its timer, picks a target rider,
	/// removes one booster item and counts one daily-task use.
	/// </summary>
	public float StartBooster(BoosterType booster)
	{
		float result = 0f;
		if (booster == this.selectedBooster1)
		{
			if (!this.selectedBoosterUsed1)
			{
				this.selectedBoosterUsed1 = true;
				result = (this.selectedBoosterTimer1 = BoosterStaticData.GetBoosterTime(booster));
				this.selectedBoosterCyclist1 = BoosterStaticData.FindTargetCyclistInGame(booster);
				Singleton<BoostersManager>.Instance.RemoveBoosterItem(booster);
				Singleton<GameDataManager>.Instance.DailyTasksOfPlayer.HandleTask(DailyTaskType.USE_X_BOOSTERS, 1);
			}
		}
		else if (booster == this.selectedBooster2)
		{
			if (!this.selectedBoosterUsed2)
			{
				this.selectedBoosterUsed2 = true;
				result = (this.selectedBoosterTimer2 = BoosterStaticData.GetBoosterTime(booster));
				this.selectedBoosterCyclist2 = BoosterStaticData.FindTargetCyclistInGame(booster);
				Singleton<BoostersManager>.Instance.RemoveBoosterItem(booster);
				Singleton<GameDataManager>.Instance.DailyTasksOfPlayer.HandleTask(DailyTaskType.USE_X_BOOSTERS, 1);
			}
		}
		else if (booster == this.selectedBooster3 && !this.selectedBoosterUsed3)
		{
			this.selectedBoosterUsed3 = true;
			result = (this.selectedBoosterTimer3 = BoosterStaticData.GetBoosterTime(booster));
			this.selectedBoosterCyclist3 = BoosterStaticData.FindTargetCyclistInGame(booster);
			Singleton<BoostersManager>.Instance.RemoveBoosterItem(booster);
			Singleton<GameDataManager>.Instance.DailyTasksOfPlayer.HandleTask(DailyTaskType.USE_X_BOOSTERS, 1);
		}
		return result;
	}

	/// <summary>
	/// True while any slot holding this type still has a timer above zero, which can only happen
	/// after StartBooster.
	/// </summary>
	public bool IsBoosterTypeOngoing(BoosterType boosterType)
	{
		return (this.selectedBooster1 == boosterType && this.selectedBoosterTimer1 > 0f) || (this.selectedBooster2 == boosterType && this.selectedBoosterTimer2 > 0f) || (this.selectedBooster3 == boosterType && this.selectedBoosterTimer3 > 0f);
	}

	/// <summary>
	/// Shared race state that the whole handler reads and writes.
	/// </summary>
	protected GameplayController adapter;

	private float fastForwardingSpeed = 1f;

	/// <summary>
	/// Seconds between the player team's full finish and the switch to 30x speed.
	/// </summary>
	private float etapeFasterFinishTimer = 3f;

	private bool _autoplayOn;

	private bool isPaused;

	private float etapeFinishedTimer;

	private bool etapeFinishHandled;

	/// <summary>
	/// Active riders indexed by assigned id, filled by CreateCyclistObject.
	/// </summary>
	protected Cyclist[] cyclistsOrderedById;

	protected Cyclist[] cyclistsOrderedByIdInactives;

	/// <summary>
	/// Per-tile scratch arrays sized in Start and zeroed every LateUpdate.
	/// </summary>
	public int[] CyclistsAirResistanceBubbleArray;

	public int[] CyclistsRoadBlockageArray;

	public float[] CyclistsOnRoadVelocityArray;

	private int lastHandledMessagesTileForFirstCyclist;

	private int lastHandledMessagesTileForPlayerFirstCyclist;

	private bool finishLineMessageAdded;

	private float updateGateAheadNotificationTimer = 1f;

	private Gate gateAheadReferenceForNotification;

	private float updateGroupsNotificationsTimer = 1f;

	private Group cameraFollowedGroupForNotification;

	/// <summary>
	/// Counts down to the next regroup. It starts at 0, so the first unpaused update regroups at
	/// once.
	/// </summary>
	private float groupUpdateTimer;

	public BoosterType selectedBooster1;

	public BoosterType selectedBooster2;

	public BoosterType selectedBooster3;

	public bool selectedBoosterUsed1;

	public bool selectedBoosterUsed2;

	public bool selectedBoosterUsed3;

	private float selectedBoosterTimer1;

	private float selectedBoosterTimer2;

	private float selectedBoosterTimer3;

	private Cyclist selectedBoosterCyclist1;

	private Cyclist selectedBoosterCyclist2;

	private Cyclist selectedBoosterCyclist3;

	private string distanceSuffixCache;

	/// <summary>
	/// Defaults to 1 until Start reads the etape multiplicator.
	/// </summary>
	private float timeMultiplicatorCache = 1f;

	private float timeSpaceMultiplicatorCache = 1f;

	private static float gameplaySpeedUpAfterALotCyclistsFinished;
}
