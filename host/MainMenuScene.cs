using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene: the screen manager with the hub and the screens it opens, wired as the scene wires them;
/// the rest of each screen is the blanks the engine makes for its serialized references.
/// </summary>
public static partial class MainMenuScene
{
	public static void Setup()
	{
		GameObject root = new GameObject("MainMenu");
		root.AddComponent<Canvas>();
		root.AddComponent<ModalManager>();
		TDFScreenManager screenManager = root.AddComponent<TDFScreenManager>();
		Wire(screenManager, "MainScreen", SetupMainScreen(root, screenManager));
		Wire(screenManager, "LeaguesScreen", SetupLeaguesScreen(root));
		Wire(screenManager, "ShopScreen", SetupShopScreen(root));
		Wire(screenManager, "NotEnoughCashModal", Child(root, "NotEnoughCashModal").AddComponent<NotEnoughCashModalController>());
		AddButton(root, "BackButton", screenManager.CustomPrevScreen);
		ClanScenes.SetupHub(root, screenManager);
		TeamScreens.Setup(root, screenManager);
		ShopScreens.Setup(root, screenManager);
		SetupCareerScreens(root, screenManager);
		EventScreens.Setup(root, screenManager);
		TutorialScenes.SetupMenu(root, screenManager);
	}

	static MainScreen SetupMainScreen(GameObject root, TDFScreenManager screenManager)
	{
		MainScreen mainScreen = Child(root, "MainScreen").AddComponent<MainScreen>();
		Button careerButton = AddButton(mainScreen.gameObject, "CareerButton", mainScreen.GoToCurrentCareerStep);
		Wire(mainScreen, "careerButtonRectTrans", careerButton.transform);
		mainScreen.CareerLabel.transform.SetParent(careerButton.transform, false);
		Button dailyRewardsButton = AddButton(mainScreen.gameObject, "DailyRewardsButton", mainScreen.DailyRewardClicked);
		AddButton(mainScreen.gameObject, "ShopButton", delegate { screenManager.Change(screenManager.ShopScreen); });
		GameObject leaguesButton = Get<MainHubLeaguesButton>(mainScreen, "leaguesButton").gameObject;
		leaguesButton.name = "LeaguesButton";

		// Each "unlocked at level" text is in its tile's lock, which shows while the tile is locked.
		var tiles = new Dictionary<string, GameObject> { { "Career", careerButton.gameObject }, { "OneOnOne", leaguesButton }, { "DailyRewards", dailyRewardsButton.gameObject } };
		foreach (FieldInfo field in typeof(MainScreen).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			if (!field.Name.StartsWith("lockedMainHubItem_"))
				continue;
			string tileName = field.Name.Substring("lockedMainHubItem_".Length);
			GameObject tile;
			if (!tiles.TryGetValue(tileName, out tile))
				tile = Child(mainScreen.gameObject, tileName + "Tile");
			Component text = (Component)field.GetValue(mainScreen);
			InOwnParent(text, tile, "Locked");
			text.name = "Text";
		}
		Get<GameObject>(mainScreen, "careerButtonGlow").SetActive(false);
		Get<GameObject>(mainScreen, "eventsButtonGlow").SetActive(false);
		Get<GameObject>(mainScreen, "upgradesButtonGlow").SetActive(false);
		Get<DailyRewardsContainer>(mainScreen, "dailyRewardsContainerInPopup").gameObject.SetActive(false);
		return mainScreen;
	}

	static HeadToHeadLeaguesScreen SetupLeaguesScreen(GameObject root)
	{
		HeadToHeadLeaguesScreen screen = Child(root, "LeaguesScreen").AddComponent<HeadToHeadLeaguesScreen>();
		OnClick(screen, "headToHeadLeaguesScreenPlayButton", screen.PlayButtonTapped);
		OnClick(screen, "leaguesScreenLeaguesInfoButton", screen.LeaguesButtonTapped);
		OnClick(screen, "leaguesScreenGroupRankingButton", screen.GroupButtonTapped);
		OnClick(screen, "leaguesScreenGlobalsRankingButton", screen.BestButtonTapped);
		OnClick(screen, "headToHeadLeaguesScreenRivalsButton", screen.RivalsButtonTapped);
		InOwnParent(Get<Image>(screen, "loadingIndicator"), screen.gameObject, "Loading");
		InOwnParent(Get<Component>(screen, "rivalsNotificationCountLabel"), Get<Button>(screen, "headToHeadLeaguesScreenRivalsButton").gameObject, "Badge");

		HeadToHeadLeaguesScreenPlay play = Get<HeadToHeadLeaguesScreenPlay>(screen, "headToHeadLeaguesScreenPlay");
		OnClick(play, "playButton", play.PlayTapped);
		InOwnParent(Get<Image>(play, "loaderIcon"), play.gameObject, "Loader");
		AddButton(Get<GameObject>(play, "mainContainerParent"), "ScoutButton", play.ScoutTapped);

		HeadToHeadLeaguesScreenRivals rivals = Get<HeadToHeadLeaguesScreenRivals>(screen, "headToHeadLeaguesScreenRivals");
		Text yourTurn = Resources.Load<Text>("YourTurnSpacing");
		yourTurn.text = "Your turn";
		Text rivalTurn = Resources.Load<Text>("RivalTurnSpacing");
		rivalTurn.text = "Rival's turn";
		Wire(rivals, "yourTurnSpacingPrefab", yourTurn.gameObject);
		Wire(rivals, "rivalTurnSpacingPrefab", rivalTurn.gameObject);
		Wire(rivals, "rivalElementPrefab", Resources.Load<HeadToHeadLeaguesRivalRow>("HeadToHeadLeaguesRivalRow").gameObject);
		return screen;
	}

	static ShopScreen SetupShopScreen(GameObject root)
	{
		ShopScreen shop = Child(root, "ShopScreen").AddComponent<ShopScreen>();
		PageView pageView = shop.pageView;
		pageView.contentList.Add(Page(pageView, "packs", shop.packsController.transform));
		pageView.contentList.Add(Page(pageView, "special", Get<MoraleItemsShop>(shop, "specialTab").transform));
		pageView.contentList.Add(Page(pageView, "hard", Child(pageView.gameObject, "HardCurrencyPage").AddComponent<PurchasePageController>().transform));
		AddButton(shop.gameObject, "RestoreButton", shop.Restore);
		return shop;
	}

	static PageView.Content Page(PageView pageView, string label, Transform container)
	{
		var content = new PageView.Content();
		content.label = label;
		content.container = (RectTransform)container;
		content.twoStatesButton = Child(pageView.gameObject, label + "Tab").AddComponent<TwoStatesButton>();
		return content;
	}

	// ---- the scene's wiring ----

	internal static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// For an object that the script shows and hides through its parent.
	internal static void InOwnParent(Component component, GameObject parent, string name)
	{
		component.transform.SetParent(Child(parent, name).transform, false);
	}

	internal static Button AddButton(GameObject parent, string name, UnityAction onClick)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	internal static void OnClick(Component owner, string buttonField, UnityAction onClick)
	{
		Get<Button>(owner, buttonField).onClick.AddListener(onClick);
	}

	internal static FieldInfo Field(object owner, string fieldName)
	{
		return owner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	internal static T Get<T>(Component owner, string fieldName)
	{
		return (T)Field(owner, fieldName).GetValue(owner);
	}

	// A serialized reference, set as the scene sets it; the blank the engine made for it goes away.
	internal static void Wire(Component owner, string fieldName, Object value)
	{
		FieldInfo field = Field(owner, fieldName);
		Object blank = field.GetValue(owner) as Object;
		if (blank != null && blank != value)
			Object.DestroyImmediate(blank is Component ? ((Component)blank).gameObject : blank);
		field.SetValue(owner, value);
	}
}
