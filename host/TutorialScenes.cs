using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The tutorials' parts of the scenes: in the Gameplay scene, the lessons' step panels (TutorialUI) and the glows on the
/// race UI's minimap; in the MainMenu scene, the scenarios with their overlay and parts.
/// </summary>
public static class TutorialScenes
{
	// Each lesson's steps: T waits for a tap on its panel's NextButton, A for the action the step offers, W for the race.
	static readonly string[] Lessons = { "TTWTAWWAWT", "TWAWWAWWT", "TAWTTTTWTTTAAWT", "TTTAWWWTTTWAWTWAWT", "TTTTTWTWWTWT" };

	public static void SetupGameplay(GameObject root)
	{
		GameplayUI gameplayUI = root.transform.Find("Prefabs/GameplayUI").GetComponent<GameplayUI>();
		Transform miniMap = gameplayUI.OverlayUI.MiniMap.transform;
		Glow(gameplayUI, "minimapGlow", miniMap);
		Glow(gameplayUI, "minimapMarkerGlow", ((Component)MainMenuScene.Field(gameplayUI.OverlayUI, "miniMapMarker").GetValue(gameplayUI.OverlayUI)).transform);
		Glow(gameplayUI, "minimapGatesGlow", miniMap);

		TutorialUI tutorialUI = MainMenuScene.Child(root, "TutorialUI").AddComponent<TutorialUI>();
		for (int lesson = 1; lesson <= Lessons.Length; lesson++)
		{
			GameObject lessonPanels = MainMenuScene.Child(tutorialUI.gameObject, "Lesson" + lesson);
			var steps = (List<IngameTutorialStepUI>)MainMenuScene.Field(tutorialUI, "TutorialIngame" + lesson).GetValue(tutorialUI);
			for (int step = 1; step <= Lessons[lesson - 1].Length; step++)
			{
				GameObject panel = MainMenuScene.Child(lessonPanels, "Step" + step);
				IngameTutorialStepUI stepUI = panel.AddComponent<IngameTutorialStepUI>();
				MainMenuScene.Field(stepUI, "textLocalizationId").SetValue(stepUI, "ID_TUTORIAL_INGAME" + lesson + "_" + step);
				if (Lessons[lesson - 1][step - 1] == 'T')
					MainMenuScene.AddButton(panel, "NextButton", tutorialUI.Tapped);
				panel.SetActive(false);
				steps.Add(stepUI);
			}
		}
	}

	public static void SetupMenu(GameObject root, TDFScreenManager screenManager)
	{
		TeamWidget widget = MainMenuScene.Child(root, "TeamWidget").AddComponent<TeamWidget>();
		GameObject panel = MainMenuScene.Get<GameObject>(widget, "panel");
		panel.name = "Panel";
		TeamController team = TeamScreens.SetupTeamController(panel, (TeamManagmentScreen)screenManager.TeamManagment);
		MainMenuScene.Wire(widget, "teamController", team);
		MainMenuScene.Wire(widget, "cardsCanvasGroup", team.teamListPanel.AddComponent<CanvasGroup>());
		MainMenuScene.AddButton(widget.gameObject, "OpenButton", widget.OpenClicked);
		MainMenuScene.AddButton(panel, "CloseButton", widget.CloseClicked);
		panel.SetActive(false);
		MainMenuScene.Wire(screenManager, "TeamWidget", widget);
		MainMenuScene.Wire(screenManager, "ChangeCardsModal", System.Array.Find(root.GetComponentsInChildren<ChangeCardsModalController>(true), m => m != screenManager.ChangeCardsModal));
		MainMenuScene.Wire(screenManager, "TutorialResults", MainMenuScene.Child(root, "TutorialResults").AddComponent<TutorialResultsPopup>());

		// Each scenario's parts, by the scenario's method that the part's button calls (none where the part waits for the screens).
		GameObject tutorial = MainMenuScene.Child(root, "Tutorial");
		Scenario<FirstOutgameTutorialScenario>(tutorial, 1, "Next", "Next", "Next");
		Scenario<SecondOutgameTutorialScenario>(tutorial, 2, "Next", "GoToStore", "", "GetNeededCyclist", "", "", "", "ConfirmReplacement", "Next", "");
		FourthOutgameTutorialScenario fourth = Scenario<FourthOutgameTutorialScenario>(tutorial, 4, "", "", "", "", "", "", "Next", "Next", "");
		MainMenuScene.AddButton(fourth.transform.Find("Part1").gameObject, "BikesButton", delegate { screenManager.ToTeam(TeamManagmentScreen.BIKE_TAB); });
		Scenario<FifthOutgameTutorialScenario>(tutorial, 5, "Next", "Next", "Next", "", "", "", "", "", "", "Next", "");
		MainMenuScene.Get<GameObject>(screenManager.topUI, "tutorialGlow1").SetActive(false);
		MainMenuScene.Get<GameObject>(screenManager.topUI, "tutorialGlow2").SetActive(false);
		TeamManagmentScreen teamScreen = (TeamManagmentScreen)screenManager.TeamManagment;
		MainMenuScene.Wire(teamScreen, "ActionsLevelingController", teamScreen.transform.Find("ActionsTab").gameObject.AddComponent<ActionsLevelingController>());
	}

	static T Scenario<T>(GameObject tutorial, int number, params string[] partButtons) where T : AbstractOutgameTutorialScenario
	{
		T scenario = MainMenuScene.Child(tutorial, typeof(T).Name).AddComponent<T>();
		List<OutgameTutorialPart> parts = MainMenuScene.Get<List<OutgameTutorialPart>>(scenario, "ListTutorialSteps");
		for (int i = 0; i < partButtons.Length; i++)
		{
			OutgameTutorialPart part = MainMenuScene.Child(scenario.gameObject, "Part" + (i + 1)).AddComponent<OutgameTutorialPart>();
			MainMenuScene.Wire(part, "appearOnlyWhenThisNotActive", null);
			part.ConfigureTextLabel(Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_TUTORIAL_OUTGAME" + number + "_" + (i + 1)));
			if (partButtons[i] != string.Empty)
				MainMenuScene.AddButton(part.gameObject, partButtons[i] + "Button", (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), scenario, partButtons[i]));
			part.gameObject.SetActive(false);
			parts.Add(part);
		}
		return scenario;
	}

	// A glow of the race UI, shown over that part of the minimap.
	static void Glow(GameplayUI gameplayUI, string field, Transform over)
	{
		GameObject glow = (GameObject)MainMenuScene.Field(gameplayUI, field).GetValue(gameplayUI);
		glow.name = field.Substring("minimap".Length);
		glow.transform.SetParent(over, false);
		glow.SetActive(false);
	}
}
