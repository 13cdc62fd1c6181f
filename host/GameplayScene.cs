using System.Reflection;
using UnityEngine;

/// <summary>
/// The Gameplay scene: the race's controller and the prefabs it instantiates and looks into (the race UI, and a rider with
/// the parts his handlers find), kept under an inactive holder as the scene keeps them; the rest are the engine's blanks.
/// </summary>
public static class GameplayScene
{
	public static void Setup()
	{
		GameObject root = new GameObject("Gameplay");
		GameObject prefabs = MainMenuScene.Child(root, "Prefabs");
		prefabs.SetActive(false);
		GameplayController controller = root.AddComponent<GameplayController>();
		MainMenuScene.Wire(controller, "GameplayUIPrefab", SetupGameplayUI(prefabs));
		MainMenuScene.Wire(controller, "CyclistPrefab", SetupCyclist(prefabs));
		TutorialScenes.SetupGameplay(root);
	}

	static GameObject SetupGameplayUI(GameObject prefabs)
	{
		GameObject ui = MainMenuScene.Child(prefabs, "GameplayUI");
		GameplayUI gameplayUI = ui.AddComponent<GameplayUI>();
		// The action selection sits in the panel that the race hides once the player's riders are done.
		gameplayUI.ActionSelection.transform.SetParent(MainMenuScene.Child(ui, "Actions").transform, false);
		foreach (string booster in new[] { "booster1Button", "booster2Button", "booster3Button" })
		{
			var button = (Component)typeof(IngameActionSelection).GetField(booster, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gameplayUI.ActionSelection);
			MainMenuScene.Child(button.gameObject, "Label").AddComponent<UnityEngine.UI.Text>();
		}
		((RectTransform)gameplayUI.OverlayUI.MiniMap.transform).sizeDelta = new Vector2(600f, 120f);
		return ui;
	}

	static GameObject SetupCyclist(GameObject prefabs)
	{
		GameObject cyclist = MainMenuScene.Child(prefabs, "Cyclist");
		Add<CyclistAnimationMain>(cyclist, "Container/Animation/Main").gameObject.AddComponent<Renderer>();
		Add<CyclistAnimationJersey>(cyclist, "Container/Animation/Jersey").gameObject.AddComponent<Renderer>();
		Add<Animator>(cyclist, "Container/Animation/Outline");
		Add<SpriteRenderer>(cyclist, "Container/Shadow/Sprite");
		Path(cyclist, "Container/Shadow/LeaderIndicator");
		Add<SpriteRenderer>(cyclist, "Container/EffortIndicator/Sprite");
		Add<Animation>(cyclist, "Container/TrailsConteiner");
		foreach (string trail in new[] { "Sprite0", "Sprite1", "Sprite2" })
			Add<SpriteRenderer>(cyclist, "Container/TrailsConteiner/Trail/" + trail);
		Add<CyclistPointsAquiredAnimation>(cyclist, "Container/PointsAquiredAnimation");
		Add<ParticleSystem>(cyclist, "Container/MoraleParticles");
		Add<ParticleSystem>(cyclist, "Container/EnergySpendingParticleAnimation");
		Add<SpriteRenderer>(cyclist, "Container/PlayerCyclistGlow/Glow");
		return cyclist;
	}

	// The object at that path under root, made as needed.
	static GameObject Path(GameObject root, string path)
	{
		GameObject go = root;
		foreach (string name in path.Split('/'))
		{
			Transform child = go.transform.Find(name);
			go = child != null ? child.gameObject : MainMenuScene.Child(go, name);
		}
		return go;
	}

	static T Add<T>(GameObject root, string path) where T : Component
	{
		return Path(root, path).AddComponent<T>();
	}
}
