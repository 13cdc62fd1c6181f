using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene's career screens: the competitions' cards; the stage screen with its pages (objectives, team,
/// rankings, then a stage card and the rest days), its stage buttons and their prefabs; and the modals of the career.
/// </summary>
public static partial class MainMenuScene
{
	static void SetupCareerScreens(GameObject root, TDFScreenManager screenManager)
	{
		CareerScreen career = Child(root, "CareerScreen").AddComponent<CareerScreen>();
		Wire(screenManager, "CareerScreen", career);
		Wire(career, "cardPrefab", CompetitionCardPrefab());
		career.cardsContainer.name = "Cards";
		Wire(screenManager, "StageScreen", SetupStagesScreen(root, screenManager));

		AddButton(screenManager.SeasonOverModal.gameObject, "ConfirmButton", screenManager.SeasonOverModal.CustomConfirm);
		Wire(screenManager.CareerResultsPopup, "rowPrefab", Row("ResultRow"));
	}

	static StagesScreen SetupStagesScreen(GameObject root, TDFScreenManager screenManager)
	{
		StagesScreen screen = Child(root, "StagesScreen").AddComponent<StagesScreen>();
		Wire(screen, "stageController", null);
		DraggedPanel panel = screen.draggedPanel;
		panel.name = "Pages";

		// the fixed pages: the competition's objectives, the team, the rankings
		GameObject objectivesPage = Child(panel.content.gameObject, "ObjectivesPage");
		screen.objectivesController.transform.SetParent(objectivesPage.transform, false);
		Wire(screen.objectivesController, "objectiveRowPrefab", Row("ObjectiveRow"));
		OnClick(screen.objectivesController, "backButton", screen.BackFromObjectives);
		Get<GameObject>(screen.objectivesController, "tutorialGlow").SetActive(false);

		GameObject teamPage = Child(panel.content.gameObject, "TeamPage");
		screen.teamManagment.transform.SetParent(teamPage.transform, false);
		TeamController team = TeamScreens.SetupTeamController(screen.teamManagment, (TeamManagmentScreen)screenManager.TeamManagment);
		Wire(screen, "teamController", team);
		Wire(screen, "replacementController", team.replacmentController);
		PageView teamPages = screen.TeamPageController;
		teamPages.transform.SetParent(teamPage.transform, false);
		GameObject selection = Child(teamPages.gameObject, "TeamSelection");
		foreach (string league in new[] { "Bronze", "Silver", "Gold" })
			Get<List<GameObject>>(screen, "teamSelectionScreenAcceptedLeagues").Add(Child(selection, league));
		Get<TextMeshProUGUI>(screen, "teamSelectionScreenRecommendedTeamLabel").transform.SetParent(selection.transform, false);
		Get<List<Color>>(screen, "recommendedLabelColors").AddRange(new[] { new Color(0f, 1f, 0f), Color.yellow, new Color(1f, 0f, 0f) });
		GameObject inCompetition = Child(teamPages.gameObject, "InCompetition");
		screen.EnergyFillController.transform.SetParent(inCompetition.transform, false);
		Wire(screen.EnergyFillController, "riderPrefab", ButtonWithLabel("EnergyRider"));
		AddButton(inCompetition, "RideButton", delegate { screen.toGame(Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().CurrentEtapeNumber); });
		teamPages.contentList.Add(TeamPage(selection));
		teamPages.contentList.Add(TeamPage(inCompetition));

		GameObject rankingsPage = Child(panel.content.gameObject, "RankingsPage");
		screen.rankingContainer.SetParent(rankingsPage.transform, false);
		screen.rankingController.transform.SetParent(screen.rankingContainer, false);
		Wire(screen.rankingController, "rowPrefab", Row("RankingRow"));
		panel.fixedPages.AddRange(new[] { objectivesPage, teamPage, rankingsPage });

		string[] tabs = { "ObjectivesTab", "TeamTab", "RankingsTab" };
		for (int i = 0; i < tabs.Length; i++)
		{
			int page = i;
			screen.tabsList.Add(AddButton(screen.tabsContainer, tabs[i], delegate { panel.GoTo(page, 0f, false, false); }).gameObject.AddComponent<TwoStatesButton>());
		}

		screen.controllersContainer.name = "StageButtons";
		Wire(screen, "stageButtonsPrefab", StageButtonPrefab());
		Wire(screen, "stageContentPrefab", StageContentPrefab());
		Wire(screen, "PrefabRestDays", RestDayTemplate(screen, screenManager));
		return screen;
	}

	// A rest day's page, copied for each rest day: its own team (the competition's riders, to replace) and its confirm
	// button. It waits under an inactive object of the screen.
	static GameObject RestDayTemplate(StagesScreen screen, TDFScreenManager screenManager)
	{
		GameObject templates = Child(screen.gameObject, "Templates");
		templates.SetActive(false);
		RestDaysController restDay = Child(templates, "RestDay").AddComponent<RestDaysController>();
		TeamController team = TeamScreens.SetupTeamController(Child(restDay.gameObject, "Team"), (TeamManagmentScreen)screenManager.TeamManagment);
		team.isRestDay = true;
		Wire(restDay, "TeamController", team);
		return restDay.gameObject;
	}

	static PageView.Content TeamPage(GameObject container)
	{
		var content = new PageView.Content();
		content.container = (RectTransform)container.transform;
		return content;
	}

	// A text row of a list, instantiated for each entry.
	static TextMeshProUGUI Row(string name)
	{
		return Resources.Load<TextMeshProUGUI>(name);
	}

	static Button ButtonWithLabel(string name)
	{
		Button button = Resources.Load<Button>(name);
		if (button.GetComponentInChildren<TextMeshProUGUI>(true) == null)
			Part<TextMeshProUGUI>(button.gameObject, name + "/Label");
		return button;
	}

	// ---- the prefabs: assets, outside the scene until instantiated, set up once; their parts are assets too ----

	static T Part<T>(GameObject prefab, string path) where T : Component
	{
		T part = Resources.Load<T>(path);
		part.transform.SetParent(prefab.transform, false);
		return part;
	}

	static GameObject Part(GameObject prefab, string path)
	{
		return Part<Transform>(prefab, path).gameObject;
	}

	// A button whose call the scene sets: on each copy of the prefab it calls the copy's method.
	static GameObject PartButton(GameObject prefab, string path, Component target, string method)
	{
		Button button = Part<Button>(prefab, path);
		button.gameObject.AddComponent<Image>();
		SceneButtonCall call = button.gameObject.AddComponent<SceneButtonCall>();
		call.target = target;
		call.method = method;
		return button.gameObject;
	}

	// The stage buttons under the stage card: an icon by the stage's kind, a state (ridden, current, rest day, locked).
	static GameObject StageButtonPrefab()
	{
		StageButtonController button = Resources.Load<StageButtonController>("StageButton");
		if (button.iconList.Count > 0)
			return button.gameObject;
		foreach (string icon in new[] { "Flat", "Hilly", "Mountain", "Cobbles", "TimeTrial", "TeamTimeTrial" })
			button.iconList.Add(Part(button.gameObject, "StageButton/" + icon));
		foreach (string state in new[] { "Ridden", "Current", "RestDay", "Locked" })
			button.statesList.Add(Part(button.gameObject, "StageButton/" + state));
		foreach (string standard in new[] { "Stage", "RestDay" })
			button.standardList.Add(Part(button.standards.gameObject, "StageButton/Standard" + standard));
		return button.gameObject;
	}

	// The stage card: its profile with the gates' pins, distance and points, the gates list, objective, rewards and start.
	static GameObject StageContentPrefab()
	{
		StageContainerController card = Resources.Load<StageContainerController>("StageContent");
		if (card.stageScreen == null)
			return card.gameObject;
		Wire(card, "stageScreen", null);
		Wire(card, "topologyPin", Resources.Load<TopologyPinController>("TopologyPin").gameObject);
		Wire(card, "detailPrefab", Resources.Load<StageDetailController>("StageDetail").gameObject);
		Wire(card, "bikePartsRewardPrefab", Resources.Load<BikePartRewardUI>("BikePartReward").gameObject);
		card.detailList.SetParent(card.detailsContainer, false);
		Get<TextMeshProUGUI>(card, "stageRewardXp").transform.SetParent(Part(card.gameObject, "StageContent/XpReward").transform, false);
		GameObject startCost = Get<GameObject>(card, "startButtonCostParent");
		startCost.transform.SetParent(card.startButton.transform, false);
		Get<TextMeshProUGUI>(card, "startButtonCostLabel").transform.SetParent(startCost.transform, false);
		Get<TextMeshProUGUI>(card, "startButtonLabel").transform.SetParent(card.startButton.transform, false);
		Wire(card, "stageObjectiveClaimButton", PartButton(card.gameObject, "StageContent/ClaimButton", card, "ClaimStageObjectivesTapped"));
		Wire(card, "objectivesButton", PartButton(card.gameObject, "StageContent/ObjectivesButton", card, "ReviewCompetitionObjectivesButtonTapped"));
		foreach (string field in new[] { "startButtonGlow", "tutorialGlow", "facebookButton" })
			Get<GameObject>(card, field).SetActive(false);
		return card.gameObject;
	}

	static CompetitionStepCardView CompetitionCardPrefab()
	{
		CompetitionStepCardView card = Resources.Load<CompetitionStepCardView>("CompetitionStepCard");
		List<StarView> stars = Get<List<StarView>>(card, "performanceStars");
		if (stars.Count > 0)
			return card;
		card.progressLabel.transform.SetParent(Part(card.gameObject, "CompetitionStepCard/Progress").transform, false);
		card.finishToUnlockLabel.transform.SetParent(card.lockPanel.transform, false);
		card.LockImage.transform.SetParent(card.lockPanel.transform, false);
		for (int i = 0; i < 5; i++)
			stars.Add(Part<StarView>(card.gameObject, "CompetitionStepCard/Star" + (i + 1)));
		Wire(card, "rewardsAwaitingButton", PartButton(card.gameObject, "CompetitionStepCard/RewardsAwaitingButton", card, "ClaimRewardsButtonTapped"));
		Get<GameObject>(card, "tutorialGlow").SetActive(false);
		return card;
	}
}

/// <summary>
/// A button's call set in the scene, as Unity keeps it with a prefab: each copy of the prefab calls its own copy's method.
/// </summary>
public class SceneButtonCall : MonoBehaviour
{
	public Component target;
	public string method;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(delegate { target.GetType().GetMethod(method).Invoke(target, null); });
	}
}
