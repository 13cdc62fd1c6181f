using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene's team screens: the team screen with its tabs (team sets, training, bikes), the rider card and
/// its prefab, the modals they open, and the hub's Team and Upgrades tiles; the options with the credits and the level
/// table, and the hub's Options button; wired as the scene wires them.
/// </summary>
public static class TeamScreens
{
	public static void Setup(GameObject root, TDFScreenManager screenManager)
	{
		TeamManagmentScreen screen = MainMenuScene.Child(root, "TeamScreen").AddComponent<TeamManagmentScreen>();
		MainMenuScene.Wire(screenManager, "TeamManagment", screen);
		string[] tabNames = { "Team", "Training", "Bikes", "Actions", "Staff" };
		List<GameObject> tabs = MainMenuScene.Get<List<GameObject>>(screen, "tabs");
		List<TwoStatesButton> tabButtons = MainMenuScene.Get<List<TwoStatesButton>>(screen, "tabButtons");
		for (int i = 0; i < tabNames.Length; i++)
		{
			int tab = i;
			tabButtons.Add(MainMenuScene.AddButton(screen.gameObject, tabNames[i] + "TabButton", delegate { screen.ShowTab(tab); }).gameObject.AddComponent<TwoStatesButton>());
			tabs.Add(MainMenuScene.Child(screen.gameObject, tabNames[i] + "Tab"));
		}
		MainMenuScene.Wire(screen, "cyclistCardPrefab", CyclistCardPrefab().gameObject);
		MainMenuScene.Wire(screen, "trainingCardsParent", tabs[TeamManagmentScreen.TRAINING_TAB].transform);
		MainMenuScene.Wire(screen, "bikeCardsParent", tabs[TeamManagmentScreen.BIKE_TAB].transform);
		MainMenuScene.Wire(screen, "staffCardPrefab", StaffCardPrefab().gameObject);
		MainMenuScene.Wire(screen, "staffCardsParent", tabs[TeamManagmentScreen.STAFF_TAB].transform);
		MainMenuScene.Wire(screen, "actionCardPrefab", ActionCardPrefab().gameObject);
		MainMenuScene.Wire(screen, "actionCardsParent", tabs[TeamManagmentScreen.ACTIONS_TAB].transform);
		MainMenuScene.Wire(screenManager, "UpgradePopup", SetupUpgradePopup(root));
		MainMenuScene.Wire(screen, "teamController", SetupTeamController(tabs[TeamManagmentScreen.TEAM_TAB], screen));

		MainMenuScene.Wire(screenManager, "CyclistDetailScreen", SetupCardOwner<CyclistDetailScreen>(root, "CyclistDetailScreen", "cyclistCard"));
		MainMenuScene.Wire(screenManager, "TeamNameChangeScreen", MainMenuScene.Child(root, "TeamNameScreen").AddComponent<TeamNameChangeScreen>());
		ChangeCardsModalController changeCards = SetupCardOwner<ChangeCardsModalController>(root, "ChangeCardsModal", "newCyclistCard");
		MainMenuScene.Wire(changeCards, "oldCyclistCard", Card(changeCards.transform, "oldCyclistCard"));
		BuyJerseyModal buyJersey = MainMenuScene.Child(root, "BuyJerseyModal").AddComponent<BuyJerseyModal>();
		MainMenuScene.Wire(buyJersey, "jerseyCard", Object.Instantiate(JerseyCardPrefab(), buyJersey.transform));
		MainMenuScene.Wire(screenManager, "BuyJerseyModal", buyJersey);

		Tile(screenManager.MainScreen, "TeamTile", delegate { screenManager.ToTeam(TeamManagmentScreen.TEAM_TAB); });
		Tile(screenManager.MainScreen, "UpgradesTile", delegate { screenManager.ToTeam(TeamManagmentScreen.TRAINING_TAB); });
		SetupOptions(root, screenManager);

		TdF.UI.RateAppModalController rateApp = Popup<TdF.UI.RateAppModalController>(root, "RateAppModal");
		MainMenuScene.AddButton(MainMenuScene.Get<GameObject>(rateApp, "YesButtonContainer"), "RateButton", rateApp.RateApp);
		MainMenuScene.AddButton(MainMenuScene.Get<GameObject>(rateApp, "FeedbackButtonContainer"), "FeedbackButton", rateApp.GiveFeedback);
		MainMenuScene.AddButton(MainMenuScene.Get<GameObject>(rateApp, "NoButtonContainer"), "NoButton", rateApp.NotRate);
		MainMenuScene.Wire(screenManager, "RateAppModal", rateApp);
	}

	static void SetupOptions(GameObject root, TDFScreenManager screenManager)
	{
		MainMenuScene.Wire(screenManager, "ConsentPopup", Popup<ConsentPopup>(root, "ConsentPopup"));
		MainMenuScene.Wire(screenManager, "InfoModal", Popup<GenericInformationPopup>(root, "InfoModal"));
		Popup<GenericInformationPopup>(root, "ServerError");
		GenericInformationPopup credits = Popup<GenericInformationPopup>(root, "CreditsModal");
		InfoModalController creditsList = MainMenuScene.Child(credits.gameObject, "Credits").AddComponent<InfoModalController>();
		creditsList.PrefabLine = creditsList.PrefabTitleLine = Resources.Load<TMPro.TextMeshProUGUI>("CreditsLine").gameObject;
		PlayerProfileModal levels = Popup<PlayerProfileModal>(root, "PlayerProfileModal");
		MainMenuScene.Wire(levels, "levelXpInfoPrefab", Resources.Load<PlayerProfileXPLevelInfo>("LevelRow").gameObject);
		MainMenuScene.Get<RectTransform>(levels, "levelXpInfoScrollviewParent").gameObject.AddComponent<GridLayoutGroup>();
		MainMenuScene.AddButton(levels.gameObject, "CloseButton", levels.CustomClose);

		OptionsScreen options = MainMenuScene.Child(root, "OptionsScreen").AddComponent<OptionsScreen>();
		options.ButtonLogin.transform.SetParent(options.FBLogInContainer.transform, false);
		foreach (Component part in new Component[] { options.ButtonLogOut, options.LabelName, options.AvatarImage })
			part.transform.SetParent(options.FBLoggedContainer.transform, false);
		MainMenuScene.AddButton(options.gameObject, "AchievementsButton", options.AchievementsButtonTapped);
		MainMenuScene.AddButton(options.gameObject, "ContactUsButton", options.ContactUsButtonTapped);
		MainMenuScene.AddButton(options.gameObject, "CreditsButton", delegate { options.OpenInfoModal(credits); });
		MainMenuScene.AddButton(options.gameObject, "LevelsButton", levels.Setup);
		MainMenuScene.AddButton(MainMenuScene.Get<GameObject>(options, "changeTeamNameButtonParent"), "ChangeTeamNameButton", options.ChangeTeamNameTapped);
		MainMenuScene.AddButton(screenManager.MainScreen.gameObject, "OptionsButton", delegate { screenManager.Change(options); });
	}

	static T Popup<T>(GameObject root, string name) where T : AbstractModalController
	{
		return MainMenuScene.Child(root, name).AddComponent<T>();
	}

	internal static TeamController SetupTeamController(GameObject tab, TeamManagmentScreen screen)
	{
		TeamController team = tab.AddComponent<TeamController>();
		MainMenuScene.Wire(team, "PrefabCard", CyclistCardPrefab().gameObject);

		// the set buttons are found under buttonListPanel, three levels down (HideTeamSets hides that frame)
		GameObject row = MainMenuScene.Child(MainMenuScene.Child(team.buttonListPanel, "Frame"), "Row");
		for (int i = 1; i <= 5; i++)
			MainMenuScene.Child(row, "TeamSet" + i).AddComponent<TeamsetButton>();

		// the unlock panel holds the level to reach and the price buttons
		foreach (Component part in new Component[] { team.reachLevelLabel, team.reachLevelLabelSimplified, team.buttonSoft.transform, team.buttonHard.transform, team.purchaseUnlockButton })
			part.transform.SetParent(team.unlockPanel.transform, false);
		team.unlockPriceLabel.transform.SetParent(team.buttonHard.transform, false);
		team.unlockSoftPriceLabel.transform.SetParent(team.buttonSoft.transform, false);
		foreach (string field in new[] { "averageLabel", "averageFill", "averageBackground" })
			MainMenuScene.Get<Component>(team, field).transform.SetParent(team.teamRatingPanel.transform, false);

		MainMenuScene.AddButton(tab, "FlagButton", team.ToFlagSelection);
		MainMenuScene.AddButton(tab, "JerseyButton", team.ToJerseyShop);
		team.LabelTeamName.transform.SetParent(MainMenuScene.AddButton(tab, "TeamNameButton", team.TeamNameTapped).transform, false);

		// replacing a rider: the owned riders' cards, a page at a time
		ReplacementController replacement = team.replacePanel.gameObject.AddComponent<ReplacementController>();
		MainMenuScene.Wire(replacement, "teamController", team);
		MainMenuScene.Wire(replacement, "scroller", Scroller(replacement.gameObject, CyclistCardPrefab().gameObject, 4, 4));
		MainMenuScene.Wire(team, "replacmentController", replacement);
		MainMenuScene.AddButton(team.replacePanel.gameObject, "BackButton", delegate { team.ToTeamManagment(false); });

		FlagSelectionScreen flags = MainMenuScene.Child(tab, "FlagSelection").AddComponent<FlagSelectionScreen>();
		MainMenuScene.Wire(flags, "teamController", team);
		MainMenuScene.Wire(flags, "flagCardPrefab", FlagCardPrefab().gameObject);
		MainMenuScene.Wire(flags, "cardsParent", flags.transform);
		MainMenuScene.Wire(team, "flagSelectionScreen", flags);
		MainMenuScene.Wire(team, "flagSelectionScreenRectTransform", flags.transform);

		JerseyShop jerseys = MainMenuScene.Child(tab, "JerseyShop").AddComponent<JerseyShop>();
		MainMenuScene.Wire(jerseys, "teamController", team);
		MainMenuScene.Wire(jerseys, "teamManagementScreen", screen);
		MainMenuScene.Wire(jerseys, "scroller", Scroller(jerseys.gameObject, JerseyCardPrefab().gameObject, 4, 2));
		MainMenuScene.Wire(team, "jerseyShop", jerseys);
		MainMenuScene.Wire(team, "jerseyShopRectTransform", jerseys.transform);
		return team;
	}

	// The upgrade popup: its cards, benefit and requirement rows, the bike's parts, and its buttons where it shows and hides them.
	static Selrolor.TdF.UpgradePopup SetupUpgradePopup(GameObject root)
	{
		Selrolor.TdF.UpgradePopup popup = MainMenuScene.Child(root, "UpgradePopup").AddComponent<Selrolor.TdF.UpgradePopup>();
		MainMenuScene.Wire(popup, "cyclistCardPrefab", CyclistCardPrefab().gameObject);
		MainMenuScene.Wire(popup, "staffCardPrefab", StaffCardPrefab().gameObject);
		MainMenuScene.Wire(popup, "actionCardPrefab", ActionCardPrefab().gameObject);
		List<UpgradeDataRow> rows = MainMenuScene.Get<List<UpgradeDataRow>>(popup, "upgradeDataRows");
		for (int i = 1; i <= 4; i++)
			rows.Add(MainMenuScene.Child(popup.gameObject, "Benefit" + i).AddComponent<UpgradeDataRow>());
		GameObject requirements = MainMenuScene.Get<GameObject>(popup, "requirementsParent");
		List<RequirementsDataRow> requirementRows = MainMenuScene.Get<List<RequirementsDataRow>>(popup, "requirementsDataRows");
		for (int i = 1; i <= 3; i++)
			requirementRows.Add(MainMenuScene.Child(requirements, "Requirement" + i).AddComponent<RequirementsDataRow>());

		BikeManagementController bike = MainMenuScene.Child(popup.gameObject, "BikeManagement").AddComponent<BikeManagementController>();
		List<Button> parts = MainMenuScene.Get<List<Button>>(bike, "partButtons");
		foreach (BikePartType part in System.Enum.GetValues(typeof(BikePartType)))
		{
			Button button = MainMenuScene.AddButton(bike.gameObject, part.ToString(), delegate { });
			MainMenuScene.Child(button.gameObject, "Label").AddComponent<TMPro.TextMeshProUGUI>();
			parts.Add(button);
		}
		MainMenuScene.Wire(popup, "bikeManagement", bike);
		MainMenuScene.Get<Component>(popup, "bikeSoftLabel").transform.SetParent(MainMenuScene.Get<Component>(bike, "upgradeButton").transform, false);

		// the price and time are on the button that starts the upgrade
		GameObject buttons = MainMenuScene.Get<GameObject>(popup, "buttonParent");
		GameObject train = MainMenuScene.Get<GameObject>(popup, "buttonToTrainWithCostParent");
		GameObject claim = MainMenuScene.Get<GameObject>(popup, "buttonToClaimParent");
		train.transform.SetParent(buttons.transform, false);
		claim.transform.SetParent(buttons.transform, false);
		popup.confirmButton.transform.SetParent(train.transform, false);
		popup.confirmButton.onClick.AddListener(popup.onConfirm);
		MainMenuScene.Get<Component>(popup, "softLabel").transform.SetParent(popup.confirmButton.transform, false);
		MainMenuScene.Get<Component>(popup, "timerLabel").transform.SetParent(popup.confirmButton.transform, false);
		Button claimButton = MainMenuScene.AddButton(claim, "ClaimButton", popup.onConfirm);
		MainMenuScene.Get<Component>(popup, "claimButtonLabel").transform.SetParent(claimButton.transform, false);
		popup.buttonClose.transform.SetParent(MainMenuScene.Get<GameObject>(popup, "closeButton").transform, false);
		popup.buttonClose.onClick.AddListener(delegate { popup.Close(); });
		return popup;
	}

	static CardsScroller Scroller(GameObject parent, GameObject cardPrefab, int cards, int cardsOnScreenHorizontal)
	{
		CardsScroller scroller = MainMenuScene.Child(parent, "Cards").AddComponent<CardsScroller>();
		scroller.cardsOnScreenHorizontal = cardsOnScreenHorizontal;
		for (int i = 1; i <= cards; i++)
		{
			GameObject card = Object.Instantiate(cardPrefab, scroller.transform);
			card.name = "Card" + i;
			scroller.cardPrefabList.Add(card);
		}
		return scroller;
	}

	// A screen or modal that shows a rider's card.
	static T SetupCardOwner<T>(GameObject root, string name, string cardField) where T : Component
	{
		T owner = MainMenuScene.Child(root, name).AddComponent<T>();
		MainMenuScene.Wire(owner, cardField, Card(owner.transform, cardField));
		return owner;
	}

	static CyclistCardView Card(Transform parent, string name)
	{
		CyclistCardView card = Object.Instantiate(CyclistCardPrefab(), parent);
		card.name = name;
		return card;
	}

	static void Tile(MainScreen hub, string name, UnityAction onClick)
	{
		GameObject tile = hub.transform.Find(name).gameObject;
		tile.AddComponent<Image>();
		tile.AddComponent<Button>().onClick.AddListener(onClick);
	}

	// ---- the prefabs (assets: outside the scene until instantiated) ----

	// The whole card is its action button; the "max level" label shows and hides through its own frame.
	internal static CyclistCardView CyclistCardPrefab()
	{
		CyclistCardView card = Resources.Load<CyclistCardView>("CyclistCard");
		if (card.ListColorData.Count > 0)
			return card;
		for (int i = 0; i < 18; i++)
			card.ListColorData.Add(new CyclistCardView.ColorData { TextColor = Color.white });
		StarView[] stars = new StarView[3];
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i] = Resources.Load<StarView>("CyclistCard/Star" + (i + 1));
			stars[i].transform.SetParent(MainMenuScene.Get<GameObject>(card, "starsGroup").transform, false);
		}
		typeof(CyclistCardView).GetField("starList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(card, stars);
		MainMenuScene.Wire(card, "actionButton", ActionButton(card));
		GameObject maxLevel = Resources.Load<GameObject>("CyclistCard/MaxLevel");
		maxLevel.transform.SetParent(card.transform, false);
		card.MaxLevelLabel.transform.SetParent(maxLevel.transform, false);
		Under(card, "trainButton", "trainingLevelLabel", "trainingLabel");
		Under(card, "trainingButton", "timerLabel", "trainingSpeedUpCostLabel", "trainingSpeedUpIcon", "trainingSpeedUpFreeLabel");
		Under(card, "trainingCompleteButton", "trainingCompleteButtonText");
		Under(card, "trainLockedButton", "trainingLockedReachLevelLabel");
		Under(card, "notAllowed", "LabelNotAllowed");
		return card;
	}

	static Selrolor.FenvaLin.StaffCardView StaffCardPrefab()
	{
		Selrolor.FenvaLin.StaffCardView card = Resources.Load<Selrolor.FenvaLin.StaffCardView>("StaffCard");
		ActionButton(card);
		UpgradeCardStates(card);
		return card;
	}

	static Selrolor.TdF.ActionCardView ActionCardPrefab()
	{
		Selrolor.TdF.ActionCardView card = Resources.Load<Selrolor.TdF.ActionCardView>("ActionCard");
		ActionButton(card);
		UpgradeCardStates(card);
		return card;
	}

	static FlagCardView FlagCardPrefab()
	{
		FlagCardView card = Resources.Load<FlagCardView>("FlagCard");
		MainMenuScene.Wire(card, "actionButton", ActionButton(card));
		return card;
	}

	static JerseyCardView JerseyCardPrefab()
	{
		JerseyCardView card = Resources.Load<JerseyCardView>("JerseyCard");
		MainMenuScene.Wire(card, "actionButton", ActionButton(card));
		return card;
	}

	// The staff and action cards show each state's texts in that state's object.
	static void UpgradeCardStates(Component card)
	{
		Under(card, "upgradeParent", "upgradeToLevelLabel");
		Under(card, "inProgressParent", "inProgressCostLabel", "inProgressCostIcon", "inProgressCostFreeLabel", "inProgressTimeLabel");
		Under(card, "infoLabelParent", "infoLabelLabel");
	}

	static void Under(Component owner, string parentField, params string[] fields)
	{
		Transform parent = MainMenuScene.Get<GameObject>(owner, parentField).transform;
		foreach (string field in fields)
			MainMenuScene.Get<Component>(owner, field).transform.SetParent(parent, false);
	}

	static Button ActionButton(Component card)
	{
		Button button = card.GetComponent<Button>();
		if (button == null)
		{
			card.gameObject.AddComponent<Image>();
			button = card.gameObject.AddComponent<Button>();
		}
		return button;
	}
}
