using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TdF.Player;

public class GameplayControllerHandlerTutorial : GameplayControllerHandlerNormal
{
	/// <summary>
	/// Current step of the active lesson. It is 0 until StartGame advances it to 1, and every
	/// lesson branch switches on this value.
	/// </summary>
	public int TutorialStep;
	private Cyclist initialLeader;
	private Cyclist recoveryCyclist;
	private CyclistActionType neededAction;
	private IngameTutorialStepUI tutorialStepUI;
	/// <summary>
	/// Per-step guard so each success notification shows at most once. SetNextTutorialStep clears
	/// it on every advance.
	/// </summary>
	private float holdingGroupTimer;
	private string currentText;
	private Cyclist selectedOpponent;
	private Team selectedTeam;
	/// <summary>
	/// Set in lesson IV steps 12 and 13 once any player cyclist is escaping the peloton, and never
	/// cleared here. It decides what happens at step 14.
	/// </summary>
	private bool playerEscaping;
	/// <summary>
	/// Total of the player cyclists' positive mountain points, recomputed on each frame of lesson V
	/// step 7. Step 10 compares against it.
	/// </summary>
	private int mountainPointsSum;
	private bool successShown;

	public GameplayControllerHandlerTutorial(GameplayController _adapter) : base(_adapter)
	{
	}

	protected override void InstantiateCyclistsAndTeams()
	{
		// Takes at most the first 8 static teams plus the player's first team, so the race has at
		// most 9 teams.
		List<TeamData> raceTeams = new List<TeamData>();

		for (int i = 0; i < GameDataManager.Instance.TeamsStaticDataList.Count && i < 8; ++i)
		{
			raceTeams.Add(new TeamData(GameDataManager.Instance.TeamsStaticDataList[i], false, false, null, -1, -1.0F));
		}

		// The player team is always added last, after the AI teams.
		raceTeams.Add(GameDataManager.Instance.PlayerStateData.TeamDataList[0]);

		// There must be at least two teams. With at least one static team plus the player team,
		// this holds.
		Helpers.AssertError(raceTeams != null && raceTeams.Count > 1, "GameplayControllerHandlerTutorial::InstantiateCyclistsAndTeams - teams list is empty or less than 2 teams!");

		GameObject rootObject = new GameObject("Cyclists");
		// Each team gets 5 id slots. With 9 teams that is 45 entries, indexed by the ids handed
		// out below.
		this.cyclistsOrderedById = new Cyclist[raceTeams.Count * 5];
		this.cyclistsOrderedByIdInactives = new Cyclist[raceTeams.Count * 5];

		// Ids are shared by active and inactive cyclists and increase in team order, so every
		// cyclist gets one unique slot in the arrays above.
		int assignedId = 0;

		foreach (TeamData teamData in raceTeams)
		{
			Team team = new Team(teamData);

			if (GameplayController.Instance.ShouldOptimizePerformance)
			{
				// The +10000 bonus puts the leader first. The rest sort by summed flat and
				// mountain ease: a leader with 60+50 scores 10110 and ranks above a helper with
				// 80+70, who scores 150.
				List<CyclistData> cyclistDatas = teamData.Cyclists.OrderByDescending(c => (c.IsLeader() ? 10000 : 0) + c.StatFlatEaseWithTraining + c.StatMountainEaseWithTraining).ToList();
				Helpers.AssertError(cyclistDatas.Count == 5, "GameplayControllerHandlerTutorial::InstantiateCyclistsAndTeams - wrong number of cyclists in a team!");
				// The player team keeps all 5 riders active. Every other team races with its top 3
				// only, so the sort above decides which riders sit out.
				int count = ((teamData.IsPlayerTeam) ? 5 : 3);

				for (int b = 0; b < cyclistDatas.Count; ++b)
				{
					if (b < count)
					{
						Cyclist cyclist = CreateCyclistObject(cyclistDatas[b], rootObject, assignedId++, teamData.IsPlayerTeam);
						team.AddCyclist(cyclist);
					}
					else
					{
						// Riders beyond the active count are built without the scene root and are
						// kept only in the team's inactive list.
						Cyclist inactiveCyclist = CreateInactiveCyclistObject(cyclistDatas[b], assignedId++, teamData.IsPlayerTeam);
						team.InactiveCyclists.Add(inactiveCyclist);
					}
				}
			}
			else
			{
				// Descending order on a bool puts leaders (true) ahead of non-leaders. The team is
				// otherwise left in its data order, because OrderBy is stable.
				List<CyclistData> cyclistDatas = teamData.Cyclists.OrderByDescending(c => c.IsLeader()).ToList();

				foreach (CyclistData cyclistData in cyclistDatas)
				{
					Cyclist cyclist = CreateCyclistObject(cyclistData, rootObject, assignedId++, teamData.IsPlayerTeam);
					team.AddCyclist(cyclist);
				}
			}

			// Called after every cyclist has been added to the team.
			team.Init(-1);
			adapter.Teams.Add(team);
		}

		rootObject.transform.localPosition = new Vector3(10000, 10000, 10000);
	}

	protected override void SetStartPositionOfCyclists()
	{
		// Lesson III starts mid-route at 55% of the map length rather than at the start.
		if (TutorialController.INGAME_TUTORIAL_III)
		{
			float startPos = GameplayController.Instance.Map.LengthInSceneValue * 0.55F;
			// Player cyclists get 2000 subtracted from their ranking index, so they sort to the
			// front as long as ranking indices stay below 2000.
			List<Cyclist> cyclists = adapter.Cyclists.OrderBy(c => Singleton<StatisticsHelper>.Instance.GetMainRankingIndex(c) - (c.IsPlayerCyclist ? 2000 : 0)).ToList();

			for (int a = 0; a < cyclists.Count; ++a)
			{
				// Each later cyclist starts a fifth of a road element further back, minus a random
				// jitter of up to two road elements. With a width of 1, the 10th cyclist (a=9)
				// sits 1.8 behind the first before jitter.
				cyclists[a].Position = new Vector2(startPos + 17 - adapter.Map.RoadElementWidthInSceneValues * a / 5.0F - UnityEngine.Random.Range(0, adapter.Map.RoadElementWidthInSceneValues * 2), 0);
				// The integer Random.Range excludes its upper bound, so lanes 0 to 8 are chosen.
				cyclists[a].SetRoadLane(UnityEngine.Random.Range(0, 9));
			}
		}
		else if (TutorialController.INGAME_TUTORIAL_IV)
		{
			List<Team> teams = GameplayController.Instance.Teams;

			for (int a = 0; a < teams.Count; ++a)
			{
				// Team value, truncated to int, becomes a sort bonus: stronger teams start nearer
				// the front.
				teams[a].PositioningFactor = (int)teams[a].Data.GetValue();
			}

			// Sort key is ranking index minus bonuses. A player sprinter gets 6000 plus the team
			// factor, so it leads, then the other player riders with 2000, then AI riders ordered
			// by ranking minus team value.
			List<Cyclist> cyclists = adapter.Cyclists.OrderBy(c => Singleton<StatisticsHelper>.Instance.GetMainRankingIndex(c) - ((c.IsPlayerCyclist ? 2000 : 0) + ((c.IsPlayerCyclist && c.Data.StaticData.Type == CyclistType.SPRINTER) ? 4000 : 0) + c.Team.PositioningFactor)).ToList();

			for (int a = 0; a < cyclists.Count; ++a)
			{
				// Unlike lesson III, there is no map offset and no random jitter: a plain line
				// from x=17 backwards.
				cyclists[a].Position = new Vector2(17 - adapter.Map.RoadElementWidthInSceneValues * a / 5.0F, 0);
				cyclists[a].SetRoadLane(UnityEngine.Random.Range(0, 9));
			}
		}
		else if (TutorialController.INGAME_TUTORIAL_V)
		{
			List<Team> teams = GameplayController.Instance.Teams;

			for (int a = 0; a < teams.Count; ++a)
			{
				teams[a].PositioningFactor = (int)teams[a].Data.GetValue();
			}

			// Same ordering as lesson IV, except the extra 4000 goes to a player climber instead
			// of a sprinter.
			List<Cyclist> cyclists = adapter.Cyclists.OrderBy(c => Singleton<StatisticsHelper>.Instance.GetMainRankingIndex(c) - ((c.IsPlayerCyclist ? 2000 : 0) + ((c.IsPlayerCyclist && c.Data.StaticData.Type == CyclistType.CLIMBER) ? 4000 : 0) + c.Team.PositioningFactor)).ToList();

			for (int a = 0; a < cyclists.Count; ++a)
			{
				cyclists[a].Position = new Vector2(17 - adapter.Map.RoadElementWidthInSceneValues * a / 5.0F, 0);
				cyclists[a].SetRoadLane(UnityEngine.Random.Range(0, 9));
			}
		}
		else
		{
			base.SetStartPositionOfCyclists();
		}
	}

	public override void StartGame()
	{
		// Base start must run first, so cyclists and UI exist before step 1 is set up.
		base.StartGame();
		// Moves TutorialStep from 0 to 1 and runs step 1's setup.
		SetNextTutorialStep();
	}

	public override void Update()
	{
		// Normal race simulation runs first, then the lesson script adjusts its result for this
		// frame. Only the first lesson flag that is true is handled.
		base.Update();

		if (TutorialController.INGAME_TUTORIAL_I)
		{
			UpdateIngameTutorial1();
		}
		else if (TutorialController.INGAME_TUTORIAL_II)
		{
			UpdateIngameTutorial2();
		}
		else if (TutorialController.INGAME_TUTORIAL_III)
		{
			UpdateIngameTutorial3();
		}
		else if (TutorialController.INGAME_TUTORIAL_IV)
		{
			UpdateIngameTutorial4();
		}
		else if (TutorialController.INGAME_TUTORIAL_V)
		{
			UpdateIngameTutorial5();
		}
	}

	public void SetNextTutorialStep()
	{
		// Always one step forward, except in lesson IV step 14, which can jump straight to 999.
		TutorialStep = GetNextTutorialStep(TutorialStep);
		// Clears the one-shot notification guard so the new step can show its own success message.
		successShown = false;

		// Lesson number for analytics: 1 to 5 from the flags, 6 when no flag is set.
		int lessonNo = TutorialController.INGAME_TUTORIAL_I ? 1 : (TutorialController.INGAME_TUTORIAL_II ? 2 : (TutorialController.INGAME_TUTORIAL_III ? 3 : (TutorialController.INGAME_TUTORIAL_IV ? 4 : (TutorialController.INGAME_TUTORIAL_V ? 5 : 6))));
		string eventPrefix = "Tutorial:IngameTutorial_";

		if (TutorialController.INGAME_TUTORIAL_IV)
		{
			eventPrefix = "Tutorial:IngameTutorial_New_";
			// Stored on every step advance of lesson IV, not only the first.
			PlayerProfile.Instance.SetProperty("TutorialDnD", 2);
		}

		if (TutorialController.INGAME_TUTORIAL_III)
		{
			eventPrefix = "Tutorial:IngameTutorial_New_";
		}

		// The event name is prefix, lesson and step, for example
		// "Tutorial:IngameTutorial_New_4:3".
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventPrefix + lessonNo.ToString() + ":" + TutorialStep.ToString());
		// TutorialUI sets up this step's UI before the lesson setup runs. A false result means it
		// has no UI for the step, and that ends the tutorial.
		if (!TutorialUI.Instance.SetUIForStep(TutorialStep))
		{
			// Restores normal speed before leaving, so the next scene does not inherit a changed
			// time scale or fast-forward.
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			PlayerProfile.Instance.SetTutorialStep(PlayerProfile.Instance.GetTutorialStep() + 1);
			GameDataManager.Instance.CareerStateData.GetSelectedCompetition().Reset(false, false, false);
			// Selects the competition with the lowest Order value as the next one.
			GameDataManager.Instance.CareerStateData.SetSelectedCompetition(GameDataManager.Instance.CareerStaticData.Competitions.OrderBy(c => c.Order).ToList()[0].CompetitionId);

			// Looked up twice; a null result skips the reset.
			if (GameDataManager.Instance.CareerStateData.FindCompetition(1004) != null)
			{
				GameDataManager.Instance.CareerStateData.FindCompetition(1004).Reset(false, false, false);
			}

			// The lesson setup below is never reached once quitting.
			adapter.Quit();																// quit tutorial
		}
		else if (TutorialController.INGAME_TUTORIAL_I)
		{
			SetNextTutorialStepForIngame1();
		}
		else if (TutorialController.INGAME_TUTORIAL_II)
		{
			SetNextTutorialStepForIngame2();
		}
		else if (TutorialController.INGAME_TUTORIAL_III)
		{
			SetNextTutorialStepForIngame3();
		}
		else if (TutorialController.INGAME_TUTORIAL_IV)
		{
			SetNextTutorialStepForIngame4();
		}
		else if (TutorialController.INGAME_TUTORIAL_V)
		{
			SetNextTutorialStepForIngame5();
		}
	}

	/// <summary>
	/// Each update method calls this when a step's goal is met, and it simply advances the step.
	/// </summary>
	public override void TutorialActionDone()
	{
		SetNextTutorialStep();
	}

	/// <summary>
	/// Plain +1. The jump to 999 in lesson IV bypasses it by assigning TutorialStep directly.
	/// </summary>
	private int GetNextTutorialStep(int current)
	{
		return current + 1;
	}

	/// <summary>
	/// Left empty so the base handler picks no follow-up scene after the stage.
	/// </summary>
	protected override void SetSceneToLoadAfterStageFinished()
	{
	}

	protected override IEnumerator StageFinished()
	{
		// Ending a stage ends the tutorial at once. The single yield keeps this a valid coroutine.
		Quit();

		yield return null;
	}

	private void SetNextTutorialStepForIngame1()
	{
		if (TutorialStep == 1)
		{
			// The race HUD stays hidden during the opening steps of lesson I.
			GameplayUI.Instance.gameObject.SetActive(false);

			// Player riders wait at x=5 in lane 4 while everyone else is spread ahead of them. The
			// index counts all cyclists, so player riders leave gaps in the spacing.
			for (int a = 0; a < adapter.Cyclists.Count; ++a)
			{
				if (adapter.Cyclists[a].IsPlayerCyclist)
				{
					adapter.Cyclists[a].Position = new Vector2(5, 0);
					adapter.Cyclists[a].SetRoadLane(4);
				}
				else
				{
					adapter.Cyclists[a].Position = new Vector2(38 - adapter.Map.RoadElementWidthInSceneValues * a / 5.0F - UnityEngine.Random.Range(0, adapter.Map.RoadElementWidthInSceneValues * 2), 0);
					adapter.Cyclists[a].SetRoadLane(UnityEngine.Random.Range(0, 9));
				}
			}

			// The player leader's attack starts at once, so the first step opens with a train in
			// motion.
			CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
		}
		else if (TutorialStep == 2)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
			CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
		}
		else if (TutorialStep == 3)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
		}
		else if (TutorialStep == 4)
		{
			GameplayUI.Instance.gameObject.SetActive(false);

			// All player riders move up together before the rival attack is launched.
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				CyclistState.MakeAction(adapter.PlayerCyclists[a], CyclistActionType.GROUP_REACH_FRONT, true);
			}

			// The rival is the team of the first non-player cyclist in list order. Later steps
			// reuse selectedTeam, so this step must run before steps 6, 7 and 9.
			for (int a = 0; a < adapter.Cyclists.Count; ++a)
			{
				if (!adapter.Cyclists[a].IsPlayerCyclist)
				{
					selectedTeam = adapter.Cyclists[a].Team;
					CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
					break;
				}
			}
		}
		else if (TutorialStep == 5)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			// From step 5 on, the HUD returns and a single action choice is offered.
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, 1);
		}
		else if (TutorialStep == 6)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayUI.Instance.ActionSelection.ShowSuccessNotification();

			CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
		}
		else if (TutorialStep == 7)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 8)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 2);
		}
		else if (TutorialStep == 9)
		{
			// Normal speed is restored before the final sprint, in case the previous step changed
			// it.
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 2);
			GameplayUI.Instance.ActionSelection.ShowSuccessNotification();

			// Both the player leader and the rival leader start sprinting behind someone at the
			// same moment for the finale.
			CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, true);
			CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, true);
		}
		else if (TutorialStep == 10)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
		}
	}

	private void UpdateIngameTutorial1()
	{
		if (adapter != null && adapter.Cyclists != null)
		{
			for (int a = 0; a < adapter.Cyclists.Count; ++a)
			{
				adapter.Cyclists[a].VirtualEnergy = CyclistData.FULL_ENERGY;
			}
		}

		// Covers step 0 as well as step 1, so the HUD stays hidden even before the first advance.
		if (TutorialStep <= 1)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 2)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 3)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			// The step advances as soon as any player rider passes the peloton's centre.
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].Position.x > adapter.Peloton.GroupCenter)
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 4)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			// The rival leader is kept in its attack if the simulation switches it to another
			// action.
			if (selectedTeam.Leader.State.GetActionType() != CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN)
			{
				CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
			}
		}
		else if (TutorialStep == 5)
		{
			// Speed 0 is set for steps 5 and 8, while the player has an action choice open. Those
			// steps advance only through outside calls.
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 6)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			// Front-most player x, read before anyone is moved this frame.
			float max = adapter.PlayerCyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x;
			// Gap from the rival front to 2 units ahead of the player front. With players at 150
			// and rivals at 146, add is 6, and at dt 0.02 each rival moves 0.06 this frame.
			float add = max + 2 - selectedTeam.Cyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x;

			for (int a = 0; a < selectedTeam.Cyclists.Count; ++a)
			{
				// Half the gap per second, so the rivals close in smoothly rather than jumping.
				selectedTeam.Cyclists[a].Position += new Vector2(add * Time.deltaTime * 0.5F, 0);
			}

			// Ends the chase after the leading player rider passes x=200.
			if (max > 200)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 7)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			float max = adapter.PlayerCyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x;
			// Mirror of step 6: now the players are pulled to 2 units ahead of the rival front.
			float add = selectedTeam.Cyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x + 2 - max;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				adapter.PlayerCyclists[a].Position += new Vector2(add * Time.deltaTime * 0.5F, 0);
			}

			// Threshold 205 sits beyond step 6's 200, so this step cannot end on its first frame.
			if (max > 205)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 8)
		{
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 9)
		{
			// Both leaders are held in the sprint-behind action every frame, in case the
			// simulation switches them.
			if (adapter.PlayerLeader.State.GetActionType() != CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE)
			{
				CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, true);
			}

			if (selectedTeam.Leader.State.GetActionType() != CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE)
			{
				CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, true);
			}

			// Same pull as step 7, but it only affects player riders who are actually sprinting.
			float add = selectedTeam.Cyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x + 2 - adapter.PlayerCyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE ||
					adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE)
				{
					adapter.PlayerCyclists[a].Position += new Vector2(add * Time.deltaTime * 0.5F, 0);
				}

				// The step ends when any player rider finishes.
				if (adapter.PlayerCyclists[a].Finished)
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 10)
		{
		}
	}

	private void SetNextTutorialStepForIngame2()
	{
		if (TutorialStep == 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			// Cyclist bubbles are shown empty while the opening steps explain them.
			GameplayUI.Instance.TutorialOnly_ShowEmptyCyclistBubbles();
		}
		else if (TutorialStep == 2)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowEmptyCyclistBubbles();

			for (int a = 0; a < adapter.Cyclists.Count; ++a)
			{
				if (!adapter.Cyclists[a].IsPlayerCyclist)
				{
					// Same rival pick as lesson I: the team of the first non-player cyclist in
					// list order.
					selectedTeam = adapter.Cyclists[a].Team;
					CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
					break;
				}
			}
		}
		else if (TutorialStep == 3)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD, 1);
		}
		else if (TutorialStep == 4)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			// Applies the slow-down choice through the team as if the player had chosen it, so the
			// next step starts with it active.
			adapter.PlayerLeader.Team.ActionChosenByPlayer(CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD, adapter.PlayerLeader, false, false);
		}
		else if (TutorialStep == 5)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 6)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, 1);
		}
		else if (TutorialStep == 7)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			// The player leader launches the sprint train at once.
			CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
		}
		else if (TutorialStep == 8)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 9)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
		}
	}
	private void UpdateIngameTutorial2()
	{
		if (adapter != null && adapter.Cyclists != null)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// Energy is left alone up to step 6. After that it drains 350 per second down to a
				// floor of 2500: 3000 at dt 0.5 becomes 2825. A rider already below 2500 is raised
				// to 2500.
				adapter.PlayerCyclists[a].VirtualEnergy = TutorialStep <= 6 ? adapter.PlayerCyclists[a].VirtualEnergy : Mathf.Max(2500, adapter.PlayerCyclists[a].VirtualEnergy - Time.deltaTime * 350);
			}
		}

		if (TutorialStep <= 1)
		{
			// Repeated every frame so the empty bubbles stay on during step 1.
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowEmptyCyclistBubbles();
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 2)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			// selectedTeam is null until step 2's setup has run, hence the checks.
			if (selectedTeam != null && selectedTeam.Leader.State.GetActionType() != CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN)
			{
				CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
			}

			if (selectedTeam != null)
			{
				for (int a = 0; a < selectedTeam.Cyclists.Count; ++a)
				{
					// Rivals are pushed forward 2 units per second until one of them leaves the
					// peloton group. That break-away ends the step.
					selectedTeam.Cyclists[a].Position += new Vector2(Time.deltaTime * 2, 0);

					if (selectedTeam.Cyclists[a].Group.Type != GroupType.PELOTON)
					{
						TutorialActionDone();
						break;
					}
				}
			}
		}
		else if (TutorialStep == 3)
		{

		}
		else if (TutorialStep == 4)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			if (adapter.PlayerLeader.State.GetActionType() != CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD)
			{
				// The player leader is held in the slow-down action. Only riders in that action
				// are pushed forward at 3 per second.
				CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD, false);
			}

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.OFFENSIVE_SLOW_DOWN_GROUP_AHEAD)
				{
					adapter.PlayerCyclists[a].Position += new Vector2(Time.deltaTime * 3, 0);
				}
			}

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// The step ends once any player rider leaves the screen.
				if (!adapter.PlayerCyclists[a].IsOnScreen())
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 5)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// Player riders ahead of the peloton are drawn each frame toward the rival front,
				// or toward the peloton's start if no rival was chosen, and are set to wait for
				// the next group.
				if (adapter.PlayerCyclists[a].Position.x > adapter.Peloton.GroupBegining)
				{
					float target = selectedTeam != null ? selectedTeam.Cyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x : adapter.Peloton.GroupBegining;
					float distance = target - adapter.PlayerCyclists[a].Position.x;
					// Moves by the full gap times dt. With a gap of 10 and dt 0.02 that is 0.2
					// this frame.
					adapter.PlayerCyclists[a].Position += new Vector2(distance * Time.deltaTime * 1, 0);

					if (adapter.PlayerCyclists[a].State.GetActionType() != CyclistActionType.RECOVER_AWAIT_NEXT_GROUP)
					{
						CyclistState.MakeAction(adapter.PlayerCyclists[a], CyclistActionType.RECOVER_AWAIT_NEXT_GROUP, false);
					}
				}
			}

			if (selectedTeam != null)
			{
				if (selectedTeam.Leader.State.GetActionType() != CyclistActionType.SPRINTING_CREATE_TRAIN)
				{
					CyclistState.MakeAction(selectedTeam.Leader, CyclistActionType.SPRINTING_CREATE_TRAIN, true);
				}

				// The success message appears the first time any rival rider is back on screen.
				if (!successShown)
				{
					for (int a = 0; a < selectedTeam.Cyclists.Count; ++a)
					{
						if (selectedTeam.Cyclists[a].IsOnScreen())
						{
							successShown = true;
							GameplayUI.Instance.ActionSelection.ShowSuccessNotification();
							break;
						}
					}
				}

				// Rivals ahead of the peloton's start are pushed back 3 per second. The step ends
				// on the first frame with none ahead.
				bool isOnCorrectPosition = true;

				for (int a = 0; a < selectedTeam.Cyclists.Count; ++a)
				{
					if (selectedTeam.Cyclists[a].Position.x > adapter.Peloton.GroupBegining)
					{
						selectedTeam.Cyclists[a].Position -= new Vector2(Time.deltaTime * 3, 0);
						isOnCorrectPosition = false;
					}
				}

				if (isOnCorrectPosition)
				{
					TutorialActionDone();
				}
			}
		}
		else if (TutorialStep == 6)
		{
			// Rivals are kept matching pace and held behind the peloton's start. No condition here
			// advances the step.
			for (int a = 0; a < selectedTeam.Cyclists.Count; ++a)
			{
				if (selectedTeam.Cyclists[a].State.GetActionType() != CyclistActionType.GROUP_MATCH_PACE)
				{
					CyclistState.MakeAction(selectedTeam.Cyclists[a], CyclistActionType.GROUP_MATCH_PACE, true);
				}

				if (selectedTeam.Cyclists[a].Position.x > adapter.Peloton.GroupBegining)
				{
					selectedTeam.Cyclists[a].Position -= new Vector2(Time.deltaTime * 3, 0);
				}
			}
		}
		else if (TutorialStep == 7)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			if (adapter.PlayerLeader.State.GetActionType() != CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN)
			{
				CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.SPRINTING_ATTACK_WITH_TRAIN, true);
			}

			// The first frame of step 7 shows the timed notification and sets the guard, so the
			// later check in this step finds it already set.
			if (!successShown)
			{
				successShown = true;
				GameplayUI.Instance.ActionSelection.ShowSuccessNotification(1);
			}

			// Ends when the front-most player rider passes x=185, or when any player rider
			// finishes.
			if (adapter.PlayerCyclists.OrderByDescending(c => c.Position.x).ToList()[0].Position.x > 185)
			{
				if (!successShown)
				{
					successShown = true;
					GameplayUI.Instance.ActionSelection.ShowSuccessNotification();
				}
				TutorialActionDone();
			}
			else
			{
				for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
				{
					if (adapter.PlayerCyclists[a].Finished)
					{
						TutorialActionDone();
						break;
					}
				}
			}
		}
		else if (TutorialStep == 8)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].Finished)
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 9)
		{

		}
	}

	private void SetNextTutorialStepForIngame3()
	{
		if (TutorialStep == 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			// The camera holds on the peloton during the first two explanation steps.
			adapter.GameCamera.TemporaryFollowedGroup = adapter.Peloton;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// Lesson III starts the player riders on reduced energy. The update holds them at
				// this floor.
				adapter.PlayerCyclists[a].VirtualEnergy = 1500;
			}
		}
		else if (TutorialStep == 2)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.RECOVER_BRING_SUPPLIES, 1);
			adapter.GameCamera.TemporaryFollowedGroup = adapter.Peloton;
		}
		else if (TutorialStep == 3)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			// Returns the camera to its normal target.
			adapter.GameCamera.TemporaryFollowedGroup = null;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// The first player rider who is neither the leader nor in the SILVER league
				// fetches supplies. If none qualifies, nobody is sent.
				if (adapter.PlayerCyclists[a] != adapter.PlayerLeader && adapter.PlayerCyclists[a].Data.StaticData.LeagueLevel != LeagueCategory.SILVER)
				{
					CyclistState.MakeAction(adapter.PlayerCyclists[a], CyclistActionType.RECOVER_BRING_SUPPLIES, false);
					break;
				}
			}
		}
		else if (TutorialStep == 4)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 5)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 6)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			// Find returns null when no player rider is fetching supplies, and the camera then
			// gets null.
			Cyclist retrieveSupplies = adapter.PlayerCyclists.Find(c => c.State.GetActionType() == CyclistActionType.RECOVER_BRING_SUPPLIES);
			GameplayController.Instance.GameCamera.CameraFollowedCyclistSpecial = retrieveSupplies;
		}
		else if (TutorialStep == 7)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 8)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayController.Instance.GameCamera.CameraFollowedCyclistSpecial = null;
		}
		else if (TutorialStep == 9)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayUI.Instance.ActionSelection.ShowSuccessNotification();
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			// The scenario type changes at step 9 and again at step 14.
			GameplayController.Instance.ScenarioType = ScenarioType.FLAT_PELOTON_SPEED_UP;
		}
		else if (TutorialStep == 10)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 11)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 12)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 1);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 13)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 1);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 14)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayUI.Instance.ActionSelection.ShowSuccessNotification();
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// Every player rider goes all out for the final push.
				CyclistState.MakeAction(adapter.PlayerCyclists[a], CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, false);
			}

			for (int a = 0; a < adapter.Teams.Count; ++a)
			{
				// Only AI teams at even positions in the team list have their leaders sprint, so
				// roughly half the field contests the finish.
				if (!adapter.Teams[a].Data.IsPlayerTeam && a % 2 == 0)
				{
					CyclistState.MakeAction(adapter.Teams[a].Leader, CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, true);
				}
			}

			GameplayController.Instance.ScenarioType = ScenarioType.FLAT_ESCAPE;
		}
		else if (TutorialStep == 15)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
		}
	}

	private void UpdateIngameTutorial3()
	{
		for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
		{
			// Energy is topped up to at least 1500 every frame, and higher values are left alone.
			if (adapter.PlayerCyclists[a].VirtualEnergy < 1500)
			{
				adapter.PlayerCyclists[a].VirtualEnergy = 1500;
			}
		}

		if (TutorialStep <= 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep <= 2)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelection(CyclistActionType.RECOVER_BRING_SUPPLIES, 1);
		}
		else if (TutorialStep == 3)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			// Looks up the supplies rider fresh each frame. The step waits while nobody is in that
			// action.
			Cyclist cyclist = adapter.PlayerCyclists.Find(c => c.State.GetActionType() == CyclistActionType.RECOVER_BRING_SUPPLIES);

			if (cyclist != null)
			{
				if ((cyclist.State as CyclistStateRecoveryBringSupplies).SuppliesFetched)
				{
					TutorialActionDone();
				}
				else
				{
					// Until supplies are fetched, the rider drifts back 2 units per second, toward
					// the team car.
					cyclist.Position -= new Vector2(Time.deltaTime * 2, 0);
				}
			}
		}
		else if (TutorialStep == 4)
		{
			// Steps 4 to 7 only set speed 0, and they advance through outside calls.
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 5)
		{
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 6)
		{
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 7)
		{
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 8)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			// Once the supplies are fetched the rider runs forward 4 per second. The step ends
			// when no player rider remains in the supplies action.
			Cyclist cyclist = adapter.PlayerCyclists.Find(c => c.State.GetActionType() == CyclistActionType.RECOVER_BRING_SUPPLIES);

			if (cyclist != null)
			{
				if ((cyclist.State as CyclistStateRecoveryBringSupplies).SuppliesFetched)
				{
					cyclist.Position += new Vector2(Time.deltaTime * 4, 0);
				}
				else
				{
					cyclist.Position -= new Vector2(Time.deltaTime * 2, 0);
				}
			}
			else
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 9)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// Every player rider is held in reach-front, and helpers ahead of the leader drop
				// back 2 per second to regroup behind it.
				if (adapter.PlayerCyclists[a].State.GetActionType() != CyclistActionType.GROUP_REACH_FRONT)
				{
					CyclistState.MakeAction(adapter.PlayerCyclists[a], CyclistActionType.GROUP_REACH_FRONT, false);
				}

				if (adapter.PlayerCyclists[a] != adapter.PlayerLeader)
				{
					if (adapter.PlayerCyclists[a].Position.x > adapter.PlayerLeader.Position.x)
					{
						adapter.PlayerCyclists[a].Position -= new Vector2(Time.deltaTime * 2, 0);
					}
				}
			}
		}
		else if (TutorialStep == 10)
		{
		}
		else if (TutorialStep == 11)
		{
		}
		else if (TutorialStep == 12)
		{
		}
		else if (TutorialStep == 13)
		{
		}
		else if (TutorialStep == 14)
		{
			// The -10000 sinks player riders in the order, so the target is the front-most AI
			// rider's x.
			float target = adapter.Cyclists.OrderByDescending(c => c.Position.x + (c.IsPlayerCyclist ? -10000 : 0)).ToList()[0].Position.x;
			// The SILVER-league player rider is favoured for the win, with the leader as fallback
			// when none exists.
			Cyclist c1 = adapter.PlayerCyclists.Find(c => c.Data.StaticData.LeagueLevel == LeagueCategory.SILVER);
			c1 = c1 ?? adapter.PlayerLeader;
			// Pulled toward 1 unit beyond the target at twice the gap per second. A gap of 5 at dt
			// 0.02 moves it 0.2.
			float distance = target - c1.Position.x + 1;
			c1.Position += new Vector2(distance * Time.deltaTime * 2, 0);

			for (int b = 0; b < adapter.PlayerCyclists.Count; ++b)
			{
				if (adapter.PlayerCyclists[b] != c1)
				{
					// All other player riders fall back 4 per second so they stay out of the way.
					adapter.PlayerCyclists[b].Position -= new Vector2(Time.deltaTime * 4, 0);
				}
			}

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].Finished)
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 15)
		{
		}
	}

	private void SetNextTutorialStepForIngame4()
	{
		if (TutorialStep == 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			// The goal-style selection opens lesson IV at speed 0 while the objective is
			// explained.
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithGoal(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 2)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			// The three flags select which minimap element step 2 and step 3 highlight.
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, true, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 3)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, true, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 4)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 5)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 6)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 7)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 8)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
			// The flag stays true only when no player rider has sprint points. In that case step 8
			// is skipped at once by a nested advance into step 9.
			bool virtualSprintPointsLeft = true;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].VirtualSprintPoints > 0)
				{
					virtualSprintPointsLeft = false;
				}
			}

			if (virtualSprintPointsLeft)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 9)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
			// The reverse check: step 9 is skipped when any player rider still has sprint points.
			// If none have points, step 8 is skipped and 9 is shown; if some do, 8 is shown and 9
			// is skipped later.
			bool virtualSprintPointsLeft = false;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].VirtualSprintPoints > 0)
				{
					virtualSprintPointsLeft = true;
				}
			}

			if (virtualSprintPointsLeft)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 10)
		{
			// The player leader falls back to wait for the next group before the fast-forward
			// steps.
			CyclistState.MakeAction(adapter.PlayerLeader, CyclistActionType.RECOVER_AWAIT_NEXT_GROUP, false);
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 11)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.GROUP_REACH_FRONT, 1);
			// Speed 2 is set and then pushed to the overlay so its fast-forward control matches.
			GameplayController.Instance.SetFastForwardingSpeed(2);
			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 12)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, 1);
		}
		else if (TutorialStep == 13)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 14)
		{
			// When the player is escaping, the counter jumps to 999. No update branch matches 999,
			// so only an outside TutorialActionDone moves on, to step 1000. If the player is not
			// escaping, the update advances to 15 on the next frame.
			if (playerEscaping)
			{
				TutorialStep = 999;
			}
		}
		else if (TutorialStep == 15)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep == 16)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, 1);
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 17)
		{
			GameplayController.Instance.SetFastForwardingSpeed(1);
			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimapFF(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayUI.Instance.ActionSelection.ShowSuccessNotification();

			// The index is over all cyclists. Non-player riders at even positions go all out for
			// the finish.
			for (int a = 0; a < adapter.Cyclists.Count; ++a)
			{
				if (!adapter.Cyclists[a].IsPlayerCyclist && a % 2 == 0)
				{
					CyclistState.MakeAction(adapter.Cyclists[a], CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, false);
				}
			}
		}
		else if (TutorialStep == 18)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
		}
	}

	private void UpdateIngameTutorial4()
	{
		// Same 1500 energy floor as lesson III, applied every frame.
		for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
		{
			if (adapter.PlayerCyclists[a].VirtualEnergy < 1500)
			{
				adapter.PlayerCyclists[a].VirtualEnergy = 1500;
			}
		}

		if (TutorialStep <= 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithGoal(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep <= 2)
		{
		}
		else if (TutorialStep == 3)
		{
		}
		else if (TutorialStep == 4)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				CyclistActionType action = adapter.PlayerCyclists[a].State.GetActionType();

				// The step ends as soon as any player rider picks any of these three sprint-style
				// actions.
				if (action == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE ||
					action == CyclistActionType.SPRINTING_SPRINT_FOR_SOMEONE ||
					action == CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE)
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 5)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// The step ends when any player rider nears a gate.
				if (adapter.PlayerCyclists[a].IsApproachingAGate())
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 6)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE)
				{
					// A player rider sprinting behind someone switches the choice to the follow-up
					// action, and the success message shows once.
					GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);

					if (!successShown)
					{
						successShown = true;
						GameplayUI.Instance.ActionSelection.ShowSuccessNotification();
					}
				}
			}

			// Ends once the leader's tile is past the first sprint gate's tile. Without sprint
			// gates this check never advances the step.
			if (adapter.Map.SprintGates != null && adapter.Map.SprintGates.Count > 0 && adapter.Map.SprintGates[0].Data.StaticData.TilePosition < adapter.PlayerLeader.GetCurrentTile())
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 7)
		{
			if (adapter.Map.SprintGates != null && adapter.Map.SprintGates.Count > 0 && adapter.Map.SprintGates[0].Data.StaticData.TilePosition < adapter.PlayerLeader.GetCurrentTile())
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 8)
		{
		}
		else if (TutorialStep == 9)
		{
		}
		else if (TutorialStep == 10)
		{
		}
		else if (TutorialStep == 11)
		{
			// The step ends when the leader passes 35% of the map length.
			if (adapter.PlayerLeader.Position.x > adapter.Map.LengthInSceneValue * 0.35F)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 12)
		{
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON)
				{
					playerEscaping = true;
				}
			}

			// Either an escape or the leader passing 58% of the map ends the step.
			if (playerEscaping)
			{
				TutorialActionDone();
			}
			else if (adapter.PlayerLeader.Position.x > adapter.Map.LengthInSceneValue * 0.58F)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 13)
		{
			bool isAnyPlayerCyclistFinished = false;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON)
				{
					playerEscaping = true;
				}

				// Runs inside the loop, but the guard keeps it to one notification, shown 1.5
				// long.
				if (playerEscaping && !successShown)
				{
					GameplayUI.Instance.ActionSelection.ShowSuccessNotification(1.5F);
					successShown = true;
				}

				if (adapter.PlayerCyclists[a].Finished)
				{
					isAnyPlayerCyclistFinished = true;
				}
			}

			// A finish always ends the step. Without an escape, so does the leader passing 69% of
			// the map; an escaping player has to finish.
			if (isAnyPlayerCyclistFinished)
			{
				TutorialActionDone();
			}
			else if (!playerEscaping)
			{
				if (adapter.PlayerLeader.Position.x > adapter.Map.LengthInSceneValue * 0.69F)
				{
					TutorialActionDone();
				}
			}
		}
		else if (TutorialStep == 14)
		{
			// Step 14 is only a passage: without an escape it is left on the first frame.
			if (!playerEscaping)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 15)
		{
			bool isAnyPlayerCyclistFinished = false;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].Finished)
				{
					isAnyPlayerCyclistFinished = true;
				}
			}

			if (isAnyPlayerCyclistFinished)
			{
				TutorialActionDone();
			}
			else if (adapter.PlayerLeader.Position.x > adapter.Map.LengthInSceneValue * 0.72F)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 16)
		{
			bool isAnyPlayerCyclistFinished = false;
			bool isAnyPlayerCyclistSprinting = false;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].Finished)
				{
					isAnyPlayerCyclistFinished = true;
				}

				if (adapter.PlayerCyclists[a].State.GetActionType() == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE)
				{
					isAnyPlayerCyclistSprinting = true;
				}
			}

			// A finish or any player rider sprinting behind someone ends the step.
			if (isAnyPlayerCyclistFinished)
			{
				TutorialActionDone();
			}
			else if (isAnyPlayerCyclistSprinting)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 17)
		{
			// Player riders get 10000 subtracted, so the target is the front-most AI rider.
			float target = adapter.Cyclists.OrderByDescending(c => c.Position.x - (c.IsPlayerCyclist ? 10000 : 0)).ToList()[0].Position.x;
			Cyclist c1 = adapter.PlayerCyclists.Find(c => c.Data.StaticData.Type == CyclistType.SPRINTER);

			if (c1 != null)
			{
				float distance = target + 3 - c1.Position.x;
				// The sprinter is pulled toward 3 units ahead of the target at 1.5 times the gap
				// per second, scaled by the fast-forward speed so the pull keeps up when the race
				// runs faster.
				c1.Position += new Vector2(distance * Time.deltaTime * 1.5F * GameplayController.Instance.GetFastForwardingSpeed(), 0);
			}

			if (c1 != null && c1.State.GetActionType() != CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE)
			{
				// The sprinter is held in all-out mode. Without a player sprinter, nothing is
				// pulled or switched.
				CyclistState.MakeAction(c1, CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, false);
			}

			for (int a = 0; a < adapter.Cyclists.Count; ++a)
			{
				// Keeps the even-index AI riders from step 17's setup in all-out mode if the
				// simulation changes their action.
				if (!adapter.Cyclists[a].IsPlayerCyclist && a % 2 == 0 && adapter.Cyclists[a] != null)
				{
					if (adapter.Cyclists[a].State.GetActionType() != CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE)
					{
						CyclistState.MakeAction(adapter.Cyclists[a], CyclistActionType.OFFENSIVE_GIVE_ALL_YOU_HAVE, false);
					}
				}
			}

			// The step ends when any player rider finishes.
			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].Finished)
				{
					TutorialActionDone();
					break;
				}
			}
		}
		else if (TutorialStep == 18)
		{
		}
	}

	private void SetNextTutorialStepForIngame5()
	{
		if (TutorialStep == 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithGoal(CyclistActionType.GROUP_REACH_FRONT, 1);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 2)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, true, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 3)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, true, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 4)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			// The third minimap flag is set only here, at step 4.
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, true);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 5)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			// The escape is applied as a team choice made by the player, so step 5 begins with the
			// break already underway.
			adapter.PlayerLeader.Team.ActionChosenByPlayer(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, adapter.PlayerLeader, false, true);

			// Raises the speed to 1 only when it is below 1, so a faster speed the player picked
			// is kept.
			if (GameplayController.Instance.GetFastForwardingSpeed() < 1)
			{
				GameplayController.Instance.SetFastForwardingSpeed(1);
			}

			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 6)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);

			if (GameplayController.Instance.GetFastForwardingSpeed() < 1)
			{
				GameplayController.Instance.SetFastForwardingSpeed(1);
			}

			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 7)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 8)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);

			// With autoplay on, the script makes the choice for the player: wait now, escape again
			// at step 9.
			if (adapter.AutoplayOn)
			{
				adapter.PlayerLeader.Team.ActionChosenByPlayer(CyclistActionType.RECOVER_AWAIT_NEXT_GROUP, adapter.PlayerLeader, false, true);
			}

			if (GameplayController.Instance.GetFastForwardingSpeed() < 1)
			{
				GameplayController.Instance.SetFastForwardingSpeed(1);
			}

			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 9)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);

			if (adapter.AutoplayOn)
			{
				adapter.PlayerLeader.Team.ActionChosenByPlayer(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, adapter.PlayerLeader, false, true);
			}

			if (GameplayController.Instance.GetFastForwardingSpeed() < 1)
			{
				GameplayController.Instance.SetFastForwardingSpeed(1);
			}

			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 10)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);
			// Speed 0 is set at step 10, before the final timed step.
			GameplayController.Instance.SetFastForwardingSpeed(0);
			Time.timeScale = 1;
		}
		else if (TutorialStep == 11)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithMinimap(CyclistActionType.GROUP_REACH_FRONT, 1, false, false, false);

			if (GameplayController.Instance.GetFastForwardingSpeed() < 1)
			{
				GameplayController.Instance.SetFastForwardingSpeed(1);
			}

			Time.timeScale = 1;
			GameplayUI.Instance.OverlayUI.RefreshFastForward();
		}
		else if (TutorialStep == 12)
		{
			GameplayUI.Instance.gameObject.SetActive(false);
		}
	}

	private void UpdateIngameTutorial5()
	{
		for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
		{
			if (adapter.PlayerCyclists[a].VirtualEnergy < 1500)
			{
				adapter.PlayerCyclists[a].VirtualEnergy = 1500;
			}
		}

		if (TutorialStep <= 1)
		{
			GameplayUI.Instance.gameObject.SetActive(true);
			GameplayUI.Instance.TutorialOnly_ShowActionSelectionWithGoal(CyclistActionType.GROUP_REACH_FRONT, 1);
		}
		else if (TutorialStep <= 2)
		{
		}
		else if (TutorialStep == 3)
		{
		}
		else if (TutorialStep == 4)
		{
		}
		else if (TutorialStep == 5)
		{
		}
		else if (TutorialStep == 6)
		{
			// Tile of the first mountain gate. With no gates, 99999 makes the condition
			// effectively unreachable.
			int start = adapter.Map.MountainGates != null && adapter.Map.MountainGates.Count > 0 ? adapter.Map.MountainGates[0].Data.StaticData.TilePosition : 99999;
			bool allAfterFirstGate = true;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				// A single player rider still before the gate keeps the step waiting. An empty
				// player list would advance at once.
				if (adapter.PlayerCyclists[a].GetCurrentTile() < start)
				{
					allAfterFirstGate = false;
				}
			}

			if (allAfterFirstGate)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 7)
		{
			bool haventConsumedAnyMountainPoints = true;
			// Reset and re-summed every frame, so it holds the total from the last frame spent in
			// step 7.
			mountainPointsSum = 0;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].VirtualMountainPoints > 0)
				{
					mountainPointsSum += adapter.PlayerCyclists[a].VirtualMountainPoints;
					haventConsumedAnyMountainPoints = false;
				}
			}

			// Advances once no player rider has positive mountain points.
			if (haventConsumedAnyMountainPoints)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 8)
		{
			if (adapter.PlayerLeader.Position.x > adapter.Map.LengthInSceneValue * 0.6F)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 9)
		{
			// Same test against the second mountain gate. A finished leader also ends the step, in
			// case the gate test never passes.
			int start = adapter.Map.MountainGates != null && adapter.Map.MountainGates.Count > 1 ? adapter.Map.MountainGates[1].Data.StaticData.TilePosition : 99999;
			bool allAfterSecondGate = true;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].GetCurrentTile() < start)
				{
					allAfterSecondGate = false;
				}
			}

			if (allAfterSecondGate)
			{
				TutorialActionDone();
			}
			else if (adapter.PlayerLeader.Finished)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 10)
		{
			int mountainPointsLeft = 0;

			for (int a = 0; a < adapter.PlayerCyclists.Count; ++a)
			{
				if (adapter.PlayerCyclists[a].VirtualMountainPoints > 0)
				{
					mountainPointsLeft += adapter.PlayerCyclists[a].VirtualMountainPoints;
				}
			}

			// Advances once the points left are no more than the stored sum: with a stored sum of
			// 6, a total of 4 advances and 8 waits. A finished leader also ends the step.
			if (mountainPointsLeft <= mountainPointsSum)
			{
				TutorialActionDone();
			}
			else if (adapter.PlayerLeader.Finished)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 11)
		{
			// Only the first player rider in the list is checked, not any rider.
			if (adapter.PlayerCyclists[0].Finished)
			{
				TutorialActionDone();
			}
		}
		else if (TutorialStep == 12)
		{
		}
	}
}
