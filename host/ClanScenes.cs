using Selrolor.Social.Clans;
using Selrolor.TdF;
using Selrolor.UI;
using Selrolor.WheelOfFortune.Examples;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The clans' scenes, one per ClanView ("Clan" + view), each with its scene context, the view's installer and controller and a
/// close button, loaded over the MainMenu scene; the project context with the game's ClansInstaller; and the hub's Clubs tile,
/// Wheel of Fortune button and wheel screen.
/// </summary>
public static class ClanScenes
{
	public static void Register()
	{
		Engine.RegisterScene("ClanList", delegate { SetupList(View<ClanListInstaller>(ClanView.List)); });
		Engine.RegisterScene("ClanAdvancedSearch", delegate { SetupAdvancedSearch(View<ClanAdvancedSearchInstaller>(ClanView.AdvancedSearch)); });
		Engine.RegisterScene("ClanDetail", delegate { SetupDetail(View<ClanDetailInstaller>(ClanView.Detail)); });
		Engine.RegisterScene("ClanChat", delegate { SetupChat(View<ClanChatInstaller>(ClanView.Chat)); });
		Engine.RegisterScene("ClanCreate", delegate { SetupCreate(View<ClanCreateInstaller>(ClanView.Create)); });
		Engine.RegisterScene("ClanLogoSelection", delegate { Logos(View<ClanLogoSelectionInstaller>(ClanView.LogoSelection)); });
		Engine.RegisterScene("ClanLocationSelection", delegate { Locations(View<ClanLocationSelectionInstaller>(ClanView.LocationSelection)); });
		Engine.RegisterScene("ClanMemberProfile", delegate { SetupMemberProfile(View<ClanMemberProfileInstaller>(ClanView.MemberProfile)); });
		Engine.RegisterScene("ClanVsClanLeaderboard", delegate { SetupLeaderboard(View<MonoInstaller>(ClanView.VsClanLeaderboard)); });
		Engine.RegisterScene("ClanProgress", delegate { MainMenuScene.Child(View<ClanProgressInstaller>(ClanView.Progress), "Progress").AddComponent<ClanProgressController>(); });
	}

	/// <summary>The hub's Clubs tile and Wheel of Fortune button, and the wheel's screen.</summary>
	public static void SetupHub(GameObject root, TDFScreenManager screenManager)
	{
		Transform clubs = screenManager.MainScreen.transform.Find("ClubsTile");
		GameObject clubsLock = clubs.Find("Locked").gameObject;
		clubs.gameObject.AddComponent<Image>();
		// While the lock shows, it covers the tile.
		clubs.gameObject.AddComponent<Button>().onClick.AddListener(delegate {
			if (!clubsLock.activeSelf)
				ClanSystem.LoadView(ClanView.List);
		});

		GameObject wheelTile = screenManager.MainScreen.transform.Find("WheelOfFortuneTile").gameObject;
		wheelTile.AddComponent<Image>();
		WheelOfFortuneButton wheelButton = wheelTile.AddComponent<WheelOfFortuneButton>();
		wheelTile.AddComponent<Button>().onClick.AddListener(wheelButton.OnButtonPressed);

		WheelOfFortuneScreen wheel = MainMenuScene.Child(root, "WheelOfFortuneScreen").AddComponent<WheelOfFortuneScreen>();
		TwoStatesButton(wheel, "SpinWheelButton", "SpinButton", wheel.OnSpinButtonPressed);
		TwoStatesButton(wheel, "BuyTokenButton", "BuyTokenButton", wheel.OnBuySpinTokenPressed);
		TwoStatesButton(wheel, "ClaimRewardButton", "ClaimButton", wheel.OnClaimRewardPressed);
		MainMenuScene.Wire(screenManager, "WheelOfFortuneScreen", wheel);
	}

	// The button, its loader beside it and its label.
	static void TwoStatesButton(WheelOfFortuneScreen wheel, string field, string name, UnityAction onClick)
	{
		object twoStates = MainMenuScene.Field(wheel, field).GetValue(wheel);
		Button button = MainMenuScene.AddButton(wheel.gameObject, name, onClick);
		GameObject loader = MainMenuScene.Child(wheel.gameObject, name + "Loader");
		loader.SetActive(false);
		Set(twoStates, "Button", button);
		Set(twoStates, "Loader", loader);
		Set(twoStates, "Label", MainMenuScene.Child(button.gameObject, "Label").AddComponent<Text>());
	}

	// The view's root: its scene context with the view's installer (installed after the project context's), and its close button.
	static GameObject View<TInstaller>(ClanView view) where TInstaller : MonoInstaller
	{
		ProjectContext project = ProjectContext.Instance;
		if (project.GetComponent<ClansInstaller>() == null)
		{
			ClansInstaller clans = project.gameObject.AddComponent<ClansInstaller>();
			project.Installers.Add(clans);
			MainMenuScene.Get<PopupFadingAnimation>(clans, "popup").gameObject.SetActive(false);
		}
		GameObject root = new GameObject("Clan" + view);
		SceneContext context = root.AddComponent<SceneContext>();
		if (typeof(TInstaller) != typeof(MonoInstaller))
			context.Installers = new MonoInstaller[] { root.AddComponent<TInstaller>() };
		MainMenuScene.AddButton(root, "CloseButton", delegate { ClanSystem.CloseView(view); });
		return root;
	}

	static void SetupList(GameObject root)
	{
		ClanListController list = MainMenuScene.Child(root, "Clans").AddComponent<ClanListController>();
		Scroller(list, "ClanBriefList", Prefab<ClanBriefView>("ClanBrief"));
		MainMenuScene.OnClick(list, "ClanLeaderboardButton", delegate { ClanSystem.LoadView(ClanView.VsClanLeaderboard); });
		MainMenuScene.AddButton(root, "AdvancedSearchButton", delegate { ClanSystem.LoadView(ClanView.AdvancedSearch); });
		// Creating a clan is offered to a player without one; the player's own clan to a member.
		InClanActivation(root, MainMenuScene.AddButton(root, "CreateButton", delegate { ClanSystem.LoadView(ClanView.Create); }), false);
		InClanActivation(root, MainMenuScene.AddButton(root, "MyClanButton", delegate { ClanSystem.LoadView(ClanView.Chat); }), true);
	}

	static void InClanActivation(GameObject root, Button button, bool shownInAClan)
	{
		button.gameObject.SetActive(false);
		ConditionalOnPlayerInAClanActivation activation = MainMenuScene.Child(root, button.name + "Activation").AddComponent<ConditionalOnPlayerInAClanActivation>();
		MainMenuScene.Wire(activation, "gameObjectToHandle", button.gameObject);
		Set(activation, "activate", shownInAClan);
	}

	static void SetupAdvancedSearch(GameObject root)
	{
		MainMenuScene.Child(root, "AdvancedSearch").AddComponent<ClanAdvancedSearchController>();
		MainMenuScene.AddButton(root, "ListButton", delegate { ClanSystem.LoadView(ClanView.List); });
	}

	static void SetupDetail(GameObject root)
	{
		ClanDetailController detail = MainMenuScene.Child(root, "Detail").AddComponent<ClanDetailController>();
		Button join = MainMenuScene.Get<Button>(detail, "JoinButton");
		join.gameObject.SetActive(false);
		ConditionalOnPlayerInAClanActivation joinActivation = MainMenuScene.Get<ConditionalOnPlayerInAClanActivation>(detail, "joinButtonActivator");
		joinActivation.enabled = false;
		MainMenuScene.Wire(joinActivation, "gameObjectToHandle", join.gameObject);

		ClanMemberListController members = MainMenuScene.Get<ClanMemberListController>(detail, "memberList");
		// The row the list copies, in the scene; the list hides it.
		ClanMemberListElementView member = MainMenuScene.Child(members.gameObject, "ClanMember").AddComponent<ClanMemberListElementView>();
		MainMenuScene.Get<Button>(member, "kickOutButton").gameObject.SetActive(false);
		MainMenuScene.Get<Image>(member, "pendingKickImage").gameObject.SetActive(false);
		MainMenuScene.Wire(members, "memberListElementPrefab", member);

		ClanKickOutConfirmationPopup kickOut = MainMenuScene.Get<ClanKickOutConfirmationPopup>(detail, "kickOutPanel");
		kickOut.gameObject.SetActive(false);
		MainMenuScene.Get<Button>(detail, "confirmKickoutButton").transform.SetParent(kickOut.transform, false);
		MainMenuScene.Get<Button>(detail, "cancelKickoutButton").transform.SetParent(kickOut.transform, false);
	}

	static void SetupChat(GameObject root)
	{
		ClanChatController chat = MainMenuScene.Child(root, "Chat").AddComponent<ClanChatController>();
		ClanChatMessageView message = Prefab<ClanChatMessageView>("ClanChatMessage");
		MainMenuScene.Get<Component>(message, "title").transform.SetParent(MainMenuScene.Get<Component>(message, "titleContainer").transform, false);
		MainMenuScene.Get<Component>(message, "timeAgo").transform.SetParent(MainMenuScene.Get<Component>(message, "timeAgoContainer").transform, false);
		Scroller(chat, "ClanChatList", message);
		MainMenuScene.OnClick(chat, "clanLeaderboardButton", (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), chat, "OnClanLeaderboardTabClick"));
		MainMenuScene.Get<Component>(chat, "abandonClanText").transform.SetParent(MainMenuScene.Get<Component>(chat, "LeaveButton").transform, false);
		GameObject cannotClose = MainMenuScene.Get<GameObject>(chat, "cannotCloseClanPopup");
		cannotClose.SetActive(false);
		MainMenuScene.Get<Component>(chat, "cannotCloseClanConfirmationButton").transform.SetParent(cannotClose.transform, false);
		ClanMarketScene.Setup(root);
	}

	static void SetupCreate(GameObject root)
	{
		CreateClan create = MainMenuScene.Child(root, "Create").AddComponent<CreateClan>();
		MainMenuScene.OnClick(create, "browseClanLogosButton", delegate { ClanSystem.LoadView(ClanView.LogoSelection, true); });
		MainMenuScene.AddButton(create.gameObject, "BrowseLocationsButton", delegate { ClanSystem.LoadView(ClanView.LocationSelection, true); });
		MainMenuScene.AddButton(root, "ListButton", delegate { ClanSystem.LoadView(ClanView.List); });
	}

	static void Logos(GameObject root)
	{
		ClanLogoSelection logos = MainMenuScene.Child(root, "Logos").AddComponent<ClanLogoSelection>();
		MainMenuScene.Wire(logos, "clanLogoButtonPrefab", ButtonPrefab<ClanLogoButton>("ClanLogo"));
	}

	static void Locations(GameObject root)
	{
		ClanLocationSelection locations = MainMenuScene.Child(root, "Locations").AddComponent<ClanLocationSelection>();
		MainMenuScene.Wire(locations, "clanLocationButtonPrefab", ButtonPrefab<ClanLocationButton>("ClanLocation"));
	}

	static void SetupMemberProfile(GameObject root)
	{
		MainMenuScene.Child(root, "Profile").AddComponent<ClanMemberProfileController>();
		MainMenuScene.Get<PopupFadingAnimation>(root.GetComponent<ClanMemberProfileInstaller>(), "popup").gameObject.SetActive(false);
	}

	static void SetupLeaderboard(GameObject root)
	{
		ClanVsClanLeaderboardController leaderboard = MainMenuScene.Child(root, "Leaderboard").AddComponent<ClanVsClanLeaderboardController>();
		Scroller(leaderboard, "clanScoreList", Prefab<ClanScoreListElementView>("ClanScore"));
	}

	// ---- the scenes' wiring ----

	static T Prefab<T>(string name) where T : Component
	{
		return Resources.Load<T>(name);
	}

	// A prefab that is itself its button.
	static T ButtonPrefab<T>(string name) where T : Component
	{
		T prefab = Prefab<T>(name);
		if (prefab.GetComponent<Button>() == null)
			MainMenuScene.Wire(prefab, "button", prefab.gameObject.AddComponent<Button>());
		return prefab;
	}

	static void Scroller(Component owner, string field, BScrollElementView prefab)
	{
		MainMenuScene.Wire(MainMenuScene.Get<DynamicScrollerController>(owner, field), "elementPrefab", prefab);
	}

	static void Set(object owner, string fieldName, object value)
	{
		MainMenuScene.Field(owner, fieldName).SetValue(owner, value);
	}
}
